/*
 * Builds in code the card view for a data template on MyVipPage: an image over four stacked labels
 * inside a rounded white frame. The image and three of the labels take their values from bindings
 * on the item's binding context. Tapping the frame goes to the page's CardIconList_Tapped handler,
 * with the item itself passed as the command parameter. The root field must be set before
 * LoadDataTemplate runs, because the tap subscription reads it. A name scope on the frame
 * registers the hidden count label under a name so it can be found later.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Voice.ViewsWPF
{
    public partial class MyVipPage : ContentPage
    {
        private sealed partial class VipCardTemplate
        {
            /// <summary>
            /// The page that owns the tap handler; if it is null when LoadDataTemplate runs,
            /// subscribing to Tapped throws a NullReferenceException.
            /// </summary>
            internal MyVipPage root;

            /// <summary>
            /// Each call builds a new, separate view tree, so every rendered item gets its own
            /// controls and tap recognizer. The Frame is returned typed as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The fixed 93 by 122 size with AspectFit scales the whole image to fit without
                // cropping, and the transparent background shows through any leftover space.
                var cardImage = new CachedImage
                {
                    WidthRequest = double.Parse("93", global::System.Globalization.CultureInfo.InvariantCulture),
                    HeightRequest = double.Parse("122", global::System.Globalization.CultureInfo.InvariantCulture),
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent,
                };
                // The binding paths are relative to the item set as the frame's BindingContext,
                // which the child views inherit.
                cardImage.SetBinding(CachedImage.SourceProperty, "UImage");

                var titleLabel = new Label()
                {
                        TextColor = new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1.0),
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontSize = double.Parse("16", global::System.Globalization.CultureInfo.InvariantCulture),
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");

                var explainLabel = new Label()
                {
                        TextColor = new Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1.0),
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontSize = double.Parse("14", global::System.Globalization.CultureInfo.InvariantCulture),
                };
                explainLabel.SetBinding(Label.TextProperty, "Explain");

                // It starts hidden, but its binding still keeps the text current, so making it
                // visible later shows the latest Vip value.
                var vipCount = new Label()
                {
                        TextColor = new Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1.0),
                        IsVisible = false,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontSize = double.Parse("10", global::System.Globalization.CultureInfo.InvariantCulture),
                };
                vipCount.SetBinding(Label.TextProperty, "Vip");

                // The text is fixed and not bound, so it is the same on every card; the label
                // starts hidden.
                var previewLabel = new Label()
                {
                        Text = "点击预览",
                        TextColor = new Color(0.1725490242242813, 0.6196078658103943, 1.0, 1.0),
                        IsVisible = false,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontSize = double.Parse("14", global::System.Globalization.CultureInfo.InvariantCulture),
                };

                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += root.CardIconList_Tapped;
                // The path "." binds the parameter to the binding context itself, so the handler
                // gets the tapped item rather than one of its properties.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                // Zero padding plus IsClippedToBounds makes the content, including the image,
                // follow the frame's 10 corner radius inside the fixed 130 by 192 size.
                var frame = new Frame
                {
                    Content = new StackLayout
                    {
                        Children =
                        {
                            cardImage,
                            new StackLayout
                            {
                                Children =
                                {
                                    titleLabel,
                                    explainLabel,
                                    vipCount,
                                    previewLabel,
                                },
                                Margin = new Thickness(0.0, 10.0),
                                HorizontalOptions = LayoutOptions.Center,
                                Spacing = double.Parse("0", global::System.Globalization.CultureInfo.InvariantCulture),
                            },
                        },
                        Spacing = double.Parse("0", global::System.Globalization.CultureInfo.InvariantCulture),
                    },
                    GestureRecognizers =
                    {
                        tapGesture,
                    },
                    HasShadow = false,
                    Padding = new Thickness(0.0),
                    IsClippedToBounds = true,
                    BackgroundColor = Color.White,
                    HeightRequest = double.Parse("192", global::System.Globalization.CultureInfo.InvariantCulture),
                    Margin = new Thickness(8.0, 0.0, 8.0, 16.0),
                    BorderColor = Color.White,
                    WidthRequest = double.Parse("130", global::System.Globalization.CultureInfo.InvariantCulture),
                    CornerRadius = float.Parse("10", global::System.Globalization.CultureInfo.InvariantCulture),
                };

                // Giving the frame its own scope lets a lookup by name on this card return its own
                // vipCount label, not a label from another card.
                var nameScope = new NameScope();
                NameScope.SetNameScope(frame, nameScope);
                ((INameScope)nameScope).RegisterName("vipcount", vipCount);
                // The StyleId is set only when it is null, so an id given earlier is not replaced.
                if (vipCount.StyleId == null)
                {
                    vipCount.StyleId = "vipcount";
                }

                return frame;
            }
        }

        private sealed partial class ItemTemplate
        {
            internal object[] parentValues;
            internal MyVipPage root;

            public ItemTemplate()
            {
            }
        }
    }
}
