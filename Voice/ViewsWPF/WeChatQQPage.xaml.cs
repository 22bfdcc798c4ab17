/*
 * Shows codes that arrive through MessagingCenter. The constructor binds a new CommonViewModel and
 * subscribes to the "WeChatCode" and "QQCode" messages sent by MessageService. Each message's
 * string argument is written into the msg label.
 */
using System;
using Acr.UserDialogs;
using Plugin.Badge.Abstractions;
using Plugin.Settings;
using Plugins.Toast;
using Voice.Models;
using Voice.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Services;
using static Voice.App;
using System.Web;

namespace Voice.ViewsWPF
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

            BindingContext = viewModel = new CommonViewModel();

            // Any earlier subscription this instance holds for the key is removed first, which
            // leaves a single handler.
            MessagingCenter.Unsubscribe<MessageService, string>(this, "WeChatCode");
            MessagingCenter.Subscribe<MessageService, string>(this, "WeChatCode", (sender, arg) =>
            {
                // The text is replaced rather than appended, so a later message of either kind
                // overwrites the earlier code.
                msg.Text = arg;
            });
            MessagingCenter.Unsubscribe<MessageService, string>(this, "QQCode");
            MessagingCenter.Subscribe<MessageService, string>(this, "QQCode", (sender, arg) =>
            {
                msg.Text = arg;
            });
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        public void WeChatToken()
        {
        }

        public void Commit_Click(object sender, EventArgs e)
        {
        }


        private void BtnMin(object sender, EventArgs e)
        {
        }
    }
}
