/*
 * Backs a second withdrawal screen with the same command pattern. Each command wraps one async
 * call, and most publish their result through MessagingCenter with this view model as sender.
 * Unlike MatchPromotionWithdrawDepositViewModel, the account list gains an extra built-in entry
 * after the server's accounts, and card_phone is sent with the request. A failed withdrawal
 * reports "err-" followed by the server code. The public input fields are read by PayCodeCommand
 * and WithdrawCommand, and nothing here assigns them beyond code's initial "0".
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
    public class MatchWithdrawDepositBattleViewModel : BaseViewModel
    {
        MatchWithdrawDepositPage currentPage;
        public UserService DataStore;
        public BillService billService;
        private UserDataData _userData;
        private ObservableCollection<AccountData> _userAccData;
        private AccountData _PickerSelectedItem;

        public Command UserDataCommand { get; set; }
        public Command UserAccountCommand { get; set; }
        public Command WithdrawCommand { get; set; }
        public Command PayCodeCommand { get; set; }
        public Command CheckBillCommand { get; set; }
        public Command WithdrawDescCommand { get; set; }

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
        /// This field is passed only as the last argument of createMatchWithdrawBillBattleAsync.
        /// </summary>
        public string card_phone;

        /// <summary>
        /// CheckBillCodeCommand passes this to getTypeBillAsync. The promotion view model uses 7.
        /// </summary>
        public int billtype = 9;
        public string code = "0";

        public MatchWithdrawDepositBattleViewModel(object page)
        {
            currentPage = page as MatchWithdrawDepositPage;
            DataStore = new UserService();
            billService = new BillService();

            // GetUserAccountCommand refills this same instance, so references taken earlier stay
            // current.
            userAccData = new ObservableCollection<AccountData>();
            UserDataCommand = new Command(async () => await UserDataGetCommand());
            UserAccountCommand = new Command(async () => await GetUserAccountCommand());
            WithdrawCommand = new Command(async () => await WithdrawUserCommand());
            PayCodeCommand = new Command(async () => await PwdCodeCommand());
            CheckBillCommand = new Command(async () => await CheckBillCodeCommand());
            WithdrawDescCommand = new Command(async () => await GetWithdrawDescCommand());

        }

        async Task GetWithdrawDescCommand()
        {
            IsBusy = true;

            try
            {
                // The argument 1 selects the description. The promotion view model passes 2.
                var desc = await DataStore.WithdrawDescAsync(1);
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

        /// <summary>
        /// This is exposed only for binding. The withdrawal reads the pay_type and card_* fields,
        /// not this property.
        /// </summary>
        public AccountData PickerSelectedItem
        {
            get => _PickerSelectedItem;
            set => SetProperty(ref _PickerSelectedItem, value);
        }

        async Task CheckBillCodeCommand()
        {
            IsBusy = true;
            try
            {
                // If the call throws, no "checkbill" message is sent.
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

            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                // The result is discarded, and an exception is swallowed without any message.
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
                // If the call throws, userData keeps its previous value.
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
                // Clearing happens after the fetch. A throwing fetch keeps the old list. A null
                // result throws at foreach after the list is already cleared, and then nothing is
                // sent.
                var accs = await new BillService().GetUserAccount(true);
                userAccData.Clear();
                int user_id = 0;
                // user_id ends up holding the last account's id. For example, accounts with
                // user_id 42 leave 42, and an empty result leaves 0.
                foreach (var acc in accs)
                {
                    userAccData.Add(acc);
                    user_id = acc.user_id;
                }

                // A built-in entry with acc_id 0 and pay_type 6 is always appended, even when the
                // server returned no accounts. It uses the user_id found above.
                var hbacc = new AccountData()
                {
                    acc_id = 0,
                    card_bankname = "彩虹币",
                    card_no = "",
                    pay_type = 6,
                    user_id = user_id

                };
                userAccData.Add(hbacc);

                // The cast does not copy, so subscribers receive the live collection, including
                // the appended entry.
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

        async Task WithdrawUserCommand()
        {
            // The guard stops a second submission while the first request is still pending.
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                // The arguments match the promotion call except for the trailing card_phone.
                var isSuccessPay = await new MatchService().createMatchWithdrawBillBattleAsync(trade_type, amount_ori, amount, charge_fee, charge_fee_amount, amount_get, pay_type, card_no, card_username, card_bankname, code, "", "",card_phone);
                // Success means data is longer than 10 characters; code is checked only when that
                // fails. A null data counts as a failure.
                if (isSuccessPay.data != null && isSuccessPay.data.Length > 10)
                {
                    MessagingCenter.Send(this, "refundno", isSuccessPay.data);
                    var msgtitle = "提现申请已提交";
                    var msgcontent = "您的提现申请已提交，审核通过后，提现金额预计24小时内到达指定账户，详情可到“我的钱包”查看。";
                    // The reminder uses this view model's own body-type tag. The title and text
                    // are fixed.
                    new SystemRemindMessage().SendSystemRemindMessageToME(msgtitle, msgcontent, "BODY_TYPE_REQUEST_WITHDRAWAL_BEGIN", "", "");
                }
                else if (isSuccessPay.code == -301)
                {
                
                    MessagingCenter.Send(this, "refundno", "-301");
                }
                else
                {

                    // For example, a server code of -100 sends "err--100". A code of -301 never
                    // reaches here, because the branch above handles it.
                    MessagingCenter.Send(this, "refundno", "err-"+ isSuccessPay.code.ToString());
                }
            }
            catch (Exception ex)
            {
                // A bare "err-" with no code lets subscribers tell an exception apart from a
                // server rejection.
                MessagingCenter.Send(this, "refundno", "err-");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
