/*
 * A consent popup that the background tap cannot dismiss. Two taps open the agreement and privacy
 * popups on top of it. The OK tap records acceptance in the app settings and closes the popup. The
 * close tap only shows a toast and leaves the popup open.
 */
using System;
using Acr.UserDialogs;
using Plugins.Toast;
using Plugins.Toast.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromptPopPage
    {
        IUserDialogs Dialogs;
        public PromptPopPage()
        {
            InitializeComponent();
              Dialogs = UserDialogs.Instance;
            // With background dismissal off, the OK tap is the only shown way to close the popup.
            CloseWhenBackgroundIsClicked = false;
        }

        void UserInfoA(object sender, System.EventArgs e) => Navigation.PushPopupAsync(new UserAgreementPage(true));

        void Privacy_Tap(object sender, System.EventArgs e) => Navigation.PushPopupAsync(new PersonalInformationPage());

        void OKButton_Tapped(object sender, System.EventArgs e)
        {
            // The settings write is queued to the main thread, and the popup close starts right
            // after without waiting for it.
            Device.BeginInvokeOnMainThread(() =>
            {
                Helpers.Settings.IsDisplayedAgree = true;
            });
            Navigation.PopPopupAsync();
        }

        void CloseButton(object sender, System.EventArgs e)
        {
            // iOS uses the toast plugin, and other platforms use a dependency-service toast with
            // the same text.
            if(Device.RuntimePlatform== "iOS")
                 CrossToastPopUp.Current.ShowToastMessage("请同意《用户协议》与《隐私政策》后我们才能继续为您提供服务", ToastLength.Long);
            else
                 DependencyService.Get<Controls.MyTosat>().Show("请同意《用户协议》与《隐私政策》后我们才能继续为您提供服务");
        }
    }
}
