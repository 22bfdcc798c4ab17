/*
 * A popup page that closes itself with an animated pop from the popup stack and reports page start
 * and end events through the ICommonTools dependency service.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalInformationPage : PopupPage
    {
        public PersonalInformationPage()
        {
            InitializeComponent();
        }
        private void CloseButton(object sender, EventArgs e)
        {
            // The popped popup is the topmost one on the popup stack, which is normally this page.
            Navigation.PopPopupAsync(true);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The full runtime type name is the page key, so this call and the matching end call
            // in OnDisappearing report under the same name, and subclasses report under their own
            // names.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }
    }
}
