/*
 * Lets the user confirm an order for the room queue entries they picked, work out its price, apply
 * an optional coupon and open the payment popup. The constructor sums one unit of each entry's
 * price into Price_Sum. The count is held as text in step_value and orderNum, and each handler
 * that changes it multiplies it by Price_Sum to refill orderMoney and sumMoney. Most of those
 * handlers then set viewModel.min to that total and rerun GetCouponCommand to reload the coupons.
 * Price_Sum must be set before any count handler runs, and OnAppearing clears the coupon choice
 * each time the page is shown.
 */
using Newtonsoft.Json;
using Plugins.Toast;
using Plugins.Toast.Abstractions;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmAnOrderPage : ContentPage
    {
        /// <summary>
        /// Holds the entries that are not the current user. It is the list's ItemsSource, so
        /// removing an entry here also removes its row.
        /// </summary>
        public ObservableCollection<RoomQueueData> selectedList = new ObservableCollection<RoomQueueData>();
        public RoomData Room;
        ConfirmAnOrderViewModel viewModel;
        /// <summary>
        /// Whole-number price of one unit of the order. Decimal.ToInt32 truncates each price, so
        /// "12.9" adds 12.
        /// </summary>
        int Price_Sum;
        TranslateExtension i18l = new TranslateExtension();
        /// <summary>
        /// Builds the order from the queue entries the user picked. The current user is filtered
        /// out, so the order can never include themselves. When selected is null the order list
        /// stays empty, but the view model is still created and the hobbies are still loaded.
        /// </summary>
        public ConfirmAnOrderPage(ObservableCollection<RoomQueueData> selected,int hobby_id=1,RoomData room=null)
        {
            InitializeComponent();
            BindingContext = viewModel = new ConfirmAnOrderViewModel();
            if (selected != null)
            {
                NavigationPage.SetHasNavigationBar(this, true);
                foreach (var item in selected)
                {
                    if (item.user_id != viewModel.User.user_id)
                    {
                        selectedList.Add(item);
                        // Example: prices "10" and "15.5" give 10 + 15 = 25.
                        Price_Sum += Decimal.ToInt32(Decimal.Parse(item.hobby_price));
                    }
                }
                
                orderMoney.Text = Price_Sum.ToString();
                sumMoney.Text = Price_Sum.ToString();
                ContextOrderList.ItemsSource = selectedList;
                this.viewModel.Hobby_ID = hobby_id;
                Room = room;
            }
            viewModel.GetHobbyCommand.Execute(true);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clears the coupon choice and sets the coupon threshold to count times Price_Sum. For
            // example, orderNum "2" with Price_Sum 25 gives viewModel.min 50.
            discounttext.Text = "请选择优惠券";
            int num = Math.Abs(int.Parse(orderNum.Text));
            num *= Price_Sum;
            CouponPicker.SelectedItem = null;
            viewModel.min = num;
            // Called directly so the labels are rewritten from allsum with no coupon applied.
            CouponPicker_SelectedIndexChanged(null, null);
            viewModel.GetCouponCommand.Execute(null);
            // Reports the page start through the ICommonTools dependency service. OnDisappearing
            // reports the matching end.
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
        async void PayClicked(object sender, EventArgs e)
        {
           
            try
            {
                if (selectedList == null || selectedList.Count == 0)
                {
                    await DisplayAlert("", i18l.GetValue("OrderDeleteEmpty"), i18l.GetValue("OK"));
                    return;
                }
                // Text that is not a number throws here, and the catch below only writes the error
                // to the console.
                if (orderMoney.Text =="" ||  int.Parse( orderMoney.Text) <= 0)
                {
                    CrossToastPopUp.Current.ShowToastMessage("支付金额太小不能支付");
                    return;
                }
                List<int> person = new List<int>();
                foreach (var item in selectedList)
                {
                    person.Add(item.user_id);
                    
                }
                // User ids are joined with commas, for example "12,34".
                string persons =string.Join(",", person.ToArray());

                // If no hobby is chosen this throws, and the popup is not opened.
                int h_id = int.Parse ( (picker.SelectedItem as HobbyData).hb_id);
                UserCouponData coupon = CouponPicker.SelectedItem as UserCouponData;
               int user_coupon_id = (coupon == null ? 0 : coupon.id);
                // A coupon must be worth strictly less than orderMoney. A coupon of 50 on an order
                // of 50 is rejected.
                if(user_coupon_id>0 && coupon.money>= int.Parse(orderMoney.Text))
                {
                    CrossToastPopUp.Current.ShowToastMessage("优惠券数据不正确");
                    return;
                }
                // Passes the room, the current time as text, the hobby id, the count from
                // step_value, the joined ids, an empty string, and the coupon id, which is 0 when
                // there is no coupon.
                PayPage payPage = new PayPage(Room,  DateTime.Now.ToString(), h_id, int.Parse(step_value.Text), persons, "", user_coupon_id);
                await Navigation.PushPopupAsync(payPage);
           
            }
            catch (Exception eop)
            {
                Console.WriteLine(eop.Message.ToString());
            }
        }
        /// <summary>
        /// Copies the stepper value into both count labels and refills the totals. It does not
        /// touch the coupon threshold or reload the coupons.
        /// </summary>
        void stepper_ValueChanged(object sender, ValueChangedEventArgs e)
        {
     
            step_value.Text = ((Stepper)sender).Value.ToString();
            orderNum.Text = ((Stepper)sender).Value.ToString();
            int num = Math.Abs(int.Parse(orderNum.Text));
            num *= Price_Sum;
            orderMoney.Text = num.ToString();
            sumMoney.Text = num.ToString();
           
        }
        public async void OnDelete(object sender, EventArgs e)
        {
            
            var mi = ((MenuItem)sender);
            // Refuses to remove the last entry, so the list cannot be emptied this way.
            if (selectedList.Count == 1)
            {
                await DisplayAlert("", i18l.GetValue("OrderDeleteEmpty"), i18l.GetValue("OK"));
                return;
            }
            // CommandParameter must hold a boxed int user id. An id of 0 or less changes nothing.
            int uid =(int) mi.CommandParameter;
            if (uid > 0)
            {
                foreach (var item in selectedList)
                {
                    if (item.user_id==uid)
                    {
                        selectedList.Remove(item);
                        // Leaving the loop right after Remove matters: the next step of a foreach
                        // over a changed collection would throw.
                        break;
                    }
                }

                // Price_Sum is rebuilt from what is left in the list, and the total labels and
                // coupon threshold are recalculated from it.
                Price_Sum = 0;
                foreach (var item in selectedList)
                {
                    Price_Sum += Decimal.ToInt32(Decimal.Parse(item.hobby_price));
                }
                int num = Math.Abs(int.Parse(orderNum.Text));
                num *= Price_Sum;
                orderMoney.Text = num.ToString();
                sumMoney.Text = num.ToString();
                // This call then replaces the totals just written with allsum's value, minus any
                // chosen coupon.
                CouponPicker_SelectedIndexChanged(null, null);
                viewModel.min = num;
                viewModel.GetCouponCommand.Execute(false);
            }
           
            
        }
        public void addClick(object sender, EventArgs e)
        {
            // Empty text, or text containing ".", is treated as 0, so the increment gives 1.
            if (string.IsNullOrEmpty(step_value.Text) || step_value.Text.Contains("."))
            {
                step_value.Text = "0";
            }
            int step = Math.Abs(int.Parse(step_value.Text));
            int num = Math.Abs(int.Parse(orderNum.Text));
            step++;
            num = step;
            step_value.Text = step.ToString();
            orderNum.Text = num.ToString();
            num *= Price_Sum;
            orderMoney.Text = num.ToString();
            sumMoney.Text = num.ToString();
            CouponPicker_SelectedIndexChanged(null, null);
            // The minus button is off at 1 or below, so pressing it cannot take the count lower.
            if (step <= 1)
            {
                minus.IsEnabled = false;
            }
            else
            {
                minus.IsEnabled = true;
            }
            viewModel.min = num;
            viewModel.GetCouponCommand.Execute(false);
        }

        public void minusClick(object sender, EventArgs e)
        {
            // Only empty text or exactly "." is treated as 1, so the decrement then gives 0.
            if (string.IsNullOrEmpty(step_value.Text) || step_value.Text == ".")
            {
                step_value.Text = "1";
            }
            int step = Math.Abs(int.Parse(step_value.Text));
            int num = Math.Abs(int.Parse(orderNum.Text));
            step--;
            num = step;
            step_value.Text = step.ToString();
            orderNum.Text = num.ToString();
            num *= Price_Sum;
            orderMoney.Text = num.ToString();
            sumMoney.Text = num.ToString();
            CouponPicker_SelectedIndexChanged(null, null);
            if (step <= 1)
            {
                minus.IsEnabled = false;
            }
            else
            {
                minus.IsEnabled = true;
            }
            viewModel.min = num;
            viewModel.GetCouponCommand.Execute(false);
        }

        /// <summary>
        /// Writes allsum to all three labels, then subtracts the chosen coupon from sumMoney. For
        /// example, allsum 100 with a coupon of 30 shows "-30" and 70. Convert.ToInt32 turns null
        /// text into 0.
        /// </summary>
        private void CouponPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            UserCouponData c = CouponPicker.SelectedItem as UserCouponData;
            int sum =Convert.ToInt32( allsum.Text);
            orderMoney.Text =sum.ToString();
            sumMoney.Text = sum.ToString();
            discounttext.Text = sum.ToString();
            if (c != null)
            {
                discounttext.Text ="-"+ c.money.ToString();
                sumMoney.Text =( sum - (int)c.money).ToString();
                // When the coupon reaches or passes the total, a toast is shown and the
                // non-positive amount stays on screen.
                if(int.Parse(sumMoney.Text)<=0)
                {
                    CrossToastPopUp.Current.ShowToastMessage("优惠券数据不正确");
                    return;
                }
            }
            else
            {
                discounttext.Text = "请选择优惠券";
            }
            
        }

        /// <summary>
        /// Copies the entry's text into step_value and sets the count from it. Null text resets
        /// both count labels to "1".
        /// </summary>
        private void TextsChanged(object sender, EventArgs e)
        {
            Entry entry= (Entry)sender;
            string result = ((Entry)sender).Text ;
            step_value.Text = result;
         
           
            if (step_value.Text == null)
            {
                step_value.Text = "1";
                orderNum.Text = "1";
                return;
            }
            int step = Math.Abs( int.Parse(step_value.Text));
            int num = Math.Abs(int.Parse(orderNum.Text));
            num = step;
            orderNum.Text = num.ToString();
            num *= Price_Sum;
            orderMoney.Text = num.ToString();
            sumMoney.Text = num.ToString();
            if (step <= 1)
            {
                minus.IsEnabled = false;
            }
            else
            {
                minus.IsEnabled = true;
            }
        }

        private void Picker_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        private void picker_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            
            // Focusing the picker opens its list of choices.
            this.picker.Focus ();
        }

        private void picker_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            Picker s = (Picker)sender;
            // Shows the name of the chosen hobby.
            gamesname.Text = (s.SelectedItem as HobbyData).hb_name;
        }

        private void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            this.CouponPicker.Focus ();
        }

        /// <summary>
        /// Runs on a focus event. If nothing is left after Helper.RemoveNotNumber, or the result is
        /// zero, both count labels reset to "1".
        /// </summary>
        private void step_value_TextsChanged(object sender, FocusEventArgs e)
        {
            Entry entry = (Entry)sender;
            string result = ((Entry)sender).Text;
            result = Helper.RemoveNotNumber(result);
            if (string.IsNullOrEmpty (result) || Convert.ToInt32(result) == 0) {
                step_value.Text = "1";
                orderNum.Text = "1";
            }
        }

        private void step_TextChanged(object sender, TextChangedEventArgs e)
        {
            Entry entry1 = (Entry)sender;
            string result = ((Entry)sender).Text;
            result = Helper.RemoveNotNumber(result);
            // An empty or zero count sets the count and the totals to 0 but leaves the coupon
            // threshold as it was.
            if (string.IsNullOrEmpty(result) || Convert.ToInt32(result) == 0)
            {
                if(string.IsNullOrEmpty(orderNum.Text))
                {
                    orderNum.Text = "0";
                }
                int step = 0;
                int num = Math.Abs(int.Parse(orderNum.Text));
                num = step;
                orderNum.Text = num.ToString();
                num *= Price_Sum;
                orderMoney.Text = num.ToString();
                sumMoney.Text = num.ToString();
            }
            else
            {
                // Caps the count at 999. For example, "1200" becomes "999" and the total becomes
                // 999 × Price_Sum.
                if (Convert.ToInt32(result) > 999)
                {
                    result = "999";
                }
                // Writing the text back can raise this event again with the same value, which
                // repeats the same result.
                this.step_value.Text = result;
                if (string.IsNullOrEmpty(orderNum.Text))
                {
                    orderNum.Text = "1";
                }
                int step = Math.Abs(int.Parse(this.step_value.Text.Replace(".", "")));
                int num = Math.Abs(int.Parse(orderNum.Text));
                num = step;
                orderNum.Text = num.ToString();
                num *= Price_Sum;
                orderMoney.Text = num.ToString();
                sumMoney.Text = num.ToString();
                if (step <= 1)
                {
                    minus.IsEnabled = false;
                }
                else
                {
                    minus.IsEnabled = true;
                }
                // This event can fire during InitializeComponent, before the constructor assigns
                // viewModel.
                if (viewModel != null)
                {
                    viewModel.min = num;
                    viewModel.GetCouponCommand.Execute(false);
                }
            }

        }
    }
}
