/*
 * Builds the refund account form in code: a hidden top bar, rows for payout method, balance,
 * refund amount and amount received, then two hidden detail sections and a next button. The
 * pickers are shrunk to 0.1 and placed beside tappable frames. Both picker indexes are set last,
 * so their change handlers run only after every control exists.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Voice.Views.TextAccountPage;
using Picker = Xamarin.Forms.Picker;

namespace Voice.Views
{
    public partial class TextAccountPage : ContentPage
    {
        #region 界面控件
        private StackLayout Main;
        private Grid TopBar;
        private ImageButton TopbarBack;
        private Label TopBarTitle;
        private Label paytext;
        /// <summary>
        /// Items are two payout options: index 0 and index 1.
        /// </summary>
        private Picker pickerPayWay;
        private Label lbBalance;
        private MyEntry lbMoney;
        private Button btnAll;
        private Label lbGet;
        private Label lbPercent;
        /// <summary>
        /// Starts hidden, like Bank.
        /// </summary>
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

            pickerPayWay.SelectedIndex = 0;
            pickerBankName.SelectedIndex = 0;
        }
    }
}
