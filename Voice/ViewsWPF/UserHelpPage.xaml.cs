/*
 * Help page that shows the navigation bar, pops itself off the navigation stack when the back
 * handler runs, and pushes the platform agreement page when its tap gesture fires.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserHelpPage : ContentPage
	{
		public UserHelpPage()
		{
			InitializeComponent();
            //显示顶部标题栏
            NavigationPage.SetHasNavigationBar(this, true);
        }

        public void TopBarBack(System.Object sender, System.EventArgs e)
        {
            //返回上一页
            Navigation.PopAsync();
        }

        private void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            //协议规则--平台规则
            Views.PlatformAgreementPage SourcesPicture = new Views.PlatformAgreementPage();
            // Each tap builds a new page instance, so repeated taps push separate copies onto the
            // stack.
            Navigation.PushAsync(SourcesPicture);
        }

    }

}
