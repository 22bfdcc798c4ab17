/*
 * Shows a paged list of visit records bound to FootprintViewModel. It loads the first page when
 * the page appears and fetches more when the last row scrolls into view. It also listens for a
 * "delres" message and shows a toast for its result. Tapping an entry opens that user's
 * AboutMePage, and the more button runs the delete command.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FootprintPage : ContentPage
    {
        private FootprintViewModel _viewModel;
        
        public FootprintPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = _viewModel = new FootprintViewModel();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.GetVisitCommand.Execute(null);

            // Unsubscribing first stops repeated appearances from stacking duplicate handlers,
            // which would show one toast per subscription.
            MessagingCenter.Unsubscribe<FootprintPage, string>(this, "delres");

            MessagingCenter.Subscribe<FootprintPage, string>(this, "delres", (sender, arg) =>
            {
                if (arg == "success")
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("已清除当前历史");
                }
                else
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("清除历史失败");
                }
               
            });


            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with the page-start call in OnAppearing, so tracking covers the time the page
            // is visible.
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }


        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        public bool HaveMoreList { get; set; } = true;
        private void lwVisits_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = lwVisits.ItemsSource as System.Collections.IList;
            // Only the last row triggers a fetch: with 20 items, that is index 19. This class
            // never sets HaveMoreList to false.
            if(this.HaveMoreList && e.ItemIndex == (items.Count-1))
            {
                _viewModel.GetVisitCommand.Execute(null);
            }
           
        }

        private void AboutMe_Tapped(object sender, EventArgs e)
        {
            // The tap gesture's parameter carries the user id; Convert.ToInt32 throws if it is not
            // numeric.
            int uid = Convert.ToInt32(((TappedEventArgs)e).Parameter);
            this.Navigation.PushAsync(new AboutMePage(uid));
        }

        private void moreButton_Clicked(object sender, EventArgs e)
        {
            _viewModel.DelVisitCommand.Execute(null);
        }
    }
}
