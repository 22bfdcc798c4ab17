/*
 * Builds, in code, the view for one comment entry: an avatar beside a header with user and time, a
 * row of star images, the comment text, and two outline buttons below. Three labels take their
 * text by binding to the user_id, create_time and content properties of whatever binding context
 * the returned layout gets. Everything else is fixed. Two helpers supply the same-sized star
 * images and the styled buttons.
 */
using System.Net.Http;
using Acr.UserDialogs;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Newtonsoft.Json;
using Plugin.Settings;
using Voice.Controls;
using Voice.Helpers;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace Voice.Views
{
    public partial class SkillsSpecificationsPage : ContentPage
    {
        /// <summary>
        /// Each call creates a new view tree that is not shared, so every item gets its own
        /// controls. The outer vertical StackLayout is returned as object.
        /// </summary>
        private static object LoadCommentItemTemplate()
        {
            var avatar = new ImageButton
            {
                WidthRequest    = 50,
                HeightRequest   = 50,
                BackgroundColor = Color.Transparent,
                CornerRadius    = 8,
                Source          = "touxiang.png",
                Aspect          = Aspect.AspectFit,
            };

            var userLabel = new Label
            {
                TextColor = Color.FromRgb(20, 20, 24),
                FontSize  = 16,
            };
            // The binding has only a path, so the label stays empty if the binding context has no
            // such property.
            userLabel.SetBinding(Label.TextProperty, "user_id");

            var timeLabel = new Label
            {
                FontSize          = 14,
                TextColor         = Color.FromRgb(151, 151, 159),
                HorizontalOptions = LayoutOptions.EndAndExpand,
            };
            // userLabel does not expand, so EndAndExpand pushes the time to the right end of the
            // header row.
            timeLabel.SetBinding(Label.TextProperty, "create_time");

            var headerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing     = 0,
                Children    = { userLabel, timeLabel },
            };

            // The stars do not depend on data: each item shows four xingIcon images and one star
            // image. EndAndExpand drops the row to the bottom of the info column.
            var starsLayout = new StackLayout
            {
                Orientation   = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Children      =
                {
                    CreateStar("xingIcon.png"),
                    CreateStar("xingIcon.png"),
                    CreateStar("xingIcon.png"),
                    CreateStar("xingIcon.png"),
                    CreateStar("star.png"),
                },
            };

            var infoLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children          = { headerLayout, starsLayout },
            };

            var topLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children    = { avatar, infoLayout },
            };

            // The left margin of 56 is the avatar width of 50 plus topLayout's default spacing of
            // 6. This lines the text up under the user name.
            var contentLabel = new Label
            {
                FontSize  = 16,
                Margin    = new Thickness(56, 6, 0, 0),
                TextColor = Color.FromRgb(20, 20, 24),
            };
            contentLabel.SetBinding(Label.TextProperty, "content");

            // This uses the same 56 indent as contentLabel, so the buttons line up with the text
            // column.
            var buttonsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin      = new Thickness(56, 6, 0, 0),
                Children    =
                {
                    CreateOutlineButton(Color.FromRgb(255, 7, 223)),
                    CreateOutlineButton(Color.FromRgb(44, 158, 255)),
                },
            };

            return new StackLayout
            {
                Margin   = new Thickness(0, 10, 0, 10),
                Children = { topLayout, contentLabel, buttonsLayout },
            };
        }

        private static Image CreateStar(string source)
        {
            return new Image
            {
                Source        = source,
                Aspect        = Aspect.AspectFit,
                HeightRequest = 14,
                WidthRequest  = 14,
            };
        }

        /// <summary>
        /// One color sets both the text and the border. Text is empty and no handler is attached
        /// here, so only the colored rounded outline shows.
        /// </summary>
        private static Button CreateOutlineButton(Color color)
        {
            return new Button
            {
                Text            = "",
                TextColor       = color,
                BackgroundColor = Color.Transparent,
                HeightRequest   = 26,
                WidthRequest    = 80,
                Padding         = new Thickness(0),
                BorderWidth     = 1,
                BorderColor     = color,
                CornerRadius    = 12,
            };
        }
    }
}
