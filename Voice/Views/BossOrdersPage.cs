/*
 * Builds in code the view for one seat of a data template: an 84×106 cell holding an 84×84 seat
 * area (hidden id label, speaking animation, circular avatar, head frame and number badge) above a
 * footer row with a mute icon and the nickname. Most bindings resolve against the item's `user.*`
 * fields and `index`. The speaking animation instead binds to `BindingContext.Speakers` on the
 * page element named "thisPage", through the `stringToBool` converter. DataTriggers then switch
 * visibility, playback and colours as those values change. The cell's tap handler comes from
 * `root`, and `root` must supply both "thisPage" and, through its own or the application's
 * resources, "stringToBool".
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Lottie.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Voice.Views {
    public partial class BossOrdersPage : ContentPage {
        private sealed partial class gl {
            /// <summary>
            /// Returns a new element tree on each call, so every item gets its own controls, name
            /// scope and triggers.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new AbsoluteLayout();
                var seat = new AbsoluteLayout();
                var userIdLabel = new Label();
                var speakingAnimation = new AnimationView();
                var avatarImage = new CachedImage();
                var headFrameImage = new CachedImage();
                var indexButton = new Button();
                var footerGrid = new Grid();
                var muteIcon = new Image();
                var nickNameLabel = new Label();

                // The scope is attached to the cell, so "labUserIDGod" and "muteIcon" resolve per
                // cell. They cannot collide across the many cells a list creates.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);
                nameScope.RegisterName("labUserIDGod", userIdLabel);
                // StyleId is only filled in when unset, so a value assigned earlier is kept.
                if (userIdLabel.StyleId == null)
                {
                    userIdLabel.StyleId = "labUserIDGod";
                }
                nameScope.RegisterName("muteIcon", muteIcon);
                if (muteIcon.StyleId == null)
                {
                    muteIcon.StyleId = "muteIcon";
                }

                cell.WidthRequest = 84d;
                cell.HeightRequest = 106d;
                cell.IsClippedToBounds = true;
                cell.BackgroundColor = Color.Transparent;
                cell.Padding = new Thickness(0d);
                // A relative basis of 0.24 inside a FlexLayout lets about four cells share a row
                // (4 × 0.24 = 0.96 of the width).
                FlexLayout.SetBasis(cell, new FlexBasis(0.24f, true));

                var tapGesture = new TapGestureRecognizer();
                // The handler is taken from `root`, and the tapped item's `user.user_id` is passed
                // along as the command parameter.
                tapGesture.Tapped += root.TapGestureRecognizer_Tapped;
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "user.user_id");
                cell.GestureRecognizers.Add(tapGesture);

                seat.Padding = new Thickness(0d);
                seat.HorizontalOptions = LayoutOptions.Center;
                seat.BackgroundColor = Color.Transparent;
                AbsoluteLayout.SetLayoutFlags(seat, AbsoluteLayoutFlags.PositionProportional);
                // With PositionProportional, x = (parentWidth − childWidth) × 0.5. Because the
                // seat is as wide as the 84-unit cell, that gives x = 0, and y = 0 pins it to the
                // top.
                AbsoluteLayout.SetLayoutBounds(seat, new Rectangle(0.5, 0d, 84d, 84d));

                // This label stays hidden; it exists so the speaking bindings below can hand the
                // item's user id to the converter as its parameter.
                userIdLabel.SetBinding(Label.TextProperty, "user.user_id");
                userIdLabel.IsVisible = false;
                seat.Children.Add(userIdLabel);

                speakingAnimation.SetValue(AnimationView.IsPlayingProperty, false);
                speakingAnimation.SetValue(AnimationView.LoopProperty, true);
                speakingAnimation.IsVisible = false;
                AbsoluteLayout.SetLayoutBounds(speakingAnimation, new Rectangle(0.5, 0.5, 80d, 80d));
                AbsoluteLayout.SetLayoutFlags(speakingAnimation, AbsoluteLayoutFlags.PositionProportional);
                // The animation is loaded from a remote JSON file, so it depends on network
                // access.
                speakingAnimation.SetValue(AnimationView.AnimationProperty, "https://res.sample-host.example/img/soundNew2.json");
                speakingAnimation.WidthRequest = 80d;
                speakingAnimation.HeightRequest = 80d;

                // "thisPage" is looked up by name on `root`, so the speaking binding reads the
                // page's context rather than the cell's item.
                object thisPage = root.FindByName<object>("thisPage");
                object stringToBool;
                // The page's own resources are checked first. If the key is missing there, the
                // application dictionary is used, and its indexer throws KeyNotFoundException if
                // the key is absent there too.
                if (!root.Resources.TryGetValue("stringToBool", out stringToBool))
                {
                    stringToBool = Application.Current.Resources["stringToBool"];
                }

                // Compares the converter's result for `Speakers` with "Yes". When the bound value
                // is null, TargetNullValue supplies "No", so the silent trigger applies instead.
                var speakingTrigger = new DataTrigger(typeof(AnimationView))
                {
                    Binding = new Binding("BindingContext.Speakers", converter: (IValueConverter)stringToBool, converterParameter: userIdLabel, source: thisPage) { TargetNullValue = "No" },
                    Value = "Yes"
                };
                // Playback and visibility are switched together, so a hidden animation is also
                // stopped.
                speakingTrigger.Setters.Add(new Setter { Property = AnimationView.IsPlayingProperty, Value = true });
                speakingTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                speakingAnimation.Triggers.Add(speakingTrigger);

                // Mirror of the speaking trigger. Its setters return the view to its defaults (not
                // playing, hidden); any other converter result leaves those defaults unchanged.
                var silentTrigger = new DataTrigger(typeof(AnimationView))
                {
                    Binding = new Binding("BindingContext.Speakers", converter: (IValueConverter)stringToBool, converterParameter: userIdLabel, source: thisPage) { TargetNullValue = "No" },
                    Value = "No"
                };
                silentTrigger.Setters.Add(new Setter { Property = AnimationView.IsPlayingProperty, Value = false });
                silentTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                speakingAnimation.Triggers.Add(silentTrigger);
                seat.Children.Add(speakingAnimation);

                // The 50×50 avatar is centred in the 84×84 seat, covering 17 to 67 on each axis,
                // inside the 80×80 animation ring.
                AbsoluteLayout.SetLayoutBounds(avatarImage, new Rectangle(0.5, 0.5, 50d, 50d));
                AbsoluteLayout.SetLayoutFlags(avatarImage, AbsoluteLayoutFlags.PositionProportional);
                avatarImage.BackgroundColor = Color.Transparent;
                // Decoding at the 50-unit view size keeps memory per cell small. The same
                // placeholder file is shown both while loading and on failure.
                avatarImage.DownsampleToViewSize = true;
                avatarImage.Aspect = Aspect.AspectFill;
                avatarImage.HeightRequest = 50d;
                avatarImage.WidthRequest = 50d;
                avatarImage.SetBinding(CachedImage.SourceProperty, "user.avatar_url");
                avatarImage.LoadingPlaceholder = ImageSource.FromFile("nullIcon.png");
                avatarImage.ErrorPlaceholder = ImageSource.FromFile("nullIcon.png");
                avatarImage.VerticalOptions = LayoutOptions.Center;
                avatarImage.HorizontalOptions = LayoutOptions.Center;
                avatarImage.Transformations.Add(new CircleTransformation());
                seat.Children.Add(avatarImage);

                AbsoluteLayout.SetLayoutBounds(headFrameImage, new Rectangle(0.5, 0.5, 64d, 64d));
                AbsoluteLayout.SetLayoutFlags(headFrameImage, AbsoluteLayoutFlags.PositionProportional);
                headFrameImage.BackgroundColor = Color.Transparent;
                headFrameImage.DownsampleToViewSize = true;
                headFrameImage.Aspect = Aspect.AspectFill;
                // TwoWay mode lets a change to the image's Source be written back to
                // `user.head_frame`.
                headFrameImage.SetBinding(CachedImage.SourceProperty, new Binding("user.head_frame", BindingMode.TwoWay));

                // Binds to the image's own `Source.Length` through a self-relative source and
                // hides the frame when that value equals "0".
                var emptyFrameTrigger = new DataTrigger(typeof(CachedImage))
                {
                    Binding = new Binding("Source.Length", source: RelativeBindingSource.Self),
                    Value = "0"
                };
                emptyFrameTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                headFrameImage.Triggers.Add(emptyFrameTrigger);
                headFrameImage.Transformations.Add(new CircleTransformation());
                seat.Children.Add(headFrameImage);

                indexButton.SetBinding(Button.TextProperty, "index");
                indexButton.TextColor = Color.White;
                indexButton.FontSize = 12d;
                indexButton.Padding = new Thickness(0d);
                // With no layout flags, the bounds are absolute units within the seat. The 16×16
                // badge spans x 46–62 and y 50–66, overlapping the avatar's lower right (which
                // ends at 67).
                AbsoluteLayout.SetLayoutFlags(indexButton, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(indexButton, new Rectangle(46d, 50d, 16d, 16d));
                // This colour is the default. It is set again by the "1" trigger, and the "0"
                // trigger replaces it with pink; other values keep the default.
                indexButton.BackgroundColor = Color.FromHex("#68cfff");
                // A corner radius of half the 16-unit size draws the badge as a circle.
                indexButton.CornerRadius = 8;
                indexButton.WidthRequest = 16d;
                indexButton.HeightRequest = 16d;
                indexButton.VerticalOptions = LayoutOptions.Center;

                var maleTrigger = new DataTrigger(typeof(Button))
                {
                    Binding = new Binding("user.sexuality"),
                    Value = "1"
                };
                maleTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#68cfff") });
                indexButton.Triggers.Add(maleTrigger);

                var femaleTrigger = new DataTrigger(typeof(Button))
                {
                    Binding = new Binding("user.sexuality"),
                    Value = "0"
                };
                femaleTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#ff6fac") });
                indexButton.Triggers.Add(femaleTrigger);
                seat.Children.Add(indexButton);
                cell.Children.Add(seat);

                AbsoluteLayout.SetLayoutFlags(footerGrid, AbsoluteLayoutFlags.PositionProportional);
                footerGrid.BackgroundColor = Color.Transparent;
                footerGrid.RowSpacing = 0d;
                footerGrid.ColumnSpacing = 0d;
                footerGrid.VerticalOptions = LayoutOptions.End;
                // A y proportion of 1 puts the 34-unit footer's top at 106 − 34 = 72. The 84-unit
                // seat above therefore overlaps the footer by 12 units.
                AbsoluteLayout.SetLayoutBounds(footerGrid, new Rectangle(0.5, 1d, 84d, 34d));
                footerGrid.Padding = new Thickness(0d);
                footerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(34d) });
                // The two columns total 12 + 60 = 72 units, which is less than the 84-unit footer
                // width.
                footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12d) });
                footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60d) });

                muteIcon.Source = ImageSource.FromFile("muteIcon.png");
                muteIcon.Aspect = Aspect.AspectFit;
                Grid.SetRow(muteIcon, 0);
                Grid.SetColumn(muteIcon, 0);
                muteIcon.HeightRequest = 12d;
                muteIcon.WidthRequest = 12d;
                // The icon is visible by default; the triggers below only hide it or show it again
                // for the specific values "0" and "1".
                muteIcon.IsVisible = true;
                muteIcon.BackgroundColor = Color.Transparent;
                muteIcon.VerticalOptions = LayoutOptions.Start;
                muteIcon.Margin = new Thickness(0d, 2d, 0d, 0d);

                var unmutedTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("user.audiomute_globa"),
                    Value = "0"
                };
                unmutedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                muteIcon.Triggers.Add(unmutedTrigger);

                var mutedTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("user.audiomute_globa"),
                    Value = "1"
                };
                mutedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                muteIcon.Triggers.Add(mutedTrigger);

                // A separate trigger sets the icon hidden whenever `user.user_id` equals "0",
                // alongside the mute-state triggers.
                var emptySeatTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("user.user_id"),
                    Value = "0"
                };
                emptySeatTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                muteIcon.Triggers.Add(emptySeatTrigger);
                footerGrid.Children.Add(muteIcon);

                nickNameLabel.SetBinding(Label.TextProperty, "user.nick_name");
                Grid.SetRow(nickNameLabel, 0);
                Grid.SetColumn(nickNameLabel, 1);
                nickNameLabel.TextColor = Color.White;
                nickNameLabel.FontSize = 12d;
                // The width request equals the 60-unit second column, and the text is centred
                // within it.
                nickNameLabel.WidthRequest = 60d;
                nickNameLabel.BackgroundColor = Color.Transparent;
                nickNameLabel.HorizontalTextAlignment = TextAlignment.Center;
                nickNameLabel.HorizontalOptions = LayoutOptions.Center;
                nickNameLabel.VerticalOptions = LayoutOptions.Start;
                footerGrid.Children.Add(nickNameLabel);
                cell.Children.Add(footerGrid);

                // The outer cell is returned as the template's root view. Its name scope and
                // triggers travel with it.
                return cell;
            }
        }
    }
}
