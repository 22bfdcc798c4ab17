/*
 * Part of a Xamarin.Forms page: the constructor builds it from compiled XAML, and Shell navigation
 * sets User_id from the user_id query parameter.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.InputKit.Shared.Controls;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugins.Toast;
using Voice.ModelsWPF;
using Voice.ViewmodelsWPF;
using Voice.ViewsWPF.PopupWPF;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [QueryProperty("User_id", "user_id")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
    	public HomePage()
		{
            // Creates the controls declared in this page's XAML; the markup's named elements are
            // not created until this runs.
            InitializeComponent();
        }
    }
}
