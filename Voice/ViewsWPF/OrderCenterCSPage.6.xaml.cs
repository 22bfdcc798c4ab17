/*
 * Builds a page that lists orders as cards, with each card's layout built in code. The constructor
 * loads the page's XAML and applies the app-wide background colour. LoadDataTemplate builds a new
 * ViewCell on each call, and every visible value is bound by property name to whatever object
 * becomes the cell's binding context. Action controls in each card start hidden; data triggers
 * from CreateVisibleTrigger reveal them when the item's status_name or status text matches, so one
 * template serves every order state. Tappable controls get their recognizer from CreateOrderTap,
 * which attaches an event handler and binds the item's order_id as the tap parameter.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using System.Net.Http;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Plugin.Geolocator;
using Plugins.Toast;
using Microsoft.AspNetCore.SignalR.Client;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using FFImageLoading;
using FFImageLoading.Transformations;
using Voice.Model;
using Plugin.Badge.Abstractions;
using Refractored.XamForms.PullToRefresh;
using System.Runtime.CompilerServices;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterCSPage : ContentPage
    {
        Message model;
        /// <summary>
        /// An ObservableCollection raises change notifications on add, remove and replace, so a
        /// list view bound to it updates without the collection being reassigned.
        /// </summary>
        public ObservableCollection<ChatOrderModel> grid1_model_List;
        List<string> info;
        public OrderCenterCSPage(Message obj)
        {
            // InitializeComponent builds the elements declared in the page's XAML, so it has to
            // run before any code touches those elements.
            InitializeComponent();
            // Setting the colour after InitializeComponent means the shared App.DataColor value
            // replaces any background given in the markup.
            BackgroundColor = App.DataColor.BackgroundColor;
        }
        /// <summary>
        /// Returns the cell as object, which matches the Func&lt;object&gt; factory shape that a
        /// Xamarin.Forms DataTemplate accepts. Each call builds a complete new element tree, so no
        /// view instance is shared between cells. None of the bindings names a source, so they
        /// resolve against the BindingContext of each cell.
        /// </summary>
        private object LoadDataTemplate()
        {
            // The product image and the avatar are both 60 by 60 with AspectFit, so a non-square
            // picture is letterboxed inside the square rather than cropped.
            var productIcon = new FFImageLoading.Forms.CachedImage { HeightRequest = 60, WidthRequest = 60, Aspect = Aspect.AspectFit };
            productIcon.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "product_icon");
            // A CornerRadius of 30 on a 60-unit square frame, with IsClippedToBounds set, clips
            // the image to a circle. Zero padding lets the image fill the whole frame.
            var productFrame = new Frame { HasShadow = false, IsClippedToBounds = true, Padding = new Thickness(0), HeightRequest = 60, WidthRequest = 60, CornerRadius = 30, Content = productIcon };
            // With flags None the rectangle is read as absolute units: x 30, y 0, 60 wide and 60
            // high. The avatar covers 0 to 60 and this frame covers 30 to 90, so the product
            // circle sits on the right and overlaps the avatar by 30 units.
            AbsoluteLayout.SetLayoutBounds(productFrame, new Rectangle(30, 0, 60, 60));
            AbsoluteLayout.SetLayoutFlags(productFrame, AbsoluteLayoutFlags.None);

            var avatar = new FFImageLoading.Forms.CachedImage { HeightRequest = 60, WidthRequest = 60, Aspect = Aspect.AspectFit };
            avatar.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "to_user_avatar_url");
            var avatarFrame = new Frame { HasShadow = false, IsClippedToBounds = true, Padding = new Thickness(0), HeightRequest = 60, WidthRequest = 60, CornerRadius = 30, Content = avatar };
            // The avatar is placed at x 0. It is added to the AbsoluteLayout after the product
            // frame, so it is drawn over the overlapping half of the product circle.
            AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0, 0, 60, 60));
            AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.None);

            // Each label below binds its Text to one item property. In the header, the nick name
            // and product name sit side by side with a fixed separator label between them.
            var nickName = new Label { TextColor = Color.FromHex("#141418"), FontSize = 14, VerticalOptions = LayoutOptions.Center };
            nickName.SetBinding(Label.TextProperty, "to_user_nick_name");
            var productName = new Label { TextColor = Color.FromHex("#141418"), FontSize = 14, VerticalOptions = LayoutOptions.Center };
            productName.SetBinding(Label.TextProperty, "product_name");
            // A fixed suffix label with the same margin and styling follows the count label in the
            // layout, so the bound number and its suffix read as one line.
            var productCount = new Label { Margin = new Thickness(0, 12, 0, 0), TextColor = Color.FromHex("#97979F"), FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
            productCount.SetBinding(Label.TextProperty, "product_count");
            // A fixed width of 130 keeps this column the same size in every card, whatever the
            // length of the time string, so the header columns line up across cards.
            var payTime = new Label { TextColor = Color.FromHex("#141418"), FontSize = 14, WidthRequest = 130, Margin = new Thickness(0, 24, 0, 0) };
            payTime.SetBinding(Label.TextProperty, "pay_time");
            var amount = new Label { TextColor = Color.FromHex("#141418"), FontSize = 14, VerticalOptions = LayoutOptions.Center };
            amount.SetBinding(Label.TextProperty, "amount");
            // EndAndExpand pushes the status text to the right side of its 90-wide column.
            var statusName = new Label { Margin = new Thickness(0, 24, 0, 0), TextColor = Color.FromHex("#97979F"), FontSize = 14, HorizontalOptions = LayoutOptions.EndAndExpand };
            statusName.SetBinding(Label.TextProperty, "status_name");
            // pay_time is bound a second time for the footer because a single view can have only
            // one parent, so the footer needs its own label instance.
            var footerPayTime = new Label { Margin = new Thickness(0, 12, 10, 0), TextColor = Color.FromHex("#97979F"), FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
            footerPayTime.SetBinding(Label.TextProperty, "pay_time");
            // The card displays order_id_show, while taps pass order_id through CreateOrderTap, so
            // the shown and passed identifiers come from different properties.
            var orderId = new Label { Margin = new Thickness(0, 12, 0, 0), TextColor = Color.FromHex("#97979F"), FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
            orderId.SetBinding(Label.TextProperty, "order_id_show");

            // The appraise control's label keeps this default Text unless the trigger below
            // matches.
            var appraiseLabel = new Label
            {
                Text = "已评价",
                TextColor = Color.FromHex("#C9C9CE"),
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Triggers =
                {
                    new DataTrigger(typeof(Label))
                    {
                        // When status_comment equals the literal "0", the setter replaces the
                        // default text with the alternate text. When the value moves away from
                        // "0", the trigger restores the default.
                        Binding = new Binding("status_comment", BindingMode.OneWay),
                        Value = "0",
                        Setters = { new Setter { Property = Label.TextProperty, Value = "待评价" } }
                    }
                }
            };

            // The card is a white frame with a light border, 4-unit corners and an 8-unit vertical
            // margin, which leaves 16 units between consecutive cards: 8 below one card plus 8
            // above the next. Its content stacks three parts: an 80-high header row, a 1-high
            // divider of the same 616 width, and a 30-high footer row.
            var view = new ViewCell
            {
                View = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 8),
                    CornerRadius = 4,
                    BorderColor = Color.FromHex("#E7EAF0"),
                    BackgroundColor = Color.White,
                    WidthRequest = 616,
                    Content = new StackLayout
                    {
                        Spacing = 0,
                        WidthRequest = 616,
                        Children =
                        {
                            new StackLayout
                            {
                                // The header columns run left to right with zero spacing. The
                                // image pair takes 14 + 90 + 10 = 114 with its margins, then come
                                // 200 for names and count, 130 for pay time, 80 for amount and 90
                                // for status, giving 614 of the 616-unit card width. The amount
                                // column also holds a fixed struck-through label that is not bound
                                // to the item.
                                Spacing = 0,
                                Orientation = StackOrientation.Horizontal,
                                HeightRequest = 80,
                                Children =
                                {
                                    new AbsoluteLayout
                                    {
                                        // A width of 90 is exactly what the two overlapping
                                        // 60-unit circles need, because the product circle ends at
                                        // 30 + 60 = 90.
                                        WidthRequest = 90,
                                        HeightRequest = 60,
                                        Margin = new Thickness(14, 16, 10, 12),
                                        Children = { productFrame, avatarFrame }
                                    },
                                    new StackLayout
                                    {
                                        Spacing = 0,
                                        WidthRequest = 200,
                                        Margin = new Thickness(0, 24, 0, 0),
                                        Children =
                                        {
                                            new StackLayout
                                            {
                                                // The nick name, a fixed dash and the product name
                                                // run horizontally with no spacing, so the dash sits
                                                // directly between the two bound values.
                                                Spacing = 0,
                                                Orientation = StackOrientation.Horizontal,
                                                Children =
                                                {
                                                    nickName,
                                                    new Label { Text = "-", TextColor = Color.FromHex("#141418"), FontSize = 14, VerticalOptions = LayoutOptions.Center },
                                                    productName
                                                }
                                            },
                                            new StackLayout
                                            {
                                                Spacing = 0,
                                                Orientation = StackOrientation.Horizontal,
                                                Children =
                                                {
                                                    productCount,
                                                    new Label { Text = "局", Margin = new Thickness(0, 12, 0, 0), TextColor = Color.FromHex("#97979F"), FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center }
                                                }
                                            }
                                        }
                                    },
                                    payTime,
                                    new StackLayout
                                    {
                                        Spacing = 0,
                                        WidthRequest = 80,
                                        Margin = new Thickness(0, 24, 0, 0),
                                        Children =
                                        {
                                            amount,
                                            new Label { Text = "30币", TextDecorations = TextDecorations.Strikethrough, Margin = new Thickness(0, 12, 0, 0), TextColor = Color.FromHex("#97979F"), FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center }
                                        }
                                    },
                                    new StackLayout
                                    {
                                        Spacing = 0,
                                        WidthRequest = 90,
                                        Children = { statusName }
                                    }
                                }
                            },
                            new BoxView { HeightRequest = 1, WidthRequest = 616, BackgroundColor = Color.FromHex("#E7EAF0") },
                            new StackLayout
                            {
                                Spacing = 0,
                                Margin = new Thickness(14, 0, 0, 0),
                                Orientation = StackOrientation.Horizontal,
                                VerticalOptions = LayoutOptions.Center,
                                BackgroundColor = Color.Transparent,
                                HeightRequest = 30,
                                Children =
                                {
                                    footerPayTime,
                                    new Label { Text = "订单号:", Margin = new Thickness(0, 12, 6, 0), TextColor = Color.FromHex("#97979F"), FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center },
                                    orderId,
                                    new StackLayout
                                    {
                                        Spacing = 0,
                                        Orientation = StackOrientation.Horizontal,
                                        HorizontalOptions = LayoutOptions.EndAndExpand,
                                        Children =
                                        {
                                            new Frame
                                            {
                                                // Every footer action control starts with IsVisible
                                                // false, and its triggers set it true only while the
                                                // bound value matches; the setter is undone when the
                                                // match ends. A control with two triggers shows when
                                                // either value matches. PayComplete reveals the
                                                // appraise frame and the delete image together, and
                                                // PayConfirm reveals the complete frame. PayOngoing
                                                // reveals the channel frame, PayNoPay or
                                                // PayWaitConfirm reveals the cancel frame, and a
                                                // status of "0" reveals the pay frame. Because
                                                // status and status_name are separate properties,
                                                // more than one control can be visible at once.
                                                HasShadow = false,
                                                IsVisible = false,
                                                Padding = new Thickness(0),
                                                HeightRequest = 24,
                                                WidthRequest = 80,
                                                CornerRadius = 12,
                                                BorderColor = Color.FromHex("#C9C9CE"),
                                                Margin = new Thickness(0, 8, 12, 0),
                                                GestureRecognizers = { CreateOrderTap(BtnBossAppraise_Clicked) },
                                                Triggers = { CreateVisibleTrigger(typeof(Frame), "status_name", "PayComplete") },
                                                Content = appraiseLabel
                                            },
                                            new Frame
                                            {
                                                HasShadow = false,
                                                IsVisible = false,
                                                Padding = new Thickness(0),
                                                HeightRequest = 24,
                                                WidthRequest = 80,
                                                CornerRadius = 12,
                                                BorderColor = Color.FromHex("#C9C9CE"),
                                                Margin = new Thickness(0, 8, 12, 0),
                                                GestureRecognizers = { CreateOrderTap(BtnComplete_Clicked) },
                                                Triggers = { CreateVisibleTrigger(typeof(Frame), "status_name", "PayConfirm") },
                                                Content = new Label { Text = "立即完成", TextColor = Color.FromHex("#C9C9CE"), FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center }
                                            },
                                            new Frame
                                            {
                                                HasShadow = false,
                                                IsVisible = false,
                                                Padding = new Thickness(0),
                                                HeightRequest = 24,
                                                WidthRequest = 80,
                                                CornerRadius = 12,
                                                BorderColor = Color.FromHex("#2C9EFF"),
                                                Margin = new Thickness(0, 8, 12, 0),
                                                GestureRecognizers = { CreateOrderTap(BtnRoom_Clicked) },
                                                Triggers = { CreateVisibleTrigger(typeof(Frame), "status_name", "PayOngoing") },
                                                Content = new Label { Text = "进入频道", TextColor = Color.FromHex("#2C9EFF"), FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center }
                                            },
                                            new Frame
                                            {
                                                HasShadow = false,
                                                IsVisible = false,
                                                Padding = new Thickness(0),
                                                HeightRequest = 24,
                                                WidthRequest = 80,
                                                CornerRadius = 12,
                                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                                BorderColor = Color.FromHex("#E2442B"),
                                                Margin = new Thickness(0, 8, 12, 0),
                                                Triggers = { CreateVisibleTrigger(typeof(Frame), "status", "0") },
                                                Content = new Label { Text = "立即支付", TextColor = Color.FromHex("#E2442B"), FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center }
                                            },
                                            new Frame
                                            {
                                                HasShadow = false,
                                                IsVisible = false,
                                                Padding = new Thickness(0),
                                                HeightRequest = 24,
                                                WidthRequest = 80,
                                                CornerRadius = 12,
                                                BorderColor = Color.FromHex("#C9C9CE"),
                                                Margin = new Thickness(0, 8, 12, 0),
                                                Triggers =
                                                {
                                                    CreateVisibleTrigger(typeof(Frame), "status_name", "PayNoPay"),
                                                    CreateVisibleTrigger(typeof(Frame), "status_name", "PayWaitConfirm")
                                                },
                                                Content = new Label { Text = "取消订单", TextColor = Color.FromHex("#C9C9CE"), FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center }
                                            },
                                            new Image
                                            {
                                                StyleId = "btnBossDelete",
                                                Source = "Assets/order_del.png",
                                                IsVisible = false,
                                                HeightRequest = 24,
                                                WidthRequest = 24,
                                                Margin = new Thickness(0, 8, 12, 0),
                                                Aspect = Aspect.AspectFill,
                                                VerticalOptions = LayoutOptions.Center,
                                                GestureRecognizers = { CreateOrderTap(BtnBossDelete_Clicked) },
                                                Triggers =
                                                {
                                                    CreateVisibleTrigger(typeof(Image), "status_name", "PayComplete"),
                                                    CreateVisibleTrigger(typeof(Image), "status_name", "PayCancle")
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            };
            // The ViewCell is returned with its bindings not yet resolved; they take effect once
            // the hosting list assigns the cell's BindingContext.
            return view;
        }

        /// <summary>
        /// Each call returns a new recognizer for a single element, and the handler is attached to
        /// the Tapped event rather than to a command.
        /// </summary>
        private static TapGestureRecognizer CreateOrderTap(EventHandler handler)
        {
            var tap = new TapGestureRecognizer();
            // Because the handler is subscribed directly to Tapped, it runs on every tap, with the
            // tapped view as sender.
            tap.Tapped += handler;
            // CommandParameter is bound to the cell item's order_id. Xamarin.Forms passes
            // CommandParameter as the Parameter of the TappedEventArgs it raises, so the handler
            // can read which order was tapped from its event arguments without inspecting the
            // sender.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "order_id");
            return tap;
        }

        /// <summary>
        /// Builds a trigger that makes an element visible while the bound property at path equals
        /// value. The targetType must match the type of element the trigger is attached to, which
        /// is why callers pass typeof(Frame) or typeof(Image) to suit each control.
        /// </summary>
        private static DataTrigger CreateVisibleTrigger(Type targetType, string path, string value)
        {
            // The binding is OneWay because the trigger only reads the value. The setter sets
            // IsVisible to true, and a trigger restores the previous value when its condition
            // stops matching, so the element falls back to its declared false.
            return new DataTrigger(targetType)
            {
                Binding = new Binding(path, BindingMode.OneWay),
                Value = value,
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            };
        }

    }
}
