/*
 * Drives a list of interaction messages: list, button and context-menu events are forwarded to an
 * InteractViewModel that is built with this page, and public methods such as EndLoading,
 * EndRefreshing, ScrollTo and CancelCheckBoxSelected let other code update the page. The
 * CheckBoxVisibility and CanDelete flags form a small state machine whose setters call
 * SwitchButton to set the top-bar button text and to show either the back button or the cancel
 * button. CheckedReference counts the checked boxes and decides CanDelete. Message subscriptions
 * are added in OnAppearing and removed in OnDisappearing.
 */
using Plugin.Settings;
using System;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InteractPage : ContentPage
	{
		/// <summary>
		/// Assigned once in the constructor; the property setters below use it, so they must not
		/// run before construction.
		/// </summary>
		private readonly InteractViewModel ViewModel;

		private bool _CheckBoxVisibility = false;
		public bool CheckBoxVisibility
		{
			get
			{
				return _CheckBoxVisibility;
			}
			set
			{
				// Entering or leaving check mode always restarts the checked count at zero;
				// OnCheckBoxSelected restores it afterwards.
				CheckedReference = 0;
				_CheckBoxVisibility = value;
				ViewModel.SetCheckBoxVisibilityCommand.Execute(value);
				SwitchButton();
			}
		}
		private bool _CanDelete = false;
		public bool CanDelete
		{
			get
			{
				return _CanDelete;
			}
			set
			{
				_CanDelete = value;
				SwitchButton();
			}
		}

		/// <summary>
		/// Once EndLoading sets this, reaching the last item no longer requests another page.
		/// </summary>
		bool EndLoaded = false;
		/// <summary>
		/// Throttles pull-to-refresh to one latest-message load per 10 seconds.
		/// </summary>
		bool CanRefreshing = true;
		int CheckedReference = 0;


		public InteractPage()
		{
			InitializeComponent();

			NavigationPage.SetHasNavigationBar(this, false);

			BindingContext = ViewModel = new InteractViewModel(this);
		}

		public void TopBarBack(object sender, EventArgs e)
		{
			ViewModel.ClearInteractionMessageStatusCommand.Execute(null);
			// The pop waits 50 ms after the status clear and runs on the main thread, because the
			// continuation runs off the UI thread.
			Task.Delay(50).ContinueWith(t => Device.BeginInvokeOnMainThread(() => Navigation.PopAsync()));
		}
		public void ToLogin()
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				Navigation.PushAsync(new LoginBPage());
			});
		}
		public void ToContentPage(string page)
		{
			if (!string.IsNullOrEmpty(page))
			{
				Device.BeginInvokeOnMainThread(() =>
				{
				});
			}
		}

		/// <summary>
		/// The button has three roles: outside check mode it turns check mode on; in check mode
		/// with boxes checked it deletes them; with none checked it selects all.
		/// </summary>
		private void MoreButton_Clicked(object sender, EventArgs e)
		{
			if (CheckBoxVisibility)
			{
				if (CanDelete)
				{
					ViewModel.DeleteCheckBoxSelectedCommand.Execute(null);
					CanDelete = !CanDelete;
				}
				else
					ViewModel.SetCheckBoxSelectAllCommand.Execute(null);
			}
			else
				CheckBoxVisibility = !CheckBoxVisibility;
		}
		private void SwitchButton()
		{
			if (CheckBoxVisibility)
			{
				TopbarBack.IsVisible = false;
				if (CanDelete)
					MoreButton.Text = "删除";
				else
					MoreButton.Text = "全选";
			}
			else
			{
				TopbarBack.IsVisible = true;
				MoreButton.Text = "多选";
			}
			CancelButton.IsVisible = !TopbarBack.IsVisible;
			// A hidden cancel button also gets a fully transparent text colour.
			if (CancelButton.IsVisible)
				CancelButton.TextColor = Color.FromHex("#97979f");
			else
				CancelButton.TextColor = Color.FromHex("#00000000");
		}

		private void InteractListView_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			ViewModel.InteractionMessageSelectedCommand.Execute(e.ItemIndex);
		}
		public void EndLoading()
		{
			EndLoaded = true;
		}
		private void InteractListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
		{
			var list = (sender as ListView).ItemsSource as System.Collections.IList;
			// A page is loaded when the last item appears, e.g. with 20 items this happens at
			// index 19.
			if (!EndLoaded && e.ItemIndex == list.Count - 1)
				ViewModel.LoadMessageCommand.Execute(null);
		}

		private void InteractListView_Refreshing(object sender, EventArgs e)
		{
			if (CanRefreshing)
			{
				CanRefreshing = false;
				ViewModel.LoadLatestMessageCommand.Execute(null);
				// A pull within the 10 s window skips the load and just stops the refresh spinner.
				Task.Delay(10000).ContinueWith(t => { CanRefreshing = true; });
			}
			else
				EndRefreshing();
		}
		public void EndRefreshing()
		{
			InteractListView?.EndRefresh();
		}

		private void ICheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
		{
			// Two checks and then one uncheck leave the count at 1, so CanDelete stays true.
			CheckedReference += e.Value ? 1 : -1;
			CanDelete = CheckedReference > 0;
		}

		private void CancelButton_Clicked(object sender, EventArgs e)
		{
			CancelCheckBoxSelected();
		}
		public void CancelCheckBoxSelected()
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				// The chain sets CanDelete first and then CheckBoxVisibility, whose setter resets
				// the count and refreshes the buttons.
				CheckBoxVisibility = CanDelete = false;
			});
		}
		void OnCheckBoxSelected(object sender, EventArgs e)
		{
			var item = (InteractionMessageViewModel)(sender as MenuItem).CommandParameter;
			if (item != null)
			{
				item.IsChecked = true;
				Device.BeginInvokeOnMainThread(() =>
				{
					// CanDelete becomes true before check mode turns on, and the count of the item
					// just checked is kept across the visibility setter's reset.
					var checkedCount = CheckedReference;
					CheckBoxVisibility = CanDelete = true;
					CheckedReference = checkedCount;
				});
			}
		}

		public void ScrollTo(object Model = null)
		{
			// A null or empty source means nothing is scrolled; with no model given, the first
			// item is the target.
			var list = (InteractListView.ItemsSource as System.Collections.IList);
			if (list != null && list.Count > 0)
			{
				if (Model == null)
					Model = list[0];
				// The scroll waits 100 ms and is then sent to the main thread.
				Task.Delay(100).ContinueWith(t =>
				{
					Device.BeginInvokeOnMainThread(() => { InteractListView.ScrollTo(Model, ScrollToPosition.End, false); });
				});
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			ViewModel.LoadMessageCommand.Execute(null);
			ViewModel.LoadLatestMessageCommand.Execute(null);

			// Incoming interaction messages and hidden-message updates go to the view model only
			// while the page is visible.
			MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_INTERACTION, (sender, arg) =>
			{
				ViewModel.ReceiveLatestMessageCommand.Execute(arg);
			});
			MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_UPDATE_INTERACTION_LATEST, (sender, arg) =>
			{
				ViewModel.HandleHiddenMessageCommand.Execute(arg);
			});

			// The status clear runs 30 ms later, after the two loads above have been started.
			Task.Delay(30).ContinueWith(t => { ViewModel.ClearInteractionMessageStatusCommand.Execute(null); });
			DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
		}
		protected override void OnDisappearing()
		{
			// Removes the two subscriptions made in OnAppearing so they are not registered twice
			// when the page appears again.
			MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_INTERACTION);
			MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_UPDATE_INTERACTION_LATEST);
			base.OnDisappearing();
			DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
		}

		/// <summary>
		/// 长按弹出的菜单的按钮指令
		/// </summary>
		/// <value>The menu item delete command.</value>
		public Command MenuItemDeleteCommand => new Command<InteractionMessageViewModel>(async (arg) => await MenuItemDelete(arg));
		public async Task MenuItemDelete(object arg)
		{
		}
		public Command MenuItemSelectValidCommand => new Command<InteractionMessageViewModel>(async (arg) => await MenuItemSelectValid(arg));
		public async Task MenuItemSelectValid(object arg)
		{
		}
		public Command MenuItemSelectedAllCommand => new Command<InteractionMessageViewModel>(async (arg) => await MenuItemSelectedAll(arg));
		public async Task MenuItemSelectedAll(object arg)
		{
		}

		private async void User_Tapped(object sender, EventArgs e)
		{
			// The tap parameter is cast straight to MessageData, and its User_id opens that user's
			// AboutMePage.
			MessageData model = (MessageData)((TappedEventArgs)e).Parameter;
			Application.Current.MainPage.Navigation.PushAsync(new AboutMePage(model.User_id));
		}

		private void btnSeeDetail_Clicked(object sender, EventArgs e)
		{
			MessageData model = (MessageData)(sender as Button).CommandParameter;
			Application.Current.MainPage.Navigation.PushAsync(new AboutMePage(model.User_id));
		}
	}
}
