/*
 * Builds the visual template for one user entry on the system orders page, in code rather than
 * XAML. The factory returns a fixed-width column: a hidden label holding the user id, an 80-high
 * overlay area, and a nickname row underneath. The overlay stacks a hidden sound animation, a
 * round avatar, a head-frame ring and a small numbered badge. Each view binds to the item's user
 * object and its index, so the data context must offer those paths. A tap anywhere on the column
 * goes to the page's tap handler, with the user id as its parameter.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class SystemOrdersPage : ContentPage
    {
        private DataTemplate CreateUserItemTemplate()
        {
            // The lambda runs once for each item view created, so every item gets its own fresh
            // set of views, bindings and triggers.
            return new DataTemplate(() =>
            {
                var root = new StackLayout
                {
                    Spacing = 0,
                    WidthRequest = 110,
                    Margin = new Thickness(10, 20, 10, 0)
                };

                var userIdLabel = new Label { IsVisible = false };

                // The name scope is per item, so each copy of the template can register the same
                // name without clashing with the others.
                var nameScope = new NameScope();
                NameScope.SetNameScope(root, nameScope);
                ((INameScope)nameScope).RegisterName("labUserIDGod", userIdLabel);
                // The name is copied to StyleId only when StyleId is not already set, so the label
                // can also be found through StyleId.
                if (userIdLabel.StyleId == null)
                {
                    userIdLabel.StyleId = "labUserIDGod";
                }

                var tapGesture = new TapGestureRecognizer();
                // The same page handler is attached to every item, and the CommandParameter
                // binding below is what tells items apart.
                tapGesture.Tapped += TapGestureRecognizer_Tapped;
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("user.user_id"));
                root.GestureRecognizers.Add(tapGesture);

                // The hidden label carries the user id as text, so it can be looked up through the
                // registered name.
                userIdLabel.SetBinding(Label.TextProperty, new Binding("user.user_id"));
                root.Children.Add(userIdLabel);

                var avatarLayout = new AbsoluteLayout
                {
                    HeightRequest = 80,
                    HorizontalOptions = LayoutOptions.Center
                };

                // The animation is added hidden and not playing, with looping enabled, so it only
                // shows once something changes these properties.
                var soundAnimation = new AnimationView();
                soundAnimation.SetValue(AnimationView.IsPlayingProperty, false);
                soundAnimation.SetValue(AnimationView.LoopProperty, true);
                soundAnimation.IsVisible = false;
                soundAnimation.BackgroundColor = Color.Transparent;
                // With PositionProportional, the 0.5, 0.5 position centres the view while the
                // width and height stay absolute. In the 80-high layout, this 80×80 view fills the
                // whole height.
                AbsoluteLayout.SetLayoutBounds(soundAnimation, new Rectangle(0.5, 0.5, 80, 80));
                AbsoluteLayout.SetLayoutFlags(soundAnimation, AbsoluteLayoutFlags.PositionProportional);
                soundAnimation.SetValue(AnimationView.AnimationProperty, "https://res.example/playres/202001/soundNew2.json");
                soundAnimation.WidthRequest = 80;
                soundAnimation.HeightRequest = 80;
                avatarLayout.Children.Add(soundAnimation);

                var avatarFrame = new Frame
                {
                    HasShadow = false,
                    HeightRequest = 60,
                    WidthRequest = 60,
                    CornerRadius = 30,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true
                };
                // Centred the same way, the 60×60 avatar leaves (80 − 60) / 2 = 10 units above and
                // below it.
                AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0.5, 0.5, 60, 60));
                AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.PositionProportional);

                // Downsampling to the view size and the 30 corner radius on the clipping frame
                // together produce a circular 60×60 avatar.
                var avatarImage = new CachedImage
                {
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 60,
                    WidthRequest = 60
                };
                avatarImage.SetBinding(CachedImage.SourceProperty, new Binding("user.avatar_url"));
                avatarFrame.Content = avatarImage;
                avatarLayout.Children.Add(avatarFrame);

                var headFrameImage = new CachedImage
                {
                    BackgroundColor = Color.Transparent,
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFit
                };
                // At 74×74, the ring extends 7 units past each side of the 60-wide avatar, framing
                // it.
                AbsoluteLayout.SetLayoutBounds(headFrameImage, new Rectangle(0.5, 0.5, 74, 74));
                AbsoluteLayout.SetLayoutFlags(headFrameImage, AbsoluteLayoutFlags.PositionProportional);
                // The binding is two-way, so a change to this image's Source is written back to
                // user.head_frame.
                headFrameImage.SetBinding(CachedImage.SourceProperty, new Binding("user.head_frame", BindingMode.TwoWay));

                // The trigger compares the value bound from Source.Length with the string "0" and
                // hides the ring when they match.
                var emptyFrameTrigger = new DataTrigger(typeof(CachedImage))
                {
                    Binding = new Binding("Source.Length", source: RelativeBindingSource.Self),
                    Value = "0"
                };
                emptyFrameTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                headFrameImage.Triggers.Add(emptyFrameTrigger);
                avatarLayout.Children.Add(headFrameImage);

                var badgeFrame = new Frame
                {
                    HasShadow = false,
                    WidthRequest = 20,
                    HeightRequest = 20,
                    CornerRadius = 10,
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    IsClippedToBounds = true
                };
                // A y position of 1 pins the badge's bottom edge to the layout's bottom: (80 − 20)
                // × 1 = 60, so it spans 60–80 and overlaps the lower edge of the avatar, which
                // spans 10–70.
                AbsoluteLayout.SetLayoutBounds(badgeFrame, new Rectangle(0.5, 1, 20, 20));
                AbsoluteLayout.SetLayoutFlags(badgeFrame, AbsoluteLayoutFlags.PositionProportional);

                // user.sexuality values "1" and "0" each set their own badge colour. Any other
                // value leaves the Frame's default background.
                var maleTrigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("user.sexuality"),
                    Value = "1"
                };
                maleTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#68cfff") });
                badgeFrame.Triggers.Add(maleTrigger);

                var femaleTrigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("user.sexuality"),
                    Value = "0"
                };
                femaleTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#ff6fac") });
                badgeFrame.Triggers.Add(femaleTrigger);

                var indexLabel = new Label
                {
                    TextColor = Color.White,
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // The badge text is the item's index, not a field of the user object.
                indexLabel.SetBinding(Label.TextProperty, new Binding("index"));
                badgeFrame.Content = indexLabel;
                avatarLayout.Children.Add(badgeFrame);

                root.Children.Add(avatarLayout);

                var nameGrid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 6, 0, 0),
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 108,
                    Padding = new Thickness(0)
                };
                // The 12 + 86 + 12 columns keep the nickname in the middle 86-wide column. The
                // outer columns stay empty as side padding.
                nameGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                nameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
                nameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(86) });
                nameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });

                var nickNameLabel = new Label
                {
                    TextColor = Color.FromHex("#afafaf"),
                    FontSize = 12,
                    WidthRequest = 86,
                    BackgroundColor = Color.Transparent,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start
                };
                nickNameLabel.SetBinding(Label.TextProperty, new Binding("user.nick_name"));
                Grid.SetRow(nickNameLabel, 0);
                Grid.SetColumn(nickNameLabel, 1);
                nameGrid.Children.Add(nickNameLabel);

                root.Children.Add(nameGrid);

                return root;
            });
        }
    }
}
