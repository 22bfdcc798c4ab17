/*
 * Builds the app's main shell and, when constructed, reads the stored user record to send a user
 * without a user name to phone binding, or one without a nick name to profile entry.
 */
using Voice.Models;
using Voice.Views;
using Xamarin.Forms;

namespace Voice
{
    /// <summary>
    /// 首页
    /// </summary>
    public partial class Shell : Xamarin.Forms.Shell
    {
        public Shell()
        {
            InitializeComponent();
            RegisterShellRoute();
            UserInfoDB userinfo = new SqlDB().GetUserInfo();
            // An empty string counts the same as null, and the nick name is checked only once a
            // user name exists.
            if (userinfo.user_name == null || userinfo.user_name == "")
            {
                BindPhonePage bindPhonePage = new BindPhonePage();
                // The push is not awaited, so the constructor returns before navigation finishes.
                _ = this.Navigation.PushAsync(bindPhonePage);
            }
            else if (userinfo.nick_name == null || userinfo.nick_name == "")
            {
                InformationPage informationPage = new InformationPage();
                informationPage.isfirst = 0;
                _ = this.Navigation.PushAsync(informationPage);
            }
        }

        protected override void OnNavigating(ShellNavigatingEventArgs args)
        {
        }

        protected override void OnNavigated(ShellNavigatedEventArgs args)
        {
        }

        void RegisterShellRoute()
        {
        }
    }
}
