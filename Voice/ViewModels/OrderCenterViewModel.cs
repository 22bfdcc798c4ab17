/*
 * Loads, refreshes and updates order bills for two sides, "boss" and "god", and keeps each list in
 * an ObservableCollection. Paged loads call BillService with a per-list page index and a fixed
 * page size, append the returned items and advance that index; refreshes reset the index and
 * replace the list. State changes go to the server first; then the matching local item is edited
 * or removed and, when the server echoes the requested operation, a reminder is sent through
 * OrderRemindMessage. Loads, comment saving and state updates share the IsBusy flag, so a call
 * made while another is running returns at once.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Voice.ViewModels
{
    /// <summary>
    /// View model for the order center and order center accept pages; it reaches those pages only
    /// through the two object fields, which are cast during filtered loads.
    /// </summary>
    public class OrderCenterViewModel : BaseViewModel
    {
        /// <summary>
        /// Passed unchanged as hours, minutes and seconds to every CountDownViewModel created here,
        /// together with a time field of the bill.
        /// </summary>
        int hours = 0;
        int minutes = 15;
        int seconds = 0;
        /// <summary>
        /// Items requested per page; a filtered page that returns fewer than this many items is
        /// taken as the last one.
        /// </summary>
        int PageSize = 8;
        /// <summary>
        /// Used for all bill list loads and state updates; BillDataStore, a separate instance, is
        /// used only for the pay status query.
        /// </summary>
        public BillService DataStore;
        /// <summary>
        /// Each PageIndex field is the zero-based page the next load of its list will request; it
        /// goes up by one after each non-null response, even an empty one, and only the refresh
        /// commands reset PageIndex_BOOS and PageIndex_GOD to zero.
        /// </summary>
        public int PageIndex_BOOS = 0;
        public int PageIndex_GOD = 0;
        public int PageIndex_BOOS_unpay = 0;
        public int PageIndex_BOOS_unconfirm = 0;
        public int PageIndex_BOOS_confirm = 0;
        public int PageIndex_BOOS_done = 0;
        public int PageIndex_BOOS_comment = 0;
        public int PageIndex_BOOS_cancel = 0;
        public int PageIndex_BOOS_servicedone = 0;
        /// <summary>
        /// Set back to false through SetProperty when either refresh command finishes, whether or
        /// not its request succeeded.
        /// </summary>
        public bool isFreshing = false;
        public bool IsFreshing { get { return isFreshing; } set { SetProperty(ref isFreshing, value); } }
        public BillService BillDataStore;
        /// <summary>
        /// Holds the last pay status read by GetPayStatusCommand; an exception during the query
        /// leaves the previous value in place.
        /// </summary>
        public bool Pay_Success = false;
        /// <summary>
        /// Score sent with the comment by SaveCommentCommand; like comment and order_id below, it
        /// must be set before that command runs.
        /// </summary>
        public int score = 100;
        /// <summary>
        /// Set to true once a non-null boss or god page has arrived; nothing in this class sets
        /// them back to false.
        /// </summary>
        public bool hasBossRecord = false;
        public bool hasGodRecord = false;
        /// <summary>
        /// MyBossBills receives both the plain boss loads and status -1 filtered loads; the
        /// suffixed collections hold the pages loaded for one status each, and MyGodBills holds the
        /// god list.
        /// </summary>
        public ObservableCollection<PayBillsItem> MyBossBills { get; set; }
        public ObservableCollection<PayBillsItem> MyGodBills { get; set; }
        public ObservableCollection<PayBillsItem> MyBossBills_unpay { get; set; }
        public ObservableCollection<PayBillsItem> MyBossBills_unconfirm { get; set; }
        public ObservableCollection<PayBillsItem> MyBossBills_confirm { get; set; }
        public ObservableCollection<PayBillsItem> MyBossBills_done { get; set; }
        public ObservableCollection<PayBillsItem> MyBossBills_comment { get; set; }
        public ObservableCollection<PayBillsItem> MyBossBills_cancel { get; set; }
        public ObservableCollection<PayBillsItem> MyBossBills_servicedone { get; set; }

        /// <summary>
        /// Each command wraps an async method in a lambda; Command discards the returned Task, so
        /// the bool and BillStatsData results of those methods never reach whoever executes the
        /// command, and each method catches its own exceptions.
        /// </summary>
        public Command LoadBossBillsCommand { get; set; }
        public Command LoadBossBillsTypeCommand { get; set; }
        public Command RefreshBossBillsCommand { get; set; }
        public Command RefreshGodBillsCommand { get; set; }
        public Command LoadGodBillsCommand { get; set; }
        public Command UpdateBillStateCommand { get; set; }
        public Command UpdateBillStatePcCommand { get; set; }
        public Command SaveCommentCommand { get; set; }
        public Command GetPayStatusCommand { get; set; }

        /// <summary>
        /// Sends the order reminders in SendOrderMessage; one instance is shared by all updates.
        /// </summary>
        private OrderRemindMessage orderRemind = new OrderRemindMessage();

        /// <summary>
        /// Must hold an OrderCenterPage and an OrderCenterAcceptPage respectively before
        /// LoadBossBillsTypeCommand runs, because that method casts them to those types.
        /// </summary>
        public object orderCenterPage;
        public object orderCenterAcceptPage;

        public OrderCenterViewModel()
        {
            DataStore = new BillService();
            BillDataStore = new BillService();
            MyBossBills = new ObservableCollection<PayBillsItem>();
            MyBossBills_unpay = new ObservableCollection<PayBillsItem>();
            MyBossBills_unconfirm = new ObservableCollection<PayBillsItem>();
            MyBossBills_confirm = new ObservableCollection<PayBillsItem>();
            MyBossBills_done = new ObservableCollection<PayBillsItem>();
            MyBossBills_cancel = new ObservableCollection<PayBillsItem>();
            MyBossBills_servicedone = new ObservableCollection<PayBillsItem>();
            MyGodBills = new ObservableCollection<PayBillsItem>();
            // The command parameter is passed straight through; the filtered load and both updates
            // expect a Dictionary<string, string> there, and GetPayStatusCommand expects an order
            // id.
            LoadBossBillsCommand = new Command(async (arg) => await ExecuteLoadBossBillsCommand(arg));
            LoadGodBillsCommand = new Command(async (arg) => await ExecuteLoadGodBillsCommand(arg));
            RefreshBossBillsCommand = new Command(async (arg) => await ExecuteRefreshBossBillsCommand(arg));
            RefreshGodBillsCommand = new Command(async (arg) => await ExecuteRefreshGodBillsCommand(arg));
            UpdateBillStateCommand = new Command(async (arg) => await ExecuteUpdateBillStateCommand(arg));
            UpdateBillStatePcCommand = new Command(async (arg) => await ExecuteUpdateBillStatePcCommand(arg));
            LoadBossBillsTypeCommand = new Command(async (arg) => await ExecuteLoadBossBillsTypeCommand(arg));
            SaveCommentCommand = new Command(async (arg) => await ExecuteSaveCommentCommand(arg));
            GetPayStatusCommand = new Command(async (order_id) => await ExecuteGetPayStatusCommand(order_id));
        }

        /// <summary>
        /// Asks BillDataStore whether the order has been paid, using the parameter's string form as
        /// the id, and caches the answer in Pay_Success.
        /// </summary>
        private async Task<bool> ExecuteGetPayStatusCommand(object order_id)
        {
            try
            {
                this.Pay_Success = await BillDataStore.getPayStatus(order_id.ToString());
                return this.Pay_Success;
            }
            catch (Exception){
                // Any failure, including a null parameter whose ToString call throws, counts as
                // not paid.
                return false;
            }
        }

        /// <summary>
        /// Inputs read by ExecuteSaveCommentCommand; the update methods declare their own local
        /// order_id, so this field is not used there.
        /// </summary>
        public string comment = "";
        public string order_id = "";
        /// <summary>
        /// Appends the next page of boss bills to MyBossBills, giving each item a countdown built
        /// from its pay_time.
        /// </summary>
        async Task ExecuteLoadBossBillsCommand(object arg)
        {
            // Returns when another IsBusy command is running, so two loads cannot request the same
            // page index and append it twice.
            if (IsBusy) return;

            IsBusy = true;

            try
            {
                // Example: the first call asks for page 0 with 8 items, appends them and sets
                // PageIndex_BOOS to 1, so the next call asks for page 1. A null result leaves both
                // the list and the index unchanged.
                var items = await DataStore.getBossBills(PageIndex_BOOS, PageSize, true);
                if (items != null)
                {
                    hasBossRecord = true;
                    foreach (var item in items)
                    {
                        item.count_down = new CountDownViewModel(hours, minutes, seconds, item.pay_time);
                        MyBossBills.Add(item);
                    }
                    PageIndex_BOOS++;
                }
            }
            catch (Exception ex)
            {
                
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Reloads the first boss page; unlike the load, it is not guarded by IsBusy.
        /// </summary>
        async Task ExecuteRefreshBossBillsCommand(object arg)
        {
            PageIndex_BOOS = 0;
            try
            {
                var items = await DataStore.getBossBills(PageIndex_BOOS, PageSize, true);
                if (items != null)
                {
                    // Cleared only after a non-null response, so a failed refresh keeps the items
                    // already shown while PageIndex_BOOS stays at zero; after success it is 1 and
                    // the next load continues from the second page.
                    MyBossBills.Clear();
                    foreach (var item in items)
                    {
                        item.count_down = new CountDownViewModel(hours, minutes, seconds, item.pay_time);
                        MyBossBills.Add(item);
                    }
                    PageIndex_BOOS++;
                }
            }
            catch (Exception ex)
            {
               
            }
            finally
            {
                // Runs in every outcome, so the refreshing state is cleared even when the request
                // throws.
                IsFreshing = false;
            }
        }

        //我的老板账单
        async Task ExecuteLoadBossBillsTypeCommand(object arg)
        {
            // Loads one page of a status-filtered list; the status decides which page index is
            // read and advanced and which collection receives the items.
            if (IsBusy) return;

            IsBusy = true;

            try
            {
                // The cast throws for a parameter that is not a Dictionary<string, string>, and
                // the catch below swallows it with nothing loaded.
                var dict = (System.Collections.Generic.Dictionary<string, string>)arg;
                string status = "";          //筛选条件 -1:全部 0:未付款 1:待接单 2:待服务 3:已完成 4:已取消 9:已完成
                string type = "boss";      //查询条件 boss:老板 god:大神
                string duration = "week";  //查询条件 week:近一周
                string ppltype = "1";     //查询条件 0:与我有关 1:与我有关的全部线下
                string going = "0";       //查询条件 0:查询全部进行中的 1:只查询最最新一个进行中的

                // TryGetValue sets its out value to null when the key is missing, so the defaults
                // above are replaced rather than kept; a missing status matches no case, the index
                // stays 0 and no items are stored.
                dict.TryGetValue("status", out status);
                dict.TryGetValue("type", out  type);
                dict.TryGetValue("duration", out duration);
                dict.TryGetValue("ppltype", out ppltype);
                dict.TryGetValue("going", out going);

                int pageIndex = 0;

                // Example: status "3" reads PageIndex_BOOS_done; any status outside the listed
                // codes requests page 0.
                switch (status)
                {
                    case "-1": pageIndex = PageIndex_BOOS; break;
                    case "0": pageIndex = PageIndex_BOOS_unpay; break;
                    case "1": pageIndex = PageIndex_BOOS_unconfirm; break;
                    case "2": pageIndex = PageIndex_BOOS_confirm; break;
                    case "3": pageIndex = PageIndex_BOOS_done; break;
                    case "4": pageIndex = PageIndex_BOOS_cancel; break;
                    case "9": pageIndex = PageIndex_BOOS_servicedone; break;
                }

                // The type value is sent to the server and also chooses, below, which page is told
                // the data has ended.
                var items = await DataStore.getBossBillsSept(status, type, duration, ppltype, pageIndex, PageSize, true);
                if (items != null)
                {
                    // A field holding another kind of object makes the cast throw here; an unset
                    // field gives null, which only fails when a short page calls its
                    // end-of-loading method, and the catch then skips the page index increment.
                    OrderCenterPage orderCenter = (OrderCenterPage)orderCenterPage;
                    OrderCenterAcceptPage orderCenterAccept = (OrderCenterAcceptPage)orderCenterAcceptPage;

                    foreach (var item in items)
                    {
                        //全部需要倒计时
                        switch (status)
                        {
                            case "-1":
                                // Fewer than PageSize items, for example 5 of 8, marks the last
                                // page, so the boss page or, for any other type, the accept page
                                // is told loading has ended; the check sits inside the loop, so an
                                // empty page makes no such call.
                                if (items.ToList().Count < PageSize)
                                {
                                    if (type == "boss")
                                        orderCenter.EndLoadingLwAllBillsAsync();
                                    else
                                        orderCenterAccept.EndLoadingLwAllBillsAsync();
                                }
                                // Statuses -1, 0, 3 and 4 give each item a countdown from its
                                // pay_time; statuses 1, 2 and 9 add items without one.
                                item.count_down = new CountDownViewModel(hours, minutes, seconds, item.pay_time);
                                MyBossBills.Add(item);
                                break;
                            case "0":
                                if (items.ToList().Count < PageSize)
                                {
                                    if (type == "boss")
                                        orderCenter.EndLoadingLwAllBillsAsync();
                                    else
                                        orderCenterAccept.EndLoadingLwAllBillsAsync();
                                }
                                item.count_down = new CountDownViewModel(hours, minutes, seconds, item.pay_time);
                                MyBossBills_unpay.Add(item);
                                break;
                            case "1":
                                if (items.ToList().Count < PageSize)
                                {
                                    if (type == "boss")
                                        orderCenter.EndLoadingLwAllBillsAsync();
                                    else
                                        orderCenterAccept.EndLoadingLwAllBillsAsync();
                                }
                                
                                MyBossBills_unconfirm.Add(item);
                                break;
                            case "2":
                                if (items.ToList().Count < PageSize)
                                {
                                    if (type == "boss")
                                        orderCenter.EndLoadingLwAllBillsAsync();
                                    else
                                        orderCenterAccept.EndLoadingLwAllBillsAsync();
                                }
                                MyBossBills_confirm.Add(item);
                                break;
                            case "3":
                                if (items.ToList().Count < PageSize)
                                {
                                    if (type == "boss")
                                        orderCenter.EndLoadingLwAllBillsAsync();
                                    else
                                        orderCenterAccept.EndLoadingLwAllBillsAsync();
                                }
                                item.count_down = new CountDownViewModel(hours, minutes, seconds, item.pay_time);
                                MyBossBills_done.Add(item);
                                break;
                            case "4":
                                if (items.ToList().Count < PageSize)
                                {
                                    if (type == "boss")
                                        orderCenter.EndLoadingLwAllBillsAsync();
                                    else
                                        orderCenterAccept.EndLoadingLwAllBillsAsync();
                                }
                                item.count_down = new CountDownViewModel(hours, minutes, seconds, item.pay_time);
                                MyBossBills_cancel.Add(item);
                                break;
                            case "9":
                                // For status 9 only the accept page is told the list has ended,
                                // and only when type is "god".
                                if (items.ToList().Count < PageSize && type== "god")
                                {
                                    orderCenterAccept.EndLoadingLwServiceDoneBillsAsync();
                                }
                                MyBossBills_servicedone.Add(item);
                                break;
                        }
                    }

                    // Advanced once per non-null response after all items are added, so the next
                    // call for the same status asks for the following page.
                    switch (status)
                    {
                        case "-1": PageIndex_BOOS++; break;
                        case "0": PageIndex_BOOS_unpay++; break;
                        case "1": PageIndex_BOOS_unconfirm++; break;
                        case "2": PageIndex_BOOS_confirm++; break;
                        case "3": PageIndex_BOOS_done++; break;
                        case "4": PageIndex_BOOS_cancel++; break;
                        case "9": PageIndex_BOOS_servicedone++; break;
                    }  
                }
            }
            catch (Exception)
            {
               
            }
            finally
            {
                IsBusy = false;
            }
        }

        //我的大神账单
        async Task ExecuteLoadGodBillsCommand(object arg)
        {
            // Loads the next god page into MyGodBills with the same paging as the boss load, but
            // each countdown starts from trade_affirm_time instead of pay_time.
            if (IsBusy) return;

            IsBusy = true;

            try
            {
                var items = await DataStore.getGodsBills(PageIndex_GOD, PageSize, true);
                if (items != null)
                {
                    hasGodRecord = true;

                    foreach (var item in items)
                    {
                        item.count_down = new CountDownViewModel(hours, minutes, seconds, item.trade_affirm_time);
                        MyGodBills.Add(item);
                    }
                    PageIndex_GOD++;
                }
            }
            catch (Exception ex)
            {
               
            }
            finally
            {
                IsBusy = false;
            }
        }

        //大神刷新账单
        async Task ExecuteRefreshGodBillsCommand(object arg)
        {
            // Same pattern as the boss refresh: the index is reset before the request, the list is
            // replaced only on a non-null response, and a success leaves PageIndex_GOD at 1.
            PageIndex_GOD = 0;
            try
            {
                var items = await DataStore.getGodsBills(PageIndex_GOD, PageSize, true);
                if (items != null)
                {
                    MyGodBills.Clear();
                    foreach (var item in items)
                    {
                        item.count_down = new CountDownViewModel(hours, minutes, seconds, item.trade_affirm_time);
                        MyGodBills.Add(item);
                    }
                    PageIndex_GOD++;
                }
            }
            catch (Exception)
            {
                
            }
            finally
            {
                IsFreshing = false;
            }
        }

        /// <summary>
        /// Saves comment and score for the order_id field through a new UserService.
        /// </summary>
        async Task ExecuteSaveCommentCommand(object arg)
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                var new_mine = await new UserService().SaveCommentAsync(order_id, comment, score, true);
                if (new_mine)
                {
                    // On success a MessagingCenter message "setcommentresult" with payload
                    // "success" is sent, with a newly created OrderCenterPage(1) as sender, so
                    // subscribers must listen with OrderCenterPage as the sender type; a false
                    // result or a failure sends nothing.
                    MessagingCenter.Send<OrderCenterPage, string>(new OrderCenterPage(1), "setcommentresult", "success");
                }
            }
            catch (Exception ex)
            {
                
            }
            finally
            {
                IsBusy = false;
            }
        }

        //老板更新账单状态
        async Task<BillStatsData> ExecuteUpdateBillStateCommand(object arg)
        {
            // Returns null when busy; otherwise it returns what the server returned, possibly
            // null, or the empty BillStatsData created below if the request throws before
            // assigning it.
            if (IsBusy)
                return null;

            IsBusy = true;
            BillStatsData items = new BillStatsData();
            try
            {
                // The parameter must carry "order_id", "type" and "operation"; a missing key
                // becomes null through TryGetValue.
                var dict = (System.Collections.Generic.Dictionary<string, string>)arg;
                string order_id = "";
                string type = "";
                string operation = "";

                dict.TryGetValue("order_id", out order_id);
                dict.TryGetValue("type", out  type);
                dict.TryGetValue("operation", out  operation);
                // The server answers with the order id it changed and a result that is written to
                // the item as its new status name.
                items = await DataStore.updateBillState(order_id, type, operation, true);

                if (items != null)
                {
                    // Only the list for the given type is searched, matching on the order id the
                    // server returned rather than the one sent.
                    if (type == "boss")
                    {
                        MyBossBills.ForEach(m => {
                            if(m.order_id == items.order_id)
                            {
                                if (operation.Equals("Delete"))
                                {
                                    MyBossBills.Remove(m);
                                }
                                else
                                {
                                    m.status_name = items.result;
                                }

                                // SendOrderMessage is not awaited, so the update finishes without
                                // waiting for the reminder and its return value is dropped.
                                if (operation == items.result) //更新状态成功才发消息
                                    SendOrderMessage(type, operation, m.user_id + "", m.to_user_id,m.amount_real+"");
                            }
                        });
                    }
                    // Same handling for the god list; a type other than "boss" or "god" leaves
                    // both lists unchanged after the server call.
                    if (type == "god")
                    {
                        MyGodBills.ForEach(m => {
                            if (m.order_id == items.order_id)
                            {
                                if (operation.Equals("Delete"))
                                {
                                    MyGodBills.Remove(m);
                                }
                                else
                                {
                                    m.status_name = items.result;
                                }

                                if (operation == items.result) //更新状态成功才发消息
                                    SendOrderMessage(type, operation, m.user_id + "", m.to_user_id, m.amount_real+"");
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                
            }
            finally
            {
                IsBusy = false;
            }

            return items;
        }

        //发送消息
        private async Task<bool> SendOrderMessage(string Type, string operation, string OrderUserID, string OrderToUserID, string orderPrice= "")
        {
            // Sends one reminder chosen by the operation and returns its result, or false when the
            // operation has no reminder.
            bool ret = false;
            // PayConfirm and PayServiceDone notify OrderUserID, the bill's user_id; PayComplete
            // notifies OrderToUserID and also passes the price.
            if (operation == "PayConfirm")
            {
                ret = await orderRemind.SendOrderRemindMessage(OrderUserID, OrderRemindMessage.PAYOrderStatus.PayConfirm, null);
            }
            else if (operation == "PayServiceDone")
            {
                ret = await orderRemind.SendOrderRemindMessage(OrderUserID, OrderRemindMessage.PAYOrderStatus.PayServiceDone, null);
            }
            else if (operation == "PayComplete")
            {
                ret = await orderRemind.SendOrderRemindMessage(OrderToUserID, OrderRemindMessage.PAYOrderStatus.PayComplete, null, "", orderPrice);
            }
            else if (operation == "PayCancle")
            {
                // For PayCancle the recipient depends on the type: "god" notifies OrderUserID,
                // "boss" notifies OrderToUserID, and any other type sends nothing.
                if (Type == "god")
                {
                    ret = await orderRemind.SendOrderRemindMessage(OrderUserID, OrderRemindMessage.PAYOrderStatus.PayCancle_god, null);
                }
                else if (Type == "boss")
                {
                    ret = await orderRemind.SendOrderRemindMessage(OrderToUserID, OrderRemindMessage.PAYOrderStatus.PayCancle_boss, null);
                }
            }
            return ret;
        }

        //老板PC更新账单状态
        async Task<BillStatsData> ExecuteUpdateBillStatePcCommand(object arg)
        {
            // Works like ExecuteUpdateBillStateCommand, but the "status" entry picks which boss
            // list is searched and edited, and the god list is never touched.
            if (IsBusy)
                return null;

            IsBusy = true;
            BillStatsData items = new BillStatsData();
            try
            {
                var dict = (System.Collections.Generic.Dictionary<string, string>)arg;
                string order_id = "";
                string type = "";
                string operation = "";
                // The "-1" default is lost when the key is missing, since TryGetValue then sets
                // status to null.
                string status = "-1";

                dict.TryGetValue("status", out status);
                dict.TryGetValue("order_id", out order_id);
                dict.TryGetValue("type", out  type);
                dict.TryGetValue("operation", out  operation);
                items = await DataStore.updateBillState(order_id, type, operation, true);

                if (items != null)
                {
                    //-1:全部 0:未付款 1:待确认 2:待服务 3:已完成 4:已取消 9:已完成
                    switch (status)
                    {
                        // Each case edits only the list for that status; status "9" or any other
                        // value matches no case, so the server update still happens but no local
                        // list changes and no reminder is sent.
                        case "-1":
                            MyBossBills.ForEach(m => {
                                if (m.order_id == items.order_id)
                                {
                                    if (operation.Equals("Delete"))
                                    {
                                        MyBossBills.Remove(m);
                                    }
                                    else
                                    {
                                        m.status_name = items.result;
                                    }

                                    if (operation == items.result) //更新状态成功才发消息
                                        SendOrderMessage(type, operation, m.user_id + "", m.to_user_id,m.amount_real+"");
                                }
                            });
                        break;
                        case "0":
                            MyBossBills_unpay.ForEach(m => {
                                if (m.order_id == items.order_id)
                                {
                                    if (operation.Equals("Delete"))
                                    {
                                        MyBossBills_unpay.Remove(m);
                                    }
                                    else
                                    {
                                        m.status_name = items.result;
                                    }

                                    if (operation == items.result) //更新状态成功才发消息
                                        SendOrderMessage(type, operation, m.user_id + "", m.to_user_id,m.amount_real+"");
                                }
                            });
                        break;
                        case "1":
                            MyBossBills_unconfirm.ForEach(m => {
                                if (m.order_id == items.order_id)
                                {
                                    if (operation.Equals("Delete"))
                                    {
                                        MyBossBills_unconfirm.Remove(m);
                                    }
                                    else
                                    {
                                        m.status_name = items.result;
                                    }

                                    if (operation == items.result) //更新状态成功才发消息
                                        SendOrderMessage(type, operation, m.user_id + "", m.to_user_id,m.amount_real+"");
                                }
                            });
                        break;
                        case "2":
                            MyBossBills_confirm.ForEach(m => {
                                if (m.order_id == items.order_id)
                                {
                                    if (operation.Equals("Delete"))
                                    {
                                        MyBossBills_confirm.Remove(m);
                                    }
                                    else
                                    {
                                        m.status_name = items.result;
                                    }

                                    if (operation == items.result) //更新状态成功才发消息
                                        SendOrderMessage(type, operation, m.user_id + "", m.to_user_id, m.amount_real+"");
                                }
                            });
                        break;
                        case "3":
                            MyBossBills_done.ForEach(m => {
                                if (m.order_id == items.order_id)
                                {
                                    if (operation.Equals("Delete"))
                                    {
                                        MyBossBills_done.Remove(m);
                                    }
                                    else
                                    {
                                        m.status_name = items.result;
                                    }

                                    if (operation == items.result) //更新状态成功才发消息
                                        SendOrderMessage(type, operation, m.user_id + "", m.to_user_id, m.amount_real + "");
                                }
                            });
                        break;
                        case "4":
                            MyBossBills_cancel.ForEach(m => {
                                if (m.order_id == items.order_id)
                                {
                                    if (operation.Equals("Delete"))
                                    {
                                        MyBossBills_cancel.Remove(m);
                                    }
                                    else
                                    {
                                        m.status_name = items.result;
                                    }

                                    if (operation == items.result) //更新状态成功才发消息
                                        SendOrderMessage(type, operation, m.user_id + "", m.to_user_id,m.amount_real + "");
                                }
                            });
                        break;
                    }
                    
                }
            }
            catch (Exception ex)
            {
                
            }
            finally
            {
                IsBusy = false;
            }

            // As in the boss method, the caller gets the server result, null when busy, or an
            // empty BillStatsData when the request threw before returning.
            return items;
        }
    }
}
