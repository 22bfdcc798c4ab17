/*
 * Builds one emoji cell for the chat page: a fixed-size vertical stack with an image above a
 * caption. Both are filled by data binding from the cell's binding context, using its "icon",
 * "name" and "path" properties. Touches anywhere on the cell go to TouchEffect_TouchAction, while
 * taps on the image go to Emoji_Custom_Tapped.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using System.Windows.Input;
using Voice.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Voice.Interface;
using Voice.Controls.Touch;
using Voice.ViewsWPF.Parts;
using FFImageLoading.Forms;

namespace Voice.ViewsWPF
{
    public partial class ChatPage : ContentPage
    {
        /// <summary>
        /// Each call returns a new view, and its bindings resolve only once the caller assigns a
        /// BindingContext.
        /// </summary>
        private View CreateEmojiItem()
        {
            var item = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.Transparent,
                WidthRequest = 72,
                HeightRequest = 80,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0, 0, 0, 6)
            };

            var touchEffect = new TouchEffect { Capture = true };
            touchEffect.TouchAction += TouchEffect_TouchAction;
            item.Effects.Add(touchEffect);

            var icon = new CachedImage
            {
                WidthRequest = 60,
                HeightRequest = 60,
                BackgroundColor = Color.Gold,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center
            };
            icon.SetBinding(CachedImage.SourceProperty, "icon");

            var tap = new TapGestureRecognizer();
            tap.Tapped += Emoji_Custom_Tapped;
            // The parameter is bound rather than fixed, so the tap carries the path of whichever
            // item this cell currently shows.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "path");
            icon.GestureRecognizers.Add(tap);
            item.Children.Add(icon);

            // Icon 60 plus label 14 plus bottom padding 6, with zero spacing, fills the cell's 80
            // height exactly.
            var name = new Label
            {
                HeightRequest = 14,
                FontSize = 12,
                TextColor = Color.FromRgb(95, 95, 107),
                WidthRequest = 70,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            name.SetBinding(Label.TextProperty, "name");
            item.Children.Add(name);

            return item;
        }
    }
}
