/*
 * Shows the current user's blacklist one page at a time and removes one entry from it. The page
 * sets user_id before DeleteBlackListCommand; a successful removal drops the matching rows from
 * MyFans and posts "setresult". Both commands share IsBusy, so a call made while the other runs is
 * ignored.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class SetBlacklistViewModel : BaseViewModel
    {
        public UserService DataStore;
        private ObservableCollection<BlackListData> _MyFans;
        public ObservableCollection<BlackListData> MyFans
        {
            get { return _MyFans; }
            set { SetProperty(ref _MyFans, value); }
        }
        public int user_id;
        public readonly SetBlacklistPage sblpage;
        /// <summary>
        /// Zero-based page counter. It advances only after a non-null page, so a failed or null
        /// load requests the same page again on the next call.
        /// </summary>
        private int PageIndex_Visit = 0;

        public Command GetBlackListCommand { get; set; }
        public Command DeleteBlackListCommand { get; set; }


        public SetBlacklistViewModel()
        {
            MyFans = new ObservableCollection<BlackListData>();
            DataStore = new UserService();

            GetBlackListCommand = new Command(async () => await GetBlackListPageCommand());
            DeleteBlackListCommand = new Command(async () => await DeletetBlackListPageCommand());
        }

        private async Task DeletetBlackListPageCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Uses a fresh UserService rather than DataStore. A false result leaves MyFans
                // untouched and posts nothing.
                var result = await new UserService().UpdateBlacklistSwitchAsync(user_id, 0, true);

                if (result)
                {
                    // Iterates over a ToList copy so that removing from MyFans inside the loop
                    // does not break the enumeration; every row with the matching user_id is
                    // removed.
                    MyFans.ToList().ForEach(m =>
                    {
                        if (m.user_id == user_id)
                        {
                            MyFans.Remove(m);
                        }
                    });
                    // The sender is a newly built SetBlacklistPage, so only subscribers registered
                    // for that sender type receive the message.
                    MessagingCenter.Send(new SetBlacklistPage(), "setresult", "success");
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task GetBlackListPageCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var datas = await DataStore.GetUserBlacklistAsync(PageIndex_Visit, true);

                if (datas != null)
                {
                    foreach (var x in datas)
                    {
                        // Rows are appended, so MyFans grows with each page loaded.
                        MyFans.Add(x);
                    }
                    PageIndex_Visit++;
                }
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
