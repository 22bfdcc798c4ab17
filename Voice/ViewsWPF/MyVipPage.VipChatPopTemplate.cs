/*
 * Builds the card view for each VIP item in a MyVipPage list: a white rounded Frame holding an
 * image and a column of labels bound to the item's UImage, Title, Explain and Vip properties.
 * Tapping the card raises ChatPopIconList_Tapped.
 */
using System.Net.Http;
using FFImageLoading.Forms;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class MyVipPage : ContentPage
    {
        /// <summary>
        /// Each read of this property makes a new DataTemplate, and the template calls
        /// CreateVipItemView once per item it realizes.
        /// </summary>
        private DataTemplate VipItemTemplate => new DataTemplate(CreateVipItemView);

        private View CreateVipItemView()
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
            tap.Tapped += ChatPopIconList_Tapped;
            // Binding the path "." makes the CommandParameter the card's whole binding context, so
            // the tap handler can reach the tapped item through the recognizer.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            frame.GestureRecognizers.Add(tap);

            var outer = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var image = new CachedImage
            {
                WidthRequest = 93,
                HeightRequest = 60,
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            };
            // The image source comes from the item's UImage value. The fixed 93 by 60 size with
            // AspectFit keeps the image's proportions inside that box.
            image.SetBinding(CachedImage.SourceProperty, "UImage");
            outer.Children.Add(image);

            var inner = new StackLayout
            {
                Margin = new Thickness(0, 10),
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 0
            };

            var title = new Label
            {
                FontSize = 16,
                TextColor = Color.FromHex("#5F5F6B"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            title.SetBinding(Label.TextProperty, "Title");
            inner.Children.Add(title);

            var explain = new Label
            {
                FontSize = 14,
                TextColor = Color.FromHex("#97979F"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            explain.SetBinding(Label.TextProperty, "Explain");
            inner.Children.Add(explain);

            // This label has fixed text and no binding. It starts hidden and stays hidden unless
            // other code sets IsVisible.
            var preview = new Label
            {
                Text = "点击预览",
                IsVisible = false,
                FontSize = 14,
                TextColor = Color.FromHex("#2C9EFF"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            inner.Children.Add(preview);

            // The StyleId "vipcount" gives this label a name to look it up by. It starts hidden
            // even though its text is bound to Vip.
            var vipCount = new Label
            {
                StyleId = "vipcount",
                FontSize = 10,
                TextColor = Color.FromHex("#97979F"),
                IsVisible = false,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            vipCount.SetBinding(Label.TextProperty, "Vip");
            inner.Children.Add(vipCount);

            outer.Children.Add(inner);
            // The nesting runs from the frame to the outer stack, then the image, then the inner
            // label column.
            frame.Content = outer;
            return frame;
        }
    }
}
