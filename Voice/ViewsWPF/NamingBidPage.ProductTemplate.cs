/*
 * Builds the data template for product rows in a list and the helper that picks each row's icon.
 * Each row is an absolute layout in which a hidden, disabled bordered button and a horizontal row
 * of icon, name and cost share the same full-width, 40-unit-high slot, with the row drawn on top.
 * Tapping a row raises ITitle_SelectionChanged with the bound product as the parameter. The icon
 * starts with a default image, and data triggers keyed on product_owntype swap in another image.
 */
using Aliyun.OSS;
using Voice.ViewModels;
using Voice.Views;
using Voice.Controls;

using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    public partial class NamingBidPage : ContentPage
    {
        DataTemplate CreateProductItemTemplate()
        {
            // The factory lambda runs once per realized item, so each row gets its own controls,
            // recognizer and triggers rather than sharing instances.
            return new DataTemplate(() =>
            {
                var item = new AbsoluteLayout();

                var tap = new TapGestureRecognizer();
                tap.Tapped += ITitle_SelectionChanged;
                // Binding "." makes the parameter the row's own binding context, the product
                // object, which the handler can read from the tapped event's Parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                item.GestureRecognizers.Add(tap);

                var button = new Button
                {
                    Padding = new Thickness(0),
                    CornerRadius = 8,
                    IsEnabled = false,
                    IsVisible = false,
                    BackgroundColor = Color.FromHex("#1AFFC582"),
                    BorderWidth = 1,
                    BorderColor = Color.FromHex("#2C9EFF")
                };
                button.SetBinding(Button.CommandParameterProperty, new Binding("."));
                // With only Y and width proportional, the rectangle means x 0 and y 0 at the top,
                // width 1 as the full width, and height 40 in absolute units.
                AbsoluteLayout.SetLayoutBounds(button, new Rectangle(0, 0, 1, 40));
                AbsoluteLayout.SetLayoutFlags(button, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
                item.Children.Add(button);

                var row = new StackLayout
                {
                    Spacing = 0,
                    Padding = new Thickness(10),
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                AbsoluteLayout.SetLayoutBounds(row, new Rectangle(0, 0, 1, 40));
                AbsoluteLayout.SetLayoutFlags(row, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);

                var icon = new Image
                {
                    Source = "Assets/Naming_Day02.png",
                    HeightRequest = 20,
                    WidthRequest = 20,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 10, 0),
                    Aspect = Aspect.AspectFit
                };
                // The initial Source is used when product_owntype matches none of the four
                // strings; a value of "3", for example, swaps in the month image.
                AddOwnTypeTrigger(icon, "1", "Assets/Naming_Day02.png");
                AddOwnTypeTrigger(icon, "2", "Assets/Naming_Week02.png");
                AddOwnTypeTrigger(icon, "3", "Assets/Naming_Month02.png");
                AddOwnTypeTrigger(icon, "4", "Assets/Naming_Year02.png");
                row.Children.Add(icon);

                var name = new Label
                {
                    TextColor = Color.FromHex("#141418"),
                    FontSize = 16,
                    VerticalTextAlignment = TextAlignment.Center
                };
                name.SetBinding(Label.TextProperty, new Binding("product_name"));
                row.Children.Add(name);

                var cost = new Label
                {
                    TextColor = Color.FromHex("#E2442B"),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    FontSize = 16,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The format appends the suffix after the bound value, so a cost of 50 shows as
                // "50币".
                cost.SetBinding(Label.TextProperty, new Binding("product_cost", stringFormat: "{0}币"));
                row.Children.Add(cost);

                // Added after the button, so the row sits above it in z-order.
                item.Children.Add(row);
                return item;
            });
        }

        /// <summary>
        /// Each call adds one trigger; the four values differ, so only one trigger's setter applies
        /// at a time.
        /// </summary>
        static void AddOwnTypeTrigger(Image icon, string ownType, string source)
        {
            var trigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("product_owntype"),
                Value = ownType
            };
            trigger.Setters.Add(new Setter
            {
                Property = Image.SourceProperty,
                Value = ImageSource.FromFile(source)
            });
            icon.Triggers.Add(trigger);
        }
    }
}
