/*
 * Routes the outcome of a third-party login, received through MessagingCenter on the "weixin" and
 * "qq" channels, to the next screen. Both handlers act the same way: "gobind" pushes a
 * BindPhonePage tagged with the channel's type, and "gomain" pops pages, then replaces the app's
 * root with the tabbed main page. Other arguments are ignored. The page binds to a new
 * CommonViewModel.
 */
using System;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginJumpPage : ContentPage
    {
        CommonViewModel viewModel;
        private string token;

        public LoginJumpPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new CommonViewModel();

            // Dropping any earlier subscription for this instance first means each message
            // triggers one handler. Only senders typed as LoginJumpPage reach it.
            MessagingCenter.Unsubscribe<LoginJumpPage, string>(this, "weixin");
            MessagingCenter.Subscribe<LoginJumpPage, string>(this, "weixin", (sender, arg) => {
                if (arg == "gobind")
                {
                    BindPhonePage bindKindPage = new BindPhonePage();
                    // Type 2 marks a bind that came from the weixin channel; the qq handler sets
                    // 3.
                    bindKindPage.type = 2;
                    Navigation.PushAsync(bindKindPage);
                }
                else if (arg == "gomain")
                {
                    var pageList = Navigation.ModalStack;
                    for (int i = 0; i < pageList.Count; i++)
                    {
                        Navigation.PopAsync();
                    }

                    // Setting MainPage replaces the whole navigation hierarchy, this page
                    // included.
                    Application.Current.MainPage = new NavigationPage(new MainTabbedPage());
                }

            });

            MessagingCenter.Unsubscribe<LoginJumpPage, string>(this, "qq");
            MessagingCenter.Subscribe<LoginJumpPage, string>(this, "qq", (sender, arg) => {
                if (arg == "gobind")
                {
                    BindPhonePage bindKindPage = new BindPhonePage();
                    bindKindPage.type = 3;
                    Navigation.PushAsync(bindKindPage);
                }
                else if (arg == "gomain")
                {
                    var pageList = Navigation.ModalStack;
                    for (int i = 0; i < pageList.Count; i++)
                    {
                        Navigation.PopAsync();
                    }
                    Application.Current.MainPage = new NavigationPage(new MainTabbedPage());
                }

            });

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
