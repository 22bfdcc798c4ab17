/*
 * Shows the signed-in user's reward backpack and reward history, and uses a reward. One backpack
 * request fills MyBackpacks with every item and also sorts items into Gifts, Fragments, Money or
 * Assets by reward_type. The history list grows one page per call until the reported total is
 * covered. All three commands return at once while IsBusy is set. Using a reward shows the
 * server's text and then reloads the backpack with the last type requested.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Voice.Services;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Views;
using Voice.CustomCells;

namespace Voice.ViewModels
{
    public class BackpacklViewModel : BaseViewModel
    {
        /// <summary>
        /// Rows per history page; the stop check uses it too.
        /// </summary>
        private int PageSize = 20;
        public RewardService DataStore;
        public int coderes;
        public string mobile;
        public int type;
        public ObservableCollection<RewardPackageItem> myBackpacks;
        public ObservableCollection<RewardPackageItem> _fragment;
        public ObservableCollection<RewardPackageItem> _gifts;
        public ObservableCollection<RewardPackageItem> _money;
        public ObservableCollection<RewardPackageItem> _assets;
        /// <summary>
        /// Local user record, read once in the constructor.
        /// </summary>
        private UserInfoDB user;
        public Command GetMyBackpackCommand { get; set; }
        public ObservableCollection<RewardPackageItem> MyBackpacks
        {
            get => myBackpacks;
            set => SetProperty(ref (myBackpacks), value);

        }
        public ObservableCollection<RewardPackageItem> Fragments
        {
            get => _fragment;
            set => SetProperty(ref (_fragment), value);

        }
        public ObservableCollection<RewardPackageItem> Gifts
        {
            get => _gifts;
            set => SetProperty(ref (_gifts), value);

        }
        public ObservableCollection<RewardPackageItem> Money
        {
            get => _money;
            set => SetProperty(ref (_money), value);

        }
        public ObservableCollection<RewardPackageItem> Assets
        {
            get => _assets;
            set => SetProperty(ref (_assets), value);

        }
        public UserInfoDB User
        {
            get => user;
            set => SetProperty(ref user, value);
        }

        public Command GetRewardBillsCommand { get; set; }
        public ObservableCollection<RewardBillsItem> _rewardBills;
        /// <summary>
        /// Zero-based index of the next history page.
        /// </summary>
        public int PageIndex_RewardBills = 0;
        /// <summary>
        /// Total reported by the server; it stays 0 until the first reply with a positive count.
        /// </summary>
        private int Count_RewardBills = 0;
        public ObservableCollection<RewardBillsItem> RewardBills
        {
            get => _rewardBills;
            set => SetProperty(ref _rewardBills, value);
        }
        /// <summary>
        /// The type used by the last backpack load; it is kept so the backpack can be reloaded
        /// after a reward is used.
        /// </summary>
        private int Reward_Type = 0;
        public bool canLoadMore = true;
        public bool CanLoadMore
        {
            get { return canLoadMore; }
            set { SetProperty(ref canLoadMore, value); }
        }
        public Command UseRewardCommand { get; set; }
        public BackpacklViewModel()
        {
            DataStore = new RewardService();
            User = new SqlDB().GetUserInfo();
            MyBackpacks = new ObservableCollection<RewardPackageItem>();
            Fragments = new ObservableCollection<RewardPackageItem>();
            Gifts = new ObservableCollection<RewardPackageItem>();
            Assets = new ObservableCollection<RewardPackageItem>();
            Money = new ObservableCollection<RewardPackageItem>();

            // The parameter arrives as an object and is parsed from its text, so an int or a
            // numeric string both work.
            GetMyBackpackCommand = new Command(async (object o) => await GetUserBackpackCommand(o));
            GetRewardBillsCommand = new Command(async () => await GetRewardBills());
            UseRewardCommand = new Command<RewardPackageItem>(async (RewardPackageItem reward) => await UseReward(reward));
            RewardBills = new ObservableCollection<RewardBillsItem>();

        }

        private async Task GetUserBackpackCommand(object type)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            // Parsed before the try block, so the parameter must be non-null and hold numeric
            // text.
            Reward_Type = int.Parse(type.ToString());
            try
            {
                var user_package = await DataStore.getMyPageages(Reward_Type);
                // A null reply leaves all five lists as they were; any other reply clears and
                // rebuilds them all.
                if (user_package != null)
                {
                    MyBackpacks?.Clear();
                    Gifts?.Clear();
                    Fragments?.Clear();
                    Money?.Clear();
                    Assets?.Clear();
                    foreach (RewardPackageItem k in user_package)
                    {
                        MyBackpacks.Add(k);

                        // Each item goes into MyBackpacks and into at most one category. Types 4
                        // and 5 share Assets, and type 2 or any value not listed appears only in
                        // MyBackpacks.
                        switch (k.reward_type)
                        {
                            case 0:
                                Gifts.Add(k);
                                break;
                            case 1:
                                Fragments.Add(k);
                                break;
                            case 3:
                                Money.Add(k);
                                break;
                            case 4:
                            case 5:
                                Assets.Add(k);
                                break;
                        }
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

        private async Task GetRewardBills()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                // Stops once the pages fetched so far cover the total count. For example, with
                // count 45 and page size 20, the check on index 3 is 45 <= 60, so loading stops.
                // Before the first response the count is 0, so the check is skipped.
                if (Count_RewardBills != 0 && Count_RewardBills <= PageIndex_RewardBills * PageSize)
                {
                    IsBusy = false;
                    CanLoadMore = false;
                    return;
                }

                var rewardBills = await DataStore.getRewardBills(PageIndex_RewardBills, PageSize, true);
                // A failed code or a zero count adds nothing and keeps the index, so the next call
                // asks for the same page again. A successful page moves the index on by one.
                if (rewardBills != null && rewardBills.code == 1 && rewardBills.count > 0)
                {
                    Count_RewardBills = rewardBills.count;
                    foreach (RewardBillsItem k in rewardBills.data)
                    {
                        RewardBills.Add(k);
                    }
                    PageIndex_RewardBills += 1;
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
        /// Returns without doing anything for a null reward; the second argument to useReward is
        /// always 0 here.
        /// </summary>
        private async Task UseReward(RewardPackageItem reward)
        {
            if (IsBusy)
            {
                return;
            }
            if (reward == null)
                return;
            IsBusy = true;
            try
            {
                var rewardinfo = await DataStore.useReward(reward.reward_id, 0);
                // A null reply shows nothing. Otherwise the alert and the backpack reload are
                // queued together on the main thread. DisplayAlert is not awaited, so the reload
                // starts without waiting for the alert to close.
                if (rewardinfo != null)
                {
                    // Cleared before the main-thread work is queued; the finally block clears it
                    // again.
                    IsBusy = false;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Each |br| marker in the returned text becomes a line break before the
                        // text is shown.
                        Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", rewardinfo.Replace("|br|", "\n"), "确定");
                        GetMyBackpackCommand.Execute(Reward_Type);
                    });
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
