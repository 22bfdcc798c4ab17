/*
 * Xamarin.Forms page whose tap and button handlers pass the page's Title and the page itself to
 * Close or Mini on an IWPF service resolved through DependencyService.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BrowseChatImagePage : ContentPage
    {
        public BrowseChatImagePage()
        {
            InitializeComponent();



        }
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // A tap makes the same Close call as the close button.
            DependencyService.Get<IWPF>().Close(Title, this, true);
        }
        void BtnClose(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Close(Title, this, true);
        }
        void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini(Title, this, true);
        }
    }
}
