/*
 * Builds a page with two card lists and reacts to taps and server results. The constructor starts
 * an unawaited fetch of the user's owned props. That fetch turns each prop into a card with a "穿戴"
 * button in MainUserListView. Meanwhile Init() builds selectable cards from MainPage.svip_confL
 * entries with detype 4 in MainChatListView. Tapping an owned card shows a loading indicator,
 * which stays until a "PayLoding" message arrives, and calls ServerMethod.MyUseProp.
 * Init(MyDressUp) handles a result by updating counters on Tab1.User10000, hiding matching owned
 * cards or showing toasts. Every tap handler does nothing while LoadingG is visible.
 */
using FFImageLoading.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using Voice.Controls;
using Voice.Helpers;
using Voice.Models.Api;
using Voice.Models.Local;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    /// <summary>
    /// 我装饰的界面
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyDressUpPage : ContentPage
    {
        #region 成员变量
        /// <summary>
        /// Only CloseButton_Tapped writes this flag, resetting it to false, and no shown code reads
        /// it.
        /// </summary>
        bool BPOPListShow = false;
        /// <summary>
        /// Count of owned props from the last successful DressUpLoading response. It is public and
        /// only written here.
        /// </summary>
        public int minitms = 0;
        /// <summary>
        /// Half of minitms rounded up, as computed in DressUpLoading.
        /// </summary>
        public int minisMethod = 0;

        /// <summary>
        /// Index in MainChatListView.Children of the product card whose outline button is shown.
        /// ChatPopIconList_Tapped uses it to hide the old outline before showing the new one. It
        /// starts at 0, although no card starts with its outline visible.
        /// </summary>
        public int chatProductIndex = 0;

        /// <summary>
        /// Entries of MainPage.svip_confL with detype 4, in source order. Init() rebuilds this list
        /// when a user is loaded and builds one card per entry.
        /// </summary>
        List<svip_conf> Productid = new List<svip_conf>(); //装饰数据

        /// <summary>
        /// Cards built by Init(), in the same order as Productid, before they are added to
        /// MainChatListView.
        /// </summary>
        List<AbsoluteLayout> AbsoluteLayoutList = new List<AbsoluteLayout>();//会员类型数据

        /// <summary>
        /// Owned-prop cards built by DressUpLoading. Each card's StyleId holds its Propid, so
        /// Init(MyDressUp) and DressUp_Tapped can match a card to a server item id.
        /// </summary>
        List<AbsoluteLayout> AbsoluteLayout1List = new List<AbsoluteLayout>();//购买状态数据
        #endregion
        //显示购买中
        public void PayLoding()
        {
            // Turns on the page's loading state. The tap handlers check LoadingG, so further taps
            // are blocked until the message below arrives.
            Indicator(true);
            // Unsubscribing first keeps repeated calls from stacking handlers, so a single message
            // turns the indicator off only once.
            MessagingCenter.Unsubscribe<object, string>(this, "PayLoding");
            // The subscription stays registered after it fires. The next PayLoding call replaces
            // it rather than adding a second one.
            MessagingCenter.Subscribe<object, string>(this, "PayLoding", (o, text) =>
            {
                Indicator(false);
            });
        }

        #region 构造函数

        /// <summary>
        /// Builds product cards only when PublicMethod.LoadUserinfo returns a user. Whether or not
        /// it does, it then appends whatever AbsoluteLayoutList holds to MainChatListView. Any
        /// exception is logged and leaves the list partly built.
        /// </summary>
        private void Init()
        {
            try
            {
                //根据当前会员状态，设置相应的数据状态
                user_attr_info _userinfo = PublicMethod.LoadUserinfo();
                if (null != _userinfo)
                {
                    // The filter keeps the order of MainPage.svip_confL, so card positions in
                    // MainChatListView follow that order.
                    Productid = MainPage.svip_confL.Where(a => a.detype == 4).ToList();

                    for (int i = 0; i < Productid.Count; i++)
                    {

                        // The card is 148 high with padding 6 on each side, which leaves 148 − 12
                        // = 136 for children. This is why the background and outline use a height
                        // of 136.
                        AbsoluteLayout _ab = new AbsoluteLayout()
                        {
                            WidthRequest = PublicMethod.ScreenWidth * 0.8,
                            HeightRequest = 148,
                            HorizontalOptions = LayoutOptions.Center,
                            Padding = new Thickness(6),
                        };
                        // The Tapped handler reads the card from sender, not from this
                        // CommandParameter.
                        TapGestureRecognizer _tap = new TapGestureRecognizer()
                        {
                            CommandParameter = _ab
                        };
                        _tap.Tapped += ChatPopIconList_Tapped;
                        _ab.GestureRecognizers.Add(_tap);


                        BoxView _bx = new BoxView()
                        {
                            CornerRadius = 16,
                            BackgroundColor = Color.FromRgba(244, 246, 250, 255)
                        };
                        // With XProportional and WidthProportional, x 0.5 centres the box and its
                        // width is 0.9 of the card's inner width. The y 0 and height 136 stay
                        // absolute, so the box fills the inner height.
                        _ab.Children.Add(_bx, new Rectangle(0.5, 0, 0.9, 136), AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);

                        CachedImage _ci = new CachedImage()
                        {
                            Source = Productid[i].UImage,
                            Aspect = Aspect.AspectFit,
                            BackgroundColor = Color.Transparent
                        };
                        // PositionProportional with x 0.5 and y 0.08 places a fixed 100×70 image
                        // centred horizontally near the top of the card.
                        _ab.Children.Add(_ci, new Rectangle(0.5, 0.08, 100, 70), AbsoluteLayoutFlags.PositionProportional);

                        BoxView _bx1 = new BoxView()
                        {
                            HeightRequest = 80,
                            WidthRequest = 100,
                            BackgroundColor = Color.White,
                            CornerRadius = new CornerRadius(0, 0, 15, 15)
                        };
                        // Y 0.99 pins this white strip, with rounded bottom corners, to the bottom
                        // of the card. Its width is 0.89 of the card and its height is 46, which
                        // forms the caption area.
                        _ab.Children.Add(_bx1, new Rectangle(0.5, 0.99, 0.89, 46), AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

                        StackLayout _sl = new StackLayout()
                        {
                            Padding = new Thickness(0, 2, 0, 0),
                            Spacing = 0
                        };

                        _sl.Children.Add(new Label()
                        {
                            Text = Productid[i].Title,
                            FontSize = 14,
                            TextColor = Color.FromRgba(95, 95, 107, 255),
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalTextAlignment = TextAlignment.Center

                        });

                        _sl.Children.Add(new Label()
                        {
                            Text = Productid[i].Explain, //说明
                            FontSize = 10,
                            TextColor = Color.FromRgba(151, 151, 159, 255),
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalTextAlignment = TextAlignment.Center
                        });
                        // This label is added hidden, but it keeps its place as the third child of
                        // the caption stack.
                        _sl.Children.Add(new Label()
                        {
                            Text = Productid[i].Vip,
                            FontSize = 10,
                            TextColor = Color.FromRgba(151, 151, 159, 255),
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalTextAlignment = TextAlignment.Center,
                            IsVisible = false
                        });

                        _ab.Children.Add(_sl, new Rectangle(0.5, 0.98, 0.89, 46), AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

                        // This outline button has to stay the last child added to the card.
                        // ChatPopIconList_Tapped toggles Children.Last() to show which card is
                        // selected.
                        Button _btn = new Button()
                        {
                            Padding = new Thickness(0),
                            IsVisible = false,
                            CornerRadius = 16,
                            BackgroundColor = Color.Transparent,
                            BorderWidth = 1,
                            BorderColor = Color.FromRgba(44, 158, 255, 255)
                        };

                        _ab.Children.Add(_btn, new Rectangle(0.5, 0, 0.9, 136), AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);

                        AbsoluteLayoutList.Add(_ab);
                    }
                }

                // This runs even when no user was loaded, in which case the list is empty and
                // nothing is added.
                foreach (AbsoluteLayout _abitem in AbsoluteLayoutList)
                {
                    MainChatListView.Children.Add(_abitem);
                }
            }
            catch(Exception ex)
            {
                ex.Message.LoggerSA("MyDressUpPage.Init", PostType.APP, LogType.DebugLog);

            }
        }

        /// <summary>
        /// Dispatches a server result on user.Draw. A value of -1 is ignored. A value of 2 handles
        /// a bind result. Any other value ends the loading state and handles a use result. If user
        /// is null, reading user.Draw throws, and the catch at the end logs it.
        /// </summary>
        public void Init(MyDressUp user)
        {
            try
            {
                switch (user.Draw)
                {
                    case -1:
                        return;
                    case 2:
                        #region 操作回调成功
                        // A Code of 0 means success. Any other code only writes a debug log, with
                        // no toast.
                        if (user != null && user.Code == 0)
                        {
                            // The counters are changed on this object and then written back to
                            // Tab1.User10000, so the update goes through that property's setter.
                            user_attr_detail _useradd = Tab1.User10000;

                            // Only ids 24 and 30 change counters: 24 adds 15 to mute_mode_remains
                            // and 30 adds 7 to god_mode_remains. Other ids fall through to the
                            // card hiding below.
                            switch (user.Id)
                            {
                                case 24:
                                    _useradd.mute_mode_remains += 15;
                                    Tab1.User10000 = _useradd;
                                    break;
                                case 30:
                                    _useradd.god_mode_remains += 7;
                                    Tab1.User10000 = _useradd;
                                    break;
                                default:
                                    break;
                            }
                            // Hides every owned card that matches the result, and more than one
                            // card can match.
                            for(int i=0;i< AbsoluteLayout1List.Count;i++)
                            {
                                // A card matches when its StyleId equals Id or Itemid, or when
                                // StyleId + 10 equals Id. For example, StyleId "14" with Id 24
                                // matches because 14 + 10 = 24. A StyleId that is not numeric
                                // makes int.Parse throw, but only when the first two comparisons
                                // fail; the outer catch logs it, and no toast is shown.
                                if((string)AbsoluteLayout1List[i].StyleId == user.Id.ToString() || (string)AbsoluteLayout1List[i].StyleId == user.Itemid.ToString() || (int.Parse(AbsoluteLayout1List[i].StyleId)+10)==user.Id)
                                {
                                    AbsoluteLayout1List[i].IsVisible = false;
                                }
                            }
                            PublicMethod.SuccessToast("绑定成功");
                        }
                        else
                        {
                            PublicMethod.LoggerSA("饰品操作失败", PostType.APP, LogType.DebugLog);
                        }
                        #endregion
                        break;
                    // Indicator(false) ends the loading state here, which lets taps through again.
                    // The bind branch above does not call it.
                    default:
                        Indicator(false);
                        #region 点亮
                        // On Code 0, the result object is handed on to
                        // ServerMethod.OperatingMethod unchanged. Code 4556 shows a "not bound"
                        // error toast. Any other code logs and shows a generic error toast.
                        if (user != null && user.Code == 0)
                        {
                            ServerMethod.OperatingMethod(user);
                        }
                        else if (user.Code == 4556)
                        {
                            PublicMethod.ErrorToast("饰品未绑定");
                        }
                        else
                        {
                            PublicMethod.LoggerSA("背包道具使用失败", PostType.APP, LogType.DebugLog);
                            PublicMethod.ErrorToast();
                        }
                        #endregion
                        break;
                }
            }
            catch(Exception ex)
            {
                ex.Message.LoggerSA("MyDressUpPage.Init2", PostType.APP, LogType.DebugLog);
            }
        }

        /// <summary>
        /// 购买中统一返回初始化
        /// </summary>
        public MyDressUpPage()
        {
            // If any step throws, the rest of construction is skipped and the exception is logged.
            try
            {
                InitializeComponent();
                // Stores this page in _Cloned as a ContentPage.
                _Cloned = this as ContentPage;
                HeadView.CloseButtonTapped += CloseButton_Tapped;
                //我的皮肤请求接口
                _ = DressUpLoading();

                // DressUpLoading runs synchronously only up to its first await. Init() therefore
                // usually builds the product cards before the owned-prop cards arrive, and the two
                // fill different containers.
                Init();
            }
            catch(Exception ex)
            {
                ex.Message.LoggerSA("MyDressUpPage.5", PostType.APP, LogType.DebugLog);
            }
        }
        #endregion

        #region 界面关闭
        /// <summary>
        /// 关闭按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_Tapped(object sender, EventArgs<int> e)
        {
            // While the loading indicator is showing, closing is ignored, so a pending request
            // cannot be left without its page.
            if (LoadingG.IsVisible)
            {
                return;
            }
            BPOPListShow = false;
            try
            {
                // IfInitView receives the page name as a string. Failures are logged and not
                // rethrown.
                IfInitView("MyDressUpPage");
            }
            catch (Exception ex)
            {
                ex.Message.LoggerSA("界面关闭方法取消建议", PostType.APP, LogType.DebugLog);
            }
        }
        #endregion

        #region 加载我的装饰品数据
        /// <summary>
        /// 加载我的装饰品数据
        /// </summary>
        /// <returns></returns>
        private async System.Threading.Tasks.Task DressUpLoading()
        {
            try
            {
                // Only a response with a non-null property list rebuilds AbsoluteLayout1List. A
                // null response leaves the list as it was.
                MyPackProp _myPackProp = await ServerMethod.MyPackProp();
                if (_myPackProp != null && _myPackProp.property != null)
                {
                    // 清空列表
                    AbsoluteLayout1List.Clear();

                    // For example, 5 owned props give minitms = 5 and minisMethod = ceil(5 / 2.0)
                    // = 3. The double division is what allows the rounding up, because integer
                    // division would give 2.
                    minitms = _myPackProp.property.Count;
                    minisMethod = (int)Math.Ceiling(((double)minitms / (double)2));
                    for (int i = 0; i < _myPackProp.property.Count; i++)
                    {
                        MyPackProp1 _property = _myPackProp.property[i];

                        // StyleId holds the Propid string. DressUp_Tapped parses it as an int, and
                        // Init(MyDressUp) compares it with item ids.
                        AbsoluteLayout _ab1 = new AbsoluteLayout()
                        {
                            StyleId = _property.Propid,
                            WidthRequest = PublicMethod.ScreenWidth * 0.8,
                            HeightRequest = 148,
                            HorizontalOptions = LayoutOptions.Center,
                            Padding = new Thickness(6)
                        }; ;

                        TapGestureRecognizer _tap1 = new TapGestureRecognizer()
                        {
                            CommandParameter = _ab1
                        };
                        // Each owned card sends its taps to DressUp_Tapped, which reads the card
                        // back from sender.
                        _tap1.Tapped += DressUp_Tapped;
                        _ab1.GestureRecognizers.Add(_tap1);
                        _ab1.Children.Add(
                            new BoxView()
                            {
                                CornerRadius = 16,
                                BackgroundColor = Color.FromRgba(244, 246, 250, 255)
                            }, new Rectangle(0.5, 0, 0.9, 136), AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);


                        _ab1.Children.Add(
                            new CachedImage()
                            {
                                Source = _property.Covers,
                                Aspect = Aspect.AspectFit,
                                BackgroundColor = Color.Transparent
                            }, new Rectangle(0.5, 0.08, 100, 70), AbsoluteLayoutFlags.PositionProportional);


                        _ab1.Children.Add(
                            new BoxView()
                            {
                                HeightRequest = 80,
                                WidthRequest = 100,
                                BackgroundColor = Color.White,
                                CornerRadius = new CornerRadius(0, 0, 15, 15)

                            }, new Rectangle(0.5, 0.99, 0.89, 46), AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);


                        StackLayout _sllist = new StackLayout()
                        {
                            Orientation = StackOrientation.Vertical,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Spacing = 2
                        };

                        _sllist.Children.Add(
                            new Label()
                            {
                                Text = _property.Title,
                                FontSize = 14,
                                TextColor = Color.FromRgba(95, 95, 107, 255),
                                VerticalTextAlignment = TextAlignment.Center
                            }
                        );

                        _sllist.Children.Add(
                            new Label()
                            {
                                Text = _property.Explain,
                                FontSize = 10,
                                TextColor = Color.FromRgba(151, 151, 159, 255),
                                VerticalTextAlignment = TextAlignment.Center
                            }
                        );


                        _ab1.Children.Add(_sllist, new Rectangle(0.5, 0.98, 0.89, 46), AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
                        // This button covers the full 136-high card area, so it shares the card's
                        // bounds. It is the last child of the card.
                        Button _btn1 = new Button()
                        {
                            Padding = new Thickness(0),
                            ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 10),
                            Text = "穿戴",
                            FontSize = 12,
                            TextColor = Color.White,
                            CornerRadius = 16,
                            BackgroundColor = Color.FromRgba(28, 157, 255, 255),
                            BorderWidth = 1,
                            BorderColor = Color.FromRgba(44, 158, 255, 255)
                        };

                        _ab1.Children.Add(_btn1, new Rectangle(0.5, 0, 0.9, 136), AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);

                        // The cards are collected first and attached to MainUserListView only
                        // after the loop.
                        AbsoluteLayout1List.Add(_ab1);
                    }
                }
                // With no cards, the spinner is hidden and the "暂无饰品" label is shown.
                // UserScrollView keeps its current visibility.
                if (AbsoluteLayout1List.Count == 0)
                {
                    LoadingG.IsVisible = false;
                    LoadingLab.Text = "暂无饰品";
                    LoadingLab.IsVisible = true;
                }
                else
                {
                    // Cards are appended without clearing MainUserListView first, so each call
                    // adds to whatever that container already holds.
                    foreach (AbsoluteLayout _abitem in AbsoluteLayout1List)
                    {
                        MainUserListView.Children.Add(_abitem);
                    }
                    LoadingLab.IsVisible = false;
                    LoadingG.IsVisible = false;
                    UserScrollView.IsVisible = true;
                }
            }
            catch(Exception ex)
            {
                ex.Message.LoggerSA("MyDressUpPage.ValidLoading", PostType.APP, LogType.DebugLog);
            }
        }
        #endregion

        #region 装饰商城会员切换
        /// <summary>
        /// 装饰商城会员切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChatPopIconList_Tapped(object sender, EventArgs e)
        {
            // Product selection is blocked while a request is in progress.
            if (LoadingG.IsVisible)
            {
                return;
            }
            try
            {
                // The tapped child's raw index is compared with the stored selection index.
                if (MainChatListView.Children.IndexOf((View)sender) == chatProductIndex)
                {
                    // Tapping the card that is already selected changes nothing.
                    return;
                }

                // The container holds only product cards, so chatProductIndex is the selected
                // card's index. Its outline button (last child) marks the selection.
                ((AbsoluteLayout)MainChatListView.Children[chatProductIndex]).Children.Last().IsVisible = false;
                // The stored value is the tapped child's index in the container.
                chatProductIndex = MainChatListView.Children.IndexOf((View)sender);
                ((AbsoluteLayout)sender).Children.Last().IsVisible = true;

            }
            catch (Exception ex)
            {
                ex.Message.LoggerSA("MyDressUpPage.ChatPopIconList_Tapped", PostType.APP, LogType.DebugLog);

            }
        }
        #endregion

        #region 穿戴对应点击饰品
        /// <summary>
        /// 穿戴对应点击饰品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DressUp_Tapped(object sender, EventArgs e)
        {
            // Blocks a second use request while one is still waiting for the "PayLoding" message.
            if (LoadingG.IsVisible)
            {
                return;
            }
            try
            {

                // The loading state starts before the request is sent, and only a "PayLoding"
                // message or a later Indicator(false) ends it.
                PayLoding();
                AbsoluteLayout _absoluteLayout = sender as AbsoluteLayout;
                // Throws if StyleId is not an integer. The catch logs it, but by then PayLoding
                // has already shown the indicator.
                int _itemid = int.Parse(_absoluteLayout.StyleId);
                // The call is not awaited, so this handler returns at once. The result is handled
                // outside this method.
                _ = ServerMethod.MyUseProp(_itemid, 5, 2);
            }
            catch (Exception ex)
            {
                ex.Message.LoggerSA("MyDressUpPage.DressUp_Tapped", PostType.APP, LogType.DebugLog);
            }
        }
        #endregion

        #region 装饰商城列表模板
        /// <summary>
        /// 装饰商城列表项模板
        /// </summary>
        /// <returns></returns>
        private DataTemplate ChatProductTemplate()
        {
            // Builds the same card layout as Init() for a data-bound item. The image, title,
            // explanation and hidden VIP text are bound to properties of the item's binding
            // context instead of being set directly.
            return new DataTemplate(() =>
            {
                AbsoluteLayout _ab = new AbsoluteLayout()
                {
                    HeightRequest = 148,
                    HorizontalOptions = LayoutOptions.Center,
                    Padding = new Thickness(6)
                };
                // A relative basis of 0.5 gives each card half of a FlexLayout row's main axis
                // when it is placed in one.
                FlexLayout.SetBasis(_ab, new FlexBasis(0.5f, true));

                TapGestureRecognizer _tap = new TapGestureRecognizer();
                _tap.Tapped += ChatPopIconList_Tapped;
                // Binding "." makes the CommandParameter the item itself. ChatPopIconList_Tapped
                // does not read it and works from sender.
                _tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                _ab.GestureRecognizers.Add(_tap);

                BoxView _bx = new BoxView()
                {
                    CornerRadius = 16,
                    BackgroundColor = Color.FromRgba(244, 246, 250, 255)
                };
                _ab.Children.Add(_bx, new Rectangle(0.5, 0, 0.9, 136), AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);

                CachedImage _ci = new CachedImage()
                {
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent
                };
                _ci.SetBinding(CachedImage.SourceProperty, "UImage");
                _ab.Children.Add(_ci, new Rectangle(0.5, 0.08, 100, 70), AbsoluteLayoutFlags.PositionProportional);

                BoxView _bx1 = new BoxView()
                {
                    HeightRequest = 80,
                    WidthRequest = 100,
                    BackgroundColor = Color.White,
                    CornerRadius = new CornerRadius(0, 0, 15, 15)
                };
                _ab.Children.Add(_bx1, new Rectangle(0.5, 0.99, 0.89, 46), AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

                StackLayout _sl = new StackLayout()
                {
                    Padding = new Thickness(0, 2, 0, 0),
                    Spacing = 0
                };

                Label _title = new Label()
                {
                    FontSize = 14,
                    TextColor = Color.FromRgba(95, 95, 107, 255),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                _title.SetBinding(Label.TextProperty, "Title");
                _sl.Children.Add(_title);

                Label _explain = new Label()
                {
                    FontSize = 10,
                    TextColor = Color.FromRgba(151, 151, 159, 255),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                _explain.SetBinding(Label.TextProperty, "Explain"); //说明
                _sl.Children.Add(_explain);

                Label _vip = new Label()
                {
                    FontSize = 10,
                    TextColor = Color.FromRgba(151, 151, 159, 255),
                    IsVisible = false,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                _vip.SetBinding(Label.TextProperty, "Vip");
                _sl.Children.Add(_vip);

                _ab.Children.Add(_sl, new Rectangle(0.5, 0.98, 0.89, 46), AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

                // The hidden outline button is added last so that Children.Last() in
                // ChatPopIconList_Tapped finds it, just as it does for cards built in Init().
                Button _btn = new Button()
                {
                    Padding = new Thickness(0),
                    IsVisible = false,
                    CornerRadius = 16,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 1,
                    BorderColor = Color.FromRgba(44, 158, 255, 255)
                };
                _ab.Children.Add(_btn, new Rectangle(0.5, 0, 0.9, 136), AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);

                return _ab;
            });
        }
        #endregion
    }
}
