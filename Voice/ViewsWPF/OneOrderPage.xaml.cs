/*
 * Builds the one-click order page in code, with a scrolling list of selected players on the left
 * and an order card on the right. The card holds the chosen items, game, date, quantity stepper,
 * totals and payment options. Both lists take their item templates at the end of construction.
 * Each template gets the page and the chain of layouts above its list.
 */
using Acr.UserDialogs;
using Voice.Controls;
using Voice.Models;
using Voice.Services;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Thickness = Xamarin.Forms.Thickness;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OneOrderPage : ContentPage
    {
        private StackLayout ContextSelectedList;
        private StackLayout ContextOrderList;
        private DatePicker startDatePicker;
        private Frame minus;
        /// <summary>
        /// Starts at "1". Both Focused and Completed route to TextsChanged.
        /// </summary>
        private MyEntry step_value;
        private Frame add;
        private Label orderNum;
        /// <summary>
        /// Starts at "0". Because sumMoney mirrors it, both prices change together.
        /// </summary>
        private Label orderMoney;
        private Frame paipay;
        /// <summary>
        /// Built hidden; only paipay and alipay are visible at first.
        /// </summary>
        private Frame wechatpay;
        private Frame alipay;
        /// <summary>
        /// Text is bound to orderMoney.Text, so update orderMoney; a value written here is replaced
        /// on the next change.
        /// </summary>
        private Label sumMoney;
        /// <summary>
        /// QR panel starts hidden while paibi shows, so coin payment is the initial view.
        /// </summary>
        private StackLayout payment;
        private Image PayCode;
        private Label paymenttext;
        private StackLayout paibi;
        private StackLayout laySuccess;

        /// <summary>
        /// Builds the whole page in code. Game name and balance bind to the BindingContext, so they
        /// stay empty until it is set.
        /// </summary>
        private void InitializeComponent()
        {
            Color labelColor = Color.FromHex("#79797F");
            Color totalColor = Color.FromHex("#5F5F6B");
            Color stepColor = Color.FromHex("#E7EAF0");
            Color priceColor = Color.FromHex("#FF7B00");
            Color payTextColor = Color.FromHex("#141418");
            Color balanceColor = Color.FromHex("#E2442B");
            Color linkColor = Color.FromHex("#2C9EFF");

            Title = "一键下单";

            // Header with close button
            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += BtnClose;
            var header = new StackLayout
            {
                HeightRequest = 48,
                BackgroundColor = Color.White,
                WidthRequest = 800,
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Image
                    {
                        Source = "Assets/Lobby_off.png",
                        HeightRequest = 14,
                        Margin = new Thickness(12, 0),
                        WidthRequest = 14,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        Aspect = Aspect.AspectFit,
                        GestureRecognizers = { closeTap }
                    }
                }
            };

            // Selected players
            ContextSelectedList = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 364,
                Margin = new Thickness(18, 0)
            };
            BindableLayout.SetEmptyView(ContextSelectedList, new Label { Text = "没有被选择玩家" });
            var selectedScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Content = ContextSelectedList
            };

            // Chosen items
            ContextOrderList = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 80
            };
            var orderScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Content = ContextOrderList
            };
            var selectedSection = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    new Label
                    {
                        Text = "已选",
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = labelColor,
                        VerticalOptions = LayoutOptions.Center
                    },
                    orderScroll
                }
            };

            // Game name
            var gameName = new Label
            {
                WidthRequest = 200,
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = labelColor,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            gameName.SetBinding(Label.TextProperty, "DefaultHobby.hb_name");
            var gameRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 30,
                Children =
                {
                    new Label
                    {
                        Text = "游戏名称",
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = labelColor,
                        VerticalOptions = LayoutOptions.Center,
                        WidthRequest = 164
                    },
                    gameName
                }
            };

            // Service date
            startDatePicker = new DatePicker
            {
                BackgroundColor = Color.White,
                FontSize = 14,
                WidthRequest = 200,
                Format = "yyyy-MM-dd",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            var dateRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 30,
                Children =
                {
                    new Label
                    {
                        Text = "服务时间",
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = labelColor,
                        VerticalOptions = LayoutOptions.Center,
                        WidthRequest = 164
                    },
                    startDatePicker
                }
            };

            // Order quantity stepper
            var minusTap = new TapGestureRecognizer();
            minusTap.Tapped += minusClick;
            minus = new Frame
            {
                HasShadow = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 24,
                HeightRequest = 24,
                CornerRadius = 4,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                BackgroundColor = stepColor,
                GestureRecognizers = { minusTap },
                Content = new Label
                {
                    Text = "-",
                    TextColor = labelColor,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                }
            };

            step_value = new MyEntry
            {
                BackgroundColor = stepColor,
                Keyboard = Keyboard.Numeric,
                MaxLength = 99,
                WidthRequest = 50,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 24,
                Margin = new Thickness(6, 0, 0, 0),
                Text = "1",
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 12,
                TextColor = labelColor
            };
            step_value.Focused += TextsChanged;
            step_value.Completed += TextsChanged;
            var stepFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                BackgroundColor = stepColor,
                HeightRequest = 24,
                WidthRequest = 50,
                VerticalOptions = LayoutOptions.Center,
                Content = step_value
            };

            var addTap = new TapGestureRecognizer();
            addTap.Tapped += addClick;
            add = new Frame
            {
                HasShadow = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 24,
                HeightRequest = 24,
                CornerRadius = 4,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                BackgroundColor = stepColor,
                GestureRecognizers = { addTap },
                Content = new Label
                {
                    Text = "+",
                    TextColor = labelColor,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                }
            };

            var quantityRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 30,
                Children =
                {
                    new Label
                    {
                        Text = "订单数量",
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = labelColor,
                        VerticalOptions = LayoutOptions.Center,
                        WidthRequest = 164
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        HeightRequest = 30,
                        Children = { minus, stepFrame, add }
                    }
                }
            };

            // Totals
            orderNum = new Label
            {
                Text = "1",
                VerticalOptions = LayoutOptions.End,
                TextColor = totalColor,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold
            };
            orderMoney = new Label
            {
                Text = "0",
                FontAttributes = FontAttributes.Bold,
                TextColor = priceColor,
                FontSize = 20,
                VerticalOptions = LayoutOptions.End
            };
            var totalRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children =
                {
                    new Label
                    {
                        Text = "数量：",
                        VerticalOptions = LayoutOptions.End,
                        TextColor = totalColor,
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold
                    },
                    orderNum,
                    new Label
                    {
                        Text = "需支付：",
                        Margin = new Thickness(10, 0, 0, 0),
                        VerticalOptions = LayoutOptions.End,
                        TextColor = totalColor,
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold
                    },
                    orderMoney
                }
            };

            // Payment methods
            var paiTap = new TapGestureRecognizer();
            paiTap.Tapped += Pai_Tapped;
            paipay = new Frame
            {
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Margin = new Thickness(0, 0, 0, 10),
                CornerRadius = 4,
                HasShadow = false,
                VerticalOptions = LayoutOptions.Center,
                BorderColor = Color.FromHex("#AB71FE"),
                BackgroundColor = Color.White,
                HeightRequest = 38,
                WidthRequest = 120,
                GestureRecognizers = { paiTap },
                Content = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Image
                        {
                            Source = "Assets/jbIcon01.png",
                            HeightRequest = 20,
                            WidthRequest = 20,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            Aspect = Aspect.AspectFit
                        },
                        new Label
                        {
                            Text = "小鱼干",
                            FontSize = 14,
                            Margin = new Thickness(4, 0, 0, 0),
                            TextColor = payTextColor,
                            VerticalOptions = LayoutOptions.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.Center
                        }
                    }
                }
            };

            var wechatTap = new TapGestureRecognizer();
            wechatTap.Tapped += Wechat_Tapped;
            wechatpay = new Frame
            {
                Padding = new Thickness(0),
                IsVisible = false,
                IsClippedToBounds = true,
                Margin = new Thickness(0, 0, 0, 10),
                CornerRadius = 4,
                HasShadow = false,
                VerticalOptions = LayoutOptions.Center,
                BorderColor = Color.FromHex("#D1D1D1"),
                BackgroundColor = Color.White,
                HeightRequest = 38,
                WidthRequest = 120,
                GestureRecognizers = { wechatTap },
                Content = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Image
                        {
                            Source = "Assets/Wallet_wechat.png",
                            HeightRequest = 20,
                            WidthRequest = 20,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            Aspect = Aspect.AspectFit
                        },
                        new Label
                        {
                            Text = "微信支付",
                            FontSize = 14,
                            Margin = new Thickness(4, 0, 0, 0),
                            TextColor = payTextColor,
                            VerticalOptions = LayoutOptions.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.Center
                        }
                    }
                }
            };

            var alipayTap = new TapGestureRecognizer();
            alipayTap.Tapped += Pay_Tapped;
            alipay = new Frame
            {
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Margin = new Thickness(0, 0, 0, 10),
                CornerRadius = 4,
                HasShadow = false,
                VerticalOptions = LayoutOptions.Center,
                BorderColor = Color.FromHex("#D1D1D1"),
                BackgroundColor = Color.White,
                HeightRequest = 38,
                WidthRequest = 120,
                GestureRecognizers = { alipayTap },
                Content = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Image
                        {
                            Source = "Assets/Wallet_alipay.png",
                            HeightRequest = 20,
                            WidthRequest = 20,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            Aspect = Aspect.AspectFit
                        },
                        new Label
                        {
                            Text = "支付宝",
                            FontSize = 14,
                            Margin = new Thickness(4, 0, 0, 0),
                            TextColor = payTextColor,
                            VerticalOptions = LayoutOptions.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.Center
                        }
                    }
                }
            };

            var methodList = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(18, 20, 18, 0),
                WidthRequest = 120,
                Children = { paipay, wechatpay, alipay }
            };

            // Amount to pay
            sumMoney = new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = priceColor,
                FontSize = 20,
                VerticalOptions = LayoutOptions.End
            };
            sumMoney.SetBinding(Label.TextProperty, new Binding("Text", source: orderMoney));
            var amountRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label
                    {
                        Text = "支付金额：",
                        VerticalOptions = LayoutOptions.End,
                        TextColor = totalColor,
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold
                    },
                    sumMoney
                }
            };

            // QR code payment
            PayCode = new Image
            {
                HeightRequest = 110,
                WidthRequest = 110,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            paymenttext = new Label
            {
                Text = "微信",
                TextColor = payTextColor,
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            payment = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(24, 14, 24, 0),
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false,
                Children =
                {
                    new Frame
                    {
                        HasShadow = false,
                        Padding = new Thickness(0),
                        IsClippedToBounds = true,
                        WidthRequest = 140,
                        HeightRequest = 140,
                        BorderColor = Color.FromHex("#E5E5E5"),
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        Content = PayCode
                    },
                    new Frame
                    {
                        HasShadow = false,
                        Padding = new Thickness(0),
                        IsClippedToBounds = true,
                        WidthRequest = 160,
                        Margin = new Thickness(0, 10, 0, 0),
                        HeightRequest = 30,
                        CornerRadius = 6,
                        HorizontalOptions = LayoutOptions.Center,
                        BackgroundColor = Color.FromHex("#F4F6FA"),
                        Content = new StackLayout
                        {
                            Spacing = 0,
                            Orientation = StackOrientation.Horizontal,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            Children =
                            {
                                new Label
                                {
                                    Text = "使用",
                                    TextColor = payTextColor,
                                    FontSize = 12,
                                    HorizontalTextAlignment = TextAlignment.Center,
                                    HorizontalOptions = LayoutOptions.Center
                                },
                                paymenttext,
                                new Label
                                {
                                    Text = "扫一扫支付",
                                    TextColor = payTextColor,
                                    FontSize = 12,
                                    HorizontalTextAlignment = TextAlignment.Center,
                                    HorizontalOptions = LayoutOptions.Center
                                }
                            }
                        }
                    }
                }
            };

            // Coin payment with balance and top-up
            var payTap = new TapGestureRecognizer();
            payTap.Tapped += PayClicked;
            var balance = new Label
            {
                TextColor = balanceColor,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            balance.SetBinding(Label.TextProperty, "wallet.balance");
            var chargeTap = new TapGestureRecognizer();
            chargeTap.Tapped += Charge_Tapped;
            paibi = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0, 60, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    new Frame
                    {
                        HasShadow = false,
                        WidthRequest = 120,
                        HeightRequest = 30,
                        Padding = new Thickness(0),
                        CornerRadius = 4,
                        BackgroundColor = linkColor,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        GestureRecognizers = { payTap },
                        Content = new Label
                        {
                            Text = "立即支付",
                            FontSize = 14,
                            TextColor = Color.White,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalTextAlignment = TextAlignment.Center
                        }
                    },
                    new StackLayout
                    {
                        Spacing = 0,
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        Margin = new Thickness(0, 20, 0, 0),
                        HorizontalOptions = LayoutOptions.Center,
                        WidthRequest = 160,
                        Children =
                        {
                            new Label
                            {
                                Text = "余额：",
                                TextColor = balanceColor,
                                FontSize = 14,
                                FontAttributes = FontAttributes.Bold,
                                VerticalOptions = LayoutOptions.Center,
                                VerticalTextAlignment = TextAlignment.Center
                            },
                            balance,
                            new StackLayout
                            {
                                Spacing = 0,
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                GestureRecognizers = { chargeTap },
                                Children =
                                {
                                    new Label
                                    {
                                        Text = "去充值",
                                        TextColor = linkColor,
                                        FontSize = 14,
                                        FontAttributes = FontAttributes.Bold,
                                        VerticalOptions = LayoutOptions.Center,
                                        VerticalTextAlignment = TextAlignment.Center
                                    }
                                }
                            }
                        }
                    }
                }
            };

            var payPanel = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 200,
                IsVisible = true,
                Children = { amountRow, payment, paibi }
            };

            // Payment success notice
            laySuccess = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 200,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false,
                Children =
                {
                    new StackLayout
                    {
                        Spacing = 0,
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        Children =
                        {
                            new Image
                            {
                                Source = "Assets/setting_suc.png",
                                WidthRequest = 30,
                                HeightRequest = 30,
                                Aspect = Aspect.AspectFill,
                                VerticalOptions = LayoutOptions.Center,
                                HorizontalOptions = LayoutOptions.Center
                            },
                            new Label
                            {
                                Text = "支付成功",
                                TextColor = payTextColor,
                                FontSize = 22,
                                Margin = new Thickness(10, 0, 0, 0),
                                HorizontalTextAlignment = TextAlignment.Center,
                                HorizontalOptions = LayoutOptions.Center
                            }
                        }
                    }
                }
            };

            var paySection = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Children = { methodList, payPanel, laySuccess }
            };

            var orderCard = new StackLayout
            {
                Margin = new Thickness(0, 6, 0, 0),
                BackgroundColor = Color.White,
                Children =
                {
                    selectedSection,
                    gameRow,
                    dateRow,
                    quantityRow,
                    totalRow,
                    new BoxView { HeightRequest = 1, BackgroundColor = Color.FromHex("#CED1DF") },
                    paySection
                }
            };

            var orderColumn = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 364,
                Margin = new Thickness(18, 0),
                Children = { orderCard }
            };

            var columns = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Children = { selectedScroll, orderColumn }
            };

            var page = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    header,
                    new BoxView { HeightRequest = 1, BackgroundColor = Color.FromHex("#EBEBEB") },
                    columns
                }
            };

            // Item templates
            var selectedTemplate = new SelectedPlayerTemplate
            {
                root = this,
                parentValues = new object[] { ContextSelectedList, selectedScroll, columns, page, this }
            };
            BindableLayout.SetItemTemplate(ContextSelectedList, new DataTemplate(selectedTemplate.LoadDataTemplate));

            var orderTemplate = new OrderItemTemplate
            {
                root = this,
                parentValues = new object[] { ContextOrderList, orderScroll, selectedSection, orderCard, orderColumn, columns, page, this }
            };
            BindableLayout.SetItemTemplate(ContextOrderList, new DataTemplate(orderTemplate.LoadDataTemplate));

            Content = page;
        }
    }
}
