/*
 * Shows a list of orders for the signed-in user and the per-order actions on them. The constructor
 * fetches page 1 of the orders endpoint for the given status code with a bearer token, retries
 * once after a token refresh, maps each result into a Testone item and binds the collection to
 * chatList. Tap handlers for "done" and "ready" read the order id from the gesture parameter and
 * post it through SystemNotification. CreateOrderCell builds a row entirely in code, and
 * DataTriggers on status_name set each row's status text, its colour and which action buttons are
 * visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using Plugins.Toast;
using Plugins.Toast.Abstractions;
using Acr.UserDialogs;
using Voice.WebAPI;
using Voice.Class;
using Voice.ViewModels;
using Xamarin.Essentials;
using System.Runtime.CompilerServices;
using Voice.Page;
using Voice.Common;
using System.Collections.ObjectModel;
using static Voice.WebAPI.MyToken;
using Rg.Plugins.Popup.Extensions;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// 我接的悬赏令
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterAcceptPage : ContentPage
    { /// <summary>
      /// 上一页参数
      /// </summary>
        public string status_code, status_name;

        /// <summary>
        /// Backing collection for chatList; items added to it after binding appear in the list
        /// because it is observable.
        /// </summary>
        public ObservableCollection<Testone> items_store { get; set; }
        public Dictionary<string, string> dic = new Dictionary<string, string> { };
        /// <summary>
        /// status_code becomes the status query parameter of the request; status_name is only
        /// stored on the instance here.
        /// </summary>
        public OrderCenterAcceptPage(string status_code = "", string status_name = "")
        {
            this.status_code = status_code;
            this.status_name = status_name;

            // The property has no initializer, so on construction it is always null and this
            // creates it before the fetch fills it.
            if (items_store == null)
            {
                items_store = new ObservableCollection<Testone>();
            }

            // Must run before chatList is touched at the end of the constructor, because chatList
            // is created by the XAML loaded here.
            InitializeComponent();
            Title = i18n.MyOrderCenters;
            Dictionary<string, string> dic_header = new Dictionary<string, string> { };
            // The header value is built from the token string as it is now, so a later token
            // change does not affect this dictionary.
            dic_header.Add("Authorization", "Bearer " + App.UserToken.access_token);
            // Always requests page 1, filtered by status_code; an empty status_code still sends
            // "&status=" with no value.
            string repos = HttpService.Get(IPConfig.QueryApiUrl + "/api/task/wishOrders?page=" + 1 + "&status=" + status_code, dic_header, 30000);
            // An expired login is recognised only by searching the raw response text for either
            // marker, not by an HTTP status code.
            if (repos.Contains("刷新身份认证") || repos.Contains("unauthenticated"))
            {
                // The refresh call gets the refresh URL and the failed response, and success is
                // judged only by its result printing as "OK".
                var ologin = WebAPI.RefreshToken.RefreshTokenAction(IPConfig.LoginUrl + "/api/auth/refresh", repos);
                if (ologin.ToString() != "OK")
                {
                    // Returning here leaves chatList without an ItemsSource, so the page shows no
                    // rows.
                    UserDialogs.Instance.Toast(i18n.Loginhint);
                    return;
                }
                else
                {
                    // A new header is built so the retry reads App.UserToken.access_token again
                    // instead of reusing the string captured before the refresh.
                    dic_header = new Dictionary<string, string> { };
                    dic_header.Add("Authorization", "Bearer " + App.UserToken.access_token);

                    repos = HttpService.Get(IPConfig.QueryApiUrl + "/api/task/wishOrders?page=" + 1 + "&status=" + status_code, dic_header, 30000);
                    // Only one retry is made; a second authentication failure shows the login hint
                    // and returns before the list is bound.
                    if (repos.Contains("刷新身份认证") || repos.Contains("unauthenticated"))
                    {
                        UserDialogs.Instance.Toast(i18n.Loginhint);
                        return;
                    }
                }
            }
            // Any response that passes the token check but fails checkSuccess is shown to the user
            // verbatim in an error toast.
            var issuccess = JsonDataHelper.checkSuccess(repos);
            if (!issuccess)
            {
                CrossToastPopUp.Current.ShowToastError(repos, ToastLength.Short);
                return;
            }
            var res = JsonDataHelper.getApiData<ResultData<List<SpecialOrdersList>>>(repos);
            // With zero results nothing is added, but the empty collection is still bound below.
            if (res.results.Count > 0)
            {
                for (int i = 0; i < res.results.Count; i++)
                {
                    // A zero pay_amount is shown as 30, e.g. pay_amount 0 gives 30 and 12 stays
                    // 12; nick_name fills two constructor slots and order_id and order_id_show
                    // fill two more.
                    items_store.Add(new Testone(res.results[i].avatar, res.results[i].nick_name, res.results[i].nick_name, (res.results[i].pay_amount == 0 ? 30 : res.results[i].pay_amount), res.results[i].category_ids, res.results[i].pay_time, res.results[i].status_code, 0, res.results[i].status_name, res.results[i].order_id, res.results[i].order_id_show));
                }
            }
            // ItemsSource is set only after every item has been added, and only on the success
            // path.
            chatList.ItemsSource = items_store;


        }


        #region 全局变量
        /// <summary>
        /// 上一页面
        /// </summary>
        public bool havePage;
        /// <summary>
        /// Static, so every instance of this page shares and keeps one page counter for the life of
        /// the process.
        /// </summary>
        static int ScrollPageNo = 1;  //页码从1开始
        public Boolean isstart = true;
        public int dqjyzt; //当前鉴阅状态
        public string Id; //主题ID 
        public String access_token = "";
        public Ctr_Dictionary dictionary;
        public string Token = "0";
        public string IdType; //结果分享过来 用于区分 工匠or一般用户
        public int latitude_;
        public int longitude_;
        #endregion
        /// <summary>
        /// 结单完成
        /// </summary>
        public void BtnComplete_Clicked(object sender, EventArgs e)
        {
            // Action key sent to SystemNotification to mark the order as finished.
            string info = "Donetask";
            var btn = e as TappedEventArgs;
            // The parameter is the row's order_id through the binding made in CreateActionFrame;
            // if e is not a TappedEventArgs, Convert.ToString of null yields an empty string,
            // which is still posted.
            string order_id = Convert.ToString(btn?.Parameter);
            SystemNotification(order_id, info);
        }
        /// <summary>
        /// 系统消息
        /// </summary>
        public void SystemNotification(string order_id, string info)
        {
            Dictionary<string, string> dic_header = new Dictionary<string, string> { };
            var dic_content = new Dictionary<string, string> { };
            dic_content.Add("order_id", order_id);
            dic_content.Add("info", info);
            // Without a user token the request is still sent, only without the Authorization
            // header or the extra body entry.
            if (App.UserToken != null)
            {
                if (App.UserToken.access_token != null)
                {
                    dic_header.Add("Authorization", "Bearer " + App.UserToken.access_token);
                    // The body also gets an "Authorization" entry holding IPConfig.ApiUrl, sent
                    // next to order_id and info.
                    dic_content.Add("Authorization", IPConfig.ApiUrl);
                }
            }
            // Posted to LoginUrl rather than QueryApiUrl, the host the list is read from.
            string strWS = HttpService.Post(IPConfig.LoginUrl + "/api/task/SystemNotification", dic_content, dic_header, 30000);
            // Only stores the result; nothing in this method shows a toast.
            App.strToast = JsonDataHelper.IsSuccess(strWS);
        }

        /// <summary>
        /// 积极接单
        /// </summary>
        public void BtnConfirm_Clicked(object sender, EventArgs e)
        {
            // Action key sent to SystemNotification to mark the order as accepted.
            string info = "Readytask";
            var btn = e as TappedEventArgs;
            string order_id = Convert.ToString(btn?.Parameter);
            SystemNotification(order_id, info);
        }


        /// <summary>
        /// 会话单击跳转
        /// </summary>
        public void Avatar_Tapped(object sender, EventArgs e)
        {
            // The parameter comes from the to_user_id binding on the avatar tap in
            // CreateOrderCell.
            var img = e as TappedEventArgs;
            string to_user_id = Convert.ToString(img?.Parameter);
        }

        /// <summary>
        /// 订单列表单元格
        /// </summary>
        private ViewCell CreateOrderCell()
        {
            // Shared palette for the row; blue is also the border and text colour of every action
            // button.
            Color darkText = Color.FromHex("#141418");
            Color grayText = Color.FromHex("#97979F");
            Color borderColor = Color.FromHex("#E7EAF0");
            Color blue = Color.FromHex("#2C9EFF");

            // 商品图标与对方头像
            var productImage = new CachedImage { HeightRequest = 60, WidthRequest = 60, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, Aspect = Aspect.AspectFill };
            // FFImageLoading's CachedImage is used for the product icon, while the avatar below
            // uses a plain Image.
            productImage.SetBinding(CachedImage.SourceProperty, "product_icon");
            var productFrame = CreateRoundFrame(productImage);
            // The product circle sits at x=30 and the avatar at x=0, both 60 wide, so they overlap
            // by 30 px inside a 90 px layout (30 + 60 = 90).
            AbsoluteLayout.SetLayoutBounds(productFrame, new Rectangle(30, 0, 60, 60));
            AbsoluteLayout.SetLayoutFlags(productFrame, AbsoluteLayoutFlags.None);

            var avatarImage = new Image { HeightRequest = 60, WidthRequest = 60, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, Aspect = Aspect.AspectFill };
            avatarImage.SetBinding(Image.SourceProperty, "to_user_avatar_url");
            var avatarFrame = CreateRoundFrame(avatarImage);
            // The avatar is added to the layout after the product icon, so it is drawn on top
            // where the two overlap.
            AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0, 0, 60, 60));
            AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.None);
            var avatarTap = new TapGestureRecognizer();
            avatarTap.Tapped += Avatar_Tapped;
            // Passes the row's to_user_id to Avatar_Tapped through the gesture's Parameter.
            avatarTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "to_user_id");
            avatarFrame.GestureRecognizers.Add(avatarTap);

            var imageLayout = new AbsoluteLayout { WidthRequest = 90, HeightRequest = 60, Margin = new Thickness(14, 16, 10, 12) };
            imageLayout.Children.Add(productFrame);
            imageLayout.Children.Add(avatarFrame);

            // 昵称 - 商品名
            var nickNameLabel = new Label { TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
            nickNameLabel.SetBinding(Label.TextProperty, "to_user_nick_name");
            var productNameLabel = new Label { TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
            productNameLabel.SetBinding(Label.TextProperty, "product_name");
            var nameLayout = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
            nameLayout.Children.Add(nickNameLabel);
            // Fixed "-" separator, so a row reads as nickname-product name.
            nameLayout.Children.Add(new Label { Text = "-", TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center });
            nameLayout.Children.Add(productNameLabel);

            // 局数
            var productCountLabel = new Label { Margin = new Thickness(0, 12, 0, 0), TextColor = grayText, FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
            productCountLabel.SetBinding(Label.TextProperty, "product_count");
            var countLayout = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
            countLayout.Children.Add(productCountLabel);
            // Fixed unit suffix after the bound product_count value.
            countLayout.Children.Add(new Label { Text = "局", Margin = new Thickness(0, 12, 0, 0), TextColor = grayText, FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center });

            var infoLayout = new StackLayout { Spacing = 0, WidthRequest = 200, Margin = new Thickness(0, 24, 0, 0) };
            infoLayout.Children.Add(nameLayout);
            infoLayout.Children.Add(countLayout);

            var payTimeLabel = new Label { TextColor = darkText, FontSize = 14, WidthRequest = 130, Margin = new Thickness(0, 24, 0, 0) };
            payTimeLabel.SetBinding(Label.TextProperty, "pay_time");

            // 金额
            var amountLabel = new Label { TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
            // The format appends the coin unit, e.g. amount 30 is shown as "30币".
            amountLabel.SetBinding(Label.TextProperty, "amount", stringFormat: "{0}币");
            var amountLayout = new StackLayout { Spacing = 0, WidthRequest = 80, Margin = new Thickness(0, 24, 0, 0) };
            amountLayout.Children.Add(amountLabel);
            // Struck-through fixed "30币" label that starts hidden, and nothing in this method
            // makes it visible.
            amountLayout.Children.Add(new Label { Text = "30币", IsVisible = false, TextDecorations = TextDecorations.Strikethrough, Margin = new Thickness(0, 12, 0, 0), TextColor = grayText, FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center });

            // 订单状态
            var statusLabel = new Label { Text = TranslateText("PayComplete"), Margin = new Thickness(0, 24, 0, 0), FontSize = 14, TextColor = Color.FromHex("#30DAFF") };
            // Each trigger fires only when status_name equals its key exactly, and then swaps in
            // that key's translated text and colour.
            AddStatusTrigger(statusLabel, "PayNoPay", "#30DAFF");
            AddStatusTrigger(statusLabel, "PayComplete", "#30DAFF");
            AddStatusTrigger(statusLabel, "PayOngoing", "#F9A342");
            AddStatusTrigger(statusLabel, "PayWaitConfirm", "#53CE09");
            AddStatusTrigger(statusLabel, "PayCancle", "#97979F");
            AddStatusTrigger(statusLabel, "PayConfirm", "#2C9EFF");
            AddStatusTrigger(statusLabel, "PayRefunding", "#2C9EFF");
            AddStatusTrigger(statusLabel, "PayRefunded", "#2C9EFF");
            AddStatusTrigger(statusLabel, "PayLock", "#2C9EFF");
            AddStatusTrigger(statusLabel, "PayServiceDone", "#F9A342");
            var statusLayout = new StackLayout { Spacing = 0, WidthRequest = 90 };
            statusLayout.Children.Add(statusLabel);

            // One 88-high row: images, name and count, pay time, amount, then status.
            var orderLayout = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal, HeightRequest = 88 };
            orderLayout.Children.Add(imageLayout);
            orderLayout.Children.Add(infoLayout);
            orderLayout.Children.Add(payTimeLabel);
            orderLayout.Children.Add(amountLayout);
            orderLayout.Children.Add(statusLayout);

            // 时间、订单号与操作按钮
            var bottomTimeLabel = new Label { Margin = new Thickness(10, 0, 10, 0), TextColor = grayText, FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
            // The same pay_time is bound both in the top row and in this bottom bar.
            bottomTimeLabel.SetBinding(Label.TextProperty, "pay_time");
            var orderNoLabel = new Label { Text = "订单号:", Margin = new Thickness(0, 0, 6, 0), TextColor = grayText, FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
            var orderIdLabel = new Label { Margin = new Thickness(0), TextColor = grayText, FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
            orderIdLabel.SetBinding(Label.TextProperty, "order_id_show");

            // Every action frame starts hidden, and only triggers reveal it: PayWaitConfirm shows
            // reject and accept, while PayConfirm or PayOngoing shows complete.
            var rejectFrame = CreateActionFrame("拒绝接单", BtnGodCancel_Clicked, blue);
            AddVisibleTrigger(rejectFrame, "PayWaitConfirm");
            var completeFrame = CreateActionFrame("服务完成", BtnComplete_Clicked, blue);
            AddVisibleTrigger(completeFrame, "PayConfirm");
            AddVisibleTrigger(completeFrame, "PayOngoing");
            // The visible order is reject, complete, accept, right-aligned by EndAndExpand on the
            // containing layout.
            var confirmFrame = CreateActionFrame("立即接单", BtnConfirm_Clicked, blue);
            AddVisibleTrigger(confirmFrame, "PayWaitConfirm");

            var actionLayout = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.EndAndExpand };
            actionLayout.Children.Add(rejectFrame);
            actionLayout.Children.Add(completeFrame);
            actionLayout.Children.Add(confirmFrame);

            var bottomLayout = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal, HeightRequest = 40, VerticalOptions = LayoutOptions.Center, BackgroundColor = Color.White };
            bottomLayout.Children.Add(bottomTimeLabel);
            bottomLayout.Children.Add(orderNoLabel);
            bottomLayout.Children.Add(orderIdLabel);
            bottomLayout.Children.Add(actionLayout);

            // Card contents total 88 + 1 + 40 = 129 px, inside the 130 px card height.
            var contentLayout = new StackLayout { Spacing = 0, WidthRequest = 616, HeightRequest = 130 };
            contentLayout.Children.Add(orderLayout);
            contentLayout.Children.Add(new BoxView { HeightRequest = 1, WidthRequest = 616, BackgroundColor = borderColor });
            contentLayout.Children.Add(bottomLayout);

            // The card clips its children to the 4 px rounded border.
            var orderFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = 0,
                Margin = new Thickness(0, 16, 0, 0),
                HeightRequest = 130,
                CornerRadius = 4,
                BorderColor = borderColor,
                BackgroundColor = Color.White,
                WidthRequest = 616,
                Content = contentLayout
            };

            // 评论框
            var commentEntry = new Entry
            {
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                HeightRequest = 90,
                WidthRequest = 568,
                Placeholder = "请输入文字",
                FontSize = 14,
                TextColor = grayText,
                PlaceholderColor = grayText,
                MaxLength = 30
            };
            // The entry and the counter share one AbsoluteLayout so the counter overlays the
            // entry's lower right.
            AbsoluteLayout.SetLayoutFlags(commentEntry, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(commentEntry, new Rectangle(0, 0, 568, 90));

            var counterLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, HeightRequest = 20 };
            AbsoluteLayout.SetLayoutFlags(counterLayout, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(counterLayout, new Rectangle(526, 58, 80, 20));
            // The counter is three fixed labels reading "0/30" and is not tied to the entry's text
            // here.
            counterLayout.Children.Add(CreateSmallLabel("0", grayText));
            counterLayout.Children.Add(CreateSmallLabel("/", grayText));
            counterLayout.Children.Add(CreateSmallLabel("30", grayText));

            var inputLayout = new AbsoluteLayout { HeightRequest = 90, WidthRequest = 568, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, Margin = new Thickness(24, 24, 24, 0) };
            inputLayout.Children.Add(commentEntry);
            inputLayout.Children.Add(counterLayout);

            var submitLabel = new Label
            {
                Text = "提交",
                FontSize = 12,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            var submitTap = new TapGestureRecognizer();
            submitTap.Tapped += BtnSubmit_Clicked;
            // Submit passes the row's order_id to BtnSubmit_Clicked through the gesture's
            // Parameter.
            submitTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "order_id");
            submitLabel.GestureRecognizers.Add(submitTap);

            var submitFrame = new Frame
            {
                HeightRequest = 30,
                WidthRequest = 80,
                Padding = 0,
                Margin = new Thickness(0, 14, 28, 24),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                CornerRadius = 4,
                BackgroundColor = blue,
                IsClippedToBounds = true,
                HasShadow = false,
                Content = submitLabel
            };

            // The comment panel height matches its frame at 184.
            var commentLayout = new StackLayout { Spacing = 0, HeightRequest = 184 };
            commentLayout.Children.Add(inputLayout);
            commentLayout.Children.Add(submitFrame);

            // Starts hidden; code that shows it finds it by the name registered below.
            var frameComment = new Frame
            {
                StyleId = "frameComment",
                HasShadow = false,
                IsVisible = false,
                IsClippedToBounds = true,
                Padding = 0,
                CornerRadius = 4,
                HeightRequest = 184,
                WidthRequest = 616,
                BackgroundColor = Color.White,
                BorderColor = borderColor,
                Content = commentLayout
            };

            // The row is at least 320 tall so that it can hold both the card and the comment
            // panel.
            var cellLayout = new StackLayout { Spacing = 0, MinimumHeightRequest = 320, BackgroundColor = Color.Transparent, VerticalOptions = LayoutOptions.FillAndExpand };
            cellLayout.Children.Add(orderFrame);
            cellLayout.Children.Add(frameComment);

            var cell = new ViewCell { View = cellLayout };
            // Each call creates a new name scope on the cell, so every row registers its own
            // frameComment and FindByName within a row resolves to that row's panel.
            Xamarin.Forms.Internals.INameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(cell, nameScope);
            nameScope.RegisterName("frameComment", frameComment);
            return cell;
        }

        /// <summary>
        /// A 30 corner radius on a 60x60 frame with clipping makes the content a circle.
        /// </summary>
        private static Frame CreateRoundFrame(View content)
        {
            return new Frame { HasShadow = false, IsClippedToBounds = true, Padding = 0, HeightRequest = 60, WidthRequest = 60, CornerRadius = 30, Content = content };
        }

        private static Label CreateSmallLabel(string text, Color color)
        {
            return new Label { Text = text, TextColor = color, FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
        }

        /// <summary>
        /// Returns a hidden pill-shaped button whose tap calls the given handler with the row's
        /// order_id as the gesture parameter.
        /// </summary>
        private static Frame CreateActionFrame(string text, EventHandler tapped, Color color)
        {
            var label = new Label
            {
                Text = text,
                TextColor = color,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            // IsVisible is false by default, so a button appears only when a visibility trigger
            // for the row's status fires.
            var frame = new Frame
            {
                HasShadow = false,
                IsVisible = false,
                Padding = 0,
                HeightRequest = 24,
                WidthRequest = 80,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 12,
                BorderColor = color,
                Margin = new Thickness(0, 0, 12, 0),
                BackgroundColor = Color.White,
                Content = label
            };
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "order_id");
            frame.GestureRecognizers.Add(tap);
            return frame;
        }

        /// <summary>
        /// All status triggers watch the row's status_name and compare it with the given string for
        /// equality.
        /// </summary>
        private static DataTrigger CreateStatusTrigger(Type targetType, string status)
        {
            return new DataTrigger(targetType)
            {
                Binding = new Binding("status_name", BindingMode.TwoWay),
                Value = status
            };
        }

        private static void AddStatusTrigger(Label label, string status, string color)
        {
            var trigger = CreateStatusTrigger(typeof(Label), status);
            // Text comes from the same translation key used as the trigger value, so the status
            // key doubles as the label's resource key.
            trigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = TranslateText(status) });
            trigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex(color) });
            label.Triggers.Add(trigger);
        }

        /// <summary>
        /// The setter only turns visibility on; when status_name changes away from a matching value
        /// the trigger's setter is undone and the frame falls back to hidden.
        /// </summary>
        private static void AddVisibleTrigger(Frame frame, string status)
        {
            var trigger = CreateStatusTrigger(typeof(Frame), status);
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            frame.Triggers.Add(trigger);
        }

        /// <summary>
        /// Resolves a localisation key through TranslateExtension outside XAML by calling
        /// ProvideValue with no service provider and casting the result to string.
        /// </summary>
        private static string TranslateText(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

    }
}
