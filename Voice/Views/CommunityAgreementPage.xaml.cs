/*
 * Page built from compiled XAML that calls ICommonTools' page-start hook on each appearance and
 * its page-end hook on each disappearance, both keyed by the page's full type name.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommunityAgreementPage : ContentPage
    {
        public CommunityAgreementPage()
        {
            InitializeComponent();            
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Passes the same type-name string as OnAppearing, so start and end calls name the
            // same page.
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }
    }
}
