using System;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LottertyRegulationPopPage
    {
        public LottertyRegulationPopPage()
        {
            InitializeComponent();
        }
        private void Off_Tapped(object sender, EventArgs e)
        {   
            // Ignores rapid repeat taps on the back icon so the popup is popped only once.
            if (Helpers.Helper.IsFastClick(400))
                return;
            Navigation.PopPopupAsync();
        }
    }
}
