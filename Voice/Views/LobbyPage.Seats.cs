/*
 * Builds the view for one seat in the lobby's seat grid in code, and opens a user's profile when a
 * seat is tapped. Each seat's binding context is expected to expose a user object; nick name,
 * avatar, head frame, mute flag and id are all read from it. Speaking state is read from the
 * page's own BindingContext.Speakers through the stringToBool converter. The seat is dimmed when
 * the control element's text matches a fixed caption and the user is globally muted. Each call to
 * LoadSeatTemplate returns a new, separate element tree.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugins.Toast;
using Voice.Helpers;
using Rg.Plugins.Popup.Services;
using Acr.UserDialogs;
using Plugin.AudioRecorder;
using Xamarin.Agora;
using DLToolkit.Forms.Controls;
using FFImageLoading;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;


namespace Voice.Views
{
    public enum VMMode
    {
        Every,
        OnlyAudience,
        OnlyOne,
        Random
    };

    /// <summary>
    /// Members are numbered from 1 with no zero member, so default(ConnectionState) is 0 and
    /// matches none of the named states.
    /// </summary>
    public enum ConnectionState
    {
        CONNECTION_STATE_DISCONNECTED = 1,
        CONNECTION_STATE_CONNECTING = 2,
        CONNECTION_STATE_CONNECTED = 3,
        CONNECTION_STATE_RECONNECTING = 4,
        CONNECTION_STATE_FAILED = 5,
    };

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyPage : ContentPage
    {
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

            // The parameter is the CommandParameter bound to user.user_id on the seat's tap
            // recognizer. Convert.ToInt32 turns a null parameter into 0 and throws FormatException
            // on non-numeric text.
            var id = Convert.ToInt32(((TappedEventArgs)e).Parameter);


            // Both branches push AboutMePage with the same id, so the current user and other users
            // reach the same page.
            if (viewModel.UserData?.user_id == id)
            {
                this.Navigation.PushAsync(new AboutMePage(id));
                return;
            };
            this.Navigation.PushAsync(new AboutMePage(id));
        }

        object LoadSeatTemplate()
        {
            // The converter is looked up in the page's resources first and then in the
            // application's. If neither has the key, the application indexer throws, and a
            // resource that is not an IValueConverter fails the cast.
            var stringToBool = (IValueConverter)(Resources.TryGetValue("stringToBool", out var found)
                ? found
                : Application.Current.Resources["stringToBool"]);

            var seat = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true
            };
            seat.SetBinding(VisualElement.TabIndexProperty, "user.user_id");
            // A relative basis of 0.23 gives each seat 23% of the FlexLayout's main axis. Four
            // seats take 92% of a line; a fifth would need 115%.
            FlexLayout.SetBasis(seat, new FlexBasis(0.23f, true));

            var tap = new TapGestureRecognizer();
            tap.Tapped += TapGestureRecognizer_Tapped;
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "user.user_id");
            seat.GestureRecognizers.Add(tap);

            // A MultiTrigger applies its setter only while every condition holds. Opacity drops to
            // 0.4 only when the control element's Text equals the fixed caption and the user's
            // audiomute_globa is "1". It reverts as soon as either condition stops holding.
            var lockedTrigger = new MultiTrigger(typeof(StackLayout));
            lockedTrigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("Text", source: control),
                Value = "控麦中"
            });
            lockedTrigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("user.audiomute_globa"),
                Value = "1"
            });
            lockedTrigger.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 0.4 });
            seat.Triggers.Add(lockedTrigger);

            // The 86 height covers the 80-high avatar area plus the name row, which starts at y 68
            // and is 18 high. The last 12 units of the avatar area therefore sit under the name
            // row.
            var seatArea = new AbsoluteLayout
            {
                WidthRequest = 90,
                HeightRequest = 86,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent
            };

            var avatarArea = new AbsoluteLayout
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 80,
                BackgroundColor = Color.Transparent
            };
            AbsoluteLayout.SetLayoutFlags(avatarArea, AbsoluteLayoutFlags.PositionProportional);
            // PositionProportional makes X 0.5 centre the area horizontally and Y 0 pin it to the
            // top. The 80 by 80 size stays absolute.
            AbsoluteLayout.SetLayoutBounds(avatarArea, new Rectangle(0.5, 0, 80, 80));

            // This hidden label only holds the user id. The label itself is passed as the
            // converter parameter below, so the converter can read the seat's current id when it
            // evaluates Speakers.
            var labUserID = new Label { IsVisible = false };
            labUserID.SetBinding(Label.TextProperty, "user.user_id");
            avatarArea.Children.Add(labUserID);

            // The animation starts stopped at progress 0 and loops once a trigger starts it.
            var speakingAnimation = new AnimationView();
            speakingAnimation.SetValue(AnimationView.IsPlayingProperty, false);
            speakingAnimation.SetValue(AnimationView.ProgressProperty, 0f);
            speakingAnimation.SetValue(AnimationView.LoopProperty, true);
            speakingAnimation.IsVisible = true;
            AbsoluteLayout.SetLayoutBounds(speakingAnimation, new Rectangle(0.5, 0.5, 80, 80));
            AbsoluteLayout.SetLayoutFlags(speakingAnimation, AbsoluteLayoutFlags.PositionProportional);
            speakingAnimation.SetValue(AnimationView.AnimationProperty, "https://res.voicecdn.example/img/soundNew2.json");
            speakingAnimation.WidthRequest = 80;
            speakingAnimation.HeightRequest = 80;

            // The source is thisPage, so Speakers comes from the page's binding context rather
            // than the seat's. A converted value of "Yes" plays and shows the animation.
            var speakingTrigger = new DataTrigger(typeof(AnimationView))
            {
                Binding = new Binding("BindingContext.Speakers", converter: stringToBool, converterParameter: labUserID, source: thisPage),
                Value = "Yes"
            };
            speakingTrigger.Setters.Add(new Setter { Property = AnimationView.IsPlayingProperty, Value = true });
            speakingTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            speakingAnimation.Triggers.Add(speakingTrigger);

            // "No" stops and hides the animation. Any other converted value leaves the defaults
            // set above: not playing, but visible.
            var silentTrigger = new DataTrigger(typeof(AnimationView))
            {
                Binding = new Binding("BindingContext.Speakers", converter: stringToBool, converterParameter: labUserID, source: thisPage),
                Value = "No"
            };
            silentTrigger.Setters.Add(new Setter { Property = AnimationView.IsPlayingProperty, Value = false });
            silentTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            speakingAnimation.Triggers.Add(silentTrigger);
            avatarArea.Children.Add(speakingAnimation);

            // The 50 by 50 avatar is centred in the 80 by 80 area and cropped to a circle by the
            // transformation.
            var avatar = new CachedImage
            {
                BackgroundColor = Color.Transparent,
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFit,
                HeightRequest = 50,
                WidthRequest = 50,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            AbsoluteLayout.SetLayoutBounds(avatar, new Rectangle(0.5, 0.5, 50, 50));
            AbsoluteLayout.SetLayoutFlags(avatar, AbsoluteLayoutFlags.PositionProportional);
            avatar.SetBinding(CachedImage.SourceProperty, "user.avatar_url");
            avatar.Transformations.Add(new CircleTransformation());
            avatarArea.Children.Add(avatar);

            // The 64 by 64 head frame is added after the avatar, so it is drawn over it as a
            // larger ring centred on the same point.
            var headFrame = new CachedImage
            {
                BackgroundColor = Color.Transparent,
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFit
            };
            AbsoluteLayout.SetLayoutBounds(headFrame, new Rectangle(0.5, 0.5, 64, 64));
            AbsoluteLayout.SetLayoutFlags(headFrame, AbsoluteLayoutFlags.PositionProportional);
            headFrame.SetBinding(CachedImage.SourceProperty, new Binding("user.head_frame", BindingMode.TwoWay));
            // The trigger binds to the image's own Source. It hides the frame whenever the Length
            // read through that path equals 0.
            var noFrameTrigger = new DataTrigger(typeof(CachedImage))
            {
                Binding = new Binding("Source.Length", source: RelativeBindingSource.Self),
                Value = "0"
            };
            noFrameTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            headFrame.Triggers.Add(noFrameTrigger);
            headFrame.Transformations.Add(new CircleTransformation());
            avatarArea.Children.Add(headFrame);

            // The badge starts hidden with empty text, and nothing in this method binds or shows
            // it.
            var badge = new Button
            {
                Text = "",
                TextColor = Color.White,
                IsVisible = false,
                FontSize = 12,
                Padding = new Thickness(0),
                BackgroundColor = Color.FromRgb(255, 113, 176),
                CornerRadius = 8,
                WidthRequest = 36,
                HeightRequest = 16,
                VerticalOptions = LayoutOptions.Center
            };
            AbsoluteLayout.SetLayoutFlags(badge, AbsoluteLayoutFlags.XProportional);
            // With XProportional, X 1 places the badge at the right edge. Y 14 and the 36 by 16
            // size are absolute.
            AbsoluteLayout.SetLayoutBounds(badge, new Rectangle(1, 14, 36, 16));
            avatarArea.Children.Add(badge);

            seatArea.Children.Add(avatarArea);

            var nameRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 18
            };
            AbsoluteLayout.SetLayoutFlags(nameRow, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
            // X 0.5 and width 1 are proportional, so the row spans the full seat width. Y 68 and
            // height 18 are absolute.
            AbsoluteLayout.SetLayoutBounds(nameRow, new Rectangle(0.5, 68, 1, 18));

            // The icon starts hidden; the triggers below decide when it appears.
            var muteIcon = new Image
            {
                Source = "muteIcon.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = 11,
                WidthRequest = 11,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 2, 0)
            };

            // audiomute_globa "0" hides the icon and "1" shows it. The values are compared as
            // text, so other values leave it hidden.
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

            // A user_id of "0" also hides the icon, so it is also off when the user id is 0.
            var emptySeatTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("user.user_id"),
                Value = "0"
            };
            emptySeatTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            muteIcon.Triggers.Add(emptySeatTrigger);
            nameRow.Children.Add(muteIcon);

            // Long nick names stay on one line and are cut at the end.
            var nickName = new Label
            {
                TextColor = Color.White,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 10,
                BackgroundColor = Color.Transparent,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            nickName.SetBinding(Label.TextProperty, "user.nick_name");
            nameRow.Children.Add(nickName);

            seatArea.Children.Add(nameRow);
            seat.Children.Add(seatArea);
            // The StackLayout is the root of the tree, so the tap gesture, flex basis and dimming
            // trigger set on it apply to the whole seat.
            return seat;
        }

    }
}
