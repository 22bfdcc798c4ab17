/*
 * Lets the user choose a naming type and an optional markup for a target user, keeps the amount
 * due current, and opens a popup to confirm payment. The view model, bound as BindingContext,
 * holds the selection and the money fields that every handler reads and rewrites. On appearing,
 * the page runs the view model's load command with the target user id and hides the constructor's
 * loading dialog once the view model sends its message. Tapping a type button, a layout pass over
 * the type row, and a markup pick each recompute the total, then split it into the part the
 * balance covers and the rest. The pay button packs these values into a dictionary for the popup.
 */
using Acr.UserDialogs;
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NamingBidPage : ContentPage
    {
        /// <summary>
        /// Shared state for every handler below, which read and overwrite its money and selection
        /// fields directly.
        /// </summary>
        NamingBidViewModel viewModel;

        /// <summary>
        /// Target user id, stored on the page rather than the view model and passed to the load
        /// command in OnAppearing.
        /// </summary>
        public int Naming_User_Id=0;
        public int Naming_Type = 1;
        private IUserDialogs Dialogs;

        /// <summary>
        /// The loading dialog opened here stays up until the view model's load message arrives in
        /// OnAppearing.
        /// </summary>
        public NamingBidPage(int naming_user_id = 0, int naming_type = 1)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new NamingBidViewModel();
            Dialogs = Acr.UserDialogs.UserDialogs.Instance;
            Dialogs.ShowLoading();
            Naming_User_Id = naming_user_id;
            // The type goes to the view model so TitleBid_LayoutChanged can highlight the matching
            // button.
            viewModel.Naming_Type = naming_type;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Loading runs on every appearance; the loading dialog opened in the constructor is
            // hidden when the view model reports its result through the message below.
            // Unsubscribing first keeps repeated appearances from stacking duplicate handlers.
            MessagingCenter.Unsubscribe<NamingBidViewModel, bool>(this, "ExecuteLoadNammingCommandAsync");
            MessagingCenter.Subscribe<NamingBidViewModel, bool>(this, "ExecuteLoadNammingCommandAsync", (sender, arg) =>
            {
                this.Dialogs.HideLoading();
            });
            // Loading starts only after the handler is subscribed, so the completion message
            // cannot be missed.
            viewModel.LoadNammingCommand.Execute(Naming_User_Id);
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

        /// <summary>
        /// Checks the amounts, reads the local user record and hands everything to the popup page;
        /// no payment happens here.
        /// </summary>
        void Pay_Clicked(object sender, EventArgs e)
        {
            // Only a negative shortfall is rejected; zero is allowed, meaning the balance covers
            // the whole price.
            if (viewModel.MoneySum < 0)
            {
                CrossToastPopUp.Current.ShowToastMessage("金额不正确无法支付");
                return;
            }
            if (viewModel.Naming_Type <= 0)
            {
                CrossToastPopUp.Current.ShowToastMessage("请选择冠名类型");
                return;
            }
            // The checkbox becomes the "anonymous" flag: 1 when checked, 0 otherwise.
            int bnoshow = ICheckBox.IsChecked ? 1 : 0;
            //检查用户信息
            SqlDB sqlDB = new SqlDB();
            UserInfoDB userInfo = sqlDB.GetUserInfo();
            Dictionary<string, string> PopParams = new Dictionary<string, string>();
            PopParams.Add("nick_name", userInfo.nick_name);
            PopParams.Add("naming_user_id", Naming_User_Id.ToString());
            PopParams.Add("naming_nick_name", viewModel.BeUserInfo.nick_name);
            PopParams.Add("naming_type", viewModel.Naming_Type.ToString());
            // "money" is the part still to pay after the balance, and "moneysum" is the full
            // selected total, both with two decimals.
            PopParams.Add("money", String.Format("{0:F2}", viewModel.MoneySum));
            PopParams.Add("moneysum", String.Format("{0:F2}", viewModel.SelectedMoneySum));
            PopParams.Add("anonymous", bnoshow.ToString());
            int credit_type = 1;
            // credit_type stays 1 when the balance covers the total; otherwise it is 5 on iOS and
            // 0 on other platforms.
            if (viewModel.UserData.balance < viewModel.SelectedMoneySum)
            {
                if(DeviceInfo.Platform==DevicePlatform.iOS)
                {
                    credit_type = 5;
                }
                else
                {
                    credit_type = 0;
                }
            }
            PopParams.Add("credit_type", credit_type.ToString());
            // The popup gets the "Balance_Alert" key and the parameters; the method returns
            // without waiting for it.
            Navigation.PushPopupAsync(new AlertPopPage("Balance_Alert", PopParams));
            return;
        }

        /// <summary>
        /// Recomputes the money fields for the newly picked markup, then shows the markup's name in
        /// the pricePicker label.
        /// </summary>
        void PickAdd_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;

            // A markup's product_cost is a multiplier on the base price; no selection counts as 0,
            // so the total stays the base price.
            var product = (picker).SelectedItem == null ? 0 : ((ProductData)(picker).SelectedItem).product_cost;
            //获取附加内容倍率和金额
            var ProductMultiple = product;
            var ProductMoney = viewModel.SelectedMoney * ProductMultiple;

            viewModel.SelectedMoneySum = viewModel.SelectedMoney + ProductMoney;
            // Example: base 10 with multiplier 0.5 gives total 15; a balance of 20 uses 15 of the
            // balance, and a balance of 6 uses all 6.
            viewModel.UseBalanceMoney = viewModel.UserData.balance >= viewModel.SelectedMoneySum ? viewModel.SelectedMoneySum : viewModel.UserData.balance;
            // Continuing the example, a balance of 20 leaves 0 to pay and a balance of 6 leaves 9;
            // a balance equal to the total also leaves 0.
            viewModel.MoneySum = viewModel.UserData.balance > viewModel.SelectedMoneySum ? 0 : viewModel.SelectedMoneySum - viewModel.UserData.balance;

            viewModel.SelectedMarkup = (ProductData)(picker).SelectedItem;

            if (viewModel.SelectedMarkup != null)
            {
                pricePicker.Text = viewModel.SelectedMarkup.product_name;
            }
        }
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            (pickAdd).Focus();
        }

        #region

        /// <summary>
        /// Tap handler for a type button: sender is the tapped AbsoluteLayout, and the tap
        /// parameter carries its ProductData.
        /// </summary>
        void ITitle_SelectionChanged(object sender, EventArgs e)
        {
            ////所有样式显示恢复默认
            foreach (View view in TitleBid.Children)
            {
                ((Button)((AbsoluteLayout)view).Children[0]).IsVisible = false;
            }
            ////当前样式突出显示
            ((Button)((AbsoluteLayout)sender).Children[0]).IsVisible = true;

            // The chosen product sets both the naming type and the base price used below.
            var product = (ProductData)((TappedEventArgs)(e)).Parameter;

            viewModel.Naming_Type = product.product_owntype;
            viewModel.SelectedMoney = product.product_cost;
            // When the base price exceeds the current lead money, every markup option is offered;
            // otherwise a free first option is taken out of the list.
            if (viewModel.Naming != null && viewModel.Naming.lead_money < viewModel.SelectedMoney)
            {
                viewModel.MarkupList.Clear();
                foreach (var item in viewModel.MarkupList_Source)
                {
                    viewModel.MarkupList.Add(item);
                }
            }
            else
            {
                if (viewModel.MarkupList_Source.FirstOrDefault()?.product_cost <= 0)
                {
                    viewModel.MarkupList.Remove(viewModel.MarkupList_Source.FirstOrDefault());
                }
            }
            
            // Keeps the earlier markup if there was one, otherwise picks the first available
            // option, which may be null on an empty list.
            pickAdd.SelectedItem = viewModel.SelectedMarkup == null ? viewModel.MarkupList.FirstOrDefault() : viewModel.SelectedMarkup;

            var ProductMultiple = (pickAdd).SelectedItem == null ? 0 : ((ProductData)(pickAdd).SelectedItem).product_cost;
            var ProductMoney = viewModel.SelectedMoney * ProductMultiple;

            viewModel.SelectedMoneySum = viewModel.SelectedMoney + ProductMoney;
            // MoneySum briefly holds the full total so the next line can compare the balance
            // against it; the line after replaces it with the shortfall.
            viewModel.MoneySum = viewModel.SelectedMoney + ProductMoney;
            viewModel.UseBalanceMoney = viewModel.UserData.balance >= viewModel.MoneySum ? viewModel.MoneySum : viewModel.UserData.balance;
            viewModel.MoneySum = viewModel.UserData.balance > viewModel.SelectedMoneySum ? 0 : viewModel.SelectedMoneySum - viewModel.UserData.balance;
        }

        void TitleBid_BindingContextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs on each layout change of the type row and highlights the button whose product type
        /// matches the view model's Naming_Type, repeating the tap handler's pricing for it.
        /// </summary>
        void TitleBid_LayoutChanged(object sender, EventArgs e)
        {

            var layout = (StackLayout)sender;

            foreach (AbsoluteLayout view in layout.Children)
            {
                // Each child is expected to be an AbsoluteLayout whose first child is a Button
                // carrying a ProductData as CommandParameter.
                var productdata = (ProductData)((Button)view.Children[0]).CommandParameter;
                // Only the matching button becomes visible; all the others are hidden in the else
                // branch.
                if (productdata.product_owntype == viewModel.Naming_Type)
                {
                    ((Button)view.Children[0]).IsVisible = true;

                    viewModel.Naming_Type = productdata.product_owntype;
                    viewModel.SelectedMoney = productdata.product_cost;
                    if(viewModel.Naming != null && viewModel.Naming.lead_money < viewModel.SelectedMoney)
                    {
                        viewModel.MarkupList.Clear();
                        foreach (var item in viewModel.MarkupList_Source)
                        {
                            viewModel.MarkupList.Add(item);
                        }
                    }
                    else
                    {
                        if (viewModel.MarkupList_Source.FirstOrDefault().product_cost <= 0)
                        {
                            viewModel.MarkupList.Remove(viewModel.MarkupList_Source.FirstOrDefault());
                        }
                    }
                    
                    pickAdd.SelectedItem = viewModel.SelectedMarkup == null ? viewModel.MarkupList.FirstOrDefault() : viewModel.SelectedMarkup;

                    var ProductMultiple = (pickAdd).SelectedItem == null ? 0 : ((ProductData)(pickAdd).SelectedItem).product_cost;
                    var ProductMoney = viewModel.SelectedMoney * ProductMultiple;

                    viewModel.SelectedMoneySum = viewModel.SelectedMoney + ProductMoney;
                    viewModel.MoneySum = viewModel.SelectedMoney + ProductMoney;
                    viewModel.UseBalanceMoney = viewModel.UserData.balance >= viewModel.MoneySum ? viewModel.MoneySum : viewModel.UserData.balance;
                    viewModel.MoneySum = viewModel.UserData.balance > viewModel.SelectedMoneySum ? 0 : viewModel.SelectedMoneySum - viewModel.UserData.balance;
                }
                else
                {
                    ((Button)view.Children[0]).IsVisible = false;
                }
            }
        }
        void Rule_Clicked(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens NamingRegulaPage on the navigation stack without awaiting the push.
        /// </summary>
        void Button_Clicked(object sender, System.EventArgs e)
        {
            _ = Navigation.PushAsync(new NamingRegulaPage());
        }

        #endregion
    }
}
