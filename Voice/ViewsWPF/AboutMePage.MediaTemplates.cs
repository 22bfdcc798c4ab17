/*
 * Builds the data templates this page uses to show media items. Each template property returns a
 * fresh DataTemplate whose factory lays out an Image bound to the item's "img_url", or, for video,
 * a "thumbnail_img" with a centred play icon. Every image view gets a tap recognizer from
 * AddImageTap that passes the item's "img_list" to Image_Tapped. The video template instead sends
 * "dynamic_id" to Video_Tapped. All bindings resolve against whatever item object the template is
 * applied to.
 */
using Acr.UserDialogs;
using FFImageLoading.Forms;
using Plugin.InputKit.Shared.Controls;
using Refractored.XamForms.PullToRefresh;
using System.Runtime.Serialization.Json;
using System.Web;
using Voice.Helpers;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [QueryProperty(nameof(User_id), "user_id")]
    public partial class AboutMePage : ContentPage
    {
        public class AboutMeModel
        {
            public string Image { get; set; }

        }

        /// <summary>
        /// Adds one tap recognizer per view. Its command parameter is bound to the item's img_list
        /// value, not to the img_url being displayed.
        /// </summary>
        private void AddImageTap(View view)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += Image_Tapped;
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "img_list");
            view.GestureRecognizers.Add(tap);
        }

        /// <summary>
        /// Expression-bodied property, so every read creates a new DataTemplate. Its factory runs
        /// once per realised item, so each item gets its own layout, image and recognizer.
        /// </summary>
        private DataTemplate TallImageTemplate => new DataTemplate(() =>
        {
            // The container and the image share the 210 height, and the container clips, so the
            // part of the picture that AspectFill pushes past the edges is cut off.
            var layout = new StackLayout
            {
                Spacing = 0,
                IsClippedToBounds = true,
                HeightRequest = 210
            };
            var image = new Image
            {
                MinimumWidthRequest = 80,
                HeightRequest = 210,
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFill
            };
            image.SetBinding(Image.SourceProperty, "img_url");
            AddImageTap(image);
            layout.Children.Add(image);
            return layout;
        });

        /// <summary>
        /// Same structure as the tall template, but 120 units high.
        /// </summary>
        private DataTemplate ShortImageTemplate => new DataTemplate(() =>
        {
            var layout = new StackLayout
            {
                Spacing = 0,
                HeightRequest = 120,
                IsClippedToBounds = true
            };
            var image = new Image
            {
                MinimumWidthRequest = 80,
                HeightRequest = 120,
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFill
            };
            image.SetBinding(Image.SourceProperty, "img_url");
            AddImageTap(image);
            layout.Children.Add(image);
            return layout;
        });

        private DataTemplate WideTileImageTemplate => new DataTemplate(() =>
        {
            var image = new Image
            {
                HeightRequest = 120,
                WidthRequest = 100,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 6, 12, 6),
                Aspect = Aspect.AspectFill
            };
            // Proportional basis of 0.36, so the image asks for about 36% of the parent
            // FlexLayout's main axis. This attached value only has an effect when the view is a
            // direct child of a FlexLayout.
            FlexLayout.SetBasis(image, new FlexBasis(0.36f, true));
            image.SetBinding(Image.SourceProperty, "img_url");
            AddImageTap(image);
            // The image is returned without a wrapper, so the basis set above sits on the view the
            // FlexLayout actually lays out.
            return image;
        });

        private DataTemplate SquareTileImageTemplate => new DataTemplate(() =>
        {
            var layout = new StackLayout();
            var image = new Image
            {
                HeightRequest = 110,
                WidthRequest = 110,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 6, 12, 6),
                Aspect = Aspect.AspectFill
            };
            // A basis of 0.333 asks for roughly a third of the main axis per tile.
            FlexLayout.SetBasis(image, new FlexBasis(0.333f, true));
            image.SetBinding(Image.SourceProperty, "img_url");
            AddImageTap(image);
            layout.Children.Add(image);
            return layout;
        });

        private DataTemplate VideoTemplate => new DataTemplate(() =>
        {
            var layout = new AbsoluteLayout
            {
                HeightRequest = 200,
                MinimumWidthRequest = 80,
                IsClippedToBounds = true,
                Margin = new Thickness(0, 6, 0, 0)
            };
            // The recognizer is attached to the container rather than to the thumbnail, and it
            // sends the item's dynamic_id to Video_Tapped.
            var tap = new TapGestureRecognizer();
            tap.Tapped += Video_Tapped;
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "dynamic_id");
            layout.GestureRecognizers.Add(tap);

            var thumbnail = new Image
            {
                BackgroundColor = Color.Transparent,
                MinimumWidthRequest = 80,
                HeightRequest = 200,
                Aspect = Aspect.AspectFill
            };
            thumbnail.SetBinding(Image.SourceProperty, "thumbnail_img");
            layout.Children.Add(thumbnail);

            var playIcon = new Image
            {
                Source = ImageSource.FromFile("Assets/playIcon.png"),
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFill,
                HeightRequest = 30,
                WidthRequest = 30
            };
            // PositionProportional makes X and Y fractions, so 0.5 and 0.5 centre the icon, while
            // the width and height stay absolute at 30 units.
            AbsoluteLayout.SetLayoutBounds(playIcon, new Rectangle(0.5, 0.5, 30, 30));
            AbsoluteLayout.SetLayoutFlags(playIcon, AbsoluteLayoutFlags.PositionProportional);
            layout.Children.Add(playIcon);
            return layout;
        });
    }
}
