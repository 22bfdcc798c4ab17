/*
 * Builds the row layout for a list of reward items: a rounded 50x50 image, a bold name, a count
 * line and a tappable outlined button. The template factory creates every view fresh for each row
 * and binds it by name to the item's reward_img, reward_name, reward_num and fragment_total
 * properties, so the bound items must expose those names. The count line hides its slash and total
 * when fragment_total matches "0". Tapping the button calls this page's BtnUseReward_Clicked with
 * the row's item as the tap parameter.
 */
using Xamarin.Forms;

namespace Voice.Views
{
    public partial class MyBackpackPage : ContentPage
    {
        /// <summary>
        /// A new template is returned on each call rather than a cached one; the lambda inside is
        /// what the list runs to build each row's views.
        /// </summary>
        public DataTemplate LoadDataTemplate()
        {
            // The views are built inside the lambda so each row gets its own instances and its own
            // binding context; a view created outside and reused here could not sit in several
            // rows at once.
            return new DataTemplate(() =>
            {
                // DownsampleToViewSize decodes the bitmap near the 50x50 request instead of at
                // full size, and AspectFill crops the image instead of letterboxing it.
                var rewardImage = new FFImageLoading.Forms.CachedImage()
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFill,
                    Transformations =
                    {
                        new FFImageLoading.Transformations.CornersTransformation
                        {
                            // A size of 6 on all four corners matches the CornerRadius of the
                            // Frame that clips this image, so the rounded bitmap and the frame's
                            // clip line up.
                            BottomLeftCornerSize = 6,
                            BottomRightCornerSize = 6,
                            TopLeftCornerSize = 6,
                            TopRightCornerSize = 6,
                            CornersTransformType = FFImageLoading.Transformations.CornerTransformType.AllRounded,
                        },
                    },
                    HeightRequest = 50,
                    WidthRequest = 50,
                };
                // The binding looks up the property by name on the row's item; a missing or
                // misspelled name leaves the image empty rather than throwing.
                rewardImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "reward_img");

                var nameLabel = new Label()
                {
                    TextColor = Color.FromRgb(20, 20, 24),
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                // The name is bold and sits above the count line in the text column.
                nameLabel.SetBinding(Label.TextProperty, "reward_name");

                var numLabel = new Label()
                {
                    TextColor = Color.FromRgb(95, 95, 107),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                // The held amount has no trigger, so it stays visible when the total is hidden.
                numLabel.SetBinding(Label.TextProperty, "reward_num");

                // The trigger below hides this label when fragment_total matches "0", so the line
                // then shows only the held amount.
                var totalLabel = new Label()
                {
                    Triggers =
                    {
                        new DataTrigger(typeof(Label))
                        {
                            Binding = new Binding("fragment_total"),
                            Value = "0",
                            Setters =
                            {
                                new Setter
                                {
                                    Property = Label.IsVisibleProperty,
                                    Value = false
                                }
                            }
                        }
                    },
                    TextColor = Color.FromRgb(95, 95, 107),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                // The text and the trigger read the same property, so a total of "0" is still set
                // as text but not shown.
                totalLabel.SetBinding(Label.TextProperty, "fragment_total");

                // Each row gets its own recognizer, and every one of them subscribes the same page
                // handler.
                var useRewardTap = new TapGestureRecognizer();
                useRewardTap.Tapped += BtnUseReward_Clicked;
                // Binding the parameter to "." passes the whole row item, which the handler gets
                // as the tapped event's Parameter, so one handler can tell the rows apart.
                useRewardTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                // The image frame sits on the left. A horizontal stack fills the rest of the width
                // and holds the text column and the button. The button is 30 high with a radius of
                // 15, which gives it a pill shape, and EndAndExpand pushes it to the right edge.
                return new StackLayout
                {
                    BackgroundColor = Color.White,
                    Padding = 10,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,

                    Children =
                    {
                        new Frame()
                        {
                            // IsClippedToBounds with Padding 0 lets the frame's rounded corners
                            // crop the image edges, on top of the bitmap's own rounding.
                            CornerRadius = 6,
                            Padding = 0,
                            IsClippedToBounds = true,
                            HeightRequest = 50,
                            WidthRequest = 50,
                            HasShadow = false,
                            Content = rewardImage
                        },
                        new StackLayout
                        {
                            Spacing = 0,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Horizontal,
                            Margin = new Thickness(6, 0, 0, 0),
                            Children =
                            {
                                new StackLayout
                                {
                                    // Spacing 0 keeps the name and the count line close together.
                                    // EndAndExpand on the inner count row pushes it to the bottom
                                    // of this column.
                                    Spacing = 0,
                                    Children =
                                    {
                                        nameLabel,
                                        new StackLayout
                                        {
                                            Orientation = StackOrientation.Horizontal,
                                            Spacing = 0,
                                            VerticalOptions = LayoutOptions.EndAndExpand,
                                            Children =
                                            {
                                                new Label()
                                                {
                                                    // This fixed caption comes before the held amount,
                                                    // so the line reads as the caption, the amount, then
                                                    // a slash and the total.
                                                    Text = "数量:", TextColor = Color.FromRgb(95, 95, 107),
                                                    FontSize = 12, VerticalTextAlignment = TextAlignment.Center,
                                                },
                                                numLabel,
                                                new Label()
                                                {
                                                    Text = "/",
                                                    Triggers =
                                                    {
                                                        new DataTrigger(typeof(Label))
                                                        {
                                                            // This trigger is the same as the one on totalLabel,
                                                            // so the slash and the total hide and show together;
                                                            // changing only one leaves a stray slash or a bare
                                                            // number.
                                                            Binding = new Binding("fragment_total"),
                                                            Value = "0",
                                                            Setters =
                                                            {
                                                                new Setter
                                                                {
                                                                    Property = Label.IsVisibleProperty,
                                                                    Value = false
                                                                }
                                                            }
                                                        }
                                                    },
                                                    TextColor = Color.FromRgb(95, 95, 107),
                                                    FontSize = 12, VerticalTextAlignment = TextAlignment.Center,
                                                },
                                                totalLabel,
                                            }
                                        },
                                    }
                                },
                                new Frame()
                                {
                                    BackgroundColor = Color.Transparent,
                                    HasShadow = false,
                                    CornerRadius = 15,
                                    VerticalOptions = LayoutOptions.Center,
                                    Padding = 0,
                                    BorderColor = Color.FromRgb(44, 158, 255),
                                    HorizontalOptions = LayoutOptions.EndAndExpand,
                                    HeightRequest = 30,
                                    WidthRequest = 70,
                                    GestureRecognizers =
                                    {
                                        useRewardTap
                                    },
                                    Content = new Label()
                                    {
                                        Text = "合成", TextColor = Color.FromRgb(44, 158, 255),
                                        HorizontalOptions = LayoutOptions.Center,
                                        HorizontalTextAlignment = TextAlignment.Center,
                                        VerticalOptions = LayoutOptions.Center,
                                        VerticalTextAlignment = TextAlignment.Center,
                                        FontSize = 14,
                                    },
                                },
                            }
                        },
                    }
                };
            });
        }
    }
}
