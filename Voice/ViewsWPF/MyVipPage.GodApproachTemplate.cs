/*
 * Builds the item template for an approach icon list. Each item is a white rounded card holding a
 * cached image bound to UImage, centered Title and Explain labels, a hidden fixed-text preview
 * label, and a hidden label bound to Vip. A tap on the card raises ApproachIconList2_Tapped, and
 * the recognizer's CommandParameter carries the bound item. Each card gets its own name scope, so
 * the Vip label can be found by the name "billcount".
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Plugins.Toast;
using FFImageLoading.Forms;


namespace Voice.ViewsWPF
{
    public partial class MyVipPage : ContentPage
    {
        private DataTemplate CreateApproachIconList2Template()
        {
            // The factory lambda runs once for each realized item, so every card gets new views
            // and its own tap recognizer, and nothing is shared between cards.
            return new DataTemplate(() =>
            {
                // Zero padding plus IsClippedToBounds lets the content reach the card's edges
                // while being clipped to the 10-unit rounded corners.
                var frame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true,
                    BackgroundColor = Color.White,
                    HeightRequest = 140,
                    Margin = new Thickness(8, 0, 8, 16),
                    BorderColor = Color.White,
                    WidthRequest = 130,
                    CornerRadius = 10f
                };

                var tap = new TapGestureRecognizer();
                tap.Tapped += ApproachIconList2_Tapped;
                // The path "." binds to the whole BindingContext, so the tap handler can reach the
                // item itself through CommandParameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(tap);

                var outer = new StackLayout
                {
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                // AspectFit scales the picture to fit inside 93 by 60, so it is letterboxed rather
                // than cropped.
                var image = new CachedImage
                {
                    WidthRequest = 93,
                    HeightRequest = 60,
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent
                };
                image.SetBinding(CachedImage.SourceProperty, new Binding("UImage"));
                outer.Children.Add(image);

                var inner = new StackLayout
                {
                    Margin = new Thickness(0, 10),
                    HorizontalOptions = LayoutOptions.Center,
                    Spacing = 0,
                    WidthRequest = 130
                };

                var title = new Label
                {
                    FontSize = 16,
                    TextColor = Color.FromRgb(95, 95, 107),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                title.SetBinding(Label.TextProperty, new Binding("Title"));
                inner.Children.Add(title);

                var explain = new Label
                {
                    FontSize = 14,
                    TextColor = Color.FromRgb(151, 151, 159),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                explain.SetBinding(Label.TextProperty, new Binding("Explain"));
                inner.Children.Add(explain);

                var preview = new Label
                {
                    Text = "点击预览",
                    IsVisible = false,
                    FontSize = 14,
                    TextColor = Color.FromRgb(44, 158, 255),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                inner.Children.Add(preview);

                var billCount = new Label
                {
                    StyleId = "billcount",
                    FontSize = 10,
                    TextColor = Color.FromRgb(151, 151, 159),
                    IsVisible = false,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // The text follows Vip, but the label stays hidden until its IsVisible is set to
                // true.
                billCount.SetBinding(Label.TextProperty, new Binding("Vip"));
                inner.Children.Add(billCount);

                outer.Children.Add(inner);
                frame.Content = outer;

                // A separate scope for each frame keeps "billcount" unique per card. Registering
                // the same name twice in one shared scope would throw, and FindByName on a frame
                // returns that card's own label.
                var nameScope = new NameScope();
                NameScope.SetNameScope(frame, nameScope);
                ((INameScope)nameScope).RegisterName("billcount", billCount);

                return frame;
            });
        }
}
}
