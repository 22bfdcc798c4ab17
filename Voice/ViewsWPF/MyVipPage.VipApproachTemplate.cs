/*
 * Builds the item template for a list of approach cards, each a white rounded 130×140 frame
 * holding an image over a stack of text labels. Every view's content comes from bindings on the
 * item that becomes the card's BindingContext: UImage, Title, Explain and Vip. A tap on any card
 * goes to ApproachIconList_Tapped, with the card's own item passed as the command parameter. Two
 * labels start hidden: a fixed preview prompt and a label tagged "vipcount".
 */
using Acr.UserDialogs;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    public partial class MyVipPage : ContentPage
    {
        private DataTemplate CreateApproachIconListTemplate()
        {
            // The factory runs once for each realized item, so every card gets its own views and
            // its own tap recognizer rather than sharing instances.
            return new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    BackgroundColor = Color.White,
                    IsClippedToBounds = true,
                    HeightRequest = 140,
                    Margin = new Thickness(8, 0, 8, 16),
                    BorderColor = Color.White,
                    WidthRequest = 130,
                    CornerRadius = 10
                };

                var tap = new TapGestureRecognizer();
                tap.Tapped += ApproachIconList_Tapped;
                // Binding "." hands the whole bound item to the handler as CommandParameter, so it
                // can tell which card was tapped.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(tap);

                var cardStack = new StackLayout
                {
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                // A 93×60 AspectFit box inside the 130-wide card keeps icon proportions and
                // letterboxes rather than crops.
                var image = new CachedImage
                {
                    WidthRequest = 93,
                    HeightRequest = 60,
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent
                };
                // Binding paths are resolved by name at runtime, so a renamed item property leaves
                // this view empty without a compile error.
                image.SetBinding(CachedImage.SourceProperty, "UImage");
                cardStack.Children.Add(image);

                var textStack = new StackLayout
                {
                    Margin = new Thickness(0, 10),
                    HorizontalOptions = LayoutOptions.Center,
                    Spacing = 0
                };

                var titleLabel = new Label
                {
                    FontSize = 16,
                    TextColor = Color.FromHex("#5F5F6B"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                textStack.Children.Add(titleLabel);

                var explainLabel = new Label
                {
                    FontSize = 14,
                    TextColor = Color.FromHex("#97979F"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                explainLabel.SetBinding(Label.TextProperty, "Explain");
                textStack.Children.Add(explainLabel);

                // Static and unbound text; nothing in this template sets it visible.
                var previewLabel = new Label
                {
                    Text = "点击预览",
                    IsVisible = false,
                    FontSize = 14,
                    TextColor = Color.FromHex("#2C9EFF"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                textStack.Children.Add(previewLabel);

                // StyleId "vipcount" tags this label for lookup by id; it starts hidden even
                // though its text is bound to Vip.
                var vipCountLabel = new Label
                {
                    StyleId = "vipcount",
                    FontSize = 10,
                    TextColor = Color.FromHex("#97979F"),
                    IsVisible = false,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                vipCountLabel.SetBinding(Label.TextProperty, "Vip");
                textStack.Children.Add(vipCountLabel);

                cardStack.Children.Add(textStack);
                frame.Content = cardStack;
                return frame;
            });
        }
    }
}
