// The app's Lottie animation view is named in three namespaces: Voice.Views (pages),
// Voice.Controls (ChatPage.Audio_Player) and Voice (the chat cells' XAML). One class does the work;
// the other two derive from it so that a cell's view can be handed to either page's player.
namespace Voice.Views
{
    /// <summary>
    /// The app's Lottie animation view (voice waves, gift and entry effects). Close stops it and
    /// lets go of its animation when the view is taken away.
    /// </summary>
    public class AnimationView : Lottie.Forms.AnimationView
    {
        public void Close()
        {
            IsPlaying = false;
            Animation = null;
            IsVisible = false;
        }
    }
}

namespace Voice.Controls
{
    public class AnimationView : Voice.Views.AnimationView
    {
    }
}

namespace Voice
{
    public class AnimationView : Voice.Controls.AnimationView
    {
    }
}
