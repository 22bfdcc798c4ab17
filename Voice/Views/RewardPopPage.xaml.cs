/*
 * Shows a popup for sending a gift to the user held in userDynamic. When the page appears, it asks
 * its view model to load gifts and user data, then listens on MessagingCenter for the balance and
 * the send result. It stops listening when it disappears. Tapping a gift makes it the only checked
 * one, and the send button posts that gift's product id with the user and dynamic ids. The caller
 * must set userDynamic before the page appears.
 */
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RewardPopPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Read without a null check by OnAppearing and the send button, so it must be assigned
        /// before the popup is shown.
        /// </summary>
        public UserDynamicData userDynamic;

        private RewardPopViewModel _viewModel;
        public CheckedProductData productSelected;

        public List<RewardModel> RewardSource { get; set; } = new List<RewardModel>();
        public RewardPopPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = _viewModel = new RewardPopViewModel();
            RewardSource.Add(new RewardModel() { GImage = "gift1.png", GTitle = "城堡", GNum = "200" });
            RewardSource.Add(new RewardModel() { GImage = "gift1.png", GTitle = "城堡", GNum = "1" });
            // A non-null placeholder. Sending also requires ProductData, which a tap supplies by
            // replacing this object with the tapped gift.
            productSelected = new CheckedProductData();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.LoadGiftsCommand.Execute(null);

            lbNickname.Text = userDynamic.nick_name;


            _viewModel.GetUserDataCommand.Execute(null);

            // Unsubscribing first stops repeated appearances from stacking duplicate handlers, so
            // each message updates the label or shows a toast only once.
            MessagingCenter.Unsubscribe<RewardPopPage, UserDataData>(this, "userdata");
            MessagingCenter.Subscribe<RewardPopPage, UserDataData>(this, "userdata", (sender, arg) =>
            {
                lbMoney.Text = arg.balance.ToString();
            });
            MessagingCenter.Unsubscribe<RewardPopPage, int>(this, "SENDGIFT_SUCCESS");
            MessagingCenter.Subscribe<RewardPopPage, int>(this, "SENDGIFT_SUCCESS", (sender, arg) =>
            {
                // Only 1 counts as success. Any other value shows the failure toast.
                if (arg == 1)
                    CrossToastPopUp.Current.ShowToastMessage("SENDGIFT_SUCCESS", Plugins.Toast.Abstractions.ToastLength.Short);
                else
                    CrossToastPopUp.Current.ShowToastMessage("SENDGIFT_FAILED", Plugins.Toast.Abstractions.ToastLength.Short);
            });
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<RewardPopPage, UserDataData>(this, "userdata");
            MessagingCenter.Unsubscribe<RewardPopPage, int>(this, "SENDGIFT_SUCCESS");
            base.OnDisappearing();
        }

        private void BtnSendGift_Clicked(object sender, EventArgs e)
        {
            if (productSelected != null && productSelected.ProductData != null)
            {
                var info = new Dictionary<string, string>();
                info.Add("to_users", userDynamic.user_id.ToString());
                info.Add("product_id", productSelected.ProductData.product_id.ToString());
                // Each send is one unit with room 0.
                info.Add("product_count", "1");
                info.Add("room_id", "0");
                info.Add("dynamic_id", userDynamic.dynamic_id.ToString());
                _viewModel.SendGiftsCommand.Execute(info);

            }
        }

        private void BtnCharge_Clicked(object sender, EventArgs e)
        {
            // Closes the popup, then pushes the top-up page onto the underlying stack. Neither
            // call is awaited.
            Navigation.PopPopupAsync();
            Navigation.PushAsync(new TopUpPage());
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tap's parameter must be a CheckedProductData, or the cast throws.
            productSelected = (CheckedProductData)((TappedEventArgs)e).Parameter;
            // Unchecks every checked gift before checking the tapped one, so at most one stays
            // checked. For example, tapping B while A is checked leaves only B checked.
            var lst = _viewModel.Gifts.Where(Item => Item.IsChecked == true);
            if (lst != null && lst.Count() > 0)
            {
                foreach (var item in lst)
                {
                    item.IsChecked = false;
                }
            }
            productSelected.IsChecked = true;
        }

        public class RewardModel
        {
            public string GImage { get; set; }
            public string GTitle { get; set; }
            public string GNum { get; set; }
        }
    }
}
