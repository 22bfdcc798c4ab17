/*
 * Backs a gift-reward popup. It loads the gift catalogue from RoomService into two observable
 * collections, sends a chosen gift, and fetches the user's balance. Results reach the view either
 * through the bound collections or through MessagingCenter messages that use a RewardPopPage as
 * sender, so the page learns of a sent gift or a balance by subscribing. Load and send share
 * IsBusy, so while one of them runs the other returns at once.
 */
using DLToolkit.Forms.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /**
     * @Description: 奖励弹出页面
     */
    public class RewardPopViewModel: BaseViewModel
    {
        /// <summary>
        /// RoomService used for both loading the catalogue and sending a gift; each view model
        /// instance creates its own.
        /// </summary>
        public RoomService DataStore = new RoomService();
        
        /// <summary>
        /// Backing field for Gifts; each item wraps one catalogue entry in a CheckedProductData.
        /// </summary>
        private ObservableCollection<CheckedProductData> gifs;
        private ObservableCollection<ProductData> gifs_group;
        
        public decimal userMoney;

        public ObservableCollection<CheckedProductData> Gifts
        {
            get { return gifs; }
            set { SetProperty(ref gifs, value); }
        }

        public ObservableCollection<ProductData> Gifts_Group
        {
            get { return gifs_group; }
            set { SetProperty(ref gifs_group, value); }
        }


        public Command LoadGiftsCommand { get; set; }
        public Command SendGiftsCommand { get; set; }

        public Command GetUserDataCommand { get; set; }

        
        /// <summary>
        /// The collections are created before any command can run, so the load command always has
        /// non-null targets to add to.
        /// </summary>
        public RewardPopViewModel()
        {
            
            Gifts = new ObservableCollection<CheckedProductData>();
            
            Gifts_Group = new ObservableCollection<ProductData>();
            
            //加载礼品，正常
            LoadGiftsCommand = new Command(async () => await ExecuteLoadGiftsCommand());
            
            //发送礼物
            SendGiftsCommand =
                new Command<object>(async (object arg) => await ExecuteSendGiftsCommand(arg));
            
            GetUserDataCommand = new Command(async () => await GetUserMoneyDataCommand());
            
        }

        /// <summary>
        /// Appends each gift from a forced refresh to Gifts and, in server order, to Gifts_Group.
        /// Neither collection is cleared first, so each run appends the full catalogue again.
        /// </summary>
        async Task ExecuteLoadGiftsCommand()
        {
            // Returns at once while another load or send holds IsBusy.
            if (IsBusy)
                return;

            IsBusy = true;
            
            try
            {
                var gifts = await DataStore.GetGifts(forceRefresh: true);
                
                foreach (var gift in gifts)
                {
                    Gifts.Add(new CheckedProductData(gift));
                }
                
                if (gifts != null)
                {
                    // Groups are built two gifts at a time: for 5 gifts, i runs 0, 1, 2 and takes
                    // gifts 0-1, 2-3 and 4. Each gift is appended, so the list keeps server order.
                    for (int i = 0; i * 2 < gifts.Count(); i++)
                    {
                        foreach (ProductData gift in gifts.Skip(i * 2).Take(2))
                        {
                            Gifts_Group.Add(gift);
                        }
                    }
                }
                    
                    
            }
            catch (Exception) { }
            finally
            {
                // Runs on success and on failure, so a service error cannot leave the view model
                // stuck busy; the error itself is discarded by the empty catch.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Expects arg to be a Dictionary&lt;string,string&gt; with keys to_users, product_id,
        /// product_count, room_id and dynamic_id. A missing dynamic_id becomes 0 through
        /// Convert.ToInt64(null), while a missing or non-numeric id passed to int.Parse throws and
        /// ends the command with no message sent.
        /// </summary>
        async Task ExecuteSendGiftsCommand(object arg)
        {
            if (IsBusy)
                return;

            IsBusy = true;
            
            try
            {
     
                string to_users = "";
                string product_id = "";
                string product_count = "";
                string room_id = "";
                string dynamic_id = "";
                var sendGift = (Dictionary<string, string>)arg;
                sendGift.TryGetValue("to_users",out to_users);
                sendGift.TryGetValue("product_id",out product_id);
                sendGift.TryGetValue("product_count",out product_count);
                sendGift.TryGetValue("room_id",out room_id);
                sendGift.TryGetValue("dynamic_id",out dynamic_id);

                var sendResult = await DataStore.SendGift(to_users
                    ,int.Parse(product_id)
                    , int.Parse(product_count)
                    , int.Parse(room_id)
                    , Convert.ToInt64(dynamic_id), true);
                
                var intPage = new RewardPopPage();
                // The string returned by SendGift is parsed as an int and broadcast under
                // SENDGIFT_SUCCESS; non-numeric text makes int.Parse throw, and then nothing is
                // sent. The new page instance serves only as the typed sender argument.
                MessagingCenter.Send<RewardPopPage, int>(intPage, "SENDGIFT_SUCCESS", int.Parse(sendResult));
                    
                    
            }
            catch (Exception) { }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Fetches balance data through a new UserService and hands it to subscribers of the
        /// userdata message rather than storing it on the view model.
        /// </summary>
        async Task GetUserMoneyDataCommand()
        {
            try
            {
                var services = new UserService();
                var userData = await services.GetUserMoneyDataAsync(true);
                var intPage = new RewardPopPage();
                MessagingCenter.Send<RewardPopPage, UserDataData>(intPage, "userdata", userData);

            }
            catch (Exception) { }
            finally
            {
                IsBusy = false;
            }
        }

    }
}
