/*
 * Builds, in code, the data template for one lobby card in a home-page grid. Each item is a
 * half-width cell holding a fixed-width card whose tap hands the bound lobby object to the page's
 * lobby tap handler. Inside the card, an absolute layout stacks several layers: a rounded cover
 * image, a looping "hot" badge at the top, an ID and category strip near the bottom of the cover,
 * and the lobby name and host nickname below it. All text and the image come from property-path
 * bindings resolved against each item's binding context, so the template itself keeps no per-lobby
 * state.
 */
using DLToolkit.Forms.Controls;
using Voice.CustomCells;
using Voice.Helpers;
using Refractored.XamForms.PullToRefresh;
using Voice.Models;
using System.Net.Http;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Voice.Controls;
using Rg.Plugins.Popup.Services;
using Microsoft.AspNetCore.SignalR.Client;
using FFImageLoading.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Returns a new DataTemplate on each call. The factory lambda runs once per realised item,
        /// so every card gets its own view tree and its own tap recognizer, all wired to
        /// TapGestureRecognizer_Lobby of this partial class.
        /// </summary>
        private DataTemplate CreateLobbyGridItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var item = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(4, 0, 4, 10)
                };
                // A proportional basis of 0.5 gives each item half of the FlexLayout's width, so
                // two cards share a row when the parent wraps.
                FlexLayout.SetBasis(item, new FlexBasis(0.5f, true));

                var card = new StackLayout
                {
                    Spacing = 0,
                    WidthRequest = 170,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(6, 0, 6, 10)
                };
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += TapGestureRecognizer_Lobby;
                // Binding to "." makes the whole item's binding context (the lobby object) the
                // CommandParameter. Xamarin.Forms passes that value in TappedEventArgs.Parameter,
                // which is how the handler knows which lobby was tapped.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                card.GestureRecognizers.Add(tapGesture);

                // The height of 220 must cover the deepest child: the title area ends at 168 + 44
                // = 212. IsClippedToBounds hides anything drawn past the canvas edge.
                var canvas = new AbsoluteLayout
                {
                    HeightRequest = 220,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    IsClippedToBounds = true
                };

                var coverFrame = new Frame
                {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 170,
                    HasShadow = false,
                    Padding = new Thickness(0),
                    CornerRadius = 10,
                    IsClippedToBounds = true,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Only WidthProportional is set, so a width of 1 means the full canvas width while
                // x, y and the height of 170 stay in absolute units. The hot bar, info bar and
                // title area below use the same pattern.
                AbsoluteLayout.SetLayoutFlags(coverFrame, AbsoluteLayoutFlags.WidthProportional);
                AbsoluteLayout.SetLayoutBounds(coverFrame, new Rectangle(0, 0, 1, 170));
                // AspectFill crops the picture to fill the 170-high frame. The frame's corner
                // radius and clipping round off the picture's corners.
                var cover = new CachedImage { Aspect = Aspect.AspectFill };
                cover.SetBinding(CachedImage.SourceProperty, "lobby_icon");
                coverFrame.Content = cover;
                canvas.Children.Add(coverFrame);

                var hotBar = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    HeightRequest = 26,
                    Margin = new Thickness(6, 0),
                    BackgroundColor = Color.Transparent
                };
                AbsoluteLayout.SetLayoutFlags(hotBar, AbsoluteLayoutFlags.WidthProportional);
                // At y 4 the hot bar lies over the top of the cover. It is added to the canvas
                // after the cover frame, so it draws on top of it.
                AbsoluteLayout.SetLayoutBounds(hotBar, new Rectangle(0, 4, 1, 26));

                var hotFrame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true,
                    HeightRequest = 20,
                    CornerRadius = 10,
                    BackgroundColor = Color.FromHex("#66E7EAF0"),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start
                };
                var hotStack = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(6, 0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                var hotAnimation = new AnimationView
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 0, 6, 0),
                    HeightRequest = 16,
                    WidthRequest = 16
                };
                // Playing and looping are switched on directly, without bindings. The animation
                // source is a fixed remote JSON address, the same for every card.
                hotAnimation.SetValue(AnimationView.IsPlayingProperty, true);
                hotAnimation.SetValue(AnimationView.LoopProperty, true);
                hotAnimation.SetValue(AnimationView.AnimationProperty, "https://app.example/app/hotanimation.json");
                hotStack.Children.Add(hotAnimation);
                var hotLabel = new Label
                {
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.White
                };
                // The "hot" value is shown as it is, with no format string, so a null value leaves
                // the label blank.
                hotLabel.SetBinding(Label.TextProperty, "hot");
                hotStack.Children.Add(hotLabel);
                hotFrame.Content = hotStack;
                hotBar.Children.Add(hotFrame);
                canvas.Children.Add(hotBar);

                var infoBar = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(6, 0),
                    BackgroundColor = Color.Transparent
                };
                AbsoluteLayout.SetLayoutFlags(infoBar, AbsoluteLayoutFlags.WidthProportional);
                // A y of 140 with a height of 20 places the strip inside the 170-high cover,
                // ending 10 units above its bottom edge.
                AbsoluteLayout.SetLayoutBounds(infoBar, new Rectangle(0, 140, 1, 20));

                var idFrame = new Frame
                {
                    HasShadow = true,
                    Padding = new Thickness(0),
                    HeightRequest = 20,
                    CornerRadius = 10,
                    BackgroundColor = Color.FromHex("#66E7EAF0"),
                    VerticalOptions = LayoutOptions.Center
                };
                var idLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(6, 0),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.White
                };
                // stringFormat puts a fixed prefix in front of the bound id. For example, a
                // lobby_id of 1024 renders as that prefix followed by 1024.
                idLabel.SetBinding(Label.TextProperty, "lobby_id", stringFormat: "ID：{0}");
                idFrame.Content = idLabel;
                infoBar.Children.Add(idFrame);

                // EndAndExpand pushes this 40-wide pill to the right end of the strip while the ID
                // pill stays on the left. Because the width is fixed and the frame clips, category
                // text that is too long is cut off.
                var categoryFrame = new Frame
                {
                    HasShadow = false,
                    WidthRequest = 40,
                    Padding = new Thickness(0),
                    BackgroundColor = Color.FromHex("#2C9EFF"),
                    HeightRequest = 20,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    IsClippedToBounds = true,
                    CornerRadius = 10
                };
                var categoryLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.White
                };
                categoryLabel.SetBinding(Label.TextProperty, "category");
                categoryFrame.Content = categoryLabel;
                infoBar.Children.Add(categoryFrame);
                canvas.Children.Add(infoBar);

                var titleArea = new StackLayout { Spacing = 0 };
                AbsoluteLayout.SetLayoutFlags(titleArea, AbsoluteLayoutFlags.WidthProportional);
                // The title area starts at y 168, just above the cover's bottom edge at 170, and
                // the name row's top margin of 8 moves the name clear of the cover.
                AbsoluteLayout.SetLayoutBounds(titleArea, new Rectangle(0, 168, 1, 44));

                var nameRow = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 8, 0, 0)
                };
                // NoWrap keeps a long lobby name on a single 20-high line instead of growing the
                // row.
                var nameLabel = new Label
                {
                    LineBreakMode = LineBreakMode.NoWrap,
                    FontSize = 16,
                    TextColor = Color.FromHex("#141418"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HeightRequest = 20
                };
                nameLabel.SetBinding(Label.TextProperty, "lobby_name");
                nameRow.Children.Add(nameLabel);
                titleArea.Children.Add(nameRow);

                var hostLabel = new Label
                {
                    LineBreakMode = LineBreakMode.NoWrap,
                    FontSize = 12,
                    Margin = new Thickness(0, 4, 0, 0),
                    TextColor = Color.FromHex("#777777"),
                    HeightRequest = 20,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The host nickname uses the same single-line rule, in smaller grey text under the
                // name.
                hostLabel.SetBinding(Label.TextProperty, "cs_nick_name");
                titleArea.Children.Add(hostLabel);
                canvas.Children.Add(titleArea);

                // The canvas sits inside the card, so the tap recognizer on the card covers the
                // whole 170-wide visual. The outer item, which carries the flex basis, centres the
                // card within its half-width cell.
                card.Children.Add(canvas);
                item.Children.Add(card);
                return item;
            });
        }
    }
}
