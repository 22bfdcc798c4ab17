using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// The named elements of the page, which CardPopPage.Layout.cs builds in code (its InitializeComponent)
    /// and the code-behind uses; the first commit has no XAML to declare them.
    /// </summary>
    public partial class CardPopPage : PopupPage
    {
        private StackLayout BossOrPlay;
        private Button ClickFollow;
        private Frame FrameContainer;
        private Label autograph;
        private Button btnAboutMe;
        private Button btnKickout;
        private Button btnOneVsOne;
        private Button btnOrder;
        private Button btnOutMic;
        private Button btnReward;
        private Button btnSelected;
    }
}
