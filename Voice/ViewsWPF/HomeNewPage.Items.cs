/*
 * Defines the item model for the home page and a data template for ad items. The template's
 * factory runs for each item, building an image bound to the item's Image property inside a
 * rounded white frame, wrapped in a ContentView.
 */
using Acr.UserDialogs;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Refractored.XamForms.PullToRefresh;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class HomeNewPage : ContentPage
    {
        /// <summary>
        /// Plain string property bag used as a binding source by property name; of these, only
        /// Image is bound in the ad template.
        /// </summary>
        public class HomeItemModel
        {
            public string Image { set; get; }
            public string Title { set; get; }

            public string PWImage { set; get; }
            public string PWNam { set; get; }
            public string PWSex { set; get; }
            public string PWVip  { set; get; }
            public string PWAge  { set; get; }
            public string PWMoney { set; get; }
            public string PWOMoney { set; get; }

            public string PWNum { set; get; }
            public string PWSort { set; get; }
        }

        private static DataTemplate CreateAdTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new Image
                {
                    Aspect = Aspect.Fill
                };
                // The path must match the property name HomeItemModel.Image exactly; after a
                // rename the binding shows no image and raises no error.
                image.SetBinding(Image.SourceProperty, "Image");

                var frame = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 150,
                    WidthRequest = 800,
                    HorizontalOptions = LayoutOptions.Center,
                    Padding = new Thickness(0),
                    BackgroundColor = Color.White,
                    HasShadow = false,
                    IsClippedToBounds = true,
                    CornerRadius = 10,
                    Content = image
                };

                return new ContentView
                {
                    Content = frame
                };
            });
        }
    }
}
