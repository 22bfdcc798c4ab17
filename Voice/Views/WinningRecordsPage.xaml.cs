/*
 * Code-behind for a Xamarin.Forms content page whose layout is defined in its XAML, compiled at
 * build time.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WinningRecordsPage : ContentPage
    {
        public WinningRecordsPage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }

        private void ChatSetting_Clicked(object sender, EventArgs e)
        {

        }
    }
}
