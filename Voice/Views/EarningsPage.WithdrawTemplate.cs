/*
 * Builds the row template for a list of withdrawal records, where each row is a ViewCell whose
 * labels bind by name to the fields of that row's item. A tap anywhere on the row raises
 * WithdrawDeposit_Tapped with the row's withdraw_order_id as the gesture's command parameter, so
 * the handler can tell which record was tapped. Each row stacks a header line (description and
 * amount) above a detail line (order caption, order id and creation time).
 */
using Xamarin.Forms;

namespace Voice.Views {
    public partial class EarningsPage : ContentPage {
        private DataTemplate CreateWithdrawTemplate()
        {
            // The factory lambda runs for each cell the list creates, so every cell gets its own
            // labels, gesture and handler subscription, with its binding context set from the list
            // item.
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += WithdrawDeposit_Tapped;
                // Binding the parameter instead of setting a fixed value makes it follow the
                // cell's current item when the cell is reused.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "withdraw_order_id");

                var descLabel = new Label
                {
                    TextColor = new Color(0.0784313753247261, 0.0784313753247261, 0.0941176488995552, 1.0),
                    FontSize = 14
                };
                descLabel.SetBinding(Label.TextProperty, "bill_desc");

                var amountLabel = new Label
                {
                    TextColor = new Color(1.0, 0.4941176474094391, 0.0, 1.0),
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                amountLabel.SetBinding(Label.TextProperty, "plus_minus");

                var headerLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 30.0,
                    Children = { descLabel, amountLabel }
                };

                var orderCaptionLabel = new Label
                {
                    Text = "订单号:",
                    TextColor = new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1.0),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                };

                var orderIdLabel = new Label
                {
                    TextColor = new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1.0),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                };
                orderIdLabel.SetBinding(Label.TextProperty, "withdraw_order_id");

                var timeLabel = new Label
                {
                    TextColor = new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1.0),
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                timeLabel.SetBinding(Label.TextProperty, "create_time");

                var detailLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0.0,
                    Children = { orderCaptionLabel, orderIdLabel, timeLabel }
                };

                var itemLayout = new StackLayout
                {
                    Margin = new Thickness(0.0, 6.0, 0.0, 10.0),
                    Spacing = 0.0,
                    VerticalOptions = LayoutOptions.Center
                };
                // Putting the gesture on the outer layout makes taps on either line count.
                itemLayout.GestureRecognizers.Add(tapGesture);
                itemLayout.Children.Add(headerLayout);
                itemLayout.Children.Add(detailLayout);

                return new ViewCell { View = itemLayout };
            });
        }
    }
}
