/*
 * Builds a Xamarin.Forms content page whose constructor just loads its compiled XAML layout.
 */
using System.Net.NetworkInformation;
using Voice.Helpers;
using Voice.Helpers.APIHelpers;
using Voice.Resx;
using Voice.Service;
using Voice.Views;
using Voice.Views.AllPop;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Voice.ConstData;
using static Voice.Helpers.Common;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyQueueWPFPage : ContentPage
    {
        public LobbyQueueWPFPage()
        {
            // Creates the XAML-declared controls, so this must run before any code in the page
            // uses them.
            InitializeComponent();
        }
    }
}
