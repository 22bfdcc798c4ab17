/*
 * Backs a Xamarin.Forms view that shows a nickname label and an optional naming row with text and
 * an icon. Each property setter writes straight into controls declared in the XAML, so it relies
 * on the constructor having run InitializeComponent first.
 */
namespace Voice
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestView : ContentView
    {
        string nickname;
        string naming;
        int namingtype;
        public TestView()
        {
            this.InitializeComponent();

        }

        public string NickName
        {
            get => nickname;
            set
            {
                lbNickname.Text = value;
                nickname = value;
            }
        }

        public string Naming
        {
            get => naming;
            set
            {
                // Text of two characters or fewer hides the row and leaves the stored value and
                // label as they were, so "ab" hides it while "abc" shows it.
                if (value.Length > 2)
                {
                    lbNaming.Text = value;
                    naming = value;
                    rlNaming.IsVisible = true;
                }
                else
                {
                    rlNaming.IsVisible = false;
                }
            }
        }

        public int Namingtype
        {
            get => namingtype;
            set
            {
                namingtype = value;
                // Codes 1 to 4 pick the day, week, month or year icon; any other code is stored
                // but keeps the previous image.
                switch (value)
                {
                    case 1:
                        imgNaming.Source = "Naming_Day02.png";
                        break;
                    case 2:
                        imgNaming.Source = "Naming_Week02.png";
                        break;
                    case 3:
                        imgNaming.Source = "Naming_Month02.png";
                        break;
                    case 4:
                        imgNaming.Source = "Naming_Year02.png";
                        break;
                }
            }
        }
    }
}
