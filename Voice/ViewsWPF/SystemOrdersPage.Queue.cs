/*
 * Builds the per-item view template for a queue list and polls the room queue on a timer. The
 * template is a 110-wide stack holding a circular 60x60 avatar with a pink badge overlapping its
 * lower edge, followed by a fixed-width three-column grid. The tick method reads the page's
 * is_in_home flag: while it is true, it runs the view model's getRoomQueueCommand on the UI thread
 * and returns true so the timer keeps repeating.
 */
using System;
using FFImageLoading.Forms;
using Voice.ViewModels;
using Voice.Helpers;
using Xamarin.Forms;

using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;
using Color = Xamarin.Forms.Color;
using Newtonsoft.Json;
using Voice.Models;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Voice.Controls;

namespace Voice.ViewsWPF
{
    public partial class SystemOrdersPage : ContentPage
    {
        /// <summary>
        /// Each call returns a new DataTemplate whose factory lambda runs once per displayed item,
        /// so no views are shared between items. No bindings are set here, so every item starts
        /// with the placeholder image.
        /// </summary>
        private static DataTemplate CreateItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var frame = new Frame(); //背景框
                frame.HasShadow = false;
                // PositionProportional treats X and Y as proportions and width and height as
                // absolute units. X 0.5 and Y 0.5 centre the 60x60 frame, so in the 80-high avatar
                // layout it spans y 10 to 70.
                frame.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0.5, 0.5, 60, 60));

                frame.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.PositionProportional);


                frame.HeightRequest = 60;
                frame.WidthRequest = 60;
                // A radius of 30 is half of 60; together with IsClippedToBounds, this cuts the
                // image to a circle.
                frame.CornerRadius = 30;
                frame.Padding = new Thickness(0, 0, 0, 0);

                frame.IsClippedToBounds = true;

                var img = new CachedImage { Source = "nullIcon.png", HeightRequest = 60, WidthRequest = 60 };
                // Decodes the image at the 60x60 view size instead of its full resolution.
                img.DownsampleToViewSize = true;
                img.Aspect = Aspect.AspectFill;
                frame.Content = img;

                var badgeFrame = new Frame(); //备选框
                badgeFrame.HasShadow = false;
                // A proportional Y of 1 pins the 20-high badge to the bottom, spanning y 60 to 80.
                // It overlaps the avatar's lower 10 units.
                badgeFrame.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0.5, 1, 32, 20));

                badgeFrame.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.PositionProportional);

                badgeFrame.WidthRequest = 32;
                badgeFrame.HeightRequest = 20;
                // A radius of 10 is half the 20 height, giving rounded ends.
                badgeFrame.CornerRadius = 10;
                // RGB 255,111,172 is divided by 255 into the 0–1 range that Color takes, with
                // alpha 1 for full opacity.
                badgeFrame.BackgroundColor = new Color(255 / 255.0, 111 / 255.0, 172 / 255.0, 255 / 255.0);
                badgeFrame.Padding = new Thickness(0, 0, 0, 0);
                badgeFrame.VerticalOptions = LayoutOptions.Center;
                badgeFrame.IsClippedToBounds = true;
                var badgeLabel = new Label { Text = "备选", TextColor = Color.White, FontSize = 12, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center,VerticalOptions = LayoutOptions.Center};

                badgeFrame.Content = badgeLabel;
                var avatarLayout = new AbsoluteLayout { HeightRequest = 80, HorizontalOptions = LayoutOptions.Center };
                avatarLayout.Children.Add(frame);
                avatarLayout.Children.Add(badgeFrame);
                var itemLayout = new StackLayout { Spacing = 0, WidthRequest = 110,
                    HeightRequest = 130,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        avatarLayout
                    }
                };
                // The column widths 12 + 86 + 12 add up to the 110 WidthRequest. No children are
                // added to the grid here.
                var nameGrid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 10, 0, 0),
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 110,


                    Padding = new Thickness(0, 0, 0, 0),
                    RowDefinitions =
                    {
                      new RowDefinition{Height = GridLength.Star }
                    },
                    ColumnDefinitions =
                    {
                    new ColumnDefinition{Width = new GridLength(12, GridUnitType.Absolute)},
                    new ColumnDefinition{Width = new GridLength(86, GridUnitType.Absolute)},
                    new ColumnDefinition{Width = new GridLength(12, GridUnitType.Absolute)}

                    }

                };
                itemLayout.Children.Add(nameGrid);

                return itemLayout;
            });
        }

        bool QueueTimerTick()
        {
            // is_in_home is page state; once it is false, the tick does nothing and stops the
            // repetition.
            if (is_in_home)
            {

                // Posts the command to the UI thread. The false is passed as the command
                // parameter.
                Device.BeginInvokeOnMainThread(() =>
                {

                    viewModel.getRoomQueueCommand.Execute(false);

                });
            }
            Console.WriteLine("<---1111getRoomQueueCommand1111----->");
            // A timer callback that returns true keeps repeating, so this return ties polling to
            // is_in_home.
            return is_in_home;
        }
    }
}
