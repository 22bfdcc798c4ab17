/*
 * Builds in code the cell for one bill entry: a ViewCell holding a horizontal row with one
 * expanding column. The column stacks a header line and a timestamp line. The header sets a dark
 * description label against a green amount label pushed right. All three labels get their text
 * through bindings on the cell's binding context.
 */
using Xamarin.Forms;

namespace Voice.Views {
    public partial class MatchEarningsPage : ContentPage {
        /// <summary>
        /// Each call builds a new view tree, so cells never share labels.
        /// </summary>
        object LoadDataTemplate() {
            ViewCell viewCell;
            {
                var cell = new ViewCell();
                View child = null;
                {
                    var row = new StackLayout();
                    child = row;
                    row.Orientation = StackOrientation.Horizontal;
                    // Ten units above and below space entries apart, while Spacing 0 adds no gap
                    // between the row's children.
                    row.Margin = new Xamarin.Forms.Thickness(0, 10, 0, 10);
                    row.Spacing = 0;
                    row.VerticalOptions = Xamarin.Forms.LayoutOptions.Center;
                    child = row;
                    {
                        var column = new StackLayout();
                        row.Children.Add(column);
                        // FillAndExpand gives the column the row's full width, which the header
                        // needs for right alignment.
                        column.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                        {
                            var header = new StackLayout();
                            column.Children.Add(header);
                            header.Orientation = StackOrientation.Horizontal;
                            // The fixed 30-unit height keeps header lines uniform whatever text is
                            // bound.
                            header.HeightRequest = 30;
                            {
                                var label = new Label
                                {
                                    TextColor = Color.FromRgba(20, 20, 24, 255),
                                    FontSize = 14,
                                };
                                label.SetBinding(Label.TextProperty, 
                                    new Binding("bill_desc"));
                                header.Children.Add(label);
                                var label1 = new Label
                                {
                                    TextColor = Color.FromRgba(80, 182, 116, 255),
                                    FontSize = 14,
                                    HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand,
                                };
                                // EndAndExpand makes this label take the header's leftover width
                                // and sit at its right end.
                                label1.SetBinding(Label.TextProperty, 
                                    new Binding("plus_minus"));
                                header.Children.Add(label1);
                            }
                        }
                        {
                            var label2 = new Label
                            {
                                TextColor = Color.FromRgba(95, 95, 107, 255),
                                FontSize = 12,
                                VerticalTextAlignment = TextAlignment.Center,
                            };
                            // Added after the header, so the time appears on a second line beneath
                            // the description.
                            label2.SetBinding(Label.TextProperty, 
                                new Binding("create_time"));
                            column.Children.Add(label2);
                        }
                    }
                }
                cell.View = child;
                viewCell = cell;
            }
            return viewCell;
        }
    }
}
