/*
 * Builds the view for one candidate entry: a round avatar with a small pill badge over its lower
 * edge. All shown values come from bindings on whatever object becomes the view's binding context,
 * so one call can serve each item. Data triggers on "user.sexuality" pick the badge color, and a
 * trigger on "selected_position" swaps the badge text for "index".
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Voice.ViewsWPF {

    public partial class OneOrderPage : ContentPage {

        private static View CreateCandidateItemView() {
            var layout = new AbsoluteLayout {
                HeightRequest = 80,
                Margin = new Thickness(6, 0),
                HorizontalOptions = LayoutOptions.Center
            };

            var avatarFrame = new Frame {
                HasShadow = false,
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30,
                Padding = new Thickness(0),
                IsClippedToBounds = true
            };
            // Proportional X and Y with a fixed 60x60 size center the avatar: in the 80-high
            // layout, y = (80 - 60) * 0.5 = 10.
            AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0.5, 0.5, 60, 60));
            AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);

            // AspectFill crops rather than letterboxes, so the frame's corner radius of 30 clips a
            // full circle.
            var avatar = new CachedImage {
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFill,
                HeightRequest = 60,
                WidthRequest = 60
            };
            avatar.SetBinding(CachedImage.SourceProperty, "avatar_url");
            avatarFrame.Content = avatar;
            layout.Children.Add(avatarFrame);

            var badgeFrame = new Frame {
                HasShadow = false,
                WidthRequest = 32,
                HeightRequest = 20,
                CornerRadius = 10,
                BackgroundColor = Color.FromHex("#2c9eff"),
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                IsClippedToBounds = true
            };
            // Y proportional at 1 pins the badge to the bottom: y = (80 - 20) * 1 = 60,
            // overlapping the avatar's lowest 10 units.
            AbsoluteLayout.SetLayoutBounds(badgeFrame, new Rectangle(0.5, 1, 36, 20));
            AbsoluteLayout.SetLayoutFlags(badgeFrame, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);

            // If "user.sexuality" is neither "1" nor "0", no trigger matches and the default color
            // stays.
            var maleTrigger = new DataTrigger(typeof(Frame)) {
                Binding = new Binding("user.sexuality"),
                Value = "1"
            };
            maleTrigger.Setters.Add(new Setter {
                Property = VisualElement.BackgroundColorProperty,
                Value = Color.FromHex("#68cfff")
            });
            badgeFrame.Triggers.Add(maleTrigger);

            var femaleTrigger = new DataTrigger(typeof(Frame)) {
                Binding = new Binding("user.sexuality"),
                Value = "0"
            };
            femaleTrigger.Setters.Add(new Setter {
                Property = VisualElement.BackgroundColorProperty,
                Value = Color.FromHex("#ff6fac")
            });
            badgeFrame.Triggers.Add(femaleTrigger);

            var positionLabel = new Label {
                TextColor = Color.White,
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            positionLabel.SetBinding(Label.TextProperty, "selected_position", stringFormat: "备选{0}");

            // While "selected_position" equals "0", this replaces the formatted text with a
            // binding to "index". Once the value changes, the formatted binding applies again.
            var noPositionTrigger = new DataTrigger(typeof(Label)) {
                Binding = new Binding("selected_position"),
                Value = "0"
            };
            noPositionTrigger.Setters.Add(new Setter {
                Property = Label.TextProperty,
                Value = new Binding("index")
            });
            positionLabel.Triggers.Add(noPositionTrigger);

            badgeFrame.Content = positionLabel;
            layout.Children.Add(badgeFrame);
            return layout;
        }
    }
}
