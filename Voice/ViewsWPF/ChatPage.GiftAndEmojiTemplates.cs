/*
 * Builds in code the item templates for the chat page's gift picker and emoji picker. Each
 * DataTemplate is a factory that builds a new visual tree for every item and binds it to that
 * item. Each tree gets a tap recognizer whose CommandParameter is bound to the item itself, so the
 * page's Tapped handlers can read the tapped item from the event arguments' Parameter. Gift items
 * must expose IsChecked and ProductData fields; emoji items are shown as their own text.
 */
using Voice.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class ChatPage : ContentPage
    {
        /// <summary>
        /// Gift cell is a 70x90 AbsoluteLayout. An outline button and the content stack share the
        /// same bounds, so the outline frames the content only while the item's IsChecked is true.
        /// </summary>
        private DataTemplate CreateGiftItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var container = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0),
                    WidthRequest = 70,
                    HeightRequest = 90
                };

                var tap = new TapGestureRecognizer();
                tap.Tapped += TapGestureRecognizer_Tapped;
                // The "." path binds the parameter to the item in the binding context, so
                // TapGestureRecognizer_Tapped receives the gift item rather than the view.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                container.GestureRecognizers.Add(tap);

                var selectionFrame = new Button
                {
                    Padding = new Thickness(0),
                    CornerRadius = 10,
                    BorderWidth = 1,
                    BorderColor = Color.FromRgb(44, 158, 255)
                };
                selectionFrame.SetBinding(VisualElement.IsVisibleProperty, "IsChecked");
                // X and width are proportional, so 0.5 centers the button and 1 spans the full 70
                // width. Y 0 and height 90 stay absolute and fill the cell height.
                AbsoluteLayout.SetLayoutBounds(selectionFrame, new Rectangle(0.5, 0, 1, 90));
                AbsoluteLayout.SetLayoutFlags(selectionFrame, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
                container.Children.Add(selectionFrame);

                var content = new StackLayout
                {
                    WidthRequest = 60,
                    Padding = new Thickness(4),
                    Spacing = 0,
                    Orientation = StackOrientation.Vertical
                };
                // Uses the same bounds as the frame so the two overlap. The content is added to
                // the container after the frame, so it is drawn on top of the outline.
                AbsoluteLayout.SetLayoutBounds(content, new Rectangle(0.5, 0, 1, 90));
                AbsoluteLayout.SetLayoutFlags(content, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);

                var productImage = new Image
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFill
                };
                productImage.SetBinding(Image.SourceProperty, "ProductData.product_img");
                content.Children.Add(productImage);

                var productName = new Label
                {
                    FontSize = 14,
                    TextColor = Color.FromRgb(20, 20, 24),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 20,
                    Margin = new Thickness(0, 2)
                };
                productName.SetBinding(Label.TextProperty, "ProductData.product_name");
                content.Children.Add(productName);

                var priceRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    Spacing = 0,
                    HeightRequest = 20
                };

                var coinIcon = new Image
                {
                    Source = ImageSource.FromFile("Assets/jbIcon.png"),
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 14,
                    HeightRequest = 14,
                    Margin = new Thickness(0, 0, 4, 0)
                };
                priceRow.Children.Add(coinIcon);

                var productCost = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 14,
                    TextColor = Color.FromRgb(241, 210, 57)
                };
                // "{0:0.##}" shows at most two decimals and drops trailing zeros: 12.50 shows as
                // 12.5, 3 as 3, and 1.234 as 1.23.
                productCost.SetBinding(Label.TextProperty, new Binding("ProductData.product_cost", stringFormat: "{0:0.##}"));
                priceRow.Children.Add(productCost);

                content.Children.Add(priceRow);
                container.Children.Add(content);

                return container;
            });
        }

        /// <summary>
        /// Emoji cell is a fixed 36x36 stack. Its tap reports the emoji item through the same
        /// parameter binding as gift cells.
        /// </summary>
        private DataTemplate CreateEmojiTemplate()
        {
            return new DataTemplate(() =>
            {
                var container = new StackLayout
                {
                    Spacing = 0,
                    WidthRequest = 36,
                    HeightRequest = 36,
                    VerticalOptions = LayoutOptions.Center
                };

                var tap = new TapGestureRecognizer();
                tap.Tapped += Emoji_Tapped;
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                container.GestureRecognizers.Add(tap);

                var emoji = new EmojiView();
                // The "." path uses the item itself as the text, so each entry in the emoji item
                // source is displayed as given.
                emoji.SetBinding(Label.TextProperty, ".");
                container.Children.Add(emoji);

                return container;
            });
        }
    }
}
