/*
 * Switches the order-center page between its status tabs, pages through each status list, applies
 * duration filters and runs per-order actions, all by filling string dictionaries and executing
 * view-model commands. The cancel and service-done tab taps highlight the tapped header, grey out
 * the other headers, show one detail panel and set both curPage and b_status to that tab's status
 * code before LoadBossBillsTypeCommand runs. Each list's ItemAppearing handler asks for another
 * page when its last item appears while its MoreList flag is true, and the matching EndLoading
 * method clears that flag. Duration pickers reset the paired view-model page index and collection,
 * turn the picker index into a duration word through SetDuration, then reload. The cancel, accept
 * and complete buttons confirm in a popup and then send the tapped order id with curPage to
 * UpdateBillStatePcCommand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Voice.ViewModels;
using Voice.Views;
using Voice.Controls;
using Voice.Helpers;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class OrderCenterAcceptPage : ContentPage
    {
        /// <summary>
        /// Selects the cancel tab. The sender must be a StackLayout whose child 0 is an
        /// AbsoluteLayout holding a Label and whose child 1 is an Image; any other layout makes the
        /// casts throw. The tapped header becomes dark with its marker shown, and every other
        /// header is reset.
        /// </summary>
        void Cancel_Tapped(System.Object sender, System.EventArgs e)
        {
            // A tap that Helper.IsFastClick flags ends here, so nothing is highlighted or loaded.
            if (Helper.IsFastClick())
            {
                return;
            }
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            // Hides child 1 of each other header and greys its text; the cancel header itself is
            // not in this list because it is the sender styled above.
            all.Children[1].IsVisible = false;
            nullpay.Children[1].IsVisible = false;
            nullconfirm.Children[1].IsVisible = false;
            confirm.Children[1].IsVisible = false;
            nullcomment.Children[1].IsVisible = false;
            alltext.TextColor = Color.FromHex("#97979f");
            nullpaytext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            // Exactly one detail panel stays visible after this block, cancelDetal, so only the
            // cancel list shows.
            allDetal.IsVisible = false;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = false;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = true;
            servicedone.Children[1].IsVisible = false;
            servicedonetext.TextColor = Color.FromHex("#97979f");
            serviceDoneDetal.IsVisible = false;
            // "4" is the code this page pairs with the cancel list, as in
            // lwCancelBills_ItemAppearing and durationPicker_lwCancelBills. curPage keeps it for
            // the order-action buttons, while b_status may later be overwritten by scrolling
            // handlers.
            curPage = b_status = "4";

            // b_type, b_duration and b_ppltype are shared by every tab, so the duration last set
            // by any picker also applies to this load.
            Dictionary<string, string> par = new Dictionary<string, string>();
            par.Add("status", this.b_status);
            par.Add("type", this.b_type);
            par.Add("duration", b_duration);
            par.Add("ppltype", this.b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(par);
        }

        //窗体按钮关闭
        private void BtnClose(object sender, EventArgs e)
        {
            // Ignores the click when IsFastClick flags it, so one press does not send two close
            // requests to the window service.
            if (Helper.IsFastClick())
            {
                return;
            }
            // Closing is delegated to the IWPF implementation found through DependencyService,
            // passing this page and fixed flags.
            DependencyService.Get<IWPF>().Close("我的设置", this, true, false);
        }

        //窗体按钮最小化
        private void BtnMin(object sender, EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }
            // Minimising goes through the same IWPF service with the same title and flags as
            // BtnClose.
            DependencyService.Get<IWPF>().Mini("我的设置", this, true, false);
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            // The same fast-click guard as the other buttons, so the popup is not pushed twice.
            if (Helper.IsFastClick())
            {
                return;
            }
            // Unlike the order buttons below, nothing here subscribes to the popup's Result event,
            // so this method only shows the prompt.
            Navigation.PushModalAsync(new AlertPopPage("OFF_CONFIRM", "", "您确定要关闭小鲸歌吗？"));
        }

        private void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            String strReason = ((Entry)((AbsoluteLayout)((StackLayout)((Label)sender).Parent.Parent).Children[0]).Children[0]).Text;
        }

        /// <summary>
        /// Clears the flag that lwBills_ItemAppearing checks, so reaching the end of that list no
        /// longer requests another page.
        /// </summary>
        public void EndLoadingLwBillsAsync()
        {
            MoreList_LwBills = false;
        }

        /// <summary>
        /// Loads more of the status "0" list, the one paired with PageIndex_BOOS_unpay and
        /// MyBossBills_unpay in lwBills_CustomPicker_SelectedIndexChanged.
        /// </summary>
        private void lwBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // The as-cast yields null if ItemsSource is not an IList. items.Count is only read
            // once MoreList_LwBills is true, because && stops at the first false test.
            var items = lwBills.ItemsSource as IList;
            // Fires only for the last row: with 20 items, index 19 triggers and index 18 does not.
            // The index > 0 test means a list holding one item (index 0) never asks for more.
            if (MoreList_LwBills && e.ItemIndex == items.Count - 1 && e.ItemIndex > 0)
            {
                // b_status is set again because another tab or list may have changed it; curPage
                // is left as the tab handler set it.
                b_status = "0";
                Dictionary<string, string> par = new Dictionary<string, string>();
                par.Add("status", this.b_status);
                par.Add("type", this.b_type);
                par.Add("duration", b_duration);
                par.Add("ppltype", this.b_ppltype);
                viewModel.LoadBossBillsTypeCommand.Execute(par);
            }
        }

        /// <summary>
        /// Stops further paging of lwAllBills until something sets MoreList_LwAllBills back to
        /// true.
        /// </summary>
        public void EndLoadingLwAllBillsAsync()
        {
            MoreList_LwAllBills = false;
        }

        /// <summary>
        /// Pages the "-1" list, the one durationPicker_SelectedIndexChanged resets through
        /// PageIndex_BOOS and MyBossBills.
        /// </summary>
        private void lwAllBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = lwAllBills.ItemsSource as IList;
            // The same last-row rule as lwBills_ItemAppearing, guarded by this list's own flag.
            if (MoreList_LwAllBills && e.ItemIndex == items.Count - 1 && e.ItemIndex > 0)
            {
                b_status = "-1";
                Dictionary<string, string> par = new Dictionary<string, string>();
                par.Add("status", this.b_status);
                par.Add("type", this.b_type);
                par.Add("duration", b_duration);
                par.Add("ppltype", this.b_ppltype);
                viewModel.LoadBossBillsTypeCommand.Execute(par);
            }
        }

        /// <summary>
        /// Stops further paging of lwCancelBills.
        /// </summary>
        public void EndLoadingLwCancelBillsAsync()
        {
            MoreList_LwCancelBills = false;
        }

        /// <summary>
        /// Pages the cancel list with status "4", the same code Cancel_Tapped uses.
        /// </summary>
        private void lwCancelBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = lwCancelBills.ItemsSource as IList;
            if (MoreList_LwCancelBills && e.ItemIndex == items.Count - 1 && e.ItemIndex > 0)
            {
                b_status = "4";
                Dictionary<string, string> par = new Dictionary<string, string>();
                par.Add("status", this.b_status);
                par.Add("type", this.b_type);
                par.Add("duration", b_duration);
                par.Add("ppltype", this.b_ppltype);
                viewModel.LoadBossBillsTypeCommand.Execute(par);
            }
        }

        /// <summary>
        /// Stops further paging of lwCommentBills.
        /// </summary>
        public void EndLoadingLwCommentBillsAsync()
        {
            MoreList_LwCommentBills = false;
        }

        /// <summary>
        /// Pages the status "3" list, which lwCommentBills_CustomPicker pairs with
        /// PageIndex_BOOS_done and MyBossBills_done.
        /// </summary>
        private void lwCommentBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = lwCommentBills.ItemsSource as IList;
            if (MoreList_LwCommentBills && e.ItemIndex == items.Count - 1 && e.ItemIndex > 0)
            {
                b_status = "3";
                Dictionary<string, string> par = new Dictionary<string, string>();
                par.Add("status", this.b_status);
                par.Add("type", this.b_type);
                par.Add("duration", b_duration);
                par.Add("ppltype", this.b_ppltype);
                viewModel.LoadBossBillsTypeCommand.Execute(par);
            }
        }

        /// <summary>
        /// Stops further paging of lwUnconfirmBills.
        /// </summary>
        public void EndLoadingLwUnconfirmBillsAsync()
        {
            MoreList_LwUnconfirmBills = false;
        }

        /// <summary>
        /// Pages the status "1" list, paired with PageIndex_BOOS_unconfirm and
        /// MyBossBills_unconfirm by its picker handler.
        /// </summary>
        private void lwUnconfirmBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = lwUnconfirmBills.ItemsSource as IList;
            if (MoreList_LwUnconfirmBills && e.ItemIndex == items.Count - 1 && e.ItemIndex > 0)
            {
                b_status = "1";
                Dictionary<string, string> par = new Dictionary<string, string>();
                par.Add("status", this.b_status);
                par.Add("type", this.b_type);
                par.Add("duration", b_duration);
                par.Add("ppltype", this.b_ppltype);
                viewModel.LoadBossBillsTypeCommand.Execute(par);
            }
        }


        /// <summary>
        /// Stops further paging of lwConfirmBills.
        /// </summary>
        public void EndLoadingLwConfirmBillsAsync()
        {
            MoreList_LwConfirmBills = false;
        }

        /// <summary>
        /// Pages the status "2" list, paired with PageIndex_BOOS_confirm and MyBossBills_confirm by
        /// its picker handler.
        /// </summary>
        private void lwConfirmBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = lwConfirmBills.ItemsSource as IList;
            if (MoreList_LwConfirmBills && e.ItemIndex == items.Count - 1 && e.ItemIndex > 0)
            {
                b_status = "2";
                Dictionary<string, string> par = new Dictionary<string, string>();
                par.Add("status", this.b_status);
                par.Add("type", this.b_type);
                par.Add("duration", b_duration);
                par.Add("ppltype", this.b_ppltype);
                viewModel.LoadBossBillsTypeCommand.Execute(par);
            }
        }

        //头像点击跳转事件
        private void Avatar_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }
            // The tap parameter holds the user id; Convert.ToInt32 throws if it is not numeric
            // text or a number.
            int u_id = Convert.ToInt32(((TappedEventArgs)e).Parameter);
            // Opens AboutMePage for that user in a separate window through the IWPF service, using
            // fixed size and window arguments.
            DependencyService.Get<IWPF>().OpenWindows(new AboutMePage(u_id), 652, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);
        }

        //取消按钮
        private void BtnGodCancel_Clicked(object sender, EventArgs e)
        {
            // Uses a 1000 argument to IsFastClick, as the other order buttons do, where the tab
            // and window buttons use the default.
            if (Helper.IsFastClick(1000))
            {
                return;
            }
            // Nothing changes until the popup raises Result; a false answer leaves the order
            // untouched.
            var popPage = new AlertPopPage("MSG_CONFIRM", "", "您确定取消该订单吗?");
            //注册弹框结果委托
            popPage.Result += (sender1, answer) =>
            {
                if (answer)
                {
                    // e is captured by the lambda, so the order id is read from the tap parameter
                    // only when the user answers. It throws if e is not a TappedEventArgs or its
                    // parameter is null.
                    string o_id = ((TappedEventArgs)e).Parameter.ToString();
                    Dictionary<string, string> par = new Dictionary<string, string>();
                    // Sends curPage, the tab selected by a tab tap, rather than b_status, which
                    // paging handlers may have changed to another list's code.
                    par.Add("status", this.curPage);
                    par.Add("order_id", o_id);
                    par.Add("type", this.b_type);
                    // The operation word is the only field that differs from the accept and
                    // complete handlers; status, order_id and type are built the same way.
                    par.Add("operation", "PayCancle");
                    viewModel.UpdateBillStatePcCommand.Execute(par);
                }
            };
            // PushModalAsync is not awaited, so the method returns while the popup is still open;
            // the work runs later in the Result handler.
            Navigation.PushModalAsync(popPage);
        }

        //接受按钮
        private void BtnConfirm_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(1000))
            {
                return;
            }
            var popPage = new AlertPopPage("MSG_CONFIRM", "", "您确定接受该订单吗?");
            //注册弹框结果委托
            popPage.Result += (sender1, answer) =>
            {
                if (answer)
                {
                    // Read inside the lambda for the same reason as in the cancel handler: the id
                    // is taken from the captured tap arguments at answer time.
                    string o_id = ((TappedEventArgs)e).Parameter.ToString();
                    Dictionary<string, string> par = new Dictionary<string, string>();
                    par.Add("status", this.curPage);
                    par.Add("order_id", o_id);
                    par.Add("type", this.b_type);
                    par.Add("operation", "PayConfirm");
                    viewModel.UpdateBillStatePcCommand.Execute(par);
                }
            };
            Navigation.PushModalAsync(popPage);
        }

        //完成按钮
        private void BtnComplete_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(1000))
            {
                return;
            }
            var popPage = new AlertPopPage("MSG_CONFIRM", "", "您确定服务完成吗?");
            //注册弹框结果委托
            popPage.Result += (sender1, answer) =>
            {
                if (answer)
                {
                    string o_id = ((TappedEventArgs)e).Parameter.ToString();
                    Dictionary<string, string> par = new Dictionary<string, string>();
                    par.Add("status", this.curPage);
                    par.Add("order_id", o_id);
                    par.Add("type", this.b_type);
                    par.Add("operation", "PayServiceDone");
                    viewModel.UpdateBillStatePcCommand.Execute(par);
                }
            };
            Navigation.PushModalAsync(popPage);
        }

        //删除按钮
        private void BtnGodDelete_Clicked(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Selects the service-done tab, with the same sender layout as Cancel_Tapped, so the same
        /// casts and the same fast-click guard apply, here with a 1000 argument.
        /// </summary>
        void ServiceDone_Tapped(System.Object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(1000))
            {
                return;
            }
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            all.Children[1].IsVisible = false;
            nullpay.Children[1].IsVisible = false;
            nullconfirm.Children[1].IsVisible = false;
            confirm.Children[1].IsVisible = false;
            nullcomment.Children[1].IsVisible = false;
            alltext.TextColor = Color.FromHex("#97979f");
            nullpaytext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            allDetal.IsVisible = false;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = false;
            nullcommentDetal.IsVisible = false;
            // The cancel header and panel are reset here because this tab replaces cancel in the
            // list of headers to grey out, while servicedone is the sender styled above.
            cancelDetal.IsVisible = false;
            cancel.Children[1].IsVisible = false;
            canceltext.TextColor = Color.FromHex("#97979f");
            // serviceDoneDetal is left as the one visible detail panel.
            serviceDoneDetal.IsVisible = true;
            // "9" is the code shared with lwServiceDoneBills_ItemAppearing and its picker; curPage
            // keeps it for later order actions.
            curPage = b_status = "9";

            Dictionary<string, string> par = new Dictionary<string, string>();
            par.Add("status", this.b_status);
            par.Add("type", this.b_type);
            par.Add("duration", b_duration);
            par.Add("ppltype", this.b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(par);
        }

        /// <summary>
        /// Stops further paging of lwServiceDoneBills.
        /// </summary>
        public void EndLoadingLwServiceDoneBillsAsync()
        {
            MoreList_LwServiceDoneBills = false;
        }

        /// <summary>
        /// Pages the status "9" list with the shared type, duration and ppltype fields.
        /// </summary>
        private void lwServiceDoneBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = lwServiceDoneBills.ItemsSource as IList;
            if (MoreList_LwServiceDoneBills && e.ItemIndex == items.Count - 1 && e.ItemIndex > 0)
            {
                b_status = "9";
                Dictionary<string, string> par = new Dictionary<string, string>();
                par.Add("status", this.b_status);
                par.Add("type", this.b_type);
                par.Add("duration", b_duration);
                par.Add("ppltype", this.b_ppltype);
                viewModel.LoadBossBillsTypeCommand.Execute(par);
            }
        }

        /// <summary>
        /// Reloads the cancel list for a newly chosen duration range.
        /// </summary>
        private void durationPicker_lwCancelBills_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The page index is reset and the collection cleared before the command runs, so the
            // new range starts from the first page instead of being appended to rows from the old
            // range.
            viewModel.PageIndex_BOOS_cancel = 0;
            viewModel.MyBossBills_cancel.Clear();

            // The string is the picker's field name; SetDuration matches it exactly, so a
            // misspelling silently falls back to "week".
            this.b_duration = SetDuration("durationPicker_lwCancelBills");
            b_status = "4";
            Dictionary<string, string> par = new Dictionary<string, string>();
            par.Add("status", this.b_status);
            par.Add("type", this.b_type);
            par.Add("duration", b_duration);
            par.Add("ppltype", this.b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(par);
        }

        /// <summary>
        /// Same reset-and-reload steps for the status "3" list, using PageIndex_BOOS_done and
        /// MyBossBills_done.
        /// </summary>
        private void lwCommentBills_CustomPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewModel.PageIndex_BOOS_done = 0;
            viewModel.MyBossBills_done.Clear();

            this.b_duration = SetDuration("lwCommentBills_CustomPicker");
            b_status = "3";
            Dictionary<string, string> par = new Dictionary<string, string>();
            par.Add("status", this.b_status);
            par.Add("type", this.b_type);
            par.Add("duration", b_duration);
            par.Add("ppltype", this.b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(par);
        }
        /// <summary>
        /// Same reset-and-reload steps for the status "9" list.
        /// </summary>
        private void lwServiceDoneBills_CustomPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewModel.PageIndex_BOOS_servicedone = 0;
            viewModel.MyBossBills_servicedone.Clear();

            this.b_duration = SetDuration("lwServiceDoneBills_CustomPicker");
            b_status = "9";
            Dictionary<string, string> par = new Dictionary<string, string>();
            par.Add("status", this.b_status);
            par.Add("type", this.b_type);
            par.Add("duration", b_duration);
            par.Add("ppltype", this.b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(par);
        }

        /// <summary>
        /// Same reset-and-reload steps for the status "2" list.
        /// </summary>
        private void lwConfirmBills_CustomPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewModel.PageIndex_BOOS_confirm = 0;
            viewModel.MyBossBills_confirm.Clear();

            this.b_duration = SetDuration("lwConfirmBills_CustomPicker");
            b_status = "2";
            Dictionary<string, string> par = new Dictionary<string, string>();
            par.Add("status", this.b_status);
            par.Add("type", this.b_type);
            par.Add("duration", b_duration);
            par.Add("ppltype", this.b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(par);
        }

        /// <summary>
        /// Same reset-and-reload steps for the status "1" list.
        /// </summary>
        private void lwUnconfirmBills_CustomPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewModel.PageIndex_BOOS_unconfirm = 0;
            viewModel.MyBossBills_unconfirm.Clear();

            this.b_duration = SetDuration("lwUnconfirmBills_CustomPicker");
            b_status = "1";
            Dictionary<string, string> par = new Dictionary<string, string>();
            par.Add("status", this.b_status);
            par.Add("type", this.b_type);
            par.Add("duration", b_duration);
            par.Add("ppltype", this.b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(par);
        }

        /// <summary>
        /// Same reset-and-reload steps for the status "0" list, whose view-model names end in
        /// unpay.
        /// </summary>
        private void lwBills_CustomPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewModel.PageIndex_BOOS_unpay = 0;
            viewModel.MyBossBills_unpay.Clear();

            this.b_duration = SetDuration("lwBills_CustomPicker");
            b_status = "0";
            Dictionary<string, string> par = new Dictionary<string, string>();
            par.Add("status", this.b_status);
            par.Add("type", this.b_type);
            par.Add("duration", b_duration);
            par.Add("ppltype", this.b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(par);
        }

        /// <summary>
        /// Same reset-and-reload steps for the "-1" list, which uses the view-model fields without
        /// a suffix.
        /// </summary>
        private void durationPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewModel.PageIndex_BOOS = 0;
            viewModel.MyBossBills.Clear();

            // The new b_duration is not tied to this list: later loads from any tab or scroll
            // handler also send it.
            this.b_duration = SetDuration("durationPicker");
            b_status = "-1";
            Dictionary<string, string> par = new Dictionary<string, string>();
            par.Add("status", this.b_status);
            par.Add("type", this.b_type);
            par.Add("duration", b_duration);
            par.Add("ppltype", this.b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(par);
        }
        /// <summary>
        /// Turns the selected index of the picker named by AttrName into a duration word: 0 gives
        /// "week", 1 gives "month" and 2 gives "3month". For example, SelectedIndex 2 on
        /// durationPicker returns "3month".
        /// </summary>
        public string SetDuration(string AttrName)
        {
            // The starting value is the result whenever no branch matches. That covers an unknown
            // AttrName, an index of -1 when nothing is selected, and any index above 2.
            String durationStr = "week";
            // Each branch compares the whole field name with Equals, which is case-sensitive, and
            // reads only that one picker.
            if (AttrName.Equals("durationPicker"))
            {
                if (this.durationPicker.SelectedIndex == 0)
                {
                    durationStr = "week";
                }
                else if (this.durationPicker.SelectedIndex == 1)
                {
                    durationStr = "month";
                }
                else if (this.durationPicker.SelectedIndex == 2)
                {
                    durationStr = "3month";
                }
            }
            else if (AttrName.Equals("lwCommentBills_CustomPicker"))
            {
                if (this.lwCommentBills_CustomPicker.SelectedIndex == 0)
                {
                    durationStr = "week";
                }
                else if (this.lwCommentBills_CustomPicker.SelectedIndex == 1)
                {
                    durationStr = "month";
                }
                else if (this.lwCommentBills_CustomPicker.SelectedIndex == 2)
                {
                    durationStr = "3month";
                }
            }
            else if (AttrName.Equals("lwServiceDoneBills_CustomPicker"))
            {
                if (this.lwServiceDoneBills_CustomPicker.SelectedIndex == 0)
                {
                    durationStr = "week";
                }
                else if (this.lwServiceDoneBills_CustomPicker.SelectedIndex == 1)
                {
                    durationStr = "month";
                }
                else if (this.lwServiceDoneBills_CustomPicker.SelectedIndex == 2)
                {
                    durationStr = "3month";
                }
            }
            else if (AttrName.Equals("lwConfirmBills_CustomPicker"))
            {
                if (this.lwConfirmBills_CustomPicker.SelectedIndex == 0)
                {
                    durationStr = "week";
                }
                else if (this.lwConfirmBills_CustomPicker.SelectedIndex == 1)
                {
                    durationStr = "month";
                }
                else if (this.lwConfirmBills_CustomPicker.SelectedIndex == 2)
                {
                    durationStr = "3month";
                }
            }
            else if (AttrName.Equals("lwUnconfirmBills_CustomPicker"))
            {
                if (this.lwUnconfirmBills_CustomPicker.SelectedIndex == 0)
                {
                    durationStr = "week";
                }
                else if (this.lwUnconfirmBills_CustomPicker.SelectedIndex == 1)
                {
                    durationStr = "month";
                }
                else if (this.lwUnconfirmBills_CustomPicker.SelectedIndex == 2)
                {
                    durationStr = "3month";
                }
            }
            else if (AttrName.Equals("durationPicker_lwCancelBills"))
            {
                if (this.durationPicker_lwCancelBills.SelectedIndex == 0)
                {
                    durationStr = "week";
                }
                else if (this.durationPicker_lwCancelBills.SelectedIndex == 1)
                {
                    durationStr = "month";
                }
                else if (this.durationPicker_lwCancelBills.SelectedIndex == 2)
                {
                    durationStr = "3month";
                }
            }
            else if (AttrName.Equals("lwBills_CustomPicker"))
            {
                if (this.lwBills_CustomPicker.SelectedIndex == 0)
                {
                    durationStr = "week";
                }
                else if (this.lwBills_CustomPicker.SelectedIndex == 1)
                {
                    durationStr = "month";
                }
                else if (this.lwBills_CustomPicker.SelectedIndex == 2)
                {
                    durationStr = "3month";
                }
            }
            // Always returns one of the three words; it never returns null or an empty string.
            return durationStr;
        }
    }
}
