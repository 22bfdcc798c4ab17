/*
 * Gates entry to an application flow behind an agreement checkbox: the checkbox handler keeps the
 * shared ischeck flag and the Next button's enabled state and colour in step, and Next_Clicked
 * reads that flag before pushing SelectGamesPage. Each appearance loads identity data through the
 * view model and re-registers the "getidbase" message handler. Analytics page start and end calls
 * are paired across OnAppearing and OnDisappearing, keyed by the page's type name.
 */
using System;
namespace Voice.Views
{
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Plugins.Toast;
    using Voice.ViewModels;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyBigGodPage : ContentPage
    {
        private ApplyBigGodViewModel _viewModel;
        public int issetid;
        /// <summary>
        /// Set only by ICheckBox_CheckedChanged; Next_Clicked proceeds only while it is true.
        /// </summary>
        public bool ischeck = false;
        public ApplyBigGodPage()

        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // Starts disabled and grey to match the unchecked checkbox.
            btnNext.IsEnabled = false;
            btnNext.BackgroundColor = Color.FromHex("#F4F6FA");
            BindingContext = _viewModel = new ApplyBigGodViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.LoadIdentityCommand.Execute(null);
            // Unsubscribing first keeps repeated appearances from stacking duplicate handlers.
            MessagingCenter.Unsubscribe<ApplyBigGodViewModel, int>(this, "getidbase");
            MessagingCenter.Subscribe<ApplyBigGodViewModel, int>(this, "getidbase", (sender, arg) =>
            {
            });
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }



        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();//导航出栈
        }

        void Next_Clicked(System.Object sender, System.EventArgs e)
        {
            if (ischeck)
            {
                var page = new SelectGamesPage();
                // Tags the pushed page with "applygod" as its jump type.
                page.jumptype = "applygod";
                Navigation.PushAsync(page);
            }
            else
            {
                // Asks the user to read the agreement and tick agree before continuing.
                CrossToastPopUp.Current.ShowToastMessage("请先查看用户协议，然后点击同意");
            }
        }

        void ICheckBox_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            // Both branches update the flag, enabled state and colour together.
            if (e.Value == true)
            {
                ischeck = true;
                btnNext.IsEnabled = true;
                btnNext.BackgroundColor = Color.FromHex("#2C9EFF");
            }
            else
            {
                ischeck = false;
                btnNext.IsEnabled = false;
                btnNext.BackgroundColor = Color.FromHex("#F4F6FA");
            }
        }

        void GodList_Clicked(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new ApplyPlanPage());
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new PlayAgreementPage());
        }
    }
}
