/*
 * Two result handlers close this page when they get a true answer, and a static factory builds the
 * item template for alternate seats. Each handler passes the page's Title and the page itself to
 * the IWPF dependency service's Close with the flags true and false. The template's factory builds
 * a fresh view tree for each item. That tree holds a round 60-pixel avatar with a pink tag over
 * its lower edge, then an empty three-column grid.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.AudioRecorder;
using Plugins.Toast;
using FFImageLoading.Forms;
using Acr.UserDialogs;
using System.Net.Http;
using System.Timers;
using Voice.ViewModels;
using Aliyun.OSS;
using Voice.Controls;
using Rg.Plugins.Popup.Extensions;
using Voice.Controls.Touch;


namespace Voice.ViewsWPF
{
    public partial class BossOrdersPage : ContentPage
    {
        /// <summary>
        /// Takes the boolean result of a confirmation. A false answer leaves the page open.
        /// </summary>
        void hlr(object sender1, bool answer)
        {
            if (answer)
            {
                DependencyService.Get<IWPF>().Close(Title, this, true, false);
            }
        }

        /// <summary>
        /// Does the same as hlr, so either handler can receive a dialog's answer.
        /// </summary>
        void hls(object sender1, bool answer)
        {
            if (answer)
            {
                DependencyService.Get<IWPF>().Close(Title, this, true, false);
            }
        }

        /// <summary>
        /// Each call returns a new DataTemplate, and its lambda runs once for each item. No view in
        /// the tree sets a binding, so every item shows the same placeholder avatar and tag.
        /// </summary>
        static DataTemplate CreateOptionalItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // DownsampleToViewSize decodes the image at roughly the 60x60 request rather than
                // at full size.
                var avatar = new CachedImage
                {
                    Source = "nullIcon.png",
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 60,
                    WidthRequest = 60
                };

                // A corner radius of 30 is half of the 60-pixel side, so clipping makes the avatar
                // a circle.
                var avatarFrame = new Frame
                {
                    HasShadow = false,
                    HeightRequest = 60,
                    WidthRequest = 60,
                    CornerRadius = 30,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true,
                    Content = avatar
                };
                // PositionProportional makes only x and y proportional, so 0.5,0.5 centers the
                // frame and 60 by 60 stays absolute. In the 80-high header the avatar spans 10 to
                // 70.
                AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0.5, 0.5, 60, 60));
                AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.PositionProportional);

                var tagLabel = new Label
                {
                    Text = "备选",
                    TextColor = Color.White,
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };

                var tagFrame = new Frame
                {
                    HasShadow = false,
                    WidthRequest = 32,
                    HeightRequest = 20,
                    CornerRadius = 10,
                    BackgroundColor = Color.FromHex("#FF6FAC"),
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    IsClippedToBounds = true,
                    Content = tagLabel
                };
                // A y of 1 pins the tag to the bottom. (80 - 20) * 1 = 60, so it spans 60 to 80
                // and overlaps the avatar's lower 10 pixels.
                AbsoluteLayout.SetLayoutBounds(tagFrame, new Rectangle(0.5, 1, 32, 20));
                AbsoluteLayout.SetLayoutFlags(tagFrame, AbsoluteLayoutFlags.PositionProportional);

                var header = new AbsoluteLayout
                {
                    HeightRequest = 80,
                    HorizontalOptions = LayoutOptions.Center
                };
                // The tag is added after the avatar, so it draws on top where they overlap.
                header.Children.Add(avatarFrame);
                header.Children.Add(tagFrame);

                var grid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 10, 0, 0),
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 110,
                    Padding = new Thickness(0)
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                // Columns of 12 + 86 + 12 add up to the grid's 110 width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(86) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });

                // Of the 130 height, the header takes 80 and the grid's top margin takes 10, which
                // leaves 40 for the grid.
                var item = new StackLayout
                {
                    Spacing = 0,
                    WidthRequest = 110,
                    HeightRequest = 130,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                item.Children.Add(header);
                item.Children.Add(grid);
                return item;
            });
        }
    }
}
