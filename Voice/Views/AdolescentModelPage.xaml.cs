/*
 * Shows whether adolescent mode is on and sends the user either to password verification or to
 * first-time password setup. Each time the page appears, it gives its IsSetPwd method to the view
 * model as a callback and then runs IsSetAdolescentCommand. IsSetPwd records the state and updates
 * both labels, and the click handler reads that recorded state to pick the next page.
 */
using System;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdolescentModelPage : ContentPage
    {
        /// <summary>
        /// This is set only by IsSetPwd. Until the callback fires it stays false, so an early click
        /// opens the setup page.
        /// </summary>
        bool AdolescentModelPageResult;
        AdolescentSetPasswordViewModel ViewModel;
        public AdolescentModelPage()
        {
            InitializeComponent();
            ViewModel = new AdolescentSetPasswordViewModel();
        }

        protected override void OnAppearing()
        {
            // The callback is assigned before Execute so that a result reported while the command
            // runs reaches this page.
            ViewModel.IsSetPwd = IsSetPwd;
            ViewModel.IsSetAdolescentCommand.Execute(null);
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }
        public void IsSetPwd(bool rt)
        {
            if (rt)
            {
                AdolescentModelPageResult = true;
                Qsnmskq.Text = "青少年模式已开启";
                Kqqsnms.Text = "关闭青少年模式";
            }
            else
            {
                 AdolescentModelPageResult = false;
                Qsnmskq.Text = "青少年模式未开启";
                Kqqsnms.Text = "开启青少年模式";
            }
        }

        void Adolescent_Clicked(object sender, EventArgs e)
        {
            if (AdolescentModelPageResult)
                Navigation.PushAsync(new AdolescentVerifyPasswordPage());
            else
                Navigation.PushAsync(new AdolescentSetPasswordOnePage());
        }
    }
}
