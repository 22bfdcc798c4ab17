/*
 * Sets up the lobby page by binding a view model built from the page's navigation and the online
 * friends list, then adjusts the top layout's margin outside Android.
 */
using System;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class LobbyPage : ContentPage
    {
        public LobbyPage(System.Collections.ObjectModel.ObservableCollection<Live.Models.OnlineFriend> onlineFriends)
        {
            InitializeComponent();
            base.BindingContext = new LobbyViewModel(this.Navigation, onlineFriends);
            // Only non-Android platforms get a 40-unit top margin and App.DeviceBottomOffset at
            // the bottom; on Android the margin is left unchanged.
            if (Device.RuntimePlatform != "Android")
            {
                topLayout.Margin = new Thickness(0, 40, 0, App.DeviceBottomOffset);
            }
        }
    }
}
