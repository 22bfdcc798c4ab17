/*
 * Page whose back handler pops it off the navigation stack and whose OK handler pushes a phone
 * verification page on top.
 */
using System;
using Plugin.Geolocator;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RefundPage : ContentPage
    {

        public RefundPage()
        {
            // Builds the controls declared in the page's compiled XAML.
            InitializeComponent();



        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }


        void OK_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Views.PhoneVerifyPage());
        }
    }
}
