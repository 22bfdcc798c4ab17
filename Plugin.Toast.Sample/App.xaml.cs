/*
 * Sets up the sample application by loading its XAML and making MainPage the root page. The
 * lifecycle overrides do nothing.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Plugin.Toast
{
    public partial class App : Xamarin.Forms.Application
    {
        public App()
        {
            InitializeComponent();

            MainPage = new MainPage();
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
