/*
 * Builds, in code, the item views for the page's user and emoji lists, and picks which seat view
 * to show. Each factory returns a DataTemplate whose lambda runs once for every realized item, so
 * every item gets its own gesture recognizer subscribed to a handler on this page. The tap's
 * CommandParameter is bound, so the page's handlers can read the data behind the tapped view. The
 * two selectors choose between an empty-seat template and an occupied-seat template from whether
 * the Seat has a user.
 */
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    public partial class SystemOrdersPage : Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Produces a fixed 130 by 24 horizontal row that shows one user's nick_name.
        /// </summary>
        private Xamarin.Forms.DataTemplate CreateSelectedUserTemplate()
        {
            return new Xamarin.Forms.DataTemplate(() =>
            {
                var layout = new Xamarin.Forms.StackLayout
                {
                    Spacing = 0,
                    WidthRequest = 130,
                    HeightRequest = 24,
                    Padding = new Xamarin.Forms.Thickness(0, 0),
                    HorizontalOptions = Xamarin.Forms.LayoutOptions.Center,
                    VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
                    Orientation = Xamarin.Forms.StackOrientation.Horizontal
                };

                var tap = new Xamarin.Forms.TapGestureRecognizer();
                tap.Tapped += this.Selected_Tapped;
                // The "." path binds the whole item, so the tap handler receives the user object
                // itself, not a single field.
                tap.SetBinding(Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty, ".");
                layout.GestureRecognizers.Add(tap);

                // Capture is set on this touch effect before it is attached, so
                // TouchEffect_TouchAction sees the touches on this row as well as the tap
                // recognizer.
                var touch = new Voice.Controls.Touch.TouchEffect { Capture = true };
                touch.TouchAction += this.TouchEffect_TouchAction;
                layout.Effects.Add(touch);

                var nameLabel = new Xamarin.Forms.Label
                {
                    FontSize = 12,
                    TextColor = Xamarin.Forms.Color.FromHex("#AFAFAF"),
                    Margin = new Xamarin.Forms.Thickness(10, 0),
                    VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                    HorizontalOptions = Xamarin.Forms.LayoutOptions.Start,
                    HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start
                };
                nameLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "nick_name");
                layout.Children.Add(nameLabel);

                return layout;
            });
        }

        /// <summary>
        /// Produces a 36 by 36 cell for an item that is itself the emoji text, not an object with
        /// fields.
        /// </summary>
        private Xamarin.Forms.DataTemplate CreateEmojiTemplate()
        {
            return new Xamarin.Forms.DataTemplate(() =>
            {
                var layout = new Xamarin.Forms.StackLayout
                {
                    Spacing = 0,
                    WidthRequest = 36,
                    HeightRequest = 36,
                    VerticalOptions = Xamarin.Forms.LayoutOptions.Center
                };

                var tap = new Xamarin.Forms.TapGestureRecognizer();
                tap.Tapped += this.Emoji_Tapped;
                // The command parameter is the emoji item itself, which is the same value that is
                // displayed.
                tap.SetBinding(Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty, ".");
                layout.GestureRecognizers.Add(tap);

                var emoji = new Voice.Controls.EmojiView();
                // The binding path is "." because the item is the text, so it goes straight into
                // the text property.
                emoji.SetBinding(Xamarin.Forms.Label.TextProperty, ".");
                layout.Children.Add(emoji);

                return layout;
            });
        }

        /// <summary>
        /// Produces a 36 by 36 cell that shows a 30 by 30 image from the item's icon.
        /// </summary>
        private Xamarin.Forms.DataTemplate CreateCustomEmojiTemplate()
        {
            return new Xamarin.Forms.DataTemplate(() =>
            {
                var layout = new Xamarin.Forms.StackLayout
                {
                    Spacing = 0,
                    BackgroundColor = Xamarin.Forms.Color.Transparent,
                    WidthRequest = 36,
                    HeightRequest = 36,
                    VerticalOptions = Xamarin.Forms.LayoutOptions.Center
                };

                var image = new Xamarin.Forms.Image
                {
                    WidthRequest = 30,
                    HeightRequest = 30,
                    BackgroundColor = Xamarin.Forms.Color.Gold,
                    Aspect = Xamarin.Forms.Aspect.AspectFit,
                    VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand,
                    HorizontalOptions = Xamarin.Forms.LayoutOptions.Center
                };
                image.SetBinding(Xamarin.Forms.Image.SourceProperty, "icon");

                var tap = new Xamarin.Forms.TapGestureRecognizer();
                tap.Tapped += this.Emoji_Custom_Tapped;
                // The handler receives the item's path while the picture comes from icon, so the
                // two fields of one item serve different roles.
                tap.SetBinding(Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty, "path");
                // The recognizer sits on the image, not the layout, so only taps inside the 30 by
                // 30 image count.
                image.GestureRecognizers.Add(tap);

                layout.Children.Add(image);

                return layout;
            });
        }
    }

    /// <summary>
    /// Must be given both templates; items must be Seat instances, or the cast below throws.
    /// </summary>
    public class SystemUserTemplateSelector : Xamarin.Forms.DataTemplateSelector
    {
        public Xamarin.Forms.DataTemplate SystemUserEmptyTemplate { get; set; }

        public Xamarin.Forms.DataTemplate SystemUserOnTemplate { get; set; }

        protected override Xamarin.Forms.DataTemplate OnSelectTemplate(object item, Xamarin.Forms.BindableObject container)
        {
            var model = (Models.Seat)item;

            // A seat with no user gets the empty template; any assigned user, whatever its
            // contents, gets the occupied one.
            if (model.user == null)
            {
                return this.SystemUserEmptyTemplate;
            }
            else
            {
                return this.SystemUserOnTemplate;
            }
        }
    }

    /// <summary>
    /// Uses the same null-user test as SystemUserTemplateSelector, but for the selected-user list,
    /// with its own pair of templates.
    /// </summary>
    public class SystemSelectedUserTemplateSelector : Xamarin.Forms.DataTemplateSelector
    {
        public Xamarin.Forms.DataTemplate SystemSelectedUserEmptyTemplate { get; set; }

        public Xamarin.Forms.DataTemplate SystemSelectedUserOnTemplate { get; set; }

        protected override Xamarin.Forms.DataTemplate OnSelectTemplate(object item, Xamarin.Forms.BindableObject container)
        {
            var model = (Models.Seat)item;

            if (model.user == null)
            {
                return this.SystemSelectedUserEmptyTemplate;
            }
            else
            {
                return this.SystemSelectedUserOnTemplate;
            }
        }
    }
}
