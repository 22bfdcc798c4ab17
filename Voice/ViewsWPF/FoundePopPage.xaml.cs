/*
 * Shows a popup with the comments, praises and gifts for one dynamic post, identified by
 * dynamic_id. Every handler copies dynamic_id into the view model before it runs a command,
 * because that copy is how the view model learns which post to query. The caller must set
 * dynamic_id before the page appears. Switching tabs loads the matching list, and scrolling to the
 * last row of a list runs the same fetch command again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;
using Voice.Models;

namespace Voice.ViewsWPF {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoundePopPage:Rg.Plugins.Popup.Pages.PopupPage {

        /// <summary>
        /// Set by the caller before the page is shown; the handlers read it each time, so a later
        /// change affects the next fetch.
        /// </summary>
        public long dynamic_id;

        public int tabIndex;

        private FoundePopViewModel _viewModel;

        public UserDynamicData userDynamic { get; set; }

        public FoundePopPage() {

            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            //获取绑定的试图实例
            BindingContext = _viewModel = new FoundePopViewModel();
        }

        //当页面出现时
        protected override void OnAppearing() {
            base.OnAppearing();

            _viewModel.dynamic_id = dynamic_id;
            // Loads comments as soon as the page appears, before any tab change fires.
            _viewModel.GetCommentCommand.Execute(null);
        }

        //动态更新评论
        private void lwComment_ItemAppearing(object sender, ItemVisibilityEventArgs e) {
            //获取数据源
            var items = lwComment.ItemsSource as IList;

            //获取最后一个Item
            if (items != null && e.Item == items[items.Count - 1]) {
                // Runs only when the final row of the current source scrolls into view, so each
                // fetch follows the user reaching the end of the list.
                _viewModel.dynamic_id = dynamic_id;
                //调用视图实例的命令
                _viewModel.GetCommentCommand.Execute(null);
            }
        }

        //发送评论
        private void BtnSend_Clicked(object sender, EventArgs e) {
            //不能空
            if (lb_Idname.Text == null || lb_Idname.Text.Length < 1) {
                // A null or zero-length entry sends nothing and keeps the view model untouched.
                return;
            }

            _viewModel.dynamic_id = dynamic_id;
            _viewModel.content = lb_Idname.Text;

            _viewModel.SaveCommentCommand.Execute(null);

            // Clears the box right after the save command is called, whatever that command's
            // result turns out to be.
            lb_Idname.Text = "";

        }

        //动态更新点赞
        private void lwPraise_ItemAppearing(object sender, ItemVisibilityEventArgs e) {
            //获取数据源
            var items = lwPraise.ItemsSource as IList;

            //获取最后一个Item
            if (items != null && e.Item == items[items.Count - 1]) {
                _viewModel.dynamic_id = dynamic_id;
                //调用视图实例的命令
                _viewModel.GetPraiseCommand.Execute(null);
            }
        }

        //标签页事件
        private void TabViewControl_PositionChanged(object sender, Xam.Plugin.MyTabView.PositionChangedEventArgs e) {
            //点赞
            if (e.NewPosition == 2) {
                _viewModel.dynamic_id = dynamic_id;
                _viewModel.GetPraiseCommand.Execute(null);
            }
            //评论
            else if (e.NewPosition == 0) {
                _viewModel.dynamic_id = dynamic_id;
                _viewModel.GetCommentCommand.Execute(null);
            }
            //打赏
            else {
                // Any position other than 0 or 2, for example 1, loads gifts.
                _viewModel.dynamic_id = dynamic_id;
                _viewModel.GetGiftCommand.Execute(null);
            }
        }

        //动态更新打赏
        private void lwGift_ItemAppearing(object sender, ItemVisibilityEventArgs e) {
            //获取数据源
            var items = lwGift.ItemsSource as IList;

            //获取最后一个Item
            if (items != null && e.Item == items[items.Count - 1]) {
                _viewModel.dynamic_id = dynamic_id;
                //调用视图实例的命令
                _viewModel.GetGiftCommand.Execute(null);
            }
        }
    }
}
