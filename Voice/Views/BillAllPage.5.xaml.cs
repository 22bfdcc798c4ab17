/*
 * Builds the page that lists all bills. The constructor loads the page's XAML-defined layout, and
 * LoadDataTemplate returns a row template for rendering each bill item. The template's factory
 * runs for each cell created and builds a new view tree whose labels bind by property name to the
 * item's bill_desc, plus_minus, order_id and create_time.
 */
using Voice.BLL;
using Voice.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    /// <summary>
    /// 所有账单
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillAllPage : ContentPage
    {
        public BillAllPage()
        {
            // Builds the elements declared in the page's XAML, so it must run before anything
            // reads them.
            InitializeComponent();
        }
        public DataTemplate LoadDataTemplate()
        {
            // The factory is called once per cell, so each cell gets its own views; a view can
            // have only one parent, so views cannot be shared between cells.
            return new DataTemplate(() =>
            {
                var viewcell = new ViewCell();

                // Outer row with a margin of 10 above and below. Its only child is a column that
                // fills the full width.
                var stacklayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 10, 0, 10),
                    Spacing = 0
                };
                var stackbase = new StackLayout() { HorizontalOptions = LayoutOptions.FillAndExpand };


                var heidstack = new StackLayout() { Orientation = StackOrientation.Horizontal, HeightRequest = 30 };
                var laname = new Label()
                {
                    TextColor = Color.FromHex("#FF141418"),
                    FontSize = 14
                };
                laname.SetBinding(Label.TextProperty, "bill_desc");

                heidstack.Children.Add(laname);

                // EndAndExpand lets this label take the leftover width and align to the right, so
                // the amount sits opposite the description.
                var lamoney = new Label()
                {
                    TextColor = Color.FromHex("#FF50B674"),
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                lamoney.SetBinding(Label.TextProperty, "plus_minus");
                heidstack.Children.Add(lamoney);
                stackbase.Children.Add(heidstack);



                // Second line of the cell: a fixed caption, then the bound order_id right after it
                // (Spacing 0), then create_time pushed to the right edge.
                var ps = new StackLayout() { Orientation = StackOrientation.Horizontal, Spacing = 0 };
                var psTips = new Label()
                {
                    Text = "订单号:",
                    TextColor = Color.FromHex("#FF5F5F6B"),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                };

                ps.Children.Add(psTips);
                var ps1 = new Label()
                {
                    TextColor = Color.FromHex("#FF5F5F6B"),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                };
                ps1.SetBinding(Label.TextProperty, "order_id");

                ps.Children.Add(ps1);

                var ps2 = new Label()
                {
                    TextColor = Color.FromHex("#FF5F5F6B"),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                };
                ps2.SetBinding(Label.TextProperty, "create_time");
                ps.Children.Add(ps2);
                stackbase.Children.Add(ps);
                stacklayout.Children.Add(stackbase);
                // The views nest as row, then column, then two lines.
                viewcell.View = stacklayout;

                return viewcell;
            });
        }

        
    }
}
