/*
 * Shows a list of users backed by a view model supplied by the caller, and hands that same view
 * model to each card popup it opens. The constructor binds the page and then runs the view model's
 * lobby queue command to load the list. Row taps and tap gestures both open a card popup for the
 * tapped user, except the signed-in user, and each is debounced by the same 400 ms fast-click
 * check.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using Voice.Helpers;
using Voice.Controls;
using Voice.Models;
using Voice.ViewModels;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchUserListPage : ContentPage
    {
        MatchChatViewModel viewModel = null;
        public MatchUserListPage(MatchChatViewModel _viewModel)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            BindingContext = viewModel = _viewModel;
            viewModel.getLobbyQueueListCommand.Execute(null);
        }

        void TopBarBack(System.Object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            // Popping waits 50 ms and is then marshalled back to the main thread, because the
            // continuation may run off the UI thread and navigation must happen on it.
            Task.Delay(50).ContinueWith(t =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Navigation.PopAsync();
                });
            });
        }
        void MoreClicked(System.Object sender, System.EventArgs e)
        {
        }

        void lwUsers_ItemAppearing(System.Object sender, Xamarin.Forms.ItemVisibilityEventArgs e)
        {
        }
        void TapFocus_Tapped(System.Object sender, System.EventArgs e)
        {
            // The `as` cast passes null when the tap parameter is not a LobbyQueueList.
            viewModel.SetUserFocusCommand(((TappedEventArgs)e).Parameter as LobbyQueueList);
        }
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            if (((TappedEventArgs)e).Parameter is LobbyQueueList item)
            {
                // Tapping your own entry does nothing, so no card opens for yourself.
                if(item.user_id != viewModel.UserData.user_id)
                    PopupNavigation.Instance.PushAsync(new MatchCardPopPage(item.user_id, viewModel));
            }
        }
        void LwUsers_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            if (e.Item is LobbyQueueList item)
            {
                if (item.user_id != viewModel.UserData.user_id)
                    PopupNavigation.Instance.PushAsync(new MatchCardPopPage(item.user_id, viewModel));
            }
        }
    }
}
