/*
 * Builds the row template for a list of backpack rewards: each row shows a rounded 50x50 image
 * beside the reward's name, with a quantity and a fixed usage hint beneath it. The template is
 * built from a factory lambda, so each row gets its own new set of views. All values come from
 * bindings to reward_img, reward_name and reward_num on the row's binding context.
 */
using System;
using System.Net.Http;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Voice.Local;
using Voice.Model;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views {
    public partial class MyBackpackPage : ContentPage {

        /// <summary>
        /// Reads no page state, so it can be called at any point; the lambda runs whenever the
        /// template's consumer creates a row.
        /// </summary>
        private DataTemplate CreateRewardItemTemplate () {
            return new DataTemplate (() => {
                // DownsampleToViewSize makes the image decode at the 50x50 requested size rather
                // than at its full source resolution.
                var rewardImage = new CachedImage {
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 50,
                    WidthRequest = 50,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                rewardImage.SetBinding (CachedImage.SourceProperty, "reward_img");
                // The bitmap corners are rounded by 6, and the frame below clips with the same
                // radius of 6, so the image and its container keep matching corners.
                rewardImage.Transformations.Add (new CornersTransformation {
                    CornersTransformType = CornerTransformType.AllRounded,
                    BottomLeftCornerSize = 6,
                    BottomRightCornerSize = 6,
                    TopLeftCornerSize = 6,
                    TopRightCornerSize = 6
                });

                var imageFrame = new Frame {
                    HasShadow = false,
                    Padding = 0,
                    HeightRequest = 50,
                    WidthRequest = 50,
                    CornerRadius = 6,
                    IsClippedToBounds = true,
                    Content = rewardImage
                };

                var nameLabel = new Label {
                    TextColor = Color.FromHex ("#141418"),
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    VerticalTextAlignment = TextAlignment.Center
                };
                nameLabel.SetBinding (Label.TextProperty, "reward_name");

                var numSpan = new Span ();
                // The format "{0,-6}" left-aligns the number and pads it to at least six
                // characters, so 3 becomes "3" plus five spaces and the hint that follows starts
                // at a steady offset; numbers longer than six characters are not cut.
                numSpan.SetBinding (Span.TextProperty, new Binding ("reward_num", stringFormat: "{0,-6}"));
                var numText = new FormattedString ();
                // This fixed "Quantity:" prefix comes before the bound number span.
                numText.Spans.Add (new Span { Text = "数量:" });
                numText.Spans.Add (numSpan);

                var numLabel = new Label {
                    TextColor = Color.FromHex ("#5F5F6B"),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    FormattedText = numText
                };

                var hintText = new FormattedString ();
                hintText.Spans.Add (new Span { Text = "此礼物请在聊天室内使用" });

                var hintLabel = new Label {
                    TextColor = Color.FromHex ("#5F5F6B"),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    FormattedText = hintText
                };

                // EndAndExpand pushes the quantity-and-hint line to the bottom of the info column,
                // under the name.
                var detailLayout = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                detailLayout.Children.Add (numLabel);
                detailLayout.Children.Add (hintLabel);

                var infoLayout = new StackLayout {
                    Spacing = 0
                };
                infoLayout.Children.Add (nameLabel);
                infoLayout.Children.Add (detailLayout);

                var contentLayout = new StackLayout {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness (6, 0, 0, 0)
                };
                contentLayout.Children.Add (infoLayout);

                var rootLayout = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    Padding = 10,
                    BackgroundColor = Color.White,
                    VerticalOptions = LayoutOptions.Center
                };
                // The image is added first so it sits at the left of the row, with the text block
                // to its right.
                rootLayout.Children.Add (imageFrame);
                rootLayout.Children.Add (contentLayout);

                return rootLayout;
            });
        }
    }
}
