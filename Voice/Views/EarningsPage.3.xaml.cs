/*
 * Shows the signed-in user's bill history as a page with four tab headers and three lists. Each
 * time the page appears it hides the navigation bar, starts loading bills in the background, and
 * wires each header so that tapping it enables and shows its own indicator and highlights its
 * text, while the other three are dimmed. The load sends the user id through Ws.Instance.WsCore
 * and reads three arrays out of the JSON reply. It binds them to lwBills, lwTopupBills and
 * lwPayBills, each with a two-line cell showing description, amount and time. Exceptions in either
 * step are caught and discarded, so a failed load leaves the lists as they were.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Threading.Tasks;
using static Voice.App;
using Xamarin.Essentials;
using Refractored.XamForms.PullToRefresh;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EarningsPage : ContentPage
    {
        /// <summary>
        /// Sets up the bill cell template before any data arrives and titles the top bar. All four
        /// tab indicators start disabled, and none becomes enabled until one header's handler runs.
        /// </summary>
        public EarningsPage()
        {
            InitializeComponent();
            // This template stays in place only until GetTasks succeeds, which swaps in an inline
            // template with the same fonts, colours and spacing for lwBills.
            lwBills.ItemTemplate = new DataTemplate(CreateBillCell);
            TopBarTitle.Text = "我的账单";
            main = Main;
            allDel.IsEnabled = false;
            orderDel.IsEnabled = false;
            giftsDel.IsEnabled = false;
            withdrawDel.IsEnabled = false;
        }

        //账单列表的单元格
        ViewCell CreateBillCell()
        {
            // Builds one row. The top line is 30 units high, with the description on the left and
            // the amount pushed to the right edge by EndAndExpand, and the creation time sits
            // underneath. The texts come by binding from each item's bill_desc, plus_minus and
            // create_time fields.
            Label bill_desc = new Label { FontSize = 14, TextColor = Color.FromHex("#141419") };
            bill_desc.SetBinding(Label.TextProperty, new Binding("bill_desc"));
            Label plus_minus = new Label { FontSize = 14, TextColor = Color.FromHex("#50b674"), HorizontalOptions = LayoutOptions.EndAndExpand };
            plus_minus.SetBinding(Label.TextProperty, new Binding("plus_minus"));
            StackLayout top_row = new StackLayout { Orientation = StackOrientation.Horizontal, HeightRequest = 30 };
            top_row.Children.Add(bill_desc);
            top_row.Children.Add(plus_minus);
            Label create_time = new Label { FontSize = 12, TextColor = Color.FromHex("#5f5f6b"), VerticalTextAlignment = TextAlignment.Center };
            create_time.SetBinding(Label.TextProperty, new Binding("create_time"));
            StackLayout column = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            column.Children.Add(top_row);
            column.Children.Add(create_time);
            // The outer horizontal stack holds a single column. Its 10-unit top and bottom margin
            // and zero spacing set the gap between rows.
            StackLayout outer = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(0, 10, 0, 10), Spacing = 0, VerticalOptions = LayoutOptions.Center };
            outer.Children.Add(column);
            return new ViewCell { View = outer };
        }

        /// <summary>
        /// Runs on every appearance, so the bill load and the header wiring are repeated each time
        /// the page comes back into view, for example after a page pushed on top of it is popped.
        /// </summary>
        protected override void OnAppearing()
        {
            try {
                //先隐藏导航栏
                NavigationPage.SetHasNavigationBar(this, false);

                // GetTasks is not awaited, so the header handlers below are wired at once while
                // the request is still pending. Load errors are handled by GetTasks' own
                // try/catch, because an exception from the unawaited task would not reach the
                // catch in this method.
                GetTasks();

                // All four header handlers follow one pattern. Each enables its own indicator and
                // sets its Opacity up, disables the other three and sets their Opacity to 0, and
                // turns its own text #2979ff while the rest go #a1a1a1. Adding a tab means
                // changing every handler so that exactly one indicator stays selected.
                order.Click(() =>
                {
                    orderDel.IsEnabled = true;
                    allDel.IsEnabled = false;
                    giftsDel.IsEnabled = false;
                    withdrawDel.IsEnabled = false;
                    orderDel.Opacity = 255;
                    allDel.Opacity = 0;
                    giftsDel.Opacity = 0;
                    withdrawDel.Opacity = 0;

                    allText.TextColor = Color.FromHex("#a1a1a1");
                    orderText.TextColor = Color.FromHex("#2979ff");
                    giftsText.TextColor = Color.FromHex("#a1a1a1");
                    withdrawText.TextColor = Color.FromHex("#a1a1a1");
                });

                // Selecting all changes only indicator and text colour state. Nothing in this
                // handler changes which list is shown.
                all.Click(() =>
                {
                    allDel.IsEnabled = true;
                    orderDel.IsEnabled = false;
                    giftsDel.IsEnabled = false;
                    withdrawDel.IsEnabled = false;
                    orderDel.Opacity = 0;
                    allDel.Opacity = 255;
                    giftsDel.Opacity = 0;
                    withdrawDel.Opacity = 0;

                    allText.TextColor = Color.FromHex("#2979ff");
                    orderText.TextColor = Color.FromHex("#a1a1a1");
                    giftsText.TextColor = Color.FromHex("#a1a1a1");
                    withdrawText.TextColor = Color.FromHex("#a1a1a1");
                });

                gifts.Click(() =>
                {
                    giftsDel.IsEnabled = true;
                    orderDel.IsEnabled = false;
                    allDel.IsEnabled = false;
                    withdrawDel.IsEnabled = false;
                    orderDel.Opacity = 0;
                    allDel.Opacity = 0;
                    giftsDel.Opacity = 255;
                    withdrawDel.Opacity = 0;

                    allText.TextColor = Color.FromHex("#a1a1a1");
                    orderText.TextColor = Color.FromHex("#a1a1a1");
                    giftsText.TextColor = Color.FromHex("#2979ff");
                    withdrawText.TextColor = Color.FromHex("#a1a1a1");
                });

                // Same pattern as the other headers, with withdrawDel and withdrawText as the
                // selected pair.
                withdraw.Click(() =>
                {
                    withdrawDel.IsEnabled = true;
                    orderDel.IsEnabled = false;
                    giftsDel.IsEnabled = false;
                    allDel.IsEnabled = false;
                    orderDel.Opacity = 0;
                    allDel.Opacity = 0;
                    giftsDel.Opacity = 0;
                    withdrawDel.Opacity = 255;

                    allText.TextColor = Color.FromHex("#a1a1a1");
                    orderText.TextColor = Color.FromHex("#a1a1a1");
                    giftsText.TextColor = Color.FromHex("#a1a1a1");
                    withdrawText.TextColor = Color.FromHex("#2979ff");
                });

                // Stands in for the back button of the navigation bar hidden above, and pops this
                // page off the navigation stack.
                TopbarBack.Click(async () =>
                {
                    await Navigation.PopAsync();
                });
            } catch (Exception err) {

            }
        }



        async Task GetTasks()
        {
            try {
                // The request is keyed by _account.UserId, and the whole reply arrives as one JSON
                // string.
                var res = await Ws.Instance.WsCore.InvokeAsync<string>("GetMyBills", _account.UserId);
                // The same string is parsed once per key. Each cast expects the JSON root to be an
                // object, so any other reply throws before a list is touched, and the catch below
                // discards the error. A missing key yields null from the JObject indexer, and that
                // null is then assigned as the list's ItemsSource.
                var Bill = ((Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(res))["Bill"];
                var TopUpBill = ((Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(res))["TopUpBill"];
                var PayoutBill = ((Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(res))["PayoutBill"];
                    
                //赋值
                lwBills.ItemTemplate = new DataTemplate(() =>
                {
                    Label bill_desc = new Label { FontSize = 14 };
                    bill_desc.SetBinding(Label.TextProperty, new Binding("bill_desc"));
                    bill_desc.TextColor = Color.FromHex("#141419");
                    Label plus_minus = new Label { FontSize = 14 };
                    plus_minus.SetBinding(Label.TextProperty, new Binding("plus_minus"));
                    plus_minus.TextColor = Color.FromHex("#50b674");
                    StackLayout first = new StackLayout { Orientation = StackOrientation.Horizontal, HeightRequest = 30 };
                    first.Children.Add(bill_desc);
                    plus_minus.HorizontalOptions = LayoutOptions.EndAndExpand;
                    first.Children.Add(plus_minus);
                    Label create_time = new Label { FontSize = 12 };
                    create_time.SetBinding(Label.TextProperty, new Binding("create_time"));
                    create_time.TextColor = Color.FromHex("#5f5f6b");
                    create_time.VerticalTextAlignment = TextAlignment.Center;
                    StackLayout two = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
                    two.Children.Add(create_time);
                    // second stacks the top line over the time label, giving the same two-row
                    // shape as CreateBillCell.
                    StackLayout second = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 10, 0, 10), Spacing = 0 };
                    second.Children.Add(first);
                    second.Children.Add(create_time);
                    return new ViewCell { View = second };
                });
                // Each element of the Bill array becomes one row, and its bill_desc, plus_minus
                // and create_time values fill the three bindings.
                lwBills.ItemsSource = Bill;
                //充值记录
                lwTopupBills.ItemTemplate = new DataTemplate(() =>
                {
                    Label bill_desc = new Label { FontSize = 14 };
                    bill_desc.SetBinding(Label.TextProperty, new Binding("bill_desc"));
                    bill_desc.TextColor = Color.FromHex("#141419");
                    Label plus_minus = new Label { FontSize = 14 };
                    plus_minus.SetBinding(Label.TextProperty, new Binding("plus_minus"));
                    plus_minus.TextColor = Color.FromHex("#50b674");
                    StackLayout first = new StackLayout { Orientation = StackOrientation.Horizontal, HeightRequest = 30 };
                    first.Children.Add(bill_desc);
                    plus_minus.HorizontalOptions = LayoutOptions.EndAndExpand;
                    first.Children.Add(plus_minus);
                    Label create_time = new Label { FontSize = 12 };
                    create_time.SetBinding(Label.TextProperty, new Binding("create_time"));
                    create_time.TextColor = Color.FromHex("#5f5f6b");
                    create_time.VerticalTextAlignment = TextAlignment.Center;
                    StackLayout two = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
                    two.Children.Add(create_time);
                    StackLayout second = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 10, 0, 10), Spacing = 0 };
                    second.Children.Add(first);
                    second.Children.Add(create_time);
                    return new ViewCell { View = second };
                });
                lwTopupBills.ItemsSource = TopUpBill;
                //礼物
                lwPayBills.ItemTemplate = new DataTemplate(() =>
                {
                    Label bill_desc = new Label { FontSize = 14 };
                    bill_desc.SetBinding(Label.TextProperty, new Binding("bill_desc"));
                    bill_desc.TextColor = Color.FromHex("#141419");
                    Label plus_minus = new Label { FontSize = 14 };
                    plus_minus.SetBinding(Label.TextProperty, new Binding("plus_minus"));
                    plus_minus.TextColor = Color.FromHex("#50b674");
                    StackLayout first = new StackLayout { Orientation = StackOrientation.Horizontal, HeightRequest = 30 };
                    first.Children.Add(bill_desc);
                    plus_minus.HorizontalOptions = LayoutOptions.EndAndExpand;
                    first.Children.Add(plus_minus);
                    Label create_time = new Label { FontSize = 12 };
                    create_time.SetBinding(Label.TextProperty, new Binding("create_time"));
                    create_time.TextColor = Color.FromHex("#5f5f6b");
                    create_time.VerticalTextAlignment = TextAlignment.Center;
                    StackLayout two = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
                    two.Children.Add(create_time);
                    StackLayout second = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 10, 0, 10), Spacing = 0 };
                    second.Children.Add(first);
                    second.Children.Add(create_time);
                    return new ViewCell { View = second };
                });
                lwPayBills.ItemsSource = PayoutBill;
            } catch(Exception err) {

            }

        }

        public class Test {
            public string time { get; set; }
        }
    }
}
