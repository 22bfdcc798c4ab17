/*
 * A Xamarin.Forms page whose minimize, close and update buttons each resolve the IWPF service
 * through DependencyService and pass it the page's Title, the page itself and the flags true and
 * false.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdatingLoadingPage : ContentPage
    {
        public UpdatingLoadingPage()
        {
            InitializeComponent();
        }
        private void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini(Title, this, true, false);
        }
        private void BtnClose(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Close(Title, this, true, false);

        }
        private void Updating_Clicked(object sender, EventArgs e)
        {
            // Makes the same Close call as BtnClose, so the update button closes the page.
            DependencyService.Get<IWPF>().Close(Title, this, true, false);
        }
        private void Start_Clicked(object sender, EventArgs e)
        {
             
        }
    }
}
