/*
 * Drives an order page with two columns: orders the user published (boss bills) and orders the
 * user took (god bills). The IsMyUporderShow and IsMyInorderShow flags track which column is
 * shown, and every switch sets them as an opposite pair. Taps and pan gestures flip the pair and
 * broadcast "SwitchActive-Event" through MessagingCenter carrying IsMyUporderShow, so true means
 * the published column is active. RefreshPageData picks which list to reload from that flag, and
 * the ItemAppearing handlers load more of a list when its last item scrolls into view. IsFreshing
 * is set before each refresh and blocks those scroll-triggered loads while it is true.
 */
using System;
using Voice.Helpers;
using Voice.NetAPIs.Controller;
using ToastPlugin.Plugin.Abstractions;
using Voice.Models;
using Plugins.Toast;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    /// <summary>
    /// 订单页
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterPage : ContentPage
    {

        /// <summary>
        /// 当前加载状态
        /// </summary>
        private bool currentLoadStatus = false;


        /// <summary>
        /// 初始化页面
        /// </summary>
        public OrderCenterPage()
        {
            InitializeComponent();

            // Keeps the current user's info taken from the app instance.
            this.me = App.Instance.Me;     // 我的信息

            // The page starts on the published-orders column.
            IsMyUporderShow = true;        // 是否在展示我发布的订单
            IsMyInorderShow = false;       // 是否在展示我接取的订单

            // 左右滑动切换active
            var panToInOrder = new PanGestureRecognizer();
            // Any pan direction counts, and only the start of the gesture is acted on, so one
            // swipe causes one switch rather than one per update.
            panToInOrder.PanUpdated += (s, e) =>
            {
                if (e.StatusType == GestureStatus.Started)
                {
                    // Swiping on the published list while it is shown moves to the taken list;
                    // otherwise the gesture does nothing.
                    if (IsMyUporderShow)         //如果现在已经在第一个栏目
                    {
                        DoShowMyInOrder();        //打开第二个栏目
                    }
                }
            };
            myuporderDetail.GestureRecognizers.Add(panToInOrder);

            // 左滑滚动到中间的滑动事件
            var panToUpOrder = new PanGestureRecognizer();
            // Mirror of the handler above, attached to the taken-orders list.
            panToUpOrder.PanUpdated += (s, e) =>
            {
                if (e.StatusType == GestureStatus.Started)
                {
                    if (IsMyInorderShow)        //如果现在已经在第二个栏目
                    {
                        DoShowMyUpOrder();      //就打开第一个栏目
                    }
                }
            };
            myinorderDetail.GestureRecognizers.Add(panToUpOrder);

        }




        /// <summary>
        /// 页面显示时
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Refreshes only when the flag is set, and clears it first so the next appearance does
            // not reload again unless the flag is set anew.
            if (this.currentLoadStatus)
            {
                // 重置标志位
                this.currentLoadStatus = false;

                // 找到子栏目状态，触发初始化和数据更新
                this.RefreshPageData("resume");
            }
        }



        /// <summary>
        /// 刷新页面数据
        /// </summary>
        private void RefreshPageData(string action)
        {
            // Only the column currently shown is reloaded, and the action string is passed through
            // to its refresh command.
            if (this.IsMyUporderShow)
            {
                try
                {
                    //-------0、如果刷新的是我的下单。
                    //1、设置状态：正在刷新
                    this.IsFreshing = true;

                    //2、执行刷新
                    this.RefreshBossBillsCommand(action);
                }
                catch (System.Exception e)
                {

                }

            }
            else
            {
                //-------0、如果刷新的是：我的接单
                //1、设置状态：正在刷新
                this.IsFreshing = true;
                // Clears the taken-orders "more data" flag before refreshing, so
                // LwMyGodBills_ItemAppearing cannot start a paging load while it stays false.
                this.hasMoreGodBillsData = false;

                //2、执行刷新
                this.RefreshGodBillsCommand(action);

            }

        }




        /// <summary>
        /// 点击返回按钮
        /// </summary>
        async void TopBarBack(object sender, System.EventArgs e)
        {
            #region 关闭页面

            // viewmodel
            var viewModel = new AppViewModel();

            //2. 执行返回上一级
            await viewModel.BackPageCommand.ExecuteAsync();
            #endregion
        }



        /// <summary>
        /// 单击我的下单背景，跳转至我的下单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MyUpOrder_Tapped(object sender, System.EventArgs e)
        {
            // 记录是否在展示我发布的订单
            this.IsMyUporderShow = true;
            // 记录是否在展示我接取的订单
            this.IsMyInorderShow = false;
            // 滚动滚动条
            MessagingCenter.Send<object, bool>(this, "SwitchActive-Event", this.IsMyUporderShow);
        }


        /// <summary>
        /// 单击我的接单背景，跳转至我的接单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MyInOrder_Tapped(object sender, EventArgs e)
        {
            // 记录是否在展示我发布的订单
            this.IsMyUporderShow = false;
            // 记录是否在展示我接取的订单
            this.IsMyInorderShow = true;
            // 滚动滚动条
            MessagingCenter.Send<object, bool>(this, "SwitchActive-Event", this.IsMyUporderShow);
        }


        /// <summary>
        /// item immediately displayed
        /// </summary>
        void LwMyBossBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Paging guard: loads only when more data may exist and no refresh is running, which
            // keeps a second load from starting while one is in progress.
            if ((this.hasMoreBossBillsData == true) && (this.IsFreshing == false))
            {
                // Reads the item's Index property by reflection and parses its string form. Each
                // list item's type must therefore expose an Index whose value prints as an
                // integer; otherwise this line throws.
                var itemIndex = int.Parse(e.Item.GetType().GetProperty("Index").GetValue(e.Item, null).ToString());
                // Loads the next page when the last item shows. For example, with 20 bills the
                // item at index 19 triggers "refresh-down".
                if (itemIndex == (this.myBossBills.Count - 1))
                {
                    // Update Data
                    this.RefreshBossBillsCommand("refresh-down");
                }
            }
        }


        /// <summary>
        /// item immediately displayed
        /// </summary>
        void LwMyGodBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if ((this.hasMoreGodBillsData == true) && (this.IsFreshing == false))
            {
                // Same reflection read as for the published list, with the same requirement on the
                // item type.
                var itemIndex = int.Parse(e.Item.GetType().GetProperty("Index").GetValue(e.Item, null).ToString());
                if (itemIndex == (this.myGodBills.Count - 1))
                {
                    // Update Data
                    this.RefreshGodBillsCommand("refresh-down");
                }
            }
        }



        /// <summary>
        /// show my up order
        /// </summary>
        private void DoShowMyUpOrder()
        {
            //------A) page show controller
            //1、记录是否在展示我发布的订单
            this.IsMyUporderShow = true;

            //2、记录是否在展示我接取的订单
            this.IsMyInorderShow = false;

            //-------B) tab show controller
            MessagingCenter.Send<object, bool>(this, "SwitchActive-Event", this.IsMyUporderShow);
        }


        /// <summary>
        /// show my in order
        /// </summary>
        private void DoShowMyInOrder()
        {
            //------A) page show controller
            //1、记录是否在展示我发布的订单
            this.IsMyUporderShow = false;

            //2、记录是否在展示我接取的订单
            this.IsMyInorderShow = true;

            //-------B) tab show controller
            MessagingCenter.Send<object, bool>(this, "SwitchActive-Event", this.IsMyUporderShow);
        }

    }
}
