/*
 * Builds in code the two data templates for a grouped list of games. The group template draws a
 * header with the group's Key beside a small colored bar, followed by a wrapping row of game
 * items. The item template draws a round icon over a centered name. The row binds its items to the
 * group object itself, so each group must be enumerable; its elements are rendered with the item
 * template. Taps on an item go to SelectGame_Tapped with the bound game as parameter.
 */
using System;
using Plugin.Permissions;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Xamarin.Forms;
using System.Timers;
using Acr.UserDialogs;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Plugin.AudioRecorder;
using Plugin.Media;
using Plugin.Settings;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Span = Xamarin.Forms.Span;

namespace Voice.ViewsWPF
{
    public partial class MySkillsAddPage : ContentPage
    {
        public static readonly int VOICE_AUDIO_TIMEOUT_SECOND = 15;
        static AnimationView Animation = null;

        private DataTemplate CreateGameGroupTemplate()
        {
            // The factory runs once per rendered group, so each group gets fresh views and its own
            // item template instance.
            return new DataTemplate(() =>
            {
                var marker = new BoxView
                {
                    WidthRequest = 4,
                    HeightRequest = 14,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.FromHex("#2C9EFF"),
                    Margin = new Thickness(0, 0, 0, 0)
                };

                var title = new Label
                {
                    Margin = new Thickness(6, 0, 0, 0),
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromHex("#141418"),
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // Reads the group's Key property, as exposed by grouping types such as IGrouping.
                title.SetBinding(Label.TextProperty, "Key");

                var header = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(30, 20, 0, 0),
                    Children = { marker, title }
                };

                var games = new FlexLayout
                {
                    Direction = FlexDirection.Row,
                    Wrap = FlexWrap.Wrap,
                    BackgroundColor = Color.Transparent
                };
                FlexLayout.SetBasis(games, new FlexBasis(1f, true));
                // The path "." binds to the BindingContext itself, so the group's elements become
                // the row's items.
                games.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("."));
                BindableLayout.SetItemTemplate(games, CreateGameItemTemplate());

                return new StackLayout
                {
                    BackgroundColor = Color.White,
                    Padding = new Thickness(0, 10),
                    Children = { header, games }
                };
            });
        }

        private DataTemplate CreateGameItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // The fixed width with no horizontal margin sets the columns per line: a 366-wide
                // row wraps after 3 items. Items start at 0.4 opacity.
                var item = new StackLayout
                {
                    Spacing = 0,
                    WidthRequest = 122,
                    Margin = new Thickness(0, 12, 0, 0),
                    Opacity = 0.4
                };

                // Each item gets its own recognizer, because the bound CommandParameter differs
                // per item.
                var tap = new TapGestureRecognizer();
                tap.Tapped += SelectGame_Tapped;
                // Tapped delivers this CommandParameter in its event args, which is how the
                // handler learns which game was tapped.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                item.GestureRecognizers.Add(tap);

                var icon = new Image
                {
                    HeightRequest = 64,
                    WidthRequest = 64,
                    Aspect = Aspect.AspectFill
                };
                icon.SetBinding(Image.SourceProperty, "hb_icon");

                // A CornerRadius of 32 is half the 64 size, and clipping is on, so the icon shows
                // as a circle. Padding 0 lets the AspectFill image fill the frame, cropping it
                // rather than letterboxing.
                var iconFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    HorizontalOptions = LayoutOptions.Center,
                    Padding = new Thickness(0),
                    WidthRequest = 64,
                    HeightRequest = 64,
                    CornerRadius = 32,
                    Content = icon
                };
                item.Children.Add(iconFrame);

                var name = new Label
                {
                    FontSize = 14,
                    Margin = new Thickness(0, 6, 0, 0),
                    TextColor = Color.FromHex("#141418"),
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                name.SetBinding(Label.TextProperty, "hb_name");
                item.Children.Add(name);

                return item;
            });
        }
    }
}
