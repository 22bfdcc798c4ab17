/*
 * A popup for sending a gift to the author of a user dynamic. On appearing it runs the view
 * model's gift and user-data commands and listens through MessagingCenter for the balance and for
 * the result of a send. Picking a gift in the grid stores it in productSelected, shows the button
 * inside its cell and hides the one in the previous cell. The send button builds form fields from
 * userDynamic and the stored gift and hands them to SendGiftsCommand. The charge button leaves the
 * popup for the top-up page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Extensions;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RewardPopPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Must be set before the page appears, since OnAppearing reads nick_name and the send
        /// handler reads user_id and dynamic_id.
        /// </summary>
        public UserDynamicData userDynamic;
        private RewardPopViewModel _viewModel;
        /// <summary>
        /// Stays null until the first gift is picked.
        /// </summary>
        public ProductData productSelected;   //送出的礼物对象
        public List<RewardModel> RewardSource { get; set; } = new List<RewardModel>();
        public RewardPopPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = _viewModel = new RewardPopViewModel();
            // Two sample entries are added locally, each with the same image and title but a
            // different count.
            RewardSource.Add(new RewardModel()
            {
                GImage = "gift1.png",
                GTitle = "城堡",
                GNum = "200"
            });
            RewardSource.Add(new RewardModel()
            {
                GImage = "gift1.png",
                GTitle = "城堡",
                GNum = "1"
            });
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Loads the gifts before the user data is requested, and both run again on each
            // appearance.
            _viewModel.LoadGiftsCommand.Execute(null);
            lbNickname.Text = userDynamic.nick_name;
            _viewModel.GetUserDataCommand.Execute(null);
            
            // Unsubscribing first keeps repeated appearances from stacking a second handler, so
            // one balance message updates the label once.
            MessagingCenter.Unsubscribe<RewardPopPage, UserDataData>(this, "userdata");
            MessagingCenter.Subscribe<RewardPopPage, UserDataData>(this, "userdata", (sender, arg) =>
            {
                lbMoney.Text = arg.balance.ToString();
            });

            MessagingCenter.Unsubscribe<RewardPopPage, int>(this, "SENDGIFT_SUCCESS");
            // The int payload is a status: 1 shows the success alert and any other value shows the
            // failure alert.
            MessagingCenter.Subscribe<RewardPopPage, int>(this, "SENDGIFT_SUCCESS", (sender, arg) => {
                if (arg == 1)
                {
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "发送礼物成功"));
                }
                else
                {
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "发送礼物失败"));
                }
            });
  
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<RewardPopPage, UserDataData>(this, "userdata");
            MessagingCenter.Unsubscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS");
            base.OnDisappearing();
        }
        private void Gifts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each gift's AbsoluteLayout is found by the gift it shows: LogicalChildren holds only
            // the cells realized so far, reused as the grid scrolls and not in item order.
            var ss = reward.LogicalChildren;
            productSelected = e.CurrentSelection[0] as ProductData;

            (((AbsoluteLayout)ss.First(c => c.BindingContext == e.CurrentSelection[0])).Children[0] as Button).IsVisible = true;

            // PreviousSelection is empty on the first pick, so there is no old border to hide; nor
            // is there once the old gift has scrolled out and has no cell.
            if (e.PreviousSelection.Count > 0 && ss.FirstOrDefault(c => c.BindingContext == e.PreviousSelection[0]) is AbsoluteLayout old)
            {
                (old.Children[0] as Button).IsVisible = false;
            }
        }
        private void BtnSendGift_Clicked(object sender, EventArgs e)
        {
            // A tap before any gift is chosen sends nothing.
            if (productSelected == null)
            {
                return;
            }
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("to_users", userDynamic.user_id.ToString());
            data.Add("product_id", productSelected.product_id.ToString());
            // Each tap sends exactly one of the selected gift to the dynamic's author.
            data.Add("product_count", "1");
            data.Add("room_id", "0");
            data.Add("dynamic_id", userDynamic.dynamic_id.ToString());
            _viewModel.SendGiftsCommand.Execute(data);
        }

        private void BtnCharge_Clicked(object sender, EventArgs e)
        {
            // Closes the popup first, then pushes the top-up page onto the navigation stack.
            Navigation.PopPopupAsync(true);
            Navigation.PushAsync(new TopUpPage(), true);
        }
        public class RewardModel
        {
            public string GImage { get; set; }
            public string GTitle { get; set; }
            public string GNum { get; set; }
        }
    }
}
