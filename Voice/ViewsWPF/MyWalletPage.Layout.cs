/*
 * Builds the wallet page's view tree in code: three cards (balance, earnings, coupons) stacked in
 * a scrolling column, beside a fixed 160-wide side panel. Each card is an AbsoluteLayout with a
 * 176-high header on top of one or more white detail frames. The detail frames start hidden, and
 * the tap handlers expand or collapse a card by flipping their IsVisible. The static helpers
 * return the view they were given or created, so Place and OnTap calls can nest inside object
 * initializers. Value labels bind to wallet.balance, wallet.balance_income and CouponCount on the
 * page's BindingContext.
 */
using System;
using Acr.UserDialogs;
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class MyWalletPage : ContentPage
    {
        /// <summary>
        /// Card containers list the header view last, so it draws above its detail frames. The
        /// frames start at y=140 under a 176-high header, which hides their top 36 units.
        /// </summary>
        AbsoluteLayout money;
        /// <summary>
        /// Detail frames and content holders are fields because the tap handlers below show or hide
        /// them after the layout is built.
        /// </summary>
        Frame refundDetail;
        Frame earningsListDetail;
        ContentView earn_content;
        Frame moneyDetail;
        ContentView topup_content;
        AbsoluteLayout moneyView;
        Button btnCharge;
        AbsoluteLayout earnings;
        Frame withdrawDetail;
        Frame earningsDetail;
        ContentView withdraw_content;
        AbsoluteLayout earningsView;
        Button btnWithdraw;
        AbsoluteLayout quan;
        Frame quanDetail;
        ContentView quan_content;
        AbsoluteLayout quanView;

        /// <summary>
        /// Every field must be assigned here before any handler runs, or the IsVisible toggles
        /// below would dereference null.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "我的钱包";
            Shell.SetTabBarIsVisible(this, false);

            // balance card
            refundDetail = DetailFrame(310, new Rectangle(0, 140, 616, 310));
            refundDetail.Content = new StackLayout
            {
                Spacing = 0,
                HeightRequest = 310,
                Margin = new Thickness(24, 0),
                Padding = new Thickness(0, 30, 0, 0),
                Children =
                {
                    QrCodeImage(),
                    TipLabel("扫一扫下载最新版小鲸歌APP"),
                    TipLabel("退款需下载最新版小鲸歌APP到'我的钱包'内进行操作"),
                    CollapseBar(RefundOff_Tapped, new Thickness(0, 20))
                }
            };

            earn_content = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand };
            earningsListDetail = DetailFrame(650, new Rectangle(0, 140, 616, 650));
            earningsListDetail.WidthRequest = 616;
            earningsListDetail.Content = new StackLayout
            {
                Spacing = 0,
                HeightRequest = 570,
                Margin = new Thickness(24, 0),
                Padding = new Thickness(0, 50, 0, 0),
                Children = { earn_content, CollapseBar(DetailOff_Tapped, new Thickness(0, 20)) }
            };

            topup_content = new ContentView { BackgroundColor = Color.Transparent };
            moneyDetail = DetailFrame(560, new Rectangle(0, 140, 616, 560));
            moneyDetail.Content = new StackLayout
            {
                Spacing = 0,
                Children = { topup_content, CollapseBar(Money_Tapped, new Thickness(0, 10)) }
            };

            var refundLink = OnTap(new Label
            {
                HeightRequest = 26,
                Text = "退款申请",
                FontSize = 12,
                Margin = new Thickness(10, 24, 0, 0),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#99F4F6FA"),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            }, Refund_Tapped);

            var balanceValue = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 22,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            balanceValue.SetBinding(Label.TextProperty, "wallet.balance");

            var billLink = OnTap(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children =
                {
                    new Label { Text = "查看账单", FontSize = 14, TextColor = Color.White, VerticalTextAlignment = TextAlignment.Center },
                    ArrowImage()
                }
            }, BillAll_Tapped);

            btnCharge = new Button
            {
                Text = "充值",
                BackgroundColor = Color.White,
                Padding = new Thickness(0),
                HeightRequest = 28,
                FontSize = 14,
                CornerRadius = 14,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 76,
                TextColor = Color.FromHex("#2C9EFF")
            };
            btnCharge.Clicked += BtnCharge_Clicked;

            moneyView = Place(new AbsoluteLayout { WidthRequest = 616, HeightRequest = 176 }, new Rectangle(0, 0, 616, 176), AbsoluteLayoutFlags.None);
            moneyView.Children.Add(CardBackground("Assets/yeBG.png"));
            moneyView.Children.Add(CardBody(
                new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    Children = { HeaderLabel("我的余额"), refundLink }
                },
                Divider(),
                new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0, 10, 0, 20),
                    HeightRequest = 60,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        CircleIcon("Assets/jbIcon01.png"),
                        new StackLayout
                        {
                            Margin = new Thickness(10, 0, 0, 0),
                            HeightRequest = 60,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children =
                            {
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    Children =
                                    {
                                        new Label { Text = "小鱼干", FontSize = 22, FontAttributes = FontAttributes.Bold, TextColor = Color.White },
                                        balanceValue
                                    }
                                },
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    HeightRequest = 26,
                                    Spacing = 0,
                                    Children = { billLink, btnCharge }
                                }
                            }
                        }
                    }
                }));

            money = new AbsoluteLayout
            {
                WidthRequest = 616,
                HeightRequest = 176,
                Children = { refundDetail, earningsListDetail, moneyDetail, moneyView }
            };

            // earnings card
            withdrawDetail = DetailFrame(310, new Rectangle(0, 140, 616, 310));
            withdrawDetail.Content = new StackLayout
            {
                Spacing = 0,
                HeightRequest = 310,
                Margin = new Thickness(24, 0),
                Padding = new Thickness(0, 30, 0, 0),
                Children =
                {
                    QrCodeImage(),
                    TipLabel("扫一扫下载最新版小鲸歌APP"),
                    TipLabel("提现需下载最新版小鲸歌APP到'我的钱包'内进行操作"),
                    CollapseBar(WithdrawOff_Tapped, new Thickness(0, 20))
                }
            };

            withdraw_content = new ContentView();
            earningsDetail = DetailFrame(650, new Rectangle(0, 140, 616, 650));
            earningsDetail.Content = new StackLayout
            {
                Spacing = 0,
                HeightRequest = 570,
                Margin = new Thickness(24, 0),
                Padding = new Thickness(0, 50, 0, 0),
                BackgroundColor = Color.Transparent,
                WidthRequest = 616,
                Children = { withdraw_content, CollapseBar(EarningsOff_Tapped, new Thickness(0, 20, 0, 20)) }
            };

            var incomeValue = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 22,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            incomeValue.SetBinding(Label.TextProperty, "wallet.balance_income");

            var earningsLink = OnTap(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children =
                {
                    new Label { Text = "收益明细", FontSize = 14, TextColor = Color.White },
                    ArrowImage()
                }
            }, Earnings_Tapped);

            btnWithdraw = new Button
            {
                Text = "提现",
                BackgroundColor = Color.White,
                Padding = new Thickness(0),
                HeightRequest = 26,
                FontSize = 13,
                CornerRadius = 13,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 76,
                TextColor = Color.FromHex("#01D79B")
            };
            btnWithdraw.Clicked += btnWithdraw_Clicked;

            earningsView = Place(new AbsoluteLayout
            {
                WidthRequest = 616,
                HeightRequest = 176,
                Margin = new Thickness(0, 10, 0, 0)
            }, new Rectangle(0, 0, 616, 176), AbsoluteLayoutFlags.None);
            earningsView.Children.Add(CardBackground("Assets/srBG.png"));
            earningsView.Children.Add(CardBody(
                HeaderLabel("我的收益"),
                Divider(),
                new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 60,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        CircleIcon("Assets/srIcon.png"),
                        new StackLayout
                        {
                            Margin = new Thickness(10, 0, 0, 0),
                            HeightRequest = 60,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children =
                            {
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    BackgroundColor = Color.Transparent,
                                    Children =
                                    {
                                        new Label { Text = "收入金额", FontSize = 22, FontAttributes = FontAttributes.Bold, TextColor = Color.White },
                                        incomeValue
                                    }
                                },
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    Spacing = 0,
                                    HeightRequest = 26,
                                    Children = { earningsLink, btnWithdraw }
                                }
                            }
                        }
                    }
                }));

            earnings = new AbsoluteLayout
            {
                WidthRequest = 616,
                HeightRequest = 176,
                Children = { withdrawDetail, earningsDetail, earningsView }
            };

            // coupon card
            quan_content = new ContentView { HeightRequest = 310, HorizontalOptions = LayoutOptions.Center };
            quanDetail = DetailFrame(310, new Rectangle(0, 140, 616, 408));
            quanDetail.Content = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0, 120, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { quan_content, CollapseBar(Quan_Tapped, new Thickness(0, 20)) }
            };

            var couponCount = new Label
            {
                FontSize = 12,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center
            };
            couponCount.SetBinding(Label.TextProperty, "CouponCount");

            var couponLink = OnTap(new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Label
                    {
                        Text = "查看",
                        TextColor = Color.FromHex("#F63872"),
                        FontSize = 12,
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center
                    },
                    new Frame
                    {
                        Padding = new Thickness(0),
                        HasShadow = false,
                        Margin = new Thickness(4, 0, 0, 0),
                        IsClippedToBounds = true,
                        BackgroundColor = Color.FromHex("#F63872"),
                        HeightRequest = 16,
                        WidthRequest = 16,
                        CornerRadius = 8,
                        Content = couponCount
                    }
                }
            }, quanlist_Tapped);

            var couponButton = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                HeightRequest = 26,
                WidthRequest = 76,
                CornerRadius = 13,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Content = couponLink
            };
            couponButton.GestureRecognizers.Add(new TapGestureRecognizer());

            var couponIcon = CircleIcon("Assets/quanIcon.png");
            couponIcon.Margin = new Thickness(0, 20, 0, 0);

            quanView = Place(new AbsoluteLayout
            {
                WidthRequest = 616,
                HeightRequest = 176,
                Margin = new Thickness(0, 10, 0, 0)
            }, new Rectangle(0, 0, 616, 176), AbsoluteLayoutFlags.None);
            quanView.Children.Add(CardBackground("Assets/quanBG.png"));
            quanView.Children.Add(OnTap(CardBody(
                HeaderLabel("优惠券"),
                Divider(),
                new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        couponIcon,
                        new StackLayout
                        {
                            Margin = new Thickness(10, 0, 0, 0),
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children =
                            {
                                new Label
                                {
                                    Text = "优惠券",
                                    FontSize = 22,
                                    FontAttributes = FontAttributes.Bold,
                                    TextColor = Color.White,
                                    VerticalOptions = LayoutOptions.Center,
                                    VerticalTextAlignment = TextAlignment.Center
                                },
                                couponButton
                            }
                        }
                    }
                }), Coupon_Tapped));

            quan = new AbsoluteLayout
            {
                WidthRequest = 616,
                HeightRequest = 176,
                Children = { quanDetail, quanView }
            };

            // side panel
            var sidePanel = new AbsoluteLayout { WidthRequest = 160, HeightRequest = 680 };
            sidePanel.Children.Add(Place(new Image
            {
                Source = "Assets/setting_bg.png",
                Aspect = Aspect.AspectFill,
                WidthRequest = 160
            }, new Rectangle(0, 0, 160, 680), AbsoluteLayoutFlags.None));
            sidePanel.Children.Add(Place(new StackLayout
            {
                Spacing = 0,
                WidthRequest = 60,
                HeightRequest = 14,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    OnTap(SmallIcon("Assets/My_sm.png"), BtnMin),
                    OnTap(SmallIcon("Assets/My_off.png", new Thickness(12, 0)), BtnClose)
                }
            }, new Rectangle(100, 10, 60, 14), AbsoluteLayoutFlags.None));

            Content = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.FromHex("#F4F6FA"),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new ScrollView
                    {
                        Margin = new Thickness(0, 0, 0, 6),
                        Content = new StackLayout
                        {
                            Spacing = 0,
                            WidthRequest = 696,
                            Children =
                            {
                                new StackLayout
                                {
                                    Margin = new Thickness(40, 30, 40, 0),
                                    Children = { money, earnings, quan }
                                }
                            }
                        }
                    },
                    new Frame
                    {
                        Padding = new Thickness(0),
                        HasShadow = false,
                        IsClippedToBounds = true,
                        WidthRequest = 160,
                        BackgroundColor = Color.Transparent,
                        Content = sidePanel
                    }
                }
            };
        }

        /// <summary>
        /// Sets the AbsoluteLayout attached flags and bounds, then returns the same instance so the
        /// call can wrap a constructor inline. With AbsoluteLayoutFlags.None, all four rectangle
        /// values are device-independent units.
        /// </summary>
        static T Place<T>(T view, Rectangle bounds, AbsoluteLayoutFlags flags) where T : BindableObject
        {
            AbsoluteLayout.SetLayoutFlags(view, flags);
            AbsoluteLayout.SetLayoutBounds(view, bounds);
            return view;
        }

        /// <summary>
        /// Each call adds a new TapGestureRecognizer. Wrapping the same view twice therefore runs
        /// both handlers on one tap.
        /// </summary>
        static T OnTap<T>(T view, EventHandler handler) where T : View
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += handler;
            view.GestureRecognizers.Add(tap);
            return view;
        }

        /// <summary>
        /// Frames start hidden with IsVisible false. With flags None, the bounds height governs
        /// layout in the parent AbsoluteLayout, not the height argument. For example, the coupon
        /// frame requests 310 but its bounds give it 408.
        /// </summary>
        static Frame DetailFrame(double height, Rectangle bounds)
        {
            return Place(new Frame
            {
                HasShadow = false,
                IsVisible = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                HeightRequest = height,
                CornerRadius = 10,
                BackgroundColor = Color.White
            }, bounds, AbsoluteLayoutFlags.None);
        }

        /// <summary>
        /// SizeProportional with width 1 and height 1 makes the background fill its parent, so it
        /// covers 616 by 176 in every card.
        /// </summary>
        static Frame CardBackground(string source)
        {
            return Place(new Frame
            {
                Padding = new Thickness(0),
                HasShadow = false,
                IsClippedToBounds = true,
                HeightRequest = 176,
                WidthRequest = 616,
                CornerRadius = 8,
                Content = new Image
                {
                    Source = source,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 176,
                    WidthRequest = 616,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                }
            }, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.SizeProportional);
        }

        static StackLayout CardBody(params View[] children)
        {
            // X and width are proportional and y and height are absolute. The body spans the full
            // card width (1 × 616) and the top 140 of its 176 units.
            var body = Place(new StackLayout { Padding = new Thickness(30, 0, 30, 0) },
                new Rectangle(0, 0, 1, 140),
                AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
            // Children are appended in argument order, which sets their top-to-bottom order in the
            // card.
            foreach (var child in children)
            {
                body.Children.Add(child);
            }
            return body;
        }

        static Label HeaderLabel(string text)
        {
            return new Label
            {
                HeightRequest = 26,
                Text = text,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10, 22, 0, 0)
            };
        }

        static BoxView Divider()
        {
            return new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("#33FFFFFF"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
        }

        static CircleImage CircleIcon(string source)
        {
            return new CircleImage
            {
                HeightRequest = 60,
                WidthRequest = 60,
                Source = source,
                Aspect = Aspect.AspectFit
            };
        }

        static Image ArrowImage()
        {
            return new Image
            {
                Source = "Assets/backIcon5.png",
                HeightRequest = 16,
                WidthRequest = 16,
                Margin = new Thickness(0, 2, 0, 0),
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            };
        }

        static Image QrCodeImage()
        {
            return new Image
            {
                Source = "Assets/erweima.png",
                HeightRequest = 126,
                WidthRequest = 126,
                Margin = new Thickness(0, 20, 0, 0),
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Center
            };
        }

        static Label TipLabel(string text)
        {
            return new Label
            {
                Text = text,
                TextColor = Color.FromHex("#141418"),
                Margin = new Thickness(0, 10, 0, 0),
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            };
        }

        /// <summary>
        /// EndAndExpand pushes the bar to the bottom of its detail stack. The given handler is what
        /// collapses that particular frame.
        /// </summary>
        static StackLayout CollapseBar(EventHandler tapped, Thickness margin)
        {
            return OnTap(new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = margin,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Image
                    {
                        Source = "Assets/Wallet_genduo.png",
                        Aspect = Aspect.AspectFit,
                        HeightRequest = 20,
                        WidthRequest = 20,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    },
                    new Label
                    {
                        Text = "收起",
                        TextColor = Color.FromHex("#97979F"),
                        FontSize = 12,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    }
                }
            }, tapped);
        }

        /// <summary>
        /// The default Thickness is zero on all sides, so an icon with no margin sits flush against
        /// its neighbour.
        /// </summary>
        static Image SmallIcon(string source, Thickness margin = default(Thickness))
        {
            return new Image
            {
                Source = source,
                Aspect = Aspect.AspectFit,
                HeightRequest = 14,
                WidthRequest = 14,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = margin
            };
        }


        /// <summary>
        /// Shows the frame and does nothing else. The earnings detail frame shares the same 0,140
        /// origin, so both can be visible and overlap.
        /// </summary>
        void WithdrawOn_Tapped(System.Object sender, System.EventArgs e)
        {
            withdrawDetail.IsVisible = true;
        }

        void EarningsOn_Tapped(System.Object sender, System.EventArgs e)
        {
            earningsDetail.IsVisible = true;
        }

        /// <summary>
        /// Hides only the top-up frame. The other frames on the balance card keep their state.
        /// </summary>
        void MoneyOff_Tapped(System.Object sender, System.EventArgs e)
        {
            moneyDetail.IsVisible = false;
        }

        void refundView_Tapped(System.Object sender, System.EventArgs e)
        {
            refundDetail.IsVisible = true;
        }

        /// <summary>
        /// The coupon frame is the only detail frame in its card, so hiding it leaves only the
        /// header visible.
        /// </summary>
        void DetailQuanOff_Tapped(System.Object sender, System.EventArgs e)
        {
            quanDetail.IsVisible = false;
        }

        void MyCoin_Tapped(System.Object sender, System.EventArgs e)
        {
            // Navigation goes through the Shell route string, and the returned task is not awaited
            // here.
            Shell.Current.GoToAsync("Current/S6PayHistory");
        }
    }


    }
