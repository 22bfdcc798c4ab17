/*
 * Builds, in code, the view tree for one row of the lobby queue list: an index label, a circular
 * avatar, a name with an optional badge, and a right-hand column holding a time label and a row of
 * action buttons. Texts and the image are bound by property name to the row's BindingContext, so
 * the same tree serves any item with fields such as index, avatar_url, nick_name, difftime,
 * is_lobby_god and user_id. DataTriggers, not code, decide whether the badge and the buttons show.
 * Two buttons watch the page's entry control, and one passes the page's entryUserID into a
 * converter. Button clicks go to handlers on the page, with user_id or the whole item as
 * CommandParameter.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    public partial class LobbyQueueWPFPage : ContentPage
    {

        /// <summary>
        /// Each call returns a new StackLayout, so every row gets its own views and bindings. The
        /// object return type fits the Func&lt;object&gt; that a Xamarin.Forms DataTemplate
        /// accepts. The row requests a height of 40 plus 10 units of margin above and below, so it
        /// takes about 60 units in the list.
        /// </summary>
        public object LoadDataTemplate()
        {
            // The string converters parse values the way XAML attributes would. For example, "12"
            // becomes 12.0 and "Bold" becomes FontAttributes.Bold.
            var indexLabel = new Label
            {
                VerticalTextAlignment = (TextAlignment) new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                FontAttributes = (FontAttributes) new FontAttributesConverter().ConvertFromInvariantString("Bold"),
                TextColor = new Xamarin.Forms.Color(1.0, 1.0, 1.0, 1.0),
                VerticalOptions = LayoutOptions.Center,
                FontSize = (double) new FontSizeConverter().ConvertFromInvariantString("12")
            };
            // The binding path is resolved against the row item, so an item with no index property
            // leaves the label empty.
            indexLabel.SetBinding(Label.TextProperty, "index");

            // At 40x40, AspectFill fills the square and crops any overflow. DownsampleToViewSize
            // makes FFImageLoading decode the picture at the view's size rather than at its full
            // resolution.
            var avatarImage = new CachedImage
            {
                DownsampleToViewSize = true,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill,
                HeightRequest = 40,
                WidthRequest = 40
            };
            avatarImage.SetBinding(CachedImage.SourceProperty, "avatar_url");

            // CornerRadius 20 is half of the 40-unit width and height. Together with zero padding
            // and IsClippedToBounds, this cuts the image to a circle. The horizontal margin of 10
            // separates the avatar from the index on its left and the name on its right.
            var avatarFrame = new Frame
            {
                Content = avatarImage,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 40,
                WidthRequest = 40,
                CornerRadius = 20f,
                Padding = new Thickness(0),
                HasShadow = false,
                IsClippedToBounds = true,
                Margin = new Thickness(10, 0)
            };

            // The badge is a 16x16 frame with a radius of 8, which makes it a circle around a
            // centered 12x12 label with fixed text. It starts hidden, and only the trigger below
            // can show it.
            var lobbyGodBadge = new Frame
            {
                Content = new Label
                {
                    FontSize = (double) new FontSizeConverter().ConvertFromInvariantString("10"),
                    VerticalTextAlignment = (TextAlignment) new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                    HorizontalTextAlignment = (TextAlignment) new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                    HorizontalOptions = LayoutOptions.Center,
                    Text = "厅",
                    TextColor = Color.White,
                    HeightRequest = 12,
                    WidthRequest = 12
                },
                Margin = new Thickness(0, 0, 4, 0),
                BackgroundColor = Color.FromRgba(44, 158, 255, 255),
                CornerRadius = 8f,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 16,
                WidthRequest = 16,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                HasShadow = false,
                IsVisible = false,
                Triggers = {
                    new DataTrigger(typeof(Frame))
                    {
                        // While the item's is_lobby_god equals "1", IsVisible becomes true. When
                        // the value changes to anything else, the setter is undone and the badge
                        // returns to its hidden default.
                        Setters = {
                            new Setter
                            {
                                // IsVisibleProperty is the inherited VisualElement property
                                // reached through the page class. It is the same BindableProperty
                                // the frame has, so the setter applies to the badge.
                                Property = IsVisibleProperty,
                                Value = new VisibilityConverter().ConvertFromInvariantString("True")
                            }
                        },
                        Binding = new Binding("is_lobby_god"),
                        Value = "1"
                    }
                }
            };

            var nickNameLabel = new Label
            {
                FontSize = (double) new FontSizeConverter().ConvertFromInvariantString("12"),
                FontAttributes = (FontAttributes) new FontAttributesConverter().ConvertFromInvariantString("Bold"),
                TextColor = new Xamarin.Forms.Color(0.686274528503418, 0.686274528503418, 0.686274528503418, 1.0),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = (TextAlignment) new TextAlignmentConverter().ConvertFromInvariantString("Center")
            };
            // The name sits next to the badge, with its grey text vertically centered to match the
            // index label.
            nickNameLabel.SetBinding(Label.TextProperty, "nick_name");

            // With Spacing 0, the badge's own 4-unit right margin is the only gap before the name.
            // A hidden badge takes no space, so the name then starts at the left edge of this
            // layout.
            var nameLayout = new StackLayout
            {
                Spacing = 0d,
                Orientation = StackOrientation.Horizontal,
                Children = { lobbyGodBadge, nickNameLabel }
            };

            // StartAndExpand and EndAndExpand push this label to the top-right of the right-hand
            // column.
            var diffTimeLabel = new Label
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontSize = (double) new FontSizeConverter().ConvertFromInvariantString("12"),
                TextColor = new Xamarin.Forms.Color(1.0, 0.46666666865348816, 0.0, 1.0)
            };
            diffTimeLabel.SetBinding(Label.TextProperty, "difftime");

            // Until its trigger fires, this button is invisible, disabled and has no text, so it
            // neither shows nor reacts to taps.
            var btnGodUpMic = new Button
            {
                TextColor = Color.Transparent,
                IsVisible = (bool) new VisibilityConverter().ConvertFromInvariantString("False"),
                WidthRequest = 30,
                IsEnabled = false,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(6, 0, 0, 0),
                FontSize = (double) new FontSizeConverter().ConvertFromInvariantString("12"),
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                StyleId = "btnGodUpMic",
                Triggers = {
                    new DataTrigger(typeof(Button))
                    {
                        // All five setters apply together, but only while entry's Text is exactly
                        // "3". Otherwise each one reverts, and the button is hidden and disabled
                        // again.
                        Setters = {
                            new Setter
                            {
                                Property = IsEnabledProperty,
                                Value = true
                            },
                            new Setter
                            {
                                Property = IsVisibleProperty,
                                Value = new VisibilityConverter().ConvertFromInvariantString("True")
                            },
                            new Setter
                            {
                                Property = Button.TextProperty,
                                Value = "上麦"
                            },
                            new Setter
                            {
                                Property = Button.BorderWidthProperty,
                                Value = 1.0
                            },
                            new Setter
                            {
                                Property = Button.TextColorProperty,
                                Value = new Xamarin.Forms.Color(1.0, 0.46666666865348816, 0.0, 1.0)
                            }
                        },
                        Binding = new Binding("Text", source: entry),
                        Value = "3"
                    }
                }
            };
            // "." binds CommandParameter to the whole row item. The other two buttons pass only
            // user_id.
            btnGodUpMic.SetBinding(Button.CommandParameterProperty, ".");
            // Every row subscribes the same page handler, so the handler must use the sender or
            // its CommandParameter to tell rows apart.
            btnGodUpMic.Clicked += btnGodUpMic_Clicked;

            // The converter is looked up in the page's resources first and then in the
            // application's, once per row built.
            object stringToBool;
            // Whatever is found must implement IValueConverter, or the cast in the trigger's
            // binding throws while the row is being built.
            if (!Resources.TryGetValue("stringToBool", out stringToBool))
                stringToBool = Application.Current.Resources["stringToBool"];

            // Unlike the other two buttons, this one starts enabled, with its text and color
            // already set. Its trigger only makes it visible and adds a border.
            var btnBossOut = new Button
            {
                TextColor = new Xamarin.Forms.Color(1.0, 0.46666666865348816, 0.0, 1.0),
                IsVisible = (bool) new VisibilityConverter().ConvertFromInvariantString("False"),
                IsEnabled = true,
                WidthRequest = 30,
                Text = "离开",
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(6, 0, 0, 0),
                FontSize = (double) new FontSizeConverter().ConvertFromInvariantString("12"),
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                StyleId = "btnBossOut",
                Triggers = {
                    new DataTrigger(typeof(Button))
                    {
                        // The trigger converts user_id, passing entryUserID as the converter
                        // parameter, and fires only when the result equals the string "Yes".
                        // TargetNullValue supplies "No" in place of null, and "No" does not equal
                        // "Yes", so the button stays hidden.
                        Setters = {
                            new Setter
                            {
                                Property = IsEnabledProperty,
                                Value = true
                            },
                            new Setter
                            {
                                Property = IsVisibleProperty,
                                Value = new VisibilityConverter().ConvertFromInvariantString("True")
                            },
                            new Setter
                            {
                                Property = Button.TextProperty,
                                Value = "离开"
                            },
                            new Setter
                            {
                                Property = Button.BorderWidthProperty,
                                Value = 1.0
                            }
                        },
                        Binding = new Binding("user_id")
                        {
                            Converter = (IValueConverter) stringToBool,
                            TargetNullValue = "No",
                            ConverterParameter = entryUserID
                        },
                        Value = "Yes"
                    }
                }
            };
            // Here the parameter is just the row's user_id, not the whole item.
            btnBossOut.SetBinding(Button.CommandParameterProperty, "user_id");
            btnBossOut.Clicked += btnOutWait_Clicked;

            // This button has the same trigger condition as btnGodUpMic, entry's Text equal to
            // "3", so the two appear and disappear together.
            var btnGodKick = new Button
            {
                TextColor = Color.Transparent,
                BackgroundColor = Color.Transparent,
                WidthRequest = 30,
                IsVisible = (bool) new VisibilityConverter().ConvertFromInvariantString("False"),
                IsEnabled = false,
                Margin = new Thickness(6, 0, 0, 0),
                FontSize = (double) new FontSizeConverter().ConvertFromInvariantString("12"),
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                StyleId = "btnGodKick",
                Triggers = {
                    new DataTrigger(typeof(Button))
                    {
                        // These setters mirror btnGodUpMic's: they enable the button, show it, and
                        // give it text, a 1-unit border and the same color as the time label.
                        Setters = {
                            new Setter
                            {
                                Property = IsEnabledProperty,
                                Value = true
                            },
                            new Setter
                            {
                                Property = IsVisibleProperty,
                                Value = new VisibilityConverter().ConvertFromInvariantString("True")
                            },
                            new Setter
                            {
                                Property = Button.TextProperty,
                                Value = "移出"
                            },
                            new Setter
                            {
                                Property = Button.BorderWidthProperty,
                                Value = 1.0
                            },
                            new Setter
                            {
                                Property = Button.TextColorProperty,
                                Value = new Xamarin.Forms.Color(1.0, 0.46666666865348816, 0.0, 1.0)
                            }
                        },
                        Binding = new Binding("Text", source: entry),
                        Value = "3"
                    }
                }
            };
            // As with btnBossOut, the handler receives only user_id.
            btnGodKick.SetBinding(Button.CommandParameterProperty, "user_id");
            btnGodKick.Clicked += btnOut_Clicked;

            // Hidden buttons take no space in a StackLayout. The visible ones are packed together
            // toward the right end of the column.
            var buttonLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Spacing = 0d,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 36,
                BackgroundColor = Color.Transparent,
                Children = { btnGodUpMic, btnBossOut, btnGodKick }
            };

            // Each visible button takes 36 units: its 30-unit width plus a 6-unit left margin. Two
            // visible buttons therefore use 72 of this column's requested 100.
            var rightLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Spacing = 0d,
                WidthRequest = 100,
                HeightRequest = 40,
                Children = { diffTimeLabel, buttonLayout }
            };

            // The root orders its children left to right as index, avatar, name and right-hand
            // column. Spacing 0 leaves the gaps to the avatar frame's margins.
            return new StackLayout
            {
                HeightRequest = 40,
                Spacing = 0d,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 10),
                Children = { indexLabel, avatarFrame, nameLayout, rightLayout }
            };
        }
    }
}
