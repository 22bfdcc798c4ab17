/*
 * Builds an earnings-detail screen in code with four tabs, each showing a panel that wraps one
 * ListView of BillObject rows, and loads those rows page by page from
 * ServiceConfig.getAllProceeds. InitializeComponent assembles the layout, wires tab taps to
 * handlers that restyle the tabs and show one panel, and gives each list a template loader. Each
 * load method (allDetails, topUp, giftsDetails, advance) posts a multipart form with its own Type
 * value and its own page counter, replacing its list on page 1 and appending on later pages.
 * ItemAppearing handlers raise the matching counter when the last row scrolls into view and call
 * the load method, which lowers the counter again when a later page comes back empty.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Acr.UserDialogs;
using evlaRio.Modules;
using evlaRio.Network;
using evlaRio.Views;
using Newtonsoft.Json;
using Plugins.Toast;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Point = Xamarin.Forms.Point;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EarningsPage : ContentPage
    {
        /// <summary>
        /// Root layout that holds the top bar and the tab/list body; InitializeComponent assigns it
        /// to Content.
        /// </summary>
        private StackLayout Main;
        private Grid TopBar;
        private ImageButton TopbarBack;
        private Label TopBarTitle;
        /// <summary>
        /// Each tab is a StackLayout plus the Label inside it, handed back by CreateTab so the tap
        /// handlers can restyle the text.
        /// </summary>
        private StackLayout all;
        private Label allText;
        private StackLayout order;
        private Label orderText;
        private StackLayout gifts;
        private Label giftsText;
        private StackLayout withdraw;
        private Label withdrawText;
        /// <summary>
        /// Panels pair with lists as allDel/lwBills, orderDel/lwTopupBills, giftsDel/lwPayBills and
        /// withdrawDel/allMoneys; the tap handlers switch panels, not lists.
        /// </summary>
        private StackLayout allDel;
        private ListView lwBills;
        private StackLayout orderDel;
        private ListView lwTopupBills;
        private StackLayout giftsDel;
        private ListView lwPayBills;
        private StackLayout withdrawDel;
        private ListView allMoneys;

        /// <summary>
        /// No data is requested here, so every list stays empty until one of the public load
        /// methods is called.
        /// </summary>
        public EarningsPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        #region 布局
        /// <summary>
        /// Builds the whole page in code. Tabs, lists and panels are created before the containers
        /// that hold them. Each loader's parentValues is set only after its DataTemplate is
        /// assigned, because the array carries that template along with the list, its panel, the
        /// lists and body containers, Main and the page. ItemAppearing is hooked on lwBills,
        /// lwPayBills and allMoneys. The top bar and the order tab start hidden, and only the all
        /// panel and its indicator start visible.
        /// </summary>
        private void InitializeComponent()
        {
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            Title = "收益明细";

            TopbarBack = new ImageButton
            {
                Margin = new Thickness(6, 0, 0, 0),
                Source = "backIcon2.png",
                HeightRequest = 30,
                WidthRequest = 30,
                BackgroundColor = new Color(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            TopbarBack.Clicked += TopBarBack;
            TopBarTitle = new Label
            {
                Text = "收益明细",
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center
            };
            TopBar = new Grid
            {
                BackgroundColor = Color.White,
                IsVisible = false,
                RowDefinitions = { new RowDefinition { Height = 60 } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            TopBar.Children.Add(TopbarBack, 0, 0);
            TopBar.Children.Add(TopBarTitle, 1, 0);

            all = CreateTab("全部", true, true, All_Tapped, out allText);
            order = CreateTab("订单收入", false, false, Order_Tapped, out orderText);
            gifts = CreateTab("礼物收入", true, false, Gifts_Tapped, out giftsText);
            withdraw = CreateTab("提现明细", true, false, Withdraw_Tapped, out withdrawText);
            var tabs = new FlexLayout
            {
                JustifyContent = FlexJustify.SpaceBetween,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center,
                Children = { all, order, gifts, withdraw }
            };

            lwBills = CreateBillList("allBills");
            lwBills.ItemAppearing += lwBills_ItemAppearing;
            lwTopupBills = CreateBillList("TopupBills");
            lwPayBills = CreateBillList("PayBills");
            lwPayBills.ItemAppearing += lwPayBills_ItemAppearing;
            allMoneys = CreateBillList("allMoneys");
            allMoneys.ItemAppearing += allMoneys_ItemAppearing;

            allDel = CreatePanel(true, lwBills);
            orderDel = CreatePanel(false, lwTopupBills);
            giftsDel = CreatePanel(false, lwPayBills);
            withdrawDel = CreatePanel(false, allMoneys);

            var lists = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { allDel, orderDel, giftsDel, withdrawDel }
            };
            var body = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 10),
                Spacing = 0,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { tabs, lists }
            };
            Main = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.FromHex("#F4F6FA"),
                Children = { TopBar, body }
            };

            var allBillsLoader = new AllBillsTemplate { root = this };
            lwBills.ItemTemplate = new DataTemplate(allBillsLoader.LoadDataTemplate);
            allBillsLoader.parentValues = new object[] { lwBills.ItemTemplate, lwBills, allDel, lists, body, Main, this };

            var topupBillsLoader = new TopupBillsTemplate { root = this };
            lwTopupBills.ItemTemplate = new DataTemplate(topupBillsLoader.LoadDataTemplate);
            topupBillsLoader.parentValues = new object[] { lwTopupBills.ItemTemplate, lwTopupBills, orderDel, lists, body, Main, this };

            var payBillsLoader = new PayBillsTemplate { root = this };
            lwPayBills.ItemTemplate = new DataTemplate(payBillsLoader.LoadDataTemplate);
            payBillsLoader.parentValues = new object[] { lwPayBills.ItemTemplate, lwPayBills, giftsDel, lists, body, Main, this };

            var allMoneysLoader = new AllMoneysTemplate { root = this };
            allMoneys.ItemTemplate = new DataTemplate(allMoneysLoader.LoadDataTemplate);
            allMoneysLoader.parentValues = new object[] { allMoneys.ItemTemplate, allMoneys, withdrawDel, lists, body, Main, this };

            Content = Main;
        }

        /// <summary>
        /// Returns the tab container and passes its Label back through the out parameter; visible
        /// controls the whole tab, while indicatorVisible controls only the underline bar.
        /// </summary>
        private StackLayout CreateTab(string text, bool visible, bool indicatorVisible, EventHandler tapped, out Label label)
        {
            var tab = new StackLayout
            {
                Padding = new Thickness(10),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 60,
                IsVisible = visible
            };
            // The recognizer sits on the padded StackLayout, so a tap anywhere in the 60-wide tab
            // area triggers the handler, not just a tap on the text.
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            tab.GestureRecognizers.Add(tap);
            label = new Label
            {
                Text = text,
                TextColor = Color.FromHex("#141418"),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            tab.Children.Add(label);
            // Second child is the underline indicator; the tap handlers never change it, so it
            // keeps the visibility given here.
            tab.Children.Add(new BoxView
            {
                HeightRequest = 4,
                IsVisible = indicatorVisible,
                BackgroundColor = Color.FromHex("#2C9EFF"),
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 2
            });
            return tab;
        }

        /// <summary>
        /// Rows come from ItemsSource; the binding is set here, but the load methods later assign
        /// ItemsSource directly with the fetched lists.
        /// </summary>
        private ListView CreateBillList(string itemsPath)
        {
            var list = new ListView
            {
                RowHeight = 70,
                IsVisible = true,
                BackgroundColor = Color.White,
                HasUnevenRows = true,
                IsPullToRefreshEnabled = false,
                SelectionMode = ListViewSelectionMode.None,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Footer = CreateFooter()
            };
            // The path is resolved against the page's BindingContext, which this code does not
            // set.
            list.SetBinding(ListView.ItemsSourceProperty, itemsPath);
            return list;
        }

        /// <summary>
        /// The same two fixed captions appear under every list, whatever the number of rows loaded.
        /// </summary>
        private StackLayout CreateFooter()
        {
            var footer = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 30, 0, 30)
            };
            footer.Children.Add(CreateFooterLabel("显示30天内的明细"));
            footer.Children.Add(CreateFooterLabel("没有更多了"));
            return footer;
        }

        private Label CreateFooterLabel(string text)
        {
            return new Label
            {
                Text = text,
                FontSize = 12,
                TextColor = Color.FromHex("#C9C9CE"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
        }

        /// <summary>
        /// Wraps one view so a whole tab's content can be shown or hidden with a single IsVisible
        /// flag.
        /// </summary>
        private StackLayout CreatePanel(bool visible, View content)
        {
            return new StackLayout
            {
                Spacing = 0,
                IsVisible = visible,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { content }
            };
        }
        #endregion

        #region 返回
        /// <summary>
        /// Removes this page from the navigation stack; bound to the hidden top bar's back button.
        /// </summary>
        private async void TopBarBack(System.Object sender, System.EventArgs e)
        {
            await Navigation.PopAsync();
        }
        #endregion

        #region 切换
        /// <summary>
        /// Each tab handler applies the same pattern: the chosen tab gets a white background and
        /// dark size-16 text, the other three get #F5F6FB and grey size-14 text, and only its panel
        /// is made visible. Adding a tab means updating all four handlers. These styles are not
        /// applied at construction, so they appear only after the first tap.
        /// </summary>
        private void All_Tapped(System.Object sender, System.EventArgs e)
        {
            all.BackgroundColor = Color.White;
            allText.TextColor = Color.FromHex("#141418");
            allText.FontSize = 16;
            order.BackgroundColor = Color.FromHex("#F5F6FB");
            orderText.TextColor = Color.FromHex("#A1A1A8");
            orderText.FontSize = 14;
            gifts.BackgroundColor = Color.FromHex("#F5F6FB");
            giftsText.TextColor = Color.FromHex("#A1A1A8");
            giftsText.FontSize = 14;
            withdraw.BackgroundColor = Color.FromHex("#F5F6FB");
            withdrawText.TextColor = Color.FromHex("#A1A1A8");
            withdrawText.FontSize = 14;
            // Exactly one of the four panels is visible after each handler runs.
            allDel.IsVisible = true;
            orderDel.IsVisible = false;
            giftsDel.IsVisible = false;
            withdrawDel.IsVisible = false;
        }

        /// <summary>
        /// Selects the order tab and shows orderDel (lwTopupBills).
        /// </summary>
        private void Order_Tapped(System.Object sender, System.EventArgs e)
        {
            all.BackgroundColor = Color.FromHex("#F5F6FB");
            allText.TextColor = Color.FromHex("#A1A1A8");
            allText.FontSize = 14;
            order.BackgroundColor = Color.White;
            orderText.TextColor = Color.FromHex("#141418");
            orderText.FontSize = 16;
            gifts.BackgroundColor = Color.FromHex("#F5F6FB");
            giftsText.TextColor = Color.FromHex("#A1A1A8");
            giftsText.FontSize = 14;
            withdraw.BackgroundColor = Color.FromHex("#F5F6FB");
            withdrawText.TextColor = Color.FromHex("#A1A1A8");
            withdrawText.FontSize = 14;
            allDel.IsVisible = false;
            orderDel.IsVisible = true;
            giftsDel.IsVisible = false;
            withdrawDel.IsVisible = false;
        }

        /// <summary>
        /// Selects the gifts tab and shows giftsDel (lwPayBills).
        /// </summary>
        private void Gifts_Tapped(System.Object sender, System.EventArgs e)
        {
            all.BackgroundColor = Color.FromHex("#F5F6FB");
            allText.TextColor = Color.FromHex("#A1A1A8");
            allText.FontSize = 14;
            order.BackgroundColor = Color.FromHex("#F5F6FB");
            orderText.TextColor = Color.FromHex("#A1A1A8");
            orderText.FontSize = 14;
            gifts.BackgroundColor = Color.White;
            giftsText.TextColor = Color.FromHex("#141418");
            giftsText.FontSize = 16;
            withdraw.BackgroundColor = Color.FromHex("#F5F6FB");
            withdrawText.TextColor = Color.FromHex("#A1A1A8");
            withdrawText.FontSize = 14;
            allDel.IsVisible = false;
            orderDel.IsVisible = false;
            giftsDel.IsVisible = true;
            withdrawDel.IsVisible = false;
        }

        /// <summary>
        /// Selects the withdraw tab and shows withdrawDel (allMoneys).
        /// </summary>
        private void Withdraw_Tapped(System.Object sender, System.EventArgs e)
        {
            all.BackgroundColor = Color.FromHex("#F5F6FB");
            allText.TextColor = Color.FromHex("#A1A1A8");
            allText.FontSize = 14;
            order.BackgroundColor = Color.FromHex("#F5F6FB");
            orderText.TextColor = Color.FromHex("#A1A1A8");
            orderText.FontSize = 14;
            gifts.BackgroundColor = Color.FromHex("#F5F6FB");
            giftsText.TextColor = Color.FromHex("#A1A1A8");
            giftsText.FontSize = 14;
            withdraw.BackgroundColor = Color.White;
            withdrawText.TextColor = Color.FromHex("#141418");
            withdrawText.FontSize = 16;
            allDel.IsVisible = false;
            orderDel.IsVisible = false;
            giftsDel.IsVisible = false;
            withdrawDel.IsVisible = true;
        }
        #endregion

        #region 全部
        /// <summary>
        /// 1-based page counter for lwBills; raised by lwBills_ItemAppearing and lowered again on
        /// an empty page or a failed request.
        /// </summary>
        int page = 1;
        /// <summary>
        /// Accumulates every page loaded so far for lwBills; replaced on page 1, extended on later
        /// pages.
        /// </summary>
        List<BillObject> allBill = new List<BillObject>();
        /// <summary>
        /// Fetches one page of 20 rows for lwBills using the current page value. HTTP and parsing
        /// exceptions are not caught here and reach the caller.
        /// </summary>
        public async Task allDetails()
        {
            // The loading dialog is disposed when the block exits, including when an exception
            // leaves it.
            using (UserDialogs.Instance.Loading("正在加载", maskType: MaskType.Clear))
            {
                string url;
                using (var client1 = new HttpClient())
                {
                    url = ServiceConfig.getAllProceeds;
                    // Each request builds a fresh HttpClient and sends the stored token under the
                    // configured scheme.
                    client1.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(ServiceConfig.scheme, ServiceConfig.myToken);
                    MultipartFormDataContent multiplartContent1 = new MultipartFormDataContent();
                    // Form fields: Type 3, the current page, Size 20, and empty StartTime and
                    // EndTime strings.
                    multiplartContent1.Add(new StringContent(3+""), "Type");
                    multiplartContent1.Add(new StringContent(page + ""), "Page");
                    multiplartContent1.Add(new StringContent(20 + ""), "Size");
                    multiplartContent1.Add(new StringContent(""), "StartTime");
                    multiplartContent1.Add(new StringContent(""), "EndTime");
                    var response = await client1.PostAsync(url, multiplartContent1);
                    var responseString = await response.Content.ReadAsStringAsync();
                    if (responseString != null)
                    {
                        // Success is judged by the status field in the JSON body compared with
                        // 200, not by the HTTP response code.
                        var dataResult = JsonConvert.DeserializeObject<CommonResference<List<BillObject>>>(responseString);
                        // Json.NET returns null for an empty body, and this check skips that case.
                        if (dataResult != null && dataResult.status == (int)HttpStatusCode.OK)
                        {
                            // Page 1 replaces everything; allBill and ItemsSource then refer to
                            // the same list instance, which later pages extend with AddRange.
                            if (page == 1)
                            {
                                allBill = dataResult.data;
                                // Clearing first makes the next assignment a real property change
                                // even when the same list instance is reassigned, so the ListView
                                // re-reads the appended rows.
                                lwBills.ItemsSource = null;
                                lwBills.ItemsSource = dataResult.data;
                            }
                            else
                            {
                                if (dataResult.data.Count > 0)
                                {
                                    allBill.AddRange(dataResult.data);
                                    lwBills.ItemsSource = null;
                                    lwBills.ItemsSource = allBill;
                                }
                                else
                                {
                                    // Example: 20 rows shown, the last appears, page becomes 2; an
                                    // empty reply sets it back to 1, so the next time the last row
                                    // appears page 2 is requested again.
                                    page--;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 充值明细
        /// <summary>
        /// Page counter used by topUp for lwTopupBills, following the same rules as page.
        /// </summary>
        int withdrawPage = 1;
        List<BillObject> topupBill = new List<BillObject>();
        /// <summary>
        /// Same flow as allDetails with Type 1 and withdrawPage, filling topupBill and
        /// lwTopupBills.
        /// </summary>
        public async Task topUp()
        {
            using (UserDialogs.Instance.Loading("正在加载", maskType: MaskType.Clear))
            {
                string url;
                using (var client1 = new HttpClient())
                {
                    url = ServiceConfig.getAllProceeds;
                    client1.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(ServiceConfig.scheme, ServiceConfig.myToken);
                    MultipartFormDataContent multiplartContent1 = new MultipartFormDataContent();
                    multiplartContent1.Add(new StringContent(1 + ""), "Type");
                    multiplartContent1.Add(new StringContent(withdrawPage + ""), "Page");
                    multiplartContent1.Add(new StringContent(20 + ""), "Size");
                    multiplartContent1.Add(new StringContent(""), "StartTime");
                    multiplartContent1.Add(new StringContent(""), "EndTime");
                    var response = await client1.PostAsync(url, multiplartContent1);
                    var responseString = await response.Content.ReadAsStringAsync();
                    if (responseString != null)
                    {
                        var dataResult = JsonConvert.DeserializeObject<CommonResference<List<BillObject>>>(responseString);
                        // Unlike allDetails, dataResult is read without a null check.
                        if (dataResult.status == (int)HttpStatusCode.OK)
                        {
                            if (withdrawPage == 1)
                            {
                                topupBill = dataResult.data;
                                lwTopupBills.ItemsSource = null;
                                lwTopupBills.ItemsSource = dataResult.data;
                            }
                            else
                            {
                                if (dataResult.data.Count > 0)
                                {
                                    topupBill.AddRange(dataResult.data);
                                    lwTopupBills.ItemsSource = null;
                                    lwTopupBills.ItemsSource = topupBill;
                                }
                                else
                                {
                                    withdrawPage--;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 礼品
        /// <summary>
        /// Page counter used by giftsDetails for lwPayBills.
        /// </summary>
        int giftsPage = 1;
        List<BillObject> giftsBill = new List<BillObject>();
        /// <summary>
        /// Same flow as allDetails with Type 1 and giftsPage, filling giftsBill and lwPayBills.
        /// </summary>
        public async Task giftsDetails()
        {
            using (UserDialogs.Instance.Loading("正在加载", maskType: MaskType.Clear))
            {
                string url;
                using (var client1 = new HttpClient())
                {
                    url = ServiceConfig.getAllProceeds;
                    client1.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(ServiceConfig.scheme, ServiceConfig.myToken);
                    MultipartFormDataContent multiplartContent1 = new MultipartFormDataContent();
                    multiplartContent1.Add(new StringContent(1 + ""), "Type");
                    multiplartContent1.Add(new StringContent(giftsPage + ""), "Page");
                    multiplartContent1.Add(new StringContent(20 + ""), "Size");
                    multiplartContent1.Add(new StringContent(""), "StartTime");
                    multiplartContent1.Add(new StringContent(""), "EndTime");
                    var response = await client1.PostAsync(url, multiplartContent1);
                    var responseString = await response.Content.ReadAsStringAsync();
                    if (responseString != null)
                    {
                        var dataResult = JsonConvert.DeserializeObject<CommonResference<List<BillObject>>>(responseString);
                        if (dataResult.status == (int)HttpStatusCode.OK)
                        {
                            if (giftsPage == 1)
                            {
                                giftsBill = dataResult.data;
                                lwPayBills.ItemsSource = null;
                                lwPayBills.ItemsSource = dataResult.data;
                            }
                            else
                            {
                                if (dataResult.data.Count > 0)
                                {
                                    giftsBill.AddRange(dataResult.data);
                                    lwPayBills.ItemsSource = null;
                                    lwPayBills.ItemsSource = giftsBill;
                                }
                                else
                                {
                                    giftsPage--;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 提现
        /// <summary>
        /// Page counter used by advance for the allMoneys list.
        /// </summary>
        int advancePage = 1;
        List<BillObject> moneyBill = new List<BillObject>();
        /// <summary>
        /// Same flow as allDetails with Type 5 and advancePage, filling moneyBill and allMoneys.
        /// </summary>
        public async Task advance()
        {
            using (UserDialogs.Instance.Loading("正在加载", maskType: MaskType.Clear))
            {
                string url;
                using (var client1 = new HttpClient())
                {
                    url = ServiceConfig.getAllProceeds;
                    client1.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(ServiceConfig.scheme, ServiceConfig.myToken);
                    MultipartFormDataContent multiplartContent1 = new MultipartFormDataContent();
                    multiplartContent1.Add(new StringContent(5 + ""), "Type");
                    multiplartContent1.Add(new StringContent(advancePage + ""), "Page");
                    multiplartContent1.Add(new StringContent(20 + ""), "Size");
                    multiplartContent1.Add(new StringContent(""), "StartTime");
                    multiplartContent1.Add(new StringContent(""), "EndTime");
                    var response = await client1.PostAsync(url, multiplartContent1);
                    var responseString = await response.Content.ReadAsStringAsync();
                    if (responseString != null)
                    {
                        var dataResult = JsonConvert.DeserializeObject<CommonResference<List<BillObject>>>(responseString);
                        if (dataResult.status == (int)HttpStatusCode.OK)
                        {
                            if (advancePage == 1)
                            {
                                moneyBill = dataResult.data;
                                allMoneys.ItemsSource = null;
                                allMoneys.ItemsSource = dataResult.data;
                            }
                            else
                            {
                                if (dataResult.data.Count > 0)
                                {
                                    moneyBill.AddRange(dataResult.data);
                                    allMoneys.ItemsSource = null;
                                    allMoneys.ItemsSource = moneyBill;
                                }
                                else
                                {
                                    advancePage--;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 上滑加载
        /// <summary>
        /// Loads the next page when the last loaded row of lwBills scrolls into view.
        /// </summary>
        private async void lwBills_ItemAppearing(System.Object sender, Xamarin.Forms.ItemVisibilityEventArgs e)
        {
            // Compares item references against the final element of the current ItemsSource list,
            // so only the last row triggers a load.
            if (e.Item == ((List<BillObject>)lwBills.ItemsSource)[((List<BillObject>)lwBills.ItemsSource).Count - 1])
            {
                // The counter is raised before the request because allDetails reads it to build
                // the form.
                page++;
                try
                {
                    await allDetails();
                }
                catch (Exception)
                {
                    // Any exception undoes the increment, so the counter stays on the last page
                    // actually loaded and a retry asks for the same page.
                    page--;
                }
            }
        }
        /// <summary>
        /// Same last-row check for lwTopupBills; raises withdrawPage and calls topUp, with no
        /// rollback if the call throws.
        /// </summary>
        private async void lwTopupBills_ItemAppearing(System.Object sender, Xamarin.Forms.ItemVisibilityEventArgs e)
        {
            if (e.Item == ((List<BillObject>)lwTopupBills.ItemsSource)[((List<BillObject>)lwTopupBills.ItemsSource).Count - 1])
            {
                withdrawPage++;
                await topUp();
            }
        }
        /// <summary>
        /// Same last-row check for lwPayBills; raises giftsPage and calls giftsDetails.
        /// </summary>
        private async void lwPayBills_ItemAppearing(System.Object sender, Xamarin.Forms.ItemVisibilityEventArgs e)
        {
            if (e.Item == ((List<BillObject>)lwPayBills.ItemsSource)[((List<BillObject>)lwPayBills.ItemsSource).Count - 1])
            {
                giftsPage++;
                await giftsDetails();
            }
        }
        /// <summary>
        /// Same last-row check for allMoneys; raises advancePage and calls advance.
        /// </summary>
        private async void allMoneys_ItemAppearing(System.Object sender, Xamarin.Forms.ItemVisibilityEventArgs e)
        {
            if (e.Item == ((List<BillObject>)allMoneys.ItemsSource)[((List<BillObject>)allMoneys.ItemsSource).Count - 1])
            {
                advancePage++;
                await advance();
            }
        }
        #endregion
    }
}
