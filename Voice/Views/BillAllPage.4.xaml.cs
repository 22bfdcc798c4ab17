/*
 * Defines the bill list page and a code-built layout for each bill row. The constructor only loads
 * the XAML-declared content. CreateBillItemTemplate returns a DataTemplate whose factory builds a
 * new ViewCell per item, binding its labels to the item's bill_desc, plus_minus, order_id and
 * create_time values.
 */
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using Voice.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillAllPage : ContentPage
    {
        public BillAllPage()
        {
            // InitializeComponent builds the controls declared in the matching XAML, so any code
            // that uses named elements must run after it.
            InitializeComponent();

        }

        private static DataTemplate CreateBillItemTemplate()
        {
            // This factory runs once per cell the list creates, so each row gets its own label
            // instances, and the bindings resolve against that cell's BindingContext, which is the
            // list item.
            return new DataTemplate(() =>
            {
                var descLabel = new Label
                {
                    TextColor = Color.FromHex("#141418"),
                    FontSize = 14
                };
                descLabel.SetBinding(Label.TextProperty, "bill_desc");

                var amountLabel = new Label
                {
                    TextColor = Color.FromHex("#50B674"),
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                // The amount is shown exactly as plus_minus supplies it, so any sign or formatting
                // must already be in the item's value. The colour stays green whatever the sign.
                amountLabel.SetBinding(Label.TextProperty, "plus_minus");

                var headerRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 30
                };
                headerRow.Children.Add(descLabel);
                headerRow.Children.Add(amountLabel);

                // This is a fixed caption with no binding. Because detailRow uses Spacing 0, it
                // sits directly against the order id.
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
                orderIdLabel.SetBinding(Label.TextProperty, "order_id");

                // EndAndExpand pushes the creation time to the right edge of the row, after the
                // caption and the order id.
                var createTimeLabel = new Label
                {
                    TextColor = Color.FromHex("#5F5F6B"),
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                createTimeLabel.SetBinding(Label.TextProperty, "create_time");

                var detailRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };
                detailRow.Children.Add(orderCaptionLabel);
                detailRow.Children.Add(orderIdLabel);
                detailRow.Children.Add(createTimeLabel);

                var content = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                content.Children.Add(headerRow);
                content.Children.Add(detailRow);

                // The top and bottom margins of 10 separate consecutive cells, and the content
                // stack fills this row's width through FillAndExpand.
                var container = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 10, 0, 10),
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center
                };
                container.Children.Add(content);

                return new ViewCell { View = container };
            });
        }
    }
}
