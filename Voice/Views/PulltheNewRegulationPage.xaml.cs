using System;
using Voice.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    /// <summary>
    /// The invitation rules, missing from the first commit. Like the other rules pages it shows a
    /// web page; its address is on the resource host that Settings.ResUrl names.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PulltheNewRegulationPage : ContentPage
    {
        public PulltheNewRegulationPage()
        {
            InitializeComponent();
            webView.Source = Settings.ResUrl + "/voice/agreement/pullnewuser.html";
        }

        private void CloseButton(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
    }
}
