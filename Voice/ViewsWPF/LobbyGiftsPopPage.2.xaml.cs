using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Voice.ViewModels;
using Voice.Models;
using Voice.Views.DirectMessage;
using Voice.Views.Settings;
using Xamarin.Forms.Xaml;
using Voice.Views;
using Voice.Controls;
using Voice.Service;
using Voice.Common.Extensions;
using Voice.Common.Models;
using Xamarin.Forms;
using Acr.UserDialogs;
using DLToolkit.Forms.Controls;
using Voice.Services.SignalR;
using Microsoft.AspNetCore.SignalR.Client;
using Voice.SignalR;
using Plugin.Settings;
using Newtonsoft.Json;
using System.Timers;
using Plugins.Toast;
using Voice.Controls.Touch;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// 礼物弹出框
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyGiftsPopPage : ContentPage
    {
        VisualState Selected;
        AbsoluteLayout giftspop;
        StackLayout GiftAll;
        AbsoluteLayout layoutopacity;
        FlexLayout QueueList;
        StackLayout mygifts;
        StackLayout lottery;
        ScrollView mygiftsDel;
        FlexLayout list;
        ScrollView lotteryDel;
        FlexLayout Lotterylist;
        Button btnCharge;

        public LobbyGiftsPopPage()
        {
            InitializeComponent();
            BindingContext = viewmodel = new LobbyViewModel();
        }

        /// <summary>
        /// 页面布局
        /// </summary>
        void InitializeComponent()
        {
            var resources = new ResourceDictionary();

            var entryStyle = new Style(typeof(Entry));
            entryStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = Color.FromHex("#9cdaf1") });
            entryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = Color.FromHex("#7dbbe6") });
            resources.Add("EntryStyle", entryStyle);

            var normal = new VisualState { Name = "Normal" };
            Selected = new VisualState { Name = "Selected" };
            Selected.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#26184a") });
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(normal);
            commonStates.States.Add(Selected);
            var absoluteLayoutStyle = new Style(typeof(AbsoluteLayout));
            absoluteLayoutStyle.Setters.Add(new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = new VisualStateGroupList { commonStates } });
            resources.Add(absoluteLayoutStyle);

            var giftsListTemplate = new DataTemplate(LoadGiftsListTemplate);
            resources.Add("gifsList", giftsListTemplate);
            resources.Add("giftsTemplateSelector", new GiftsTemplateSelector { GiftTemplate = giftsListTemplate });

            BackgroundColor = Color.Pink;
            SetBinding(IsBusyProperty, new Binding("IsBusy"));
            Resources = resources;

            giftspop = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };

            var container = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                WidthRequest = 460,
                HeightRequest = 540,
                BackgroundColor = Color.FromHex("#00945666")
            };
            AbsoluteLayout.SetLayoutFlags(container, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(container, new Rectangle(524, 88, 460, 540));

            GiftAll = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            var frame = new Frame
            {
                HasShadow = true,
                IsClippedToBounds = true,
                Padding = 0,
                WidthRequest = 460,
                BackgroundColor = Color.FromHex("#E5141418"),
                CornerRadius = 8,
                VerticalOptions = LayoutOptions.Start
            };

            var body = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 440,
                Padding = 10,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            #region 麦上用户
            var usersGrid = new Grid();
            usersGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 56 });
            usersGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            usersGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            layoutopacity = new AbsoluteLayout
            {
                HeightRequest = 56,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Opacity = 0.4,
                Margin = new Thickness(0, 0, 10, 0),
                BackgroundColor = Color.Transparent
            };
            Grid.SetRow(layoutopacity, 0);
            Grid.SetColumn(layoutopacity, 0);
            var selectAllTap = new TapGestureRecognizer();
            selectAllTap.Tapped += SelectUsersALL;
            selectAllTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("IsSelectAll"));
            layoutopacity.GestureRecognizers.Add(selectAllTap);

            var allMicImage = new FFImageLoading.Forms.CachedImage
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 40,
                WidthRequest = 40,
                DownsampleToViewSize = true,
                Source = ImageSource.FromFile("Assets/Lobby_allMC.png")
            };
            AbsoluteLayout.SetLayoutBounds(allMicImage, new Rectangle(0.5, 0.5, 40, 40));
            AbsoluteLayout.SetLayoutFlags(allMicImage, AbsoluteLayoutFlags.PositionProportional);
            var notSelectAllTrigger = new DataTrigger(typeof(FFImageLoading.Forms.CachedImage))
            {
                Binding = new Binding("IsSelectAll"),
                Value = "false"
            };
            notSelectAllTrigger.Setters.Add(new Setter { Property = FFImageLoading.Forms.CachedImage.SourceProperty, Value = ImageSource.FromFile("Assets/Lobby_allMCnull.png") });
            allMicImage.Triggers.Add(notSelectAllTrigger);
            var selectAllTrigger = new DataTrigger(typeof(FFImageLoading.Forms.CachedImage))
            {
                Binding = new Binding("IsSelectAll"),
                Value = "true"
            };
            selectAllTrigger.Setters.Add(new Setter { Property = FFImageLoading.Forms.CachedImage.SourceProperty, Value = ImageSource.FromFile("Assets/Lobby_allMC.png") });
            allMicImage.Triggers.Add(selectAllTrigger);
            layoutopacity.Children.Add(allMicImage);

            var allMicBadge = new Frame
            {
                HasShadow = false,
                IsVisible = true,
                WidthRequest = 34,
                HeightRequest = 20,
                CornerRadius = 10,
                BackgroundColor = Color.FromHex("#F7383F"),
                Padding = 0,
                VerticalOptions = LayoutOptions.Center,
                IsClippedToBounds = true,
                Content = new Label
                {
                    Text = "全麦",
                    IsVisible = true,
                    TextColor = Color.White,
                    FontSize = 11,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                }
            };
            AbsoluteLayout.SetLayoutBounds(allMicBadge, new Rectangle(0.5, 1, 34, 20));
            AbsoluteLayout.SetLayoutFlags(allMicBadge, AbsoluteLayoutFlags.PositionProportional);
            layoutopacity.Children.Add(allMicBadge);
            usersGrid.Children.Add(layoutopacity);

            QueueList = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.Wrap
            };
            Grid.SetRow(QueueList, 0);
            Grid.SetColumn(QueueList, 1);
            FlexLayout.SetBasis(QueueList, new FlexBasis(1, true));
            QueueList.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Gift_Users", BindingMode.TwoWay));
            BindableLayout.SetItemTemplate(QueueList, new DataTemplate(LoadQueueUserTemplate));
            usersGrid.Children.Add(QueueList);
            body.Children.Add(usersGrid);
            #endregion

            #region 礼物 宝箱 切换
            var tabs = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 0)
            };

            mygifts = new StackLayout
            {
                Margin = new Thickness(6, 6, 0, 0),
                Padding = new Thickness(0, 0, 10, 10),
                Spacing = 0,
                WidthRequest = 40
            };
            var giftsTap = new TapGestureRecognizer();
            giftsTap.Tapped += Gifts_Tapped;
            giftsTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            mygifts.GestureRecognizers.Add(giftsTap);
            mygifts.Children.Add(new Label
            {
                Text = "礼物",
                TextColor = Color.White,
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            });
            mygifts.Children.Add(new BoxView
            {
                HeightRequest = 4,
                CornerRadius = 2,
                WidthRequest = 16,
                Margin = new Thickness(0, 6, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.FromHex("#686EF1")
            });
            tabs.Children.Add(mygifts);

            lottery = new StackLayout
            {
                Margin = new Thickness(6, 6, 0, 0),
                Padding = new Thickness(0, 0, 10, 10),
                Spacing = 0,
                WidthRequest = 40
            };
            var lotteryTap = new TapGestureRecognizer();
            lotteryTap.Tapped += Lottery_Tapped;
            lotteryTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            lottery.GestureRecognizers.Add(lotteryTap);
            lottery.Children.Add(new Label
            {
                Text = "宝箱",
                TextColor = Color.FromHex("#66FFFFFF"),
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            });
            lottery.Children.Add(new BoxView
            {
                HeightRequest = 4,
                IsVisible = false,
                CornerRadius = 2,
                WidthRequest = 16,
                Margin = new Thickness(0, 6, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.FromHex("#686EF1")
            });
            tabs.Children.Add(lottery);
            body.Children.Add(tabs);
            #endregion

            #region 礼物列表 宝箱列表
            var giftsArea = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Color.Transparent,
                Spacing = 0,
                Margin = new Thickness(0, 0, 0, 10)
            };

            mygiftsDel = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HeightRequest = 150,
                WidthRequest = 440
            };
            mygiftsDel.Scrolled += mygiftsDel_Scrolled;
            list = new FlexLayout
            {
                Margin = new Thickness(0, 10, 0, 0),
                Wrap = FlexWrap.Wrap,
                Direction = FlexDirection.Row,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 440
            };
            list.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Gifts_Group_WPF", BindingMode.TwoWay));
            BindableLayout.SetItemTemplate(list, new DataTemplate(LoadGiftsGroupTemplate));
            mygiftsDel.Content = list;
            giftsArea.Children.Add(mygiftsDel);

            lotteryDel = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                IsVisible = false,
                HeightRequest = 150,
                WidthRequest = 440
            };
            Lotterylist = new FlexLayout
            {
                Margin = new Thickness(0, 10, 0, 0),
                Wrap = FlexWrap.Wrap,
                Direction = FlexDirection.Row,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 440
            };
            Lotterylist.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("GiftsLottery", BindingMode.TwoWay));
            BindableLayout.SetItemTemplate(Lotterylist, new DataTemplate(LoadLotteryTemplate));
            lotteryDel.Content = Lotterylist;
            giftsArea.Children.Add(lotteryDel);
            body.Children.Add(giftsArea);
            #endregion

            #region 余额 充值
            var balanceRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 20
            };
            var balanceTap = new TapGestureRecognizer();
            balanceTap.Tapped += TapGestureRecognizer_Tapped_1;
            balanceRow.GestureRecognizers.Add(balanceTap);

            var balance = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 20
            };
            balance.Children.Add(new Image
            {
                Source = ImageSource.FromFile("Assets/jbIcon.png"),
                Aspect = Aspect.AspectFit,
                WidthRequest = 16,
                HeightRequest = 16,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            });
            balance.Children.Add(new Label
            {
                Text = "排币:",
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12,
                TextColor = Color.FromHex("#FF5700"),
                Margin = new Thickness(0, 0, 8, 0),
                VerticalTextAlignment = TextAlignment.Center
            });
            var balanceLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12,
                TextColor = Color.FromHex("#FF5700"),
                VerticalTextAlignment = TextAlignment.Center
            };
            balanceLabel.SetBinding(Label.TextProperty, new Binding("UserData.balance"));
            balance.Children.Add(balanceLabel);
            balanceRow.Children.Add(balance);

            btnCharge = new Button
            {
                Text = "充值",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontSize = 12,
                Padding = 0,
                BackgroundColor = Color.FromHex("#00AEFF"),
                TextColor = Color.White,
                HeightRequest = 20,
                WidthRequest = 50,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 6
            };
            btnCharge.Clicked += BtnCharge_Clicked;
            balanceRow.Children.Add(btnCharge);
            body.Children.Add(balanceRow);
            #endregion

            frame.Content = body;
            GiftAll.Children.Add(frame);
            container.Children.Add(GiftAll);
            giftspop.Children.Add(container);
            Content = giftspop;
        }

        /// <summary>
        /// 页面显示
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            #region 页面余额显示
            viewmodel.InitUserBalance();
            #endregion

            viewmodel.hhui();
        }
        #region 打赏相关
        /// <summary>
        /// 随机礼物
        /// </summary>
        void Gifts_Tapped(object sender, EventArgs e)
        {
            recreat();
            mygiftsDel.IsVisible = true;
            lotteryDel.IsVisible = false;

            var selected = Gifts.SelectedIndex;

            var Dats = gifsList.Where((arg) => arg.Num <= Others.RandomNumber(0, 100000) && arg.Num >= selected).ToArray();

            if (Dats != null && Dats.Length > 0)
            {
                Xamarin.Essentials.Vibration.Vibrate(TimeSpan.FromMilliseconds(100));
                viewmodel.copygifs = Dats[0];
                viewmodel.copygifs.IsSelect = true;
                Gifts.SelectedIndex = viewmodel.copygifs.Num;
                mygifts.Children[1].IsVisible = true;
            }
        }
        /// <summary>
        /// 选择全麦
        /// </summary>
        void SelectUsersALL(object sender, EventArgs e)
        {
            // The parameter is the IsSelectAll flag: every user on the mic, and the flag, take its opposite.
            if ((e as TappedEventArgs).Parameter is bool isSelectAll)
            {
                foreach (var child in QueueList.Children)
                {
                    if (child.BindingContext is Users users)
                    {
                        users.IsSelect = !isSelectAll;
                    }
                }
                viewmodel.IsSelectAll = !isSelectAll;
            }
        }
        /// <summary>
        /// 充值
        /// </summary>
        void BtnCharge_Clicked(object sender, EventArgs e)
        {
#if DEBUG
            var token = Voice.Pages.AuthenticationPage.token;
#else
            var token = JsonConvert.DeserializeObject<string>(CrossSettings.Current.GetValueOrDefault("token", null));
             #endif

            Browser.OpenAsync($"{getway.WebHost}money/add/{token}");
        }
        /// <summary>
        /// 选择宝箱礼物金额
        /// </summary>
        void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            var taped = sender.GetType();

            if (taped.Name == "Label")
            {
                var types = sender as Label;
                if (types.Text == "任意")
                {
                    viewmodel.Queue.LotteryModel = viewmodel.Queue.LotteryList.FirstOrDefault(arg => arg.Name == "任意");

                    giftspop.Children.Remove(layoutopacity);
                }
                else if (types.Text == "全部")
                {
                    viewmodel.Queue.LotteryModel = viewmodel.Queue.LotteryList.FirstOrDefault(arg => arg.Name == "全部");
                    giftspop.Children.Remove(layoutopacity);
                }
                else
                {
                    if (!giftspop.Children.Contains(layoutopacity))
                        giftspop.Children.Insert(1, layoutopacity);
                }
            }
            else
            {
                var types = sender as StackLayout;

                var boxview = types.Children[0] as BoxView;
                var label = types.Children[1] as Label;

                if (label.Text == "任意")
                {
                    if (viewmodel.Queue.IsOperatorLottery == false)
                    {
                        boxview.IsVisible = true;
                        viewmodel.Queue.IsOperatorLottery = true;
                        viewmodel.Queue.LotteryModel = viewmodel.Queue.LotteryList.FirstOrDefault(arg => arg.Name == "任意");

                        giftspop.Children.Remove(layoutopacity);
                    }
                    else
                    {
                        boxview.IsVisible = false;
                        viewmodel.Queue.IsOperatorLottery = false;
                    }
                }
                else if (label.Text == "全部")
                {
                    if (viewmodel.Queue.IsOperatorLottery == false)
                    {
                        boxview.IsVisible = true;
                        viewmodel.Queue.IsOperatorLottery = true;
                        viewmodel.Queue.LotteryModel = viewmodel.Queue.LotteryList.FirstOrDefault(arg => arg.Name == "全部");
                        giftspop.Children.Remove(layoutopacity);
                    }
                    else
                    {
                        boxview.IsVisible = false;
                        viewmodel.Queue.IsOperatorLottery = false;
                    }
                }
                else
                {
                    if (viewmodel.Queue.IsOperatorLottery == false)
                    {
                        boxview.IsVisible = true;
                        viewmodel.Queue.IsOperatorLottery = true;
                        if (!giftspop.Children.Contains(layoutopacity))
                            giftspop.Children.Insert(1, layoutopacity);
                    }
                    else
                    {
                        boxview.IsVisible = false;
                        viewmodel.Queue.IsOperatorLottery = false;

                        giftspop.Children.Remove(layoutopacity);
                    }
                }
            }
        }
        #endregion

        #region 宝箱礼物 礼物区分
        void mygiftsDel_Scrolled(object sender, ScrolledEventArgs e)
        {
            if (sender is ScrollView scrollview)
            {
                if (e.ScrollY + scrollview.Bounds.Height >= (mygiftsDel.Content as FlexLayout).Height)
                {
                    View lastView = (mygiftsDel.Content as FlexLayout).Children[(mygiftsDel.Content as FlexLayout).Children.Count - 1];

                    if (lastView.TranslationY <= e.ScrollY + scrollview.Bounds.Height)
                    {
                        for (int i = 0; i < mygiftsDel.Height / 100; i++)
                        {
                            View footView = (mygiftsDel.Content as FlexLayout).Children[((mygiftsDel.Content as FlexLayout).Children.Count - i) - 1];
                            if (footView.TranslationY <= e.ScrollY + scrollview.Bounds.Height + 1)
                            {
                                if (footView is StackLayout stackLayout)
                                {
                                    uint count = (uint)stackLayout.Children.Count(arg => arg.Opacity == 0) * 100;
                                    (mygiftsDel.Content as FlexLayout).Children.Add(new BoxView { Opacity = 0, HeightRequest = count, WidthRequest = 20 });
                                    viewmodel.Queue.PageSize += 20;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        List<GiftsModel> gifsList = new List<GiftsModel>();
        LobbyViewModel viewmodel = null;

        /// <summary>
        /// 重置颜色
        /// </summary>
        void recreat()
        {
            foreach (var child in list.Children)
            {
                if (child is StackLayout stacklayout)
                {
                    if (stacklayout.Children[0] is BoxView boxview)
                    {
                        boxview.IsVisible = false;
                    }
                }
            }
            foreach (var child in QueueList.Children)
            {
                if (child is StackLayout stacklayout)
                {
                    if (stacklayout.Children[0] is BoxView boxview)
                    {
                        boxview.IsVisible = false;
                    }
                }
            }
        }
        /// <summary>
        /// 礼物区分
        /// </summary>
        void isSelectGifts(Users users)
        {
            recreat();

            if (Gifts.SelectedIndex == 0)
            {
                if (list.Children.FirstOrDefault(arg => arg.StyleId == users.Index.ToString()) is StackLayout StackL)
                {
                    var bv = StackL.Children.FirstOrDefault(arg => arg is BoxView) as BoxView;
                    bv.IsVisible = true;
                }
                if (lottery.Children.FirstOrDefault(arg => arg.StyleId == users.Index.ToString()) is StackLayout StackView)
                {
                    var bv = StackView.Children.FirstOrDefault(arg => arg is BoxView) as BoxView;
                    bv.IsVisible = true;
                }

                Xamarin.Essentials.Vibration.Vibrate(TimeSpan.FromMilliseconds(100));
                viewmodel.copyUser = users;
                mygifts.Children[2].IsVisible = true;
                return;
            }


            var item = QueueList.Children.FirstOrDefault(arg => arg.StyleId == users.Index.ToString());

            if (item is StackLayout stackLayout)
            {
                if (stackLayout.Children[0] is BoxView boxview)
                {
                    boxview.IsVisible = true;
                }
            }
        }
        /// <summary>
        ///选择单人 "全部" 或者选择发送人
        /// </summary>
        void Lottery_Tapped(object sender, EventArgs e)
        {
            var taped = sender.GetType();
            if (taped.Name == "Label")
            {
                var types = sender as Label;
                if (types.Text == "全部")
                {
                    recreat();

                    if (Gifts.SelectedIndex < 0)
                    {
                        CrossToastPopUp.Current.ShowToastMessage("请先选择礼物后才能赠送哦..");
                        return;
                    }
                    if (Gifts.SelectedIndex == 0)
                    {
                        Xamarin.Essentials.Vibration.Vibrate(TimeSpan.FromMilliseconds(100));
                        viewmodel.copyUser = new Users { UserId = -1, Logo = "Assets/Lobby_allMC.png" };
                        mygifts.Children[2].IsVisible = true;
                        return;
                    }
                    viewmodel.Queue.QueueSelect = true;
                    foreach (var child in QueueList.Children)
                    {
                        if (child is StackLayout stacklayout)
                        {
                            if (stacklayout.Children[0] is BoxView boxview)
                            {
                                boxview.IsVisible = true;
                            }
                        }
                    }
                }
            }
            else
            {
                var types = sender as StackLayout;

                types.Children[0].IsVisible = true;
                viewmodel.Queue.QueueSelect = false;
                if (types == lottery)
                {
                    lotteryDel.IsVisible = true;
                    mygiftsDel.IsVisible = false;
                }
            }
        }
        #endregion

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            lottery.Children[1].IsVisible = false;
            mygifts.Children[2].IsVisible = false;
        }
    }
}
