using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// 比赛明细: the signed-in user's tournament account entries of the last 30 days, one list per
    /// tab (CurrentSearchType -100 all, -1 income, 1 spending, 2 withdrawals). The command's
    /// argument 0 reloads the tab's list from its first page, -99 appends the next page.
    /// </summary>
    public class MatchEarningsViewModel : BaseViewModel
    {
        public MatchService DataStore;
        public int CurrentSearchType = -100;
        public int PageSize = 8;
        private readonly Dictionary<int, int> PageIndex = new Dictionary<int, int>();
        private readonly Page page;

        public ObservableCollection<MatchEarningItem> MatchAllList { get; set; } = new ObservableCollection<MatchEarningItem>();
        public ObservableCollection<MatchEarningItem> MatchINList { get; set; } = new ObservableCollection<MatchEarningItem>();
        public ObservableCollection<MatchEarningItem> MatchOUTList { get; set; } = new ObservableCollection<MatchEarningItem>();
        public ObservableCollection<MatchEarningItem> MatchWithdrawList { get; set; } = new ObservableCollection<MatchEarningItem>();

        public Command GetMatchEarningInfoCommand { get; set; }

        public MatchEarningsViewModel(Page page = null)
        {
            this.page = page;
            DataStore = new MatchService();
            GetMatchEarningInfoCommand = new Command(async (arg) => await GetMatchEarningInfo(arg is int mode ? mode : 0));
        }

        ObservableCollection<MatchEarningItem> ListOf(int type)
        {
            switch (type)
            {
                case -1: return MatchINList;
                case 1: return MatchOUTList;
                case 2: return MatchWithdrawList;
                default: return MatchAllList;
            }
        }

        async Task GetMatchEarningInfo(int mode)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            var type = CurrentSearchType;
            try
            {
                var pageIndex = mode == -99 && PageIndex.ContainsKey(type) ? PageIndex[type] : 0;
                var bills = await DataStore.GetUserBillLogsAsync(type, pageIndex, PageSize);
                var list = ListOf(type);
                if (pageIndex == 0)
                    list.Clear();
                foreach (var bill in bills)
                    list.Add(new MatchEarningItem(bill));
                if (bills.Count > 0)
                    PageIndex[type] = pageIndex + 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }

    /// <summary>
    /// One account entry as the list shows it.
    /// </summary>
    public class MatchEarningItem
    {
        public UserBillData Bill { get; }
        public MatchEarningItem(UserBillData bill) { Bill = bill; }
        public string IconURL => string.Empty;
        public string TypeName => string.IsNullOrEmpty(Bill.bill_desc) ? Bill.product_name : Bill.bill_desc;
        public string InsertTime => Bill.create_time.ToString("yyyy-MM-dd HH:mm");
        public string ChangeStr => string.IsNullOrEmpty(Bill.plus_minus) ? Bill.amount.ToString() : Bill.plus_minus;
        public Color ChangeStrColor => ChangeStr.StartsWith("-") ? Color.FromHex("#383842") : Color.FromHex("#FF8106");
        public string MatchFee => Bill.product_name;
    }
}
