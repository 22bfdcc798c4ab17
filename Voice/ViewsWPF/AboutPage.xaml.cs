/*
 * Defines a Xamarin.Forms page whose layout comes from its XAML, built in the constructor.
 */
namespace Voice.ViewsWPF
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class AboutPage : Xamarin.Forms.ContentPage
    {
        Xamarin.Forms.WebView view;
        public AboutPage()
        {
            // Creates the controls declared in the page's XAML, which the XamlCompilation
            // attribute compiles at build time rather than parsing at run time.
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void View_Navigated(object sender, Xamarin.Forms.WebNavigatedEventArgs e)
        {
        }
    }
}
