/*
 * Code-behind for a page that lists blacklisted users and lets each be deleted. It loads the list
 * through the view model when the page appears and fetches more when the last row scrolls into
 * view, until EndLoadingAsync stops paging. Delete buttons pass a user id to the view model, and
 * the delete result comes back as a "setresult" message that shows a toast.
 */
using DLToolkit.Forms.Controls;
using System;
using System.Collections.Generic;
using Voice.Models;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetBlacklistPage : ContentPage
    {
        SetBlacklistViewModel _viewModel;
        public SetBlacklistPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = _viewModel = new SetBlacklistViewModel();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Each appearance requests the list again.
            _viewModel.GetBlackListCommand.Execute(null);
            // Dropping any earlier handler first keeps repeated appearances from stacking
            // duplicate subscriptions, which would show one toast per handler.
            MessagingCenter.Unsubscribe<SetBlacklistPage, string>(this, "setresult");
            MessagingCenter.Subscribe<SetBlacklistPage, string>(this, "setresult", (sender, arg) =>
            {
                // Any argument other than "success" shows the failure toast.
                if (arg == "success")
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("删除黑名单成功");
                }
                else
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("删除黑名单失败");
                }
            });


            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        void btnDelete_Clicked(object sender, EventArgs e)
        {
            // user_id must be set before the command runs, because the delete command reads it
            // from the view model.
            int user_id = Convert.ToInt32(((Button)sender).CommandParameter);
            _viewModel.user_id = user_id;
            _viewModel.DeleteBlackListCommand.Execute(null);
        }
        public bool HaveMoreList { get; set; } = true;
        void lwBlackList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = this.lwBlackList.ItemsSource as System.Collections.IList;
            if (HaveMoreList)
            {
                // With 20 items, the row at index 19 triggers the next fetch.
                if (e.ItemIndex == items.Count - 1)
                {
                    _viewModel.GetBlackListCommand.Execute(null);

                }
            }
        }

        void Avatar_Tapped(object sender, EventArgs e)
        {

        }

        public void EndLoadingAsync()
        {
            // This turns off the last-row fetch in lwBlackList_ItemAppearing for the rest of the
            // page's life.
            this.HaveMoreList = false;
        }
    }
}
