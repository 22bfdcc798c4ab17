/*
 * Builds the lobby's boss seat in code: a tappable stack with the round avatar, head-frame overlay
 * and "老板" badge stacked in an absolute layout, above a one-row grid holding the mute and talking
 * icons and the nickname. Every per-user value comes from bindings on "user.*" paths, so the seat
 * follows whatever binding context it inherits. Only the talking icon binds to the page's own
 * BindingContext.Speakers, through the "stringToBool" converter, with a hidden label holding the
 * user id passed as the converter parameter. That hidden label is also registered by name in a
 * name scope attached to the returned stack.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using FFImageLoading.Forms;

namespace Voice.ViewsWPF
{
    public partial class LobbyPage : ContentPage
    {
        private View CreateBossSeatView()
        {
            object stringToBool;
            // The converter is looked up in the page's resources first and then in the
            // application's. If neither has it, stringToBool stays null, and the later "as
            // IValueConverter" casts give the talking triggers a null converter.
            if (!Resources.TryGetValue("stringToBool", out stringToBool) && Application.Current != null)
            {
                Application.Current.Resources.TryGetValue("stringToBool", out stringToBool);
            }

            // Never shown, but its Text tracks user.user_id. The label object itself, not its
            // text, is handed to the converter as ConverterParameter, so the converter can read
            // the current id at evaluation time.
            var labUserIDBoss = new Label
            {
                IsVisible = false,
                StyleId = "labUserIDBoss",
            };
            labUserIDBoss.SetBinding(Label.TextProperty, new Binding() { Path = "user.user_id", });

            // The 60x60 image uses AspectFill and sits inside a frame whose CornerRadius of 30 is
            // half its size, so with IsClippedToBounds the avatar is cropped to a circle.
            var avatar = new CachedImage()
            {
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFill,
                HeightRequest = 60,
                WidthRequest = 60,
            };
            avatar.SetBinding(CachedImage.SourceProperty, new Binding()
            {
                Path = "user.avatar_url",
            });

            var avatarFrame = new Frame
            {
                HasShadow = false,
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Content = avatar,
            };
            // The position is proportional and the size absolute. In the 80-high layout, the
            // 60-high frame gets y = (80 − 60) × 0.5 = 10, which centres it.
            AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0.5d, 0.5d, 60d, 60d));
            AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.PositionProportional);

            // The 80x80 head frame is declared after the avatar in the layout's children, so it is
            // drawn over it.
            var headFrame = new CachedImage()
            {
                BackgroundColor = Color.Transparent,
                WidthRequest = 80,
                HeightRequest = 80,
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFit,
            };
            AbsoluteLayout.SetLayoutBounds(headFrame, new Rectangle(0.5d, 0.5d, 80d, 80d));
            AbsoluteLayout.SetLayoutFlags(headFrame, AbsoluteLayoutFlags.PositionProportional);
            headFrame.SetBinding(CachedImage.SourceProperty, new Binding()
            {
                Mode = BindingMode.TwoWay,
                Path = "user.head_frame"
            });
            // When the bound value equals "0" the overlay is hidden. When the condition stops
            // matching, the trigger's setter is undone and IsVisible returns to its earlier value.
            headFrame.Triggers.Add(new DataTrigger(typeof(CachedImage))
            {
                Binding = new Binding() { Source = RelativeBindingSource.Self, Path = "Source.Length" },
                Value = "0",
                Setters =
                {
                    new Setter() { Property = IsVisibleProperty, Value = false }
                },
            });

            var bossBadge = new Frame
            {
                HasShadow = false,
                WidthRequest = 32,
                HeightRequest = 20,
                CornerRadius = 10,
                BackgroundColor = new Color(0.9450980424880981, 0.6039215922355652, 0.01568627543747425, 1.0),
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                IsClippedToBounds = true,
                Content = new Label()
                {
                    Text = "老板",
                    TextColor = Color.White,
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                }
            };
            // A proportional y of 1 puts the badge flush with the bottom: y = (80 − 20) × 1 = 60,
            // so it overlaps the lower part of the head frame.
            AbsoluteLayout.SetLayoutBounds(bossBadge, new Rectangle(0.5d, 1d, 32d, 20d));
            AbsoluteLayout.SetLayoutFlags(bossBadge, AbsoluteLayoutFlags.PositionProportional);

            // The icon starts visible. If user.audiomute_globa is neither "0" nor "1", neither of
            // the first two triggers applies and it stays shown.
            var muteImage = new CachedImage
            {
                Source = "Assets/lobby_jingyin.png",
                Aspect = Aspect.AspectFit,
                IsVisible = true,
                HeightRequest = 14,
                WidthRequest = 14,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 2, 2, 0),
            };
            Grid.SetRow(muteImage, 0);
            Grid.SetColumn(muteImage, 0);
            muteImage.Triggers.Add(new DataTrigger(typeof(CachedImage))
            {
                Binding = new Binding() { Path = "user.audiomute_globa" },
                Value = "0",
                Setters =
                {
                    new Setter() { Property = IsVisibleProperty, Value = false }
                },
            });
            muteImage.Triggers.Add(new DataTrigger(typeof(CachedImage))
            {
                Binding = new Binding() { Path = "user.audiomute_globa" },
                Value = "1",
                Setters =
                {
                    new Setter() { Property = IsVisibleProperty, Value = true }
                },
            });
            // A seat whose user_id is "0" is hidden regardless of the mute flag, which keeps the
            // icon off when the seat has that id.
            muteImage.Triggers.Add(new DataTrigger(typeof(CachedImage))
            {
                Binding = new Binding() { Path = "user.user_id" },
                Value = "0",
                Setters =
                {
                    new Setter() { Property = IsVisibleProperty, Value = false }
                },
            });

            // Shares row 0, column 0 with the mute icon, so both are drawn in the same 16-wide
            // cell.
            var talkingImage = new CachedImage
            {
                Source = "Assets/lobby_talking.png",
                Margin = new Thickness(0, 2, 0, 0),
                Aspect = Aspect.AspectFit,
                IsVisible = false,
                HeightRequest = 14,
                WidthRequest = 14,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Start,
            };
            Grid.SetRow(talkingImage, 0);
            Grid.SetColumn(talkingImage, 0);
            // Source = this binds to the page rather than to the seat's context, and the path
            // reaches the page's BindingContext.Speakers. A null result is replaced by "No"
            // through TargetNullValue, which then matches the hiding trigger below.
            talkingImage.Triggers.Add(new DataTrigger(typeof(CachedImage))
            {
                Binding = new Binding() { Source = this, Converter = stringToBool as IValueConverter, ConverterParameter = labUserIDBoss, TargetNullValue = "No", Path = "BindingContext.Speakers" },
                Value = "Yes",
                Setters =
                {
                    new Setter() { Property = IsVisibleProperty, Value = true }
                },
            });
            // A converter result other than "Yes" or "No" matches neither trigger and leaves the
            // icon at its initial hidden state.
            talkingImage.Triggers.Add(new DataTrigger(typeof(CachedImage))
            {
                Binding = new Binding() { Source = this, Converter = stringToBool as IValueConverter, ConverterParameter = labUserIDBoss, TargetNullValue = "No", Path = "BindingContext.Speakers" },
                Value = "No",
                Setters =
                {
                    new Setter() { Property = IsVisibleProperty, Value = false }
                },
            });

            // The 96-unit width equals the grid's middle column, so centred text fills exactly
            // that cell.
            var nickName = new Label()
            {
                TextColor = Color.White,
                FontSize = 12,
                WidthRequest = 96,
                BackgroundColor = Color.Transparent,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
            };
            nickName.SetBinding(Label.TextProperty, new Binding("user.nick_name"));
            Grid.SetRow(nickName, 0);
            Grid.SetColumn(nickName, 1);

            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += TapGestureRecognizer_Tapped_Boss;
            // Each tap carries the seat's current user id as CommandParameter, bound from the same
            // context as the rest of the seat.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding() { Path = "user.user_id", });

            // The width of 124 equals the grid's columns, 16 + 96 + 12. The height of 130 leaves
            // room for the 80-high overlay, the 10-unit grid margin and the name row.
            var stack = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 124,
                BackgroundColor = Color.Transparent,
                HeightRequest = 130,
                Margin = new Thickness(20, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                GestureRecognizers =
                {
                    tapGesture
                },
                Children =
                {
                    new AbsoluteLayout
                    {
                        // The height of 80 matches the head frame. Child order sets the drawing
                        // order: avatar, then head frame, then badge on top.
                        HeightRequest = 80,
                        HorizontalOptions = LayoutOptions.Center,
                        Children =
                        {
                            labUserIDBoss,
                            avatarFrame,
                            headFrame,
                            bossBadge,
                        }
                    },

                    new Grid
                    {
                        RowSpacing = 0,
                        ColumnSpacing = 0,
                        HorizontalOptions = LayoutOptions.Center,
                        Margin = new Thickness(0, 10, 0, 0),
                        BackgroundColor = Color.Transparent,
                        WidthRequest = 124,
                        Padding = new Thickness(0),
                        RowDefinitions =
                        {
                            new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                        },

                        ColumnDefinitions =
                        {
                            new ColumnDefinition {Width = new GridLength(16, GridUnitType.Absolute)},
                            new ColumnDefinition {Width = new GridLength(96, GridUnitType.Absolute)},
                            new ColumnDefinition {Width = new GridLength(12, GridUnitType.Absolute)},
                        },

                        Children =
                        {
                            muteImage,
                            talkingImage,
                            nickName,
                        }
                    }
                }
            };
            // Mirrors the user id onto TabIndex, so the tab order of seats follows their ids.
            stack.SetBinding(VisualElement.TabIndexProperty, new Binding() { Path = "user.user_id", });

            // Registering the hidden label in a scope attached to the stack lets it be found as
            // "labUserIDBoss" from this seat's elements.
            var nameScope = new NameScope();
            NameScope.SetNameScope(stack, nameScope);
            ((INameScope)nameScope).RegisterName("labUserIDBoss", labUserIDBoss);

            // The stack is returned unattached; nothing here adds it to the page.
            return stack;
        }
    }
}
