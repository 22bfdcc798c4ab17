/*
 * Displays a URL in a browser view under a title, and sends close and minimize clicks to the IWPF
 * service obtained from DependencyService.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ShowHtmlPage: ContentPage
	{
        public ShowHtmlPage(string gift_url, string title = "")
        {
            InitializeComponent();
            browser.Source = gift_url;
            // The title is later passed to Close and Mini along with the page itself.
            this.Title = title;
            lTitle.Text = title;
        }

        void BtnClose(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Close(this.Title, this, true, false);
        }
        void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini(this.Title, this, true, false);
        }
    }
}
