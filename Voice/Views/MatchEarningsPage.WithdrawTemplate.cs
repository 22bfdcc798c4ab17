/*
 * Builds the row template for a list of earnings or withdrawal records. Each row is a cell with
 * two lines: a description and signed amount on top, then a fixed caption, the order id and the
 * creation time below. The labels take their text from the item's bill_desc, plus_minus,
 * withdraw_order_id and create_time properties.
 */
using System.Diagnostics.CodeAnalysis;
using Voice.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    public partial class MatchEarningsPage : ContentPage
    {
        private DataTemplate CreateEarningsItemTemplate()
        {
            // The factory lambda runs for each cell the list creates, so each row gets its own
            // labels, bound to that row's BindingContext.
            return new DataTemplate(() =>
            {
                var descLabel = new Label
                {
                    TextColor = Color.FromHex("#141418"),
                    FontSize = 14
                };
                // Bindings use string paths, so a misnamed or missing property is not a compile
                // error; the label just shows no text.
                descLabel.SetBinding(Label.TextProperty, "bill_desc");

                // EndAndExpand lets the amount take the leftover width and sit at the right edge,
                // opposite the description.
                var amountLabel = new Label
                {
                    TextColor = Color.FromHex("#FF7E00"),
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                amountLabel.SetBinding(Label.TextProperty, "plus_minus");

                var headerLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 30
                };
                headerLayout.Children.Add(descLabel);
                headerLayout.Children.Add(amountLabel);

                // This caption has no binding, so it is the same on every row. The zero Spacing of
                // detailLayout keeps it flush against the order id.
                var orderCaptionLabel = new Label
                {
                    Text = "订单号:",
                    TextColor = Color.FromHex("#5F5F6B"),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                };

                var orderIdLabel = new Label
                {
                    TextColor = Color.FromHex("#5F5F6B"),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                };
                orderIdLabel.SetBinding(Label.TextProperty, "withdraw_order_id");

                var createTimeLabel = new Label
                {
                    TextColor = Color.FromHex("#5F5F6B"),
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                createTimeLabel.SetBinding(Label.TextProperty, "create_time");

                var detailLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };
                detailLayout.Children.Add(orderCaptionLabel);
                detailLayout.Children.Add(orderIdLabel);
                detailLayout.Children.Add(createTimeLabel);

                // The bottom margin of 10 and top margin of 6 space the rows apart. The header's
                // HeightRequest of 30 fixes the height of the first line.
                var rootLayout = new StackLayout
                {
                    Margin = new Thickness(0, 6, 0, 10),
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center
                };
                rootLayout.Children.Add(headerLayout);
                rootLayout.Children.Add(detailLayout);

                return new ViewCell { View = rootLayout };
            });
        }
    }
}
