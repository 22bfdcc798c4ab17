/*
 * Builds the code-made visual templates the lobby page uses for its lists: a gift row, emoji cells
 * and custom emoji cells. The gift row binds the sender avatar, names and gift image from its
 * binding context, and shows the count through four digit images switched by data triggers. Emoji
 * cells send taps to Emoji_Tapped with the item as parameter. Custom and circle emoji cells share
 * one builder that adds a touch effect and sends icon taps to Emoji_Custom_Tapped with the item's
 * path. The gift and digit builders are static; the emoji builders are instance members because
 * they subscribe the page's handlers.
 */
using Acr.UserDialogs;
using FFImageLoading.Forms;
using Plugin.InputKit.Shared;
using Plugin.InputKit.Shared.Controls;
using Refractored.XamForms.PullToRefresh;
using System;
using System.Net.Http;
using Voice;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Voice.Controls;

using Voice.Helpers;

namespace Voice.ViewsWPF
{
    public partial class LobbyPage : ContentPage
    {
        // Row shown in the lobby message list when a gift is sent.
        private static ViewCell CreateGiftCell()
        {
            // AspectFill fills the whole 36x36 square, cropping if needed; the frame around it
            // does the rounding.
            var avatarImage = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 36,
                WidthRequest = 36
            };
            avatarImage.SetBinding(CachedImage.SourceProperty, "User_avatar_url");

            // CornerRadius 18 is half of the 36 side, and IsClippedToBounds with zero padding
            // clips the square avatar to a circle.
            var avatarFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                CornerRadius = 18f,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(2),
                HeightRequest = 36,
                WidthRequest = 36,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                IsClippedToBounds = true,
                Content = avatarImage
            };

            var userNameLabel = new Label
            {
                TextColor = Color.White,
                FontSize = 12,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            userNameLabel.SetBinding(Label.TextProperty, "User_name");

            // A fixed orange span is followed directly by the bound recipient name, with no
            // separator, so both read as one line under the sender name.
            var rewardSpan = new Span
            {
                Text = "打赏",
                TextColor = Color.FromHex("#F9761F")
            };
            var toUserSpan = new Span();
            toUserSpan.SetBinding(Span.TextProperty, "To_user_name");
            var rewardText = new FormattedString();
            rewardText.Spans.Add(rewardSpan);
            rewardText.Spans.Add(toUserSpan);

            var rewardLabel = new Label
            {
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                FormattedText = rewardText
            };

            var namesLayout = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(6, 0)
            };
            namesLayout.Children.Add(userNameLabel);
            namesLayout.Children.Add(rewardLabel);

            // The 160-wide row sits inside the 200-wide pill, leaving its right part free where
            // the gift strip overlaps it.
            var senderLayout = new StackLayout
            {
                Spacing = 0,
                HeightRequest = 40,
                WidthRequest = 160,
                Orientation = StackOrientation.Horizontal
            };
            senderLayout.Children.Add(avatarFrame);
            senderLayout.Children.Add(namesLayout);

            // CornerRadius 20 is half of the 40 height, which gives the sender block a pill shape.
            var senderFrame = new Frame
            {
                HasShadow = true,
                BackgroundColor = Color.FromHex("#20CB97"),
                IsClippedToBounds = true,
                CornerRadius = 20f,
                Padding = new Thickness(0),
                HeightRequest = 40,
                WidthRequest = 200,
                Content = senderLayout
            };
            // X and Y are proportional while width and height stay absolute. In the 330x60 canvas,
            // x = 0.1 × (330 − 200) = 13 and y = 0.5 × (60 − 40) = 10.
            AbsoluteLayout.SetLayoutFlags(senderFrame, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);
            AbsoluteLayout.SetLayoutBounds(senderFrame, new Rectangle(0.1, 0.5, 200, 40));

            var giftImage = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                HeightRequest = 50,
                WidthRequest = 50,
                VerticalOptions = LayoutOptions.Center
            };
            giftImage.SetBinding(CachedImage.SourceProperty, "Content.Link");

            var timesImage = new CachedImage
            {
                Aspect = Aspect.AspectFit,
                Source = ImageSource.FromFile("Assets/nx.png"),
                HeightRequest = 24,
                WidthRequest = 16,
                VerticalOptions = LayoutOptions.Center
            };

            var giftLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent
            };
            // Only Y is proportional, so the strip starts at an absolute x of 170, inside the pill
            // that spans 13 to 213. It is centred vertically: y = 0.5 × (60 − 50) = 5.
            AbsoluteLayout.SetLayoutFlags(giftLayout, AbsoluteLayoutFlags.YProportional);
            AbsoluteLayout.SetLayoutBounds(giftLayout, new Rectangle(170, 0.5, 120, 50));
            giftLayout.Children.Add(giftImage);
            giftLayout.Children.Add(timesImage);
            // Places are added in the order CountQ, CountB, CountS, CountG and read left to right.
            // A place whose bound value is not one character stays hidden, so shorter counts show
            // fewer digits.
            giftLayout.Children.Add(CreateDigitImage("CountQ"));
            giftLayout.Children.Add(CreateDigitImage("CountB"));
            giftLayout.Children.Add(CreateDigitImage("CountS"));
            giftLayout.Children.Add(CreateDigitImage("CountG"));

            // The fixed 330x60 size is what the children's absolute offsets and proportional
            // positions are computed against.
            var giftsFrame = new AbsoluteLayout
            {
                StyleId = "giftsframe",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 60,
                WidthRequest = 330,
                BackgroundColor = Color.Transparent
            };
            giftsFrame.Children.Add(senderFrame);
            giftsFrame.Children.Add(giftLayout);

            var rootLayout = new StackLayout
            {
                Spacing = 0
            };
            rootLayout.Children.Add(giftsFrame);

            return new ViewCell
            {
                View = rootLayout
            };
        }

        // Digit image bound to one place of the gift count; shown only when that place holds one character.
        private static CachedImage CreateDigitImage(string countPath)
        {
            // Starts hidden and with no source, so it shows nothing until its triggers match.
            var image = new CachedImage
            {
                Aspect = Aspect.AspectFit,
                IsVisible = false,
                HeightRequest = 24,
                WidthRequest = 16,
                VerticalOptions = LayoutOptions.Center
            };

            // Matches on the Length of the bound value. A null or empty value does not match, so
            // the image stays hidden.
            var lengthTrigger = new DataTrigger(typeof(CachedImage))
            {
                Binding = new Binding(countPath + ".Length"),
                Value = "1"
            };
            lengthTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            image.Triggers.Add(lengthTrigger);

            // Adds one trigger for each digit from 0 to 9. When the place's value equals that
            // digit's text, the source is set to the matching file; for example, "7" selects
            // Assets/n7.png. Any other value sets no source.
            for (int digit = 0; digit <= 9; digit++)
            {
                var digitTrigger = new DataTrigger(typeof(CachedImage))
                {
                    Binding = new Binding(countPath),
                    Value = digit.ToString()
                };
                digitTrigger.Setters.Add(new Setter
                {
                    Property = CachedImage.SourceProperty,
                    Value = ImageSource.FromFile("Assets/n" + digit + ".png")
                });
                image.Triggers.Add(digitTrigger);
            }

            return image;
        }

        /// <summary>
        /// The factory runs once per displayed item and builds a fresh layout, recognizer and emoji
        /// view each time.
        /// </summary>
        private DataTemplate CreateEmojiTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center
                };

                var tap = new TapGestureRecognizer();
                tap.Tapped += Emoji_Tapped;
                // Binding to "." passes the whole item as the tap parameter, not one of its
                // properties.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                layout.GestureRecognizers.Add(tap);

                var emoji = new Controls.EmojiView
                {
                    WidthRequest = 36,
                    HeightRequest = 36
                };
                // The item itself is bound as the emoji text through Label's Text property.
                emoji.SetBinding(Label.TextProperty, ".");
                layout.Children.Add(emoji);

                return layout;
            });
        }

        /// <summary>
        /// Returns a template from the same builder as the circle template, so the two lists render
        /// identically.
        /// </summary>
        private DataTemplate CreateCustomEmojiTemplate()
        {
            return new DataTemplate(BuildCustomEmojiItem);
        }

        /// <summary>
        /// Shares BuildCustomEmojiItem with the custom template, so any change to that builder
        /// affects both lists.
        /// </summary>
        private DataTemplate CreateCircleEmojiTemplate()
        {
            return new DataTemplate(BuildCustomEmojiItem);
        }

        /// <summary>
        /// Each call builds one item. It subscribes the page's handlers to new effect and
        /// recognizer instances, and binds icon, path and name from the item.
        /// </summary>
        private object BuildCustomEmojiItem()
        {
            var layout = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.Transparent,
                WidthRequest = 72,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0, 0, 0, 6)
            };

            // The effect is attached to the whole layout, so TouchEffect_TouchAction gets touches
            // across the cell, in addition to the tap on the icon.
            var touch = new Controls.Touch.TouchEffect { Capture = true };
            touch.TouchAction += TouchEffect_TouchAction;
            layout.Effects.Add(touch);

            var icon = new CachedImage
            {
                WidthRequest = 60,
                HeightRequest = 60,
                BackgroundColor = Color.Gold,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center
            };
            icon.SetBinding(CachedImage.SourceProperty, "icon");

            var tap = new TapGestureRecognizer();
            tap.Tapped += Emoji_Custom_Tapped;
            // Unlike the plain emoji template, the tap parameter here is the item's path, not the
            // item itself.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "path");
            icon.GestureRecognizers.Add(tap);
            layout.Children.Add(icon);

            // The 70-wide label fits inside the 72-wide layout. EndAndExpand pushes it to the
            // bottom, above the 6-unit bottom padding.
            var name = new Label
            {
                HeightRequest = 14,
                FontSize = 12,
                TextColor = Color.FromHex("#E7EAF0"),
                WidthRequest = 70,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            name.SetBinding(Label.TextProperty, "name");
            layout.Children.Add(name);

            return layout;
        }
    }

}
