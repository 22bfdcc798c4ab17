/*
 * Lets the user pick a place. When the page appears it checks location permission, gets a GPS fix,
 * and has the view model load places near that position; typing a query searches by text instead.
 * Tapping a list item or the current-location entry raises Value with the chosen ResultsItem and
 * then pops the page. MyLocal keeps the last fix as "latitude,longitude" so it can be reused when
 * the query is cleared.
 */
using System;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions.Abstractions;
using Plugin.Geolocator;
using Plugin.Permissions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Models;
using Voice.ViewModels;

namespace Voice.ViewsWPF
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapLocationPage : ContentPage
    {
        private MapLocationViewModel viewModel;
        private int Page_Num = 0;


        /// <summary>
        /// 我的位置
        /// </summary>
        private string MyLocal = "";

        /// <summary>
        /// Subscribers receive the chosen place; it is raised before the page is popped, so
        /// handlers run while this page is still on the stack.
        /// </summary>
        public EventHandler<ResultsItem> Value;


        public MapLocationPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);
            // The same instance is the binding source and the target of the commands below, so
            // search changes show up in the bound list.
            BindingContext = viewModel = new MapLocationViewModel();

        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Without permission the method stops and no places are loaded.
            var result = await CheckPermissions(Permission.Location);
            if (!result)
            {
                return;
            }
            Position position = null;
            try
            {
                // Waits at most 10 seconds. A timeout or any other exception ends the method
                // quietly, leaving MyLocal empty.
                position = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10));
            }
            catch (Exception)
            {
                return;
            }

            if (position == null)
            {
                return;
            }

            MyLocal = $"{position.Latitude},{position.Longitude}";

            // Clearing Query and resetting Page_Num makes the load start from the first page of
            // nearby results.
            viewModel.Query = "";
            viewModel.Location = MyLocal;
            viewModel.Page_Num = 0;

            viewModel.LoadPlaceCommand.Execute(null);
        }

        /// <summary>
        /// On iOS a Denied status is not requested again; the user is only offered the settings
        /// screen and false is returned. On other platforms any status other than Granted triggers
        /// a request.
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> CheckPermissions(Permission permission)
        {
            var permissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            var requestPermission = false;
            if (permissionStatus == Plugin.Permissions.Abstractions.PermissionStatus.Denied)
            {
                if (Device.RuntimePlatform == global::Xamarin.Forms.Device.iOS)
                {
                    // DisplayAlert yields true for the confirm button; the result is null when
                    // there is no main page.
                    var alert = Application.Current?.MainPage?.DisplayAlert("权限", "需要您的地理位置权限", "确认", "一会");
                    if (alert == null)
                    {
                        return false;
                    }
                    if (await alert)
                    {
                        CrossPermissions.Current.OpenAppSettings();
                    };
                    return false;
                }
                else
                {
                    requestPermission = true;
                }

            }
            if (requestPermission || permissionStatus != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);
                // If the result lacks this permission's key, execution falls through and returns
                // true.
                if (results.ContainsKey(permission))
                {
                    var status = results[permission];
                    if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                    {

                        var alert = Application.Current?.MainPage?.DisplayAlert("权限", "需要您的地理位置权限", "确认", "一会");
                        if (alert == null)
                        {
                            return false;
                        }
                        if (await alert)
                        {
                            CrossPermissions.Current.OpenAppSettings();
                        };
                        return false;
                    }
                }
            }
            return true;
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void Lb_Idname_Completed(object sender, EventArgs e)
        {
            viewModel.Query = lb_Idname.Text.Trim();
            // An empty query searches around MyLocal; a non-empty query clears Location so the
            // search uses the text alone.
            viewModel.Location = viewModel.Query.Length == 0 ? MyLocal : "";
            viewModel.Page_Num = 0;
            viewModel.LoadPlaceCommand.Execute(null);

            //查询找所有含有位置搜索呢
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Only name is set, and the other fields keep their defaults.
            ResultsItem DefaultLocal = new ResultsItem();

            DefaultLocal.name = "所在位置";
            Value?.Invoke(this, DefaultLocal);
            Navigation.PopAsync();
        }

        private void LwPlace_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps on anything that is not a ResultsItem are ignored and the page stays open.
            if (e.Item is ResultsItem item)
            {
                Value?.Invoke(this, item);
                Navigation.PopAsync();
            }

        }
    }
}
