/*
 * Builds two kinds of fixed-size 84×106 avatar tiles in code for a page whose other content comes
 * from its XAML. Both factories stack the same parts in an absolute layout: an 84×84 avatar area
 * anchored at the top and a 34-tall footer grid anchored at the bottom. The animated tile adds a
 * hidden animation behind a circle-cropped cached image and leaves its footer empty. The spare
 * tile uses a bordered circle image and puts a fixed caption in its footer. Neither factory keeps
 * state, so each call returns a new, independent view tree.
 */
using System.Runtime.CompilerServices;

using Newtonsoft.Json;
using Voice.Resx;
using ImageCircle.Forms.Plugin.Abstractions;
using Voice.API;
using Voice.Models;
using Voice.Models.GroupOrder;
using Voice.DBService.Dao;
using Voice.DBService.Service;
using Voice.Customs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Acr.UserDialogs;
using Voice.DBService.DaoModel;
using Plugins.Toast;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SystemOrdersPage : ContentPage
    {
        public SystemOrdersPage()
        {
            // Loads the controls declared in the page's XAML.
            InitializeComponent();
            
        }

        /// <summary>
        /// Returns a new tile on each call, with an empty footer grid and no caption.
        /// </summary>
        private static View CreateAnimatedAvatarItem()
        {
            var root = new AbsoluteLayout
            {
                WidthRequest = 84,
                HeightRequest = 106,
                IsClippedToBounds = true,
                Padding = new Thickness(0)
            };
            // The second argument marks the basis as relative, so inside a FlexLayout this tile
            // takes 24% of the container's main axis. The spare tile does not set a basis.
            FlexLayout.SetBasis(root, new FlexBasis(0.24f, true));

            var avatarLayout = new AbsoluteLayout
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            AbsoluteLayout.SetLayoutFlags(avatarLayout, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);
            // With X proportional, x is (parentWidth - width) × 0.5, which is (84 - 84) × 0.5 = 0.
            // With Y proportional, y is (106 - 84) × 0 = 0, so the area is pinned to the top-left
            // of the tile.
            AbsoluteLayout.SetLayoutBounds(avatarLayout, new Rectangle(0.5, 0, 84, 84));

            var animation = new AnimationView
            {
                IsVisible = false,
                WidthRequest = 80,
                HeightRequest = 80
            };
            // The animation starts hidden, not playing and not looping, so the tile shows only the
            // static avatar until other code changes these values.
            animation.SetValue(AnimationView.IsPlayingProperty, false);
            animation.SetValue(AnimationView.LoopProperty, false);
            AbsoluteLayout.SetLayoutBounds(animation, new Rectangle(0.5, 0, 80, 80));
            // Only X is proportional, so the y of 0 is an absolute offset. The 80-wide animation
            // is centred at x = (84 - 80) × 0.5 = 2.
            AbsoluteLayout.SetLayoutFlags(animation, AbsoluteLayoutFlags.XProportional);
            avatarLayout.Children.Add(animation);

            var avatar = new CachedImage
            {
                BackgroundColor = Color.Transparent,
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFit,
                HeightRequest = 50,
                WidthRequest = 50,
                Source = "nullIcon.png",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            // x = (84 - 50) × 0.5 = 17 centres the avatar. Y stays absolute at 15, which puts its
            // centre at 40, the same as the 80-tall animation behind it.
            AbsoluteLayout.SetLayoutBounds(avatar, new Rectangle(0.5, 15, 50, 50));
            AbsoluteLayout.SetLayoutFlags(avatar, AbsoluteLayoutFlags.XProportional);
            // The circle crop comes from an FFImageLoading transformation applied to the loaded
            // bitmap rather than from a circular control.
            avatar.Transformations.Add(new CircleTransformation());
            avatarLayout.Children.Add(avatar);

            root.Children.Add(avatarLayout);

            var footer = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0)
            };
            AbsoluteLayout.SetLayoutFlags(footer, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);
            // Y proportional 1 gives y = (106 - 34) × 1 = 72. The footer therefore overlaps the
            // bottom 12 units of the 84-tall avatar area.
            AbsoluteLayout.SetLayoutBounds(footer, new Rectangle(0.5, 1, 84, 34));
            footer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(34) });
            // The two columns total 72 of the footer's 84 units. The first column acts as a
            // 12-unit left gutter.
            footer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
            footer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
            root.Children.Add(footer);

            return root;
        }

        /// <summary>
        /// Returns a new tile whose avatar is a bordered circle control with no animation layer,
        /// plus a captioned footer.
        /// </summary>
        private static View CreateSpareAvatarItem()
        {
            var root = new AbsoluteLayout
            {
                WidthRequest = 84,
                HeightRequest = 106,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.Start
            };

            var avatarLayout = new AbsoluteLayout
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            AbsoluteLayout.SetLayoutFlags(avatarLayout, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);
            AbsoluteLayout.SetLayoutBounds(avatarLayout, new Rectangle(0.5, 0, 84, 84));

            // The plugin's control draws the circle and the one-unit border itself, so no image
            // transformation is added.
            var avatar = new CircleImage
            {
                Source = "nullIcon.png",
                BackgroundColor = Color.Transparent,
                BorderColor = Color.FromHex("#665999"),
                BorderThickness = 1f,
                HeightRequest = 50,
                WidthRequest = 50,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            AbsoluteLayout.SetLayoutBounds(avatar, new Rectangle(0.5, 15, 50, 50));
            AbsoluteLayout.SetLayoutFlags(avatar, AbsoluteLayoutFlags.XProportional);
            avatarLayout.Children.Add(avatar);

            root.Children.Add(avatarLayout);

            var footer = new Grid
            {
                BackgroundColor = Color.Transparent,
                RowSpacing = 0,
                ColumnSpacing = 0,
                Margin = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.End,
                Padding = new Thickness(0)
            };
            AbsoluteLayout.SetLayoutFlags(footer, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);
            // An x of 0 differs from the animated tile's 0.5. Because the footer is as wide as the
            // tile, both values resolve to x = 0.
            AbsoluteLayout.SetLayoutBounds(footer, new Rectangle(0, 1, 84, 34));
            footer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(34) });
            footer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
            footer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });

            var caption = new Label
            {
                Text = "备选",
                TextColor = Color.White,
                FontSize = 12,
                WidthRequest = 60,
                BackgroundColor = Color.Transparent,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start
            };
            // Column 1 is the 60-unit column, so the caption sits 12 units in from the left,
            // beside the gutter column.
            Grid.SetRow(caption, 0);
            Grid.SetColumn(caption, 1);
            footer.Children.Add(caption);

            root.Children.Add(footer);

            return root;
        }
    }
}
