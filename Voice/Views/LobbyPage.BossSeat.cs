/*
 * Builds the boss seat for the lobby and hands it out as a DataTemplate, so each bound item gets
 * its own view tree whose bindings read from that item's user object. An avatar stack (speaking
 * animation, circular avatar, head frame) sits in a fixed 80x80 relative layout with a gold badge.
 * Below it is a row with a mute icon and the nickname. The speaking animation is driven by a
 * separate binding to the page's own BindingContext.Speakers, converted with a hidden user-id
 * label as parameter. That converter is looked up in the page resources first, then in the
 * application resources.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Voice.Controls;
using Xamarin.Forms;

namespace Voice.Views
{
    public partial class LobbyPage : ContentPage
    {
        //老板麦位模板
        private DataTemplate CreateBossSeatTemplate()
        {
            // The method group is invoked every time the template is instantiated, so no views are
            // shared between seats.
            return new DataTemplate(LoadBossSeat);
        }

        private View LoadBossSeat()
        {
            // Invisible holder of the seat's user id; it is never shown and exists only to be
            // passed as the converter parameter of the speaking bindings.
            var labUserIDBoss = new Label
            {
                IsVisible = false
            };
            labUserIDBoss.SetBinding(Label.TextProperty, "user.user_id");

            //说话动画
            var speakingAnimation = new AnimationView
            {
                IsVisible = true,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                WidthRequest = 80,
                HeightRequest = 80
            };
            // Starts stopped; only the "Yes" trigger below turns playback on.
            speakingAnimation.SetValue(AnimationView.IsPlayingProperty, false);
            speakingAnimation.SetValue(AnimationView.LoopProperty, true);
            speakingAnimation.SetValue(AnimationView.AnimationProperty, "https://res.voice-assets.example/img/soundNew2.json");
            // XProportional with X 0.5 centres horizontally, so in the 80-wide parent x = (80 -
            // 80) * 0.5 = 0, while Y stays an absolute 0.
            AbsoluteLayout.SetLayoutBounds(speakingAnimation, new Rectangle(0.5, 0, 80, 80));
            AbsoluteLayout.SetLayoutFlags(speakingAnimation, AbsoluteLayoutFlags.XProportional);
            // Both triggers use the same converted value: "Yes" plays and shows the animation,
            // "No" stops and hides it, and any other value leaves the initial visible but stopped
            // state.
            speakingAnimation.Triggers.Add(new DataTrigger(typeof(AnimationView))
            {
                Binding = CreateSpeakersBinding(labUserIDBoss),
                Value = "Yes",
                Setters =
                {
                    new Setter { Property = AnimationView.IsPlayingProperty, Value = true },
                    new Setter { Property = VisualElement.IsVisibleProperty, Value = true }
                }
            });
            speakingAnimation.Triggers.Add(new DataTrigger(typeof(AnimationView))
            {
                Binding = CreateSpeakersBinding(labUserIDBoss),
                Value = "No",
                Setters =
                {
                    new Setter { Property = AnimationView.IsPlayingProperty, Value = false },
                    new Setter { Property = VisualElement.IsVisibleProperty, Value = false }
                }
            });

            //头像
            var avatarImage = new CachedImage
            {
                BackgroundColor = Color.Transparent,
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFit,
                HeightRequest = 60,
                WidthRequest = 60,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Transformations = { new CircleTransformation() }
            };
            avatarImage.SetBinding(CachedImage.SourceProperty, "user.avatar_url");
            // PositionProportional centres the 50x50 avatar at (80 - 50) * 0.5 = 15 on both axes;
            // the bounds size is what sets its drawn size here.
            AbsoluteLayout.SetLayoutBounds(avatarImage, new Rectangle(0.5, 0.5, 50, 50));
            AbsoluteLayout.SetLayoutFlags(avatarImage, AbsoluteLayoutFlags.PositionProportional);

            //头像框
            var headFrameImage = new CachedImage
            {
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent,
                Transformations = { new CircleTransformation() }
            };
            headFrameImage.SetBinding(CachedImage.SourceProperty, new Binding("user.head_frame", BindingMode.TwoWay));
            // The 64x64 frame lands at (80 - 64) * 0.5 = 8, leaving a 7-pixel ring around the
            // avatar.
            AbsoluteLayout.SetLayoutBounds(headFrameImage, new Rectangle(0.5, 0.5, 64, 64));
            AbsoluteLayout.SetLayoutFlags(headFrameImage, AbsoluteLayoutFlags.PositionProportional);

            var avatarLayout = new AbsoluteLayout
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 80,
                WidthRequest = 80,
                BackgroundColor = Color.Transparent
            };
            AbsoluteLayout.SetLayoutFlags(avatarLayout, AbsoluteLayoutFlags.XProportional);
            AbsoluteLayout.SetLayoutBounds(avatarLayout, new Rectangle(0.5, 0, 80, 80));
            // Child order is draw order: the animation at the bottom, then the avatar, then the
            // frame on top; the hidden label takes no visible space.
            avatarLayout.Children.Add(labUserIDBoss);
            avatarLayout.Children.Add(speakingAnimation);
            avatarLayout.Children.Add(avatarImage);
            avatarLayout.Children.Add(headFrameImage);

            //老板标识
            var bossLabel = new Label
            {
                Text = "老板",
                FontSize = 10,
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };

            var bossBadge = new GradientColorStack
            {
                HasShadow = false,
                IsClippedToBounds = true,
                StartColor = Color.FromRgb(242, 208, 11),
                EndColor = Color.FromRgb(251, 176, 0),
                WidthRequest = 30,
                HeightRequest = 16,
                CornerRadius = 8,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                Content = bossLabel
            };
            RelativeLayout.SetXConstraint(bossBadge, Constraint.Constant(25));
            RelativeLayout.SetYConstraint(bossBadge, Constraint.Constant(54));

            var bossBadgeFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                BackgroundColor = Color.Transparent,
                WidthRequest = 30,
                HeightRequest = 16,
                CornerRadius = 8,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                Content = bossBadge
            };

            var tapGesture = new TapGestureRecognizer();
            // The handler receives the seat's user id through the CommandParameter bound below.
            tapGesture.Tapped += TapGestureRecognizer_Tapped_Boss;
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "user.user_id");

            var seatLayout = new RelativeLayout
            {
                HeightRequest = 80,
                WidthRequest = 80,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Start
            };
            // Also exposes the user id on the seat layout itself through TabIndex.
            seatLayout.SetBinding(VisualElement.TabIndexProperty, "user.user_id");
            seatLayout.GestureRecognizers.Add(tapGesture);
            seatLayout.Children.Add(avatarLayout, Constraint.Constant(0), Constraint.Constant(0));
            // An x of 25 centres the 30-wide badge in the 80-wide seat, since (80 - 30) / 2 = 25;
            // a y of 56 lays it over the lower part of the avatar area, from 56 to 72.
            seatLayout.Children.Add(bossBadgeFrame, Constraint.Constant(25), Constraint.Constant(56));

            //静音图标
            var muteImage = new CachedImage
            {
                Source = "muteIcon.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = 12,
                IsVisible = false,
                WidthRequest = 12,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 4, 0)
            };
            // Visibility follows user.audiomute_globa: "0" hides the icon, "1" shows it, and any
            // other value keeps the initial hidden state.
            muteImage.Triggers.Add(new DataTrigger(typeof(CachedImage))
            {
                Binding = new Binding("user.audiomute_globa"),
                Value = "0",
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
            });
            muteImage.Triggers.Add(new DataTrigger(typeof(CachedImage))
            {
                Binding = new Binding("user.audiomute_globa"),
                Value = "1",
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            });
            // A further trigger hides the icon when user.user_id is "0".
            muteImage.Triggers.Add(new DataTrigger(typeof(CachedImage))
            {
                Binding = new Binding("user.user_id"),
                Value = "0",
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
            });

            //昵称
            var nickNameLabel = new Label
            {
                TextColor = Color.White,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 11,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            nickNameLabel.SetBinding(Label.TextProperty, "user.nick_name");

            var nameLayout = new StackLayout
            {
                Spacing = 0,
                IsVisible = true,
                Orientation = StackOrientation.Horizontal,
                MinimumWidthRequest = 110,
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center
            };
            // The icon comes first so it sits left of the name, with its 4-pixel right margin as
            // the gap; when hidden it takes no width.
            nameLayout.Children.Add(muteImage);
            nameLayout.Children.Add(nickNameLabel);

            var root = new StackLayout
            {
                Spacing = 0,
                HeightRequest = 96,
                WidthRequest = 125,
                VerticalOptions = LayoutOptions.Center
            };
            root.Children.Add(seatLayout);
            root.Children.Add(nameLayout);
            return root;
        }

        private Binding CreateSpeakersBinding(Label userIdLabel)
        {
            // The path is resolved against the page (source: this), not the seat item, so every
            // seat watches the same page-level Speakers value and relies on the label passed in to
            // produce its own result. When the value is null, TargetNullValue supplies "No", which
            // the matching trigger treats as not speaking.
            return new Binding("BindingContext.Speakers",
                converter: (IValueConverter)FindStaticResource("stringToBool"),
                converterParameter: userIdLabel,
                source: this)
            {
                TargetNullValue = "No"
            };
        }

        private object FindStaticResource(string key)
        {
            // Page resources take precedence; the null check covers a page that has no dictionary.
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            // Falls back to the application resources; the indexer throws if the key is in neither
            // dictionary.
            return Application.Current.Resources[key];
        }
    }
}
