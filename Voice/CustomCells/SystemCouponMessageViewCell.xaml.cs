/*
 * A cell for one system message in the list on SystemMsgsPage. When it first appears it adds a red
 * delete swipe action, and it switches the page into checkbox mode where needed. Swipe and menu
 * commands reach the page four Parent levels up and change its state (top bar, CanDelete,
 * CheckBoxVisibility) or run its view model's commands. A tap opens a page chosen by the message
 * content type. Checkbox changes update a per-cell counter that decides whether the page allows
 * deleting, and most handlers catch and discard exceptions.
 */
using Plugins.Toast;
using System;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Voice.Models;
using System.Threading.Tasks;

namespace Voice.CustomCells
{
    public partial class SystemCouponMessageViewCell : ViewCell
    {
        /// <summary>
        /// Makes the setup in OnAppearing run once per cell instance; later appearances skip it.
        /// </summary>
        bool isAppeared = false;

        /// <summary>
        /// Running count of this cell's checkbox events: plus one per check, minus one per uncheck;
        /// it does not cover other cells.
        /// </summary>
        int CheckedReference = 0;

        public SystemCouponMessageViewCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 界面出现委托
        /// </summary>
        protected override void OnAppearing()
        {
            // Setup waits for a BindingContext; while it is null the flag stays false, so a later
            // appearance can still do the setup.
            if (BindingContext != null && !isAppeared)
            {
                isAppeared = true;
                var viewModel = (BindingContext as SystemMessageViewModel);
                if (viewModel != null)
                {
                    // CommandParameter is the bound SystemMessageViewModel, so MenuItemDelete
                    // receives this cell's own message.
                    var swipeItem = new SwipeItem { Text = "删除", BackgroundColor = Color.Red, CommandParameter = BindingContext, Command = MenuItemDeleteCommand };
                    var swipeItems = new System.Collections.Generic.List<SwipeItem> { swipeItem };
                    SystemMessageSwipeView.RightItems = new SwipeItems(swipeItems);
                }
                // Relies on the cell sitting exactly four Parent levels below SystemMsgsPage;
                // InfoPage is used below without a null check.
                var InfoPage = (this.Parent.Parent.Parent.Parent as SystemMsgsPage);
                if (InfoPage.CheckBoxVisibility == true)
                {
                    // If the page is already in checkbox mode, a cell appearing now shows its
                    // checkbox and starts unchecked.
                    viewModel.IsVisible = InfoPage.CheckBoxVisibility;
                    viewModel.IsChecked = false;
                }
            }
            base.OnAppearing();
        }

        public Command MenuItemDeleteCommand
        {
            get
            {
                // Each get builds a new Command; the awaited method finishes synchronously and
                // returns a completed task.
                return new Command<SystemMessageViewModel>(async arg => await MenuItemDelete(arg));
            }
        }

        public Task MenuItemDelete(object arg)
        {
            try
            {
                var InfoPage = (this.Parent.Parent.Parent.Parent as SystemMsgsPage);
                // A parameter that is not a SystemMessageViewModel throws InvalidCastException
                // here, which the empty catch discards.
                var MessageData = (SystemMessageViewModel)arg;
                if (InfoPage != null)
                {
                    // The cell does not remove itself; the page view model's delete command does
                    // the removal.
                    InfoPage.ViewModel.DeleteSwipeViewDeleteCommand.Execute(MessageData);
                }
            }
            catch (Exception)
            {
            }
            // All work above is synchronous, so a completed task is returned.
            return Task.CompletedTask;
        }

        public Command MenuItemSelectValidCommand
        {
            get
            {
                return new Command<SystemMessageViewModel>(async arg => await MenuItemSelectValid(arg));
            }
        }

        public Task MenuItemSelectValid(object arg)
        {
            try
            {
                // This lookup goes four parents up, like delete and appearing. It must
                // match this cell's actual depth in the tree or the page is null.
                var InfoPage = (this.Parent.Parent.Parent.Parent as SystemMsgsPage);
                var MessageData = (SystemMessageViewModel)arg;
                if (InfoPage != null)
                {
                    // Starts selection mode: shows the top bar, disables delete until a box is
                    // checked, and turns on checkboxes through the view model.
                    InfoPage.SetTopBarVisible(true);
                    InfoPage.CanDelete = false;
                    InfoPage.CheckBoxVisibility = true;
                    InfoPage.ViewModel.SetCheckBoxVisibilityCommand.Execute(null);
                }
            }
            catch (Exception)
            {
            }
            return Task.CompletedTask;
        }

        public Command MenuItemSelectedAllCommand
        {
            get
            {
                return new Command<SystemMessageViewModel>(async arg => await MenuItemSelectedAll(arg));
            }
        }

        public Task MenuItemSelectedAll(object arg)
        {
            try
            {
                var InfoPage = (this.Parent.Parent.Parent.Parent as SystemMsgsPage);
                // The group itself is not used
                // afterwards.
                var SystemMessageGroupViewModel = arg as SystemMsgsViewModel.SystemMessageGroupViewModel;
                if (InfoPage != null)
                {
                    InfoPage.SetTopBarVisible(true);
                    InfoPage.CanDelete = false;
                    InfoPage.CheckBoxVisibility = true;
                    // Not awaited: the method returns before any item is checked. The try block
                    // covers only scheduling the delay, so an exception inside the loop is not
                    // caught here.
                    Task.Delay(100).ContinueWith(t =>
                    {
                        // Walks every group and every message in it, so all messages are checked,
                        // not just those in the tapped group.
                        foreach (var item in InfoPage.ViewModel.SysListViewSourceGroup)
                        {
                            foreach (var obj in item)
                            {
                                obj.IsChecked = true;
                            }
                        }
                    });
                }
            }
            catch (Exception)
            {
            }
            return Task.CompletedTask;
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // A parameter that is not MessageData becomes null and the tap is ignored; e itself
            // must be TappedEventArgs or the cast throws.
            var MessageData = ((TappedEventArgs)e).Parameter as MessageData;
            if (MessageData != null)
            {
                LinkTap(MessageData);
            }
        }

        void LinkTap(MessageData messageData)
        {
            // Types not listed, and listed types that only break, do nothing on tap. Each push
            // uses the navigation of App.Current.MainPage and is not awaited.
            switch (messageData.Content.Type)
            {
                case "BODY_TYPE_COUPON":

                    break;
                case "BODY_TYPE_COUPON_SEND":
                    App.Current.MainPage.Navigation.PushAsync(new MyWalletPage());
                    break;
                case "BODY_TYPE_REQUEST_GOD_SUCCESS":
                    var SkillsSpecificationsPage = new SkillsSpecificationsPage();
                    // Opens the skills page for the message's recipient user, with hobby id 0 and
                    // the hobby name taken from Extra.
                    SkillsSpecificationsPage.user_id = messageData.To_user_id;
                    SkillsSpecificationsPage.show_hobby_id = 0;
                    SkillsSpecificationsPage.show_hobby_name = messageData.Content.Extra;
                    App.Current.MainPage.Navigation.PushAsync(SkillsSpecificationsPage);
                    break;
                case "BODY_TYPE_REQUEST_GOD_FAIL":
                    App.Current.MainPage.Navigation.PushAsync(new ApplyPlanPage());
                    break;
                case "BODY_TYPE_REQUEST_WITHDRAWAL_BEGIN":
                    break;
                case "BODY_TYPE_REQUEST_WITHDRAWAL_SUCCESS":
                    break;
                case "BODY_TYPE_REQUEST_WITHDRAWAL_FAIL":
                    break;
                case "BODY_TYPE_VIP_UPGRADE":
                    App.Current.MainPage.Navigation.PushAsync(new MyVipPage());
                    break;
                // The three naming types all open the same page.
                case "BODY_TYPE_NAMING_BIDDING_REMIND":// 改名通知
                    App.Current.MainPage.Navigation.PushAsync(new NamingRightPage());
                    break;
                case "BODY_TYPE_NAMING_BIDDING_SUCCESS":
                    App.Current.MainPage.Navigation.PushAsync(new NamingRightPage());
                    break;
                case "BODY_TYPE_NAMED_SUCCESS":// 改名成功
                    App.Current.MainPage.Navigation.PushAsync(new NamingRightPage());
                    break;
                case "BODY_TYPE_REFUND_BEGIN":
                    var WithdrawDepositSliderPage = new WithdrawDepositSliderPage();
                    // For refunds, Extra holds the order id given to the page.
                    WithdrawDepositSliderPage.orderId = messageData.Content.Extra;
                    App.Current.MainPage.Navigation.PushAsync(WithdrawDepositSliderPage);
                    break;
                case "BODY_TYPE_REFUND_SUCCESS":
                    break;
                case "BODY_TYPE_REFUND_FAIL":
                    break;
                case "BODY_TYPE_RECHARGE_SUCCESS":
                    break;
                case "BODY_TYPE_GUILD_INVITE":// 表示被邀请
                    // A null Extra skips navigation; non-numeric text makes Convert.ToInt32 throw
                    // FormatException, which is not caught here.
                    if (messageData.Content.Extra != null)
                    {
                        var SocietyApplyPage = new SocietyApplyPage();
                        SocietyApplyPage.invite_id = System.Convert.ToInt32(messageData.Content.Extra);
                        App.Current.MainPage.Navigation.PushAsync(SocietyApplyPage);
                    }
                    break;
                case "BODY_TYPE_NOTICE_MESSAGE":// 通知
                    // Notice messages open Link in an HTML page titled with Title.
                    var ShowHtmlPage = new ShowHtmlPage(messageData.Content.Link, messageData.Content.Title);
                    App.Current.MainPage.Navigation.PushAsync(ShowHtmlPage);
                    break;
                case "BODY_TYPE_PICTURE_AVATOR_MESSAGE":
                    break;
                case "BODY_TYPE_PICTURE_PHOTOS_MESSAGE":
                    break;
                case "BODY_TYPE_REQUEST_WITHDRAWAL_MATCH_PROMOTION":
                    App.Current.MainPage.Navigation.PushAsync(new Views.MatchPromotionWithdrawDepositPage());
                    break;
                case "BODY_TYPE_MATCH_MESSAGE_INTOGAME":
                    try
                    {
                        string link = messageData.Content.Link;
                        if (!link.StartsWith("pubgmhd1106467070://"))
                        {
                            link = "pubgmhd1106467070://?" + (link.IndexOf("data=") == -1 ? "" : link.Substring(link.IndexOf("data=") + 5));
                        }
                        // pullApp returning false means the app could not be opened, so a toast
                        // asks the user to install the game.
                        if (!DependencyService.Get<ICommonTools>().pullApp(link))
                        {
                            CrossToastPopUp.Current.ShowToastMessage($"请安装游戏");
                        }
                    }
                    catch (Exception)
                    {
                    }
                    break;
            }
        }

        private void ICheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                // Example: check gives 1, uncheck gives 0, and checking again gives 1.
                CheckedReference += e.Value == true ? 1 : -1;
                // At zero or below the page is left as it is, so unchecking does not turn
                // CanDelete off. In this file only the two select handlers set it back to false.
                if (CheckedReference > 0)
                {
                    var InfoPage = (this.Parent.Parent.Parent.Parent as SystemMsgsPage);
                    InfoPage.CanDelete = CheckedReference > 0;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
