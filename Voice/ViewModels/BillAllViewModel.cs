/*
 * Loads a user's bill history and balance records page by page from UserService into observable
 * collections that the bill page binds to. The type field selects the bill kind sent to the
 * service and also decides which collection GetUserPayTypeCommand fills. Each loader appends the
 * new page to its collection instead of replacing it, and advances its private page index only
 * when the page was not empty. The loaders share IsBusy from BaseViewModel, which keeps most of
 * them from overlapping.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// Pages through bills and balance records; each list keeps its own page index and an end flag
    /// that is set once an empty page arrives.
    /// </summary>
    public class BillAllViewModel : BaseViewModel
    {
        public UserService DataStore;
        public int coderes;
        public string mobile;
        public int type;//0全部，1充值，2消费
        public ObservableCollection<UserBillData> allBills { get; set; }
        public ObservableCollection<UserBillData> TopupBills { get; set; }
        public ObservableCollection<UserBillData> PayBills { get; set; }
        /// <summary>
        /// Backing field of allMoneys; assigning it directly skips the change notification that the
        /// property setter raises.
        /// </summary>
        public ObservableCollection<UserMoneyData> _allMoneys;
        /// <summary>
        /// Page index for ExecuteLoadDataCommand; nothing in this class increments it.
        /// </summary>
        public int allbillspagenum = 0;
        /// <summary>
        /// Set by the page so ExecuteLoadDataCommand can call EndLoadingAsync on it when a short
        /// page arrives; while it is null that call is skipped.
        /// </summary>
        public BillAllPage billallpage;

        /// <summary>
        /// The end flags start true and are only cleared, on an empty page; nothing in this class
        /// sets them back, so a list stays marked as finished for the life of this instance.
        /// </summary>
        public bool isMoreAllBills = true;
        public bool isMorePayBill = true;
        public bool isMoreTopupBill = true;
        public bool isMoreAllMoney = true;
        public ObservableCollection<UserMoneyData> allMoneys
        {
            get => _allMoneys;
            set => SetProperty(ref _allMoneys, value);
        }
        /// <summary>
        /// Each page index starts at 0 and moves up by one after a non-empty page, so the next call
        /// asks for the following page.
        /// </summary>
        private int PageIndex_allBill = 0;
        private int PageIndex_topupBill = 0;
        private int PageIndex_payBill = 0;

        private int PageIndex_allMoney = 0;

        /// <summary>
        /// Not used by the shown requests, which pass 30 or 100 as the page size.
        /// </summary>
        private int PageSize = 4;
        public BillAllViewModel()
        {
            DataStore = new UserService();
            // The stored user record is read once when the model is built and exposed through User
            // for binding.
            User = new SqlDB().GetUserInfo();
            allBills = new ObservableCollection<UserBillData>();
            TopupBills = new ObservableCollection<UserBillData>();
            PayBills = new ObservableCollection<UserBillData>();
            allMoneys = new ObservableCollection<UserMoneyData>();
            GetPayCommand = new Command(async () => await GetUserPayCommand());
            GetPayTypeCommand = new Command(async () => await GetUserPayTypeCommand());
            LoadItemsCommand = new Command(async () => await ExecuteLoadDataCommand());
            GetMoneyCommand = new Command(async () => await GetUserMoneyCommand());
        }
        public Command GetPayCommand { get; set; }
        public Command GetPayTypeCommand { get; set; }
        public Command LoadItemsCommand { get; set; }
        public Command GetMoneyCommand { get; set; }

        public UserInfoDB User
        {
            get => user;
            set => SetProperty(ref user, value);
        }
        private UserInfoDB user;
        /// <summary>
        /// 获取余额交易记录--分页
        /// </summary>
        private async Task GetUserMoneyCommand()
        {
            // Unlike the other loaders this one does not check IsBusy before starting, so it can
            // run alongside them, and its finally clears the flag for them as well.
            IsBusy = true;
            try
            {
                // Requests balance records of kind 2, 30 per page, starting at page 0.
                var bills = await DataStore.GetUserMoneyAsync(2, PageIndex_allMoney, true, 30);
                // A null reply throws here and is swallowed by the catch, so nothing is added and
                // neither the index nor the end flag changes.
                if (bills.Count > 0)
                {
                    foreach (var item in bills)
                    {
                        allMoneys.Add(item);
                    }
                    // Example: a first call gets 30 rows, appends them and moves the index from 0
                    // to 1; the next request then asks for page 1.
                    PageIndex_allMoney++;
                }
                else
                {
                    isMoreAllMoney = false;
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
        /// 账单交易记录-分页
        /// </summary>
        private async Task ExecuteLoadDataCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                var bills = await DataStore.GetUserBillpageAsync(type, allbillspagenum, true, 100);
                // The cut-off is 10 while 100 rows are requested, so a page of 50 rows still keeps
                // loading enabled.
                if (bills.Count < 10)
                {
                    billallpage?.EndLoadingAsync(); ;
                }
                // Rows are appended to allBills even when fewer than 10 arrived, so the final
                // short page is still shown.
                foreach (var item in bills)
                {
                    allBills.Add(item);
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
        /// 获取支付记录--分页
        /// </summary>
        private async Task GetUserPayCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // Both this loader and ExecuteLoadDataCommand append to allBills; this one pages
                // with PageIndex_allBill while the other uses allbillspagenum.
                var bills = await DataStore.GetUserBillpageAsync(type, PageIndex_allBill, true, 100);
                if (bills.Count > 0)
                {
                    foreach (var item in bills)
                    {
                        allBills.Add(item);
                    }
                    PageIndex_allBill++;
                }
                else
                {
                    isMoreAllBills = false;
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
        /// type 1 fills the top-up list; any other type, including 0, fills the payment list, each
        /// with its own page index and end flag.
        /// </summary>
        private async Task GetUserPayTypeCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                if (type == 1)
                {
                    var bills = await DataStore.GetUserBillpageAsync(type, PageIndex_topupBill, true, 100);
                    if (bills.Count != 0)
                    {
                        foreach (var item in bills)
                        {
                            TopupBills.Add(item);
                        }
                        PageIndex_topupBill++;
                    }
                    else
                    {
                        isMoreTopupBill = false;
                    }
                }
                else
                {
                    // Example: with type 2, a first call returning 100 rows adds them to PayBills
                    // and moves PageIndex_payBill to 1, while PageIndex_topupBill stays at 0.
                    var bills = await DataStore.GetUserBillpageAsync(type, PageIndex_payBill, true, 100);
                    if (bills.Count != 0)
                    {
                        foreach (var item in bills)
                        {
                            PayBills.Add(item);
                        }
                        PageIndex_payBill++;
                    }
                    else
                    {
                        isMorePayBill = false;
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
        }
    }
}
