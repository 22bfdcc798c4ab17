/*
 * Drives a match withdrawal screen. Its commands load the user's profile, the linked accounts, a
 * withdrawal description and bills of type billtype, request a verification code, and submit the
 * withdrawal. Each command wraps one async service call in IsBusy. Results reach the page through
 * MessagingCenter under withdrawdesc, checkbill, account and refundno, except the profile, which
 * lands in the bindable userData. Before invoking WithdrawCommand or PayCodeCommand, the page has
 * to fill the public withdrawal fields and mobile.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Views;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Net.Http;
using Plugin.Media;
using Plugin.FilePicker;
using Voice.Services;
using Acr.UserDialogs;

namespace Voice.ViewModels
{
    public class MatchWithdrawDepositViewModel : BaseViewModel
    {
        /// <summary>
        /// Assigned with as, so it is null when the constructor receives any object that is not a
        /// MatchWithdrawDepositPage.
        /// </summary>
        MatchWithdrawDepositPage currentPage;
        public UserService DataStore;
        public BillService billService;
        public Command UserDataCommand { get; set; }
        public Command UserAccountCommand { get; set; }
        public Command WithdrawCommand { get; set; }

        public Command PayCodeCommand { get; set; }
        public Command CheckBillCommand { get; set; }

        public Command WithdrawDescCommand { get; set; }

        UserDataData _userData;
        ObservableCollection<AccountData> _userAccData;
        AccountData _PickerSelectedItem;
        /// <summary>
        /// Bill type that CheckBillCommand passes to getTypeBillAsync; it is public so the page can
        /// change it before the call.
        /// </summary>
        public int billtype = 5;

        /// <summary>
        /// Creates the services and an empty account collection first, so bindings to userAccData
        /// never see null. Each command wraps an async lambda run as an Action, which makes it
        /// async void: callers cannot await completion and learn results only from the messages.
        /// </summary>
        public MatchWithdrawDepositViewModel(object page)
        {
            currentPage = page as MatchWithdrawDepositPage;


            DataStore = new UserService();
            billService = new BillService();
            userAccData = new ObservableCollection<AccountData>();

            UserDataCommand = new Command(new Action(async () => {
                await UserDataGetCommand();
            }));

            UserAccountCommand=new Command(new Action(async () => {
                await GetUserAccountCommand();
            }));

            WithdrawCommand = new Command(new Action(async () => {
                await WithdrawUserCommand();
            }));

            PayCodeCommand = new Command(new Action(async () => {
                await PwdCodeCommand();
            }));
            CheckBillCommand = new Command(new Action(async () => {
                await CheckBillCodeCommand();
            }));

            WithdrawDescCommand = new Command(new Action(async () => {
                await GetWithdrawDescCommand();
            }));
        }

        async Task GetWithdrawDescCommand()
        {
            // Unlike the code and withdraw commands, this one does not check IsBusy first, so it
            // can overlap another call, and whichever call finishes first clears the shared flag.
            IsBusy = true;

            try
            {
                string desc = await DataStore.WithdrawDescAsync(1);
                // The catch block is empty, so if the service call throws, no withdrawdesc message
                // is sent at all.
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
            get { return _userData; }
            set
            {
                SetProperty(ref _userData, value);
            }
        }

        public ObservableCollection<AccountData> userAccData
        {
            get { return _userAccData; }
            set
            {
                SetProperty(ref _userAccData, value);
            }
        }

        public AccountData PickerSelectedItem
        {
            get
            {
                return this._PickerSelectedItem;
            }
            set
            {
                this.SetProperty(ref this._PickerSelectedItem, value, "PickerSelectedItem");
            }

        }

        /// <summary>
        /// Passed into the withdraw request after the card details; it stays "0" until the page
        /// assigns another value.
        /// </summary>
        public string code = "0";

        async Task CheckBillCodeCommand()
        {
            IsBusy = true;

            try
            {
                string billString= await billService.getTypeBillAsync(billtype);
                MessagingCenter.Send(this, "checkbill", billString);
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
            // Returns at once while any command holds IsBusy, so a repeated tap does not send a
            // second code request.
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                // Reads the public mobile field, which the page must set before invoking
                // PayCodeCommand.
                await DataStore.SendCodeAsync(mobile, 6, true);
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
                UserDataData user = await DataStore.GetUserDataAsync(true);
                userData = user;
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
                var result = await new BillService().GetUserAccount(true);
                // Clears and refills the existing collection instead of replacing it, so views
                // bound to this instance update through collection notifications. The same
                // instance is then sent under account.
                userAccData.Clear();
                foreach (var i in result)
                {
                    userAccData.Add(i);
                }

                MessagingCenter.Send<MatchWithdrawDepositViewModel, IEnumerable<AccountData>>(this, "account", userAccData);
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
        /// Request inputs that nothing in this class assigns; the page sets them before
        /// WithdrawCommand runs, and mobile is also read by PwdCodeCommand.
        /// </summary>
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

        async Task WithdrawUserCommand()
        {
            // Same IsBusy guard as PwdCodeCommand, so a second submit while one is pending is
            // dropped silently.
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                Pay pay = await new MatchService().createMatchWithdrawBillAsync(
                trade_type,
              amount_ori,//账单原金额
              amount,
              charge_fee,
              charge_fee_amount,
              amount_get,
              pay_type,
              card_no,
              card_username,
              card_bankname,
              code,
              "",
              "",
              true

                    );
                // A data string longer than ten characters counts as success and is forwarded
                // unchanged under refundno; for example, a 20-character value goes out as is,
                // while a 5-character one falls to the failure branch.
                if (pay.data.Length > 10)
                {
                    MessagingCenter.Send(this, "refundno",pay.data);
                    string title = "提现申请已提交";

                    string body = "您的提现申请已提交，审核通过后，提现金额预计24小时内到达指定账户，详情可到“我的钱包”查看。";

                    SystemRemindMessage msg = new SystemRemindMessage();

                    // After a successful submission, also posts a reminder with the
                    // submitted-withdrawal title and body to the current user.
                    msg.SendSystemRemindMessageToME(title, body, "BODY_TYPE_REQUEST_WITHDRAWAL_BEGIN", "", "");

                    return;
                }
                else
                {
                    // Code -301 is forwarded as the literal string "-301" so the page can tell it
                    // apart; any other failure sends "error".
                    if (pay.code == -301)
                    {
                        MessagingCenter.Send(this, "refundno", "-301");
                    }
                    else
                    {
                        MessagingCenter.Send(this, "refundno", "error");
                    }
                    return;
                }

            }
            catch (Exception ex)
            {
                // Exceptions, including a null pay or null data, also report "error" under
                // refundno.
                MessagingCenter.Send(this, "refundno", "error");
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }



    }

}
