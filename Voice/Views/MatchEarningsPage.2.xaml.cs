/*
 * Gives the earnings page its setup and a factory for list-row templates. Each row shows a bill's
 * description, its amount and its creation time. The values come by binding paths from the item
 * set as the row's BindingContext.
 */
using Voice.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Acr.UserDialogs;
using Voice.Api;
using Voice.Utils;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class MatchEarningsPage : ContentPage
    {
        public MatchEarningsPage()
        {
            InitializeComponent();
        }

        private DataTemplate CreateBillItemTemplate()
        {
            // The lambda runs once for each cell created, so every row gets its own label
            // instances rather than sharing them.
            return new DataTemplate(() =>
            {
                var descLabel = new Label
                {
                    TextColor = Color.FromRgb(20, 20, 24),
                    FontSize = 14
                };
                // Binding paths are property names on each item. A missing property leaves the
                // label blank instead of throwing.
                descLabel.SetBinding(Label.TextProperty, "bill_desc");

                var amountLabel = new Label
                {
                    TextColor = Color.FromRgb(80, 182, 116),
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                // The green color is fixed, so negative amounts also render green.
                amountLabel.SetBinding(Label.TextProperty, "plus_minus");

                var headerRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 30
                };
                headerRow.Children.Add(descLabel);
                headerRow.Children.Add(amountLabel);

                var timeLabel = new Label
                {
                    TextColor = Color.FromRgb(95, 95, 107),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                };
                timeLabel.SetBinding(Label.TextProperty, "create_time");

                var content = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                content.Children.Add(headerRow);
                content.Children.Add(timeLabel);

                // The outer horizontal row adds 10 units of space above and below each entry.
                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 10, 0, 10),
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center
                };
                row.Children.Add(content);

                return new ViewCell { View = row };
            });
        }
    }
}
