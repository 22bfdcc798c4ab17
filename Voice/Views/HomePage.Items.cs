/*
 * Builds the two item templates that HomePage shows in code rather than XAML. One template is a
 * tappable recommendation banner whose image comes from the item's img_url. The other is a lobby
 * tile: a rounded 96×96 icon from lobby_icon, with the lobby_name label laid over its lower edge
 * and sized to a third of a flex row. Each tap recognizer binds its CommandParameter to the item
 * itself, so the page's Recom_Tapped and TapGestureRecognizer_Lobby handlers receive the data
 * object that was tapped.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Voice.CustomCells;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;

using Voice.Models;

using PanCardView;
using Voice.ViewModels;
using Xamarin.Forms.Internals;
using FFImageLoading.Forms;
namespace Voice.Views
{

    public partial class HomePage : ContentPage
    {

        /// <summary>
        /// Every property is a string, so values such as age, amounts, counts or sort order are
        /// held as text and must be parsed by whoever reads them.
        /// </summary>
        public class HomeItemModel
        {
            public string Image { get; set; }
            public string Title { get; set; }
            public string PWImage { get; set; }
            public string PWNam { get; set; }
            public string PWSex { get; set; }
            public string PWVip { get; set; }
            public string PWAge { get; set; }
            public string PWMoney { get; set; }
            public string PWOMoney { get; set; }
            public string PWNum { get; set; }
            public string PWSort { get; set; }

        }

        private DataTemplate CreateRecomItemTemplate()
        {
            // The factory lambda runs once for each realized item, so every item gets its own
            // recognizer, image and frame instead of sharing views.
            return new DataTemplate(() =>
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += Recom_Tapped;
                // The "." path binds the whole item as CommandParameter, which the handler can
                // read from the sender recognizer.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                var image = new Xamarin.Forms.Image
                {
                    Aspect = Aspect.Fill
                };
                // Aspect.Fill stretches the picture to the 100-high frame without keeping its
                // ratio, so source images of another shape appear distorted.
                image.SetBinding(Xamarin.Forms.Image.SourceProperty, "img_url");

                var frame = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 100,
                    WidthRequest = 800,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    CornerRadius = 0,
                    BackgroundColor = Color.FromRgba(222, 222, 222, 0),
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Content = image
                };
                // The recognizer sits on the frame, so taps anywhere in the banner area fire it,
                // not only on visible image pixels.
                frame.GestureRecognizers.Add(tap);

                return new ContentView
                {
                    Content = frame
                };
            });
        }

        private DataTemplate CreateLobbyItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += TapGestureRecognizer_Lobby;
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                var icon = new CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                icon.SetBinding(CachedImage.SourceProperty, "lobby_icon");

                var iconFrame = new Frame
                {
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 96,
                    HeightRequest = 96,
                    HasShadow = false,
                    Padding = new Thickness(0),
                    CornerRadius = 10,
                    IsClippedToBounds = true,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Content = icon
                };
                AbsoluteLayout.SetLayoutFlags(iconFrame, AbsoluteLayoutFlags.None);
                // No proportional flags are set, so the icon occupies fixed device units from
                // (0,0) to (96,96) whatever the tile's width.
                AbsoluteLayout.SetLayoutBounds(iconFrame, new Rectangle(0, 0, 96, 96));

                var nameLabel = new Label
                {
                    Margin = new Thickness(6, 0, 0, 0),
                    LineBreakMode = LineBreakMode.NoWrap,
                    FontSize = 12,
                    TextColor = Color.White,
                    VerticalTextAlignment = TextAlignment.Center,
                    HeightRequest = 20
                };
                nameLabel.SetBinding(Label.TextProperty, "lobby_name");

                var nameLayout = new StackLayout
                {
                    Spacing = 0
                };
                AbsoluteLayout.SetLayoutFlags(nameLayout, AbsoluteLayoutFlags.WidthProportional);
                // Width 1 with WidthProportional means the full tile width. With y 70 and height
                // 24 the strip covers 70–94, over the icon's lower part.
                AbsoluteLayout.SetLayoutBounds(nameLayout, new Rectangle(0, 70, 1, 24));
                nameLayout.Children.Add(nameLabel);

                var tile = new AbsoluteLayout
                {
                    HeightRequest = 96,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    IsClippedToBounds = true
                };
                tile.GestureRecognizers.Add(tap);
                tile.Children.Add(iconFrame);
                // Children added later draw on top, so the name strip must be added after the icon
                // to stay visible.
                tile.Children.Add(nameLayout);

                var cell = new StackLayout
                {
                    Spacing = 0
                };
                // The relative basis of 0.333 gives each cell about a third of a FlexLayout's main
                // axis. For example, a 360-wide row yields cells of about 120.
                FlexLayout.SetBasis(cell, new FlexBasis(0.333f, true));
                cell.Children.Add(tile);

                return cell;
            });
        }

    }

  
}
