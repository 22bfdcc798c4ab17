/*
 * Builds the item templates for a media list in code: images in stacked, flex-wrapped or grid
 * cells, and video cells showing a thumbnail with a play icon over it. Every template is a
 * factory, so each list item gets its own views and tap recognizers. Image views bind their source
 * to the item's "img_url" and pass its "img_list" to Image_Tapped through AddImageTap. Video cells
 * pass the item's "dynamic_id" to Video_Tapped instead.
 */
using System.Net.Http;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using PanCardView.EventArgs;
using Voice.Data;
using Voice.Models;
using Voice.Services;
using Voice.Utils;
using Voice.Views;
using Voice.Logic;
using System.Net.Http.Headers;
using Refractored.XamForms.PullToRefresh;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Settings;
using Xamarin.Forms.Internals;
using FFImageLoading.Forms;

namespace Voice.Views
{
    [QueryProperty(nameof(User_id), "user_id")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutMePage : ContentPage
    {
        /// <summary>
        /// Holds one image source string.
        /// </summary>
        public class AboutMeModel
        {
            public string Image { get; set; }
        }

        private DataTemplate CreateLargeImageTemplate()
        {
            // Large and small templates differ only in the height of the outer container, 210 or
            // 120.
            return new DataTemplate(() => CreateStackedImage(210));
        }

        private DataTemplate CreateSmallImageTemplate()
        {
            // The inner image still asks for a height of 210, so here the clipping container cuts
            // it down to the top 120 units.
            return new DataTemplate(() => CreateStackedImage(120));
        }

        private DataTemplate CreateFlexImageTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new CachedImage
                {
                    HeightRequest = 120,
                    WidthRequest = 100,
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(0, 6, 12, 6),
                    Aspect = Aspect.AspectFill,
                    DownsampleToViewSize = true
                };
                // A relative basis of 0.36 takes 36 percent of the FlexLayout's main axis, so two
                // cells fit a row (0.72) and a third (1.08) wraps, before margins are counted.
                FlexLayout.SetBasis(image, new FlexBasis(0.36f, true));
                image.SetBinding(CachedImage.SourceProperty, "img_url");
                AddImageTap(image);
                return image;
            });
        }

        private DataTemplate CreateGridImageTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new CachedImage
                {
                    HeightRequest = 110,
                    WidthRequest = 110,
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(0, 6, 12, 6),
                    Aspect = Aspect.AspectFill,
                    DownsampleToViewSize = true
                };
                // A basis of 0.333 is about a third of the main axis, aiming at three cells per
                // row.
                FlexLayout.SetBasis(image, new FlexBasis(0.333f, true));
                image.SetBinding(CachedImage.SourceProperty, "img_url");
                AddImageTap(image);

                // The image is wrapped in a StackLayout, which becomes the template's root view.
                var layout = new StackLayout();
                layout.Children.Add(image);
                return layout;
            });
        }

        private DataTemplate CreateVideoTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new AbsoluteLayout
                {
                    HeightRequest = 200,
                    MinimumWidthRequest = 80,
                    IsClippedToBounds = true,
                    Margin = new Thickness(0, 6, 0, 0)
                };
                // The recognizer sits on the whole layout, so a tap on either the thumbnail or the
                // play icon reaches Video_Tapped with the item's "dynamic_id" as its parameter.
                var tap = new TapGestureRecognizer();
                tap.Tapped += Video_Tapped;
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "dynamic_id");
                layout.GestureRecognizers.Add(tap);

                var thumbnail = new CachedImage
                {
                    BackgroundColor = Color.Transparent,
                    MinimumWidthRequest = 80,
                    HeightRequest = 200,
                    Aspect = Aspect.AspectFill,
                    DownsampleToViewSize = true
                };
                thumbnail.SetBinding(CachedImage.SourceProperty, "thumbnail_img");
                layout.Children.Add(thumbnail);

                var playIcon = new CachedImage
                {
                    Source = ImageSource.FromFile("playIcon.png"),
                    BackgroundColor = Color.Transparent,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 30,
                    WidthRequest = 30,
                    DownsampleToViewSize = true
                };
                // With PositionProportional only x and y are proportional: 0.5, 0.5 centres the
                // icon, while 30 by 30 stays a fixed size in device units.
                AbsoluteLayout.SetLayoutBounds(playIcon, new Rectangle(0.5, 0.5, 30, 30));
                AbsoluteLayout.SetLayoutFlags(playIcon, AbsoluteLayoutFlags.PositionProportional);
                layout.Children.Add(playIcon);
                return layout;
            });
        }

        /// <summary>
        /// The height argument sizes only the clipping container, not the image inside it.
        /// </summary>
        private View CreateStackedImage(double height)
        {
            var layout = new StackLayout
            {
                Spacing = 0,
                IsClippedToBounds = true,
                HeightRequest = height
            };
            var image = new CachedImage
            {
                MinimumWidthRequest = 80,
                HeightRequest = 210,
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFill,
                DownsampleToViewSize = true
            };
            image.SetBinding(CachedImage.SourceProperty, "img_url");
            AddImageTap(image);
            layout.Children.Add(image);
            return layout;
        }

        /// <summary>
        /// A new recognizer is made per view, so no two items share one. CommandParameter resolves
        /// against the view's inherited binding context, the list item.
        /// </summary>
        private void AddImageTap(View view)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += Image_Tapped;
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "img_list");
            view.GestureRecognizers.Add(tap);
        }
    }
}
