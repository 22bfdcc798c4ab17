/*
 * Shows a match chat detail screen bound to a shared MatchChatViewModel, and passes that same view
 * model to the notice and user-list pages it opens. The constructor asks the view model to load
 * the lobby queue list, and the toggle and clear handlers send the user's choices on to view-model
 * commands.
 */
using Voice.Helpers;
using Voice.ViewModels;
using System;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchChatDetailPage : ContentPage
    {
        MatchChatViewModel viewModel;
        bool is_frist;

        public MatchChatDetailPage(MatchChatViewModel _viewModel)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            BindingContext = viewModel = _viewModel;

            // Asks for the lobby queue list with argument 6 while the page is being built, before
            // it first appears.
            viewModel.getLobbyQueueListCommand.Execute(6);

            // Only a User_Type of 3 makes the chat switch and clear controls visible; no other
            // code here shows them.
            if (viewModel.User_Type == 3)
            {
                frchatEnable.IsVisible = true;
                frchatClear.IsVisible = true;
            }

            is_frist = true;

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        void TopBarBack(object sender, EventArgs e)
        {
            // Taps that IsFastClick(400) reports as too quick are dropped, so a double tap cannot
            // pop two pages.
            if (Helper.IsFastClick(400))
            {
                //快速点击
                return;
            }
            Navigation.PopAsync();

        }
        

        void AllNotice_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Voice.Views.MatchChatNoticePage(this.viewModel));
        }

        void TapUserList_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Voice.Views.MatchUserListPage(this.viewModel));

        }

        

        void swSound_Toggled(object sender, ToggledEventArgs e)
        {
            if (is_frist && viewModel != null)
            {
                // The heartbeat ticket is restarted before the chat state changes.
                LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();

                // Turning the switch on sends 0 to setChatEnableCommand, and turning it off sends
                // 1.
                if (e.Value)
                {
                    viewModel.setChatEnableCommand.Execute(0);
                }
                else
                {
                    viewModel.setChatEnableCommand.Execute(1);
                }
            }

        }

        async void TapClear_Tapped(object sender, EventArgs e)
        {
            bool answer = await DisplayAlert("清理", "确认清理所有用户聊天记录吗", "确定", "取消");
            // The clear command runs only after the user confirms; cancelling leaves the chat
            // records as they are.
            if (answer)
            {
                viewModel.setChatClearCommand.Execute(null);
            }
            
        }

    }
}
