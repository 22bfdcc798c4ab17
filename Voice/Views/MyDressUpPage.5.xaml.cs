/*
 * Builds in code the tile for one item in a flex grid: a rounded card with the item's image, its
 * title, a progress line, and a VIP label and selection outline that both start hidden. The item's
 * UImage, Title, Explain and Vip fields bind to each chip's own binding context. The reward count
 * binds to the page's view model instead, so every chip shows the same number. Taps go to
 * HeadChip_Tapped.
 */
using System;
using Newtonsoft.Json;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using System.Net.Http.Headers;
using Xamarin.Essentials;
using Plugins.Toast;
using FFImageLoading.Forms;

using Image = Xamarin.Forms.Image;
using static Voice.Views.CreatePage;
using CloseIconPopup = Voice.PopUps.CloseIconPopup;
using static Voice.Views.DressupPage;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyDressUpPage : ContentPage
    {
        /// <summary>
        /// Children are added back to front, so each later child draws over the earlier ones. The
        /// selection outline is added last and ends up on top of everything.
        /// </summary>
        private object LoadHeadChipTemplate()
        {
            var chip = new AbsoluteLayout
            {
                HeightRequest = 148,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(6),
                BackgroundColor = Color.Transparent
            };
            // A relative basis of 0.5 gives each chip half of the flex line's main axis, so two
            // chips fit per row when the parent wraps.
            FlexLayout.SetBasis(chip, new FlexBasis(0.5f, true));

            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += HeadChip_Tapped;
            // Binding to "." puts the item itself into CommandParameter, so the tap handler can
            // tell which item was tapped.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            chip.GestureRecognizers.Add(tapGesture);

            var background = new BoxView
            {
                HeightRequest = 136,
                WidthRequest = 100,
                CornerRadius = new CornerRadius(16),
                BackgroundColor = Color.FromHex("#F4F6FA")
            };
            // Only X and width are proportional. The card is centred at 90% of the chip's width,
            // while its top edge (0) and height (136) are absolute.
            AbsoluteLayout.SetLayoutBounds(background, new Rectangle(0.5, 0, 0.9, 136));
            AbsoluteLayout.SetLayoutFlags(background, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
            chip.Children.Add(background);

            var image = new CachedImage
            {
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            };
            image.SetBinding(CachedImage.SourceProperty, new Binding("UImage"));
            // Only the position is proportional, so the image stays 70×70. Y is placed at 8% of
            // the free vertical space: the chip is 148 high minus 12 of padding, giving 136, and
            // 136 − 70 = 66, so the top lands about 5 units down.
            AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0.5, 0.08, 70, 70));
            AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);
            chip.Children.Add(image);

            var footer = new BoxView
            {
                HeightRequest = 80,
                WidthRequest = 100,
                BackgroundColor = Color.White,
                CornerRadius = new CornerRadius(0, 0, 15, 15)
            };
            AbsoluteLayout.SetLayoutBounds(footer, new Rectangle(0.5, 0.99, 0.89, 46));
            AbsoluteLayout.SetLayoutFlags(footer, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            chip.Children.Add(footer);

            var textStack = new StackLayout
            {
                Padding = new Thickness(0, 2, 0, 0),
                Spacing = 0
            };
            // This uses the same 46-high, 89%-wide bounds as the footer, nudged slightly higher.
            // Added after the footer, the text sits on top of the white strip.
            AbsoluteLayout.SetLayoutBounds(textStack, new Rectangle(0.5, 0.98, 0.89, 46));
            AbsoluteLayout.SetLayoutFlags(textStack, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

            var titleLabel = new Label
            {
                FontSize = 14,
                TextColor = Color.FromHex("#5F5F6B"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
            textStack.Children.Add(titleLabel);

            var progressLabel = new Label
            {
                Text = "",
                FontSize = 10,
                TextColor = Color.FromHex("#97979F"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            var progressText = new FormattedString();
            progressText.Spans.Add(new Span { Text = "(" });
            var rewardSpan = new Span();
            // The source is the page, not the item, so this reads MyChipHeadNum.reward_num from
            // the page's view model. With Explain, the label reads "(reward/Explain)".
            rewardSpan.SetBinding(Span.TextProperty, new Binding("BindingContext.MyChipHeadNum.reward_num", source: this));
            progressText.Spans.Add(rewardSpan);
            progressText.Spans.Add(new Span { Text = "/" });
            var explainSpan = new Span();
            explainSpan.SetBinding(Span.TextProperty, new Binding("Explain"));
            progressText.Spans.Add(explainSpan);
            progressText.Spans.Add(new Span { Text = ")" });
            progressLabel.FormattedText = progressText;
            textStack.Children.Add(progressLabel);

            var vipLabel = new Label
            {
                FontSize = 10,
                IsVisible = false,
                TextColor = Color.FromHex("#97979F"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            vipLabel.SetBinding(Label.TextProperty, new Binding("Vip"));
            textStack.Children.Add(vipLabel);

            chip.Children.Add(textStack);

            // This is an outline only: a transparent fill with a blue border, placed at the card's
            // own bounds. It starts hidden, and because it is added last it draws over the whole
            // card when shown.
            var selectButton = new Button
            {
                Padding = new Thickness(0),
                IsVisible = false,
                CornerRadius = 16,
                BackgroundColor = Color.Transparent,
                BorderWidth = 1,
                BorderColor = Color.FromHex("#2C9EFF")
            };
            AbsoluteLayout.SetLayoutBounds(selectButton, new Rectangle(0.5, 0, 0.9, 136));
            AbsoluteLayout.SetLayoutFlags(selectButton, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
            chip.Children.Add(selectButton);

            return chip;
        }
    }
}
