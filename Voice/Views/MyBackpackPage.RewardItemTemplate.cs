/*
 * Builds the row template for a list of rewards. Each row's look comes from bindings to fields of
 * the bound item: reward_img, reward_name, reward_num, fragment_total and reward_type. A row is a
 * horizontal stack holding a rounded 50×50 icon and a content area with the name, a quantity line
 * and an outlined action button. Data triggers keyed mostly on reward_type set the text and
 * visibility of the quantity line and the button, so every kind of reward shares one template.
 * Tapping the button raises BtnUseReward_Clicked, and the row's item is set as the recognizer's
 * command parameter.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Voice.Views
{
    public partial class MyBackpackPage : ContentPage
    {
        /// <summary>
        /// Returns a template rather than a view, so the list builds a fresh set of controls and a
        /// fresh Tapped subscription for every row it creates. No local variable here is shared
        /// between rows.
        /// </summary>
        private DataTemplate CreateRewardItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // Outer row container; padding 10 around the 50-high icon makes each row at least
                // 70 high.
                var cellView = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(10), BackgroundColor = Color.White, VerticalOptions = LayoutOptions.Center };

                // The image is downsampled to its 50×50 view size before display, and its bitmap
                // corners are rounded with size 6 to match the clipping frame below.
                var IvIcon = new CachedImage { DownsampleToViewSize = true, Aspect = Aspect.AspectFill, HeightRequest = 50, WidthRequest = 50, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Transformations = { new FFImageLoading.Transformations.CornersTransformation { BottomLeftCornerSize = 6, BottomRightCornerSize = 6, TopLeftCornerSize = 6, TopRightCornerSize = 6, CornersTransformType = FFImageLoading.Transformations.CornerTransformType.AllRounded } } };
                IvIcon.SetBinding(CachedImage.SourceProperty, "reward_img");
                // Frame with no padding or shadow that clips its content to the same 6-radius
                // rounded square used by the icon transformation.
                var ivContent = new Frame
                {
                    HasShadow = false,
                    Padding = 0,
                    HeightRequest = 50,
                    WidthRequest = 50,
                    CornerRadius = 6,
                    IsClippedToBounds = true,
                    Content = IvIcon,
                };
                cellView.Children.Add(ivContent);

                // Reward name, bold at 14 points, shown for every row whatever its type.
                var nameLabel = new Label { TextColor = Color.FromHex("#141418"), FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center };
                nameLabel.SetBinding(Label.TextProperty, "reward_name");

                // These two spans fill in the fraction of the default quantity text, built as the
                // prefix span, reward_num, "/" and fragment_total; for example, reward_num 3 with
                // fragment_total 10 renders as 数量:3/10.
                var numSpan = new Span();
                numSpan.SetBinding(Span.TextProperty, "reward_num");
                var totalSpan = new Span();
                totalSpan.SetBinding(Span.TextProperty, "fragment_total");

                // Starts hidden and becomes visible only when a trigger matches. An item whose
                // reward_type is none of "0" to "5" and whose fragment_total isn't "0" shows no
                // quantity line.
                var countLabel = new Label
                {
                    IsVisible = false,
                    TextColor = Color.FromHex("#5F5F6B"),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span{ Text="数量:" },
                            numSpan,
                            new Span{ Text="/" },
                            totalSpan
                        }
                    },
                    Triggers=
                    {
                        new DataTrigger(typeof(Label))
                        {
                            // Types "1" and "5" only make the label visible and keep the fraction
                            // spans. Types "2", "3" and "4" also set Text with a Setter whose
                            // value is a Binding; the Setter applies that binding on reward_num,
                            // which gives the count alone, e.g. 数量:7. Type "0" pads the count
                            // left-aligned to six characters before a fixed note, so reward_num 12
                            // gives 数量:12 followed by four spaces and the note. The last trigger
                            // reads fragment_total instead and shows the count-only text for any
                            // item whose total is "0", whatever its type.
                            Binding=new Binding("reward_type"),
                            Value = "1",
                            Setters=
                            {
                                new Setter{ Property=Label.IsVisibleProperty, Value = true },
                            }
                        },
                        new DataTrigger(typeof(Label))
                        {
                            Binding=new Binding("reward_type"),
                            Value = "5",
                            Setters=
                            {
                                new Setter{ Property=Label.IsVisibleProperty, Value = true }
                            }
                        },
                        new DataTrigger(typeof(Label))
                        {
                            Binding=new Binding("reward_type"),
                            Value = "2",
                            Setters=
                            {
                                new Setter{ Property=Label.TextProperty, Value=new Binding("reward_num", stringFormat:"数量:{0}") },
                                new Setter{ Property=Label.IsVisibleProperty, Value = true },
                            }
                        },
                        new DataTrigger(typeof(Label))
                        {
                            Binding=new Binding("reward_type"),
                            Value = "3",
                            Setters=
                            {
                                new Setter{ Property=Label.TextProperty, Value=new Binding("reward_num", stringFormat:"数量:{0}") },
                                new Setter{ Property=Label.IsVisibleProperty, Value = true },
                            }
                        },
                        new DataTrigger(typeof(Label))
                        {
                            Binding=new Binding("reward_type"),
                            Value = "4",
                            Setters=
                            {
                                new Setter{ Property=Label.TextProperty, Value=new Binding("reward_num", stringFormat:"数量:{0}") },
                                new Setter{ Property=Label.IsVisibleProperty, Value = true },
                            }
                        },
                        new DataTrigger(typeof(Label))
                        {
                            Binding=new Binding("reward_type"),
                            Value = "0",
                            Setters=
                            {
                                new Setter{ Property=Label.TextProperty, Value=new Binding("reward_num", stringFormat:"数量:{0,-6}此礼物请在聊天室内使用") },
                                new Setter{ Property=Label.IsVisibleProperty, Value = true },
                            }
                        },
                        new DataTrigger(typeof(Label))
                        {
                            Binding=new Binding("fragment_total"),
                            Value = "0",
                            Setters=
                            {
                                new Setter{ Property=Label.TextProperty, Value=new Binding("reward_num", stringFormat:"数量:{0}") },
                                new Setter{ Property=Label.IsVisibleProperty, Value = true },
                            }
                        }
                    }
                };

                // Caption of the action button. It starts hidden, and only the reward_type
                // triggers give it text, so type "0" and any type outside "1" to "5" get no
                // caption.
                var lbText = new Label
                {
                    StyleId = "lbText",
                    IsVisible = false,
                    TextColor = Color.FromHex("#2c9efe"),
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 14,
                    Triggers=
                    {
                        new DataTrigger(typeof(Label))
                        {
                            // Types "1" and "5" read 合成, types "2" and "4" read 兑换, and type "3"
                            // reads 使用. Each match also makes the caption visible, which in turn
                            // shows the frame around it.
                            Binding=new Binding("reward_type"),
                            Value = "1",
                            Setters=
                            {
                                new Setter{ Property=Label.TextProperty, Value="合成"},
                                new Setter{ Property=Label.IsVisibleProperty, Value = true }
                            }
                        },
                        new DataTrigger(typeof(Label))
                        {
                            Binding=new Binding("reward_type"),
                            Value = "2",
                            Setters=
                            {
                                new Setter{ Property=Label.TextProperty, Value="兑换" },
                                new Setter{ Property=Label.IsVisibleProperty, Value = true }
                            }
                        },
                        new DataTrigger(typeof(Label))
                        {
                            Binding=new Binding("reward_type"),
                            Value = "3",
                            Setters=
                            {
                                new Setter{ Property=Label.TextProperty, Value="使用"},
                                new Setter{ Property=Label.IsVisibleProperty, Value = true }
                            }
                        },
                        new DataTrigger(typeof(Label))
                        {
                            Binding=new Binding("reward_type"),
                            Value = "4",
                            Setters=
                            {
                                new Setter{ Property=Label.TextProperty, Value="兑换"},
                                new Setter{ Property=Label.IsVisibleProperty, Value = true }
                            }
                        },
                        new DataTrigger(typeof(Label))
                        {
                            Binding=new Binding("reward_type"),
                            Value = "5",
                            Setters=
                            {
                                new Setter{ Property=Label.TextProperty, Value="合成"},
                                new Setter{ Property=Label.IsVisibleProperty, Value = true }
                            }
                        }
                    }
                };

                // One recognizer per row. Its CommandParameter binds to ".", the row's whole
                // binding context, so the tapped row's item can be read from the recognizer that
                // raised Tapped.
                var tapUse = new TapGestureRecognizer();
                tapUse.Tapped += BtnUseReward_Clicked;
                tapUse.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                // Content area to the right of the icon. It is offset 6 from the icon and fills
                // the rest of the row, so EndAndExpand can push the button frame to the right
                // edge.
                var StackContent = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(6,0,0,0), Children =
                {
                    new StackLayout
                    {
                        // Left column: the name sits on top, and EndAndExpand pushes the quantity
                        // row to the bottom of the column.
                        Spacing = 0,
                        Children=
                        {
                            nameLabel,
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Spacing = 0,
                                VerticalOptions=LayoutOptions.EndAndExpand,
                                Children=
                                {
                                    countLabel
                                }
                            }
                        }
                    },

                    new Frame
                    {
                        IsVisible = false,
                        HasShadow = false,
                        Padding = 0,
                        VerticalOptions = LayoutOptions.Center,
                        BorderColor = Color.FromHex("#2c9efe"),
                        BackgroundColor = Color.Transparent,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        HeightRequest = 30,
                        WidthRequest = 70,
                        CornerRadius = 15,
                        GestureRecognizers = { tapUse },
                        Triggers=
                        {
                            new DataTrigger(typeof(Frame))
                            {
                                // The frame binds to lbText's IsVisible, so the 70×30 outlined
                                // button with corner radius 15 appears when a caption does. While
                                // it stays hidden, its tap recognizer gets no taps.
                                Binding=new Binding("IsVisible", source: lbText),
                                Value = "True",
                                Setters=
                                {
                                    new Setter{ Property=Frame.IsVisibleProperty, Value = true }
                                }
                            }
                        },
                        Content = lbText
                    }
                }
            };
                // Added after the icon frame so the content area sits to the icon's right.
                cellView.Children.Add(StackContent);

                return cellView;
            });
        }
    }
}
