/*
 * Holds four view models, each of which builds its Command objects in the constructor and runs the
 * async method the command wraps. Each method awaits a service call, stores the result in a
 * bindable property or observable collection, and, where a page must react to the outcome,
 * publishes it through MessagingCenter under a fixed message name. Most methods set the IsBusy
 * flag around the call, and several return early when it is already set, so those operations do
 * not overlap within one view model. Exceptions from the service calls are caught inside the
 * methods and do not reach the command's caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Resources;
using Xamarin.Forms;

using Voice.Models;
using Voice.Views;
using Voice.Services;

namespace Voice.ViewModels
{
    /// <summary>
    /// Loads the current user's data into coderes and reports whether the user has a hobby through
    /// a MessagingCenter message. Both commands share one IsBusy flag, so while one is running the
    /// other does nothing.
    /// </summary>
    public class MyViewModel : BaseViewModel
    {
        public UserService DataStore;

        UserDataData _coderes;

        public UserDataData coderes
        {
            get { return _coderes; }
            set { SetProperty(ref _coderes, value); }
        }

        public Command GetDataCommand { get; set; }
        public Command HasHobbyCommand { get; set; }

        public MyViewModel()
        {
            DataStore = new UserService();
            // The lambdas are async, so Execute returns at the first await. The try/catch in each
            // wrapped method keeps exceptions from escaping this fire-and-forget call.
            GetDataCommand = new Command(async () => await GetUserDataCommand());
            HasHobbyCommand = new Command(async () => await HasUserHobbyCommand());

        }

        async Task GetUserDataCommand()
        {
            // A second tap while a load is in flight is ignored rather than queued.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                coderes = await DataStore.GetUserDataAsync(true);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
            finally
            {
                // Reset in finally so that a failed call does not leave both commands blocked.
                IsBusy = false;
            }
        }

        async Task HasUserHobbyCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                int hashobby = await DataStore.HasUserHobbyAsync(true);
                // Subscribers must register for "hashobby" with MyViewModel as the sender type and
                // an int argument to receive this value.
                MessagingCenter.Send(this, "hashobby", hashobby);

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
    /// <summary>
    /// Loads VIP settings, the wallet, and the user's decoration frames. It also saves a chosen
    /// frame (head, card, enter or pop) to the server, using whatever frameUrl holds at execution
    /// time.
    /// </summary>
    public class MyVipWpfViewModel : BaseViewModel
    {
        public UserService DataStore;

        UserVipData _MyVip;

        public UserVipData MyVip
        {
            get { return _MyVip; }
            set { SetProperty(ref _MyVip, value); }
        }

        string _progress_bar_txt;
        public decimal progress_bar { get; set; }

        public string progress_bar_txt
        {
            get { return _progress_bar_txt; }
            set { SetProperty(ref _progress_bar_txt, value); }
        }

        public readonly MyVipPage vippage;

        public Command GetVipCommand { get; set; }
        public Command GetFrameCommand { get; set; }
        public Command SetHeadFrameCommand { get; set; }
        public Command SetCardFrameCommand { get; set; }
        public Command SetPopFrameCommand { get; set; }
        public Command SetEnterFrameCommand { get; set; }


        //用户可用的个性装扮
        public ObservableCollection<MyDressUpModel> MyPopGod { get; set; } = new ObservableCollection<MyDressUpModel>();
        /// <summary>
        /// Each frame category has a God/Vip pair of display collections that GetFramesCommand
        /// clears and refills. MyCard and MyVipCard hold the card pair.
        /// </summary>
        public ObservableCollection<MyDressUpModel> MyPopVip { get; set; } = new ObservableCollection<MyDressUpModel>();

        public ObservableCollection<MyDressUpModel> MyEnterGod { get; set; } = new ObservableCollection<MyDressUpModel>();
        public ObservableCollection<MyDressUpModel> MyEnterVip { get; set; } = new ObservableCollection<MyDressUpModel>();

        public ObservableCollection<MyDressUpModel> MyHeadUpGod { get; set; } = new ObservableCollection<MyDressUpModel>();
        public ObservableCollection<MyDressUpModel> MyHeadUpVip { get; set; } = new ObservableCollection<MyDressUpModel>();

        public ObservableCollection<MyDressUpModel> MyCard { get; set; } = new ObservableCollection<MyDressUpModel>();
        public ObservableCollection<MyDressUpModel> MyVipCard { get; set; } = new ObservableCollection<MyDressUpModel>();

        /// <summary>
        /// The last frame response. Its eight lists are copied into the public lists below.
        /// </summary>
        private UserFrameType userFrames { get; set; }

        /// <summary>
        /// Must be assigned before any Set*FrameCommand executes, because every save sends this
        /// value. The head and card saves also write it into the local user record.
        /// </summary>
        public string frameUrl;

        public List<UserFrameData> entergod { get; set; }
        public List<UserFrameData> entervip { get; set; }
        public List<UserFrameData> popgod { get; set; }
        public List<UserFrameData> popvip { get; set; }
        public List<UserFrameData> headgod { get; set; }
        public List<UserFrameData> headvip { get; set; }
        public List<UserFrameData> cardgod { get; set; }
        public List<UserFrameData> cardvip { get; set; }

        UserDataData _wallet;

        public UserDataData wallet
        {
            get { return _wallet; }
            set { SetProperty(ref _wallet, value); }
        }

        public Command GetWalletCommand { get; set; }

        public MyVipWpfViewModel()
        {
            DataStore = new UserService();
            GetVipCommand = new Command(async () => await GetVipSettingCommand());
            GetFrameCommand = new Command(async () => await GetFramesCommand());
            SetHeadFrameCommand = new Command(async () => await SetUserHeadFrameCommand());
            SetCardFrameCommand = new Command(async () => await SetUserCardFrameCommand());
            SetEnterFrameCommand = new Command(async () => await SetUserEnterFrameCommand());
            SetPopFrameCommand = new Command(async () => await SetUserPopFrameCommand());
            GetWalletCommand = new Command(async () => await GetWalletMoneyCommand());

        }

        /// <summary>
        /// No IsBusy check or change, so this can run alongside the other commands. The wallet
        /// object itself is the message payload.
        /// </summary>
        async Task GetWalletMoneyCommand()
        {

            try
            {
                wallet = await DataStore.GetUserWalletAsync(true);

                MessagingCenter.Send(this, "getWallet", wallet);

            }
            catch (Exception ex)
            {
            }

        }
        async Task GetVipSettingCommand()
        {
            // Unlike the Set commands, this does not check IsBusy first, so it runs even while
            // another operation holds the flag.
            IsBusy = true;

            try
            {
                MyVip = await DataStore.GetUserVipAsync(true);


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
        /// Maps each server category into its display collection in a fixed order: head, card, pop
        /// and enter. Each collection is cleared just before it is refilled. If a category list is
        /// null, its foreach throws and the catch ends the method, so that collection stays empty
        /// and every collection after it keeps its previous contents.
        /// </summary>
        async Task GetFramesCommand()
        {
            IsBusy = true;

            try
            {
                userFrames = await DataStore.GetUserFrameAsync(true);

                headgod = userFrames.headgod;
                MyHeadUpGod.Clear();
                foreach (UserFrameData item in headgod)
                {
                    // Only these five fields are carried over from UserFrameData into the display
                    // model. The same mapping is repeated for every category below.
                    MyHeadUpGod.Add(new MyDressUpModel()
                    {
                        UImage = item.product_img,
                        Title = item.product_name,
                        Explain = item.product_desc,
                        Vip = item.product_vip,
                        Product_ID = item.product_id
                    });
                }

                headvip = userFrames.headvip;
                MyHeadUpVip.Clear();
                foreach (UserFrameData item in headvip)
                {
                    MyHeadUpVip.Add(new MyDressUpModel()
                    {
                        UImage = item.product_img,
                        Title = item.product_name,
                        Explain = item.product_desc,
                        Vip = item.product_vip,
                        Product_ID = item.product_id
                    });
                }

                cardgod = userFrames.cardgod;
                MyCard.Clear();
                foreach (UserFrameData item in cardgod)
                {
                    MyCard.Add(new MyDressUpModel()
                    {
                        UImage = item.product_img,
                        Title = item.product_name,
                        Explain = item.product_desc,
                        Vip = item.product_vip,
                        Product_ID = item.product_id
                    });
                }

                cardvip = userFrames.cardvip;
                MyVipCard.Clear();
                foreach (UserFrameData item in cardvip)
                {
                    MyVipCard.Add(new MyDressUpModel()
                    {
                        UImage = item.product_img,
                        Title = item.product_name,
                        Explain = item.product_desc,
                        Vip = item.product_vip,
                        Product_ID = item.product_id
                    });
                }

                popvip = userFrames.popvip;
                MyPopVip.Clear();
                foreach (UserFrameData item in popvip)
                {
                    MyPopVip.Add(new MyDressUpModel()
                    {
                        UImage = item.product_img,
                        Title = item.product_name,
                        Explain = item.product_desc,
                        Vip = item.product_vip,
                        Product_ID = item.product_id
                    });
                }

                popgod = userFrames.popgod;
                MyPopGod.Clear();
                foreach (UserFrameData item in popgod)
                {
                    MyPopGod.Add(new MyDressUpModel()
                    {
                        UImage = item.product_img,
                        Title = item.product_name,
                        Explain = item.product_desc,
                        Vip = item.product_vip,
                        Product_ID = item.product_id
                    });
                }

                entervip = userFrames.entervip;
                MyEnterVip.Clear();
                foreach (UserFrameData item in entervip)
                {
                    MyEnterVip.Add(new MyDressUpModel()
                    {
                        UImage = item.product_img,
                        Title = item.product_name,
                        Explain = item.product_desc,
                        Vip = item.product_vip,
                        Product_ID = item.product_id
                    });
                }

                entergod = userFrames.entergod;
                MyEnterGod.Clear();
                foreach (UserFrameData item in entergod)
                {
                    MyEnterGod.Add(new MyDressUpModel()
                    {
                        UImage = item.product_img,
                        Title = item.product_name,
                        Explain = item.product_desc,
                        Vip = item.product_vip,
                        Product_ID = item.product_id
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

        async Task SetUserHeadFrameCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // The second argument is passed to every service call in this file as the constant
                // true.
                bool bSuccess = await DataStore.SaveHeadFrameAsync(frameUrl, true);

                //更新本地存储的用户信息，以便更新外壳里用的当前用户的信息head_frame
                if (bSuccess)
                {
                    // Read-modify-write of the stored user record: only head_frame changes, and
                    // the other fields are written back as they were read.
                    SqlDB sqldb = new SqlDB();
                    UserInfoDB user = sqldb.GetUserInfo();
                    user.head_frame = frameUrl;
                    sqldb.SetUserInfoDB(user);
                    // Sent after the local write, so a subscriber that reads the stored user
                    // record already sees the new head_frame.
                    MessagingCenter.Send(this, "sethead", "success");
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
        /// Card decoration save. The local card_frame is updated and "setcard" with "success" is
        /// sent only when the server accepted it.
        /// </summary>
        async Task SetUserCardFrameCommand()
        {
            // On a false result from the server, nothing is stored and no message is sent. The
            // caller sees only IsBusy return to false.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                bool bSuccess = await DataStore.SaveCardFrameAsync(frameUrl, true);
                if(bSuccess)
                {
                    SqlDB sqldb = new SqlDB();
                    UserInfoDB user = sqldb.GetUserInfo();
                    user.card_frame = frameUrl;
                    sqldb.SetUserInfoDB(user);
                    MessagingCenter.Send(this, "setcard", "success");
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
        /// Sends only the success message. No local user record is updated for the enter frame.
        /// </summary>
        async Task SetUserEnterFrameCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                bool bSuccess = await DataStore.SaveEnterFrameAsync(frameUrl, true);
                if (bSuccess)
                {
                    MessagingCenter.Send(this, "setenter", "success");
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

        async Task SetUserPopFrameCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                bool bSuccess = await DataStore.SavePopFrameAsync(frameUrl, true);
                // Only the "setpop" message follows a successful save. No field of the stored user
                // record is changed here.
                if (bSuccess)
                {
                    SqlDB sqldb = new SqlDB();
                    MessagingCenter.Send(this, "setpop", "success");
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

    /// <summary>
    /// Prepares a naming bid: it loads the target user, the current user's data, the existing
    /// naming and the price options. It then submits the bill and verifies an in-app purchase
    /// receipt, reporting results through MessagingCenter.
    /// </summary>
    public class NamingBidViewModel : BaseViewModel
    {
        public NamingService DataStore;

        NamingDataItem _naming;
        public NamingDataItem Naming
        {
            get => _naming;
            set => SetProperty(ref _naming, value);
        }

        ObservableCollection<ProductData> _moneylist;
        public ObservableCollection<ProductData> MoneyList
        {
            get => _moneylist;
            set => SetProperty(ref _moneylist, value);
        }

        ObservableCollection<ProductData> _markuplist;
        public ObservableCollection<ProductData> MarkupList
        {
            get => _markuplist;
            set => SetProperty(ref _markuplist, value);
        }

        /// <summary>
        /// Holds every markup option as returned by the server. MarkupList holds only the options
        /// that pass the filter in ExecuteLoadNammingCommandAsync.
        /// </summary>
        ObservableCollection<ProductData> _markupList_source;
        public ObservableCollection<ProductData> MarkupList_Source
        {
            get => _markupList_source;
            set => SetProperty(ref _markupList_source, value);
        }

        UserInfoData userInfo;
        public UserInfoData BeUserInfo
        {
            get => userInfo;
            set => SetProperty(ref userInfo, value);
        }

        UserDataData userdata;
        public UserDataData UserData
        {
            get => userdata;
            set => SetProperty(ref userdata, value);
        }
        public Command LoadNammingCommand { get; set; }
        public Command BillCommand { get; set; }
        public Command LoadUserInfoCommand { get; set; }
        public Command LoadUserDataCommand { get; set; }
        public Command verifyIAPCommand { get; set; }

        ProductData _selected;
        ProductData _selectedmarkup;

        /// <summary>
        /// The product_owntype whose money option becomes Selected after loading. It must be set
        /// before LoadNammingCommand runs; the default 0 selects the first option whose owntype is
        /// 0.
        /// </summary>
        public int Naming_Type = 0;
        public ProductData Selected
        {
            get { return _selected; }
            set { SetProperty(ref _selected, value); }
        }

        public ProductData SelectedMarkup
        {
            get { return _selectedmarkup; }
            set { SetProperty(ref _selectedmarkup, value); }
        }

        decimal _selectedmoney;
        public decimal SelectedMoney
        {
            get { return _selectedmoney; }
            set { SetProperty(ref _selectedmoney, value); }
        }

        decimal _selectedmoneysum;
        public decimal SelectedMoneySum
        {
            get { return _selectedmoneysum; }
            set { SetProperty(ref _selectedmoneysum, value); }
        }

        decimal _moneysum;
        public decimal MoneySum
        {
            get { return _moneysum; }
            set { SetProperty(ref _moneysum, value); }
        }

        decimal _usebalancemoney;
        public decimal UseBalanceMoney
        {
            get { return _usebalancemoney; }
            set { SetProperty(ref _usebalancemoney, value); }
        }


        public NamingBidViewModel()
        {
            DataStore = new NamingService();
            Title = "Browse";
            Naming = new NamingDataItem();

            MoneyList = new ObservableCollection<ProductData>();
            MarkupList = new ObservableCollection<ProductData>();
            MarkupList_Source = new ObservableCollection<ProductData>();

            // The command parameter is passed through as object. The load commands expect a boxed
            // int, and the bill and verify commands expect a Dictionary<string, string>.
            LoadNammingCommand = new Command(async (arg) => await ExecuteLoadNammingCommandAsync(arg));
            LoadUserDataCommand = new Command(async () => await ExecuteLoadUserDataCommand());
            LoadUserInfoCommand = new Command(async (arg) => await ExecuteLoadUserInfoCommand(arg));
            BillCommand = new Command(async (arg) => await ExecuteNamingBillCommand(arg));
            verifyIAPCommand = new Command(async (arg) => await ExecuteVerifyIAPCommand(arg));
        }

        /// <summary>
        /// The steps run in sequence, and any exception skips the rest. Naming must be loaded
        /// before both option lists, because both filters read naming_type and lead_money. The
        /// completion message is sent whatever happened.
        /// </summary>
        async Task ExecuteLoadNammingCommandAsync(object naming_user_id)
        {
            try
            {
                // This is an unboxing cast, so the argument must be a boxed int. A string or long
                // throws InvalidCastException, and the catch skips the whole load.
                UserInfoData userInfo = await (new UserService()).GetUserInfoByUserIDAsync((int)naming_user_id, true);
                if (userInfo != null)
                {
                    BeUserInfo = userInfo;
                }

                UserDataData data = await (new UserService()).GetUserDataAsync(true);

                if (data != null)
                {
                    UserData = data;
                }


                var naming = await DataStore.GetBeNamingAsync((int)naming_user_id, true);

                if (naming != null)
                {
                    // Every item is assigned in turn, so Naming ends up as the last item returned.
                    // An empty result leaves the previous Naming in place.
                    foreach (var item in naming)
                    {
                        Naming = item;
                    }
                }

                var markup = await DataStore.GetNamingSettingsAsync(6, true);
                if (markup != null)
                {

                    MarkupList_Source.Clear();
                    foreach (var item in markup)
                    {
                        MarkupList_Source.Add(item);

                        // With an existing naming (naming_type > 0), free options (cost 0) are
                        // kept in the source list but left out of MarkupList. For example, costs
                        // 0, 10 and 20 with naming_type 1 give a MarkupList of 10 and 20.
                        if (Naming != null && Naming.naming_type > 0 && item.product_cost == 0)
                        {
                            continue;
                        }
                        MarkupList.Add(item);
                    }
                    // If every option was filtered out or none were returned, this index throws
                    // and the catch skips the money list. The completion message is still sent.
                    SelectedMarkup = MarkupList[0];

                }


                var money = await DataStore.GetNamingSettingsAsync(5, true);
                if (money != null)
                {
                    MoneyList.Clear();
                    foreach (var item in money)
                    {
                        // Options whose owntype is below the current naming_type are dropped. An
                        // option at the same owntype has its cost raised to lead_money when
                        // lead_money is higher.
                        if (Naming != null && Naming.naming_type > 0)
                        {
                            if (item.product_owntype < Naming.naming_type)
                            {
                                continue;
                            }
                            // Example with naming_type 2 and lead_money 50: owntype 1 is skipped,
                            // owntype 2 at cost 30 becomes 50, owntype 2 at 80 stays 80, and
                            // owntype 3 at 30 stays 30. The cost is changed on the returned item
                            // itself.
                            item.product_cost = Naming.naming_type == item.product_owntype && Naming.lead_money > item.product_cost ? Naming.lead_money : item.product_cost;
                        }
                        MoneyList.Add(item);
                    }
                    // Only the first match is selected. If no option has owntype equal to
                    // Naming_Type, Selected keeps its previous value.
                    foreach (var item in MoneyList)
                    {
                        if (item.product_owntype == Naming_Type)
                        {
                            Selected = item;
                            break;
                        }
                    }

                }


            }
            catch (Exception ex)
            {

            }

            // Outside the try block, so subscribers are notified on failure as well. The payload
            // is always true and carries no success information.
            MessagingCenter.Send(this, "ExecuteLoadNammingCommandAsync", true);
        }

        async Task ExecuteLoadUserInfoCommand(object naming_user_id)
        {
            try
            {
                UserInfoData userInfo = await (new UserService()).GetUserInfoByUserIDAsync((int)naming_user_id, true);
                if (userInfo != null)
                {
                    BeUserInfo = userInfo;
                }

            }
            catch (Exception ex)
            {

            }
        }

        async Task ExecuteLoadUserDataCommand()
        {
            try
            {
                UserDataData data = await (new UserService()).GetUserDataAsync(true);

                if (data != null)
                {
                    UserData = data;
                }

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Submits the bid from a dictionary of string values and publishes the returned Pay object
        /// under "NAMING_PAY_REQUEST_RESULT". Any failure sends no message.
        /// </summary>
        async Task ExecuteNamingBillCommand(object paras)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                string nick_name = "";
                string naming_user_id = "0";
                string naming_nick_name = "";
                string naming_type = "1";
                string money = "0";
                string credit_type = "1";
                string anonymous = "0";

                // A parameter that is not a Dictionary<string, string> throws here, and the catch
                // ends the call.
                Dictionary<string, string> dict = (Dictionary<string, string>)paras;
                // TryGetValue sets the out variable to null when a key is absent, so the initial
                // values above are replaced. A missing numeric key then makes its Parse call below
                // throw.
                dict.TryGetValue("nick_name", out nick_name);
                dict.TryGetValue("naming_user_id", out naming_user_id);
                dict.TryGetValue("naming_nick_name", out naming_nick_name);
                dict.TryGetValue("naming_type", out naming_type);
                dict.TryGetValue("money", out money);
                dict.TryGetValue("credit_type", out credit_type);
                dict.TryGetValue("anonymous", out anonymous);

                // int.Parse and decimal.Parse use the current culture. For example, "12.5" parses
                // as a decimal only where "." is the decimal separator; otherwise this throws and
                // no message is sent.
                Pay pay = await DataStore.NamingBillAsync(nick_name, int.Parse(naming_user_id), naming_nick_name, int.Parse(naming_type), decimal.Parse(money), int.Parse(credit_type), int.Parse(anonymous), true);

                MessagingCenter.Send(this, "NAMING_PAY_REQUEST_RESULT", pay);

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
        /// Returns true only when the service answers with code 1. A failed cast, a null result or
        /// any service exception yields false.
        /// </summary>
        async Task<bool> ExecuteVerifyIAPCommand(object paras)
        {
            try
            {
                string batch_order_id = "";
                string product_key = "";
                string receipt_data = "";

                Dictionary<string, string> dict = (Dictionary<string, string>)paras;
                dict.TryGetValue("batch_order_id", out batch_order_id);
                dict.TryGetValue("product_key", out product_key);
                dict.TryGetValue("receipt_data", out receipt_data);

                var res = await (new BillService()).verifyIAPAsync(batch_order_id, product_key, receipt_data, true);
                if (res.code == 1)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {

            }
            return false;
        }
    }

    /// <summary>
    /// Pages through the naming records of one naming id. Each load appends the next page to
    /// NamingList and replaces NamingInfo with the header from that response.
    /// </summary>
    public class NamingRecordViewModel : BaseViewModel
    {
        public NamingService DataStore;

        ObservableCollection<NamingDataItem> _naminglist;
        NamingDataItem _naminginfo;
        /// <summary>
        /// Each page requests Page_Size items. Page_Num is the zero-based index of the next page to
        /// fetch.
        /// </summary>
        public int Page_Size = 8;
        public int Page_Num = 0;
        public int Page_Num_Be = 0;

        public ObservableCollection<NamingDataItem> NamingList
        {
            get => _naminglist;
            set => SetProperty(ref _naminglist, value);
        }
        public NamingDataItem NamingInfo
        {
            get => _naminginfo;
            set => SetProperty(ref _naminginfo, value);
        }

        public Command LoadMyNammingListCommand { get; set; }

        public NamingRecordViewModel()
        {
            DataStore = new NamingService();
            Title = "Browse";
            NamingInfo = new NamingDataItem();

            NamingList = new ObservableCollection<NamingDataItem>();
            LoadMyNammingListCommand = new Command(async (arg) => await ExecuteLoadMyNammingListCommand(arg));
        }


        async Task ExecuteLoadMyNammingListCommand(object naming_id)
        {
            // Prevents two overlapping loads from both requesting the same Page_Num and appending
            // duplicate items.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                var naminglist = await DataStore.GetNamingListAsync((int)naming_id, -100, Page_Num, Page_Size, true);
                if (naminglist != null)
                {
                    // Replaced on every page, so NamingInfo always reflects the most recent
                    // response.
                    NamingInfo = naminglist.naming_info;

                    foreach (var item in naminglist.naming_list)
                    {
                        NamingList.Add(item);
                    }
                    // Advanced only after a non-null response, so a failed or empty reply retries
                    // the same page next time.
                    Page_Num++;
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
