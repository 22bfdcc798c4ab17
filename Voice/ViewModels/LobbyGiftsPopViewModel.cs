/*
 * Backs a lobby gift popup by loading gift lists into bindable collections and sending gifts
 * through the room service. Each command wraps an async method. The main gift load fills a flat
 * list, a list paged into groups of 100, and an overflow list of everything past the first 100
 * items. Backpack items come from the reward service, and lottery gifts and their sub-lists come
 * from further room-service calls. After a send, the numeric result is broadcast through
 * MessagingCenter and the user data is reloaded.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Voice.Models;
using Voice.Services;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Voice.Helpers;
namespace Voice.ViewModels
{
    public class LobbyGiftsPopViewModel : BaseViewModel
    {
        /// <summary>
        /// Both services are created in the constructor and exposed as public fields, so callers
        /// can reach them directly.
        /// </summary>
        public RoomService DataStore;
        public RewardService DataStoreReward;
        private ObservableCollection<CheckedProductData> gifs;
        /// <summary>
        /// Holds every gift from the last main load, each wrapped as a CheckedProductData.
        /// </summary>
        public ObservableCollection<CheckedProductData> Gifts { get { return gifs; } set { SetProperty(ref gifs, value); } }
        private ObservableCollection<GifsPageListLobby> gifs_group;
        /// <summary>
        /// Holds the pages of up to 100 gifts built by ExecuteLoadGiftsCommand, one entry per page.
        /// </summary>
        public ObservableCollection<GifsPageListLobby> Gifts_Group { get { return gifs_group; } set { SetProperty(ref gifs_group, value); } }

        public Command LoadGiftsCommand { get; set; }
        public Command SendGiftsCommand { get; set; }
        public Command GetUserDataCommand { get; set; }

        private UserDataData userdata;
        public UserDataData UserData { get { return userdata; } set { SetProperty(ref userdata, value); } }
       
        private UserInfoDB clientuserdata;

        public UserInfoDB ClientUserData
        {
            get { return clientuserdata; }
            set { SetProperty(ref clientuserdata, value); }
        }
        private SqlDB sqlDB;
        private ObservableCollection<LobbyQueueData> _gift_users;
        public ObservableCollection<LobbyQueueData> Gift_Users
        {
            get { return _gift_users; }
            set { SetProperty(ref _gift_users, value); }
        }
        private ProductData gif;
        public ProductData GiftInfo
        {
            get { return gif; }
            set { SetProperty(ref gif, value); }
        }
        private IEnumerable<ProductData> gifs_group_wpf;
        /// <summary>
        /// Starts as an empty ObservableCollection, but after a load it holds the first page as a
        /// deferred Skip/Take sequence over the service result.
        /// </summary>
        public IEnumerable<ProductData> Gifts_Group_WPF
        {
            get { return gifs_group_wpf; }
            set { SetProperty(ref gifs_group_wpf, value); }
        }
        private ObservableCollection<ProductData> gifs_group_wpf_more;
        /// <summary>
        /// Receives only gifts at position 100 and beyond in the main load, which is the part the
        /// first page does not cover.
        /// </summary>
        public ObservableCollection<ProductData> Gifts_Group_WPF_MORE
        {
            get { return gifs_group_wpf_more; }
            set { SetProperty(ref gifs_group_wpf_more, value); }
        }
        private bool _IsSelectAll;
        public bool IsSelectAll
        {
            get { return _IsSelectAll; }
            set { SetProperty(ref _IsSelectAll , value); }
        }
        private ObservableCollection<CheckedProductData> gifs_backpack;
        public ObservableCollection<CheckedProductData> Gifs_Backpack
        {
            get { return gifs_backpack; }
            set { SetProperty(ref gifs_backpack, value); }
        }

        public Command LoadGiftsBackpackCommand { get; set; }

        private ObservableCollection<CheckedProductData> gifslottery;

        public ObservableCollection<CheckedProductData> GiftsLottery
        {
            get { return gifslottery; }
            set { SetProperty(ref gifslottery, value); }
        }

        public Command LoadGiftsByLotteryCommand { get; set; }
        public Command LoadGiftsByLotterySubListCommand { get; set; }

        private ObservableCollection<ProductData> gifslotterysub;
        /// <summary>
        /// Items here have product_cost already multiplied by product_rate when they are added.
        /// </summary>
        public ObservableCollection<ProductData> GiftsLotterySub
        {
            get { return gifslotterysub; }
            set { SetProperty(ref gifslotterysub, value); }
        }
        private bool _IsLotterySubShow;
        public bool IsLotterySubShow
        {
            get
            {
                return _IsLotterySubShow;
            }
            set { SetProperty(ref _IsLotterySubShow, value); }
        }
        /// <summary>
        /// Creates the services, all collections and commands, and reads the local user record, so
        /// every bound collection is non-null before the view attaches.
        /// </summary>
        public LobbyGiftsPopViewModel()
        {
            DataStore = new RoomService();
            DataStoreReward = new RewardService();
            Gifts = new ObservableCollection<CheckedProductData>();
            Gifs_Backpack = new ObservableCollection<CheckedProductData>();
            Gifts_Group = new ObservableCollection<GifsPageListLobby>();

            Gifts_Group_WPF = new ObservableCollection<ProductData>();
            Gifts_Group_WPF_MORE = new ObservableCollection<ProductData>();

            LoadGiftsCommand = new Command(async (arg) => await ExecuteLoadGiftsCommand(arg));
            SendGiftsCommand = new Command(async (arg) => await ExecuteSendGiftsCommand(arg));
            GetUserDataCommand = new Command(async () => await ExecuteGetUserDataCommand());
            LoadGiftsBackpackCommand = new Command(async () => await ExecuteLoadGiftsBackpackCommand());
            sqlDB = new SqlDB();
            // Reads the stored user info synchronously once, at construction.
            ClientUserData = sqlDB.GetUserInfo();

            Gift_Users = new ObservableCollection<LobbyQueueData>();
            GiftInfo = new ProductData();
            GiftsLottery = new ObservableCollection<CheckedProductData>();
            LoadGiftsByLotteryCommand = new Command(async (arg) => await ExecuteLoadGiftsByLotteryCommand(arg));
            GiftsLotterySub = new ObservableCollection<ProductData>();
            LoadGiftsByLotterySubListCommand = new Command(async (arg) => await ExecuteLoadGiftsByLotterySubListCommand(arg));
        }
        /// <summary>
        /// Skips the call while another main load holds IsBusy, then reloads all three main-list
        /// collections from the service.
        /// </summary>
        async Task ExecuteLoadGiftsCommand(object arg)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Without an argument the gift type is 8. A non-numeric argument throws, the empty
                // catch absorbs it, and finally resets IsBusy.
                int gift_type = arg != null ? int.Parse(arg.ToString()) : 8;
                var gifts = await DataStore.GetGifts(gift_type, true);
                if (gifts != null)
                {
                    Gifts.Clear();
                    Gifts_Group.Clear();
                    Gifts_Group_WPF_MORE.Clear();
                }
                int index = 0;
                foreach (var gift in gifts)
                {
                    Gifts.Add(new CheckedProductData(gift));
                    // With 250 gifts, indices 0 to 99 go only to Gifts, while indices 100 to 249
                    // (150 items) also go to Gifts_Group_WPF_MORE.
                    if (index > 99)
                    {
                        Gifts_Group_WPF_MORE.Add(gift);
                    }
                    index++;

                }
                if (gifts != null)
                {
                    // Makes a page for each block of 100. With 250 gifts, i runs 0, 1 and 2,
                    // giving pages of 100, 100 and 50 items. An empty result adds no pages.
                    for (int i = 0; i * 100 < gifts.Count(); i++)
                    {
                        var giftsgroup = gifts.Skip(i * 100).Take(100);
                        Gifts_Group.Add(new GifsPageListLobby { Page_Index = i, Gif_Lists = giftsgroup });
                        if (i == 0)
                        {
                            // Only page 0 is published to Gifts_Group_WPF. It replaces the whole
                            // property instead of filling the existing collection.
                            Gifts_Group_WPF = giftsgroup;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Releasing IsBusy here lets the next load run even when this one failed.
                IsBusy = false;
            }
        }

        static readonly object SendGiftLockObj = new object();
        /// <summary>
        /// Expects a Dictionary&lt;string,string&gt; argument carrying to_users, product_id,
        /// product_count, room_id, send_type and send_user_type. Any parse or cast failure is
        /// swallowed, so no message is sent and user data is not refreshed.
        /// </summary>
        async Task ExecuteSendGiftsCommand(object arg)
        {
            try
            {
                Console.WriteLine("-----------------ExecuteSendGiftsCommand:" + DateTime.Now.Ticks.ToString());
                string to_users = ""; string product_id = ""; string product_count = ""; string room_id = ""; string send_type = "0"; 
                string send_user_type = "0";
                var dic_arg = (Dictionary<string, string>)arg;
                // TryGetValue writes null to the out variable when a key is missing, which
                // overwrites the initial values. Only send_user_type is restored to "0"
                // afterwards. A missing numeric key makes int.Parse throw.
                dic_arg.TryGetValue("to_users", out to_users);
                dic_arg.TryGetValue("product_id", out product_id);
                dic_arg.TryGetValue("product_count", out product_count);
                dic_arg.TryGetValue("room_id", out room_id);
                dic_arg.TryGetValue("send_type", out send_type);
                dic_arg.TryGetValue("send_user_type", out send_user_type);

                send_user_type = send_user_type == null ? "0" : send_user_type;

                string ret = "0";
                

                // Restarts the lobby heartbeat ticket before the request is made.
                LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
                // A send_type of "2" goes to the lobby endpoint, which also takes send_user_type.
                // Any other value, including null, goes to SendGifts.
                if (send_type == "2")
                {
                    ret = await DataStore.SendLobbyGifts(to_users, int.Parse(product_id), int.Parse(product_count), int.Parse(room_id), forceRefresh: true, send_user_type: int.Parse(send_user_type));
                }
                else
                {
                    ret = await DataStore.SendGifts(to_users, int.Parse(product_id), int.Parse(product_count), int.Parse(room_id), forceRefresh: true);
                }
                // Subscribers to "SENDGIFT_SUCCESS" receive the service result parsed as int. A
                // non-numeric result throws before the message and the refresh below.
                MessagingCenter.Send(this, "SENDGIFT_SUCCESS", int.Parse(ret));
                // Reloads UserData through its command once the send has returned.
                GetUserDataCommand.Execute(null);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Requests user data with forceRefresh set. A null response keeps the previous UserData.
        /// </summary>
        async Task ExecuteGetUserDataCommand()
        {
            try
            {
                var rsp = await new UserService().GetUserDataAsync(true);
                if (rsp != null)
                    UserData = rsp;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads backpack packages of type 0 and converts each reward into a ProductData, so the
        /// view can show them like gifts.
        /// </summary>
        async Task ExecuteLoadGiftsBackpackCommand()
        {
            try
            {
                int type_id = 0;
                var packages = await DataStoreReward.getMyPageages(type_id);
                if (packages != null)
                {
                    Gifs_Backpack?.Clear();
                    // The list is cleared only when the service returned a non-null result, so a
                    // failed call leaves the old items visible.
                    foreach (var item  in packages)
                    {
                        var product = new ProductData()
                        {
                            product_id = item.reward_id,
                            product_name = item.reward_name,
                            product_img = item.reward_img,
                            product_count = item.reward_num + ""
                        };
                        // Items start unchecked, and product_count_Desc shows the same string as
                        // product_count, e.g. reward_num 3 becomes "3".
                        Gifs_Backpack.Add(new CheckedProductData() { IsChecked =false,ProductData = product, product_count_Desc = product.product_count });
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

        /// <summary>
        /// Without an argument the lottery gift type is 10. The list is replaced only when the
        /// result is non-empty, so an empty response keeps the previous items.
        /// </summary>
        async Task ExecuteLoadGiftsByLotteryCommand(object arg)
        {
            try
            {
                int gift_type = arg != null ? int.Parse(arg.ToString()) : 10;
                var gifts = await DataStore.GetGifts(gift_type, true);
                if (gifts != null && gifts.Any())
                {
                    GiftsLottery.Clear();
                    foreach (var gift in gifts)
                    {
                        GiftsLottery.Add(new CheckedProductData(gift));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        async Task ExecuteLoadGiftsByLotterySubListCommand(object arg)
        {
            try
            {
                int top_begin_id = arg != null ? int.Parse(arg.ToString()) : 0;
                // The argument is the parent id, defaulting to 0. As with the lottery list, an
                // empty or null result leaves GiftsLotterySub unchanged.
                var gifts = await DataStore.GetGiftsByParentID(top_begin_id, 10 );
                if (gifts != null && gifts.Any())
                {
                    GiftsLotterySub.Clear();
                    foreach (var gift in gifts)
                    {
                        // Scales the returned objects in place, e.g. cost 5 and rate 2 becomes 10.
                        // Reusing the same objects elsewhere would show the scaled value.
                        gift.product_cost = gift.product_cost * gift.product_rate;
                        GiftsLotterySub.Add(gift);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
    /// <summary>
    /// One page of the main gift list, with a zero-based Page_Index matching the Skip offset
    /// divided by 100.
    /// </summary>
    public class GifsPageListLobby
    {
        public int Page_Index { get; set; }
        public IEnumerable<ProductData> Gif_Lists { get; set; }

    }

    public class CheckedGiftsPageListLobby : GifsPageListLobby
    {
        /// <summary>
        /// The new modifier hides the base Gif_Lists with separate storage, so code holding a
        /// GifsPageListLobby reference reads the base property, not this one.
        /// </summary>
        public new IEnumerable<CheckedProductData> Gif_Lists { get; set; }
    }

    public class GiftsTemplateSelector : DataTemplateSelector
    {
        public DataTemplate GiftTemplate { get; set; }
        /// <summary>
        /// Returns GiftTemplate for every item, whatever the item or container.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return GiftTemplate;
        }
    }
}
