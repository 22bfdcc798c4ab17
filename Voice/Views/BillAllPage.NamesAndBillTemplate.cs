/*
 * Loads the page's XAML layout, stores its named views in fields, and builds a row template for
 * bill lists. __InitComponentRuntime first loads the markup, then looks up each named view, so the
 * lookups depend on that load having run. CreateBillItemTemplate returns a DataTemplate whose
 * cells bind bill_desc, plus_minus, order_id and create_time against each item's binding context.
 * Each row shows the description and amount on one line, with the order number and time on a
 * second line.
 */
using Voice.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    public partial class BillAllPage : ContentPage
    {
        private void __InitComponentRuntime()
        {
            // Loading must come first: the names searched below exist in the page's name scope
            // only after the markup has been built.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(global::Voice.Views.BillAllPage));
            // Each lookup casts the found element to the stated type, so a name bound to a
            // different control type fails here, not later.
            Main = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout> (this, "Main");
            TopBar = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> (this, "TopBar");
            TopbarBack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton> (this, "TopbarBack");
            TopBarTitle = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "TopBarTitle");
            all = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout> (this, "all");
            allText = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "allText");
            topups = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout> (this, "topups");
            topupsText = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "topupsText");
            expenses = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout> (this, "expenses");
            expensesText = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "expensesText");
            allDel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout> (this, "allDel");
            lwBills = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView> (this, "lwBills");
            topupsDel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout> (this, "topupsDel");
            lwTopupBills = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView> (this, "lwTopupBills");
            expensesDel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout> (this, "expensesDel");
            lwPayBills = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView> (this, "lwPayBills");
            refundDel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout> (this, "refundDel");
            allMoneys = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView> (this, "allMoneys");
        }

        private static DataTemplate CreateBillItemTemplate()
        {
            // The factory runs once for every cell the list creates, so each row gets its own
            // labels; a single shared set of views could not have several parents.
            return new DataTemplate(() =>
            {
                var descLabel = new Label
                {
                    TextColor = Color.FromRgb(20, 20, 24),
                    FontSize = 14
                };
                // Bindings are resolved by property name against the row's item, so an item
                // without bill_desc simply shows an empty label.
                descLabel.SetBinding(Label.TextProperty, "bill_desc");

                var amountLabel = new Label
                {
                    TextColor = Color.FromRgb(80, 182, 116),
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                amountLabel.SetBinding(Label.TextProperty, "plus_minus");

                var headerRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 30
                };
                headerRow.Children.Add(descLabel);
                headerRow.Children.Add(amountLabel);

                // This caption is the one piece of fixed text in the row; it sits directly before
                // the bound order id.
                var orderCaption = new Label
                {
                    Text = "订单号:",
                    TextColor = Color.FromRgb(95, 95, 107),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                };

                var orderLabel = new Label
                {
                    TextColor = Color.FromRgb(95, 95, 107),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                };
                orderLabel.SetBinding(Label.TextProperty, "order_id");

                var timeLabel = new Label
                {
                    TextColor = Color.FromRgb(95, 95, 107),
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                timeLabel.SetBinding(Label.TextProperty, "create_time");

                var detailRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };
                detailRow.Children.Add(orderCaption);
                detailRow.Children.Add(orderLabel);
                detailRow.Children.Add(timeLabel);

                var content = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                content.Children.Add(headerRow);
                content.Children.Add(detailRow);

                var outer = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 10, 0, 10),
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center
                };
                outer.Children.Add(content);

                return new ViewCell { View = outer };
            });
        }
    }
}
