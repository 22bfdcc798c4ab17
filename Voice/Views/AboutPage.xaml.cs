/*
 * Code-behind for a Xamarin.Forms content page whose layout comes from its paired XAML file.
 */
using System.ComponentModel;
using Xamarin.Forms;

using Voice.ViewModels;
using Voice.Views;

namespace Voice.Views
{
    [DesignTimeVisible(false)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            // Builds the XAML-declared controls, which must exist before the page is shown.
            InitializeComponent();
        }
        private void SearchBar_Focused(object sender, FocusEventArgs e)
        {
           
           
        }
    }
}
