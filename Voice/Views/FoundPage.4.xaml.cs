/*
 * Builds the page from its XAML and defines three code-built item templates: two video tiles and
 * one full-bleed recommendation image. Each template returns a factory, so every rendered item
 * gets its own views and tap recognizer, bound to that item's data. Video tiles pass the item's
 * dynamic_id to Video_Tapped, while recommendation tiles pass the whole item to Recom_Tapped.
 */
using PanCardView;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoundPage : ContentPage
    {
        public FoundPage()
        {
            // Must run first, since it creates the elements declared in the page's XAML.
            InitializeComponent();
            
        }

        /// <summary>
        /// Produces a fixed 200-high tile whose thumbnail, caption and play icon are stacked in one
        /// AbsoluteLayout, with later children drawn on top.
        /// </summary>
        private DataTemplate CreateVideoTemplate()
        {
            // The lambda runs once per item, so the gesture subscription and bindings below are
            // made again for each created tile.
            return new DataTemplate(() =>
            {
                var layout = new AbsoluteLayout
                {
                    HeightRequest = 200,
                    MinimumWidthRequest = 80,
                    IsClippedToBounds = true,
                    Margin = new Thickness(0, 6, 0, 0)
                };

                var tap = new TapGestureRecognizer();
                tap.Tapped += Video_Tapped;
                // The item's dynamic_id becomes the recognizer's CommandParameter, which
                // Xamarin.Forms hands to Video_Tapped as TappedEventArgs.Parameter.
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
                // With no layout bounds set, the thumbnail sits at the top-left at its requested
                // size, and IsClippedToBounds trims AspectFill overflow.
                layout.Children.Add(thumbnail);

                var caption = new Label
                {
                    TextColor = Color.Red,
                    HeightRequest = 20,
                    FontSize = 16,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                caption.SetBinding(Label.TextProperty, "thumbnail_img_dynamic");
                // Added after the thumbnail so the caption text draws over the image.
                layout.Children.Add(caption);

                var playIcon = new Image
                {
                    Source = "playIcon.png",
                    BackgroundColor = Color.Transparent,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 30,
                    WidthRequest = 30
                };
                // Size is an absolute 30 by 30 and only the position is proportional, so 0.5
                // centers the icon. For example, on the 200-high tile it lands at y = (200 - 30) *
                // 0.5 = 85.
                AbsoluteLayout.SetLayoutBounds(playIcon, new Rectangle(0.5, 0.5, 30, 30));
                AbsoluteLayout.SetLayoutFlags(playIcon, AbsoluteLayoutFlags.PositionProportional);
                layout.Children.Add(playIcon);

                return layout;
            });
        }

        /// <summary>
        /// Same layered tile as the fixed video template, but sized for a FlexLayout parent, with a
        /// dark caption and a 130-high thumbnail.
        /// </summary>
        private DataTemplate CreateFlexVideoTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new AbsoluteLayout
                {
                    IsClippedToBounds = true,
                    Margin = new Thickness(0, 6, 0, 0)
                };
                // A relative basis of 0.6 asks for 60% of the parent FlexLayout's main axis. This
                // only has effect when the tile is placed in a FlexLayout.
                FlexLayout.SetBasis(layout, new FlexBasis(0.6f, true));

                var tap = new TapGestureRecognizer();
                tap.Tapped += Video_Tapped;
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "dynamic_id");
                layout.GestureRecognizers.Add(tap);

                var thumbnail = new Image
                {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 130,
                    Aspect = Aspect.AspectFill
                };
                thumbnail.SetBinding(Image.SourceProperty, "thumbnail_img");
                layout.Children.Add(thumbnail);

                var caption = new Label
                {
                    TextColor = Color.FromHex("#141418"),
                    HeightRequest = 20,
                    FontSize = 16,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                caption.SetBinding(Label.TextProperty, "thumbnail_img_dynamic");
                layout.Children.Add(caption);

                var playIcon = new Image
                {
                    Source = "playIcon.png",
                    BackgroundColor = Color.Transparent,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 30,
                    WidthRequest = 30
                };
                AbsoluteLayout.SetLayoutBounds(playIcon, new Rectangle(0.5, 0.5, 30, 30));
                AbsoluteLayout.SetLayoutFlags(playIcon, AbsoluteLayoutFlags.PositionProportional);
                layout.Children.Add(playIcon);

                return layout;
            });
        }

        /// <summary>
        /// Zero padding, zero corner radius and no shadow let the bound image fill the 300-high
        /// frame edge to edge.
        /// </summary>
        private DataTemplate CreateRecommendTemplate()
        {
            return new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 300,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    CornerRadius = 0,
                    BackgroundColor = Color.Transparent,
                    HasShadow = false,
                    IsClippedToBounds = true
                };

                var tap = new TapGestureRecognizer();
                tap.Tapped += Recom_Tapped;
                // The "." path binds the whole item as the parameter, so Recom_Tapped gets the
                // item rather than a single field.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                frame.GestureRecognizers.Add(tap);

                var image = new Image
                {
                    Aspect = Aspect.Fill
                };
                image.SetBinding(Image.SourceProperty, "img_url");
                frame.Content = image;

                return new ContentView
                {
                    Content = frame
                };
            });
        }
        
    }
}
