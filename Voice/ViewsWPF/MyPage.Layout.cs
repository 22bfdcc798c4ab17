using System;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ImageCircle.Forms.Plugin.Abstractions;

namespace Voice.ViewsWPF
{
    public partial class MyPage : ContentPage
    {
        /// <summary>
        /// 我的面板布局
        /// </summary>
        private void InitializeComponent()
        {
            var headerColor = Color.FromHex("#2C9EFF");
            var itemTextColor = Color.FromHex("#5F5F6B");

            Shell.SetNavBarIsVisible(this, true);
            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = headerColor;
            IconImageSource = "Mytab1.png";
            Title = (string)new TranslateExtension { Text = "MyTab" }.ProvideValue(null);
            ToolbarItems.Add(new ToolbarItem { IconImageSource = "InterestIcon2.png" });

            void AddTap(View view, EventHandler handler)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += handler;
                view.GestureRecognizers.Add(tap);
            }

            //头部：昵称、ID、头像
            lbNickname = new Label
            {
                Text = "",
                Margin = new Thickness(0, 6, 0, 4),
                FontSize = 16,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                BackgroundColor = Color.Transparent
            };
            lbUserid = new Label
            {
                Text = "123456789",
                FontSize = 14,
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center
            };
            var nameStack = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    lbNickname,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 0,
                        Children =
                        {
                            new Label
                            {
                                Text = "ID:",
                                FontSize = 14,
                                TextColor = Color.White,
                                VerticalTextAlignment = TextAlignment.Center
                            },
                            lbUserid
                        }
                    }
                }
            };

            var avatar = new CircleImage
            {
                IsVisible = false,
                BorderColor = Color.FromHex("#7320D1"),
                BorderThickness = 4,
                HeightRequest = 70,
                WidthRequest = 70,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent,
                Source = "Assets/touxiang.png"
            };
            AbsoluteLayout.SetLayoutBounds(avatar, new Rectangle(0.5, 0.5, 70, 70));
            AbsoluteLayout.SetLayoutFlags(avatar, AbsoluteLayoutFlags.PositionProportional);

            imgHeadFrame = new Image
            {
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            };
            AbsoluteLayout.SetLayoutBounds(imgHeadFrame, new Rectangle(0, 0, 80, 80));
            AbsoluteLayout.SetLayoutFlags(imgHeadFrame, AbsoluteLayoutFlags.XProportional);

            var avatarLayout = new AbsoluteLayout
            {
                HeightRequest = 80,
                WidthRequest = 80,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children = { avatar, imgHeadFrame }
            };
            AddTap(avatarLayout, AbuoutMe_Tapped);

            var profileRow = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(30, 30, 30, 10),
                Orientation = StackOrientation.Horizontal,
                Children = { nameStack, avatarLayout }
            };

            //关注、粉丝、来访、足迹
            StackLayout Counter(Label valueLabel, string path, string caption, EventHandler handler)
            {
                valueLabel.SetBinding(Label.TextProperty, path);
                valueLabel.HorizontalOptions = LayoutOptions.Center;
                valueLabel.TextColor = Color.White;
                valueLabel.FontSize = 12;
                var counter = new StackLayout
                {
                    WidthRequest = 100,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Padding = 6,
                    Children =
                    {
                        valueLabel,
                        new Label
                        {
                            Text = caption,
                            HorizontalOptions = LayoutOptions.Center,
                            TextColor = Color.White,
                            FontSize = 12
                        }
                    }
                };
                AddTap(counter, handler);
                return counter;
            }

            lbFocus = new Label { BackgroundColor = Color.Transparent };
            lbFans = new Label();
            lbVisitor = new Label();
            lbVisited = new Label();

            var counterRow = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(10, 0, 10, 10),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    Counter(lbFocus, "coderes.focus_count", "关注", Follower_Tapped),
                    Counter(lbFans, "coderes.fans_count", "粉丝", Fans_Tapped),
                    Counter(lbVisitor, "coderes.visitor_count", "最新来访", Visit_Tapped),
                    Counter(lbVisited, "coderes.visited_count", "浏览足迹", Footprint_Tapped)
                }
            };

            var header = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 10),
                BackgroundColor = headerColor,
                Children = { profileRow, counterRow }
            };

            //订单中心、我的钱包
            StackLayout OrderItem(string icon, string text, EventHandler handler)
            {
                var item = new StackLayout
                {
                    WidthRequest = 70,
                    HeightRequest = 90,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                    {
                        new Image { HeightRequest = 34, Source = icon, Aspect = Aspect.AspectFit },
                        new Label
                        {
                            Text = text,
                            HorizontalOptions = LayoutOptions.Center,
                            Margin = new Thickness(0, 4, 0, 0),
                            FontSize = 14,
                            FontAttributes = FontAttributes.Bold,
                            TextColor = itemTextColor
                        }
                    }
                };
                AddTap(item, handler);
                return item;
            }

            var cardBackground = new BoxView
            {
                CornerRadius = 10,
                BackgroundColor = Color.White,
                HeightRequest = 100,
                Margin = new Thickness(10, 0, 10, 0)
            };
            AbsoluteLayout.SetLayoutBounds(cardBackground, new Rectangle(0, -16, 1, 100));
            AbsoluteLayout.SetLayoutFlags(cardBackground, AbsoluteLayoutFlags.WidthProportional);

            var orderRow = new StackLayout
            {
                Margin = new Thickness(10, 0, 10, 0),
                HeightRequest = 100,
                Spacing = 0,
                Padding = new Thickness(20, 20, 20, 10),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    OrderItem("Assets/OrderIcon2.png", "订单中心", OrderCenter_Tapped),
                    OrderItem("Assets/WalletIcon.png", "我的钱包", MyWallet_Tapped)
                }
            };
            AbsoluteLayout.SetLayoutBounds(orderRow, new Rectangle(0, -16, 1, 100));
            AbsoluteLayout.SetLayoutFlags(orderRow, AbsoluteLayoutFlags.WidthProportional);

            var orderCard = new AbsoluteLayout
            {
                Children = { cardBackground, orderRow }
            };

            //功能菜单
            StackLayout Shortcut(string icon, string text, EventHandler handler)
            {
                var item = new StackLayout
                {
                    HeightRequest = 70,
                    Padding = 6,
                    Spacing = 0,
                    Children =
                    {
                        new Image { WidthRequest = 26, HeightRequest = 26, Source = icon, Aspect = Aspect.AspectFit },
                        new Label
                        {
                            Text = text,
                            HorizontalOptions = LayoutOptions.Center,
                            Margin = new Thickness(0, 10, 0, 0),
                            FontSize = 12,
                            FontAttributes = FontAttributes.Bold,
                            TextColor = itemTextColor
                        }
                    }
                };
                FlexLayout.SetBasis(item, new FlexBasis(0.249f, true));
                AddTap(item, handler);
                return item;
            }

            latoutCS = Shortcut("Assets/SeriveOredersIcon.png", "客服接单", CsOrder);
            latoutCSDetails = Shortcut("Assets/lineItemIcon.png", "接单详情", ServiceOrdersReceiving_Tapped);

            var shortcuts = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.Wrap,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    Shortcut("Assets/memberIcon.png", "会员中心", MyVip_Tapped),
                    Shortcut("Assets/dressIcon.png", "个性装扮", MyDressUp_Tapped),
                    Shortcut("Assets/TitleIcon.png", "我的冠名", TitleSponsor_Tapped),
                    Shortcut("Assets/serviceIcon2.png", "在线客服", HelpChat_Tapped),
                    Shortcut("Assets/helpIcon.png", "帮助", Help_Tapped),
                    Shortcut("Assets/applyIcon.png", "申请大神", ApplyBigGod),
                    Shortcut("Assets/skillIcon.png", "我的技能", SkillsSpecifications),
                    latoutCS,
                    latoutCSDetails,
                    Shortcut("Assets/invitationIcon.png", "邀请码", Other_Tapped),
                    Shortcut("Assets/SettingIcon.png", "设置", TapGestureRecognizer_Tapped)
                }
            };
            FlexLayout.SetBasis(shortcuts, new FlexBasis(1, true));

            var shortcutFrame = new Frame
            {
                IsClippedToBounds = true,
                Padding = new Thickness(6, 12),
                HasShadow = false,
                CornerRadius = 10,
                Margin = 10,
                BackgroundColor = Color.White,
                Content = shortcuts
            };

            Content = new ScrollView
            {
                Orientation = ScrollOrientation.Neither,
                Content = new StackLayout
                {
                    Spacing = 0,
                    Children = { header, orderCard, shortcutFrame }
                }
            };

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("lbNickname", lbNickname);
            nameScope.RegisterName("lbUserid", lbUserid);
            nameScope.RegisterName("imgHeadFrame", imgHeadFrame);
            nameScope.RegisterName("lbFocus", lbFocus);
            nameScope.RegisterName("lbFans", lbFans);
            nameScope.RegisterName("lbVisitor", lbVisitor);
            nameScope.RegisterName("lbVisited", lbVisited);
            nameScope.RegisterName("latoutCS", latoutCS);
            nameScope.RegisterName("latoutCSDetails", latoutCSDetails);
        }
    }
}
