/*
 * Loads a user's bill and money records page by page for an earnings screen and appends each page
 * to observable collections the view binds to. Each of the three commands runs one loader, which
 * requests the page at that list's own index, adds the returned rows, and moves the index forward
 * only when rows came back, so repeated calls walk through the pages. A result of fewer than 8
 * rows clears a has-more flag on the attached page object, while an empty result clears the
 * matching isMore field here instead. The type field decides whether the typed command fills the
 * top-up list or the pay list.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class EarningsViewModel : BaseViewModel
    {
        public UserService DataStore;
        public int coderes;
        public string mobile;
        public int type;

        /// <summary>
        /// Must be set by the owning view before a loader gets back fewer than 8 rows; otherwise
        /// the flag write throws, the exception only goes to debug output, and that list's page
        /// index is not advanced.
        /// </summary>
        public EarningsPage page;

        public ObservableCollection<UserBillData> _allBills;
        public ObservableCollection<UserBillData> _TopupBills;
        public ObservableCollection<UserBillData> _PayBills;

        private int PageSize = 4;

        public ObservableCollection<UserMoneyData> _allMoneys;

        public int allbillspagenum;

        /// <summary>
        /// Each is set to false only when a request returns no rows; nothing in this class sets
        /// them back to true.
        /// </summary>
        public bool isMoreLwBill = true;
        public bool isMoreLwTopupBills = true;
        public bool isMoreLwPayBills = true;
        public bool isMoreAllMoney = true;



        public Command GetPayCommand { get; set; }
        public Command GetPayTypeCommand { get; set; }
        public Command GetMoneyCommand { get; set; }

        public ObservableCollection<UserBillData> allBills
        {
            get
            {
                return _allBills;
            }

            set
            {
                SetProperty(ref _allBills, value);
            }
        }

        public ObservableCollection<UserBillData> TopupBills
        {
            get
            {
                return _TopupBills;
            }

            set
            {
                SetProperty(ref _TopupBills, value);
            }
        }


        public ObservableCollection<UserBillData> PayBills
        {
            get
            {
                return _PayBills;
            }

            set
            {
                SetProperty(ref _PayBills, value);
            }
        }

        public ObservableCollection<UserMoneyData> allMoneys
        {
            get
            {
                return _allMoneys;
            }

            set
            {
                SetProperty(ref _allMoneys, value);
            }
        }

        /// <summary>
        /// Each list keeps its own page cursor, starting at 0 and raised by one after each
        /// non-empty page, so loading one list does not move another list's position.
        /// </summary>
        private int PageIndex_allBill;
        private int PageIndex_topupBill;
        public int PageIndex_payBill;

        private int PageIndex_allMoney;

        private UserInfoDB user;
        /// <summary>
        /// Passed as the page length on both bill requests; the money request passes its own
        /// literal instead.
        /// </summary>
        public int pageSize = 20;
        public UserInfoDB User
        {
            get
            {
                return user;
            }
            set
            {
                SetProperty(ref user, value);
            }
        }
        public readonly BillAllPage billallpage;
        /// <summary>
        /// Creates the empty collections before any command can run, so the loaders can append
        /// without null checks, and reads the stored user from the local database.
        /// </summary>
        public EarningsViewModel()
        {

            DataStore = new UserService();
            allBills = new ObservableCollection<UserBillData>();
            TopupBills = new ObservableCollection<UserBillData>();
            PayBills = new ObservableCollection<UserBillData>();
            allMoneys = new ObservableCollection<UserMoneyData>();

            GetPayCommand = new Command(async () => await GetUserPayCommand());
            GetPayTypeCommand = new Command(async () => await GetUserPayTypeCommand());
            GetMoneyCommand = new Command(async () => await GetUserMoneyCommand());
            User = new SqlDB().GetUserInfo();
        }
        /// <summary>
        /// Fetches the money page at PageIndex_allMoney and appends it. For example, with the index
        /// at 2 and 5 rows returned, the 5 rows are added, HaveMoreList_allmoney becomes false
        /// because 5 &lt; 8, and the index moves to 3; an empty result leaves the index at 2 and
        /// sets isMoreAllMoney to false. Unlike the typed loader, it does not check IsBusy before
        /// starting.
        /// </summary>
        private async Task GetUserMoneyCommand()
        {
            IsBusy = true;
            try
            {

                var _user = await DataStore.GetUserMoneyAsync(9, PageIndex_allMoney, true, 30);



                if (_user.Count > 0)
                {
                    foreach (var user in _user)
                    {
                        allMoneys.Add(user);

                    }
                    if (_user.Count < 8)
                    {
                        page.HaveMoreList_allmoney = false;
                    }
                    PageIndex_allMoney++;
                }
                else
                {
                    isMoreAllMoney = false;
                }

            }
            catch (Exception ex)
            {

                Debug.WriteLine(ex);
            }

            finally
            {
                // Reset in finally so a failed request still clears the busy flag.
                IsBusy = false;
            }
        }
        /// <summary>
        /// Uses the same paging scheme for the unfiltered bill list, passing 0 in the argument
        /// position where the typed loader passes type.
        /// </summary>
        private async Task GetUserPayCommand()
        {
            IsBusy = true;
            try
            {
                var _user = await DataStore.GetUserBillEarnpageAsync(0, PageIndex_allBill, pageSize, true);
                if (_user.Count > 0)
                {
                    foreach (var user in _user)
                    {
                        allBills.Add(user);
                    }
                    if (_user.Count < 8)
                    {
                        page.HaveMoreList_lwBills = false;
                    }
                    PageIndex_allBill++;
                }
                else
                {
                    isMoreLwBill = false;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Routes by type: 1 loads into TopupBills using PageIndex_topupBill, and any other value,
        /// including the default 0, loads into PayBills using PageIndex_payBill. The caller sets
        /// type before executing GetPayTypeCommand, and the two lists page independently.
        /// </summary>
        private async Task GetUserPayTypeCommand()
        {
            if (IsBusy) //如果客户端正在获取数据就跳过这次请求
                return;
            IsBusy = true;
            try
            {
                if (type == 1)
                {
                    var _user = await DataStore.GetUserBillEarnpageAsync(type, PageIndex_topupBill, pageSize, true);
                    if (_user.Count > 0)
                    {
                        foreach (var user in _user)
                        {
                            TopupBills.Add(user);
                        }
                        if (_user.Count < 8)
                        {
                            page.HaveMoreList_lwTopupBills = false;
                        }
                        PageIndex_topupBill++;
                    }
                    else
                    {
                        isMoreLwTopupBills = false;
                    }
                }
                else
                {
                    var _user = await DataStore.GetUserBillEarnpageAsync(type, PageIndex_payBill, pageSize, true);
                    if (_user.Count > 0)
                    {
                        foreach (var user in _user)
                        {
                            PayBills.Add(user);
                        }
                        if (_user.Count < 8)
                        {
                            page.HaveMoreList_lwPayBills = false;
                        }
                        PageIndex_payBill++;
                    }
                    else
                    {
                        isMoreLwPayBills = false;
                    }

                }

            }
            catch (Exception ex)
            {

                Debug.WriteLine(ex);
            }

            finally
            {
                IsBusy = false;
            }
        }
    }
}
