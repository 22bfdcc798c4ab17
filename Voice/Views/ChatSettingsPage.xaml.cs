/*
 * Settings screen for a chat with another user, whose id the caller puts in the public user_id
 * field before pushing the page. On appearing it copies user_id into ChatSettingViewModel, asks
 * the view model to load the user's info and blacklist state, and listens on MessagingCenter for
 * its replies. The "isblack" reply sets the switch, and an edit result other than "success" shows
 * a toast. Switch changes go back through EditBlackSwitchCommand with ison set to 0 or 1. The
 * remaining handlers open the report, skills and about pages or an order confirmation popup.
 */
using System;
using Acr.UserDialogs;
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using Voice.Helpers;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatSettingsPage : ContentPage
    {
        ChatSettingViewModel _viewModel;
        /// <summary>
        /// Must be set before the page appears, because OnAppearing and the handlers copy it into
        /// the view model and pass it to child pages.
        /// </summary>
        public int user_id;

        /// <summary>
        /// Invoked with true only after the order popup is confirmed. If nothing is attached,
        /// confirming does nothing.
        /// </summary>
        public EventHandler<bool> FindCSCreateOrderResult;

        public ChatSettingsPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            // The view model gets this page in its constructor and is also the binding context.
            BindingContext = _viewModel = new ChatSettingViewModel(this);
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.user_id = user_id;
            _viewModel.GetUserInfoCommand.Execute(null);

            _viewModel.IsBlackCommand.Execute(null);

            // Unsubscribing first leaves a single handler if OnAppearing runs again without
            // OnDisappearing, so one reply cannot show the toast twice.
            MessagingCenter.Unsubscribe<ChatSettingViewModel, string>(this, "setisonresult");
            MessagingCenter.Subscribe<ChatSettingViewModel, string>(this, "setisonresult", (sender, arg) =>
            {   
                if (arg != "success")
                {
                    CrossToastPopUp.Current.ShowToastMessage("。。。");
                }
            }); 


            MessagingCenter.Unsubscribe<ChatSettingViewModel, bool>(this, "isblack");
            MessagingCenter.Subscribe<ChatSettingViewModel, bool>(this, "isblack", (sender, arg) =>
            {
                SwIson.IsToggled = arg;
            });

            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());


        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removing both subscriptions here stops replies from changing the page while it is
            // off screen.
            MessagingCenter.Unsubscribe<ChatSettingViewModel, bool>(this, "isblack");

            MessagingCenter.Unsubscribe<ChatSettingViewModel, string>(this, "setisonresult");
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
        private void BtnToInfo_Clicked(object sender, EventArgs e)
        {
            SkillsSpecificationsPage skillsSpecificationsPage = new SkillsSpecificationsPage();
            skillsSpecificationsPage.user_id = user_id;
            Navigation.PushAsync(skillsSpecificationsPage);
        }

        private void SwIson_Toggled(object sender, ToggledEventArgs e)
        {
            var switchs = (Switch)sender;
            // Converts the switch state into the 1/0 flag for the view model. user_id is copied
            // first so the edit goes to the current user.
            var blackon = 0;
            if (switchs.IsToggled)
            {
                blackon = 1;
            }
            _viewModel.user_id = user_id;
            _viewModel.ison = blackon;
            _viewModel.EditBlackSwitchCommand.Execute(null);

        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // The tap is ignored when Helper.IsFastClick(500) returns true, so a quick double tap
            // does not push two report pages.
            if(Helper.IsFastClick(500))
            {
                return;  

            }
            ChatReportPage chatReportPage = new ChatReportPage();
            chatReportPage.user_id = user_id;

            Navigation.PushAsync(chatReportPage);
        }

        private void Sw_Tapped(object sender, EventArgs e)
        {
            var switchs = (Switch)sender;
            var blackon = 0;
            if (switchs.IsToggled)
            {
                blackon = 1;
            }
            _viewModel.user_id = user_id;
            _viewModel.ison = blackon;
            _viewModel.EditBlackSwitchCommand.Execute(null);

        }

        void AboutMePage_Click(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(500))
            {
                return;

            }
            Navigation.PushAsync(new AboutMePage(_viewModel.user_id));
        }

        void FindCSCreateOrder_Clicked(object sender, System.EventArgs e)
        {
            var HasEnjoyRoom = Settings.HasEnjoyRoom;
            var HasSystemRoom = Settings.HasSystemRoom;
            var HasLobbyRoom = Settings.HasLobbyRoom;
            var HasCSRoom = Settings.HasCSRoom;

            var str = "";
            // A positive value in any one of the room settings picks the first prompt. For
            // example, HasLobbyRoom 1 with the others 0 gives the leave-room text.
            if (HasEnjoyRoom > 0 || HasSystemRoom > 0 || HasLobbyRoom > 0 || HasCSRoom > 0)
            {
                str = "退出当前房间找ta点单";
            }
            else
            {
                str = "邀请该客服对您进行尊享下单服务";
            }

            AlertPopPage alertpop = new AlertPopPage("PublicMessageBoxZI_OK", str);
            alertpop.Result += (object sender1, bool e1) => {
                if (e1)
                {
                    if (FindCSCreateOrderResult != null)
                    {
                        // The pop is started before the listener is told, so the listener runs
                        // after this page has begun to leave.
                        Navigation.PopAsync();
                        FindCSCreateOrderResult.Invoke(this, true);
                    }
                }
            };

            Navigation.PushPopupAsync(alertpop);

        }
    }
}
