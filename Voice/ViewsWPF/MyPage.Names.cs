using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// The named elements of the page, which MyPage.Layout.cs builds in code (its InitializeComponent)
    /// and the code-behind uses; the first commit has no XAML to declare them.
    /// </summary>
    public partial class MyPage : ContentPage
    {
        private Image imgHeadFrame;
        private StackLayout latoutCS;
        private StackLayout latoutCSDetails;
        private Label lbFans;
        private Label lbFocus;
        private Label lbNickname;
        private Label lbUserid;
        private Label lbVisited;
        private Label lbVisitor;
    }
}
