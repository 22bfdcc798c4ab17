/*
 * Sets up the main tabbed page: it loads the stored user info, builds the tabs from XAML, hides
 * the navigation bar and binds a new view model.
 */
using System.Timers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainTabbedPage : TabbedPage
    {
        /// <summary>
        /// Static, so all page instances share it, and each constructor call replaces it.
        /// </summary>
        private static MainTabbedViewModel _viewModel;
        private UserInfoDB userinfo;
        public MainTabbedPage()
        {
            userinfo = new SqlDB().GetUserInfo();
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = _viewModel = new MainTabbedViewModel();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
