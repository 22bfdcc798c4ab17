using FFImageLoading.Forms;
using Voice.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoticePage : ContentPage
    {
        string Url = "";
        /// <summary>
        /// The address is only stored here and is loaded later, when the page appears.
        /// </summary>
        public NoticePage(string url = "")
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            Url = url;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The source is set each time the page appears with an address, so the address reloads on every
            // return. Url must be an absolute address, because System.Uri rejects relative or
            // empty text.
            if (!string.IsNullOrEmpty(Url))
                viewQRcode.Source = new System.Uri(Url);
           
        }
        protected override void OnDisappearing()
        {
        }
        private void BtnMin(object sender, System.EventArgs e)
        {
            DependencyService.Get<IWPF>().MainHide();
        }
        private void BtnClose(object sender, System.EventArgs e)
        {
            // The window is closed through the host shell, not through page navigation.
            DependencyService.Get<IWPF>().Close("公告", this, true, false);
        }
    }
}
