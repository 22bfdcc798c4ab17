/*
 * Sets up the chat page's emoji pickers by giving three lists item templates built in code. The
 * plain list shows each item as text and passes that same item to Emoji_Tapped. Both custom lists
 * show an image from each item's icon and pass its path to the shared Emoji_Custom_Tapped handler.
 */
using Xamarin.Forms;

namespace Voice.Views
{
    public partial class MatchChatPage : ContentPage
    {
        public MatchChatPage()
        {
            // Runs before any template is assigned, because the named lists are set up from the
            // page's markup.
            InitializeComponent();

            // Each generated cell is a clipped 40 by 40 box with a 4-unit margin on the left, top
            // and right and none below.
            EmojiList.ItemTemplate = new DataTemplate(() =>
            {
                StackLayout sl = new StackLayout()
                { Spacing = 0, HeightRequest = 40, WidthRequest = 40, Margin = new Thickness(4, 4, 4, 0), VerticalOptions = LayoutOptions.Center, IsClippedToBounds = true };

                Label l = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 40,
                    HeightRequest = 40,
                    TextColor = Color.FromHex("#141418"),
                    FontSize = 18,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,

                    FontFamily = new OnPlatform<string>(),
                };
                // The "." path binds the whole item, so each entry in this list must itself be the
                // emoji text.
                l.SetBinding(Label.TextProperty, ".");
                TapGestureRecognizer g = new TapGestureRecognizer();
                // The tapped item reaches Emoji_Tapped as the tap's parameter, since only the
                // Tapped event is wired and no command is set.
                g.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                g.Tapped += Emoji_Tapped;
                l.GestureRecognizers.Add(g);
                sl.Children.Add(l);
                return sl;
            });
            EmojiCustomList.ItemTemplate = new DataTemplate(() =>
            {
                // Unlike the plain list, these cells anchor to the start on both axes.
                StackLayout sl = new StackLayout()
                { Spacing = 0, HeightRequest = 40, WidthRequest = 40, Margin = new Thickness(4, 4, 4, 0), HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start, IsClippedToBounds = true };

                Image l = new Image
                {
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 40,
                    HeightRequest = 40,
                    HorizontalOptions = LayoutOptions.Center
                };
                l.SetBinding(Image.SourceProperty, "icon");
                TapGestureRecognizer g = new TapGestureRecognizer();
                // The image and the tap read different properties: icon is only displayed, while
                // path is what the handler receives.
                g.SetBinding(TapGestureRecognizer.CommandParameterProperty, "path");
                g.Tapped += Emoji_Custom_Tapped;
                l.GestureRecognizers.Add(g);
                sl.Children.Add(l);
                return sl;
            });

            // Uses the same layout and handler as the custom list, so a suggested item acts
            // exactly like a picked custom one.
            EmojiCustomSuggestList.ItemTemplate = new DataTemplate(() =>
            {
                StackLayout sl = new StackLayout()
                { Spacing = 0, HeightRequest = 40, WidthRequest = 40, Margin = new Thickness(4, 4, 4, 0), HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start, IsClippedToBounds = true };

                Image l = new Image
                {
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 40,
                    HeightRequest = 40,
                    HorizontalOptions = LayoutOptions.Center
                };
                l.SetBinding(Image.SourceProperty, "icon");
                TapGestureRecognizer g = new TapGestureRecognizer();
                g.SetBinding(TapGestureRecognizer.CommandParameterProperty, "path");
                g.Tapped += Emoji_Custom_Tapped;
                l.GestureRecognizers.Add(g);
                sl.Children.Add(l);
                return sl;
            });
        }

    }
}
