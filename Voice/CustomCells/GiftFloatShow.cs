using Voice.Models;
using Xamarin.Forms;

namespace Voice.CustomCells
{
    /// <summary>
    /// The floating gift banner of a room ("X 送给 Y", the gift's picture and count): it slides from
    /// the right edge to -800 over 11 s, as the room pages' gift box does. The page that shows it
    /// watches TranslationX and takes the next banner once it reaches -800.
    /// </summary>
    public class GiftFloatShow : StackLayout
    {
        public MessageData Item;

        public GiftFloatShow(MessageData item, Page page)
        {
            Item = item;
            Orientation = StackOrientation.Horizontal;
            BackgroundColor = Color.FromHex("#80000000");
            Padding = new Thickness(10, 4);
            HorizontalOptions = LayoutOptions.Start;
            var text = new FormattedString();
            text.Spans.Add(new Span { Text = item?.User_name, TextColor = Color.White });
            text.Spans.Add(new Span { Text = " 送给 ", TextColor = Color.FromHex("#F9C742") });
            text.Spans.Add(new Span { Text = item?.To_user_name, TextColor = Color.White });
            Children.Add(new Label { FormattedText = text, FontSize = 12, VerticalOptions = LayoutOptions.Center });
            Children.Add(new Image { Source = item?.Content?.Link, HeightRequest = 30, WidthRequest = 30 });
            Children.Add(new Label { Text = "X" + item?.Content?.Fragment, TextColor = Color.FromHex("#E05338"), FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center });
            TranslationX = 800;
            this.TranslateTo(-800, 0, 11000, Easing.Linear);
        }
    }
}
