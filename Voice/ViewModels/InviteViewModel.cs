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
    /// Invite followed users (大神) to the room: lists the users the signed-in user follows and
    /// sends the invitation to the selected ids; the outcome goes out as "SENDFOCUS_STATE".
    /// </summary>
    public class InviteViewModel : BaseViewModel
    {
        public UserService DataStore;
        public ObservableCollection<Focus> Friends { get; set; } = new ObservableCollection<Focus>();
        public List<int> Friends_Selected { get; set; } = new List<int>();
        public Command getFriendsCommand { get; set; }
        public Command sendFriendsCommand { get; set; }

        public InviteViewModel()
        {
            DataStore = new UserService();
            getFriendsCommand = new Command(async (arg) => await GetFriends(arg as Dictionary<string, int>));
            sendFriendsCommand = new Command(async () => await SendFriends());
        }

        /// <summary>
        /// paras holds PageIndex and PageSize; page 0 replaces the list.
        /// </summary>
        async Task GetFriends(Dictionary<string, int> paras)
        {
            if (IsBusy || paras == null)
                return;
            IsBusy = true;
            try
            {
                paras.TryGetValue("PageIndex", out int pageIndex);
                if (!paras.TryGetValue("PageSize", out int pageSize))
                    pageSize = 10;
                var friends = await DataStore.GetUserFocusAsync(pageIndex, pageSize, true);
                if (pageIndex == 0)
                    Friends.Clear();
                foreach (var item in friends)
                    Friends.Add(item);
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

        async Task SendFriends()
        {
            var result = false;
            try
            {
                if (Friends_Selected.Count > 0)
                    result = await DataStore.SendFocusMessageAsync(string.Join(",", Friends_Selected), true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            MessagingCenter.Send(this, "SENDFOCUS_STATE", result);
        }
    }
}
