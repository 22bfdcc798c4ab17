/*
 * A desktop window page that hides the navigation bar and shows a modal alert as soon as it is
 * built. Its close and minimise buttons pass the page title and the page itself to the IWPF
 * service resolved through DependencyService.
 */
using System;
using System.Net.Http;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BossOrdersWPFPage : ContentPage
    {
        private Acr.UserDialogs.IUserDialogs Dialogs;
        public string Room_User_Type = "boss";
        public BossOrderViewModel viewModel;

        public int room_id;

        public BossOrdersWPFPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The push is not awaited, so the constructor returns before the alert is shown or
            // dismissed.
            this.Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "由于消息机制、UI需要进行修改，功能暂时未实现"));

        }

        private void BtnClose(object sender, EventArgs e)
        {
            // Close takes the same title, page and flag values as the Mini call below.
            DependencyService.Get<IWPF>().Close(this.Title, this, true, false);
        }

        private void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini(this.Title, this, true, false);
        }

        private void OneOrderClick(object sender, EventArgs e)
        {
        }


        private void GoOut_Click(object sender, EventArgs e)
        {
        }
    }
}
