/*
 * A page that shows the navigation bar, binds itself to a new CommonViewModel kept in a field, and
 * reports its start and end to the ICommonTools dependency service as it appears and disappears.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;
using Voice.ViewModels;
using Application = Xamarin.Forms.Application;
using Plugins.Toast;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Voice.Models;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Extensions;
using Newtonsoft.Json;
using DLToolkit.Forms.Controls;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeChatQQPage : ContentPage
    {
        CommonViewModel viewModel;
        string token;

        public WeChatQQPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // The same instance goes to BindingContext and to the field, so XAML bindings and
            // code-behind share one view model.
            BindingContext = viewModel = new CommonViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Sends the same type-name string as OnAppearing, so each start call can be paired
            // with its end.
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        public void WeChatToken()
        {
        }

        public void Commit_Click(object sender, EventArgs e)
        {
        }
    }
}
