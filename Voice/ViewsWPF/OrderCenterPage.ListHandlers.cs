/*
 * Handles the order-center page's events: window close and minimize, scroll-to-end paging of six
 * bill lists, period pickers that reload a list, confirm-then-act buttons that cancel, complete or
 * delete an order, and QR payment polling. Each list load builds a dictionary of status, type,
 * duration and ppltype and runs the view model's LoadBossBillsTypeCommand. The status code chooses
 * the list, and SetDuration turns the matching picker's index into a period word. The page fields
 * b_status and b_duration are overwritten by whichever handler ran last, while b_type and
 * b_ppltype are only read here. Order actions go through an AlertPopPage whose Result callback
 * runs UpdateBillStatePcCommand, and payment starts a polling timer that a generation counter uses
 * to stop older timers on their next tick.
 */
using System;
using System.Collections.Generic;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    ///<summary>
    ///订单中心
    ///</summary>
    public partial class OrderCenterPage : ContentPage
    {
        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            // Opens the confirmation popup modally with the OFF_CONFIRM key; no Result handler is
            // attached here, so this method acts on neither answer.
            Navigation.PushModalAsync(new AlertPopPage("OFF_CONFIRM", "", "您确定要关闭小鲸歌吗？"));
        }

        private void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            // Walks the visual tree from the tapped label: its grandparent StackLayout, that
            // layout's first child AbsoluteLayout, then that layout's first child Entry. If that
            // nesting changes, one of the as casts yields null and the next member access throws.
            var reasonEntry = (((sender as Label).Parent.Parent as StackLayout).Children[0] as AbsoluteLayout).Children[0] as Xamarin.Forms.Entry;
            var strReason = reasonEntry.Text;
        }

        private void BtnClose(object sender, EventArgs e)
        {
            // Resolves the IWPF implementation registered with DependencyService and asks it to
            // close this page, passing the same title string and flag that BtnMin passes to Mini.
            DependencyService.Get<IWPF>().Close("我的设置", this, true);
        }

        private void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini("我的设置", this, true);
        }

        public void EndLoadingLwBillsAsync()
        {
            // Clears the paging flag for lwBills, so lwBills_ItemAppearing stops requesting more
            // rows until the flag is set true again.
            MoreList_LwBills = false;
        }
        /// <summary>
        /// Maps the selected index of the picker named by AttrName to a period word: 0 gives week,
        /// 1 gives month, 2 gives 3month. The default week is also returned for an unmatched name
        /// or for an index outside 0..2, such as -1 when nothing is selected, so callers always get
        /// one of the three words. AttrName must not be null, because Equals is called on it.
        /// </summary>
        public string SetDuration(string AttrName)
        {
            //获取weekpicker中的下拉值进行转码发送
            var duration = "week";
            // Names are compared with string Equals, which is ordinal and case-sensitive, so each
            // name must match the picker field name character for character.
            if (AttrName.Equals("durationPicker_nullpayDetal"))
            {
                //获取周月季度的订单
                if (this.durationPicker_nullpayDetal.SelectedIndex == 0)
                {
                    duration = "week";

                }
                else if (this.durationPicker_nullpayDetal.SelectedIndex == 1)
                {
                    duration = "month";

                }
                else if (this.durationPicker_nullpayDetal.SelectedIndex == 2)
                {

                    duration = "3month";
                }
            }
            else if (AttrName.Equals("durationPicker_allDetal"))
            {
                //获取周月季度的订单
                if (this.durationPicker_allDetal.SelectedIndex == 0)
                {
                    duration = "week";

                }
                else if (this.durationPicker_allDetal.SelectedIndex == 1)
                {
                    duration = "month";

                }
                else if (this.durationPicker_allDetal.SelectedIndex == 2)
                {

                    duration = "3month";
                }
            }
            else if (AttrName.Equals("durationPicker_nullconfirmDetal"))
            {
                //获取周月季度的订单
                if (this.durationPicker_nullconfirmDetal.SelectedIndex == 0)
                {
                    duration = "week";

                }
                else if (this.durationPicker_nullconfirmDetal.SelectedIndex == 1)
                {
                    duration = "month";

                }
                else if (this.durationPicker_nullconfirmDetal.SelectedIndex == 2)
                {

                    duration = "3month";
                }
            }
            else if (AttrName.Equals("durationPicker_confirmDetal"))
            {
                //获取周月季度的订单
                if (this.durationPicker_confirmDetal.SelectedIndex == 0)
                {
                    duration = "week";
                }
                else if (this.durationPicker_confirmDetal.SelectedIndex == 1)
                {
                    duration = "month";

                }
                else if (this.durationPicker_confirmDetal.SelectedIndex == 2)
                {

                    duration = "3month";
                }
            }
            else if (AttrName.Equals("durationPicker_nullcommentDetal"))
            {
                //获取周月季度的订单
                if (this.durationPicker_nullcommentDetal.SelectedIndex == 0)
                {
                    duration = "week";

                }
                else if (this.durationPicker_nullcommentDetal.SelectedIndex == 1)
                {
                    duration = "month";

                }
                else if (this.durationPicker_nullcommentDetal.SelectedIndex == 2)
                {

                    duration = "3month";
                }
            }
            else if (AttrName.Equals("durationPicker_cancelDetal"))
            {
                //获取周月季度的订单
                if (this.durationPicker_cancelDetal.SelectedIndex == 0)
                {
                    duration = "week";

                }
                else if (this.durationPicker_cancelDetal.SelectedIndex == 1)
                {
                    duration = "month";

                }
                else if (this.durationPicker_cancelDetal.SelectedIndex == 2)
                {

                    duration = "3month";
                }
            }
            // Example: durationPicker_confirmDetal with SelectedIndex 1 takes that block's second
            // branch and returns month.
            return duration;
        }
        /// <summary>
        /// Loads the next page of the status 0 list, with the period taken from
        /// durationPicker_nullpayDetal, when the last row scrolls into view.
        /// </summary>
        private void lwBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            //测试时发现西门子手机的listview接近底部时都异常加载,添加条件
            var list = this.lwBills.ItemsSource as System.Collections.IList;
            // Fires only while paging is enabled and the appearing row is the last one, and
            // ItemIndex > 0 keeps a one-row list from loading. Example: with 20 rows, row 19
            // triggers a load and row 18 does not.
            if (MoreList_LwBills && e.ItemIndex == list.Count - 1 && e.ItemIndex > 0)
            {
                // b_duration and b_status are page fields, so this also overwrites whatever
                // another list's handler left in them.
                b_duration = SetDuration("durationPicker_nullpayDetal");
                b_status = "0";
                Dictionary<string, string> dict = new Dictionary<string, string>()
                {
                { "status", b_status },
                {"type",b_type } ,
                {"duration",b_duration } ,
                {"ppltype",b_ppltype }
                };
                //当滚动到最后一个Item时触发
                viewModel.LoadBossBillsTypeCommand.Execute(dict);
            }
        }
        public void EndLoadingLwAllBillsAsync()
        {
            // Clears the paging flag that lwAllBills_ItemAppearing checks before loading more
            // rows.
            MoreList_LwAllBills = false;
        }
        /// <summary>
        /// Uses the same last-row test as lwBills_ItemAppearing, here with status -1 and the period
        /// from durationPicker_allDetal.
        /// </summary>
        private void lwAllBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            //测试时发现西门子手机的listview接近底部时都异常加载,添加条件
            var list = this.lwAllBills.ItemsSource as System.Collections.IList;
            if (MoreList_LwAllBills && e.ItemIndex == list.Count - 1 && e.ItemIndex > 0)
            {
                b_duration = SetDuration("durationPicker_allDetal");
                b_status = "-1";
                Dictionary<string, string> dict = new Dictionary<string, string>()
                {
                { "status", b_status },
                {"type",b_type } ,
                {"duration",b_duration } ,
                {"ppltype",b_ppltype }
                };
                //当滚动到最后一个Item时触发
                viewModel.LoadBossBillsTypeCommand.Execute(dict);
            }
        }
        public void EndLoadingLwCancelBillsAsync()
        {
            // Clears the paging flag that lwCancelBills_ItemAppearing checks.
            MoreList_LwCancelBills = false;
        }
        /// <summary>
        /// Uses the same last-row test, here with status 4 and the period from
        /// durationPicker_cancelDetal.
        /// </summary>
        private void lwCancelBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            //测试时发现西门子手机的listview接近底部时都异常加载,添加条件
            var list = this.lwCancelBills.ItemsSource as System.Collections.IList;
            if (MoreList_LwCancelBills && e.ItemIndex == list.Count - 1 && e.ItemIndex > 0)
            {
                b_duration = SetDuration("durationPicker_cancelDetal");
                b_status = "4";
                Dictionary<string, string> dict = new Dictionary<string, string>()
                {
                { "status", b_status },
                {"type",b_type } ,
                {"duration",b_duration } ,
                {"ppltype",b_ppltype }
                };
                //当滚动到最后一个Item时触发
                viewModel.LoadBossBillsTypeCommand.Execute(dict);
            }
        }
        public void EndLoadingLwCommentBillsAsync()
        {
            // Clears the paging flag that lwCommentBills_ItemAppearing checks.
            MoreList_LwCommentBills = false;
        }
        /// <summary>
        /// Uses the same last-row test, here with status 3 and the period from
        /// durationPicker_nullcommentDetal.
        /// </summary>
        private void lwCommentBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            //测试时发现西门子手机的listview接近底部时都异常加载,添加条件
            var list = this.lwCommentBills.ItemsSource as System.Collections.IList;
            if (MoreList_LwCommentBills && e.ItemIndex == list.Count - 1 && e.ItemIndex > 0)
            {
                b_duration = SetDuration("durationPicker_nullcommentDetal");
                b_status = "3";
                Dictionary<string, string> dict = new Dictionary<string, string>()
                {
                { "status", b_status },
                {"type",b_type } ,
                {"duration",b_duration } ,
                {"ppltype",b_ppltype }
                };
                //当滚动到最后一个Item时触发
                viewModel.LoadBossBillsTypeCommand.Execute(dict);
            }
        }
        public void EndLoadingLwUnconfirmBillsAsync()
        {
            // Clears the paging flag that lwUnconfirmBills_ItemAppearing checks.
            MoreList_LwUnconfirmBills = false;
        }
        /// <summary>
        /// Uses the same last-row test, here with status 1 and the period from
        /// durationPicker_nullconfirmDetal.
        /// </summary>
        private void lwUnconfirmBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            //测试时发现西门子手机的listview接近底部时都异常加载,添加条件
            var list = this.lwUnconfirmBills.ItemsSource as System.Collections.IList;
            if (MoreList_LwUnconfirmBills && e.ItemIndex == list.Count - 1 && e.ItemIndex > 0)
            {
                b_duration = SetDuration("durationPicker_nullconfirmDetal");
                b_status = "1";
                Dictionary<string, string> dict = new Dictionary<string, string>()
                {
                { "status", b_status },
                {"type",b_type } ,
                {"duration",b_duration } ,
                {"ppltype",b_ppltype }
                };
                //当滚动到最后一个Item时触发
                viewModel.LoadBossBillsTypeCommand.Execute(dict);
            }
        }
        public void EndLoadingLwConfirmBillsAsync()
        {
            // Clears the paging flag that lwConfirmBills_ItemAppearing checks.
            MoreList_LwConfirmBills = false;
        }
        /// <summary>
        /// Uses the same last-row test, here with status 2 and the period from
        /// durationPicker_confirmDetal.
        /// </summary>
        private void lwConfirmBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            //测试时发现西门子手机的listview接近底部时都异常加载,添加条件
            var list = this.lwConfirmBills.ItemsSource as System.Collections.IList;
            if (MoreList_LwConfirmBills && e.ItemIndex == list.Count - 1 && e.ItemIndex > 0)
            {
                b_duration = SetDuration("durationPicker_confirmDetal");
                b_status = "2";
                Dictionary<string, string> dict = new Dictionary<string, string>()
                {
                { "status", b_status },
                {"type",b_type } ,
                {"duration",b_duration } ,
                {"ppltype",b_ppltype }
                };
                //当滚动到最后一个Item时触发
                viewModel.LoadBossBillsTypeCommand.Execute(dict);
            }
        }

        private void Complete_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick())
                return;
        }

        private void Avatar_Tapped(object sender, EventArgs e)
        {
            // The tap parameter is converted to an int and passed to AboutMePage, which
            // IWPF.OpenWindows shows in a separate window with the given size and options.
            var idx = Convert.ToInt32((e as TappedEventArgs).Parameter);
            DependencyService.Get<IWPF>().OpenWindows(new AboutMePage(idx), 652, 682, 0, 1, 0);

        }

        private async void BtnBossCancel_Clicked(object sender, EventArgs e)
        {
            // Returns without showing the prompt when Helper.IsFastClick reports true.
            if (Helper.IsFastClick() == true)
            {
                return;
            }
            var resnumber = new AlertPopPage("MSG_CONFIRM", "", "您确定取消该订单吗?");
            // Runs when the popup reports the user's answer. Only a true answer sends the request,
            // and because e is captured, the order id is read at that moment.
            resnumber.Result += (object sender1, bool answer) =>
            {
                if (answer)
                {
                    var strOrder_id = (e as TappedEventArgs).Parameter.ToString();
                    // curPage goes out as status, together with the order id, the fixed type boss
                    // and the operation name. The operation is the only entry that differs between
                    // the cancel, complete and delete handlers.
                    Dictionary<string, string> dict = new Dictionary<string, string>()
                        {
                        { "status", curPage },
                        {"order_id",strOrder_id } ,
                        {"type","boss" },
                        {"operation","PayCancle" }
                        };
                    viewModel.UpdateBillStatePcCommand.Execute(dict);
                }
                return;
            };
            await Navigation.PushModalAsync(resnumber);
        }

        private async void BtnComplete_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick() == true)
            {
                return;
            }
            // Follows the same confirm-then-request flow as BtnBossCancel_Clicked, with operation
            // PayComplete.
            var resnumber = new AlertPopPage("MSG_CONFIRM", "", "您确定完成该单据吗?");
            resnumber.Result += (object sender1, bool answer) =>
            {
                if (answer)
                {
                    var strOrder_id = (e as TappedEventArgs).Parameter.ToString();
                    Dictionary<string, string> dict = new Dictionary<string, string>()
                        {
                        { "status", curPage },
                        {"order_id",strOrder_id } ,
                        { "type","boss" },
                        {"operation","PayComplete" }
                        };
                    viewModel.UpdateBillStatePcCommand.Execute(dict);
                }
                return;
            };
            await Navigation.PushModalAsync(resnumber);
        }

        private void BtnBossDelete_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick() == true)
            {
                return;
            }
            // Follows the same confirm-then-request flow, with operation Delete.
            var resnumber = new AlertPopPage("MSG_CONFIRM", "", "您确定删除该订单吗?");
            resnumber.Result += (object sender1, bool answer) =>
            {
                if (answer)
                {
                    var strOrder_id = (e as TappedEventArgs).Parameter.ToString();
                    Dictionary<string, string> dict = new Dictionary<string, string>()
                        {
                        { "status", curPage },
                        {"order_id",strOrder_id } ,
                        {"type","boss" },
                        {"operation","Delete" }
                        };
                    viewModel.UpdateBillStatePcCommand.Execute(dict);
                }
                return;
            };
            Navigation.PushModalAsync(resnumber);
        }

        private void durationPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Voice.Controls.CustomPicker)sender;
        }

        /// <summary>
        /// Sets the all-bills page index to 0 and empties MyBossBills before loading, so the reload
        /// for the newly chosen period starts from page 0 with an empty collection rather than
        /// after the rows already shown.
        /// </summary>
        private void durationPicker_allDetal_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewModel.PageIndex_BOOS = 0;
            viewModel.MyBossBills.Clear();
            b_duration = SetDuration("durationPicker_allDetal");
            b_status = "-1";
            Dictionary<string, string> dict = new Dictionary<string, string>()
            {
                { "status", b_status },
                {"type",b_type } ,
                {"duration",b_duration } ,
                {"ppltype",b_ppltype }
            };
            viewModel.LoadBossBillsTypeCommand.Execute(dict);
        }

        /// <summary>
        /// Resets PageIndex_BOOS_unpay and MyBossBills_unpay, then reloads with status 0 and the
        /// new period.
        /// </summary>
        private void durationPicker_nullpayDetal_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewModel.PageIndex_BOOS_unpay = 0;
            viewModel.MyBossBills_unpay.Clear();
            b_duration = SetDuration("durationPicker_nullpayDetal");
            b_status = "0";
            Dictionary<string, string> dict = new Dictionary<string, string>()
                {
                { "status", b_status },
                {"type",b_type } ,
                {"duration",b_duration } ,
                {"ppltype",b_ppltype }
                };
            viewModel.LoadBossBillsTypeCommand.Execute(dict);
        }
        /// <summary>
        /// Resets PageIndex_BOOS_unconfirm and MyBossBills_unconfirm, then reloads with status 1.
        /// </summary>
        private void durationPicker_nullconfirmDetal_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewModel.PageIndex_BOOS_unconfirm = 0;
            viewModel.MyBossBills_unconfirm.Clear();
            b_duration = SetDuration("durationPicker_nullconfirmDetal");
            b_status = "1";
            Dictionary<string, string> dict = new Dictionary<string, string>()
                {
                { "status", b_status },
                {"type",b_type } ,
                {"duration",b_duration } ,
                {"ppltype",b_ppltype }
                };
            viewModel.LoadBossBillsTypeCommand.Execute(dict);
        }

        /// <summary>
        /// Resets PageIndex_BOOS_confirm and MyBossBills_confirm, then reloads with status 2.
        /// </summary>
        private void durationPicker_confirmDetal_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewModel.PageIndex_BOOS_confirm = 0;
            viewModel.MyBossBills_confirm.Clear();
            b_duration = SetDuration("durationPicker_confirmDetal");
            b_status = "2";
            Dictionary<string, string> dict = new Dictionary<string, string>()
                {
                { "status", b_status },
                {"type",b_type } ,
                {"duration",b_duration } ,
                {"ppltype",b_ppltype }
                };
            viewModel.LoadBossBillsTypeCommand.Execute(dict);
        }

        /// <summary>
        /// Resets PageIndex_BOOS_done and MyBossBills_done, then reloads with status 3 and the
        /// period from durationPicker_nullcommentDetal.
        /// </summary>
        private void durationPicker_nullcommentDetal_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewModel.PageIndex_BOOS_done = 0;
            viewModel.MyBossBills_done.Clear();
            b_duration = SetDuration("durationPicker_nullcommentDetal");
            b_status = "3";
            Dictionary<string, string> dict = new Dictionary<string, string>()
                {
                { "status", b_status },
                {"type",b_type } ,
                {"duration",b_duration } ,
                {"ppltype",b_ppltype }
                };
            viewModel.LoadBossBillsTypeCommand.Execute(dict);
        }

        /// <summary>
        /// Resets PageIndex_BOOS_cancel and MyBossBills_cancel, then reloads with status 4.
        /// </summary>
        private void durationPicker_cancelDetal_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewModel.PageIndex_BOOS_cancel = 0;
            viewModel.MyBossBills_cancel.Clear();
            b_duration = SetDuration("durationPicker_cancelDetal");
            b_status = "4";
            Dictionary<string, string> dict = new Dictionary<string, string>()
                {
                { "status", b_status },
                { "type",b_type } ,
                { "duration",b_duration } ,
                { "ppltype",b_ppltype }
                };
            viewModel.LoadBossBillsTypeCommand.Execute(dict);
        }

        private void BtnBossPay_Clicked(object sender, EventArgs e)
        {
            // The tap parameter must be the row's PayBillsItem. The frame is shown and its image
            // source is set to the item's qrcode_url before polling starts.
            var currBill = (PayBillsItem)(e as TappedEventArgs).Parameter;
            this.PayCodeFrame.IsVisible = true;
            this.PayCode.Source = currBill.qrcode_url;

            // credit_type is converted to int; 6 selects the first label text, and any other value
            // selects the second.
            if (Convert.ToInt32(currBill.credit_type) == 6)
            {
                this.paymenttext2.Text = "支付宝";
            }
            else
            {
                this.paymenttext2.Text = "微信";
            }
            // Starts polling for batch_order_id. Any timer from an earlier pay tap stops on its
            // next tick.
            PayTimer(currBill.batch_order_id);
        }

        /// <summary>
        /// Hiding the frame makes a running PayTimer stop on its next tick.
        /// </summary>
        private void PayCodeFrame_Tapped(object sender, EventArgs e)
        {
            PayCodeFrame.IsVisible = false;
        }

        /// <summary>
        /// Counts PayTimer starts. Each timer keeps the value it began with and stops once this
        /// counter moves past it.
        /// </summary>
        private int payTimerGeneration;

        /// <summary>
        /// Polls the payment status every 6 seconds for one order. An empty order id stops the
        /// timer on its first tick. Otherwise it keeps running until Pay_Success is true, the QR
        /// frame is hidden, or a later pay tap starts a newer timer.
        /// </summary>
        void PayTimer(string Order_Id)
        {
            // Example: two pay taps produce generations 1 and 2. On its next tick the first timer
            // sees 1 != 2 and returns false, which leaves only the second running.
            var generation = ++payTimerGeneration;
            Device.StartTimer(TimeSpan.FromSeconds(6), () =>
            {
                // Checked before any request is sent, so a timer that is stale, whose frame is
                // closed, or whose id is empty stops without polling.
                if (Order_Id.Length <= 0 || generation != payTimerGeneration || !PayCodeFrame.IsVisible)
                {
                    return false; // True = Repeat again, False = Stop the timer
                }
                viewModel.GetPayStatusCommand.Execute(Order_Id);
                Console.WriteLine("PayTimer=" + Order_Id);
                // Pay_Success is read right after the status command runs. When it is true, the
                // frame is hidden and RefreshBossBillsCommand reloads the bills, and the false
                // return below ends the timer.
                if (viewModel.Pay_Success)
                {
                    PayCodeFrame.IsVisible = false;
                    viewModel.RefreshBossBillsCommand.Execute(null);
                }
                return !viewModel.Pay_Success; // True = Repeat again, False = Stop the timer
            });
        }
    }
}
