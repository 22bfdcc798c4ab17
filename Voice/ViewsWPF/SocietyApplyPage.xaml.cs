/*
 * Shows a page that, when it appears with a positive invite_id, opens a modal SocietyApplyPopPage
 * carrying that id and closes its own window through the IWPF dependency service if the popup
 * reports false; its close and minimize buttons call that same service with the same window key
 * and flags.
 */
using System;
using DLToolkit.Forms.Controls;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// 我的 - 设置 - 加入社团
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocietyApplyPage : ContentPage
    {
        /// <summary>
        /// Must be set before the page appears; zero or below means no invitation and no popup.
        /// </summary>
        public int invite_id = 0;
        public SocietyApplyPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This check runs on each appearance, so a positive id pushes a new popup every time.
            if (invite_id > 0)
            {
                SocietyApplyPopPage page = new SocietyApplyPopPage();
                page.invite_id = invite_id;
                page.ActionBack += (o, e1) =>
                {
                    // Only a false result closes this window; true leaves it open.
                    if (e1 == false)
                    {
                        DependencyService.Get<IWPF>().Close("我的设置", this, true, false);
                    }
                };
                Navigation.PushModalAsync(page);
            }
        }

        private void BtnClose(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Close("我的设置", this, true, false);
        }

        private void BtnMin(object sender, EventArgs e)
        {
            // Uses the same key and flags as close, so both act on one window.
            DependencyService.Get<IWPF>().Mini("我的设置", this, true, false);
        }
    }
}
