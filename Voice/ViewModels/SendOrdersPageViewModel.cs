/*
 * Backs a page that posts orders to a room and picks the hobby for them. The constructor reads the
 * local user record once and wires four commands. The hobby load fills Hobbys, DefaultHobby and
 * the grouped Games, and the detail load fills HobbyDetail for one hobby id. Both send commands
 * read their values from a string dictionary, call RoomService with Room_ID, and report through
 * the same "SENDORDER_SUCCESS" message with a bool. Every method here except the detail load
 * checks the shared IsBusy flag, so a call made while another runs returns at once and posts
 * nothing.
 */
using System;
using System.Collections.Generic;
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
    public class SendOrdersPageViewModel : BaseViewModel
    {
        private UserInfoDB user;
        public UserInfoDB User
        {
            get { return user; }
            set { SetProperty(ref user, value); }
        }
        
        public Command sendOrderCommand { get; set; }
        public Command sendSystemOrderCommand { get; set; }
        public Command GetHobbyCommand { get; set; }
        public Command GetHobbyDetailCommand { get; set; }

        /// <summary>
        /// Used by both send commands and the queue methods; the hobby loads create their own
        /// BaseService instead.
        /// </summary>
        public RoomService DataStore;
        /// <summary>
        /// Sent with every order; it stays 0 unless the page assigns it before a send.
        /// </summary>
        public int Room_ID;
        public ObservableCollection<HobbyData> Hobbys { get; set; } = new ObservableCollection<HobbyData>();
        public ObservableCollection<HobbyDetailData> HobbyDetail { get; set; } = new ObservableCollection<HobbyDetailData>();
        /// <summary>
        /// Selects DefaultHobby during the hobby load by comparison with each item's hb_id parsed
        /// as an int.
        /// </summary>
        public int Hobby_ID = 1;

        private HobbyData defaultHobby;
        public HobbyData DefaultHobby
        {
            get
            {
                return defaultHobby;
            }
            set
            {
                SetProperty(ref defaultHobby, value);
            }
        }

        
        /// <summary>
        /// Groups for the hobby picker, keyed by hb_type, built from the loaded hobbies plus one
        /// leading synthetic entry.
        /// </summary>
        private IGrouping<string, HobbyData>[] games;

        public IGrouping<string, HobbyData>[] Games
        {
            get { return games; }
            set { SetProperty(ref games, value); }
        }

        public SendOrdersPageViewModel()
        {
            SqlDB db = new SqlDB();
            User = db.GetUserInfo();

            DataStore = new RoomService();
            sendOrderCommand = new Command(async (arg)=> await ExecuteSendOrderCommand(arg));
            GetHobbyCommand = new Command(async () => await ExecuteGetHobbyDataCommandAsync());
            GetHobbyDetailCommand = new Command(async (arg)=>await ExecuteGetHobbyDetailDataCommand(arg));
            sendSystemOrderCommand = new Command(async (arg)=>await ExecuteSendSystemOrderAsyncCommand(arg));
        }

        /// <summary>
        /// Expects a Dictionary&lt;string,string&gt;; any other argument type throws on the cast,
        /// so nothing is sent and a false SENDORDER_SUCCESS message is posted.
        /// </summary>
        async Task ExecuteSendOrderCommand(object datas)
        {
            // A send dropped here posts no SENDORDER_SUCCESS, so a page waiting on that message
            // hears nothing for this call.
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                string HbId = "1";
                string HdPrice = "";
                string SearchRange_Max = "";
                string SearchRange_Min = "";
                string Sex = "0";
                string Desc = "";
                // Refresh is never read from the dictionary in this method, so a plain order
                // always sends it empty; the system send reads it.
                string Refresh = "";
                
                // TryGetValue writes null into the out variable when a key is missing, so the
                // defaults above are lost; a missing Hbid, Sex or range key makes int.Parse throw
                // and the send aborts with false posted.
                var pairs =  (Dictionary<string, string>)datas;
                pairs.TryGetValue("Hbid", out HbId);
                pairs.TryGetValue("Hdps", out HdPrice);               
                pairs.TryGetValue("Sex", out Sex);
                // Keys are matched exactly, so the page must use the "SerarchRange_Max" and
                // "SerarchRange_Min" spellings as written here.
                pairs.TryGetValue("SerarchRange_Max", out SearchRange_Max);
                pairs.TryGetValue("SerarchRange_Min", out SearchRange_Min);
                pairs.TryGetValue("Desc", out Desc);

                bool result = false;
                // Only HbId, the two range values and Sex are parsed; a non-numeric value such as
                // "abc" throws FormatException and lands in the catch. HdPrice and Desc pass
                // through as strings, null when their keys are missing.
                result = await DataStore.SendOrderAsync(Room_ID, int.Parse(HbId), HdPrice, int.Parse(SearchRange_Min), int.Parse(SearchRange_Max), int.Parse(Sex), Refresh, Desc, true);

                // Only reached on a completed call; on an exception the catch below posts false.
                MessagingCenter.Send(this, "SENDORDER_SUCCESS", result);

                 return;
            }
            catch (Exception)
            {
                 MessagingCenter.Send(this, "SENDORDER_SUCCESS", false);
                 return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Joins a queue through CSInQueueAsync. Only a true result posts "CSINQUEUESUCCESS", with
        /// a newly built BossOrdersNullPage as the sender, so subscribers must register for that
        /// sender type. False results and exceptions post nothing.
        /// </summary>
        async Task ExecuteInCSQueueCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                if (await DataStore.CSInQueueAsync(true))
                {
                    MessagingCenter.Send(new BossOrdersNullPage(false), "CSINQUEUESUCCESS");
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
        /// <summary>
        /// Leaves the queue with a fixed 0 argument; the service result is discarded and failures
        /// are swallowed without a message.
        /// </summary>
        async Task ExecuteOutCSQueueCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                await DataStore.CSOutQueueAsync(0, true);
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

        public async Task ExecuteGetHobbyDataCommandAsync()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // This local BaseService hides the RoomService field for the rest of the method.
                BaseService DataStore = new BaseService();
                var _data = await DataStore.GetHobbyAsync(200, true);
                // A null result leaves Hobbys, DefaultHobby and Games unchanged and sends no
                // HobbysComplete.
                if (_data != null)
                {
                    var mydata = new ObservableCollection<HobbyData>();
                    // Synthetic first entry with hb_id "0". It goes only into the grouping list,
                    // not into Hobbys, so it can never become DefaultHobby.
                    mydata.Add(new HobbyData()
                    {
                        hb_id="0",
                        hb_type = "全部"
                    });
                    foreach (var x in _data)
                    {
                        // Hobbys is appended to without clearing, so it accumulates the items of
                        // every successful load.
                        Hobbys.Add(x);
                        mydata.Add(x);
                        // A non-numeric hb_id throws, and the catch ends the load with the items
                        // added so far but no Games and no completion message. When several items
                        // match Hobby_ID, the last one wins.
                        if (int.Parse(x.hb_id) == Hobby_ID)
                        {
                            DefaultHobby = x;
                        }
                    }
          
                    // GroupBy keeps groups in order of first appearance, so the synthetic entry's
                    // group comes first. Example: A(type X), B(type Y), C(type X) give
                    // [synthetic], X:[A, C], Y:[B]. The Select is an identity projection.
                    IEnumerable<IGrouping<string, HobbyData>> query = mydata
                        .GroupBy(m => m.hb_type)
                        .Select(g => g);

                    Games = query.ToArray();
                    // Sent only after Games is set, so subscribers can read Hobbys, DefaultHobby
                    // and Games when it arrives.
                    MessagingCenter.Send(this, "HobbysComplete");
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

        /// <summary>
        /// Accepts any object whose ToString parses as an int. It ignores IsBusy, so it can run
        /// alongside the other loads, and it returns true on every path, including failures.
        /// </summary>
        public async Task<bool> ExecuteGetHobbyDetailDataCommand(object hb_id)
        {
            try
            {
                BaseService DataStore = new BaseService();
                var _userInfoHobby = await DataStore.GetHobbyDetailAsyn(int.Parse(hb_id.ToString()), true);
                if (_userInfoHobby != null)
                {
                    // Cleared only after a non-null result arrives, so a null result or a failed
                    // call keeps the previous details.
                    HobbyDetail.Clear();
                    foreach (var x in _userInfoHobby)
                    {
                        HobbyDetail.Add(x);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return true;
            }
        }

        //发送系统招呼
        async Task ExecuteSendSystemOrderAsyncCommand(object datas)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                object obj = new object();
                // Same dictionary handling as a plain order, except that Refresh is also read and
                // HbId is passed as a string, so only the range values and Sex are parsed.
                string HbId = "1";
                string HdPrice = "";
                string SearchRange_Max = "";
                string SearchRange_Min = "";
                string Sex = "0";
                string Desc = "";
                string Refresh = "";

                var pairs = (Dictionary<string, string>)datas;
                pairs.TryGetValue("Hbid", out HbId);
                pairs.TryGetValue("Hdps", out HdPrice);
                pairs.TryGetValue("Sex", out Sex);
                pairs.TryGetValue("SerarchRange_Max", out SearchRange_Max);
                pairs.TryGetValue("SerarchRange_Min", out SearchRange_Min);
                pairs.TryGetValue("Desc", out Desc);
                pairs.TryGetValue("Refresh", out Refresh);

                var result =await DataStore.SendSystemOrderAsync(Room_ID, HbId, HdPrice, int.Parse(SearchRange_Min), int.Parse(SearchRange_Max), int.Parse(Sex), Refresh, Desc, true);
               
                // Success here means the service returned a non-null object rather than true. The
                // page gets the same message name and argument type as for a plain order, so it
                // cannot tell the two apart.
                if (result!=null)
                {
                    MessagingCenter.Send(this, "SENDORDER_SUCCESS", true);
                }
                else
                {
                    MessagingCenter.Send(this, "SENDORDER_SUCCESS", false);
                }
                return;
            }
            catch (Exception)
            {
                MessagingCenter.Send(this, "SENDORDER_SUCCESS", false);
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
