/*
 * Defines a Xamarin.Forms page that only loads its XAML layout, which the XamlCompilation
 * attribute compiles at build time.
 */
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Web.Services;

using Acr.UserDialogs;

using DLToolkit.Forms.Controls;

using Plugin.InputKit.Shared.Configuration;
using Plugin.InputKit.Shared.Controls;
using Plugin.InputKit.Shared.Validations;
using Plugin.Settings;
using Plugins.Toast;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using static Voice.Data;

namespace Voice.ViewsWPF {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BossOrdersPage : ContentPage {
        public BossOrdersPage() {
            // Builds the controls declared in the page's XAML, so named elements stay null until
            // this call returns.
            InitializeComponent();
        }
    }
}
