using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// The one-click order window of a boss or system room (opened by BossOrdersPage and
    /// SystemOrdersPage): the room's players on the left, each with a 下单/已选 toggle; the chosen
    /// ones, the game, the date and the quantity on the right; paid from the balance (小鱼干) or by
    /// a WeChat / Alipay QR code, through the same bill request as the phone's PayPage.
    /// Written for the first commit's code-built page, whose constructor, handlers and row
    /// templates are missing.
    /// </summary>
    public partial class OneOrderPage : ContentPage
    {
        private readonly ConfirmAnOrderViewModel viewModel;
        private readonly RoomData Room;
        private readonly ObservableCollection<RoomQueueData> Players = new ObservableCollection<RoomQueueData>();
        private readonly ObservableCollection<RoomQueueData> Chosen = new ObservableCollection<RoomQueueData>();
        /// <summary>Price of one unit: the sum of the chosen players' prices.</summary>
        private int Price_Sum;
        /// <summary>1 balance, 6 Alipay, 7 WeChat (the desktop top-up page's values).</summary>
        private int Credit_Type = 1;

        public OneOrderPage(ObservableCollection<RoomQueueData> orders, int hobby_id, RoomData room)
        {
            InitializeComponent();
            BindingContext = viewModel = new ConfirmAnOrderViewModel { Hobby_ID = hobby_id };
            Room = room;
            foreach (var item in orders ?? new ObservableCollection<RoomQueueData>())
            {
                if (item.user_id != viewModel.User.user_id)
                {
                    item.is_selected = 0;
                    Players.Add(item);
                }
            }
            BindableLayout.SetItemsSource(ContextSelectedList, Players);
            BindableLayout.SetItemsSource(ContextOrderList, Chosen);
            minus.IsEnabled = false;
            viewModel.GetHobbyCommand.Execute(null);
            viewModel.GetWalletCommand.Execute(null);
        }

        private void BtnClose(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Close(Title, this);
        }

        private void Select_Tapped(object sender, EventArgs e)
        {
            var item = (e as TappedEventArgs)?.Parameter as RoomQueueData;
            int index = Players.IndexOf(item);
            if (index < 0)
                return;
            item.is_selected = item.is_selected == 1 ? 0 : 1;
            if (item.is_selected == 1)
                Chosen.Add(item);
            else
                Chosen.Remove(item);
            // RoomQueueData does not notify: the row is put back to show its new state.
            Players[index] = item;
            Price_Sum = Chosen.Sum(m => decimal.TryParse(m.hobby_price, out decimal price) ? decimal.ToInt32(price) : 0);
            Recalculate();
        }

        private int Quantity()
        {
            return int.TryParse(step_value.Text, out int step) && step > 0 ? step : 1;
        }

        private void Recalculate()
        {
            int step = Quantity();
            step_value.Text = step.ToString();
            orderNum.Text = step.ToString();
            orderMoney.Text = (step * Price_Sum).ToString();
            minus.IsEnabled = step > 1;
        }

        private void minusClick(object sender, EventArgs e)
        {
            step_value.Text = Math.Max(1, Quantity() - 1).ToString();
            Recalculate();
        }

        private void addClick(object sender, EventArgs e)
        {
            step_value.Text = (Quantity() + 1).ToString();
            Recalculate();
        }

        private void TextsChanged(object sender, EventArgs e)
        {
            Recalculate();
        }

        private void Pai_Tapped(object sender, EventArgs e)
        {
            SelectPayment(paipay, 1);
        }

        private void Wechat_Tapped(object sender, EventArgs e)
        {
            SelectPayment(wechatpay, 7);
            paymenttext.Text = "微信";
            Bill();
        }

        private void Pay_Tapped(object sender, EventArgs e)
        {
            SelectPayment(alipay, 6);
            paymenttext.Text = "支付宝";
            Bill();
        }

        private void SelectPayment(Frame method, int credit_type)
        {
            Credit_Type = credit_type;
            foreach (var frame in new[] { paipay, wechatpay, alipay })
                frame.BorderColor = Color.FromHex(frame == method ? "#AB71FE" : "#D1D1D1");
            paibi.IsVisible = credit_type == 1;
            payment.IsVisible = credit_type != 1;
            PayCode.Source = null;
            laySuccess.IsVisible = false;
        }

        private void PayClicked(object sender, EventArgs e)
        {
            SelectPayment(paipay, 1);
            Bill();
        }

        private void Charge_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().OpenWindows(new TopUpPage(), 802, 602, 0, 1, 0, -1, -1, false, "-1", true, false, false);
        }

        /// <summary>
        /// Asks for the bill of the chosen players (PayPage's request). Balance: success shows the
        /// success notice, failure asks to top up. WeChat / Alipay: the answer's QR code is shown.
        /// </summary>
        private void Bill()
        {
            if (Chosen.Count == 0)
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "没有被选择玩家"));
                return;
            }
            if (Quantity() * Price_Sum <= 0 || viewModel.DefaultHobby == null)
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "支付金额太小不能支付"));
                return;
            }
            int credit_type = Credit_Type;
            var param = new Dictionary<string, string>
            {
                { "room_id", Room == null ? "0" : Room.room_id.ToString() },
                { "gods_users", string.Join(",", Chosen.Select(m => m.user_id)) },
                { "cs_user_id", Room?.cs == null ? "0" : Room.cs.user_id.ToString() },
                { "product_id", viewModel.DefaultHobby.hb_id },
                { "product_count", Quantity().ToString() },
                { "start_time", startDatePicker.Date.ToString("yyyy-MM-dd") },
                { "credit_type", credit_type.ToString() },
                { "order_id", "" },
                { "coupon_id", "0" }
            };
            var payViewModel = new PayPageViewModel();
            MessagingCenter.Subscribe<PayPageViewModel, Pay>(this, "PAY_REQUEST_RESULT", (sender, pay) =>
            {
                if (sender != payViewModel)
                    return;
                MessagingCenter.Unsubscribe<PayPageViewModel, Pay>(this, "PAY_REQUEST_RESULT");
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (pay == null || pay.code != 1)
                    {
                        Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", credit_type == 1 ? "小鱼干不足，请先充值" : "支付失败，请重新尝试"));
                        return;
                    }
                    if (credit_type == 1)
                    {
                        laySuccess.IsVisible = true;
                        viewModel.GetWalletCommand.Execute(null);
                    }
                    else
                    {
                        PayCode.Source = Newtonsoft.Json.JsonConvert.DeserializeObject<PayData>(pay.data)?.content;
                    }
                });
            });
            payViewModel.billCommand.Execute(param);
        }

        /// <summary>A row of the room's players: avatar, name, price and the 下单/已选 toggle (the XAML row of the first commit).</summary>
        private class SelectedPlayerTemplate
        {
            public OneOrderPage root;
            public object[] parentValues;

            public object LoadDataTemplate()
            {
                var name = new Label { WidthRequest = 120, FontSize = 14, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(6, 0, 0, 0) };
                name.SetBinding(Label.TextProperty, "nick_name");
                var price = new Label { TextColor = Color.FromHex("#FF7B00"), FontSize = 14, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(10, 0) };
                price.SetBinding(Label.TextProperty, new MultiBinding { Bindings = { new Binding("hobby_price"), new Binding("hobby_unit") }, StringFormat = "{0}/{1}" });
                var toggle = new Label { TextColor = Color.FromHex("#FF7B00"), FontSize = 14, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
                toggle.SetBinding(Label.TextProperty, new Binding("is_selected", converter: new SelectedTextConverter()));
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                tap.Tapped += root.Select_Tapped;
                var button = new Frame { HasShadow = false, WidthRequest = 60, HeightRequest = 24, Padding = 0, CornerRadius = 12, BorderColor = Color.FromHex("#ff7b00"), VerticalOptions = LayoutOptions.Center, Content = toggle, GestureRecognizers = { tap } };
                return new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 6),
                    Children = { CreateCandidateItemView(), name, price, button }
                };
            }
        }

        private class SelectedTextConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => value is int selected && selected == 1 ? "已选" : "下单";
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
        }

        /// <summary>A chosen player above the totals: the candidate cell of OneOrderPage.CandidateCell.cs.</summary>
        private class OrderItemTemplate
        {
            public OneOrderPage root;
            public object[] parentValues;

            public object LoadDataTemplate()
            {
                return CreateCandidateItemView();
            }
        }
    }
}
