/*
 * Builds the data template for the game list on MySkillsPage, whose factory makes a fresh
 * fixed-size vertical cell for each rendered item. Each cell binds its icon and label to the
 * item's hobby_icon and hobby_name and sends taps to Game_Tapped.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    public partial class MySkillsPage : ContentPage
    {
        // Template for one entry of the game list: icon in a round frame, name below
        private DataTemplate CreateGameTemplate()
        {
            // The lambda runs once per created cell, so every cell gets its own views and gesture
            // recognizer, bound to that cell's BindingContext.
            return new DataTemplate(() =>
            {
                // Width 108 equals the 72 icon plus its 18 left and 18 right margins; of the 180
                // height, 100 goes to the icon (18 + 72 + 10).
                var gameItem = new StackLayout
                {
                    Spacing = 0,
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(0, 0, 24, 0),
                    HeightRequest = 180,
                    WidthRequest = 108
                };

                var tapGame = new TapGestureRecognizer();
                tapGame.Tapped += Game_Tapped;
                // The path "." passes the whole bound item as CommandParameter, so the tap handler
                // can tell which game was tapped.
                tapGame.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                gameItem.GestureRecognizers.Add(tapGame);

                // CornerRadius 36 is half of the 72 size, so clipping cuts the icon to a circle.
                var iconFrame = new Frame
                {
                    IsClippedToBounds = true,
                    Margin = new Thickness(18, 18, 18, 10),
                    Padding = new Thickness(0),
                    HasShadow = false,
                    HeightRequest = 72,
                    WidthRequest = 72,
                    CornerRadius = 36
                };

                var icon = new CachedImage
                {
                    HeightRequest = 72,
                    WidthRequest = 72,
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                icon.SetBinding(CachedImage.SourceProperty, "hobby_icon");
                iconFrame.Content = icon;
                gameItem.Children.Add(iconFrame);

                var lb_hbname = new Label
                {
                    StyleId = "lb_hbname",
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromHex("#B1B1BE"),
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    WidthRequest = 90
                };
                lb_hbname.SetBinding(Label.TextProperty, "hobby_name");
                gameItem.Children.Add(lb_hbname);

                return gameItem;
            });
        }
    }
}
