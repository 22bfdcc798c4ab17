/*
 * Builds a Xamarin.Forms page, binds it to a new WindowDressViewModel, then sets the starting
 * state of its named controls so the photo tab is shown and the message tab is hidden.
 */
using Voice.ViewsWPF.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyDressUpPage : ContentPage
    {
        
        public MyDressUpPage()
        {
            InitializeComponent();
            BindingContext = new WindowDressViewModel();

            // Must follow InitializeComponent, which creates the named controls that HideYes
            // touches.
            HideYes();

        }
        private void HideYes()
        {
            TabMessage.IsVisible = false;
            TabPhoto.IsVisible = true;
            // txt5 stays fully opaque while txt4 and txt2 are dimmed to half opacity.
            txt5.Opacity = 1;
            txt4.Opacity = 0.5;
            txt2.Opacity = 0.5;
            BtnUpload.IsVisible = true;
            label3.IsVisible = false;
            label4.IsVisible = true;
            label10.IsVisible = false;
            label11.IsVisible = true;
            // The highest and lowest photo buttons and images all start hidden.
            btnHighestPhoto.IsVisible = false;
            btnLowestPhoto.IsVisible = false;
            imgLowestPhoto.IsVisible = false;
            imgHighestPhoto.IsVisible = false;

        }
    }
}
