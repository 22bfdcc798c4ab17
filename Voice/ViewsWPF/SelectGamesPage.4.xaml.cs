/*
 * Builds, in code, the item template for the XAML-declared list InfoList: each item becomes a
 * white rounded card with a cropped avatar on the left and a column of three text rows on the
 * right. Text, image URLs and prices come from bindings to item properties such as nick_name,
 * avatar_url, hobby_price and hb_unit. Badge colors, icons and visibility are driven by
 * DataTriggers on naming_type, naming, sexuality and vip_level. Every trigger is produced by the
 * CreateTrigger helper, which wraps one binding, one compared value and one setter.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectGamesPage : ContentPage
    {
        /// <summary>
        /// InfoList only exists after InitializeComponent has loaded the XAML, so the template must
        /// be assigned after that call.
        /// </summary>
        public SelectGamesPage()
        {
            InitializeComponent();

            // The factory runs once for each cell the list creates, so every view, image source
            // and trigger below is new per item and shared with no other cell. Each binding
            // resolves against that cell's BindingContext.
            InfoList.ItemTemplate = new DataTemplate(() =>
            {
                // AspectFill scales the avatar to cover the full 60x60 and lets the overflow spill
                // out; the enclosing frame trims it.
                var image = new Image()
                {
                    HeightRequest = 60,
                    WidthRequest = 60,
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                };
                // TimeSpan(10, 0, 0, 0) is days, hours, minutes, seconds, so a downloaded avatar
                // is reused from the cache for 10 days instead of being fetched again.
                var imageSource = new UriImageSource()
                {
                    CachingEnabled = true,
                    CacheValidity = new TimeSpan(10, 0, 0, 0),
                };
                // 绑定图片事件
                imageSource.SetBinding(UriImageSource.UriProperty, new Binding("avatar_url"));
                image.Source = imageSource;
                // Clipping with CornerRadius 10, zero padding and the same 60x60 size as the image
                // rounds the avatar's corners without leaving any visible frame border.
                var frame = new Frame()
                {
                    IsClippedToBounds = true,
                    CornerRadius = 10,
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    HeightRequest = 60,
                    WidthRequest = 60,
                    Content = image,
                };

                // MaxLines 1 keeps a long nickname on one line, so the 20-high first row never
                // grows.
                var nameLabel = new Label
                {
                    TextColor = Color.FromHex("#141418"),
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold,
                    MaxLines = 1,
                    FontSize = 14
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("nick_name"));

                // The 12 left padding leaves space at the start of the badge for namingImage,
                // which the RelativeLayout draws over the badge's left end.
                var namingLabel = new Label
                {
                    BackgroundColor = Color.Transparent,
                    Padding = new Thickness(12, 0, 0, 0),
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 10
                };
                namingLabel.SetBinding(Label.TextProperty, new Binding("naming"));

                // The badge is 16 high while the icon and layout are 20, so the icon overhangs the
                // badge slightly above and below.
                var namingFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6, 0),
                    Margin = new Thickness(4, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 8,
                    HeightRequest = 16,
                    Content = namingLabel
                };
                // The four triggers choose the badge color from naming_type "1" to "4". When none
                // matches, the frame keeps its default background. The mode argument is passed
                // straight into each trigger's binding.
                namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_type", "1", VisualElement.BackgroundColorProperty, Color.FromHex("#5BAAFA"), BindingMode.TwoWay));
                namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_type", "2", VisualElement.BackgroundColorProperty, Color.FromHex("#F98FD9"), BindingMode.TwoWay));
                namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_type", "3", VisualElement.BackgroundColorProperty, Color.FromHex("#A791F9"), BindingMode.TwoWay));
                namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_type", "4", VisualElement.BackgroundColorProperty, Color.FromHex("#F8C835"), BindingMode.TwoWay));

                var namingImage = new Image
                {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 20,
                    WidthRequest = 20,
                    Aspect = Aspect.AspectFit
                };
                // The same four naming_type values pick the matching icon file, so color and icon
                // change together.
                namingImage.Triggers.Add(CreateTrigger(typeof(Image), "naming_type", "1", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Day02.png"), BindingMode.TwoWay));
                namingImage.Triggers.Add(CreateTrigger(typeof(Image), "naming_type", "2", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Week02.png"), BindingMode.TwoWay));
                namingImage.Triggers.Add(CreateTrigger(typeof(Image), "naming_type", "3", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Month02.png"), BindingMode.TwoWay));
                namingImage.Triggers.Add(CreateTrigger(typeof(Image), "naming_type", "4", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Year02.png"), BindingMode.TwoWay));

                // A RelativeLayout is used so the badge and icon overlap at the same origin
                // instead of being stacked.
                var namingLayout = new RelativeLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 20,
                    Margin = new Thickness(4, 0, 0, 0)
                };
                // Hides both the badge and its icon when the bound naming is an empty string.
                namingLayout.Triggers.Add(CreateTrigger(typeof(RelativeLayout), "naming", "", VisualElement.IsVisibleProperty, false, BindingMode.TwoWay));
                // Pins the badge frame at x 0, y 0 of the layout.
                namingLayout.Children.Add(namingFrame, Constraint.RelativeToParent(p => 0), Constraint.RelativeToParent(p => 0));
                // Added without constraints, so it also sits at the origin. Because it is added
                // last, it is drawn above the badge frame.
                namingLayout.Children.Add(namingImage);

                // First row of the text column: the nickname followed by the naming badge. Spacing
                // is 0 because the badge's 4 left margin already supplies the gap.
                var col22 = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    HeightRequest = 20,
                    Children = {
                        nameLabel,
                        namingLayout
                    }
                };

                // The fixed source is the fallback shown when sexuality is neither "0" nor "1".
                var sexImage = new Image
                {
                    BackgroundColor = Color.Transparent,
                    Source = "Assets/sexWIcon.png",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    WidthRequest = 11,
                    HeightRequest = 11,
                    Aspect = Aspect.AspectFit
                };
                // When a condition stops matching, the DataTrigger undoes its setter, so the image
                // returns to the fallback source.
                sexImage.Triggers.Add(CreateTrigger(typeof(Image), "sexuality", "0", Image.SourceProperty, ImageSource.FromFile("Assets/sexWIcon.png")));
                sexImage.Triggers.Add(CreateTrigger(typeof(Image), "sexuality", "1", Image.SourceProperty, ImageSource.FromFile("Assets/sexMIcon.png")));

                var ageLabel = new Label
                {
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 11
                };
                ageLabel.SetBinding(Label.TextProperty, new Binding("age"));

                //性别的外围包了一层
                var sexFrame = new Frame
                {
                    IsClippedToBounds = true,
                    Padding = new Thickness(6, 0),
                    Margin = new Thickness(0, 0, 4, 0),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 8,
                    HeightRequest = 16,
                    HasShadow = false,
                    Content = new StackLayout
                    {
                        Spacing = 0,
                        Orientation = StackOrientation.Horizontal,
                        Children = {
                            sexImage,
                            ageLabel
                        }
                    }
                };
                // The pill's background follows the same sexuality values as the icon; any other
                // value leaves the Frame's default color.
                sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), "sexuality", "0", VisualElement.BackgroundColorProperty, Color.FromHex("#FF78CB")));
                sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), "sexuality", "1", VisualElement.BackgroundColorProperty, Color.FromHex("#68CFFF")));

                var vipImage = new Image
                {
                    HeightRequest = 17,
                    WidthRequest = 33,
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Center
                };
                // vip_level "0" hides the VIP badge entirely.
                vipImage.Triggers.Add(CreateTrigger(typeof(Image), "vip_level", "0", VisualElement.IsVisibleProperty, false));
                // Adds one source trigger per level from 1 to 19, so with the hide trigger the
                // image carries 20 triggers. For example, level 7 maps to "Assets/V7.png". A level
                // outside 0–19 matches nothing and leaves the image visible with no source.
                for (int level = 1; level <= 19; level++)
                {
                    vipImage.Triggers.Add(CreateTrigger(typeof(Image), "vip_level", level.ToString(), Image.SourceProperty, ImageSource.FromFile("Assets/V" + level + ".png")));
                }

                // EndAndExpand gives this label the row's leftover width and pushes the price
                // group to the right end.
                var priceLabel = new Label
                {
                    TextColor = Color.FromHex("#E2442B"),
                    FontSize = 14,
                    HeightRequest = 20,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0, 0, 2, 0)
                };
                priceLabel.SetBinding(Label.TextProperty, new Binding("hobby_price"));

                var unitLabel = new Label
                {
                    TextColor = Color.FromHex("#E2442B"),
                    FontSize = 14,
                    HeightRequest = 20,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                unitLabel.SetBinding(Label.TextProperty, new Binding("hb_unit"));

                // Second row: the sex/age pill, the VIP badge, then price, the fixed "币/" text and
                // the unit. For example, with hobby_price 30 the row reads 30币/ followed by
                // hb_unit.
                var priceRow = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 20,
                    VerticalOptions = LayoutOptions.Center,
                    Children = {
                        sexFrame,
                        vipImage,
                        priceLabel,
                        new Label
                        {
                            TextColor = Color.FromHex("#E2442B"),
                            FontSize = 14,
                            Text = "币/",
                            HeightRequest = 20,
                            VerticalOptions = LayoutOptions.Center,
                            VerticalTextAlignment = TextAlignment.Center
                        },
                        unitLabel
                    }
                };

                // Shows the bound rating just right of the star icon, with a 4 gap.
                var rateLabel = new Label { TextColor = Color.FromHex("#F9C742"), FontSize = 14, HeightRequest = 20, Margin = new Thickness(4, 0, 0, 0), VerticalTextAlignment = TextAlignment.Center };
                rateLabel.SetBinding(Label.TextProperty, new Binding("rate"));
                var billCountLabel = new Label { TextColor = Color.FromHex("#97979F"), FontSize = 14, VerticalTextAlignment = TextAlignment.Center };
                billCountLabel.SetBinding(Label.TextProperty, new Binding("bill_count"));
                var gameNameLabel = new Label { TextColor = Color.FromHex("#5F5F6B"), FontSize = 14, Margin = new Thickness(14, 0, 6, 0), VerticalTextAlignment = TextAlignment.Center };
                gameNameLabel.SetBinding(Label.TextProperty, new Binding("hb_name"));
                // Binds the same hobby_price as priceLabel, but at size 12. EndAndExpand again
                // pushes this group to the row's right end.
                var oldPriceLabel = new Label { TextColor = Color.FromHex("#E2442B"), FontSize = 12, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(0, 0, 2, 0) };
                oldPriceLabel.SetBinding(Label.TextProperty, new Binding("hobby_price"));
                // The strikethrough falls on the unit and on the fixed "币/" label before it, but
                // not on the price number.
                var oldUnitLabel = new Label { TextColor = Color.FromHex("#97979F"), TextDecorations = TextDecorations.Strikethrough, FontSize = 12, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
                oldUnitLabel.SetBinding(Label.TextProperty, new Binding("hb_unit"));

                // Third row order: star icon, rating, the "接单数" caption, order count, game name,
                // then the smaller price group.
                var statsRow = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 0,
                    HeightRequest = 20,
                    Orientation = StackOrientation.Horizontal,
                    Children = {
                        new Image
                        {
                            HorizontalOptions = LayoutOptions.Start,
                            HeightRequest = 14,
                            WidthRequest = 12,
                            VerticalOptions = LayoutOptions.Center,
                            Aspect = Aspect.AspectFit,
                            Source = "Assets/starfull.png"
                        },
                        rateLabel,
                        new Label{Text="接单数",TextColor=Color.FromHex("#97979F"),FontSize=14,Margin=new Thickness(14,0,6,0),VerticalTextAlignment=TextAlignment.Center},
                        billCountLabel,
                        gameNameLabel,
                        oldPriceLabel,
                        new Label{Text="币/",TextColor=Color.FromHex("#97979F"),TextDecorations=TextDecorations.Strikethrough,FontSize=12,HorizontalTextAlignment=TextAlignment.Center,VerticalTextAlignment=TextAlignment.Center},
                        oldUnitLabel,
                    }
                };

                // The three rows each request height 20, and 3 × 20 = 60 matches both this column
                // and the 60-high avatar. FillAndExpand takes the width left after the avatar and
                // the 6 left margin.
                var col = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(6, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 60,
                    Children = {
                        col22,
                        priceRow,
                        statsRow
                    }
                };

                // The card is 470x110 with a centered 430x70 content stack, giving (470 − 430) / 2
                // = 20 on each side and (110 − 70) / 2 = 20 above and below. The vertical margin
                // of 5 adds 10 between neighbouring cards.
                var con = new Frame
                {
                    WidthRequest = 470,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 5),
                    HeightRequest = 110,
                    CornerRadius = 10,
                    HasShadow = false,
                    BackgroundColor = Color.White,
                    IsClippedToBounds = false,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Content = new StackLayout
                    {
                        Spacing = 0,
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        BackgroundColor = Color.White,
                        WidthRequest = 430,
                        HeightRequest = 70,
                        Children = {
                            frame,
                            col,
                        }
                    }
                };
                // The card becomes the root view of the cell.
                return con;
            });
        }

        /// <summary>
        /// Builds a DataTrigger that sets one property while the value at path equals value. mode
        /// defaults to BindingMode.Default, which lets the target property choose its own binding
        /// direction.
        /// </summary>
        private static DataTrigger CreateTrigger(Type targetType, string path, string value, BindableProperty property, object setterValue, BindingMode mode = BindingMode.Default)
        {
            // targetType must match the type of the element the trigger is added to, because
            // Xamarin.Forms refuses to attach a trigger to an element of another type.
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding(path, mode),
                Value = value
            };
            // Only one setter is added. It applies while the condition holds and is undone once
            // the condition stops holding.
            trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
            return trigger;
        }
    }
}
