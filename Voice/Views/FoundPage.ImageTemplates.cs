/*
 * Builds Xamarin.Forms data templates that show an item's image at several sizes. Every template
 * calls CreateTappableImage, which binds the image source to the item's img_url and raises
 * Image_Tapped with the item's img_list as the command parameter. The large and small templates
 * differ only in height. The two flex templates set a FlexBasis on their root view so that a
 * FlexLayout can size each item as a fraction of the line.
 */
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugins.Toast;
using Microsoft.AspNetCore.SignalR.Client;

namespace Voice.Views {
    public partial class FoundPage : ContentPage {

        /// <summary>
        /// The bindings resolve against whatever binding context the templated item view receives.
        /// The tap recognizer takes that context from the image, so its parameter comes from the
        /// same item as the picture.
        /// </summary>
        private Image CreateTappableImage()
        {
            var image = new Image
            {
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFill
            };
            image.SetBinding(Image.SourceProperty, "img_url");

            var tap = new TapGestureRecognizer();
            tap.Tapped += Image_Tapped;
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "img_list");
            image.GestureRecognizers.Add(tap);

            return image;
        }

        private DataTemplate CreateLargeImageTemplate()
        {
            return new DataTemplate(() =>
            {
                // The layout and the image share the same 210 height. IsClippedToBounds cuts off
                // any AspectFill overflow at the layout's edge.
                var layout = new StackLayout
                {
                    Spacing = 0,
                    IsClippedToBounds = true,
                    HeightRequest = 210
                };

                var image = CreateTappableImage();
                image.MinimumWidthRequest = 80;
                image.HeightRequest = 210;

                layout.Children.Add(image);
                return layout;
            });
        }

        private DataTemplate CreateSmallImageTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Spacing = 0,
                    HeightRequest = 120,
                    IsClippedToBounds = true
                };

                var image = CreateTappableImage();
                image.MinimumWidthRequest = 80;
                image.HeightRequest = 120;

                layout.Children.Add(image);
                return layout;
            });
        }

        private DataTemplate CreateWideFlexImageTemplate()
        {
            return new DataTemplate(() =>
            {
                // The image is the template's root, so the basis goes on it directly. A relative
                // basis of 0.36 asks for 36% of the flex line.
                var image = CreateTappableImage();
                FlexLayout.SetBasis(image, new FlexBasis(0.36f, true));
                image.HeightRequest = 120;
                image.WidthRequest = 100;
                image.Margin = new Thickness(0, 6, 12, 6);

                return image;
            });
        }

        private DataTemplate CreateThirdFlexImageTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout();

                var image = CreateTappableImage();
                // The basis goes on the StackLayout because the wrapper, not the image, is the
                // FlexLayout child. A basis of 0.333 fits about three items per line.
                FlexLayout.SetBasis(layout, new FlexBasis(0.333f, true));
                image.HeightRequest = 110;
                image.WidthRequest = 110;
                image.Margin = new Thickness(0, 6, 6, 6);

                layout.Children.Add(image);
                return layout;
            });
        }
    }
}
