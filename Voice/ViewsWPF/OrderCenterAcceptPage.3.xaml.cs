/*
 * Builds, in code, the row template for a list of orders. Each call to LoadDataTemplate makes a
 * fresh ViewCell whose images, labels and taps are bound by property name to whatever item the
 * list sets as the cell's binding context. The cell stacks an order card (avatars, product line,
 * pay time, amount, status and an action row) above a hidden comment panel. The static helpers
 * build the repeated parts. CreateTap wires a tap to one of root's handlers and passes a bound
 * item property as its parameter. The two trigger factories switch a label's text and color, or an
 * element's visibility, from the item's status_name.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    public partial class OrderCenterAcceptPage : ContentPage
    {
        private sealed partial class aqi
        {
            /// <summary>
            /// Returns a new ViewCell on every call, so each row gets its own controls and its own
            /// name scope. Nothing here reads the item itself; all values arrive later through
            /// bindings, once the cell's binding context is set.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Product avatar: a 60 by 60 frame with corner radius 30 (half the side) and
                // clipping on, so the image inside is cut to a circle.
                var frameAvatar = new Xamarin.Forms.Frame()
                {
                    Padding = new Thickness(0),
                    HasShadow = false,
                    IsClippedToBounds = true,
                    WidthRequest = 60,
                    HeightRequest = 60,
                    CornerRadius = 30,
                    Content = new CachedImage()
                    {
                        WidthRequest = 60,
                        HeightRequest = 60,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        Aspect = Aspect.AspectFill
                    }
                };
                // Content is the CachedImage created just above, so the binding lands on it and
                // product_icon feeds its image source.
                frameAvatar.Content.SetBinding(CachedImage.SourceProperty, new Binding("product_icon"));
                // Flags None means the rectangle is in absolute units. At x 30 this circle sits
                // half over the user avatar, which starts at x 0.
                AbsoluteLayout.SetLayoutBounds(frameAvatar, new Rectangle(30, 0, 60, 60));
                AbsoluteLayout.SetLayoutFlags(frameAvatar, AbsoluteLayoutFlags.None);

                // The user avatar uses a plain Image rather than CachedImage. It is bound to
                // avatar_url and gets the same circular clip from its frame below.
                var imageUser = new Image()
                {
                    WidthRequest = 60,
                    HeightRequest = 60,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFill
                };
                imageUser.SetBinding(Image.SourceProperty, new Binding("avatar_url"));
                // Tapping the user avatar calls root.Avatar_Tapped, with the item's user_id handed
                // over as the tap parameter.
                var frameUser = new Frame
                {
                    Padding = new Thickness(0),
                    HasShadow = false,
                    IsClippedToBounds = true,
                    WidthRequest = 60,
                    HeightRequest = 60,
                    CornerRadius = 30,
                    Content = imageUser,
                    GestureRecognizers =
                    {
                        CreateTap(root.Avatar_Tapped, "user_id")
                    }
                };
                // Placed at x 0. With the product circle at x 30, the two 60-wide circles overlap
                // by 30 units.
                AbsoluteLayout.SetLayoutBounds(frameUser, new Rectangle(0, 0, 60, 60));
                AbsoluteLayout.SetLayoutFlags(frameUser, AbsoluteLayoutFlags.None);

                // Width 90 is exactly the span of the two circles: 0 to 30 + 60. Children draw in
                // the order added, so frameUser, added second, lies on top of frameAvatar.
                var absoluteLayoutMain = new AbsoluteLayout()
                {
                    WidthRequest = 90,
                    HeightRequest = 60,
                    Margin = new Thickness(14, 16, 10, 12),
                    Children =
                    {
                        frameAvatar,
                        frameUser
                    }
                };

                var labelNickName = new Label()
                {
                    FontSize = 14,
                    TextColor = Color.FromRgba(20, 20, 24, 255),
                    VerticalOptions = LayoutOptions.Center
                };
                labelNickName.SetBinding(Label.TextProperty, new Binding("nick_name"));
                var labelProductName = new Label()
                {
                    FontSize = 14,
                    TextColor = Color.FromRgba(20, 20, 24, 255),
                    VerticalOptions = LayoutOptions.Center
                };
                labelProductName.SetBinding(Label.TextProperty, new Binding("product_name"));
                // First line of the center column: nick name, a literal dash label and product
                // name side by side with no spacing. For example, nick_name "A" and product_name
                // "B" read as "A-B".
                var stackLayout0 = new StackLayout() { Spacing = 0, Orientation = StackOrientation.Horizontal };
                stackLayout0.Children.Add(labelNickName);
                stackLayout0.Children.Add(new Label()
                {
                    FontSize = 14,
                    Text = "-",
                    TextColor = Color.FromRgba(20, 20, 24, 255),
                    VerticalOptions = LayoutOptions.Center
                });
                stackLayout0.Children.Add(labelProductName);

                // The product count and the fixed suffix label after it both carry the same 12 top
                // margin and vertical centering, so they stay level on one line.
                var labelProductCount = new Label()
                {
                    FontSize = 12,
                    TextColor = Color.FromRgba(151, 151, 159, 255),
                    Margin = new Thickness(0, 12, 0, 0),
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // Binds product_count directly, with no string format; the unit text comes only
                // from the separate literal label added next.
                labelProductCount.SetBinding(Label.TextProperty, new Binding("product_count"));
                var stackLayout1 = new StackLayout() { Spacing = 0, Orientation = StackOrientation.Horizontal };
                stackLayout1.Children.Add(labelProductCount);
                stackLayout1.Children.Add(new Label()
                {
                    FontSize = 12,
                    Text = "局",
                    Margin = new Thickness(0, 12, 0, 0),
                    TextColor = Color.FromRgba(151, 151, 159, 255),
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                });

                // Center column, 200 wide with a 24 top margin, stacking the name line over the
                // count line.
                var stackLayoutCenter = new StackLayout() { Spacing = 0, WidthRequest = 200, Margin = new Thickness(0, 24, 0, 0) };
                stackLayoutCenter.Children.Add(stackLayout0);
                stackLayoutCenter.Children.Add(stackLayout1);

                // A fixed width of 130 keeps the pay time column in place whatever the text
                // length. It is bound to pay_time.
                var labelPayTime = new Label()
                {
                    FontSize = 14,
                    TextColor = Color.FromRgba(20, 20, 24, 255),
                    WidthRequest = 130,
                    Margin = new Thickness(0, 24, 0, 0)
                };
                labelPayTime.SetBinding(Label.TextProperty, new Binding("pay_time"));

                var labelAmount = new Label()
                {
                    FontSize = 14,
                    TextColor = Color.FromRgba(20, 20, 24, 255),
                    VerticalOptions = LayoutOptions.Center
                };
                // StringFormat appends a literal suffix to the amount. For example, amount 25
                // becomes "25币".
                labelAmount.SetBinding(Label.TextProperty, new Binding("amount") { StringFormat = "{0}币" });
                var stackLayout2 = new StackLayout()
                    { Spacing = 0, WidthRequest = 80, Margin = new Thickness(0, 24, 0, 0) };
                stackLayout2.Children.Add(labelAmount);
                stackLayout2.Children.Add(new Label()
                {
                    FontSize = 12,
                    Text = "30币",
                    IsVisible = false,
                    TextDecorations = TextDecorations.Strikethrough,
                    Margin = new Thickness(0, 12, 0, 0),
                    TextColor = Color.FromRgba(151, 151, 159, 255),
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                });

                // Starts with the translated PayComplete text in #30daff. When status_name equals
                // one of the keys below, that trigger replaces the text and color. When it stops
                // matching, the trigger's setters are undone and these defaults return. Because
                // the keys are distinct, at most one trigger applies at a time. For example,
                // status_name "PayOngoing" shows Translate("PayOngoing") in #f9a342, and a value
                // not in the list keeps the defaults.
                var labelStatus = new Label()
                {
                    Text = (string)Translate("PayComplete"),
                    Margin = new Thickness(0, 24, 0, 0),
                    FontSize = 14,
                    TextColor = Color.FromHex("#30daff"),
                    Triggers =
                    {
                        StatusTextTrigger("PayNoPay", "#30daff"),
                        StatusTextTrigger("PayComplete", "#30daff"),
                        StatusTextTrigger("PayOngoing", "#f9a342"),
                        StatusTextTrigger("PayWaitConfirm", "#53ce09"),
                        StatusTextTrigger("PayCancle", "#97979f"),
                        StatusTextTrigger("PayConfirm", "#2C9EFF"),
                        StatusTextTrigger("PayRefunding", "#2C9EFF"),
                        StatusTextTrigger("PayRefunded", "#2C9EFF"),
                        StatusTextTrigger("PayLock", "#2C9EFF"),
                        StatusTextTrigger("PayServiceDone", "#f9a342")
                    }
                };
                // 90-wide column holding the status label, the last column of the summary row.
                var stackLayoutStatus = new StackLayout() { Spacing = 0, WidthRequest = 90 };
                stackLayoutStatus.Children.Add(labelStatus);

                // Row widths add up as 90 + 14 + 10 for the avatar block and its margins, then
                // 200, 130, 80 and 90, for a total of 614, which fits the 616-wide card. Widening
                // a column pushes the status column toward the card edge, where the card's
                // clipping cuts it off.
                var stackLayoutMain = new StackLayout()
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 88,
                    Children = { absoluteLayoutMain, stackLayoutCenter, labelPayTime, stackLayout2, stackLayoutStatus }
                };

                // One-unit divider, 616 wide to match the card, between the summary row and the
                // detail row.
                var boxView = new BoxView() { HeightRequest = 1, WidthRequest = 616, BackgroundColor = Color.FromRgba(231, 234, 240, 255) };

                var labelOrderTime = new Label
                {
                    FontSize = 12,
                    Margin = new Thickness(10, 0, 10, 0),
                    TextColor = Color.FromRgba(151, 151, 159, 255),
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // Binds the same pay_time as labelPayTime, so the time appears in both rows.
                labelOrderTime.SetBinding(Label.TextProperty, new Binding("pay_time"));
                var labelOrderId = new Label()
                {
                    FontSize = 12,
                    Margin = new Thickness(0),
                    TextColor = Color.FromRgba(151, 151, 159, 255),
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // Shows order_id_show, while the action taps below pass order_id. The displayed
                // value and the value handed to handlers come from different properties.
                labelOrderId.SetBinding(Label.TextProperty, new Binding("order_id_show"));
                var labelCountDown = new Label()
                {
                    FontSize = 14,
                    TextColor = Color.FromRgba(226, 68, 43, 255),
                    VerticalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center
                };
                // Dotted path: the label reads CountDownTitle from the item's count_down object.
                labelCountDown.SetBinding(Label.TextProperty, new Binding("count_down.CountDownTitle"));

                // Detail row, 40 high: the time, a literal caption, the order id, and then a group
                // pushed to the right edge by EndAndExpand. That group holds the status-dependent
                // countdown and action buttons.
                var stackLayoutOrderDetail = new StackLayout()
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 40,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.White,
                    Children =
                    {
                        labelOrderTime,
                        new Label()
                        {
                            FontSize = 12,
                            Text = "订单号:",
                            Margin = new Thickness(0, 0, 6, 0),
                            TextColor = Color.FromRgba(151, 151, 159, 255),
                            VerticalTextAlignment = TextAlignment.Center,
                            VerticalOptions = LayoutOptions.Center
                        },
                        labelOrderId,
                        new StackLayout
                        {
                            Spacing = 0,
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.EndAndExpand,
                            Children =
                            {
                                new StackLayout
                                {
                                    // Every control in this right-hand group starts hidden and is
                                    // shown only by a StatusVisibleTrigger. For PayWaitConfirm,
                                    // this countdown box, the frame tapping
                                    // root.BtnGodCancel_Clicked and the frame tapping
                                    // root.BtnConfirm_Clicked appear. For PayConfirm or
                                    // PayOngoing, only the frame tapping root.BtnComplete_Clicked
                                    // appears. Any other status leaves the group empty. Each
                                    // button passes the item's order_id to its handler.
                                    IsVisible = false,
                                    Padding = new Thickness(0),
                                    HeightRequest = 24,
                                    WidthRequest = 80,
                                    VerticalOptions = LayoutOptions.Center,
                                    Triggers =
                                    {
                                        StatusVisibleTrigger(typeof(StackLayout), "PayWaitConfirm")
                                    },
                                    Children =
                                    {
                                        new StackLayout
                                        {
                                            // labelCountDown sits in an inner stack inside the 80
                                            // by 24 box, so hiding the box hides the countdown
                                            // with it.
                                            Children = { labelCountDown }
                                        }
                                    }
                                },
                                new Frame
                                {
                                    HasShadow = false,
                                    IsVisible = false,
                                    Padding = new Thickness(0),
                                    HeightRequest = 24,
                                    WidthRequest = 80,
                                    VerticalOptions = LayoutOptions.Center,
                                    CornerRadius = 12,
                                    BorderColor = Color.FromRgba(44, 158, 255, 255),
                                    Margin = new Thickness(0, 0, 12, 0),
                                    BackgroundColor = Color.White,
                                    GestureRecognizers =
                                    {
                                        CreateTap(root.BtnGodCancel_Clicked, "order_id")
                                    },
                                    Triggers =
                                    {
                                        StatusVisibleTrigger(typeof(Frame), "PayWaitConfirm")
                                    },
                                    Content = new Label()
                                    {
                                        Text = "拒绝接单",
                                        FontSize = 12,
                                        TextColor = Color.FromRgba(44, 158, 255, 255),
                                        VerticalTextAlignment = TextAlignment.Center,
                                        HorizontalOptions = LayoutOptions.Center,
                                        VerticalOptions = LayoutOptions.Center
                                    }
                                },
                                new Frame
                                {
                                    HasShadow = false,
                                    IsVisible = false,
                                    Padding = new Thickness(0),
                                    HeightRequest = 24,
                                    WidthRequest = 80,
                                    VerticalOptions = LayoutOptions.Center,
                                    CornerRadius = 12,
                                    BorderColor = Color.FromRgba(44, 158, 255, 255),
                                    Margin = new Thickness(0, 0, 12, 0),
                                    BackgroundColor = Color.White,
                                    GestureRecognizers =
                                    {
                                        CreateTap(root.BtnComplete_Clicked, "order_id")
                                    },
                                    Triggers =
                                    {
                                        StatusVisibleTrigger(typeof(Frame), "PayConfirm"),
                                        StatusVisibleTrigger(typeof(Frame), "PayOngoing")
                                    },
                                    Content = new Label()
                                    {
                                        Text = "服务完成",
                                        FontSize = 12,
                                        TextColor = Color.FromRgba(44, 158, 255, 255),
                                        VerticalTextAlignment = TextAlignment.Center,
                                        HorizontalOptions = LayoutOptions.Center,
                                        VerticalOptions = LayoutOptions.Center
                                    }
                                },
                                new Frame
                                {
                                    HasShadow = false,
                                    IsVisible = false,
                                    Padding = new Thickness(0),
                                    HeightRequest = 24,
                                    WidthRequest = 80,
                                    CornerRadius = 12,
                                    VerticalOptions = LayoutOptions.Center,
                                    BorderColor = Color.FromRgba(44, 158, 255, 255),
                                    Margin = new Thickness(0, 0, 12, 0),
                                    BackgroundColor = Color.White,
                                    GestureRecognizers =
                                    {
                                        CreateTap(root.BtnConfirm_Clicked, "order_id")
                                    },
                                    Triggers =
                                    {
                                        StatusVisibleTrigger(typeof(Frame), "PayWaitConfirm")
                                    },
                                    Content = new Label()
                                    {
                                        Text = "立即接单",
                                        FontSize = 12,
                                        TextColor = Color.FromRgba(44, 158, 255, 255),
                                        VerticalTextAlignment = TextAlignment.Center,
                                        HorizontalOptions = LayoutOptions.Center,
                                        VerticalOptions = LayoutOptions.Center
                                    }
                                }
                            }
                        }
                    }
                };

                // Order card, 130 high. Its contents sum to 88 + 1 + 40 = 129, and
                // IsClippedToBounds cuts anything that grows past the rounded border.
                var frameCell = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 16, 0, 0),
                    HeightRequest = 130,
                    CornerRadius = 4,
                    BorderColor = Color.FromRgba(231, 234, 240, 255),
                    BackgroundColor = Color.White,
                    WidthRequest = 616,
                    Content = new StackLayout()
                    {
                        Spacing = 0,
                        WidthRequest = 616,
                        HeightRequest = 130,
                        Children =
                        {
                            stackLayoutMain,
                            boxView,
                            stackLayoutOrderDetail
                        }
                    }
                };

                // Comment entry, limited to 30 characters by MaxLength. Its width of 568 plus the
                // 24 margins on each side of its container gives 24 + 568 + 24 = 616, the comment
                // frame's width.
                var entryComment = new Entry()
                {
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    HeightRequest = 90,
                    WidthRequest = 568,
                    Placeholder = "请输入文字",
                    FontSize = 14,
                    TextColor = Color.FromRgba(151, 151, 159, 255),
                    PlaceholderColor = Color.FromRgba(151, 151, 159, 255),
                    MaxLength = 30
                };
                AbsoluteLayout.SetLayoutFlags(entryComment, AbsoluteLayoutFlags.None);
                // The entry fills the whole 568 by 90 absolute area from its origin.
                AbsoluteLayout.SetLayoutBounds(entryComment, new Rectangle(0, 0, 568, 90));

                // Three fixed labels form a counter display; the last value, 30, matches the
                // entry's MaxLength.
                var stackLayoutCtrl = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    HeightRequest = 20,
                    Children =
                    {
                        new Label()
                        {
                            FontSize = 12,
                            Text = "0",
                            TextColor = Color.FromRgba(151, 151, 159, 255),
                            VerticalTextAlignment = TextAlignment.Center,
                            VerticalOptions = LayoutOptions.Center
                        },
                        new Label()
                        {
                            FontSize = 12,
                            Text = "/",
                            TextColor = Color.FromRgba(151, 151, 159, 255),
                            VerticalTextAlignment = TextAlignment.Center,
                            VerticalOptions = LayoutOptions.Center
                        },
                        new Label()
                        {
                            FontSize = 12,
                            Text = "30",
                            TextColor = Color.FromRgba(151, 151, 159, 255),
                            VerticalTextAlignment = TextAlignment.Center,
                            VerticalOptions = LayoutOptions.Center
                        }
                    }
                };
                AbsoluteLayout.SetLayoutFlags(stackLayoutCtrl, AbsoluteLayoutFlags.None);
                // The counter is laid over the entry's lower part. It starts at y 58 and with
                // height 20 ends at 78, inside the entry's 90 height. Since it is added after the
                // entry, it draws above it.
                AbsoluteLayout.SetLayoutBounds(stackLayoutCtrl, new Rectangle(526, 58, 80, 20));

                // Holds the entry and the overlaid counter. The 24 margins on left, top and right
                // place it inside the comment frame.
                var absoluteLayoutComment = new AbsoluteLayout()
                {
                    HeightRequest = 90,
                    WidthRequest = 568,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(24f, 24f, 24f, 0f),
                    Children =
                    {
                        entryComment,
                        stackLayoutCtrl
                    }
                };

                // Tapping the submit label calls root.BtnSubmit_Clicked, with the item's order_id
                // as the tap parameter.
                var labelSubmit = new Label()
                {
                    Text = "提交",
                    FontSize = 12,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    GestureRecognizers =
                    {
                        CreateTap(root.BtnSubmit_Clicked, "order_id")
                    }
                };

                // The vertical sum is 24 top margin + 90 comment area + 14 + 30 button + 24 bottom
                // margin = 182, which fits the 184 height shared with frameComment.
                var stackLayoutComment = new StackLayout()
                {
                    Spacing = 0,
                    HeightRequest = 184,
                    Children =
                    {
                        absoluteLayoutComment,
                        new Frame()
                        {
                            HeightRequest = 30,
                            WidthRequest = 80,
                            Padding = new Thickness(0),
                            Margin = new Thickness(0, 14, 28, 24),
                            HorizontalOptions = LayoutOptions.EndAndExpand,
                            VerticalOptions = LayoutOptions.EndAndExpand,
                            CornerRadius = 4,
                            BackgroundColor = Color.FromRgba(44, 158, 255, 255),
                            IsClippedToBounds = true,
                            HasShadow = false,
                            Content = labelSubmit
                        }
                    }
                };

                // The comment panel is built hidden and has no trigger here. It is registered by
                // name below so it can be looked up within this cell's scope.
                var frameComment = new Frame
                {
                    HasShadow = false,
                    IsVisible = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    CornerRadius = 4,
                    HeightRequest = 184,
                    WidthRequest = 616,
                    BackgroundColor = Color.White,
                    BorderColor = Color.FromRgba(231, 234, 240, 255),
                    Content = stackLayoutComment
                };

                // Card above comment panel. The card's 16 top margin, 130 height and the panel's
                // 184 reach 330 when the panel shows, above the 320 minimum.
                var stackLayoutCell = new StackLayout()
                {
                    Spacing = 0,
                    MinimumHeightRequest = 320,
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        frameCell,
                        frameComment
                    }
                };

                // The ViewCell is what the list hosts for each item. Its binding context flows
                // down to every child, including gesture recognizers and triggers, which is what
                // all the bindings above rely on.
                var viewCell = new ViewCell() { View = stackLayoutCell };

                // Each cell gets its own scope, so every row can register the same name
                // "frameComment" without clashing; registering one name twice in a single scope
                // throws.
                var nameScope = new Xamarin.Forms.Internals.NameScope();
                Xamarin.Forms.Internals.NameScope.SetNameScope(viewCell, nameScope);
                ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("frameComment", frameComment);
                // Gives the element its registered name as StyleId as well, without overwriting a
                // StyleId that is already set.
                if (frameComment.StyleId == null)
                {
                    frameComment.StyleId = "frameComment";
                }
                return viewCell;
            }

            /// <summary>
            /// Attaches handler to Tapped and binds CommandParameter to path on the item. The
            /// handler then receives that item value as the tap's parameter in
            /// TappedEventArgs.Parameter. For example, path "order_id" hands over the tapped row's
            /// order_id.
            /// </summary>
            private static TapGestureRecognizer CreateTap(EventHandler handler, string path)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += handler;
                // The binding has no explicit source, so it resolves against the binding context
                // the recognizer inherits from its view, which is the row's item.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(path));
                return tap;
            }

            /// <summary>
            /// Resolves a translation key by calling ProvideValue directly on a TranslateExtension,
            /// with no service provider. Callers either cast the result to string or use it as a
            /// setter value.
            /// </summary>
            private static object Translate(string key)
            {
                return ((Xamarin.Forms.Xaml.IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
            }

            /// <summary>
            /// Makes a Label DataTrigger that fires when status_name equals status. It then sets
            /// the text to the translation of that same key and the color parsed from the hex
            /// string, so each status key is both the match value and the translation key.
            /// </summary>
            private static DataTrigger StatusTextTrigger(string status, string color)
            {
                return new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("status_name") { Mode = BindingMode.TwoWay },
                    Value = status,
                    Setters =
                    {
                        new Setter() { Property = Label.TextProperty, Value = Translate(status) },
                        new Setter() { Property = Label.TextColorProperty, Value = Color.FromHex(color) }
                    }
                };
            }

            /// <summary>
            /// Makes a trigger for targetType that sets IsVisible to true while status_name equals
            /// status. The target must start hidden for this to have any effect. Once status_name
            /// changes away, the setter is undone and the element hides again. Several such
            /// triggers on one element act as an OR.
            /// </summary>
            private static DataTrigger StatusVisibleTrigger(Type targetType, string status)
            {
                return new DataTrigger(targetType)
                {
                    Binding = new Binding("status_name") { Mode = BindingMode.TwoWay },
                    Value = status,
                    Setters =
                    {
                        new Setter() { Property = VisualElement.IsVisibleProperty, Value = true }
                    }
                };
            }
        }
    }
}
