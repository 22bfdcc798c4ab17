/*
 * Sample page whose three click handlers each show a different kind of toast: plain, success and
 * error. Each goes through the shared Plugins.Toast.CrossToastPopUp.Current instance with the
 * default Short length.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace Plugin.Toast
{
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        void Button_Clicked(object sender, System.EventArgs e)
        {
            Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("wewrw");
        }

        void Button_Clicked_1(object sender, System.EventArgs e)
        {
            Plugins.Toast.CrossToastPopUp.Current.ShowToastSuccess("sssss");
        }

        void Button_Clicked_2(object sender, System.EventArgs e)
        {
            Plugins.Toast.CrossToastPopUp.Current.ShowToastError("error");
        }
    }
}
