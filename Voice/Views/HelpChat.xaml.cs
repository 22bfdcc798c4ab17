/*
 * Shows a help page whose web view loads Settings.HelpCSUrl, reports page start and end through
 * ICommonTools using the page's type name, and answers the commit button with a delayed thank-you
 * toast. The back handler pops this page off the navigation stack.
 */
using Voice.Helpers;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Voice.Views
{
   
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpChat : ContentPage
    {
        /// <summary>
        /// Set once in the constructor and shared as the page's binding context.
        /// </summary>
        HelpChatModel viewModel;

        public HelpChat()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // Must follow InitializeComponent, which creates wvShow.
            wvShow.Uri = Settings.HelpCSUrl;
            BindingContext = viewModel = new HelpChatModel();
        }

        public void TopBarBack(object sender, System.EventArgs e)
        {
            // The pop task is not awaited, so the handler returns before navigation finishes.
            Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnDisappearing sends this same type-name string, so each start call pairs with its
            // end call.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        private void btn_commit_Clicked(object sender, System.EventArgs e)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                // The 300 ms delay continues off the UI thread, so the toast is posted back to the
                // main thread.
                System.Threading.Tasks.Task.Delay(300).ContinueWith(t =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("感谢您的反馈", Plugins.Toast.Abstractions.ToastLength.Short);
                    });
                });
            }
            else
            {
                System.Threading.Tasks.Task.Delay(300).ContinueWith(t =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("感谢您的反馈", Plugins.Toast.Abstractions.ToastLength.Short);
                    });
                });
            }
        }
    }
}
