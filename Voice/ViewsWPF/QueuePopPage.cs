/*
 * Popup page that binds to a BossOrderViewModel handed in by its creator and closes itself through
 * the IWPF dependency service.
 */
using System;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QueuePopPage : ContentPage
    {
        BossOrderViewModel viewModel;

        Page BossPage;
        public QueuePopPage(Page bossPage,object bindingContext)
        {
            InitializeComponent();
            // A null or non-BossOrderViewModel context is ignored, so BindingContext is not set
            // here.
            if (bindingContext != null && bindingContext is BossOrderViewModel)
            {
                viewModel = new BossOrderViewModel(null, null);
                viewModel = (BossOrderViewModel)bindingContext;
                this.BindingContext = viewModel;
            }
        }

        void BtnClose(object sender, EventArgs e)
        {
            // Closing is delegated to the platform IWPF service, given this page's Title and the
            // page itself.
            DependencyService.Get<IWPF>().Close(this.Title, this, true, false);
        }
    }
}
