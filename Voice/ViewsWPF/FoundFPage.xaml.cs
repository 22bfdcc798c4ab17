using System;

using Rg.Plugins.Popup.Extensions;
using Voice.Models;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// 发现
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoundFPage : ContentPage
    {
        private FoundViewModel viewModel;//viewModel变量
        private bool inLoadBand;

        /// <summary>
        /// 发现视图
        /// </summary>
        public FoundFPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true); //显示导航栏
            // The same instance is kept in viewModel so the handlers can reach the commands and
            // pageindex.
            BindingContext = viewModel = new FoundViewModel();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // FoundCommand runs on every appearance, including a return from a pushed page, using
            // whatever pageindex currently holds.
            viewModel.FoundCommand.Execute(null);
        }


        /// <summary>
        /// 关注列表
        /// </summary>
        void Follower_Tapped(object sender, EventArgs e)
        {
            this.followerDel.IsVisible = true;
            followerText.TextColor = Color.FromHex("#2C9EFF");
            follower.Children[1].IsVisible = true;
            FansText.TextColor = Color.FromHex("#97979f");
            fans.Children[1].IsVisible = false;
            this.fansDel.IsVisible = false;
        }

        /// <summary>
        /// 粉丝关注
        /// </summary>
        void Fans_Tapped(object sender, EventArgs e)
        {
            this.fansDel.IsVisible = true;
            FansText.TextColor = Color.FromHex("#2C9EFF");
            fans.Children[1].IsVisible = true;
            followerText.TextColor = Color.FromHex("#97979f");
            follower.Children[1].IsVisible = false;
            this.followerDel.IsVisible = false;
            // The fans tab runs SubFoundCommand and then LoadDynamic, in that order, each time it
            // is tapped.
            viewModel.SubFoundCommand.Execute(null);
            viewModel.LoadDynamic();
        }

        /// <summary>
        /// 发布视频
        /// </summary>
        private void Publish(object sender, EventArgs e)
        {
            Navigation.PushAsync(new PublishPage());
        }

        /// <summary>
        /// 红人
        /// </summary>
        private void avtive(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 打赏
        /// </summary>
        private void RewardPop(object sender, EventArgs e)
        {
            Navigation.PushPopupAsync(new RewardPopPage());
        }

        /// <summary>
        /// 悬浮窗
        /// </summary>
        private void CommentPop(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 视频列表
        /// </summary>
        private void FoundVideo_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new FoundVideoPage());
        }



        /// <summary>
        /// 滚动加载更多
        /// </summary>
        private void Page_Scrolled(object sender, ScrolledEventArgs e)
        {
            var scrollView = (ScrollView)sender;
            // Loads the next page once the scroll offset is within 600 units of the total content
            // height. Example: content 3000 high, so ScrollY above 2400 triggers. Only the first
            // scroll event after entering that zone loads; leaving it allows the next load.
            if (scrollView.ScrollY > scrollView.ContentSize.Height - 600)
            {
                if (!inLoadBand)
                {
                    inLoadBand = true;
                    // The page index has to be advanced before FoundCommand runs, so the command
                    // reads the new value.
                    viewModel.pageindex += 1;
                    viewModel.FoundCommand.Execute(null);
                }
            }
            else
            {
                inLoadBand = false;
            }

        }

        /// <summary>
        /// 点击一条发现: opens the video list, as 视频列表 does.
        /// </summary>
        private void SkipInnerFound(object sender, EventArgs e)
        {
            FoundVideo_Tapped(sender, e);
        }
        private void LwFounds_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {

        }
    }
}
