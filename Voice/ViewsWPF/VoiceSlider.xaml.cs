/*
 * Builds a popup page from its compiled XAML and attaches it, as its parent element, to the page
 * passed in when it is created.
 */
using System;
using Voice.Views;
using Voice.ViewModels;
using System.Runtime.CompilerServices;
using System.Web;
using Voice.Helpers;
using Acr.UserDialogs;
using Plugins.Toast;
using Newtonsoft.Json;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VoiceSlider : PopupPage
    {
        public VoiceSlider (Page parent_page)
        {
            // Builds the controls declared in the XAML, so they exist before any other setup runs.
            InitializeComponent();
            // Sets the given page as this popup's parent without a null check.
            this.Parent = parent_page;
        }

        void TapGestureRecognizer_Tapped_6(object sender, System.EventArgs e)
        {
        }
    }
}
