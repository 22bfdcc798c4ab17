/*
 * Builds, in code, the item template for the page's list of found videos. Each item is a white
 * rounded card with a thumbnail on top, then a caption, a pill-shaped tag showing a name and unit,
 * and an author row with avatar, nickname and a like count. Text and image sources bind by
 * property name (thumbnail_img, dynamic_txt, hb_name, hb_unit, avatar_url, nick_name) to each
 * item's binding context. Tapping anywhere on a card calls the page's FoundVideo_Tapped handler.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Microsoft.AspNetCore.SignalR.Client;
using Plugins.Toast;
using Acr.UserDialogs;
using Xamarin.Essentials;
using FFImageLoading.Forms;
using PanCardView;

using Voice.ViewModels;

using Voice.ViewsWPF;

namespace Voice.ViewsWPF
{
    public partial class FoundFPage : ContentPage
    {
        private DataTemplate CreateFoundVideoTemplate()
        {
            // The factory lambda runs for each item view the list creates, so every card gets its
            // own controls and its own tap recognizer.
            return new DataTemplate(() =>
            {
                // The URI is bound on the UriImageSource rather than on Image.Source, so
                // downloaded thumbnails are cached and reused for up to 10 days.
                var thumbnailSource = new UriImageSource
                {
                    CachingEnabled = true,
                    CacheValidity = TimeSpan.FromDays(10)
                };
                thumbnailSource.SetBinding(UriImageSource.UriProperty, "thumbnail_img");

                // The width of 160 matches the card's WidthRequest. AspectFill crops the picture
                // to fill the 160×200 box instead of letterboxing it.
                var thumbnail = new Image
                {
                    Aspect = Aspect.AspectFill,
                    WidthRequest = 160,
                    HeightRequest = 200,
                    MinimumHeightRequest = 200,
                    Source = thumbnailSource
                };

                var captionLabel = new Label
                {
                    FontSize = 14,
                    TextColor = Color.FromHex("#141418")
                };
                captionLabel.SetBinding(Label.TextProperty, "dynamic_txt");

                var tagBackground = new BoxView
                {
                    CornerRadius = 10,
                    BackgroundColor = Color.FromHex("#E7EAF0")
                };
                // Width 1 with WidthProportional means the full width of the tag layout, while the
                // height of 20 stays absolute. tagContent uses the same bounds, so the two overlap
                // exactly.
                AbsoluteLayout.SetLayoutBounds(tagBackground, new Rectangle(0, 0, 1, 20));
                AbsoluteLayout.SetLayoutFlags(tagBackground, AbsoluteLayoutFlags.WidthProportional);

                var tagNameLabel = new Label
                {
                    TextColor = Color.FromHex("#97979F"),
                    FontSize = 12,
                    HeightRequest = 20,
                    VerticalTextAlignment = TextAlignment.Center
                };
                tagNameLabel.SetBinding(Label.TextProperty, "hb_name");

                // EndAndExpand pushes the unit label to the right end of the tag row, leaving the
                // name at the left.
                var tagUnitLabel = new Label
                {
                    TextColor = Color.FromHex("#E2442B"),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    FontSize = 12,
                    HeightRequest = 20,
                    VerticalTextAlignment = TextAlignment.Center
                };
                tagUnitLabel.SetBinding(Label.TextProperty, "hb_unit");

                var tagContent = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(6, 0)
                };
                AbsoluteLayout.SetLayoutBounds(tagContent, new Rectangle(0, 0, 1, 20));
                AbsoluteLayout.SetLayoutFlags(tagContent, AbsoluteLayoutFlags.WidthProportional);
                tagContent.Children.Add(tagNameLabel);
                tagContent.Children.Add(tagUnitLabel);

                var tagLayout = new AbsoluteLayout
                {
                    Margin = new Thickness(0, 6, 0, 10)
                };
                // AbsoluteLayout draws children in the order they are added, so the background
                // must be added before the text row to stay behind it.
                tagLayout.Children.Add(tagBackground);
                tagLayout.Children.Add(tagContent);

                var avatarButton = new ImageButton
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 30,
                    WidthRequest = 30,
                    CornerRadius = 6
                };
                avatarButton.SetBinding(ImageButton.SourceProperty, "avatar_url");

                var nickNameLabel = new Label
                {
                    TextColor = Color.FromHex("#5F5F6B"),
                    MaxLines = 1,
                    FontSize = 10,
                    VerticalTextAlignment = TextAlignment.Center,
                    HeightRequest = 40
                };
                nickNameLabel.SetBinding(Label.TextProperty, "nick_name");

                var likeIcon = new Image
                {
                    Source = "Assets/likeIcon.png",
                    HeightRequest = 14,
                    WidthRequest = 14,
                    Aspect = Aspect.AspectFit
                };

                var likeCountLabel = new Label
                {
                    Text = "5",
                    TextColor = Color.FromHex("#5F5F6B"),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                };

                var likeRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                likeRow.Children.Add(likeIcon);
                likeRow.Children.Add(likeCountLabel);

                var likeLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center
                };
                likeLayout.Children.Add(likeRow);

                // The avatar, nickname and like count sit side by side in one horizontal row.
                var authorRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 30
                };
                authorRow.Children.Add(avatarButton);
                authorRow.Children.Add(nickNameLabel);
                authorRow.Children.Add(likeLayout);

                var detailLayout = new StackLayout
                {
                    Padding = new Thickness(6),
                    Margin = new Thickness(0, 0, 0, 10),
                    Spacing = 0
                };
                // The add order sets the vertical order under the thumbnail: caption, then tag,
                // then author row. Spacing 0 leaves the gaps to each child's own margin.
                detailLayout.Children.Add(captionLabel);
                detailLayout.Children.Add(tagLayout);
                detailLayout.Children.Add(authorRow);

                var cardContent = new StackLayout
                {
                    Spacing = 0
                };
                cardContent.Children.Add(thumbnail);
                cardContent.Children.Add(detailLayout);

                // The recognizer is attached to the Frame, so a tap on any part of the card,
                // including the thumbnail, raises FoundVideo_Tapped.
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += FoundVideo_Tapped;

                // Zero padding lets the thumbnail reach the card edges. IsClippedToBounds together
                // with CornerRadius 10 trims the thumbnail's corners to the rounded frame.
                var card = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.White,
                    CornerRadius = 10,
                    WidthRequest = 160,
                    Padding = new Thickness(0),
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Content = cardContent
                };
                card.GestureRecognizers.Add(tapGesture);

                // The card is returned inside a plain StackLayout, which becomes the root view of
                // each list item.
                var itemLayout = new StackLayout();
                itemLayout.Children.Add(card);
                return itemLayout;
            });
        }
    }
}
