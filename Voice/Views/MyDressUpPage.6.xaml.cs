/*
 * Builds a page that loads its XAML and sets the title label's text, and can produce a
 * DataTemplate for dress-up item cards. Each card is an AbsoluteLayout of layers: a grey rounded
 * background, a bound image, a white footer under three bound labels, and a hidden bordered button
 * on top. Cards bind to the item's UImage, Title, Explain and Vip properties, and taps go to
 * UserIconList_Tapped with the item as the parameter.
 */
using FFImageLoading.Forms;
using ImageCircle.Forms.Plugin.Abstractions;
using PanCardView;
using Voice.CustomControl;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MyDressUpPage : ContentPage
	{
        public MyDressUpPage ()
		{
			// InitializeComponent must run first, because title is a XAML-named element that stays
			// null until the markup is loaded.
			InitializeComponent ();
            title.Text = "装扮";
		}

        private DataTemplate CreateDressUpItemTemplate()
        {
            // The factory runs once for each realized item, so every card gets its own views and
            // tap recognizer.
            return new DataTemplate(() =>
            {
                var itemLayout = new AbsoluteLayout
                {
                    HeightRequest = 148,
                    HorizontalOptions = LayoutOptions.Center,
                    Padding = new Thickness(0, 6),
                    BackgroundColor = Color.Transparent
                };
                // A relative basis of 0.5 asks the parent FlexLayout for half its main-axis size,
                // so two cards fit in a row when the layout wraps.
                FlexLayout.SetBasis(itemLayout, new FlexBasis(0.5f, true));

                var tap = new TapGestureRecognizer();
                tap.Tapped += UserIconList_Tapped;
                // Binding to "." makes the whole item the CommandParameter, which the Tapped
                // handler receives as the event args' Parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                itemLayout.GestureRecognizers.Add(tap);

                var background = new BoxView
                {
                    HeightRequest = 136,
                    WidthRequest = 100,
                    CornerRadius = new CornerRadius(16),
                    BackgroundColor = Color.FromHex("#F4F6FA")
                };
                // The width is 90% of the card and a proportional X of 0.5 centres it. For
                // example, a 180-wide card gives width 162 at x = (180 - 162) * 0.5 = 9.
                AbsoluteLayout.SetLayoutBounds(background, new Rectangle(0.5, 0, 0.9, 136));
                AbsoluteLayout.SetLayoutFlags(background, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
                itemLayout.Children.Add(background);

                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent
                };
                image.SetBinding(CachedImage.SourceProperty, new Binding("UImage"));
                // The image is a fixed 70x70. A proportional Y of 0.08 in the 136-high content
                // area (148 minus 6 padding on each side) places it at (136 - 70) * 0.08, about 5.
                AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0.5, 0.08, 70, 70));
                AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);
                itemLayout.Children.Add(image);

                var footer = new BoxView
                {
                    HeightRequest = 80,
                    WidthRequest = 100,
                    BackgroundColor = Color.White,
                    CornerRadius = new CornerRadius(0, 0, 15, 15)
                };
                // These bounds override the Width and HeightRequest above, so the footer is 46
                // high. Y 0.99 puts it at (136 - 46) * 0.99, about 89.
                AbsoluteLayout.SetLayoutBounds(footer, new Rectangle(0.5, 0.99, 0.89, 46));
                AbsoluteLayout.SetLayoutFlags(footer, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
                itemLayout.Children.Add(footer);

                var textStack = new StackLayout
                {
                    Padding = new Thickness(0, 2, 0, 0),
                    Spacing = 0
                };
                // The text stack has the footer's size but Y 0.98, so the labels sit about one
                // unit above the footer's top edge.
                AbsoluteLayout.SetLayoutBounds(textStack, new Rectangle(0.5, 0.98, 0.89, 46));
                AbsoluteLayout.SetLayoutFlags(textStack, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

                var titleLabel = new Label
                {
                    FontSize = 14,
                    TextColor = Color.FromHex("#5F5F6B"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                textStack.Children.Add(titleLabel);

                var explainLabel = new Label
                {
                    FontSize = 10,
                    TextColor = Color.FromHex("#97979F"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                explainLabel.SetBinding(Label.TextProperty, new Binding("Explain"));
                textStack.Children.Add(explainLabel);

                var vipLabel = new Label
                {
                    FontSize = 10,
                    IsVisible = false,
                    TextColor = Color.FromHex("#97979F"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // The Vip label is bound but starts hidden, so it takes no space until IsVisible
                // is set.
                vipLabel.SetBinding(Label.TextProperty, new Binding("Vip"));
                textStack.Children.Add(vipLabel);

                itemLayout.Children.Add(textStack);

                var selectionButton = new Button
                {
                    Padding = new Thickness(0),
                    IsVisible = false,
                    CornerRadius = 16,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 1,
                    BorderColor = Color.FromHex("#2C9EFF")
                };
                // The button has the background's bounds and is added last, so it draws over every
                // layer, and its transparent fill leaves only the blue border outlining the card.
                AbsoluteLayout.SetLayoutBounds(selectionButton, new Rectangle(0.5, 0, 0.9, 136));
                AbsoluteLayout.SetLayoutFlags(selectionButton, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
                itemLayout.Children.Add(selectionButton);

                return itemLayout;
            });
        }
	}   
}
