using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Voice.Tools.Http;
using Voice.Views.Bankcard;
using Voice.Views.PayPwd;
using Voice.Views.SundryPages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Voice.Models.FinanceModel;
using static Voice.Views.TextAccountPage;
using Picker = Xamarin.Forms.Picker;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextAccountPage : ContentPage
    {
        #region 全局变量
        /// <summary>
        /// The last amount accepted from the entry, as text. TextUpCash parses it with
        /// decimal.Parse. It is only set while the payout picker is on index 0 or 1.
        /// </summary>
        public string money { get; set; } //退款金额
        public Guid  userId { get; set; } //主播Id
        /// <summary>
        /// This is the upper bound for the entered amount. It stays 0 until GetBalance reads a
        /// positive balance.
        /// </summary>
        public decimal MaxMoney { get; set; } = 0; //最大可退款金额
        /// <summary>
        /// Taken from the first account entry in GetTextAccount and sent as accountId on
        /// submission.
        /// </summary>
        public Guid taccountId { get; set; } //账户Id
        #endregion

        #region 界面控件
        private StackLayout Main;
        private Grid TopBar;
        private ImageButton TopbarBack;
        private Label TopBarTitle;
        private Label paytext;
        private Picker pickerPayWay;
        private Label lbBalance;
        private MyEntry lbMoney;
        private Button btnAll;
        private Label lbGet;
        private Label lbPercent;
        private StackLayout Pay;
        private MyEntry lbAccoutName;
        private MyEntry lbAccount;
        private MyEntry lbConfirmAccount;
        private StackLayout Bank;
        private MyEntry lbCardName;
        private Label banktext;
        private Picker pickerBankName;
        private MyEntry lbBankNum;
        private MyEntry lbConfirmBankNum;
        private Button btnNext;
        #endregion

        public TextAccountPage()
        {
            InitializeComponent();

            // Selecting the first item after the layout is built raises
            // Picker_SelectedIndexChanged, which shows the Alipay panel and sets the label.
            // Without it, both account panels stay hidden.
            pickerPayWay.SelectedIndex = 0;
            // The bank list is already filled by now, so index 0 selects the first bank in
            // ItemsSource.
            pickerBankName.SelectedIndex = 0;
        }

        /// <summary>
        /// 构建页面布局
        /// </summary>
        private void InitializeComponent()
        {
            Color textColor = Color.FromHex("#141418");
            Color moneyColor = Color.FromHex("#FF8106");
            Color tipColor = Color.FromHex("#97979F");
            Color lineColor = Color.FromHex("#E7EAF0");
            Color frameColor = Color.FromHex("#EFEFEF");

            StackLayout NewRow() => new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 0, 10, 0),
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 50
            };
            Label NewTitle(string text) => new Label
            {
                Text = text,
                WidthRequest = 90,
                FontSize = 14,
                TextColor = textColor,
                VerticalOptions = LayoutOptions.Center
            };
            BoxView NewLine() => new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = lineColor,
                Margin = new Thickness(10, 0)
            };
            Image NewArrow() => new Image
            {
                HeightRequest = 12,
                WidthRequest = 12,
                Source = "sortBIcon.png",
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 10, 0)
            };

            Title = "退款";
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            Main = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.FromHex("#F4F6FA"),
                Spacing = 0
            };

            //顶部栏
            TopBar = new Grid
            {
                BackgroundColor = Color.White,
                IsVisible = false
            };
            TopBar.RowDefinitions.Add(new RowDefinition { Height = 60 });
            TopBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            TopBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            TopBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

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
            Grid.SetRow(TopbarBack, 0);
            Grid.SetColumn(TopbarBack, 0);
            TopBar.Children.Add(TopbarBack);

            TopBarTitle = new Label
            {
                Text = "填写账户",
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(TopBarTitle, 0);
            Grid.SetColumn(TopBarTitle, 1);
            TopBar.Children.Add(TopBarTitle);
            Main.Children.Add(TopBar);

            var content = new StackLayout { Spacing = 0 };

            //退款信息
            var infoLayout = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                Margin = new Thickness(0, 6, 0, 0)
            };

            var payWayRow = NewRow();
            payWayRow.Children.Add(NewTitle("退款到："));
            var payWayFrame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(0),
                HeightRequest = 30,
                CornerRadius = 6,
                BackgroundColor = frameColor,
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.Center
            };
            var payWayTap = new TapGestureRecognizer();
            payWayTap.Tapped += TapGestureRecognizer_Tapped;
            payWayFrame.GestureRecognizers.Add(payWayTap);
            var payWayContent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(6, 0)
            };
            paytext = new Label
            {
                Text = "选择账户",
                WidthRequest = 90,
                FontSize = 14,
                TextColor = textColor,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center
            };
            payWayContent.Children.Add(paytext);
            payWayContent.Children.Add(NewArrow());
            payWayFrame.Content = payWayContent;
            payWayRow.Children.Add(payWayFrame);

            pickerPayWay = new Picker { WidthRequest = 0.1 };
            pickerPayWay.SelectedIndexChanged += Picker_SelectedIndexChanged;
            pickerPayWay.HeightRequest = 0.1;
            pickerPayWay.Title = "选择账户";
            pickerPayWay.TitleColor = Color.Transparent;
            pickerPayWay.FontSize = 16;
            pickerPayWay.TextColor = Color.FromHex("#8A8A8A");
            pickerPayWay.BackgroundColor = Color.Transparent;
            pickerPayWay.ItemsSource = new string[] { "支付宝", "银行卡" };
            payWayRow.Children.Add(pickerPayWay);
            infoLayout.Children.Add(payWayRow);

            var balanceRow = NewRow();
            balanceRow.Children.Add(NewTitle("账户余额："));
            lbBalance = new Label
            {
                FontSize = 16,
                TextColor = moneyColor,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                IsEnabled = false
            };
            lbBalance.SetBinding(Label.TextProperty, new Binding("userData.balance", stringFormat: "{0}"));
            balanceRow.Children.Add(lbBalance);
            balanceRow.Children.Add(new Label
            {
                Text = "元",
                Margin = new Thickness(6, 0, 0, 0),
                FontSize = 16,
                TextColor = moneyColor,
                VerticalOptions = LayoutOptions.Center
            });
            infoLayout.Children.Add(balanceRow);
            infoLayout.Children.Add(NewLine());

            var moneyRow = NewRow();
            moneyRow.Children.Add(NewTitle("退款金额："));
            lbMoney = new MyEntry
            {
                FontSize = 16,
                Keyboard = Keyboard.Numeric,
                TextColor = moneyColor,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 80,
                MaxLength = 18,
                BackgroundColor = Color.Transparent,
                Placeholder = "请输入金额",
                ReturnType = ReturnType.Next
            };
            lbMoney.TextChanged += lbMoney_TextChanged;
            lbMoney.Unfocused += lbMoney_Unfocused;
            moneyRow.Children.Add(lbMoney);
            moneyRow.Children.Add(new Label
            {
                Text = "元",
                FontSize = 16,
                Margin = new Thickness(4, 0, 0, 0),
                TextColor = moneyColor,
                VerticalOptions = LayoutOptions.Center
            });
            moneyRow.Children.Add(new Label
            {
                Text = "(10元以上)",
                FontSize = 10,
                Margin = new Thickness(16, 0, 0, 0),
                TextColor = tipColor,
                VerticalOptions = LayoutOptions.Center
            });
            btnAll = new Button
            {
                Text = "全部",
                TextColor = Color.FromHex("#069EFF"),
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                FontSize = 14,
                WidthRequest = 30,
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            btnAll.Clicked += btnAll_Clicked;
            moneyRow.Children.Add(btnAll);
            infoLayout.Children.Add(moneyRow);
            infoLayout.Children.Add(NewLine());

            var getRow = NewRow();
            getRow.Children.Add(NewTitle("到账金额："));
            lbGet = new Label
            {
                Text = "",
                FontSize = 16,
                TextColor = moneyColor,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                IsEnabled = false
            };
            getRow.Children.Add(lbGet);
            getRow.Children.Add(new Label
            {
                Text = "元",
                FontSize = 16,
                Margin = new Thickness(6, 0, 0, 0),
                TextColor = moneyColor,
                VerticalOptions = LayoutOptions.Center
            });
            lbPercent = new Label
            {
                Text = "(%手续费)",
                FontSize = 12,
                Margin = new Thickness(16, 0, 0, 0),
                TextColor = tipColor,
                VerticalOptions = LayoutOptions.Center
            };
            getRow.Children.Add(lbPercent);
            infoLayout.Children.Add(getRow);
            infoLayout.Children.Add(NewLine());
            content.Children.Add(infoLayout);

            //支付宝账户
            Pay = new StackLayout
            {
                IsClippedToBounds = true,
                IsVisible = false,
                Spacing = 0,
                BackgroundColor = Color.White
            };

            var accountNameRow = NewRow();
            accountNameRow.Children.Add(NewTitle("开户姓名："));
            lbAccoutName = new MyEntry
            {
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Placeholder = "请输入开户姓名",
                ReturnType = ReturnType.Next
            };
            accountNameRow.Children.Add(lbAccoutName);
            Pay.Children.Add(accountNameRow);
            Pay.Children.Add(NewLine());

            var accountRow = NewRow();
            accountRow.Children.Add(NewTitle("支付宝账号："));
            lbAccount = new MyEntry
            {
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Placeholder = "输入您的支付宝账号",
                ReturnType = ReturnType.Next
            };
            accountRow.Children.Add(lbAccount);
            Pay.Children.Add(accountRow);
            Pay.Children.Add(NewLine());

            var confirmAccountRow = NewRow();
            confirmAccountRow.Children.Add(NewTitle("确认账号："));
            lbConfirmAccount = new MyEntry
            {
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Placeholder = "输入您的支付宝账号",
                ReturnType = ReturnType.Next
            };
            lbConfirmAccount.Unfocused += lbConfirmAccount_Unfocused;
            confirmAccountRow.Children.Add(lbConfirmAccount);
            Pay.Children.Add(confirmAccountRow);
            content.Children.Add(Pay);

            //银行卡账户
            Bank = new StackLayout
            {
                IsVisible = false,
                Spacing = 0,
                BackgroundColor = Color.White
            };

            var cardNameRow = NewRow();
            cardNameRow.Children.Add(NewTitle("持卡人："));
            lbCardName = new MyEntry
            {
                FontSize = 14,
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Placeholder = "输入持卡人姓名",
                VerticalOptions = LayoutOptions.Center,
                ReturnType = ReturnType.Next
            };
            cardNameRow.Children.Add(lbCardName);
            Bank.Children.Add(cardNameRow);
            Bank.Children.Add(NewLine());

            var bankRow = NewRow();
            bankRow.Children.Add(NewTitle("开户行："));
            var bankFrame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(0),
                HeightRequest = 30,
                CornerRadius = 6,
                BackgroundColor = frameColor,
                IsClippedToBounds = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            var bankTap = new TapGestureRecognizer();
            bankTap.Tapped += BankPicker_Tapped;
            bankFrame.GestureRecognizers.Add(bankTap);
            var bankContent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(6, 0)
            };
            banktext = new Label
            {
                Text = "选择账户",
                FontSize = 14,
                TextColor = textColor,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center
            };
            bankContent.Children.Add(banktext);
            bankContent.Children.Add(NewArrow());
            bankFrame.Content = bankContent;
            bankRow.Children.Add(bankFrame);

            pickerBankName = new Picker();
            pickerBankName.SelectedItem = "1";
            pickerBankName.SelectedIndexChanged += pickerBankName_SelectedIndexChanged;
            pickerBankName.BackgroundColor = Color.Transparent;
            pickerBankName.HeightRequest = 0.1;
            pickerBankName.WidthRequest = 0.1;
            pickerBankName.SelectedIndex = 0;
            pickerBankName.Title = "选择开户银行";
            pickerBankName.FontSize = 14;
            pickerBankName.TextColor = Color.Transparent;
            pickerBankName.ItemsSource = new string[]
            {
                "中国工商银行",
                "中国建设银行",
                "中国银行",
                "中国农业银行",
                "交通银行",
                "招商银行",
                "中国邮政储蓄银行",
                "中信银行",
                "广发银行",
                "民生银行",
                "兴业银行",
                "华夏银行",
                "中国光大银行",
                "浦发银行"
            };
            bankRow.Children.Add(pickerBankName);
            Bank.Children.Add(bankRow);
            Bank.Children.Add(NewLine());

            var bankNumRow = NewRow();
            bankNumRow.Children.Add(NewTitle("输入卡号："));
            lbBankNum = new MyEntry
            {
                FontSize = 14,
                Margin = new Thickness(10, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Placeholder = "输入您的银行卡卡号",
                ReturnType = ReturnType.Next
            };
            bankNumRow.Children.Add(lbBankNum);
            Bank.Children.Add(bankNumRow);
            Bank.Children.Add(NewLine());

            var confirmBankNumRow = NewRow();
            confirmBankNumRow.Children.Add(NewTitle("确认卡号："));
            lbConfirmBankNum = new MyEntry
            {
                FontSize = 14,
                Margin = new Thickness(10, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Placeholder = "再次输入您的银行卡卡号",
                ReturnType = ReturnType.Next
            };
            lbConfirmBankNum.Unfocused += lbConfirmBankNum_Unfocused;
            confirmBankNumRow.Children.Add(lbConfirmBankNum);
            Bank.Children.Add(confirmBankNumRow);
            content.Children.Add(Bank);

            //提示
            var tipLayout = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(10)
            };
            tipLayout.Children.Add(new Label
            {
                HeightRequest = 20,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "*请确认填写的信息真实有效，否则退款将无法到账",
                TextColor = tipColor,
                FontSize = 11
            });
            content.Children.Add(tipLayout);

            //下一步
            var nextLayout = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0, 20),
                Padding = new Thickness(40, 0)
            };
            btnNext = new Button
            {
                FontSize = 14,
                Text = "下一步",
                TextColor = Color.White,
                HeightRequest = 40,
                WidthRequest = 200,
                BackgroundColor = Color.FromHex("#2C9EFF"),
                CornerRadius = 20,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 20, 0, 0)
            };
            btnNext.Clicked += btnNext_Clicked;
            nextLayout.Children.Add(btnNext);
            content.Children.Add(nextLayout);

            Main.Children.Add(new ScrollView { Content = content });
            Content = Main;
        }

        /// <summary>
        /// This runs every time the page appears, including on return from the password pages, so
        /// the account and balance are fetched again each time.
        /// </summary>
        protected async override void OnAppearing()
        {
            UserDialogs.Instance.ShowLoading("初始化...");

            // The delay's continuation is not awaited, so this await finishes before the request
            // starts. GetTextAccount runs about one second later on a thread-pool continuation.
            await Task.Run(() =>
            {
                Task.Delay(1000).ContinueWith(t =>{
                    //获取绑定的提现账户
                    GetTextAccount();
                });
            });
        }

        #region 方法
        /// <summary>
        /// 获取绑定的提现账户
        /// </summary>
        private void GetTextAccount()
        {
            try
            {
                var url = SRHttpClient.GetInterface("/finance/GetTextAccount"); //请求路径
                dynamic d = new
                {
                    accountType = "CommonAccount", //普通账户
                    accountId = Guid.Parse("00000000-0000-0000-0000-000000000000"),
                    userId = userId,
                };
                HttpClient httpClient = new HttpClient();
                string data = JsonConvert.SerializeObject(d);
                HttpContent httpContent = new StringContent(data);
                httpContent.Headers.Add("Content-Type", "application/json; charset=utf-8");
                httpClient = SRHttpClient.GetHttpClient(httpClient);
                // .Result blocks the calling thread until the response body is read.
                var response = httpClient.PostAsync(url, httpContent).Result;
                var result = response.Content.ReadAsStringAsync().Result;

                var info = TextAccountInfo(result);
                // When count > 0, entries 0 and 1 are both read: entry 0 is the Alipay account and
                // entry 1 is the bank card. The response must hold at least two entries.
                if (info.count > 0)
                {
                    lbAccoutName.Text = info.data[0].accountName; //开户名
                    lbAccount.Text = info.data[0].account; //开户账号
                    lbConfirmAccount.Text = info.data[0].account;
                    lbCardName.Text = info.data[1].accountName; //开户名
                    lbBankNum.Text = info.data[1].account; //开户账号
                    lbConfirmBankNum.Text = info.data[1].account;
                    // The submitted account id always comes from entry 0, whichever payout type is
                    // picked.
                    taccountId = Guid.Parse(info.data[0].id);
                    //获取账户余额
                    GetBalance();
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    CommonHelper.DisplayAlert("提示", "您还没有绑定收款账户");
                }
            }
            catch (Exception ex)
            {
                CommonHelper.AppCenterEvent("『文字交友APP』获取绑定的提现账户请求出错", $"请求url:{SRHttpClient.GetInterface("/finance/GetTextAccount")}--userId:{userId}---异常原因:{ex.Message}");

                CommonHelper.DisplayAlert("提示", "网络繁忙，请稍后重试");
                UserDialogs.Instance.HideLoading();
                return;
            }
        }

        /// <summary>
        /// 获取账户余额
        /// </summary>
        private void GetBalance()
        {
            try
            {
                var url = SRHttpClient.GetInterface("/finance/GetBalance"); //请求路径
                dynamic d = new
                {
                    userId = userId,
                };
                HttpClient httpClient = new HttpClient();
                string data = JsonConvert.SerializeObject(d);
                HttpContent httpContent = new StringContent(data);
                httpContent.Headers.Add("Content-Type", "application/json; charset=utf-8");
                httpClient = SRHttpClient.GetHttpClient(httpClient);
                var response = httpClient.PostAsync(url, httpContent).Result;
                var result = response.Content.ReadAsStringAsync().Result;

                var info = BalanceAccountInfo(result);
                if (info.code == 200)
                {
                    // A balance of zero or less leaves MaxMoney at 0. btnAll_Clicked then reports
                    // the balance as not loaded, and any typed amount is clamped to 0.
                    if(info.balance > 0)
                    {
                        lbBalance.IsEnabled = false;
                        lbBalance.Text = info.balance + "";
                        MaxMoney = info.balance;
                    }
                    else
                    {
                        lbBalance.IsEnabled = false;
                        lbBalance.Text = 0 + "";
                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    CommonHelper.DisplayAlert("提示", info.msg);
                }
            }
            catch (Exception ex)
            {
                CommonHelper.AppCenterEvent("『文字交友APP』获取账户余额请求出错", $"请求url:{SRHttpClient.GetInterface("/finance/GetBalance")}--userId:{userId}---异常原因:{ex.Message}");

                CommonHelper.DisplayAlert("提示", "网络繁忙，请稍后重试");
                UserDialogs.Instance.HideLoading();
                return;
            }
        }

        /// <summary>
        /// 编辑框文本变化
        /// </summary>
        private void lbMoney_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Both the empty check here and the one on lbMoney.Text show 0 as the received amount.
            if (String.IsNullOrEmpty(e.NewTextValue))
            {
                lbGet.Text = "0";
                return;
            }
            try
            {
                if (String.IsNullOrEmpty(lbMoney.Text))
                {
                    lbGet.Text = "0";
                    return;
                }
                string a = e.NewTextValue;
                // Only one leading zero is removed per change. Writing lbMoney.Text raises this
                // handler again, so "007" becomes "07" and then "7" over successive calls.
                if (a[0] == '0')
                {
                    var aa = e.NewTextValue.ToCharArray();
                    List<char> bb = new List<char>(aa);
                    bb.RemoveAt(0);
                    lbMoney.Text = new string(bb.ToArray());
                    if (String.IsNullOrEmpty(lbMoney.Text))
                    {
                        lbGet.Text = "0";
                        return;
                    }
                    // Amounts above the balance are replaced by the balance. For example, with
                    // MaxMoney 30, typing 45 sets the text to 30, and the handler re-runs with the
                    // new value.
                    if (decimal.Parse(lbMoney.Text) > MaxMoney)
                    {
                        lbMoney.Text = MaxMoney + "";
                    }
                    
                    //判断是否是支付宝账户
                    if (pickerPayWay.SelectedIndex == 0)
                    {
                        lbGet.Text = decimal.Parse(lbMoney.Text) - 1 + "";
                        money = lbMoney.Text;
                    }
                    //判断是否是银行账户
                    else if (pickerPayWay.SelectedIndex == 1)
                    {
                        lbGet.Text = decimal.Parse(lbMoney.Text) - 2 + "";
                        money = lbMoney.Text;
                    }
                }
                else
                {
                    // This is the same clamp and fee logic as the leading-zero branch, applied to
                    // input that does not start with 0.
                    if (decimal.Parse(lbMoney.Text) > MaxMoney)
                    {
                        lbMoney.Text = MaxMoney + "";
                    }

                    //判断是否是支付宝账户
                    if (pickerPayWay.SelectedIndex == 0)
                    {
                        lbGet.Text = decimal.Parse(lbMoney.Text) - 1 + "";
                        money = lbMoney.Text;
                    }
                    //判断是否是银行账户
                    else if (pickerPayWay.SelectedIndex == 1)
                    {
                        lbGet.Text = decimal.Parse(lbMoney.Text) - 2 + "";
                        money = lbMoney.Text;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelper.AppCenterEvent("『文字交友APP』用户提现编辑框输入处理出错", $"money:{money}---userId:{userId}--异常原因:{ex.Message}");

                UserDialogs.Instance.HideLoading();
                CommonHelper.DisplayAlert("提示", "网络繁忙，请稍后重试");
                return;
            }
        }

        /// <summary>
        /// 用户账户提现
        /// </summary>
        private async void TextUpCash()
        {
            try
            {
                //判断是否存在操作过支付密码
                DataBase.App.DbPwd dbPassWord = await App.dbHelper.GetPwdAsync(SRHttpClient.PayPwAPPID);
                // If no password record is stored, nothing is submitted. The accounts are fetched
                // again and the method returns.
                if (dbPassWord == null)
                {   
                    //获取对应支付账户信息
                    GetTextAccount();
                    return;
                }
                //存在且已设置密码
                if (!string.IsNullOrEmpty(dbPassWord.PWD))
                {
                    var url = SRHttpClient.GetInterface("/finance/TextUpCash"); //请求路径
                    dynamic d = new
                    {
                        userId = userId,
                        payPwd = dbPassWord.PWD,
                        money = decimal.Parse(money),
                        accountId = taccountId,
                        cashType = "AddCash",
                    };
                    HttpClient httpClient = new HttpClient();
                    string data = JsonConvert.SerializeObject(d);
                    HttpContent httpContent = new StringContent(data);
                    httpContent.Headers.Add("Content-Type", "application/json; charset=utf-8");
                    httpClient = SRHttpClient.GetHttpClient(httpClient);
                    var response = httpClient.PostAsync(url, httpContent).Result;
                    var result = response.Content.ReadAsStringAsync().Result;

                    var info = UpCashReturnModelAccountInfo(result);
                    // Only this exact code and message pair sends the user to re-enter the payment
                    // password. The amount and the Alipay account text are carried over in the
                    // page model.
                    if (info.code == 401 && info.msg == "密文与服务端不一致,请重新输入密码")
                    {   
                        UserDialogs.Instance.HideLoading();
                        //调用输入支付密码页面
                        CollectMoneyPageyModel cpm = new CollectMoneyPageyModel
                        {
                            payPwd = null,
                            isPayPwd = true,
                            operationType = OperationType.UpCash,
                        };
                        cpm.money = money;
                        // lbAccount holds the Alipay account even when the bank card is selected.
                        cpm.account = lbAccount.Text;
                        var authPage = new CollectMoneyPageyPage(cpm);
                        await Navigation.PushAsync(authPage);
                        return;
                    }

                    UserDialogs.Instance.HideLoading();
                    // Loading is hidden before either outcome. On success, the page is popped
                    // after the message.
                    if (info.code == 200)
                    {  
                        CommonHelper.DisplayAlert("提示", info.msg);

                        await Navigation.PopAsync();
                    }
                    else
                    {
                        CommonHelper.DisplayAlert("提示", info.msg);
                    }
                }
                else
                {
                    // A stored record with an empty password means none has been set, so the
                    // password setup page opens.
                    UserDialogs.Instance.HideLoading();
                    await Navigation.PushAsync(new InputPayPwdPage());
                }
            }
            catch (Exception ex)
            {
                CommonHelper.AppCenterEvent("『文字交友APP』用户提现请求出错", $"请求url:{SRHttpClient.GetInterface("/finance/TextUpCash")}--userId:{userId}--money:{money}--异常原因:{ex.Message}");

                CommonHelper.DisplayAlert("提示", "网络繁忙，请稍后重试");
                UserDialogs.Instance.HideLoading();
                return;
            }
        }
        #endregion

        #region 事件
        /// <summary>
        /// 账户类型改变
        /// </summary>
        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both branches clear the Alipay fields, including any values filled by
            // GetTextAccount. The bank fields are left as they are. The received amount is not
            // recalculated for the new fee here.
            if(pickerPayWay.SelectedIndex == 0)
            {
                lbAccoutName.Text = null; //开户名
                lbAccount.Text = null; //开户账号
                lbConfirmAccount.Text = null;
                paytext.Text = "支付宝账户";
                Pay.IsVisible = true;
                Bank.IsVisible = false;
            }
            else
            {
                lbAccoutName.Text = null; //开户名
                lbAccount.Text = null; //开户账号
                lbConfirmAccount.Text = null;
                paytext.Text = "银行卡账户";
                Pay.IsVisible = false;
                Bank.IsVisible = true;
            }
        }

        /// <summary>
        /// 银行类型改变
        /// </summary>
        private void pickerBankName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index-to-name mapping must follow the order of pickerBankName.ItemsSource.
            // Adding or reordering a bank requires changing both.
            if (pickerBankName.SelectedIndex == 0)
            {
                banktext.Text = "中国工商银行";
            }
            else if (pickerBankName.SelectedIndex == 1)
            {
                banktext.Text = "中国建设银行";
            }
            else if (pickerBankName.SelectedIndex == 2)
            {
                banktext.Text = "中国银行";
            }
            else if (pickerBankName.SelectedIndex == 3)
            {
                banktext.Text = "中国农业银行";
            }
            else if (pickerBankName.SelectedIndex == 4)
            {
                banktext.Text = "交通银行";
            }
            else if (pickerBankName.SelectedIndex == 5)
            {
                banktext.Text = "招商银行";
            }
            else if (pickerBankName.SelectedIndex == 6)
            {
                banktext.Text = "中国邮政储蓄银行";
            }
            else if (pickerBankName.SelectedIndex == 7)
            {
                banktext.Text = "中信银行";
            }
            else if (pickerBankName.SelectedIndex == 8)
            {
                banktext.Text = "广发银行";
            }
            else if (pickerBankName.SelectedIndex == 9)
            {
                banktext.Text = "民生银行";
            }
            else if (pickerBankName.SelectedIndex == 10)
            {
                banktext.Text = "兴业银行";
            }
            else if (pickerBankName.SelectedIndex == 11)
            {
                banktext.Text = "华夏银行";
            }
            else if (pickerBankName.SelectedIndex == 12)
            {
                banktext.Text = "中国光大银行";
            }
            else if (pickerBankName.SelectedIndex == 13)
            {
                banktext.Text = "浦发银行";
            }
        }

        /// <summary>
        /// 支付账户选择
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The payout picker is sized almost to zero, so the tappable frame opens it by
            // focusing it.
            pickerPayWay.Focus();
        }

        /// <summary>
        /// 开户行选择
        /// </summary>
        private void BankPicker_Tapped(object sender, EventArgs e)
        {
            // The bank picker is also near-zero size and transparent, so the frame opens it the
            // same way.
            pickerBankName.Focus();
        }

        /// <summary>
        /// 全部提现金额
        /// </summary>
        private void btnAll_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A MaxMoney of 0 covers both an unloaded balance and a zero balance. Either way,
                // no amount is filled in.
                if(MaxMoney == 0)
                {
                    CommonHelper.DisplayAlert("提示", "账户余额没有更新，获取失败");
                    return;
                }
                // Setting the text also raises lbMoney_TextChanged, which computes the same fee
                // again.
                lbMoney.Text = MaxMoney + "";
                //判断是否是支付宝账户
                if (pickerPayWay.SelectedIndex == 0)
                {
                    lbGet.Text = decimal.Parse(lbMoney.Text) - 1 + "";
                    money = lbMoney.Text;
                }
                //判断是否是银行账户
                else if (pickerPayWay.SelectedIndex == 1)
                {
                    lbGet.Text = decimal.Parse(lbMoney.Text) - 2 + "";
                    money = lbMoney.Text;
                }
            }
            catch (Exception ex)
            {
                CommonHelper.AppCenterEvent("『文字交友APP』用户提现处理全部到账金额出错", $"money:{money}---userId:{userId}--异常原因:{ex.Message}");

                UserDialogs.Instance.HideLoading();
                CommonHelper.DisplayAlert("提示", "网络繁忙，请稍后重试");
                return;
            }
        }

        /// <summary>
        /// 编辑框失去焦点（确认账号）
        /// </summary>
        private void lbConfirmAccount_Unfocused(object sender, FocusEventArgs e)
        {
            // Only the confirmation entry is cleared on mismatch. The first entry is kept for the
            // user to retype against.
            if(lbAccount.Text != lbConfirmAccount.Text)
            {
                CommonHelper.DisplayAlert("提示", "输入账户不一致，请重新输入");
                lbConfirmAccount.Text = null;
            }
            return;
        }

        /// <summary>
        /// 编辑框失去焦点（确认卡号）
        /// </summary>
        private void lbConfirmBankNum_Unfocused(object sender, FocusEventArgs e)
        {
            // The same rule applies to card numbers: only the confirmation is cleared on mismatch.
            if (lbBankNum.Text != lbConfirmBankNum.Text)
            {
                CommonHelper.DisplayAlert("提示", "输入卡号不一致，请重新输入");
                lbConfirmBankNum.Text = null;
            }
            return;
        }

        /// <summary>
        /// 下一步
        /// </summary>
        private void btnNext_Clicked(object sender, EventArgs e)
        {
            // An empty balance label means the balance request has not filled it yet.
            if (string.IsNullOrEmpty(lbBalance.Text))
            {
                CommonHelper.DisplayAlert("提示", "账户余额没有更新，获取失败");
                return;
            }
            if (string.IsNullOrEmpty(lbMoney.Text))
            {
                CommonHelper.DisplayAlert("提示", "请输入退款金额");
                return;
            }
            // The minimum payout is 10, matching the hint shown next to the amount entry.
            if(decimal.Parse(lbMoney.Text) < 10)
            {
                CommonHelper.DisplayAlert("提示", "退款金额不得少于最低金额10元");
                return;
            }
            if (pickerPayWay.SelectedIndex == 0)
            {
                // Trimmed values are written back, so the fields show exactly what was checked.
                lbAccoutName.Text = lbAccoutName.Text?.Trim();
                lbAccount.Text = lbAccount.Text?.Trim();
                lbConfirmAccount.Text = lbConfirmAccount.Text?.Trim();
                if (string.IsNullOrEmpty(lbAccoutName.Text))
                {
                    CommonHelper.DisplayAlert("提示", "开户姓名不能为空");
                    return;
                }
                if (string.IsNullOrEmpty(lbAccount.Text))
                {
                    CommonHelper.DisplayAlert("提示", "账户不能为空");
                    return;
                }
                if (string.IsNullOrEmpty(lbConfirmAccount.Text))
                {
                    CommonHelper.DisplayAlert("提示", "确认账户不能为空");
                    return;
                }
            }
            else
            {
                // Each bank field is trimmed just before its own check. Validation stops at the
                // first empty field.
                lbCardName.Text = lbCardName.Text?.Trim();
                if (string.IsNullOrEmpty(lbCardName.Text))
                {
                    CommonHelper.DisplayAlert("提示", "持卡人姓名不能为空");
                    return;
                }
                lbBankNum.Text = lbBankNum.Text?.Trim();
                if (string.IsNullOrEmpty(lbBankNum.Text))
                {
                    CommonHelper.DisplayAlert("提示", "银行卡号不能为空");
                    return;
                }
                lbConfirmBankNum.Text = lbConfirmBankNum.Text?.Trim();
                if (string.IsNullOrEmpty(lbConfirmBankNum.Text))
                {
                    CommonHelper.DisplayAlert("提示", "确认卡号不能为空");
                    return;
                }
            }

            //提交退款
            TextUpCash();
        }
        #endregion
    }
}
