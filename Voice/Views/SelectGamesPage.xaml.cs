/*
 * Shows a list of hobbies or games whose tap handler branches on jumptype, which the caller sets
 * after construction. In the "applygod" path, the tapped HobbyData is stored in hb and the view
 * model's check command runs. Its answer comes back as the "checkres_selectgame" message from
 * UserService, which the page listens for only while it is visible. That answer leads either to
 * the screenshot page with a new audit record, or to a toast and the progress page. "game" opens a
 * sort page, and any other value opens an order page and drops this page from the stack.
 */
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using System;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xam.Plugin.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectGamesPage : ContentPage
    {
        /// <summary>
        /// Built in the message handler for the hobby checked most recently and handed to the
        /// screenshot page.
        /// </summary>
        private UserApplyAuditData applyData;

        SelectGamesViewModel viewModel;
        public string jumptype;
        /// <summary>
        /// Written only by the applygod tap branch; the message handler reads it when the check
        /// result arrives.
        /// </summary>
        HobbyData hb;
        public SelectGamesPage()
        {
            // An empty value matches neither named branch, so taps go to the order path unless the
            // caller sets jumptype.
            jumptype = "";
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            this.BindingContext = viewModel = new SelectGamesViewModel();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.GetHobbyCommand.Execute(false);
            // Unsubscribing first keeps repeated appearances from stacking duplicate handlers for
            // the same message.
            MessagingCenter.Unsubscribe<UserService, int>(this, "checkres_selectgame");
            MessagingCenter.Subscribe<UserService,int>(this, "checkres_selectgame", (sender,arg) => {
                // Zero means no earlier application for this hobby; any other value is treated as
                // already applied.
                if (arg == 0)
                {
                    var page = new BigGodScreenshotPage(int.Parse(hb.hb_id));
                    applyData = new UserApplyAuditData();
                    applyData.hb_id = int.Parse(hb.hb_id);
                    applyData.hb_name = hb.hb_name;
                    page.hobbyid = int.Parse(hb.hb_id);
                    page.hobbyname = hb.hb_name;
                    page.applyData = applyData;
                    Navigation.PushAsync(page);
                }
                else
                {
                    //已提交过申请
                    CrossToastPopUp.Current.ShowToastMessage("您已经申请过当前技能");
                    //跳转大神进度页面
                    Navigation.PushAsync(new ApplyPlanPage());
                }
            });
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Dropping the subscription means a check result that arrives while another page is on
            // top does not navigate from here.
            MessagingCenter.Unsubscribe<UserService, int>(this, "checkres_selectgame");
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// 点击跳转游戏排序列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            //申请大神跳转入口
            if (jumptype == "applygod")
            {
                 hb = (HobbyData)((TappedEventArgs)e).Parameter;
                var page = new BigGodScreenshotPage(int.Parse(hb.hb_id));
                // The check command reads hb_id from the view model, and its result returns
                // through the checkres_selectgame message, not here.
                viewModel.hb_id = int.Parse(hb.hb_id);
                viewModel.CheckHobbyCommand.Execute(null);
            }
            //普通订单
            else if (jumptype == "game")
            {
                // This local hb leaves the field untouched; only the applygod branch updates it.
                HobbyData hb = (HobbyData)((TappedEventArgs)e).Parameter;
                Navigation.PushAsync(new GamesSortPage(hb));
            }
            //首页视频发单
            else
            {
                //订单
                if (Helper.IsFastClick(800))
                {
                    return;
                }
                if (!Helper.IsLogin()) return;

                HobbyData hb = (HobbyData)((TappedEventArgs)e).Parameter;
                Navigation.PushAsync(new SendOrdersPage(Int32.Parse(hb.hb_id), false));
                // Removing this page after the push means going back from the order page skips the
                // list.
                Navigation.RemovePage(this);
            }


        }
    }
}
