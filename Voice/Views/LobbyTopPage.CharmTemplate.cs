/*
 * Builds in code the row shown for one leaderboard entry: a rank marker, a round avatar, a
 * nickname above an age badge tinted by sex, and an amount on the right. LoadDataTemplate returns
 * a new ViewCell whose controls bind to index, avatar_url, nick_name, sexuality, age and amount on
 * the row's binding context. The rank slot stacks an image over a number label. Triggers keyed on
 * the label's own text show the image and hide the number for ranks "1" to "3". The outer rows
 * then lay everything out from left to right.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;

namespace Voice.Views
{
    public partial class LobbyTopPage : ContentPage
    {
        /// <summary>
        /// Holds no state; its one method builds every row, so each rendered cell gets its own
        /// controls.
        /// </summary>
        private sealed class RankItemTemplate
        {
            /// <summary>
            /// Returns object rather than ViewCell, which lets it serve as a factory for a
            /// DataTemplate. It must create a new control tree on every call, because a view can
            /// belong to only one parent and rows cannot share controls.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The plain rank number is visible by default, so ranks above 3 show only this
                // label; the triggers below hide it for the top three.
                var indexLabel = new Label
                {
                    IsVisible = true,
                    FontSize = 18,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = new Color(178 / 255.0, 178 / 255.0, 178 / 255.0, 1.0),
                    HeightRequest = 20,
                    WidthRequest = 40,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // There is no converter, so Text holds the string form of index, such as "2", and
                // every trigger below compares against that string.
                indexLabel.SetBinding(Label.TextProperty, new Binding("index"));

                // Starts hidden; only the three triggers below can make it visible, so it appears
                // just for ranks 1 to 3.
                var rankImage = new CachedImage
                {
                    IsVisible = false,
                    HeightRequest = 30,
                    WidthRequest = 30,
                    BackgroundColor = Color.Transparent,
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Center
                };
                // The file name comes from the rank: index 1 gives "lobbytop1.png". A rank such as
                // 7 still gets a source, "lobbytop7.png", but the image stays hidden.
                rankImage.SetBinding(CachedImage.SourceProperty, new Binding("index", stringFormat: "lobbytop{0}.png"));
                // Binds to the label's Text rather than the binding context, so the image and the
                // label react to the same string. When the text stops matching, the trigger puts
                // IsVisible back to false.
                rankImage.Triggers.Add(new DataTrigger(typeof(CachedImage))
                {
                    Binding = new Binding("Text", source: indexLabel),
                    Value = "1",
                    Setters = {
                        new Setter () {
                            Property = VisualElement.IsVisibleProperty,
                            Value = true
                        }
                    }
                });
                rankImage.Triggers.Add(new DataTrigger(typeof(CachedImage))
                {
                    Binding = new Binding("Text", source: indexLabel),
                    Value = "2",
                    Setters = {
                        new Setter () {
                            Property = VisualElement.IsVisibleProperty,
                            Value = true
                        }
                    }
                });
                rankImage.Triggers.Add(new DataTrigger(typeof(CachedImage))
                {
                    Binding = new Binding("Text", source: indexLabel),
                    Value = "3",
                    Setters = {
                        new Setter () {
                            Property = VisualElement.IsVisibleProperty,
                            Value = true
                        }
                    }
                });

                // These triggers mirror the image triggers, so for any index exactly one of the
                // number and the badge image is visible. The label binds to its own Text to do
                // this.
                indexLabel.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Text", source: indexLabel),
                    Value = "1",
                    Setters = {
                        new Setter () {
                            Property = VisualElement.IsVisibleProperty,
                            Value = false
                        }
                    }
                });
                indexLabel.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Text", source: indexLabel),
                    Value = "2",
                    Setters = {
                        new Setter () {
                            Property = VisualElement.IsVisibleProperty,
                            Value = false
                        }
                    }
                });
                indexLabel.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Text", source: indexLabel),
                    Value = "3",
                    Setters = {
                        new Setter () {
                            Property = VisualElement.IsVisibleProperty,
                            Value = false
                        }
                    }
                });

                // A fixed, clipped 40x40 slot holds either the 30pt image or the 20pt label in the
                // same place, so the avatar column lines up on every row. The right margin of 6
                // separates it from the avatar.
                var rankStackLayout = new StackLayout
                {
                    Spacing = 0,
                    WidthRequest = 40,
                    HeightRequest = 40,
                    IsClippedToBounds = true,
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 6, 0),
                    Children = { rankImage, indexLabel }
                };

                // Drawn at 50x50 and cropped to a circle by the transformation.
                // DownsampleToViewSize decodes the image at the view's size rather than at full
                // resolution.
                var avatarImage = new CachedImage
                {
                    IsVisible = true,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.Center,
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 50,
                    WidthRequest = 50,
                    VerticalOptions = LayoutOptions.Center,
                    Transformations = { new CircleTransformation() }
                };
                avatarImage.SetBinding(CachedImage.SourceProperty, new Binding("avatar_url"));

                var nickNameLabel = new Label
                {
                    TextColor = new Color(51 / 255.0, 51 / 255.0, 51 / 255.0, 1.0),
                    FontSize = 14,
                    HeightRequest = 20,
                    VerticalTextAlignment = TextAlignment.Center
                };
                nickNameLabel.SetBinding(Label.TextProperty, new Binding("nick_name"));

                // Defaults to sexWIcon.png. When no trigger matches, the source returns to this
                // default, so only a sexuality of "1" visibly changes it, to sexMIcon.png. A value
                // of "0" sets the same icon as the default.
                var sexImage = new Image
                {
                    BackgroundColor = Color.Transparent,
                    Source = new Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString("sexWIcon.png") as ImageSource,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 10,
                    HeightRequest = 10,
                    Aspect = Aspect.AspectFit,
                    Triggers = {
                        new DataTrigger (typeof (Image)) {
                            Binding = new Binding("sexuality"),
                            Value = "0",
                            Setters = {
                                new Setter() {
                                    Property = Image.SourceProperty,
                                    Value = new Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString("sexWIcon.png")
                                }
                            }
                        },
                        new DataTrigger (typeof (Image)) {
                            Binding = new Binding("sexuality"),
                            Value = "1",
                            Setters = {
                                new Setter() {
                                    Property = Image.SourceProperty,
                                    Value = new Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString("sexMIcon.png")
                                }
                            }
                        }
                    }
                };

                // White text is readable because it sits on the coloured age badge below.
                var ageLabel = new Label
                {
                    FontSize = 10,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                ageLabel.SetBinding(Label.TextProperty, new Binding("age"));

                // A pill-shaped badge: with HeightRequest 14 and CornerRadius 7, both ends are
                // fully rounded. The default pink matches the "0" trigger, so any sexuality other
                // than "1" shows pink, and "1" switches to blue.
                var ageFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6, 0),
                    Margin = new Thickness(0, 0, 4, 0),
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.Start,
                    CornerRadius = 7,
                    BackgroundColor = new Color(249 / 255.0, 60 / 255.0, 176 / 255.0, 1.0),
                    HeightRequest = 14,
                    Triggers = {
                        new DataTrigger (typeof (Frame)) {
                            // The setter repeats the default colour, so this trigger changes
                            // nothing visible; it only states the "0" case explicitly.
                            Binding = new Binding("sexuality"),
                            Value = "0",
                            Setters = {
                                new Setter() {
                                    Property = VisualElement.BackgroundColorProperty,
                                    Value = new Color(249 / 255.0, 60 / 255.0, 176 / 255.0, 1.0)
                                }
                            }
                        },
                        new DataTrigger (typeof (Frame)) {
                            Binding = new Binding("sexuality"),
                            Value = "1",
                            Setters = {
                                new Setter() {
                                    // This is the only case that changes the badge, from pink to
                                    // blue, in step with the male icon set by the image trigger.
                                    Property = VisualElement.BackgroundColorProperty,
                                    Value = new Color(53 / 255.0, 165 / 255.0, 249 / 255.0, 1.0)
                                }
                            }
                        }
                    },
                    Content = new StackLayout
                    {
                        Spacing = 0,
                        Orientation = StackOrientation.Horizontal,
                        Children = { sexImage, ageLabel }
                    }
                };

                // Stacks the nickname above the badge; with no Orientation set, the stack is
                // vertical.
                var userStackLayout = new StackLayout
                {
                    Spacing = 0,
                    Children = { nickNameLabel, ageFrame }
                };

                // EndAndExpand pushes the amount to the right edge of the horizontal row, with the
                // user column taking the space on the left.
                var amountLabel = new Label
                {
                    FontSize = 18,
                    TextColor = new Color(255 / 255.0, 112 / 255.0, 173 / 255.0, 1.0),
                    HeightRequest = 20,
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    BackgroundColor = Color.Transparent
                };
                amountLabel.SetBinding(Label.TextProperty, new Binding("amount"));

                // FillAndExpand lets this row use all the width left after the rank slot and the
                // avatar. The left margin of 10 keeps the text off the avatar.
                var horizonStackLayout = new StackLayout
                {
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(10, 0, 0, 0),
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 40,
                    Children = { userStackLayout, amountLabel }
                };

                // IsEnabled false disables the cell, so tapping a row does not select it. The
                // bottom margin of 10 puts a gap between consecutive rows.
                return new ViewCell
                {
                    IsEnabled = false,
                    View = new StackLayout
                    {
                        Spacing = 0,
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center,
                        Margin = new Thickness(0, 0, 0, 10),
                        Children = { rankStackLayout, avatarImage, horizonStackLayout }
                    }
                };
            }
        }
    }
}
