/*
 * Backs a dress-up screen: it pulls the user's frame lists from UserService and copies them into
 * bound collections of MyDressUpModel, saves the frame held in frameUrl as the head, card, enter
 * or pop frame, loads backpack items from RewardService, and spends rewards. IsBusy is the shared
 * guard: most commands return at once while it is set and clear it in finally, so a second tap
 * during a call is dropped. Results reach views through MessagingCenter messages sent from this
 * instance ("getWallet", "sethead", "usereward") and through change notices raised by SetProperty.
 * frameUrl must be assigned before any save command runs, since each one posts it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using Plugins.Toast;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class MyDressUpViewModel : BaseViewModel
    {
        public UserService DataStore;
        public RewardService RewardDataStore;
        public string code;
        /// <summary>
        /// Last reply from GetUserFrameAsync; GetFramesCommand copies the ten public lists below
        /// from it.
        /// </summary>
        private UserFrameType userFrames { get; set; }
        public List<UserFrameData> entergod { get; set; }
        public List<UserFrameData> entervip { get; set; }
        public List<UserFrameData> popgod { get; set; }
        public List<UserFrameData> popvip { get; set; }
        public List<UserFrameData> headgod { get; set; }
        public List<UserFrameData> headvip { get; set; }
        public List<UserFrameData> headchip { get; set; }
        public List<UserFrameData> cardgod { get; set; }
        public List<UserFrameData> cardvip { get; set; }
        public List<UserFrameData> cardchip { get; set; }
        /// <summary>
        /// Backing field of MyBackpacksHead; assign through the property so bound views get a
        /// change notice.
        /// </summary>
        public ObservableCollection<RewardPackageItem> myBackpackshead;
        public ObservableCollection<RewardPackageItem> myBackpackscard;
        /// <summary>
        /// Holds the last backpack item seen with reward_type 1 and product_usetype 6; it starts as
        /// an empty RewardPackageItem from the constructor and keeps its old value if a later load
        /// has no such item.
        /// </summary>
        public RewardPackageItem myChipHeadNum;
        public RewardPackageItem myChipCardNum;
        private UserDataData _wallet;
        /// <summary>
        /// Frame chosen by the view; every Set*Frame command posts this value to the service, and
        /// the head variant also writes it into the local user record.
        /// </summary>
        public string frameUrl;
        public Command GetFrameCommand { get; set; }
        public Command SetHeadFrameCommand { get; set; }
        public Command SetCardFrameCommand { get; set; }
        public Command SetPopFrameCommand { get; set; }
        public Command SetEnterFrameCommand { get; set; }
        public Command GetMyBackpackCommand { get; set; }
        public ObservableCollection<RewardPackageItem> MyBackpacksHead
        {
            get { return myBackpackshead; }
            set
            {
                SetProperty(ref myBackpackshead, value);
            }
        }
        public ObservableCollection<RewardPackageItem> MyBackpacksCard
        {
            get { return myBackpackscard; }
            set
            {
                SetProperty(ref myBackpackscard, value);
            }
        }
        public RewardPackageItem MyChipHeadNum
        {
            get => myChipHeadNum;
            set => SetProperty(ref myChipHeadNum, value);
        }
        public RewardPackageItem MyChipCardNum
        {
            get => myChipCardNum;
            set => SetProperty(ref myChipCardNum, value);
        }
        public UserDataData wallet
        {
            get => _wallet;
            set => SetProperty(ref _wallet, value);
        }
        public Command UseRewardCommand { get; set; }
        public Command GetWalletCommand { get; set; }

        //=====myheadup======
        public ObservableCollection<MyDressUpModel> MyPopGod { get; set; } = new ObservableCollection<MyDressUpModel>();
        /// <summary>
        /// These ten collections are created once, then cleared and refilled in place by
        /// GetFramesCommand, so bindings made at startup keep seeing the same instances.
        /// </summary>
        public ObservableCollection<MyDressUpModel> MyPopVip { get; set; } = new ObservableCollection<MyDressUpModel>();
        public ObservableCollection<MyDressUpModel> MyEnterGod { get; set; } = new ObservableCollection<MyDressUpModel>();
        public ObservableCollection<MyDressUpModel> MyEnterVip { get; set; } = new ObservableCollection<MyDressUpModel>();
        public ObservableCollection<MyDressUpModel> MyHeadUpGod { get; set; } = new ObservableCollection<MyDressUpModel>();
        public ObservableCollection<MyDressUpModel> MyHeadUpVip { get; set; } = new ObservableCollection<MyDressUpModel>();
        public ObservableCollection<MyDressUpModel> MyHeadUpChip { get; set; } = new ObservableCollection<MyDressUpModel>();
        public ObservableCollection<MyDressUpModel> MyCard { get; set; } = new ObservableCollection<MyDressUpModel>();
        public ObservableCollection<MyDressUpModel> MyVipCard { get; set; } = new ObservableCollection<MyDressUpModel>();
        public ObservableCollection<MyDressUpModel> MyChipCard { get; set; } = new ObservableCollection<MyDressUpModel>();

        /// <summary>
        /// Creates its own service instances and wires each command to a private async method;
        /// GetMyBackpackCommand and UseRewardCommand pass their command argument straight through.
        /// The collections and chip items are set here so bindings find non-null values before the
        /// first load.
        /// </summary>
        public MyDressUpViewModel()
        {
            DataStore = new UserService();
            RewardDataStore = new RewardService();
            this.GetFrameCommand = new Command(async () => await GetFramesCommand());
            this.SetHeadFrameCommand = new Command(async () => await SetUserHeadFrameCommand());
            this.SetCardFrameCommand = new Command(async () => await SetUserCardFrameCommand());
            this.SetEnterFrameCommand = new Command(async () => await SetUserEnterFrameCommand());
            this.SetPopFrameCommand = new Command(async () => await SetUserPopFrameCommand());
            this.GetMyBackpackCommand = new Command(async (arg) => await GetUserBackpackCommand(arg));
            MyBackpacksHead = new ObservableCollection<RewardPackageItem>();
            MyBackpacksCard = new ObservableCollection<RewardPackageItem>();
            this.UseRewardCommand = new Command(async (reward) => await UseReward(reward));
            this.GetWalletCommand = new Command(async () => await GetWalletMoneyCommand());
            MyChipHeadNum = new RewardPackageItem();
            MyChipCardNum = new RewardPackageItem();
        }
        /// <summary>
        /// Fetches the wallet, stores it through the wallet property, then broadcasts it as
        /// "getWallet"; it skips the IsBusy guard, and if the fetch throws, the old wallet stays
        /// and no message goes out.
        /// </summary>
        async Task GetWalletMoneyCommand()
        {
            try
            {
                this.wallet = await this.DataStore.GetUserWalletAsync(true);
                MessagingCenter.Send<MyDressUpViewModel, UserDataData>(this, "getWallet", this.wallet);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Rebuilds the ten bound frame collections from one GetUserFrameAsync call; each category
        /// is cleared, then refilled by mapping product_img, product_name, product_desc,
        /// product_vip and product_id onto UImage, Title, Explain, Vip and Product_ID.
        /// </summary>
        async Task GetFramesCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // One call supplies every category; a null list in the reply throws at its
                // foreach, the catch logs it, and the categories later in this sequence keep their
                // previous contents.
                this.userFrames = await this.DataStore.GetUserFrameAsync(true);
                this.headgod = this.userFrames.headgod;
                MyHeadUpGod.Clear();
                foreach (var item in headgod)
                {
                    MyHeadUpGod.Add(new MyDressUpModel() { UImage = item.product_img, Title = item.product_name, Explain = item.product_desc, Vip = item.product_vip, Product_ID = item.product_id });
                }
                this.headvip = this.userFrames.headvip;
                MyHeadUpVip.Clear();
                foreach (var item in headvip)
                {
                    MyHeadUpVip.Add(new MyDressUpModel() { UImage = item.product_img, Title = item.product_name, Explain = item.product_desc, Vip = item.product_vip, Product_ID = item.product_id });
                }
                this.popvip = this.userFrames.popvip;
                MyPopVip.Clear();
                foreach (var item in popvip)
                {
                    MyPopVip.Add(new MyDressUpModel() { UImage = item.product_img, Title = item.product_name, Explain = item.product_desc, Vip = item.product_vip, Product_ID = item.product_id });
                }
                this.popgod = this.userFrames.popgod;
                MyPopGod.Clear();
                foreach (var item in popgod)
                {
                    MyPopGod.Add(new MyDressUpModel() { UImage = item.product_img, Title = item.product_name, Explain = item.product_desc, Vip = item.product_vip, Product_ID = item.product_id });
                }
                this.entervip = this.userFrames.entervip;
                MyEnterVip.Clear();
                foreach (var item in entervip)
                {
                    MyEnterVip.Add(new MyDressUpModel() { UImage = item.product_img, Title = item.product_name, Explain = item.product_desc, Vip = item.product_vip, Product_ID = item.product_id });
                }
                this.entergod = this.userFrames.entergod;
                MyEnterGod.Clear();
                foreach (var item in entergod)
                {
                    MyEnterGod.Add(new MyDressUpModel() { UImage = item.product_img, Title = item.product_name, Explain = item.product_desc, Vip = item.product_vip, Product_ID = item.product_id });
                }
                this.headchip = this.userFrames.headchip;
                MyHeadUpChip.Clear();
                foreach (var item in headchip)
                {
                    MyHeadUpChip.Add(new MyDressUpModel() { UImage = item.product_img, Title = item.product_name, Explain = item.product_desc, Vip = item.product_vip, Product_ID = item.product_id });
                }
                // The card categories feed differently named collections: cardgod goes to MyCard,
                // cardvip to MyVipCard and cardchip to MyChipCard.
                this.cardgod = this.userFrames.cardgod;
                MyCard.Clear();
                foreach (var item in cardgod)
                {
                    MyCard.Add(new MyDressUpModel() { UImage = item.product_img, Title = item.product_name, Explain = item.product_desc, Vip = item.product_vip, Product_ID = item.product_id });
                }
                this.cardvip = this.userFrames.cardvip;
                MyVipCard.Clear();
                foreach (var item in cardvip)
                {
                    MyVipCard.Add(new MyDressUpModel() { UImage = item.product_img, Title = item.product_name, Explain = item.product_desc, Vip = item.product_vip, Product_ID = item.product_id });
                }
                this.cardchip = this.userFrames.cardchip;
                MyChipCard.Clear();
                foreach (var item in cardchip)
                {
                    MyChipCard.Add(new MyDressUpModel() { UImage = item.product_img, Title = item.product_name, Explain = item.product_desc, Vip = item.product_vip, Product_ID = item.product_id });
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
        /// Posts frameUrl as the head frame. Only when the service returns true does it copy the
        /// value into the local user record and send "sethead" with "success"; a false result or an
        /// exception leaves local data as it was and sends nothing.
        /// </summary>
        async Task SetUserHeadFrameCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                bool res = await this.DataStore.SaveHeadFrameAsync(this.frameUrl, true);
                if (res)
                {
                    // The stored record is read first and only head_frame is changed, so the
                    // object written back carries its other fields as read.
                    SqlDB sql = new SqlDB();
                    UserInfoDB user = sql.GetUserInfo();
                    user.head_frame = this.frameUrl;
                    sql.SetUserInfoDB(user);
                    MessagingCenter.Send<MyDressUpViewModel, string>(this, "sethead", "success");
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
        /// Posts frameUrl as the card frame under the same busy guard; it sends no message for
        /// either result.
        /// </summary>
        async Task SetUserCardFrameCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                bool res = await this.DataStore.SaveCardFrameAsync(this.frameUrl, true);
                if (res)
                {
                    SqlDB sql = new SqlDB();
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
        /// Posts frameUrl as the enter frame; the boolean result is not acted on and no message is
        /// sent.
        /// </summary>
        async Task SetUserEnterFrameCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                bool res = await this.DataStore.SaveEnterFrameAsync(this.frameUrl, true);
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
        /// Posts frameUrl as the pop frame; like the card variant, it sends no message for either
        /// result.
        /// </summary>
        async Task SetUserPopFrameCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                bool res = await this.DataStore.SavePopFrameAsync(this.frameUrl, true);
                if (res)
                {
                    SqlDB sql = new SqlDB();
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
        /// Loads the backpack for the requested type and sorts it into the head and card
        /// collections and the two chip items. It has no IsBusy guard, and the argument is parsed
        /// before the try, so it must be an int or text holding one.
        /// </summary>
        async Task GetUserBackpackCommand(object type)
        {
            int Reward_Type = int.Parse(type.ToString());
            try
            {
                List<RewardPackageItem> result = await this.RewardDataStore.getMyPageages(Reward_Type);
                // A null result leaves all the collections and chip items untouched.
                if (result != null)
                {
                    // Both lists are emptied before sorting, so items with a reward_type other
                    // than 6, 7 or 1 drop out of view.
                    MyBackpacksHead.Clear();
                    MyBackpacksCard.Clear();
                    foreach (RewardPackageItem item in result)
                    {
                        if (item.reward_type == 6)
                        {
                            MyBackpacksHead.Add(item);
                        }
                        else if (item.reward_type == 7)
                        {
                            MyBackpacksCard.Add(item);
                        }
                        else if (item.reward_type == 1)
                        {
                            // For reward_type 1, product_usetype picks the chip slot; when several
                            // items match, the last one wins.
                            if (item.product_usetype == 6)
                            {
                                MyChipHeadNum = item;
                            }
                            if (item.product_usetype == 7)
                            {
                                MyChipCardNum = item;
                            }
                        }
                    }
                    // For a request of 6 or 7, the matching list is then replaced by the whole
                    // result, whatever each item's reward_type. Example: with request 6 and result
                    // [A with reward_type 6, B with reward_type 1 and product_usetype 6], the
                    // first pass gives head [A] and MyChipHeadNum B, this pass gives head [A, B],
                    // and the card list stays empty.
                    if (Reward_Type == 6)
                    {
                        MyBackpacksHead.Clear();
                        foreach (RewardPackageItem item in result)
                        {
                            MyBackpacksHead.Add(item);
                        }
                    }
                    if (Reward_Type == 7)
                    {
                        MyBackpacksCard.Clear();
                        foreach (RewardPackageItem item in result)
                        {
                            MyBackpacksCard.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Spends a reward. The argument must be a Dictionary&lt;string, int&gt;; a missing
        /// "reward_id" or "to_reward_id" key leaves that id at 0 because TryGetValue writes the
        /// default. An argument of the wrong type throws in the cast, is caught, and sends nothing.
        /// </summary>
        async Task UseReward(object reward)
        {
            int reward_id, to_reward_id;
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                reward_id = 0;
                to_reward_id = 0;
                Dictionary<string, int> itemPro = (Dictionary<string, int>)reward;
                itemPro.TryGetValue("reward_id", out reward_id);
                itemPro.TryGetValue("to_reward_id", out to_reward_id);
                // This local code shadows the public field, which the method leaves unchanged.
                string code = await this.RewardDataStore.useReward(reward_id, to_reward_id);
                // A null code sends no message; otherwise a code longer than two characters sends
                // "usereward" with "success", and one of length 0 to 2 sends "error".
                if (code != null)
                {
                    // IsBusy is cleared before messaging so that a handler starting another
                    // guarded command is not turned away; finally clears it again.
                    IsBusy = false;
                    if (code.Length > 2)
                    {
                        MessagingCenter.Send<MyDressUpViewModel, string>(this, "usereward", "success");
                    }
                    else
                    {
                        MessagingCenter.Send<MyDressUpViewModel, string>(this, "usereward", "error");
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
