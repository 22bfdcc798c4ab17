/*
 * Lets the user pick a place from a list. On appearing, it checks location permission, reads the
 * device position and asks the view model to load places near that position. Submitting the search
 * box reloads the list by text, or by position when the text is blank. Tapping a result, or the
 * no-choice area, raises Value with a ResultsItem and closes the page.
 */
using System;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Plugin.Geolocator;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapLocationPage : ContentPage
    {
        MapLocationViewModel viewModel;
        int Page_Num = 0;
        /// <summary>
        /// Holds the last fix as "latitude,longitude", for example "39.9,116.4"; it stays empty if
        /// permission is refused or the lookup fails.
        /// </summary>
        string MyLocal = "";
        /// <summary>
        /// Subscribers receive the chosen ResultsItem just before the page is popped.
        /// </summary>
        public EventHandler<ResultsItem> Value;
        public MapLocationPage()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new MapLocationViewModel();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var permissionStatus = await Helper.CheckPermissions(Plugin.Permissions.Abstractions.Permission.Location);
            if (permissionStatus != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                return;
            }
            //获取当前地址

            Plugin.Geolocator.Abstractions.Position position = null;
            try
            {
                // Waits up to 10 seconds; on any exception or a null position, the method returns
                // without loading places.
                position = await Plugin.Geolocator.CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10));
            }
            catch (Exception)
            {
                return;
            }
            if (position == null)
            {
                return;
            }
            MyLocal = string.Format("{0},{1}", position.Latitude, position.Longitude);
            viewModel.Query = "";

            viewModel.Location = MyLocal;
            // Restarts paging at the first page so a new search does not continue an older result
            // set.
            viewModel.Page_Num = 0;
            viewModel.LoadPlaceCommand.Execute(null);
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        private void Lb_Idname_Completed(object sender, EventArgs e)
        {
            viewModel.Query = (lb_Idname.Text ?? "").Trim();

            // A blank query searches near the user's position; a non-blank query searches with no
            // location set.
            viewModel.Location = viewModel.Query.Length == 0 ? MyLocal : "";
            viewModel.Page_Num = 0;
            viewModel.LoadPlaceCommand.Execute(null);
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            //不选择
            ResultsItem results = new ResultsItem();
            // The item has only its name set, which marks that no place was chosen.
            results.name = "所在位置";
            Value?.Invoke(this, results);
            Navigation.PopAsync();
        }

        private void LwPlace_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps on items that are not ResultsItem are ignored and the page stays open.
            if (e.Item as ResultsItem != null)
            {

                Value?.Invoke(this, e.Item as ResultsItem);
                Navigation.PopAsync();
            }
        }
    }
}
