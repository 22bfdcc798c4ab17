/*
 * Shows the list of friends to invite and loads it through the view model each time the page
 * appears. A single tap opens an invite popup for that friend. The multi-select button switches to
 * the checkbox list and turns itself into a confirm button. Confirming sends the ticked friends,
 * then waits for the view model's SENDFOCUS_STATE message to close the page or report failure.
 * Checkbox changes keep the view model's Friends_Selected collection matched to the ticked rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugins.Toast;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Extensions;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InviteOnePage : ContentPage
    {
		private InviteViewModel viewModel;

		private int PageIndex;
		private int PageSize;//单页面显示条数

        public InviteOnePage()
        {			
			PageSize = 10;
			InitializeComponent();

			BindingContext = viewModel = new InviteViewModel();
			NavigationPage.SetHasNavigationBar(this, true);//显示顶部导航栏
        }

		protected override void OnAppearing()
		{
			base.OnAppearing();
			//下拉刷新页面或者加载
			Dictionary<string, int> data = new Dictionary<string, int>();
			// Nothing in this class assigns PageIndex, so the request always asks for page 0 with
			// 10 rows.
			data.Add("PageIndex", PageIndex);
			data.Add("PageSize", PageSize);
			this.viewModel.getFriendsCommand.Execute(data);

			//开启页面统计功能
			DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			//关闭页面统计功能
			DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
		}

		//TopBar返回
		public void TopBarBack(object sender, EventArgs e)
		{
			Navigation.PopAsync();//返回上一个页面
		}

		//弹出邀请提示框
		private void Friends_ItemTapped(object sender, ItemTappedEventArgs e)
		{			
			// Items in this list must be Focus objects; the popup gets the tapped one to build the
			// invite.
			Focus friendsinfo = (Focus)e.Item;
			AlertPopPage alertpoppage = new AlertPopPage("Invite_Alert",friendsinfo);
			Navigation.PushPopupAsync(alertpoppage);
		}

		//多选按钮事件
		private void MoreClicked(object sender, EventArgs e)
		{
			oneSelect.IsVisible = false;
			moreSelet.IsVisible = true;

			//更改多选按钮状态
			moreButton.BackgroundColor = Color.FromRgb(108, 73, 249);
			moreButton.Text = "确定";
			// Swapping handlers makes the next click confirm the selection instead of entering
			// multi-select again.
			moreButton.Clicked -= MoreClicked;
			moreButton.Clicked += MoreButtonOK_Clicked;
			moreButton.TextColor = Color.White;

			TopBarTitle.Text = "选择多个好友"; 
		}

		//多选确定事件
		void MoreButtonOK_Clicked(object sender, EventArgs e)
		{
			//发送选中的好友
			viewModel.sendFriendsCommand.Execute(false);
			//响应sendFriendsCommand。
			MessagingCenter.Subscribe<InviteViewModel, bool>(this, "SENDFOCUS_STATE",
				(sender1, arg) => {
					//若不想再响应sendFriendsCommand，则取消订阅消息
					MessagingCenter.Unsubscribe<InviteViewModel, bool>(this, "SENDFOCUS_STATE");
                    // Unsubscribing first means each confirmation handles just one reply: true
                    // closes the page, and false shows an alert.
                    if (arg)
                        Navigation.PopAsync();
                    else
                        DisplayAlert("发送失败", "发送失败", "确定");
				});
		}

		//多选Item事件
		private void FriendsMore_ItemTapped(object sender, ItemTappedEventArgs e)
		{
		}


		//多选ListView选中事件
		private void FriendsMore_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
		}

		//多选ListView单击勾选事件
		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// The tapped row's first child must be the CheckBox; flipping it raises
			// ICheckBox_CheckedChanged, which updates the selection.
			IList<View> viewlist = ((StackLayout)sender).Children;
			//根据点击情况进行赋值
			if(((CheckBox)viewlist[0]).IsChecked)
			{
				((CheckBox)viewlist[0]).IsChecked = false;
			}
			else
			{
				((CheckBox)viewlist[0]).IsChecked = true;
			}
		}
		//多选选择框勾选事件
		private void ICheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
		{
			// The friend key comes from the CommandParameter of the parent row's first gesture
			// recognizer, which must be a TapGestureRecognizer whose parameter parses as an int.
			int images_key = int.Parse(((TapGestureRecognizer)((View)((Element)sender).Parent).GestureRecognizers.FirstOrDefault()).CommandParameter.ToString());

			//根据点击情况进行赋值
			if (e.Value)
			{
				viewModel.Friends_Selected.Add(images_key);
			}
			else
			{
				viewModel.Friends_Selected.Remove(images_key);
			}
		}
    }
}
