/*
 * Xamarin.Forms page that shows the blacklist held by SetBlacklistViewModel. It fetches entries
 * when the page appears and again each time the last row scrolls into view, until EndLoadingAsync
 * clears HaveMoreList. A "setresult" message of "success" reloads the page by popping it and
 * pushing a new instance. The close and minimise buttons go through the IWPF dependency service.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.Settings;
using Refractored.XamForms.PullToRefresh;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetBlacklistPage : ContentPage
    {
        SetBlacklistViewModel _viewModel;
        public bool HaveMoreList { get; set; } = true;
        public SetBlacklistPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = _viewModel = new SetBlacklistViewModel();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.GetBlackListCommand.Execute(null);
            // Unsubscribing before subscribing keeps repeated appearances from stacking duplicate
            // handlers for the same message.
            MessagingCenter.Unsubscribe<SetBlacklistPage, string>(this, "setresult");
            MessagingCenter.Subscribe<SetBlacklistPage, string>(this, "setresult", (sender, arg) =>
            {
                if (arg == "success")
                {
                    // Drops this instance's handler before it is replaced, so the page being
                    // popped no longer reacts to later messages.
                    MessagingCenter.Unsubscribe<SetBlacklistPage, string>(this, "setresult");
                    Navigation.PopAsync();
                    Navigation.PushAsync(new SetBlacklistPage());
                }
            });
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        void btnDelete_Clicked(System.Object sender, System.EventArgs e)
        {
            // The button's CommandParameter carries the row's id, which is stored on the view
            // model before the delete command runs.
            int id = Convert.ToInt32(((Button)sender).CommandParameter);
            _viewModel.user_id = id;
            _viewModel.DeleteBlackListCommand.Execute(null);
        }
        void lwBlackList_ItemAppearing(System.Object sender, Xamarin.Forms.ItemVisibilityEventArgs e)
        {
            var list = lwBlackList.ItemsSource as System.Collections.IList;
            // With 20 rows loaded, the row at index 19 appearing requests the next batch.
            if (HaveMoreList && e.ItemIndex == list.Count - 1)
            {
                _viewModel.GetBlackListCommand.Execute(null);
            }
        }
        void Avatar_Tapped(System.Object sender, System.EventArgs e)
        {
        }

        public void EndLoadingAsync()
        {
            // Once cleared, scrolling to the last row no longer triggers fetches.
            HaveMoreList = false;
        }

        void BtnClose(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Close("我的设置", this, true, false);
        }

        void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini("我的设置", this, true, false);
        }
    }
}
