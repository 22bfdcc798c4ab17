/*
 * Builds, in code, the row shown for one order in a list: a ViewCell holding a white bordered
 * card. The card has a summary row of overlapping round images, name and quantity text, a time, a
 * current and struck-through price, and a status, then a thin divider, then a footer with a
 * timestamp, an order number and action buttons. All text and image sources are fixed literals,
 * and no bindings or tap handlers are attached here. The static colour fields below are the only
 * state shared between rows; every other view is created fresh on each call.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using System.Net.Http.Headers;
using System.Web;
using Voice.Api;
using Voice.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XFPlugin = Plugin.Permissions.CrossPermissions;
using XFPermission = Plugin.Permissions.Abstractions.Permission;
using XFPermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

namespace Voice.ViewsWPF
{
    public partial class OrderCenterCSPage : ContentPage
    {
        /// <summary>
        /// Shared palette for every row; being static readonly, each hex string is parsed once when
        /// the type is first used rather than once per cell.
        /// </summary>
        private static readonly Color OrderBorderColor = Color.FromHex("#E7EAF0");
        private static readonly Color OrderTextColor = Color.FromHex("#141418");
        private static readonly Color OrderHintColor = Color.FromHex("#97979F");
        private static readonly Color OrderAccentColor = Color.FromHex("#2C9EFF");
        private static readonly Color OrderDisabledColor = Color.FromHex("#C9C9CE");

        /// <summary>
        /// Each call returns a brand-new view tree, so no view instance is shared between two rows.
        /// Every row looks identical unless a caller changes the views afterwards.
        /// </summary>
        private static ViewCell CreateOrderItemCell()
        {
            // A corner radius of 30 on a 60×60 frame, together with IsClippedToBounds and zero
            // padding, clips the image to a full circle.
            var gameFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30,
                Content = new CachedImage
                {
                    Source = "Assets/game_wzry.png",
                    HeightRequest = 60,
                    WidthRequest = 60,
                    Aspect = Aspect.AspectFit
                }
            };
            // Placing this image at x=30 makes it overlap the avatar (0–60) by half, ending at 90,
            // which matches the layout's width. Flags None means the rectangle is in absolute
            // units, not proportions.
            AbsoluteLayout.SetLayoutBounds(gameFrame, new Rectangle(30, 0, 60, 60));
            AbsoluteLayout.SetLayoutFlags(gameFrame, AbsoluteLayoutFlags.None);

            var avatarFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30,
                Content = new CachedImage
                {
                    Source = "Assets/touxiang.png",
                    HeightRequest = 60,
                    WidthRequest = 60,
                    Aspect = Aspect.AspectFit
                }
            };
            // The avatar sits at the left edge; because it is added after the game image, it is
            // drawn on top of that image's left half.
            AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0, 0, 60, 60));
            AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.None);

            // A width of 90 is exactly the 30 offset plus the 60-wide image. The margins add 24
            // horizontally, so the column takes 114 in the summary row.
            var pictures = new AbsoluteLayout
            {
                WidthRequest = 90,
                HeightRequest = 60,
                Margin = new Thickness(14, 16, 10, 12)
            };
            // The order of adding sets the z-order: later children draw above earlier ones.
            // Swapping these two lines would put the game image over the avatar.
            pictures.Children.Add(gameFrame);
            pictures.Children.Add(avatarFrame);

            var names = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Label { Text = "小熊维尼", TextColor = OrderTextColor, FontSize = 14, VerticalOptions = LayoutOptions.Center },
                    new Label { Text = "-", TextColor = OrderTextColor, FontSize = 14, VerticalOptions = LayoutOptions.Center },
                    new Label { Text = "绝地求生", TextColor = OrderTextColor, FontSize = 14, VerticalOptions = LayoutOptions.Center }
                }
            };

            // Stacks the name line above a smaller hint-coloured quantity line. The 24 top margin
            // matches the time, price and status columns so their first lines align.
            var details = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 200,
                Margin = new Thickness(0, 24, 0, 0),
                Children =
                {
                    names,
                    new Label
                    {
                        Text = "1局*10",
                        Margin = new Thickness(0, 12, 0, 0),
                        TextColor = OrderHintColor,
                        FontSize = 12,
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.Center
                    }
                }
            };

            var time = new Label
            {
                Text = "06-20 10:10",
                TextColor = OrderTextColor,
                FontSize = 14,
                WidthRequest = 130,
                Margin = new Thickness(0, 24, 0, 0)
            };

            // Shows the current price with the original price under it, struck through and in the
            // hint colour.
            var price = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 70,
                Margin = new Thickness(0, 24, 0, 0),
                Children =
                {
                    new Label { Text = "25币", TextColor = OrderTextColor, FontSize = 14, VerticalOptions = LayoutOptions.Center },
                    new Label
                    {
                        Text = "30币",
                        TextDecorations = TextDecorations.Strikethrough,
                        Margin = new Thickness(0, 12, 0, 0),
                        TextColor = OrderHintColor,
                        FontSize = 12,
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.Center
                    }
                }
            };

            // The status label uses EndAndExpand inside a 90-wide column, so it lines up toward
            // the right of that column.
            var status = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 90,
                Children =
                {
                    new Label
                    {
                        Text = "进行中",
                        Margin = new Thickness(0, 24, 0, 0),
                        TextColor = OrderAccentColor,
                        FontSize = 14,
                        HorizontalOptions = LayoutOptions.EndAndExpand
                    }
                }
            };

            // Fixed widths across the row add up to 114 + 200 + 130 + 70 + 90 = 604, leaving 12 of
            // the card's 616 width unused.
            var summary = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Children = { pictures, details, time, price, status }
            };

            // This is a one-unit line whose width equals the card's 616, so it spans the card edge
            // to edge.
            var divider = new BoxView
            {
                HeightRequest = 1,
                WidthRequest = 616,
                BackgroundColor = OrderBorderColor
            };

            // The grey border and grey text make this pill look inactive. A corner radius of 12,
            // half the 24 height, gives fully rounded ends.
            var finishButton = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                HeightRequest = 24,
                WidthRequest = 80,
                CornerRadius = 12,
                BorderColor = OrderDisabledColor,
                Margin = new Thickness(0, 8, 12, 0),
                Content = new Label
                {
                    Text = "立即完成",
                    TextColor = OrderDisabledColor,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                }
            };

            // This pill has the same shape as the one before it but uses the accent colour, so it
            // reads as the active action.
            var channelButton = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                HeightRequest = 24,
                WidthRequest = 80,
                CornerRadius = 12,
                BorderColor = OrderAccentColor,
                Margin = new Thickness(0, 8, 12, 0),
                Content = new Label
                {
                    Text = "进入频道",
                    TextColor = OrderAccentColor,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                }
            };

            // The delete icon starts hidden, so it takes no space in the action row until
            // something sets IsVisible to true.
            var deleteImage = new Image
            {
                Source = "Assets/order_del.png",
                IsVisible = false,
                HeightRequest = 24,
                WidthRequest = 24,
                Margin = new Thickness(0, 8, 12, 0),
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center
            };

            // EndAndExpand lets this group take the footer's leftover width and push the buttons
            // to the right end.
            var actions = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children = { finishButton, channelButton, deleteImage }
            };

            // The footer holds the timestamp, the order-number caption and its value, then the
            // actions. Each text gets a 12 top margin, so it sits the same distance below the
            // divider.
            var footer = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(14, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label
                    {
                        Text = "2020-10-10 10:10:10",
                        Margin = new Thickness(10, 12, 10, 0),
                        TextColor = OrderHintColor,
                        FontSize = 12,
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.Center
                    },
                    new Label
                    {
                        Text = "订单号:",
                        Margin = new Thickness(0, 12, 6, 0),
                        TextColor = OrderHintColor,
                        FontSize = 12,
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.Center
                    },
                    new Label
                    {
                        Text = "12456456845698516582",
                        Margin = new Thickness(0, 12, 0, 0),
                        TextColor = OrderHintColor,
                        FontSize = 12,
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.Center
                    },
                    actions
                }
            };

            // The fixed 130 height and 616 width give every row the same size. The bottom margin
            // of 8 gaps consecutive cards, and clipping keeps children inside the 4-unit rounded
            // corners.
            var card = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 0, 8),
                CornerRadius = 4,
                BorderColor = OrderBorderColor,
                BackgroundColor = Color.White,
                HeightRequest = 130,
                WidthRequest = 616,
                Content = new StackLayout
                {
                    Spacing = 0,
                    Children = { summary, divider, footer }
                }
            };

            // The card is wrapped in a ViewCell so that a list can use the result as a cell.
            return new ViewCell { View = card };
        }
    }
}
