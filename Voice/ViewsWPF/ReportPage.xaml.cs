/*
 * A Xamarin.Forms page whose XAML is compiled at build time; it shows its navigation bar, and its
 * back handler pops it off the navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;


namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportPage : ContentPage
    {
        public ReportPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
        }


        public void TopBarBack(Object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}
