/*
 * Builds the item template for the dress-up page. After the XAML is loaded, the constructor stores
 * in LoadDataTemplate a factory that builds each card as an AbsoluteLayout holding a rounded grey
 * background, an image, a white footer, three labels and a bordered button. The views read the
 * item's UImage, Title, Explain and Vip values through bindings, so each card shows its own item.
 * Children are added back to front, so later ones draw on top of earlier ones.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Voice.Apis.DressAPI;
using static Voice.ViewsWPF.WrespHelper;
using Voice.Models.UserSpace;
using Voice.Helper.UserHelpers;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyDressUpPage : ContentPage
    {
        #region 初始化
        public MyDressUpPage()
        {
            // The page's XAML is loaded before the template is assigned.
            InitializeComponent();
            // The lambda runs each time the template is used, so every card gets its own new
            // views.
            LoadDataTemplate = new DataTemplate(() =>
            {
                AbsoluteLayout layout = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Padding = new Thickness(6)
                };
                BoxView background = new BoxView
                {
                    CornerRadius = 16,
                    BackgroundColor = Color.FromRgb(244,246,250)
                };
                // X 0.5 and width 0.9 are proportional, so the background is centered and 90% of
                // the card's width. Y 0 and height 120 are absolute units.
                AbsoluteLayout.SetLayoutBounds(background, new Rectangle(.5, 0, .9, 120));
                AbsoluteLayout.SetLayoutFlags(background,
                                  AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
                layout.Children.Add(background);
                // Load Image
                Image image = new Image
                {
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent
                };
                // Only the position is proportional, so the image stays 100 by 70. Y 0.08 places
                // its top at 8% of the space left above and below it: at a card height of 132 that
                // is (132 - 70) × 0.08, about 5.
                AbsoluteLayout.SetLayoutBounds(image, new Rectangle(.5, .08, 100, 70));
                AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);
                image.SetBinding(Image.SourceProperty, path: "UImage");
                layout.Children.Add(image);
                //White
                BoxView footer = new BoxView
                {
                    HeightRequest=80,
                    WidthRequest=100,
                    BackgroundColor = Color.White ,
                    CornerRadius = new CornerRadius(0, 0, 15, 15)
                };
                // Y 0.99 puts the footer almost at the bottom. A width of 0.89 keeps it just
                // inside the 90% background, and its height stays 46.
                AbsoluteLayout.SetLayoutBounds(footer, new Rectangle(.5, .99, .89, 46));
                AbsoluteLayout.SetLayoutFlags(footer,
                                   AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
                layout.Children.Add(footer);
                StackLayout stack = new StackLayout
                {
                    Padding=new Thickness(0, 2, 0, 0),
                    Spacing = 0
                };
                // Same size as the footer, but y 0.98 lifts the text slightly within the white
                // area.
                AbsoluteLayout.SetLayoutBounds(stack, new Rectangle(.5, .98, .89, 46));
                AbsoluteLayout.SetLayoutFlags(stack,
                                   AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
                // Add Label
                Label title = new Label
                {
                    FontSize =Convert.ToDouble("14"),
                    TextColor=Color.FromRgb(95,95,107),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                title.SetBinding(Label.TextProperty, "Title"); // Bound to Title
                stack.Children.Add(title);
                // Add Label
                Label explain = new Label
                {
                    FontSize = Convert.ToDouble("10"),
                    TextColor = Color.FromRgb(151, 151, 159),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                explain.SetBinding(Label.TextProperty, "Explain"); // Bound to Explain
                stack.Children.Add(explain);
                // Add Label
                Label vip = new Label
                {
                    FontSize = Convert.ToDouble("10"),
                    TextColor = Color.FromRgb(151, 151, 159),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    IsVisible=false
                };
                // This label starts hidden, so its bound text only appears if its visibility is
                // changed.
                vip.SetBinding(Label.TextProperty, "Vip"); // Bound to Vip
                stack.Children.Add(vip);
                layout.Children.Add(stack);
                // Add Button
                Button button = new Button
                {
                    Padding = new Thickness(0),
                    IsVisible= false,
                    CornerRadius = 16,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 1,
                    BorderColor = Color.FromRgb(44, 158, 255),
                };
                // Same bounds as the background, so when shown, the 1-unit blue border outlines
                // the whole card. Being added last, it sits on top of everything. It starts
                // hidden.
                AbsoluteLayout.SetLayoutBounds(button, new Rectangle(.5, 0, .9, 120));
                AbsoluteLayout.SetLayoutFlags(button,
                        AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
                layout.Children.Add(button);
                return layout;
            });
        }
        #endregion
    }
}
