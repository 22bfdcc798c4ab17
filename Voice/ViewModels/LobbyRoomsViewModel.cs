/*
 * Holds the lobby-room screen's state. It fetches category names and then, for each category,
 * pages of lobby rooms and their totals from LobbyService. It also leaves a lobby's queue and ends
 * a voice session. Loading categories clears the cached lists, so ExecuteLoadLobbyCategoryCommand
 * runs before ExecuteLoadLobbyListCommand fills each category once, and ExecuteLoadMoreCommand
 * then appends further pages to the category named by CurrentLobbyCategory. Ending a session
 * leaves the Agora voice and RTM channels and can go on to run outlobbyCommand. Queue exits update
 * the shared Settings flags HasLobbyRoom and HasLobbyRoomQueue on success, and the commands
 * swallow exceptions and report failure as false or as unchanged data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Voice.Models;
using Voice.Views;
using Voice.Helpers;
using Voice.Services;

using Xamarin.Forms;
using Xamarin.Agora.Full.Forms;

namespace Voice.ViewModels
{
    public class LobbyRoomsViewModel : BaseViewModel
    {
        public LobbyService DataStore;
        public int Lobby_ID = 0;

        public ObservableCollection<string> LobbysCategory { get; set; } = new ObservableCollection<string>();

        public Command LoadCategoryCommand { get; set; }
        public Command LoadLobbysCommand { get; set; }
        public Command LoadingCommand { get; set; }
        public Command leaveLobbyCommand { get; set; }
        private SqlDB sqlDB;
        private UserInfoDB userdata;

        private IAgoraService _agoraService = null;
        private IAgoraRTMService _agoraRTMService = null;
        public Command EndSessionCommand { get; }
        public Command outlobbyCommand { get; set; }

        /// <summary>
        /// Busy flag kept apart from the inherited IsBusy. It starts true and is changed only
        /// through the property setter, which raises change notification via SetProperty.
        /// </summary>
        private bool isBusy2 = true;

        public bool IsBusy2
        {
            get { return isBusy2; }
            set {
                SetProperty(ref isBusy2, value);
             }
        }
        /// <summary>
        /// Gets the shared Agora voice and RTM services on first use and leaves both channels. Each
        /// leave swallows its own errors, so a failure in one still lets the other close, and the
        /// method always returns true. With outLobby set, it also quits the server-side lobby queue
        /// for the stored user and the lobby in Settings.HasLobbyRoom.
        /// </summary>
        public bool OnEndSession(bool outLobby = false) {
            if (null == _agoraService) {
                _agoraService = AgoraService.Current;
            }
            if (null == _agoraRTMService) {
                _agoraRTMService = AgoraServiceRTM.Current;
            }
            if (null != _agoraService) {
                try {
                    _agoraService.LeaveChannel();
                } catch (Exception e) {
                    
                }
            }

            if (null != _agoraRTMService) {
                try {
                    _agoraRTMService.LeaveChannel();
                } catch (Exception e) {
                    
                }
            }
            if (outLobby) {
                Dictionary<string, int> paras = new Dictionary<string, int>();
                paras.Add("user_id", this.UserData.user_id);
                paras.Add("lobby_id", Settings.HasLobbyRoom);
                // outlobbyCommand starts ExecuteOutLobbyQueueCommand without awaiting it, so this
                // method returns before the server replies and before the Settings flags are
                // reset.
                this.outlobbyCommand.Execute(paras);
            }
            return true;
        }
        /// <summary>
        /// Both dictionaries are keyed by category name: the first holds the room total reported by
        /// the server and the second the rooms loaded so far.
        /// </summary>
        public Dictionary<string, int> LobbyListCount = new Dictionary<string, int>();
        public Dictionary<string, List<LobbysDataItem>> LobbyList = new Dictionary<string, List<LobbysDataItem>>();
        /// <summary>
        /// Last page index per category, read by ExecuteLoadMoreCommand to choose the next page to
        /// request.
        /// </summary>
        public Dictionary<string, int> CurrentLobbyPageIndex = new Dictionary<string, int>();
        public string CurrentLobbyCategory = "";
        public int TotalRecord = 100;
        public LobbyRoomsViewModel()
        {
            DataStore = new LobbyService();

            LoadLobbysCommand = new Command<object>(async (arg) => await ExecuteLoadLobbyListCommand(arg));
            LoadCategoryCommand = new Command(async () => await ExecuteLoadLobbyCategoryCommand());
            LoadingCommand = new Command(async () => await ExecuteLoadMoreCommand());

            leaveLobbyCommand = new Command<object>(async (arg) => await ExecuteLeaveLobbyCommand(arg));
            sqlDB = new SqlDB();
            // The stored user is read once, at construction; OnEndSession takes its user_id from
            // here.
            this.UserData = sqlDB.GetUserInfo();
            this.EndSessionCommand = new Command<bool>((bool outlobby) => this.OnEndSession(outlobby));
            this.outlobbyCommand = new Command<object>(async (arg) => this.ExecuteOutLobbyQueueCommand(arg));
            
        }
        /// <summary>
        /// Expects a Dictionary&lt;string,int&gt;, and missing keys read as 0. A lobby_id of 0
        /// falls back to Lobby_ID, so lobby_id 0 with Lobby_ID 7 quits lobby 7. On success both
        /// Settings lobby flags are cleared. Any exception, including a wrong argument type, yields
        /// false.
        /// </summary>
        private async Task<bool> ExecuteOutLobbyQueueCommand(object paras)
        {
            bool return_value = false;
            try
            {
                if (Lobby_ID >= 0)
                {
                    int user_id = 0;
                    int lobby_id = 0;
                    Dictionary<string, int> values = (Dictionary<string, int>)paras;
                    values.TryGetValue("user_id", out user_id);
                    values.TryGetValue("lobby_id", out lobby_id);
                    int lobbyid =  lobby_id == 0 ? Lobby_ID : lobby_id;
                    return_value = await DataStore.OutLobbyQueueAsync(lobbyid, user_id, true);
                    if (return_value)
                    {
                        Helpers.Settings.HasLobbyRoom = 0;
                        Helpers.Settings.HasLobbyRoomQueue = false;
                    }
                }

            }
            catch (Exception ex)
            {
            }
            return return_value;
        }

        /// <summary>
        /// Expects a Dictionary&lt;string,string&gt; with is_hot, pageindex, pagesize and category.
        /// A failed cast happens before the try and reaches the caller, while a missing or
        /// non-numeric value makes int.Parse throw inside the try and yields false. IsBusy is
        /// cleared on every exit but never set here.
        /// </summary>
        public async Task<bool> ExecuteLoadLobbyListCommand(object arg)

        {
            string is_hot = "";
            string pageindex = "";
            string pagesize = "";
            string category = "";
            Dictionary<string, string> values = (Dictionary<string, string>)arg;
            values.TryGetValue("is_hot", out is_hot);
            values.TryGetValue("pageindex", out pageindex);
            values.TryGetValue("pagesize", out pagesize);
            values.TryGetValue("category", out category);
            try
            {
                var loadbooks = await DataStore.getLobbys(int.Parse(is_hot), category, int.Parse(pageindex), int.Parse(pagesize));
                if (loadbooks.code == 1)
                {

                    // Dictionary.Add throws if the category is already loaded. The throw is caught
                    // and the result is false, so reload only after
                    // ExecuteLoadLobbyCategoryCommand has cleared LobbyList and LobbyListCount.
                    LobbyListCount.Add(category, loadbooks.count);
                    LobbyList.Add(category, loadbooks.data);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // ignored
            }
            finally
            {
                IsBusy = false;
            }
            return false;
        }
        /// <summary>
        /// Empties LobbyList, LobbyListCount and the bound category collection only when the
        /// service returns a list, so a failed request keeps the old data. The names are then
        /// copied in the order received.
        /// </summary>
        public async Task<bool> ExecuteLoadLobbyCategoryCommand()
        {
            try
            {
                IEnumerable<string> category = await DataStore.getLobbyCategory(true);
                if (null != category)
                {
                    LobbyList.Clear();
                    LobbyListCount.Clear();
                    LobbysCategory.Clear();
                    foreach (var cate in category)
                    {
                        LobbysCategory.Add(cate);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                // ignored
            }

            return false;
        }

        /// <summary>
        /// Pages the current category with is_hot 0 and a page size of 6. A stored page index above
        /// 0 is advanced by one, so 2 requests page 3, while a missing or 0 index requests page 0.
        /// New rooms are appended to the list already cached for the category, so this expects
        /// ExecuteLoadLobbyListCommand to have loaded that category first.
        /// </summary>
        private async Task ExecuteLoadMoreCommand()
        {
            IsBusy = true;
            var is_hot = "0";
            var pageindex = 0;
            var pagesize = "6";
            var category = CurrentLobbyCategory;
            CurrentLobbyPageIndex.TryGetValue(CurrentLobbyCategory, out pageindex);
            pageindex = pageindex > 0 ? pageindex + 1 : pageindex;

            try
            {
                var loadbooks = await DataStore.getLobbys(int.Parse(is_hot), category, pageindex, int.Parse(pagesize));

                if (loadbooks.code == 1)
                {
                    var a = new List<LobbysDataItem>();
                    LobbyList.TryGetValue(category, out a);
                    foreach (var item in loadbooks.data)
                    {
                        a.Add(item);
                    }
                    LobbyList[category] = a;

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
        /// Expects a Dictionary&lt;string,int&gt; with user_id, is_kick and lobby_id, each 0 when
        /// absent, and passes 0 as the service's last argument. Success clears only
        /// HasLobbyRoomQueue and leaves HasLobbyRoom as it was, unlike ExecuteOutLobbyQueueCommand.
        /// </summary>
        private async Task<bool> ExecuteLeaveLobbyCommand(object paras)
        {
            bool return_value = false;
            try
            {
                int user_id = 0;
                int is_kick = 0;
                int lobby_id = 0;
                Dictionary<string, int> values = (Dictionary<string, int>)paras;
                values.TryGetValue("user_id", out user_id);
                values.TryGetValue("is_kick", out is_kick);
                values.TryGetValue("lobby_id", out lobby_id);
                return_value = await DataStore.LeaveLobbyQueueAsync(lobby_id, user_id, is_kick, 0);
                if (return_value)
                {
                    Helpers.Settings.HasLobbyRoomQueue = false;
                }
            }
            catch (Exception ex)
            {
            }
            return return_value;
        }
        /// <summary>
        /// The setter raises change notification through SetProperty, so bound views see a replaced
        /// user record.
        /// </summary>
        public UserInfoDB UserData
        {
            get
            {
                return userdata;
            }
            set
            {
                SetProperty(ref userdata, value);
            }
        }
    }
}
