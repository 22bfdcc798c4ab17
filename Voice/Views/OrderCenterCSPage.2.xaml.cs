/*
 * Shows the current user's orders and lets the user comment on or act on each one. The constructor
 * wires two binding contexts, loads commentDb and starts two timers, so the list polls every 30
 * seconds for as long as the shared "OrderCenterCSPage" flag stays true. loadOrders fetches the
 * comment order list and writes it, serialized to JSON text, into the shared string store under
 * "m_OrderList". CreateOrderCell builds each row in code, and every tap target in a row carries
 * that row's order_id through OrderTap. The handlers either put order_id into the shared store and
 * navigate, or post a comment and reload the list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Views;
using FFImageLoading.Forms;
using System.Net.Sockets;
using Voice.Resources;
using Voice.Models;
using Voice.Helpers;

using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterCSPage : ContentPage
    {
        public OrderCenterCSPage()
        {
            InitializeComponent();
            // The page binds to the user info, but Cont binds to the page itself. Bindings inside
            // Cont therefore resolve against the page's own properties, such as isLoading,
            // m_OrderList and isNoData.
            BindingContext = CommonInterface.userInfo;
            this.Cont.BindingContext = this;
            // Comment data is loaded here, before any submit tap can read commentDb.comment.
            commentDb.LoadInfo();
            // This one-second timer only watches IsShow and never reloads anything. On the first
            // tick that finds the flag false, it sets isBack and returns false, which stops the
            // timer for good.
            Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
            {
                if (IsShow == false)
                {
                    CommonInterface.isBack = true;
                    return false;
                }
                return true; // True = Repeat again, False = Stop the timer
            });
            // This timer refreshes the list every 30 seconds and stops under the same IsShow
            // condition as the one-second timer. If the flag is already false, it stops at its
            // first tick, 30 s in, without loading.
            Device.StartTimer(TimeSpan.FromMilliseconds(30000), () =>
            {
                if (IsShow == false)
                {
                    CommonInterface.isBack = true;
                    return false;
                }
                loadOrders();
                return true; // True = Repeat again, False = Stop the timer
            });
            // The first load happens now, rather than 30 seconds later at the first poll tick.
            loadOrders();
            CommonInterface.isBack = true;
        }
        public string isLoading
        {
            get
            {
                return CommonInterface.GetString("isLoading");
            }
        }
        /// <summary>
        /// This holds JSON text, not a list: loadOrders stores the serialized "results" here, and
        /// both accessors go through the shared string store under the key "m_OrderList".
        /// </summary>
        public string m_OrderList
        {
            set
            {
                CommonInterface.SetString("m_OrderList", value);
            }
            get
            {
                return CommonInterface.GetString("m_OrderList");
            }
        }
        /// <summary>
        /// The visibility flag lives in the shared bool store under the key "OrderCenterCSPage",
        /// and both timers read it on every tick to decide whether to keep running.
        /// </summary>
        public bool IsShow
        {
            set
            {
                CommonInterface.SetBool("OrderCenterCSPage", value);
            }
            get
            {
                return CommonInterface.GetBool("OrderCenterCSPage");
            }
        }
        public string isNoData
        {
            get
            {
                return CommonInterface.GetString("isNoData");
            }
        }
        
        public string pushUserMax
        {
            get
            {
                return CommonInterface.GetString("pushUserMax");
            }
        }
        
        public string pushTipName
        {
            get
            {
                return CommonInterface.GetString("pushTipName");
            }
        }
        
        public string pushUserMsg
        {
            get
            {
                return CommonInterface.GetString("pushUserMsg");
            }
        }
        /// <summary>
        /// Starts as an empty list, so it is not null unless something assigns null to it.
        /// </summary>
        public List<TeacherModel> orderList { get; set; }=new List<TeacherModel>();
        /// <summary>
        /// This is async void, so the constructor, the 30-second timer and the submit handler all
        /// start it without awaiting it. A request still running when the next tick fires can
        /// overlap with the next call. Request errors are caught inside the method rather than
        /// passed to the caller.
        /// </summary>
        async void loadOrders()
        {
            // The role is checked before any request is sent. On failure the message is shown and
            // the page pops on the main thread, and nothing is fetched.
            if (CommonInterface.checkIsBossOrTeacher() == false )
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    CommonInterface.popMsg(CommonInterface.userWrong);
                    //获取到失败
                    await Navigation.PopAsync();
                });
                return;
            }
            try
            {
                var newOrders = await CommonInterface.DoRequestAPI("/order/Order/comment_order_list");
                // Only a status that converts to 1 counts as success; any other value takes the
                // failure branch with the server's own message.
                if ((CommonInterface.convertToInt(newOrders["status"]) == 1))
                {
                    // The results are serialized back to a string through JSON. If serialization
                    // throws, JSON returns null and m_OrderList is set to null.
                    m_OrderList = JSON(newOrders["results"]);
                }
                else
                {
                    //失败
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        // The shared waiting flag is cleared before the server message is shown,
                        // so the loading state ends on a failed response.
                        CommonInterface.waiting = false;
                        CommonInterface.popMsg(newOrders["message"].ToString());
                    });
   
                }
            }
            catch (System.Exception ex)
            {
                // The code may resume off the UI thread after the await, so changes to the list
                // view are marshalled to the main thread. On a network error, for example, lv
                // shows the isNoData text as its empty view. waiting is cleared only when lv
                // exists.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    if (lv != null)
                    {
                        lv.EmptyView = isNoData;
                        if (lv.ExtendedType == null || lv.ExtendedType == "Empty")
                        {
                            lv.EmptyView = isNoData;
                        }
                        CommonInterface.waiting = false;
                    }
                    System.Diagnostics.Debug.WriteLine(ex.ToString());
                });
            }
        }
        /// <summary>
        /// Turns any object into JSON text and returns null instead of throwing when serialization
        /// fails.
        /// </summary>
        public string JSON(object json)
        {
            try
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(json);
            }
            catch (System.Exception)
            {
                return null;
            }

        }
        async void BtnBossAppraise_Clicked( object sender, EventArgs e)
        {
            // The tap hands on the CommandParameter of the recognizer built by OrderTap, which is
            // bound to the row's order_id; the sender is the tapped frame, not the recognizer.
            String order_id = ((TappedEventArgs)e).Parameter as String;
            // order_id goes to the appraise route through the shared string store, not as a route
            // argument.
            CommonInterface.SetString("order_id", order_id);
            await CommonInterface.PushRoute("main/appraise", true);
        }
        async void BtnBossDelete_Clicked(object sender, EventArgs e)
        {
            String order_id = ((TappedEventArgs)e).Parameter as String;
        }
       

        /// <summary>
        /// A submit tap comes from a row's comment box: the row's order_id and the comment text are
        /// posted, and on success the list reloads and the page pops.
        /// </summary>
        async void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            String order_id = ((TappedEventArgs)e).Parameter as String;
            // While commentDb.comment reports IsValueCreated, the user gets the same prompt as the
            // entry's placeholder, and no request is sent.
            if (commentDb.comment.IsValueCreated )
            {
                CommonInterface.popMsg("请输入文字");
                return;
            }
            // The request body pairs the tapped row's order_id with the comment text held in
            // commentDb.
            var dictionary = new System.Collections.Generic.Dictionary<string, object>()
            {
                { "order_id", order_id },
                { "comment", commentDb.comment.Value}
            };
            try
            {
                dynamic rtn = await CommonInterface.DoRequestAPI("order/Order/comment_order", dictionary);
                if (CommonInterface.convertToInt(rtn["status"]) == 1)
                {
                    // The reload is started but not awaited, so the success message and the page
                    // pop can run before the new list arrives.
                    loadOrders();
                    CommonInterface.popMsg("提交成功！");
                    await Navigation.PopAsync(true);
                }
                else
                {
                    // Any status other than 1 shows the generic userWrong text, not the server's
                    // message as loadOrders does.
                    CommonInterface.popMsg(CommonInterface.userWrong);
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
                CommonInterface.popMsg(CommonInterface.userWrong);
            }
        }
        /// <summary>
        /// Two row buttons share this handler: the one shown for PayConfirm and the one shown for
        /// PayOngoing. Both store order_id in the shared store first and then open the comment
        /// page.
        /// </summary>
        async void BtnComplete_Clicked(object sender, EventArgs e)
        {
            String order_id = ((TappedEventArgs)e).Parameter as String;
            CommonInterface.SetString("order_id", order_id);
            await Navigation.PushAsync(new OrderCenterCommentCSPage());
        }

        // Row template of the order list: order summary card and comment box.
        internal ViewCell CreateOrderCell()
        {
            // Fixed palette for the row: text colors, the blue accent, the red pay color and the
            // border and divider color.
            var dark = Color.FromHex("#141418");
            var gray = Color.FromHex("#97979F");
            var light = Color.FromHex("#C9C9CE");
            var blue = Color.FromHex("#2C9EFF");
            var red = Color.FromHex("#E2442B");
            var line = Color.FromHex("#E7EAF0");

            // product icon and user avatar
            var productIcon = new CachedImage
            {
                HeightRequest = 60,
                WidthRequest = 60,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill
            };
            productIcon.SetBinding(CachedImage.SourceProperty, "product_icon");
            var productFrame = CircleFrame(productIcon);
            // The product icon sits at x 30, and the avatar at x 0 is added after it. The avatar
            // therefore draws on top, the two circles overlap by 30 px, and the 90-wide layout is
            // exactly 30 + 60.
            AbsoluteLayout.SetLayoutBounds(productFrame, new Rectangle(30, 0, 60, 60));
            AbsoluteLayout.SetLayoutFlags(productFrame, AbsoluteLayoutFlags.None);

            var avatar = new Image
            {
                HeightRequest = 60,
                WidthRequest = 60,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill
            };
            avatar.SetBinding(Image.SourceProperty, "to_user_avatar_url");
            var avatarFrame = CircleFrame(avatar);
            AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0, 0, 60, 60));
            AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.None);

            var icons = new AbsoluteLayout
            {
                WidthRequest = 90,
                HeightRequest = 60,
                Margin = new Thickness(14, 16, 10, 12)
            };
            icons.Children.Add(productFrame);
            // Order of adding sets drawing order in the AbsoluteLayout: the avatar, added last,
            // covers the left part of the product icon.
            icons.Children.Add(avatarFrame);

            // user and product
            var nickName = TextLabel(dark, 14);
            nickName.SetBinding(Label.TextProperty, "to_user_nick_name");
            var separator = TextLabel(dark, 14);
            separator.Text = "-";
            var productName = TextLabel(dark, 14);
            productName.SetBinding(Label.TextProperty, "product_name");
            var nameRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
            nameRow.Children.Add(nickName);
            nameRow.Children.Add(separator);
            nameRow.Children.Add(productName);

            var productCount = TextLabel(gray, 12);
            productCount.SetBinding(Label.TextProperty, "product_count");
            productCount.Margin = new Thickness(0, 12, 0, 0);
            productCount.VerticalTextAlignment = TextAlignment.Center;
            var countUnit = TextLabel(gray, 12);
            // The unit text is fixed and follows the bound product_count in the same horizontal
            // row.
            countUnit.Text = "局";
            countUnit.Margin = new Thickness(0, 12, 0, 0);
            countUnit.VerticalTextAlignment = TextAlignment.Center;
            var countRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
            countRow.Children.Add(productCount);
            countRow.Children.Add(countUnit);

            var infoColumn = new StackLayout { Spacing = 0, WidthRequest = 200, Margin = new Thickness(0, 24, 0, 0) };
            infoColumn.Children.Add(nameRow);
            infoColumn.Children.Add(countRow);

            var payTime = new Label
            {
                TextColor = dark,
                FontSize = 14,
                WidthRequest = 130,
                Margin = new Thickness(0, 24, 0, 0)
            };
            payTime.SetBinding(Label.TextProperty, "pay_time");

            // price
            var amount = TextLabel(dark, 14);
            // The amount is formatted through the binding, so a bound value of 25 shows as "25币".
            amount.SetBinding(Label.TextProperty, new Binding("amount", stringFormat: "{0}币"));
            var listPrice = TextLabel(gray, 12);
            // The struck-through list price is fixed text, not bound to the row, so every row
            // shows the same value.
            listPrice.Text = "30币";
            listPrice.TextDecorations = TextDecorations.Strikethrough;
            listPrice.Margin = new Thickness(0, 12, 0, 0);
            listPrice.VerticalTextAlignment = TextAlignment.Center;
            var priceColumn = new StackLayout { Spacing = 0, WidthRequest = 80, Margin = new Thickness(0, 24, 0, 0) };
            priceColumn.Children.Add(amount);
            priceColumn.Children.Add(listPrice);

            // status
            var statusName = new Label
            {
                Margin = new Thickness(0, 24, 0, 0),
                TextColor = gray,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            statusName.SetBinding(Label.TextProperty, "status_name");
            var statusColumn = new StackLayout { Spacing = 0, WidthRequest = 90 };
            statusColumn.Children.Add(statusName);

            // The card's height budget: an 88-high summary row, plus a 1-high divider, plus a
            // 40-high bottom row, comes to 129, inside the card's 130.
            var summaryRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal, HeightRequest = 88 };
            summaryRow.Children.Add(icons);
            summaryRow.Children.Add(infoColumn);
            summaryRow.Children.Add(payTime);
            summaryRow.Children.Add(priceColumn);
            summaryRow.Children.Add(statusColumn);

            var divider = new BoxView { HeightRequest = 1, WidthRequest = 616, BackgroundColor = line };

            // order number row
            var bottomPayTime = TextLabel(gray, 12);
            bottomPayTime.SetBinding(Label.TextProperty, "pay_time");
            bottomPayTime.Margin = new Thickness(10, 0, 10, 0);
            bottomPayTime.VerticalTextAlignment = TextAlignment.Center;
            var orderNoCaption = TextLabel(gray, 12);
            orderNoCaption.Text = "订单号:";
            orderNoCaption.Margin = new Thickness(0, 0, 6, 0);
            orderNoCaption.VerticalTextAlignment = TextAlignment.Center;
            var orderNo = TextLabel(gray, 12);
            orderNo.SetBinding(Label.TextProperty, "order_id_show");
            orderNo.Margin = new Thickness(0);
            orderNo.VerticalTextAlignment = TextAlignment.Center;

            // action buttons
            var appraiseLabel = ActionLabel("已评价", light);
            // The label shows "已评价" in the light color by default. While status_comment equals
            // "0", the trigger swaps in "待评价" and blue, and withdrawing the trigger restores the
            // defaults.
            var appraiseTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("status_comment", BindingMode.TwoWay), Value = "0" };
            appraiseTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "待评价" });
            appraiseTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = blue });
            appraiseLabel.Triggers.Add(appraiseTrigger);
            var appraiseFrame = ActionFrame(light, false, appraiseLabel);
            appraiseFrame.GestureRecognizers.Add(OrderTap(BtnBossAppraise_Clicked));
            // ActionFrame creates every button hidden. This trigger reveals the appraise button
            // only while status_name is "PayComplete", and the next trigger turns its border blue
            // under the same status_comment condition as the label.
            appraiseFrame.Triggers.Add(ShowWhen(typeof(Frame), "status_name", "PayComplete"));
            var commentBorderTrigger = new DataTrigger(typeof(Frame)) { Binding = new Binding("status_comment", BindingMode.TwoWay), Value = "0" };
            commentBorderTrigger.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = blue });
            appraiseFrame.Triggers.Add(commentBorderTrigger);

            var completeFrame = ActionFrame(light, false, ActionLabel("立即完成", light));
            completeFrame.GestureRecognizers.Add(OrderTap(BtnComplete_Clicked));
            completeFrame.Triggers.Add(ShowWhen(typeof(Frame), "status_name", "PayConfirm"));

            var channelFrame = ActionFrame(blue, false, ActionLabel("进入频道", blue));
            // The channel button shares BtnComplete_Clicked with the complete button. It differs
            // only in color and in the status that reveals it, "PayOngoing".
            channelFrame.GestureRecognizers.Add(OrderTap(BtnComplete_Clicked));
            channelFrame.Triggers.Add(ShowWhen(typeof(Frame), "status_name", "PayOngoing"));

            var payFrame = ActionFrame(red, false, ActionLabel("立即支付", red));
            payFrame.HorizontalOptions = LayoutOptions.EndAndExpand;
            // The pay button is keyed on the raw status field rather than status_name, and it gets
            // no tap recognizer, so tapping it runs nothing here.
            payFrame.Triggers.Add(ShowWhen(typeof(Frame), "status", "0"));

            var cancelFrame = ActionFrame(light, false, ActionLabel("取消订单", light));
            // Each trigger sets IsVisible to true only while its own value matches. With two
            // triggers, the cancel button shows for either "PayNoPay" or "PayWaitConfirm".
            cancelFrame.Triggers.Add(ShowWhen(typeof(Frame), "status_name", "PayNoPay"));
            cancelFrame.Triggers.Add(ShowWhen(typeof(Frame), "status_name", "PayWaitConfirm"));

            var btnBossDelete = new Image
            {
                Source = ImageSource.FromFile("Assets/order_del.png"),
                IsVisible = false,
                HeightRequest = 24,
                WidthRequest = 24,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 12, 0),
                Aspect = Aspect.AspectFill,
                StyleId = "btnBossDelete"
            };
            // The delete icon gets the same order_id-carrying tap as the other row actions.
            btnBossDelete.GestureRecognizers.Add(OrderTap(BtnBossDelete_Clicked));
            // The delete icon is hidden at start, so these triggers show it only for completed
            // or cancelled orders.
            btnBossDelete.Triggers.Add(ShowWhen(typeof(Image), "status_name", "PayComplete"));
            btnBossDelete.Triggers.Add(ShowWhen(typeof(Image), "status_name", "PayCancle"));

            // EndAndExpand pushes the action group to the right end of the bottom row, after the
            // pay time and the order number.
            var actions = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.EndAndExpand };
            actions.Children.Add(appraiseFrame);
            actions.Children.Add(completeFrame);
            actions.Children.Add(channelFrame);
            actions.Children.Add(payFrame);
            actions.Children.Add(cancelFrame);
            actions.Children.Add(btnBossDelete);

            var bottomRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White
            };
            bottomRow.Children.Add(bottomPayTime);
            bottomRow.Children.Add(orderNoCaption);
            bottomRow.Children.Add(orderNo);
            bottomRow.Children.Add(actions);

            var card = new StackLayout { Spacing = 0, WidthRequest = 616, HeightRequest = 130 };
            card.Children.Add(summaryRow);
            card.Children.Add(divider);
            card.Children.Add(bottomRow);

            var orderFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = 0,
                Margin = new Thickness(0, 16, 0, 0),
                HeightRequest = 130,
                CornerRadius = 4,
                BorderColor = line,
                BackgroundColor = Color.White,
                WidthRequest = 616,
                Content = card
            };

            // comment box
            var commentEntry = new Entry
            {
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                HeightRequest = 90,
                WidthRequest = 568,
                Placeholder = "请输入文字",
                FontSize = 14,
                TextColor = gray,
                PlaceholderColor = gray,
                MaxLength = 30
            };
            AbsoluteLayout.SetLayoutFlags(commentEntry, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(commentEntry, new Rectangle(0, 0, 568, 90));

            var counter = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, HeightRequest = 20 };
            AbsoluteLayout.SetLayoutFlags(counter, AbsoluteLayoutFlags.None);
            // The counter sits at (526, 58) inside the 90-high input area, near its lower right.
            // Its three labels are fixed texts reading "0", "/" and "30".
            AbsoluteLayout.SetLayoutBounds(counter, new Rectangle(526, 58, 80, 20));
            counter.Children.Add(CounterLabel("0", gray));
            counter.Children.Add(CounterLabel("/", gray));
            counter.Children.Add(CounterLabel("30", gray));

            var inputArea = new AbsoluteLayout
            {
                HeightRequest = 90,
                WidthRequest = 568,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(24, 24, 24, 0)
            };
            inputArea.Children.Add(commentEntry);
            inputArea.Children.Add(counter);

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
            // The submit label's tap carries the row's order_id to BtnSubmit_Clicked, which reads
            // it from the tap arguments.
            submitLabel.GestureRecognizers.Add(OrderTap(BtnSubmit_Clicked));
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

            var commentStack = new StackLayout { Spacing = 0, HeightRequest = 184 };
            commentStack.Children.Add(inputArea);
            commentStack.Children.Add(submitFrame);

            // The comment box starts hidden, and its StyleId and registered name "frameComment"
            // are the handles for finding it within a row.
            var frameComment = new Frame
            {
                HasShadow = false,
                IsVisible = false,
                IsClippedToBounds = true,
                Padding = 0,
                CornerRadius = 4,
                HeightRequest = 184,
                WidthRequest = 616,
                BackgroundColor = Color.White,
                BorderColor = line,
                Content = commentStack,
                StyleId = "frameComment"
            };

            // The root stacks the 130-high order card over the 184-high comment box, with a
            // minimum height of 320.
            var root = new StackLayout
            {
                Spacing = 0,
                MinimumHeightRequest = 320,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            root.Children.Add(orderFrame);
            root.Children.Add(frameComment);

            var cell = new ViewCell { View = root };
            // Each cell gets its own name scope, so a lookup of "btnBossDelete" or "frameComment"
            // made from inside a row resolves to that row's element, not to another row's.
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(cell, nameScope);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("btnBossDelete", btnBossDelete);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("frameComment", frameComment);
            return cell;
        }

        /// <summary>
        /// A corner radius of 30 on a 60×60 frame, with clipping on, crops the content to a circle.
        /// </summary>
        static Frame CircleFrame(View content)
        {
            return new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = 0,
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30,
                Content = content
            };
        }

        /// <summary>
        /// Shared base label for the row text: color, size and vertical centering. Callers add the
        /// text or binding and any margins.
        /// </summary>
        static Label TextLabel(Color color, double fontSize)
        {
            return new Label
            {
                TextColor = color,
                FontSize = fontSize,
                VerticalOptions = LayoutOptions.Center
            };
        }

        /// <summary>
        /// Small fixed-text label used for the three parts of the character counter.
        /// </summary>
        static Label CounterLabel(string text, Color color)
        {
            return new Label
            {
                Text = text,
                TextColor = color,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }

        /// <summary>
        /// Centered 12-point label used inside the pill-shaped action buttons.
        /// </summary>
        static Label ActionLabel(string text, Color color)
        {
            return new Label
            {
                Text = text,
                TextColor = color,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
        }

        /// <summary>
        /// A corner radius of 12 on a 24-high frame gives a pill shape. Every call in
        /// CreateOrderCell passes visible as false, so the action buttons appear only when a
        /// ShowWhen trigger matches.
        /// </summary>
        static Frame ActionFrame(Color borderColor, bool visible, View content)
        {
            return new Frame
            {
                HasShadow = false,
                IsVisible = visible,
                Padding = 0,
                HeightRequest = 24,
                WidthRequest = 80,
                CornerRadius = 12,
                VerticalOptions = LayoutOptions.Center,
                BorderColor = borderColor,
                Margin = new Thickness(0, 0, 12, 0),
                Content = content
            };
        }

        static DataTrigger ShowWhen(Type targetType, string path, string value)
        {
            // While the bound value equals value, the setter forces IsVisible to true. When the
            // value stops matching, the setter is withdrawn and visibility returns to the
            // element's own setting, which is false for every element it is used on here.
            var trigger = new DataTrigger(targetType) { Binding = new Binding(path, BindingMode.TwoWay), Value = value };
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            return trigger;
        }

        /// <summary>
        /// Every tap carries the row's order_id as CommandParameter. The handlers read it back from
        /// the tap's TappedEventArgs, so taps that reach them must come from this method.
        /// </summary>
        static TapGestureRecognizer OrderTap(EventHandler handler)
        {
            // The recognizer picks up the row's binding context from the view it is attached to,
            // so the "order_id" binding below resolves per row.
            var tap = new TapGestureRecognizer();
            tap.Tapped += handler;
            // The tapped event hands this bound CommandParameter to the handler through
            // TappedEventArgs.Parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "order_id");
            return tap;
        }
    }
}
