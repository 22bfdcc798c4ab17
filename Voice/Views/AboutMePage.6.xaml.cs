/*
 * Builds the profile page that, among other things, can show a user's hobbies as a list of rows,
 * each built in code rather than XAML. Shell navigation fills User_id from the "user_id" query
 * value. CreateHobbyTemplate returns a DataTemplate whose cells bind to fields of each hobby item:
 * image, name, description, order count, price and unit. Each cell's order button sends its clicks
 * to Button_Clicked and is hidden when the item's isme value is the string "1".
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Voice.Api;
using Voice.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Models;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    [QueryProperty(nameof(User_id), "user_id")]
    public partial class AboutMePage : ContentPage
    {


        public AboutMePage()
        {
            // Loads the XAML part of the page. It must run before any named XAML element is used.
            InitializeComponent();
           
           
        }


        /// <summary>
        /// Set by the QueryProperty attribute when the page is reached through a Shell route
        /// carrying user_id. It is null until then, so it cannot be relied on inside the
        /// constructor.
        /// </summary>
        public string User_id { get; set; }

        private DataTemplate CreateHobbyTemplate()
        {
            // The factory lambda runs once for each cell the list creates. Every row therefore
            // gets its own controls, bindings and Clicked subscription, all bound to that row's
            // item.
            return new DataTemplate(() =>
            {
                var greyText = Color.FromHex("#97979F");
                var accent = Color.FromHex("#E2442B");

                // Local helper for the fixed-size 10x10 rating icons. Five of them take about 50
                // units of width, since the row has zero spacing.
                Image Star(string file)
                {
                    return new Image
                    {
                        Source = file,
                        Aspect = Aspect.AspectFit,
                        HeightRequest = 10,
                        WidthRequest = 10
                    };
                }

                // DownsampleToViewSize decodes the picture at about the requested 100x100 size
                // instead of its full resolution.
                var hobbyImage = new CachedImage
                {
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 100,
                    WidthRequest = 100
                };
                hobbyImage.SetBinding(CachedImage.SourceProperty, "hobby_img");
                // Rounds all four corners by 8 through an image transformation, so the control
                // itself needs no clipping.
                hobbyImage.Transformations.Add(new CornersTransformation
                {
                    CornersTransformType = CornerTransformType.AllRounded,
                    BottomLeftCornerSize = 8,
                    BottomRightCornerSize = 8,
                    TopLeftCornerSize = 8,
                    TopRightCornerSize = 8
                });

                var nameLabel = new Label
                {
                    FontSize = 16,
                    TextColor = Color.FromHex("#141418")
                };
                nameLabel.SetBinding(Label.TextProperty, "hobby_name");

                var descLabel = new Label
                {
                    MaxLines = 1,
                    FontSize = 12,
                    TextColor = greyText,
                    VerticalTextAlignment = TextAlignment.Center
                };
                descLabel.SetBinding(Label.TextProperty, "hobby_desc");

                // Fixed caption shown in front of the bound order count.
                var countTitle = new Label
                {
                    Text = "接单量：",
                    MaxLines = 1,
                    FontSize = 12,
                    TextColor = greyText,
                    VerticalTextAlignment = TextAlignment.Center
                };

                var countLabel = new Label
                {
                    MaxLines = 1,
                    FontSize = 12,
                    TextColor = greyText,
                    VerticalTextAlignment = TextAlignment.Center
                };
                countLabel.SetBinding(Label.TextProperty, "bill_count");

                // EndAndExpand pushes the rating block to the right end of the stats row, after
                // the caption and the count.
                var ratingLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Spacing = 0
                };
                ratingLayout.Children.Add(new Label
                {
                    Text = "满意度：",
                    Margin = new Thickness(10, 0, 0, 0),
                    TextColor = greyText,
                    FontSize = 12
                });
                // The rating is always four xingIcon images followed by one star.png. No item
                // field is bound here, so every row shows the same rating.
                ratingLayout.Children.Add(Star("xingIcon.png"));
                ratingLayout.Children.Add(Star("xingIcon.png"));
                ratingLayout.Children.Add(Star("xingIcon.png"));
                ratingLayout.Children.Add(Star("xingIcon.png"));
                ratingLayout.Children.Add(Star("star.png"));

                // Lays out order-count caption, count value and rating on one line.
                var statsLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };
                statsLayout.Children.Add(countTitle);
                statsLayout.Children.Add(countLabel);
                statsLayout.Children.Add(ratingLayout);

                var currencyLabel = new Label
                {
                    Text = "￥",
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = accent
                };

                var priceLabel = new Label
                {
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = accent
                };
                priceLabel.SetBinding(Label.TextProperty, "hobby_price");

                var unitLabel = new Label
                {
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = accent
                };
                unitLabel.SetBinding(Label.TextProperty, "hobby_unit");

                // With zero spacing the three labels read as one string. A hobby_price of "30" and
                // a hobby_unit of "/h" show as "￥30/h".
                var priceLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    HeightRequest = 30
                };
                priceLayout.Children.Add(currencyLabel);
                priceLayout.Children.Add(priceLabel);
                priceLayout.Children.Add(unitLabel);

                var orderButton = new Button
                {
                    WidthRequest = 70,
                    Text = "下单",
                    Padding = new Thickness(0),
                    CornerRadius = 6,
                    TextColor = Color.White,
                    HeightRequest = 30,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    BackgroundColor = accent
                };
                // Button_Clicked receives the button as sender. Its CommandParameter holds the
                // row's item.
                orderButton.Clicked += Button_Clicked;
                // The "." path binds the whole item of the row, not one of its properties.
                orderButton.SetBinding(Button.CommandParameterProperty, ".");
                // Compares isme against the string "1". When it matches, the setter below hides
                // the button, and the button is shown again once the value stops matching.
                var ownTrigger = new DataTrigger(typeof(Button))
                {
                    Binding = new Binding("isme"),
                    Value = "1"
                };
                ownTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                orderButton.Triggers.Add(ownTrigger);

                // EndAndExpand keeps the price and button line at the bottom of the info column.
                var bottomLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                bottomLayout.Children.Add(priceLayout);
                bottomLayout.Children.Add(orderButton);

                var infoLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                infoLayout.Children.Add(nameLabel);
                infoLayout.Children.Add(descLabel);
                infoLayout.Children.Add(statsLayout);
                infoLayout.Children.Add(bottomLayout);

                // Image on the left, info column on the right. The 6-unit bottom margin separates
                // consecutive rows.
                var rowLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0, 4, 0, 4),
                    Margin = new Thickness(0, 0, 0, 6)
                };
                rowLayout.Children.Add(hobbyImage);
                rowLayout.Children.Add(infoLayout);

                // The ViewCell is what the list view expects from each template instance.
                return new ViewCell { View = rowLayout };
            });
        }
    }
}
