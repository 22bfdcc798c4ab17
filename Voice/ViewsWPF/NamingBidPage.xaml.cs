/*
 * Runs a page where the user picks a naming type and a markup option, sees the total split into a
 * balance share and an amount still to pay, and then pays. Tapping a title option or changing the
 * picker recomputes SelectedMoneySum, UseBalanceMoney and MoneySum on the shared
 * NamingBidViewModel. Pay_Clicked checks the input and shows a confirmation popup built from those
 * values. On confirmation, NamingPayPage stores them in page properties and either calls Pay or
 * opens TopUpPage. Pay sends the bill through BillCommand and waits for a
 * NAMING_PAY_REQUEST_RESULT message; a successful payment ends in PayResult, which opens the
 * NamingRightPage window and closes this one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Voice.Controls;
using Xamarin.Essentials;

namespace Voice.ViewsWPF
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class NamingBidPage : ContentPage
    {
        /// <summary>
        /// Binding context of the page; every handler below reads and writes its amounts, so they
        /// all share this one state.
        /// </summary>
        private NamingBidViewModel viewModel;
        /// <summary>
        /// Target user id from the constructor; it is passed to the load command and into both
        /// payment parameter sets.
        /// </summary>
        public int Naming_User_Id;
        /// <summary>
        /// Page-level copy of the naming type, separate from viewModel.Naming_Type; the constructor
        /// sets only the view model's value, and this field is set in NamingPayPage and read by
        /// Pay.
        /// </summary>
        public int Naming_Type = 1;
        public RoomData Room;
        public NamingBidPage(int naming_user_id = 0, int naming_type = 1)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new NamingBidViewModel();
            Naming_User_Id = naming_user_id;
            // Constructor default is 1; TitleBid_LayoutChanged uses this value to pick which title
            // option starts selected.
            viewModel.Naming_Type = naming_type;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The loading wait is called with false before the load starts; the message handler
            // below calls it with true once the view model reports true.
            DependencyService.Get<IWPF>().ShowLoadingWait(this, false);
            viewModel.LoadNammingCommand.Execute(Naming_User_Id);
            // Unsubscribing first keeps a single handler when the page appears more than once;
            // without it each appearance would add another subscription.
            MessagingCenter.Unsubscribe<NamingBidViewModel, bool>(this, "ExecuteLoadNammingCommandAsync");
            MessagingCenter.Subscribe<NamingBidViewModel, bool>(this, "ExecuteLoadNammingCommandAsync", async (sender1, arg) =>
            {
                if (arg == true) DependencyService.Get<IWPF>().ShowLoadingWait(this, true);
            });
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        private void Pay_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick()) return;
            // Zero passes this check, so a total fully covered by the balance can still go
            // through.
            if (viewModel.MoneySum < 0)
            {
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "金额不正确无法支付"));
                return;
            }
            if (viewModel.Naming_Type <= 0)
            {
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "请选择冠名类型"));
                return;
            }

            // The checkbox state is sent as 1 or 0 in the parameters and passed on to
            // NamingPayPage.
            int anonymous = ICheckBox.IsChecked == true ? 1 : 0;
            UserInfoDB MyUserData = new SqlDB().GetUserInfo();
            Dictionary<string, string> pars = new Dictionary<string, string>();
            pars.Add("nick_name", MyUserData.nick_name);
            pars.Add("naming_user_id", Naming_User_Id.ToString());
            pars.Add("naming_nick_name", viewModel.BeUserInfo.nick_name);
            pars.Add("naming_type", viewModel.Naming_Type.ToString());
            // F2 formats with two decimals: an amount still to pay of 60.5 is sent as "60.50".
            pars.Add("money", string.Format("{0:F2}", viewModel.MoneySum));
            pars.Add("moneysum", string.Format("{0:F2}", viewModel.SelectedMoneySum));
            pars.Add("anonymous", anonymous.ToString());

            // Stays 1 only when the balance covers SelectedMoneySum; NamingPayPage pays directly
            // only for 1 and otherwise opens TopUpPage.
            int credit_type = 1;


            // Example: balance 50 and SelectedMoneySum 110 gives credit_type 5 on iOS and 0
            // elsewhere; balance 110 keeps 1.
            if (viewModel.UserData.balance < viewModel.SelectedMoneySum)
            {
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    credit_type = 5;
                }
                else
                {
                    credit_type = 0;
                }
            }

            pars.Add("credit_type", credit_type.ToString());

            AlertPopPage noticeIsRead = new AlertPopPage("Balance_Alert", pars);

            // MyUserData, anonymous and credit_type are captured here, so the payment uses the
            // values from the moment of the click; the view model's type and sum are read when the
            // popup answers.
            noticeIsRead.Result += (sender1, answer) =>
            {
                if (answer)
                {
                    // Math.Round keeps two decimals, so the full total and not the shortfall is
                    // what goes to NamingPayPage as money.
                    NamingPayPage(MyUserData.nick_name, Naming_User_Id, viewModel.BeUserInfo.nick_name, viewModel.Naming_Type,
              Math.Round(viewModel.SelectedMoneySum, 2), credit_type, anonymous);
                }
            };
            Navigation.PushModalAsync(noticeIsRead);
        }

        /// <summary>
        /// These properties carry the confirmed payment values from NamingPayPage into Pay, which
        /// builds its request only from them.
        /// </summary>
        public string Nick_Name { get; set; }
        public int Naming_User_ID { get; set; }
        public string Naming_Nick_Name { get; set; }
        public decimal Money { get; set; }
        public int Credit_Type { get; set; }
        public int Anonymous { get; set; }
        public void NamingPayPage(string nick_name = "", int naming_user_id = 0, string naming_nick_name = "",
            int naming_type = 1, decimal money = 0, int credit_type = 1, int anonymous = 1)
        {
            Nick_Name = nick_name;
            Naming_User_ID = naming_user_id;
            Naming_Nick_Name = naming_nick_name;
            Naming_Type = naming_type;
            Money = money;
            Credit_Type = credit_type;
            Anonymous = anonymous;

            // Only credit type 1 reaches Pay from here; any other value opens TopUpPage and sends
            // no bill.
            if (Credit_Type == 1)
            {
                Pay();
                return;
            }
            DependencyService.Get<IWPF>().OpenWindows(new TopUpPage(), 802, 602, 0, 1, 0, -1, -1);
        }
        public void Pay()
        {
            UserInfoDB MyUserData = new SqlDB().GetUserInfo();
            Dictionary<string, string> pars = new Dictionary<string, string>();
            pars.Add("nick_name", Nick_Name);
            pars.Add("naming_user_id", Naming_User_ID.ToString());
            pars.Add("naming_nick_name", Naming_Nick_Name);
            pars.Add("naming_type", Naming_Type.ToString());
            // Unlike Pay_Clicked, money is sent with decimal's default ToString and not with F2.
            pars.Add("money", Money.ToString());
            pars.Add("credit_type", Credit_Type.ToString());
            pars.Add("anonymous", Anonymous.ToString());
            viewModel.BillCommand.Execute(pars);
            // The subscription is added after BillCommand runs and removes itself on its first
            // message, so each Pay call handles at most one result.
            MessagingCenter.Subscribe<NamingBidViewModel, Pay>(this, "NAMING_PAY_REQUEST_RESULT", async (sender1, arg) =>
            {
                MessagingCenter.Unsubscribe<NamingBidViewModel, Pay>(this, "NAMING_PAY_REQUEST_RESULT");
                var result = arg;
                // For a code other than 1, -32 gets its own alert and every other code gets the
                // generic failure alert.
                if (result.code == 1)
                {
                    string billmsg = result.data;
                    // Case 1 finishes at once, case 3 hands the bill string from result.data to
                    // the IAlipay service, and case 2 does nothing further.
                    switch (Credit_Type.ToString())
                    {
                        case "1":
                            PayResult(true);
                            break;
                        case "3":
                            IAlipay aliPayInterface = DependencyService.Get<IAlipay>();
                            // The handler is attached before pay() is called and removed when the
                            // result arrives.
                            aliPayInterface.payResult -= PayResult;
                            // Removing before adding keeps a single PayResult handler even if case
                            // 3 runs more than once.
                            aliPayInterface.payResult += PayResult;
                            aliPayInterface.pay(billmsg);

                            break;
                        case "2":
                            break;
                    }
                }
                else
                {
                    if (result.code == -32)
                    {
                        Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "已有更高出价，请重新出价"));
                    }
                    else
                    {
                        Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "支付失败，请重新尝试"));

                    }

                }
            });
        }
        private void PayResult(bool obj)
        {
            IAlipay aliPayInterface = DependencyService.Get<IAlipay>();
            // PayResult detaches itself from the IAlipay event, so a later event does not run it
            // again.
            if (aliPayInterface != null)
                aliPayInterface.payResult -= PayResult;
            if (obj)
            {
                AlertPopPage noticeIsRead = new AlertPopPage("MessageBox_OK", "", "支付成功");

                noticeIsRead.Result += (sender1, answer) =>
                {
                    if (answer)
                    {
                        // Opening the new window and closing this page run on the main thread, and
                        // only after the user confirms the success popup.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            DependencyService.Get<IWPF>().OpenWindows(WPFHelper.InitMain(typeof(NamingRightPage)), 1002, 682);
                            DependencyService.Get<IWPF>().Close(Title, this, true, true);
                        });
                    }
                };
                Navigation.PushModalAsync(noticeIsRead);
            }
            else
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "支付失败，请重新尝试"));
            }
        }

        private void PickAdd_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            // With no picker selection the markup rate is 0, so the total equals SelectedMoney.
            decimal product_cost = picker.SelectedItem != null ? ((ProductData)picker.SelectedItem).product_cost : 0;
            // The markup is a rate times the base: SelectedMoney 100 and product_cost 0.1 give 10,
            // so SelectedMoneySum is 110.
            decimal valoremGST = viewModel.SelectedMoney * product_cost;

            viewModel.SelectedMoneySum = viewModel.SelectedMoney + valoremGST;
            // This reads the new total set above, so the balance share shown follows the picker
            // change.
            viewModel.UseBalanceMoney = viewModel.UserData.balance >= viewModel.SelectedMoneySum ? viewModel.SelectedMoneySum : viewModel.UserData.balance;
            // Continuing the example with balance 50: UseBalanceMoney is 50 and MoneySum is 60.
            // With balance 200, UseBalanceMoney is 110 and MoneySum is 0; a balance equal to the
            // total also gives 0.
            viewModel.MoneySum = viewModel.UserData.balance > viewModel.SelectedMoneySum ? 0 : viewModel.SelectedMoneySum - viewModel.UserData.balance;
            viewModel.SelectedMarkup = picker.SelectedItem != null ? (ProductData)picker.SelectedItem : null;
        }
        private void ITitle_SelectionChanged(object sender, EventArgs e)
        {
            // Only the tapped option keeps its first child button visible, which marks the
            // selection.
            foreach (AbsoluteLayout sl in TitleBid.Children)
            {
                ((Button)sl.Children[0]).IsVisible = false;
            }
            ((Button)((AbsoluteLayout)sender).Children[0]).IsVisible = true;

            // The tap parameter must be a ProductData; its owntype becomes the naming type and its
            // cost becomes the base amount.
            ProductData postData = (ProductData)((TappedEventArgs)e).Parameter;
            viewModel.Naming_Type = postData.product_owntype;
            viewModel.SelectedMoney = postData.product_cost;

            // When the base amount is above the current lead_money, the full markup list is
            // restored from the source; otherwise a first source entry with cost 0 or less is
            // removed from the list.
            if (viewModel.Naming != null && viewModel.Naming.lead_money < viewModel.SelectedMoney)
            {
                viewModel.MarkupList.Clear();
                foreach (var p in viewModel.MarkupList_Source)
                {
                    viewModel.MarkupList.Add(p);
                }
            }
            else if (viewModel.MarkupList_Source.FirstOrDefault().product_cost <= 0)
            {
                viewModel.MarkupList.Remove(viewModel.MarkupList_Source.FirstOrDefault());
            }

            // A markup the user already picked is kept across type changes; only when there is
            // none does the first list entry get selected.
            pickAdd.SelectedItem = viewModel.SelectedMarkup == null ? viewModel.MarkupList.FirstOrDefault() : viewModel.SelectedMarkup;
            decimal product_cost = pickAdd.SelectedItem != null ? ((ProductData)pickAdd.SelectedItem).product_cost : 0;
            decimal valoremGST = viewModel.SelectedMoney * product_cost;
            viewModel.SelectedMoneySum = viewModel.SelectedMoney + valoremGST;
            // MoneySum first holds the full total so UseBalanceMoney can be taken from it, then
            // the next line overwrites it with the amount still to pay.
            viewModel.MoneySum = viewModel.SelectedMoney + valoremGST;
            viewModel.UseBalanceMoney = viewModel.UserData.balance >= viewModel.MoneySum ? viewModel.MoneySum : viewModel.UserData.balance;
            viewModel.MoneySum = viewModel.UserData.balance > viewModel.SelectedMoneySum ? 0 : viewModel.SelectedMoneySum - viewModel.UserData.balance;
        }

        private void TitleBid_BindingContextChanged(object sender, EventArgs e)
        {

        }

        private void TitleBid_LayoutChanged(object sender, EventArgs e)
        {
            // Runs the same selection and total calculation as a tap, but picks the option whose
            // CommandParameter owntype matches viewModel.Naming_Type, so the constructor's type
            // starts selected.
            foreach (AbsoluteLayout sl in ((StackLayout)sender).Children)
            {
                ProductData postData = (ProductData)((Button)sl.Children[0]).CommandParameter;
                if (postData.product_owntype == viewModel.Naming_Type)
                {
                    ((Button)sl.Children[0]).IsVisible = true;
                    viewModel.Naming_Type = postData.product_owntype;
                    viewModel.SelectedMoney = postData.product_cost;
                    if (viewModel.Naming != null && viewModel.Naming.lead_money < viewModel.SelectedMoney)
                    {
                        viewModel.MarkupList.Clear();
                        foreach (var p in viewModel.MarkupList_Source)
                        {
                            viewModel.MarkupList.Add(p);
                        }
                    }
                    else if (viewModel.MarkupList_Source.FirstOrDefault().product_cost <= 0)
                    {
                        viewModel.MarkupList.Remove(viewModel.MarkupList_Source.FirstOrDefault());
                    }

                    pickAdd.SelectedItem = viewModel.SelectedMarkup == null ? viewModel.MarkupList.FirstOrDefault() : viewModel.SelectedMarkup;
                    decimal product_cost = pickAdd.SelectedItem != null ? ((ProductData)pickAdd.SelectedItem).product_cost : 0;
                    decimal valoremGST = viewModel.SelectedMoney * product_cost;
                    viewModel.SelectedMoneySum = viewModel.SelectedMoney + valoremGST;
                    viewModel.MoneySum = viewModel.SelectedMoney + valoremGST;
                    viewModel.UseBalanceMoney = viewModel.UserData.balance >= viewModel.MoneySum ? viewModel.MoneySum : viewModel.UserData.balance;
                    viewModel.MoneySum = viewModel.UserData.balance > viewModel.SelectedMoneySum ? 0 : viewModel.SelectedMoneySum - viewModel.UserData.balance;
                }
                else
                {
                    ((Button)sl.Children[0]).IsVisible = false;
                }
            }
        }

        private void btnClose(object sender, EventArgs e)
        {
            // Closes this page's window by its Title, passing false where PayResult passes true as
            // the last argument.
            DependencyService.Get<IWPF>().Close(Title, this, true, false);
        }
    }
}
