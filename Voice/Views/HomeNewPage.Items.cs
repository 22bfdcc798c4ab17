/*
 * Defines a bindable item record of string fields and a factory for a data template that shows an
 * item's Image value as a rounded, clipped picture. The template reaches the model only through
 * the property name "Image", so renaming that property leaves the picture empty.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    public partial class HomeNewPage : ContentPage
    {
        /// <summary>
        /// All fields are plain strings with no change notification, so edits made after binding do
        /// not reach the view.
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
            public string PWNum{ get; set; }
            public string PWSort { get; set; }
        }

        private static DataTemplate CreateImageItemTemplate()
        {
            // The lambda runs each time the template creates content, so each item gets its own
            // image, frame and view.
            return new DataTemplate(() =>
            {
                var image = new Image { Aspect = Aspect.Fill };
                image.SetBinding(Image.SourceProperty, "Image");

                // The frame clips to its 10-unit rounded corners, and with zero padding the
                // stretched image fills it edge to edge.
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

                return new ContentView { Content = frame };
            });
        }
    }
}
