/*
 * Backs a withdrawal screen. Each Command wraps one async service call, and most commands report
 * back through MessagingCenter with this view model as sender, under the keys "checkbill",
 * "account", "withdrawdesc" and "refundno". A page therefore learns of results by subscribing, not
 * by awaiting the command. The public fields from mobile through card_bankname, plus code, are
 * inputs for PayCodeCommand and WithdrawCommand, and nothing in this class assigns them beyond
 * code's initial "0". Except in the withdrawal, a failed call is swallowed and nothing is sent.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Services;
using Voice.Models;
using Voice.Views;
using Acr.UserDialogs;

namespace Voice.ViewModels
{
    public class MatchPromotionWithdrawDepositViewModel : BaseViewModel
    {
        MatchPromotionWithdrawDepositPage currentPage;
        public UserService DataStore;
        public BillService billService;
        private UserDataData _userData;
        private ObservableCollection<AccountData> _userAccData;

        public Command UserDataCommand { get; set; }
        public Command UserAccountCommand { get; set; }
        public Command WithdrawCommand { get; set; }
        public Command WithdrawDescCommand { get; set; }
        public Command PayCodeCommand { get; set; }
        public Command CheckBillCommand { get; set; }

        public int coderes;
        public string mobile;
        public int trade_type;
        public decimal amount_ori;
        public decimal amount;
        public int charge_fee;
        public decimal charge_fee_amount;
        public decimal amount_get;
        public string pay_type;
        public string card_no;
        public string card_username;
        public string card_bankname;

        /// <summary>
        /// CheckBillCodeCommand passes this to getTypeBillAsync.
        /// MatchWithdrawDepositBattleViewModel passes 9 for the same call.
        /// </summary>
        public int billtype = 7;
        /// <summary>
        /// This is sent as the code argument of the withdrawal request. It stays "0" unless a
        /// caller overwrites it.
        /// </summary>
        public string code = "0";

        public MatchPromotionWithdrawDepositViewModel(object page)
{
            currentPage = page as MatchPromotionWithdrawDepositPage;
            DataStore = new UserService();
            billService = new BillService();

            // The collection is created once here. GetUserAccountCommand clears and refills this
            // same instance rather than replacing it, so any reference taken earlier sees the
            // refreshed list.
            userAccData = new ObservableCollection<AccountData>();
            UserDataCommand = new Command(async () => await UserDataGetCommand());
            UserAccountCommand = new Command(async () => await GetUserAccountCommand());
            WithdrawCommand = new Command(async () => await WithdrawUserCommand());
            PayCodeCommand = new Command(async () => await PwdCodeCommand());
            CheckBillCommand = new Command(async () => await CheckBillCodeCommand());
            WithdrawDescCommand = new Command(async () => await GetWithdrawDescCommand());

        }

        public UserDataData userData
        {
            get => _userData;
            set => SetProperty(ref _userData, value);
        }
        public ObservableCollection<AccountData> userAccData
        {
            get => _userAccData;
            set => SetProperty(ref _userAccData, value);
        }

        async Task CheckBillCodeCommand()
        {
            IsBusy = true;
            try
            {
                // The bill text goes to "checkbill" subscribers unchanged. If the call throws,
                // subscribers receive nothing at all.
                var text = await billService.getTypeBillAsync(billtype);
                MessagingCenter.Send(this, "checkbill", text);
            }
            catch (Exception ex)
            {
               
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task PwdCodeCommand()
        {

            // This guard and the one in WithdrawUserCommand are the only ones here. The other
            // commands run even while IsBusy is set.
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                // The service result is discarded. Success, failure and exceptions all end with no
                // message and no state change.
                var text = await DataStore.SendCodeAsync(mobile, 6, true);
            }
            catch (Exception ex)
            {
              
            }
            finally
            {
                IsBusy = false;
            }
        }



        async Task UserDataGetCommand()
        {
            IsBusy = true;

            try
            {
                // If the call throws, userData keeps its previous value, because the assignment
                // never runs.
                userData = await DataStore.GetUserDataAsync(true);
            }
            catch (Exception ex)
            {
              
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task GetUserAccountCommand()
        {
            IsBusy = true;

            try
            {
                // The accounts are fetched through a new BillService instance, not the billService
                // field.
                var accs = await new BillService().GetUserAccount(true);
                // The list is cleared only after the fetch returns. A throwing fetch therefore
                // leaves the old accounts in place.
                userAccData.Clear();
                foreach (var acc in accs)
                {
                    userAccData.Add(acc);
                    var user_id = acc.user_id;
                }
                // The cast does not copy. Subscribers receive the live collection that this view
                // model keeps updating.
                MessagingCenter.Send(this, "account", (IEnumerable<AccountData>)userAccData);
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
        /// Results go out under "refundno" as one of three strings: the server's data on success,
        /// "-301", or "error". An exception sends "error".
        /// </summary>
        async Task WithdrawUserCommand()
        {
            // Refusing to start while busy keeps repeated taps from submitting a second withdrawal
            // while the first is pending.
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                // The public fields are passed in declaration order, then code, then two empty
                // strings.
                var isSuccessPay = await new MatchService().createMatchPromotionWithdrawBillAsync(trade_type, amount_ori, amount, charge_fee, charge_fee_amount, amount_get, pay_type, card_no, card_username, card_bankname, code, "", "");
                // Success is judged only by data being longer than 10 characters, not by code; a
                // null data falls through to the code checks.
                if (isSuccessPay.data?.Length > 10)
                {
                    MessagingCenter.Send(this, "refundno", isSuccessPay.data);
                    var msgtitle = "提现申请已提交";
                    var msgcontent = "您的提现申请已提交，审核通过后，提现金额预计24小时内到达指定账户，详情可到“我的钱包”查看。";
                    // The reminder's body-type tag differs from the one used in
                    // MatchWithdrawDepositBattleViewModel. The title and text are fixed strings.
                    new SystemRemindMessage().SendSystemRemindMessageToME(msgtitle, msgcontent, "BODY_TYPE_REQUEST_WITHDRAWAL_MATCH_PROMOTION", "", "");
                }else if(isSuccessPay.code == -301)
                {
                  
                    MessagingCenter.Send(this, "refundno", "-301");
                }
                else
                {
                 
                    MessagingCenter.Send(this, "refundno", "error");
                }
            }
            catch (Exception ex)
            {
                MessagingCenter.Send(this, "refundno", "error");
              
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task GetWithdrawDescCommand()
        {
            IsBusy = true;

            try
            {
                // The argument 2 selects which description the service returns. The battle view
                // model passes 1.
                var desc = await DataStore.WithdrawDescAsync(2);
                MessagingCenter.Send(this, "withdrawdesc", desc);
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
