/*
 * Builds the item template for a card grid, in which each item becomes a fixed-height card with a
 * rounded background, a bound image, a white footer and a stack of bound text labels. Every card
 * binds its views to its own item. Tapping a card hands that bound item to CardIconList2_Tapped. A
 * hidden label and a hidden bordered button are also part of each card.
 */
using FFImageLoading.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Voice.Views
{
    public partial class MyDressUpPage : ContentPage
    {
        /// <summary>
        /// The factory lambda runs once for each item view the host creates, so every card gets its
        /// own views and its own tap recognizer.
        /// </summary>
        private DataTemplate CreateCardIconList2ItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var card = new AbsoluteLayout
                {
                    HeightRequest = 148,
                    HorizontalOptions = LayoutOptions.Center,
                    Padding = new Thickness(6)
                };
                // A relative basis of 0.5 asks a parent FlexLayout for half its main-axis length,
                // so two cards share each row.
                FlexLayout.SetBasis(card, new FlexBasis(0.5f, true));

                var tap = new TapGestureRecognizer();
                tap.Tapped += CardIconList2_Tapped;
                // Binding "." passes the card's whole binding context, its item, as the command
                // parameter, so the Tapped handler can find it in the event arguments.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                card.GestureRecognizers.Add(tap);

                var background = new BoxView
                {
                    CornerRadius = new CornerRadius(16),
                    BackgroundColor = Color.FromHex("#F4F6FA")
                };
                // X and width are proportional while Y and height are absolute. The background is
                // centred, 90% wide and 136 tall, which fills the 148 card minus 6 padding top and
                // bottom.
                AbsoluteLayout.SetLayoutBounds(background, new Rectangle(0.5, 0, 0.9, 136));
                AbsoluteLayout.SetLayoutFlags(background, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
                card.Children.Add(background);

                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent
                };
                image.SetBinding(CachedImage.SourceProperty, new Binding("UImage"));
                // Only the position is proportional, so the size stays fixed at 100 by 70. The top
                // lands at 0.08 × (136 − 70) ≈ 5.3 from the top.
                AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0.5, 0.08, 100, 70));
                AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);
                card.Children.Add(image);

                // The four corner values run top-left, top-right, bottom-left, bottom-right, so
                // only the bottom corners are rounded.
                var footer = new BoxView
                {
                    HeightRequest = 80,
                    WidthRequest = 100,
                    BackgroundColor = Color.White,
                    CornerRadius = new CornerRadius(0, 0, 15, 15)
                };
                // The top sits at 0.99 × (136 − 46) = 89.1, so the 46-tall footer ends at about
                // 135, flush with the bottom of the background.
                AbsoluteLayout.SetLayoutBounds(footer, new Rectangle(0.5, 0.99, 0.89, 46));
                AbsoluteLayout.SetLayoutFlags(footer, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
                card.Children.Add(footer);

                var texts = new StackLayout
                {
                    Padding = new Thickness(0, 2, 0, 0),
                    Spacing = 0
                };
                // At 0.98 × 90 = 88.2, the text stack sits just above the footer's top. It is
                // added after the footer, so it draws over the footer.
                AbsoluteLayout.SetLayoutBounds(texts, new Rectangle(0.5, 0.98, 0.89, 46));
                AbsoluteLayout.SetLayoutFlags(texts, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);

                var titleLabel = new Label
                {
                    FontSize = 14,
                    TextColor = Color.FromHex("#5F5F6B"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                texts.Children.Add(titleLabel);

                var explainLabel = new Label
                {
                    FontSize = 10,
                    TextColor = Color.FromHex("#97979F"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                explainLabel.SetBinding(Label.TextProperty, new Binding("Explain"));
                texts.Children.Add(explainLabel);

                // Because the label is invisible, it takes no room in the stack until something
                // sets it visible.
                var vipLabel = new Label
                {
                    FontSize = 10,
                    TextColor = Color.FromHex("#97979F"),
                    IsVisible = false,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                vipLabel.SetBinding(Label.TextProperty, new Binding("Vip"));
                texts.Children.Add(vipLabel);

                card.Children.Add(texts);

                // The frame shares the background's bounds and is added last, so when shown its
                // 1-wide blue border outlines the whole card above every other view.
                var selectionFrame = new Button
                {
                    Padding = new Thickness(0),
                    IsVisible = false,
                    CornerRadius = 16,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 1,
                    BorderColor = Color.FromHex("#2C9EFF")
                };
                AbsoluteLayout.SetLayoutBounds(selectionFrame, new Rectangle(0.5, 0, 0.9, 136));
                AbsoluteLayout.SetLayoutFlags(selectionFrame, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
                card.Children.Add(selectionFrame);

                return card;
            });
        }
    }
}
