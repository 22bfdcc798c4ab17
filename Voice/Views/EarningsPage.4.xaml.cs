/*
 * Builds in code the cell for one bill row in a list. The top line holds the description and the
 * signed amount, and the creation time sits below it. Each label is bound by property name to the
 * row's item.
 */
using System.Net.Http;
using System.Xml.XPath;
using Acr.UserDialogs;
using FFImageLoading.Work;
using Newtonsoft.Json;
using Plugin.Settings;
using Voice.Models.RequestModel;
using Voice.Models.ResponseModel;
using Voice.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EarningsPage : ContentPage
    {
        /// <summary>
        /// Each call returns a new cell tree. The bindings resolve against the cell's
        /// BindingContext by string name, so a mistyped name leaves that label blank rather than
        /// failing.
        /// </summary>
        private static ViewCell CreateBillCell()
        {
            var descLabel = new Label
            {
                TextColor = Color.FromRgb(20, 20, 24),
                FontSize = 14
            };
            descLabel.SetBinding(Label.TextProperty, "bill_desc");

            // EndAndExpand pushes the amount to the right edge of the header row, opposite the
            // description.
            var amountLabel = new Label
            {
                TextColor = Color.FromRgb(80, 182, 116),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            amountLabel.SetBinding(Label.TextProperty, "plus_minus");

            // A fixed height of 30 keeps the top line the same size in every row.
            var headerRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 30,
                Children = { descLabel, amountLabel }
            };

            var timeLabel = new Label
            {
                TextColor = Color.FromRgb(95, 95, 107),
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center
            };
            timeLabel.SetBinding(Label.TextProperty, "create_time");

            var details = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { headerRow, timeLabel }
            };

            // The outer row wraps only the details stack. Its vertical margins of 10 set the gap
            // between bills.
            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 10, 0, 10),
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                Children = { details }
            };

            return new ViewCell { View = row };
        }
    }
}
