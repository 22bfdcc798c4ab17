/*
 * Builds in code the visual tree for one seat of a data template. The tree is an 84x106 absolute
 * layout holding two parts: an avatar stack (a hidden user-id label, a speaking animation, a round
 * avatar, a head-frame overlay and an index badge) and a name row with a mute icon and a nickname.
 * Each element binds to paths under the item's BindingContext, such as user.user_id, so every item
 * built from this tree shows its own seat. The speaking animation instead follows the page's
 * Speakers value, read through CreateSpeakersBinding with a converter that FindResource looks up.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
namespace Voice.Views {
    public partial class BossOrdersPage : global::Xamarin.Forms.ContentPage {
        private sealed partial class gk {
            internal object LoadDataTemplate() {
                var tapGesture = new TapGestureRecognizer();
                var userIdLabel = new Label();
                var speakingAnimation = new AnimationView();
                var avatarImage = new CachedImage();
                var avatarFrame = new Frame();
                var headFrameImage = new CachedImage();
                var indexButton = new Button();
                var avatarLayout = new AbsoluteLayout();
                var muteIcon = new Image();
                var nickNameLabel = new Label();
                var nameGrid = new Grid();
                var seatLayout = new AbsoluteLayout();

                // Each built tree gets its own NameScope on its root, so the names registered
                // below resolve within this seat and do not clash across items built from the same
                // template.
                var scope = new NameScope();
                NameScope.SetNameScope(seatLayout, scope);
                ((INameScope)scope).RegisterName("labUserIDGod", userIdLabel);
                // StyleId receives the registered name only when nothing has assigned one yet.
                if (userIdLabel.StyleId == null) userIdLabel.StyleId = "labUserIDGod";
                ((INameScope)scope).RegisterName("muteIcon", muteIcon);
                if (muteIcon.StyleId == null) muteIcon.StyleId = "muteIcon";

                // The avatar stack fills the top 84 units and the name grid the bottom 34, so with
                // a height of 106 they overlap by 12 (84 + 34 - 106). Clipping keeps both inside
                // the seat.
                seatLayout.WidthRequest = 84d;
                seatLayout.HeightRequest = 106d;
                seatLayout.BackgroundColor = Color.Transparent;
                seatLayout.Padding = new Thickness(0d);
                seatLayout.IsClippedToBounds = true;
                seatLayout.VerticalOptions = LayoutOptions.Start;

                // A tap anywhere on the seat runs the page's TapGestureRecognizer_Tapped handler
                // through root, with the seat user's user_id bound as the command parameter.
                tapGesture.Tapped += root.TapGestureRecognizer_Tapped;
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("user.user_id"));
                seatLayout.GestureRecognizers.Add(tapGesture);

                avatarLayout.Padding = new Thickness(0d);
                avatarLayout.HorizontalOptions = LayoutOptions.Center;
                avatarLayout.BackgroundColor = Color.Transparent;
                AbsoluteLayout.SetLayoutFlags(avatarLayout, AbsoluteLayoutFlags.PositionProportional);
                // The position is proportional and the size absolute: x = (84 - 84) * 0.5 = 0, so
                // the 84x84 stack sits flush at the top of the seat.
                AbsoluteLayout.SetLayoutBounds(avatarLayout, new Rectangle(0.5, 0d, 84d, 84d));

                // This label is never shown. It is registered as labUserIDGod and passed as the
                // converter parameter for both speaker bindings.
                userIdLabel.SetBinding(Label.TextProperty, new Binding("user.user_id"));
                userIdLabel.IsVisible = false;
                avatarLayout.Children.Add(userIdLabel);

                // Until a trigger matches, the animation stays stopped and hidden; once it is
                // played, it loops.
                speakingAnimation.SetValue(AnimationView.IsPlayingProperty, false);
                speakingAnimation.SetValue(AnimationView.LoopProperty, true);
                speakingAnimation.IsVisible = false;
                AbsoluteLayout.SetLayoutBounds(speakingAnimation, new Rectangle(0.5, 0.5, 80d, 80d));
                AbsoluteLayout.SetLayoutFlags(speakingAnimation, AbsoluteLayoutFlags.PositionProportional);
                speakingAnimation.SetValue(AnimationView.AnimationProperty, "https://res.cdn.example/img/soundNew2.json");
                speakingAnimation.WidthRequest = 80d;
                speakingAnimation.HeightRequest = 80d;

                // The converter's result is compared to "Yes": a match starts the animation and
                // shows it. Each trigger gets its own Binding instance from CreateSpeakersBinding.
                var speakingTrigger = new DataTrigger(typeof(AnimationView))
                {
                    Binding = CreateSpeakersBinding(userIdLabel),
                    Value = "Yes"
                };
                speakingTrigger.Setters.Add(new Setter { Property = AnimationView.IsPlayingProperty, Value = true });
                speakingTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                speakingAnimation.Triggers.Add(speakingTrigger);

                // A "No" result stops and hides the animation. Any other result leaves the
                // stopped, hidden defaults set above.
                var silentTrigger = new DataTrigger(typeof(AnimationView))
                {
                    Binding = CreateSpeakersBinding(userIdLabel),
                    Value = "No"
                };
                silentTrigger.Setters.Add(new Setter { Property = AnimationView.IsPlayingProperty, Value = false });
                silentTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                speakingAnimation.Triggers.Add(silentTrigger);
                avatarLayout.Children.Add(speakingAnimation);

                avatarFrame.HasShadow = false;
                // The 50x50 frame is centred at x = y = (84 - 50) * 0.5 = 17. Its CornerRadius of
                // 25, half its side, with clipping turned on, gives the avatar a circular outline.
                AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0.5, 0.5, 50d, 50d));
                AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.PositionProportional);
                avatarFrame.BackgroundColor = Color.Transparent;
                avatarFrame.IsClippedToBounds = true;
                avatarFrame.Padding = new Thickness(0d);
                avatarFrame.HeightRequest = 50d;
                avatarFrame.WidthRequest = 50d;
                avatarFrame.CornerRadius = 25f;

                // The same placeholder image appears while the avatar URL loads and when loading
                // fails.
                avatarImage.SetBinding(CachedImage.SourceProperty, new Binding("user.avatar_url"));
                avatarImage.LoadingPlaceholder = "nullIcon.png";
                avatarImage.ErrorPlaceholder = "nullIcon.png";
                avatarImage.BackgroundColor = Color.Transparent;
                avatarImage.HeightRequest = 50d;
                avatarImage.WidthRequest = 50d;
                avatarImage.Aspect = Aspect.AspectFill;
                avatarImage.VerticalOptions = LayoutOptions.Center;
                avatarImage.HorizontalOptions = LayoutOptions.Center;
                // CircleTransformation also crops the bitmap itself to a circle, in addition to
                // the frame's clipping.
                avatarImage.Transformations.Add(new CircleTransformation());
                avatarFrame.Content = avatarImage;
                avatarLayout.Children.Add(avatarFrame);

                // The 64x64 head frame is centred over the 50x50 avatar, so it overhangs by (64 -
                // 50) / 2 = 7 units per side. Because it is added after the avatar frame, it is
                // drawn on top of it.
                AbsoluteLayout.SetLayoutBounds(headFrameImage, new Rectangle(0.5, 0.5, 64d, 64d));
                AbsoluteLayout.SetLayoutFlags(headFrameImage, AbsoluteLayoutFlags.PositionProportional);
                headFrameImage.BackgroundColor = Color.Transparent;
                headFrameImage.DownsampleToViewSize = true;
                headFrameImage.Aspect = Aspect.AspectFill;
                headFrameImage.SetBinding(CachedImage.SourceProperty, new Binding("user.head_frame"));
                var emptyHeadFrameTrigger = new DataTrigger(typeof(CachedImage))
                {
                    Binding = new Binding("Source.Length", source: RelativeBindingSource.Self),
                    Value = "0"
                };
                emptyHeadFrameTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                headFrameImage.Triggers.Add(emptyHeadFrameTrigger);
                // The head-frame bitmap is cropped to a circle like the avatar.
                headFrameImage.Transformations.Add(new CircleTransformation());
                avatarLayout.Children.Add(headFrameImage);

                // The badge shows the item's index value. Only X is proportional: x = (84 - 16) *
                // 0.75 = 51, while y is an absolute 50, which places the 16x16 badge near the
                // lower right of the avatar.
                indexButton.SetBinding(Button.TextProperty, new Binding("index"));
                indexButton.TextColor = Color.White;
                indexButton.FontSize = 12d;
                indexButton.Padding = new Thickness(0d);
                AbsoluteLayout.SetLayoutFlags(indexButton, AbsoluteLayoutFlags.XProportional);
                AbsoluteLayout.SetLayoutBounds(indexButton, new Rectangle(0.75, 50d, 16d, 16d));
                indexButton.BackgroundColor = new Color(0.40784314274787903, 0.8117647171020508, 1d, 1d);
                // A CornerRadius of 8, half of the 16-unit bounds, makes the badge round.
                indexButton.CornerRadius = 8;
                indexButton.WidthRequest = 17d;
                indexButton.HeightRequest = 17d;
                indexButton.VerticalOptions = LayoutOptions.Center;
                avatarLayout.Children.Add(indexButton);
                // The avatar stack is added before the name grid, so the name grid draws over it
                // where the two overlap.
                seatLayout.Children.Add(avatarLayout);

                AbsoluteLayout.SetLayoutFlags(nameGrid, AbsoluteLayoutFlags.PositionProportional);
                nameGrid.RowSpacing = 0d;
                nameGrid.ColumnSpacing = 0d;
                nameGrid.Margin = new Thickness(3d, 0d, 0d, 0d);
                nameGrid.VerticalOptions = LayoutOptions.End;
                nameGrid.BackgroundColor = Color.Transparent;
                // The grid uses proportional y = 1 with a fixed 34 height, so it sits at y = (106
                // - 34) * 1 = 72 at the bottom of the seat.
                AbsoluteLayout.SetLayoutBounds(nameGrid, new Rectangle(0d, 1d, 84d, 34d));
                nameGrid.Padding = new Thickness(0d);
                // There is a single 34-unit row. The two columns take 12 + 60 = 72 units, plus a
                // 3-unit left margin, inside the 84 width.
                nameGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(34d) });
                nameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12d) });
                nameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60d) });

                // The mute icon starts visible, and its triggers then adjust that from the bound
                // data.
                muteIcon.Source = "muteIcon.png";
                muteIcon.Aspect = Aspect.AspectFit;
                Grid.SetRow(muteIcon, 0);
                Grid.SetColumn(muteIcon, 0);
                muteIcon.HeightRequest = 12d;
                muteIcon.WidthRequest = 12d;
                muteIcon.IsVisible = true;
                muteIcon.BackgroundColor = Color.Transparent;
                muteIcon.VerticalOptions = LayoutOptions.Start;
                muteIcon.Margin = new Thickness(0d, 2d, 0d, 0d);

                // When audiomute_globa equals "0", the icon is hidden.
                var unmutedTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("user.audiomute_globa"),
                    Value = "0"
                };
                unmutedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                muteIcon.Triggers.Add(unmutedTrigger);

                // When audiomute_globa equals "1", the icon is shown. Values other than "0" or "1"
                // leave the default visible state.
                var mutedTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("user.audiomute_globa"),
                    Value = "1"
                };
                mutedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                muteIcon.Triggers.Add(mutedTrigger);

                // When user_id equals "0", the icon is hidden.
                var emptySeatTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("user.user_id"),
                    Value = "0"
                };
                emptySeatTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                muteIcon.Triggers.Add(emptySeatTrigger);
                nameGrid.Children.Add(muteIcon);

                // The nickname is centred within the 60-unit second column and aligned to the top
                // of the row, level with the mute icon.
                nickNameLabel.SetBinding(Label.TextProperty, new Binding("user.nick_name"));
                Grid.SetRow(nickNameLabel, 0);
                Grid.SetColumn(nickNameLabel, 1);
                nickNameLabel.TextColor = Color.White;
                nickNameLabel.FontSize = 12d;
                nickNameLabel.WidthRequest = 60d;
                nickNameLabel.BackgroundColor = Color.Transparent;
                nickNameLabel.HorizontalTextAlignment = TextAlignment.Center;
                nickNameLabel.HorizontalOptions = LayoutOptions.Center;
                nickNameLabel.VerticalOptions = LayoutOptions.Start;
                nameGrid.Children.Add(nickNameLabel);
                seatLayout.Children.Add(nameGrid);

                // The root absolute layout is returned as the whole seat view.
                return seatLayout;
            }

            /// <summary>
            /// The binding uses the element named "thisPage" as its source and reads
            /// BindingContext.Speakers, so it tracks the page's data rather than the seat item. The
            /// stringToBool converter gets the hidden user-id label as its parameter, and
            /// TargetNullValue supplies "No" when the binding yields null, which the silent trigger
            /// matches.
            /// </summary>
            private Binding CreateSpeakersBinding(Label userIdLabel) {
                return new Binding("BindingContext.Speakers",
                    converter: (IValueConverter)FindResource("stringToBool"),
                    converterParameter: userIdLabel,
                    source: root.FindByName("thisPage"))
                {
                    TargetNullValue = "No"
                };
            }

            /// <summary>
            /// The key is looked up in parentValues in order, and the first VisualElement whose
            /// Resources contains it wins. When none does, the application-level dictionary is
            /// indexed directly; a key missing there too is not caught here.
            /// </summary>
            private object FindResource(string key) {
                foreach (var parent in parentValues) {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value)) {
                        return value;
                    }
                }
                return Application.Current.Resources[key];
            }
        }
    }
}
