/*
 * Builds the card template for VIP items. Each card is a white rounded frame holding an image
 * bound to UImage and a centred stack of labels bound to Title, Explain and Vip, plus a fixed
 * preview label. The factory runs once for each realized item, so every card gets fresh views, its
 * own tap recognizer and its own name scope. Tapping a card calls UserIconList_Tapped with the
 * card's bound item as the command parameter. The Vip count and preview labels start hidden, and
 * the count label is registered under the name "vipcount" in the card's scope so it can be looked
 * up by name from the frame.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugins.Toast;
using DLToolkit.Forms.Controls;
using PanCardView;
using FFImageLoading.Forms;
using Microsoft.AspNetCore.SignalR.Client;
using Refractored.XamForms.PullToRefresh;
using Acr.UserDialogs;
using Plugin.InputKit.Shared.Controls;
using Aliyun.OSS;
using Xam.Plugin.TabView;
using Newtonsoft.Json.Linq;

namespace Voice.ViewsWPF
{
    public partial class MyVipPage : ContentPage
    {
        private DataTemplate CreateVipItemTemplate()
        {
            // The lambda is the template's factory, so views built here are never shared between
            // items.
            return new DataTemplate(() =>
            {
                // With margins of 8 left and right and 16 below, each card takes 146 by 208 units
                // of layout space. The 130 width leaves 8 units beside the 122-wide image, and
                // clipping keeps the content inside the rounded corners.
                var frame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true,
                    BackgroundColor = Color.White,
                    HeightRequest = 192,
                    Margin = new Thickness(8, 0, 8, 16),
                    BorderColor = Color.White,
                    WidthRequest = 130,
                    CornerRadius = 10f
                };

                var tap = new TapGestureRecognizer();
                tap.Tapped += UserIconList_Tapped;
                // Binding "." hands the whole bound item, not one of its properties, to the
                // handler as CommandParameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(tap);

                var outer = new StackLayout { Spacing = 0 };

                var image = new CachedImage
                {
                    WidthRequest = 122,
                    HeightRequest = 122,
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent
                };
                image.SetBinding(CachedImage.SourceProperty, new Binding("UImage"));
                outer.Children.Add(image);

                var inner = new StackLayout
                {
                    Margin = new Thickness(0, 10),
                    HorizontalOptions = LayoutOptions.Center,
                    Spacing = 0
                };

                var title = new Label
                {
                    FontSize = 16,
                    TextColor = Color.FromHex("#5F5F6B"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                title.SetBinding(Label.TextProperty, new Binding("Title"));
                inner.Children.Add(title);

                var explain = new Label
                {
                    FontSize = 14,
                    TextColor = Color.FromHex("#97979F"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                explain.SetBinding(Label.TextProperty, new Binding("Explain"));
                inner.Children.Add(explain);

                // StyleId and the registered name both use "vipcount"; the label stays hidden
                // until something sets IsVisible.
                var vipcount = new Label
                {
                    StyleId = "vipcount",
                    FontSize = 10,
                    IsVisible = false,
                    TextColor = Color.FromHex("#97979F"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                vipcount.SetBinding(Label.TextProperty, new Binding("Vip"));
                inner.Children.Add(vipcount);

                // Unlike the other labels, this one has fixed text and no binding, so every card
                // shows the same text once it is made visible.
                var preview = new Label
                {
                    Text = "点击预览",
                    IsVisible = false,
                    FontSize = 14,
                    TextColor = Color.FromHex("#2C9EFF"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                inner.Children.Add(preview);

                outer.Children.Add(inner);
                frame.Content = outer;

                // Each frame gets its own scope, so the "vipcount" name does not collide across
                // cards, since a name can be registered only once in a scope.
                var nameScope = new NameScope();
                NameScope.SetNameScope(frame, nameScope);
                ((INameScope)nameScope).RegisterName("vipcount", vipcount);

                return frame;
            });
        }
    }
}
