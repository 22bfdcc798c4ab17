/*
 * Shows a list bound to a new FootprintViewModel and runs its GetVisitCommand each time the page
 * appears and again whenever the last list item scrolls into view, as long as HaveMoreList is
 * true; tapping a row pushes an AboutMePage for the tapped id.
 */
namespace Voice.ViewsWPF {
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using Voice.ViewModels;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FootprintPage : ContentPage {
        FootprintViewModel _viewModel;
        /// <summary>
        /// Starts true; setting it false stops end-of-list fetches.
        /// </summary>
        public bool HaveMoreList { get; set; } = true;

        public FootprintPage() {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = _viewModel = new FootprintViewModel();
        }

        protected override void OnAppearing() {
            base.OnAppearing();
            _viewModel.GetVisitCommand.Execute(null);
        }

        #region Events
        public void TopBarBack(object sender, EventArgs e) {
            Navigation.PopAsync();
        }

        private void lwVisits_ItemAppearing(object sender, ItemVisibilityEventArgs e) {
            var items = lwVisits.ItemsSource as System.Collections.IList;
            // Only the last item triggers a fetch: with 20 items, index 19 does.
            if (HaveMoreList && e.ItemIndex == items.Count - 1) {
                _viewModel.GetVisitCommand.Execute(null);
            }
        }

        private void AboutMe_Tapped(object sender, EventArgs e) {
            // The tap parameter must convert to an int.
            var user_id = Convert.ToInt32(((TappedEventArgs)e).Parameter);
            Navigation.PushAsync(new AboutMePage(user_id));
        }
        #endregion
    }
}
