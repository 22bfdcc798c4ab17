/*
 * A Xamarin.Forms page that keeps its Next button disabled until a checkbox is checked, then
 * pushes a SelectGamesPage with jumptype set to "applygod". The back handler pops this page off
 * the navigation stack.
 */
using System;
using Voice.ViewsWPF;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyBigGodPage : ContentPage
    {
        public ApplyBigGodPage()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
            // Next starts disabled, and only the checkbox handler turns it on.
            btnNext.IsEnabled = false;
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void Next_Clicked(object sender, EventArgs e)
        {
            SelectGamesPage selectGamesPage = new SelectGamesPage();
            selectGamesPage.jumptype = "applygod";
            Navigation.PushAsync(selectGamesPage);
        }

        private void ICheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Next follows the box both ways, so unchecking disables it again.
            if (e.Value)
            {
                btnNext.IsEnabled = true;
            }
            else
            {
                btnNext.IsEnabled = false;
            }
        }


    }
}
