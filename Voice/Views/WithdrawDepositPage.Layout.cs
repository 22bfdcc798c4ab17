/*
 * Builds the withdraw page in code: balance labels bound to userData.balance_income, an account
 * picker bound to userAccData and PickerSelectedItem, amount, fee and code rows, and a withdraw
 * button, with clicks and unfocus routed to handler methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Acr.UserDialogs;
using Plugin.Settings;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Voice.Views
{
    [DesignTimeVisible(false)]
    public partial class WithdrawDepositPage : ContentPage
    {
        private StackLayout Main;
        private Grid TopBar;
        private ImageButton TopbarBack;
        private Label TopBarTitle;
        private Label lbBalance;
        /// <summary>
        /// Bound to the same path as lbBalance, so both labels show one value.
        /// </summary>
        private Label lbAccountAviliable;
        private Picker pickerAccount;
        private MyEntry lbAmount;
        private Button btnAll;
        private Label lbAmountFee;
        private Label lbAmountGet;
        private Label lbUserName;
        private MyEntry lbCode;
        private Button btn_GetCode;
        private Label lb_withdesc;

        /// <summary>
        /// The fields above are assigned here, so they stay null until this runs.
        /// </summary>
        private void InitializeComponent()
        {
            var darkText = Color.FromHex("#141418");
            var grayText = Color.FromHex("#97979F");
            var hintText = Color.FromHex("#79797F");
            var purpleText = Color.FromHex("#7A5BF9");
            var mainColor = (Color)Application.Current.Resources["MainColor"];

            BoxView Separator() => new BoxView
            {
                HeightRequest = 1,
                Margin = new Thickness(10, 0),
                BackgroundColor = Color.FromHex("#E7EAF0")
            };

            StackLayout Row(double height) => new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 0, 10, 0),
                Orientation = StackOrientation.Horizontal,
                HeightRequest = height
            };

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
            Shell.SetTabBarIsVisible(this, false);
            Title = "提现";

            ToolbarItem income = new ToolbarItem { Text = "提现进度" };
            income.Clicked += income_Clicked;
            ToolbarItems.Add(income);

            Main = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.FromHex("#F4F6FA")
            };

            // Top bar
            TopBar = new Grid
            {
                BackgroundColor = Color.White,
                IsVisible = false
            };
            TopBar.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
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
            TopBar.Children.Add(TopbarBack, 0, 0);

            TopBarTitle = new Label
            {
                Text = "提现",
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center
            };
            TopBar.Children.Add(TopBarTitle, 1, 0);

            var incomeButton = new Button
            {
                Text = "收益",
                WidthRequest = 90,
                BackgroundColor = Color.Transparent,
                HeightRequest = 30,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 10, 0),
                FontSize = 16,
                TextColor = grayText,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            TopBar.Children.Add(incomeButton, 2, 0);
            Main.Children.Add(TopBar);

            // Balance block
            var balanceBlock = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White
            };

            var balanceRow = Row(50);
            balanceRow.Children.Add(new Label
            {
                Text = "账户余额：",
                WidthRequest = 90,
                FontSize = 16,
                TextColor = darkText,
                VerticalOptions = LayoutOptions.Center
            });
            var balanceValue = new StackLayout { Orientation = StackOrientation.Horizontal };
            lbBalance = new Label
            {
                FontSize = 22,
                Margin = new Thickness(6, 0, 0, 0),
                TextColor = purpleText,
                VerticalOptions = LayoutOptions.Center
            };
            lbBalance.SetBinding(Label.TextProperty, "userData.balance_income", stringFormat: "{0}");
            balanceValue.Children.Add(lbBalance);
            balanceValue.Children.Add(new Label
            {
                Text = "币",
                FontSize = 22,
                Margin = new Thickness(0, 0, 0, 0),
                TextColor = purpleText,
                VerticalOptions = LayoutOptions.Center
            });
            balanceRow.Children.Add(balanceValue);
            balanceBlock.Children.Add(balanceRow);

            balanceBlock.Children.Add(Separator());

            var availableRow = Row(50);
            availableRow.Children.Add(new Label
            {
                Text = "可提现金额：",
                WidthRequest = 90,
                FontSize = 14,
                TextColor = grayText,
                VerticalOptions = LayoutOptions.Center
            });
            var availableValue = new StackLayout { Orientation = StackOrientation.Horizontal };
            lbAccountAviliable = new Label
            {
                Margin = new Thickness(0, 0, 0, 0),
                FontSize = 14,
                TextColor = grayText,
                VerticalOptions = LayoutOptions.Center
            };
            lbAccountAviliable.SetBinding(Label.TextProperty, "userData.balance_income", stringFormat: "{0}");
            availableValue.Children.Add(lbAccountAviliable);
            availableValue.Children.Add(new Label
            {
                Text = "币",
                Margin = new Thickness(0, 0, 10, 0),
                FontSize = 14,
                TextColor = grayText,
                VerticalOptions = LayoutOptions.Center
            });
            availableRow.Children.Add(availableValue);
            balanceBlock.Children.Add(availableRow);

            var incomeDetail = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 0, 10, 0)
            };
            var normalIncomeRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center
            };
            normalIncomeRow.Children.Add(new Label
            {
                Text = " 普通收益：",
                Margin = new Thickness(0, 0, 0, 0),
                FontSize = 14,
                TextColor = grayText,
                VerticalOptions = LayoutOptions.Center
            });
            normalIncomeRow.Children.Add(new Label
            {
                Text = "0.0",
                Margin = new Thickness(0, 0, 10, 0),
                FontSize = 14,
                TextColor = grayText,
                VerticalOptions = LayoutOptions.Center
            });
            incomeDetail.Children.Add(normalIncomeRow);

            var trophyIncomeRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center
            };
            trophyIncomeRow.Children.Add(new Label
            {
                Text = " 战力品收益：",
                Margin = new Thickness(0, 0, 0, 0),
                FontSize = 14,
                TextColor = grayText,
                VerticalOptions = LayoutOptions.Center
            });
            trophyIncomeRow.Children.Add(new Label
            {
                Text = "10.02",
                Margin = new Thickness(0, 0, 10, 0),
                FontSize = 14,
                TextColor = grayText,
                VerticalOptions = LayoutOptions.Center
            });
            incomeDetail.Children.Add(trophyIncomeRow);
            balanceBlock.Children.Add(incomeDetail);
            Main.Children.Add(balanceBlock);

            // Withdraw form
            var formBlock = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White
            };

            var targetRow = Row(50);
            targetRow.Children.Add(new Label
            {
                Text = "提现至：",
                FontSize = 16,
                TextColor = darkText,
                VerticalOptions = LayoutOptions.Center
            });
            var accountManage = new Label
            {
                Text = "账户管理",
                FontSize = 16,
                TextColor = grayText,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            var accountTap = new TapGestureRecognizer();
            accountTap.Tapped += TapGestureRecognizer_Tapped;
            accountManage.GestureRecognizers.Add(accountTap);
            targetRow.Children.Add(accountManage);
            formBlock.Children.Add(targetRow);

            var accountRow = Row(50);
            var accountLayout = new AbsoluteLayout
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            pickerAccount = new Picker
            {
                HeightRequest = 50,
                ItemDisplayBinding = new Binding("displayCard"),
                Title = "请选择",
                FontSize = 14,
                TextColor = Color.FromHex("#8A8A8A"),
                BackgroundColor = Color.Transparent
            };
            pickerAccount.SetBinding(Picker.ItemsSourceProperty, "userAccData");
            pickerAccount.SetBinding(Picker.SelectedItemProperty, "PickerSelectedItem");
            AbsoluteLayout.SetLayoutBounds(pickerAccount, new Rectangle(0, 0.5, 1, 50));
            AbsoluteLayout.SetLayoutFlags(pickerAccount, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            accountLayout.Children.Add(pickerAccount);
            var sortIcon = new ImageButton
            {
                Source = "sortBIcon.png",
                Padding = new Thickness(0)
            };
            AbsoluteLayout.SetLayoutBounds(sortIcon, new Rectangle(0.96, 0.5, 14, 10));
            AbsoluteLayout.SetLayoutFlags(sortIcon, AbsoluteLayoutFlags.PositionProportional);
            accountLayout.Children.Add(sortIcon);
            accountRow.Children.Add(accountLayout);
            formBlock.Children.Add(accountRow);

            formBlock.Children.Add(Separator());

            var amountRow = Row(80);
            amountRow.Children.Add(new Label
            {
                Text = "输入提现金额：",
                WidthRequest = 130,
                FontSize = 14,
                TextColor = darkText,
                VerticalOptions = LayoutOptions.Center
            });
            lbAmount = new MyEntry
            {
                FontSize = 20,
                TextColor = purpleText,
                Margin = new Thickness(6, 2, 0, 0),
                MaxLength = 8,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ReturnType = ReturnType.Next,
                Placeholder = "0.00",
                Keyboard = Keyboard.Numeric
            };
            lbAmount.Unfocused += lbAmount_Unfocused;
            amountRow.Children.Add(lbAmount);
            btnAll = new Button
            {
                Text = "全部提现",
                TextColor = mainColor,
                BackgroundColor = Color.Transparent
            };
            btnAll.Clicked += btnAll_Clicked;
            amountRow.Children.Add(btnAll);
            formBlock.Children.Add(amountRow);

            formBlock.Children.Add(Separator());

            var feeRow = Row(80);
            var feeContent = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            feeContent.Children.Add(new Label
            {
                Text = "转账服务费：",
                FontSize = 14,
                TextColor = darkText
            });
            var feeDetail = new StackLayout { Spacing = 0 };
            var feeLine = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            lbAmountFee = new Label
            {
                Text = "0",
                Margin = new Thickness(4, 0, 0, 0),
                FontSize = 14,
                TextColor = Color.Orange,
                VerticalOptions = LayoutOptions.Center
            };
            feeLine.Children.Add(lbAmountFee);
            feeLine.Children.Add(new Label
            {
                Text = "元,",
                FontSize = 14,
                TextColor = Color.Orange,
                VerticalOptions = LayoutOptions.Center
            });
            feeLine.Children.Add(new Label
            {
                Text = "实际到账金额：",
                Margin = new Thickness(4, 0, 0, 0),
                FontSize = 14,
                TextColor = hintText,
                VerticalOptions = LayoutOptions.Center
            });
            lbAmountGet = new Label
            {
                Text = "0",
                Margin = new Thickness(4, 0, 0, 0),
                FontSize = 14,
                TextColor = Color.Orange,
                VerticalOptions = LayoutOptions.Center
            };
            feeLine.Children.Add(lbAmountGet);
            feeLine.Children.Add(new Label
            {
                Text = "元",
                FontSize = 14,
                TextColor = Color.Orange,
                VerticalOptions = LayoutOptions.Center
            });
            feeDetail.Children.Add(feeLine);
            feeDetail.Children.Add(new Label
            {
                Text = "提现无需手续费。",
                Margin = new Thickness(4, 4, 0, 0),
                HeightRequest = 20,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 12,
                TextColor = hintText,
                VerticalOptions = LayoutOptions.Center
            });
            feeContent.Children.Add(feeDetail);
            feeRow.Children.Add(feeContent);
            formBlock.Children.Add(feeRow);

            formBlock.Children.Add(Separator());

            var phoneRow = Row(50);
            phoneRow.Children.Add(new Label
            {
                Text = "手机号：",
                WidthRequest = 90,
                FontSize = 16,
                TextColor = darkText,
                VerticalOptions = LayoutOptions.Center
            });
            lbUserName = new Label
            {
                Text = "",
                FontSize = 16,
                TextColor = hintText,
                VerticalOptions = LayoutOptions.Center
            };
            phoneRow.Children.Add(lbUserName);
            formBlock.Children.Add(phoneRow);

            formBlock.Children.Add(Separator());

            var codeRow = Row(50);
            codeRow.Children.Add(new Label
            {
                Text = "手机验证码：",
                WidthRequest = 100,
                FontSize = 16,
                TextColor = darkText,
                VerticalOptions = LayoutOptions.Center
            });
            lbCode = new MyEntry
            {
                FontSize = 16,
                Margin = new Thickness(10, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                Placeholder = "输入4位验证码",
                ReturnType = ReturnType.Next,
                Keyboard = Keyboard.Numeric
            };
            codeRow.Children.Add(lbCode);
            btn_GetCode = new Button
            {
                Text = "获取验证码",
                TextColor = hintText,
                BackgroundColor = Color.Transparent,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            btn_GetCode.Clicked += btn_GetCode_Clicked;
            codeRow.Children.Add(btn_GetCode);
            formBlock.Children.Add(codeRow);
            Main.Children.Add(formBlock);

            // Notice
            var noticeBlock = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 10, 10, 0)
            };
            noticeBlock.Children.Add(new Label
            {
                Text = "战利品收益可搜索微信公众号'示例频道'，点击公众号下方导航栏操作",
                TextColor = Color.FromHex("#FF0000"),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            });
            Main.Children.Add(noticeBlock);

            var descBlock = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Spacing = 0
            };
            lb_withdesc = new Label
            {
                Padding = new Thickness(10, 0, 10, 0),
                Text = "",
                TextColor = Color.Red
            };
            descBlock.Children.Add(lb_withdesc);
            Main.Children.Add(descBlock);

            var withdrawButton = new Button
            {
                Text = "立即提现",
                TextColor = Color.White,
                FontSize = 16,
                BackgroundColor = mainColor,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(10),
                CornerRadius = 25,
                HeightRequest = 50
            };
            withdrawButton.Clicked += WithdrawDeposit_Clicked;
            Main.Children.Add(withdrawButton);

            Content = Main;
        }
    }
}
