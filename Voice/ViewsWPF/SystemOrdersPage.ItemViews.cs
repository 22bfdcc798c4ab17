/*
 * Builds two item views for the orders page in code rather than XAML. CreateSeatItemView stacks
 * three parts: a hidden identifier label; an 80-unit avatar area that layers a looping sound
 * animation, a circular placeholder avatar and a numbered badge; and a centred three-column name
 * row. CreateContentItemView returns a single grey label that truncates long text. Both get their
 * text only through the "index" and "Content" bindings, so what they show comes from the
 * BindingContext the returned view is given.
 */
using Acr.UserDialogs;
using FFImageLoading.Forms;
using Voice.Helpers;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class SystemOrdersPage : ContentPage
    {
        /// <summary>
        /// Returns a new, separate view tree on each call. Items share nothing except the fixed
        /// image and animation sources.
        /// </summary>
        private View CreateSeatItemView()
        {
            // The label is empty and invisible, so it holds a value for code to read rather than
            // anything the user sees.
            var labUserIDGod = new Label
            {
                Text = "",
                IsVisible = false,
                StyleId = "labUserIDGod"
            };

            var itemLayout = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 110,
                Margin = new Thickness(10, 20, 10, 0)
            };
            // Each item gets its own name scope, so a by-name lookup on this item finds its
            // "labUserIDGod" label without clashing with the same name in other items.
            var nameScope = new NameScope();
            NameScope.SetNameScope(itemLayout, nameScope);
            ((INameScope)nameScope).RegisterName("labUserIDGod", labUserIDGod);
            itemLayout.Children.Add(labUserIDGod);

            var avatarLayout = new AbsoluteLayout
            {
                HeightRequest = 80,
                HorizontalOptions = LayoutOptions.Center
            };

            // Children of an AbsoluteLayout draw in the order they are added, so the animation
            // sits behind the avatar and the badge added last sits on top.
            var soundAnimation = new AnimationView
            {
                IsVisible = false,
                BackgroundColor = Color.Transparent,
                WidthRequest = 80,
                HeightRequest = 80
            };
            // The animation starts stopped but is set to loop, so once it is shown and played it
            // repeats until stopped.
            soundAnimation.SetValue(AnimationView.IsPlayingProperty, false);
            soundAnimation.SetValue(AnimationView.LoopProperty, true);
            soundAnimation.SetValue(AnimationView.AnimationProperty, "https://media.example/playres/202001/soundNew2.json");
            // With PositionProportional, x and y are fractions while width and height stay
            // absolute, so 0.5, 0.5 centres the 80 square in the 80-high layout.
            AbsoluteLayout.SetLayoutBounds(soundAnimation, new Rectangle(0.5, 0.5, 80, 80));
            AbsoluteLayout.SetLayoutFlags(soundAnimation, AbsoluteLayoutFlags.PositionProportional);
            avatarLayout.Children.Add(soundAnimation);

            // A corner radius of half the 60 side, together with clipping, turns the square image
            // into a circle.
            var avatarFrame = new Frame
            {
                HasShadow = false,
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30f,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Content = new CachedImage
                {
                    Source = "nullIcon.png",
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 60,
                    WidthRequest = 60
                }
            };
            AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0.5, 0.5, 60, 60));
            AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.PositionProportional);
            avatarLayout.Children.Add(avatarFrame);

            var indexLabel = new Label
            {
                TextColor = Color.White,
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // The badge text comes only from the "index" binding; if the context has no such
            // property, the badge stays empty.
            indexLabel.SetBinding(Label.TextProperty, "index");

            var indexFrame = new Frame
            {
                HasShadow = false,
                WidthRequest = 20,
                HeightRequest = 20,
                CornerRadius = 10f,
                BackgroundColor = Color.FromHex("#FF6FAC"),
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                IsClippedToBounds = true,
                Content = indexLabel
            };
            // A y of 1 pins the badge to the bottom: its top is (80 - 20) × 1 = 60, so it spans
            // 60–80 and overlaps the avatar, which is centred at 10–70.
            AbsoluteLayout.SetLayoutBounds(indexFrame, new Rectangle(0.5, 1, 20, 20));
            AbsoluteLayout.SetLayoutFlags(indexFrame, AbsoluteLayoutFlags.PositionProportional);
            avatarLayout.Children.Add(indexFrame);

            itemLayout.Children.Add(avatarLayout);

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
            // Fixed columns of 12, 86 and 12 give a 110-unit row, with a wide middle slot between
            // two narrow edges.
            nameGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            nameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
            nameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(86) });
            nameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
            itemLayout.Children.Add(nameGrid);

            return itemLayout;
        }

        private View CreateContentItemView()
        {
            // TailTruncation keeps long content on one line ending in an ellipsis instead of
            // letting the item grow.
            var contentLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromHex("#969799"),
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(2),
                FontSize = 14
            };
            contentLabel.SetBinding(Label.TextProperty, "Content");
            return contentLabel;
        }
    }
}
