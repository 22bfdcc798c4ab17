/*
 * Lets the user edit one skill, identified by hobby_id, and submit it through EditSkillsViewModel.
 * Each time the page appears it loads the skill and re-registers MessagingCenter handlers, which
 * update the page from results sent back under keys such as "ImagePath", "seteditresult" and
 * "setuploadvoice". Pickers and tap handlers write user choices into labels, and BtnSave_Clicked
 * copies those labels and voice_path into the view model before running SaveSkillCommand.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using Voice.ViewsWPF;
using Voice.Models;
using FFImageLoading.Forms;
using Acr.UserDialogs;

namespace Voice.ViewsWPF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditSkillsPage : ContentPage
	{
		public string voice_path="";//录音文件路径
		public int hobby_id;//技能ID
		public string img_path = "";
		public decimal start_time;
		public decimal end_time;
		private EditSkillsViewModel _viewModel;
		public EditSkillsPage()
		{
			InitializeComponent();
			Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
			BindingContext = _viewModel = new EditSkillsViewModel();
		}
		public EditSkillsPage(int hid)
		{		
			InitializeComponent();
			hobby_id = hid;
			Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
			BindingContext = _viewModel = new EditSkillsViewModel();
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// The id is copied before GetSkillCommand runs so the load uses it; the parameterless
			// constructor leaves hobby_id at 0.
			_viewModel.hobby_id = hobby_id;
			_viewModel.GetSkillCommand.Execute(null);

			MessagingCenter.Unsubscribe<InformationPage, string>(this, "AddImage");
			MessagingCenter.Subscribe<EditSkillsPage, string>(this, "AddImage", (sender, arg) =>
			{
				AddImageControlPath(arg);
			});


			// Unsubscribing before subscribing keeps a single handler, because OnAppearing runs
			// again each time the page is shown, for example after returning from the voice page.
			MessagingCenter.Unsubscribe<EditSkillsPage, string>(this, "ImagePath");
			MessagingCenter.Subscribe<EditSkillsPage, string>(this, "ImagePath", (sender, arg) =>
			{
                img_path = arg;
                btnPhoto.Source = arg;
                lbImage.Text = arg;
			});

			MessagingCenter.Unsubscribe<EditSkillsPage, string>(this, "seteditresult");
			MessagingCenter.Subscribe<EditSkillsPage, string>(this, "seteditresult", (sender, arg) =>
			{
				// Only the exact string "success" closes the page; any other value shows the
				// failure toast and keeps the page open.
				if (arg == "success")
				{
					Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("设置技能已经提交，请等待审核");
					Navigation.PopAsync();
				}
				else
				{
					Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("设置技能提交失败");
				}
			});

			
			// This handler removes itself on its first message, so it handles only one message per
			// appearance until OnAppearing subscribes it again.
			MessagingCenter.Subscribe<EditSkillsPage, string>(this, "setuploadvoice", (sender, arg) =>
			{
				MessagingCenter.Unsubscribe<EditSkillsPage, string>(this, "setuploadvoice");
				// A string longer than 20 characters is taken as the voice file path; anything
				// shorter counts as a failure.
				if ( arg.Length > 20)
				{
					voice_path = arg;
				}
				else
				{
					Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("设置用户声音失败");
				}
			});


			MessagingCenter.Subscribe<EditSkillsPage, string>(this, "switch", (sender, arg) =>
			{
				MessagingCenter.Unsubscribe<EditSkillsPage, string>(this, "switch");
				if (arg == "success")
				{
					Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("设置开关打开");
					
				}
				else
				{
					Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("设置开关关闭");
				}
			});
		}

		public void TopBarBack(object sender, EventArgs e)
		{
			Navigation.PopAsync();
		}

		void Price_Tapped(object sender, EventArgs e)
		{
			PricePicker.Focus();    
		}

		void Grade_Tapped(object sender, EventArgs e)
		{
			timePicker.Focus();
		}

		void TimePicker_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
		{
			TimePicker tp = (TimePicker)sender;
			// TimeSpan.ToString gives "hh:mm:ss", and the first five characters keep "hh:mm", e.g.
			// 09:30:00 becomes 09:30; focusing the end picker next makes the user choose start and
			// end in turn.
			lbTime.Text = tp.Time.ToString().Substring(0, 5);
			EndTimePicker.Focus();
		}

		void EndTimePicker_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
		{
			TimePicker tp = (TimePicker)sender;
			lbStopTime.Text = tp.Time.ToString().Substring(0, 5);
		}

		async void OnLoadImagePicker(object sender, EventArgs e)
		{
			string action = await DisplayActionSheet("从哪里添加图片？", "取消", null, "照片库", "拍照");
			// Cancel or dismissal matches no case, so nothing happens.
			switch (action)
			{
				case "照片库":
					_viewModel.LoadImageCommand.Execute(null);
					break;
				case "拍照":
					_viewModel.TaskPhotoCommand.Execute(null);
					break;
			}
		}

		private void AddImageControlPath(string path)
		{
			// The Image is built only to produce its source; only Source is copied to btnPhoto.
			var imgs = new Image { Source = ImageSource.FromFile(path), Aspect = Aspect.AspectFill, Margin = 1 };
			btnPhoto.Source=imgs.Source;
		}

		private void Voice_Tapped(object sender, EventArgs e)
		{
			var EditSkillsPage = new EditSkillsVoicePage(this);
			EditSkillsPage.hobby_id = hobby_id;
			Navigation.PushAsync(EditSkillsPage);
		}

		private void BtnSave_Clicked(object sender, EventArgs e)
		{
			if (lbDesc.Text == null)
			{
				Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("请填写简介");
				return;
			}
				_viewModel.hobby_id = hobby_id;
				_viewModel.hobby_img = lbImage.Text;
				// A voice_path longer than 10 characters wins; otherwise the text already shown in
				// lbVoice is used.
				if( voice_path.Length > 10)
				{
					_viewModel.hobby_voice = voice_path;
				}
				else
				{
					 _viewModel.hobby_voice = lbVoice.Text;
				}
				_viewModel.hobby_voice_length = Helpers.Helper.GetVoiceDuration(_viewModel.hobby_voice);
				_viewModel.start_hour = lbTime.Text;
				_viewModel.stop_hour = lbStopTime.Text;
				_viewModel.hobby_desc = lbDesc.Text;
				// A null price becomes 0, while non-numeric text makes int.Parse throw.
				_viewModel.hobby_price = int.Parse((lbPrice.Text == null ? "0": lbPrice.Text));
				_viewModel.SaveSkillCommand.Execute(null);	
		}

		private void SwIsavailable_Toggled(object sender, ToggledEventArgs e)
		{
			// _viewModel is assigned only after InitializeComponent, so a Toggled event raised
			// before that is ignored.
			if (_viewModel != null)
			{
				int switchon = 0;
				if (((Switch)sender).IsToggled)
				{
					switchon = 1;
				}
				_viewModel.hobby_id = hobby_id;
				_viewModel.switchon = switchon;
				_viewModel.ChangeSwitchCommand.Execute(null);
			}
		}	

		private void PricePicker_SelectedIndexChanged(object sender, EventArgs e)
		{
			var picker = (Picker)sender;
			// The selected item's text is later parsed as an integer by BtnSave_Clicked.
			lbPrice.Text = picker.SelectedItem.ToString();
		}

		private void GodInfo_Tapped(object sender, EventArgs e)
		{
			var page = new EditSkillSettingPage(hobby_id);
			Navigation.PushAsync(page);
		}

		void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
		{						
		}	
	}
}
