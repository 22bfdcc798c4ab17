/*
 * Backs the withdrawal screen: each command calls UserService or BillService and hands its result
 * to the view. Results arrive either through a bindable property or through MessagingCenter under
 * keys such as account, refundno, checkbill, withdrawrate and withdrawdesc. The public fields hold
 * the inputs of a withdrawal request and of the bill query, and the view must fill them before the
 * matching command runs. Only the code-sending and withdraw commands check IsBusy; the rest set
 * and clear it without checking, so they can overlap and the first to finish clears the flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

using Voice.Helpers;
using Voice.Models;

using Voice.Services;
using Voice.Views;

namespace Voice.ViewModels
{
    public class WithdrawDepositViewModel : BaseViewModel
    {
        public UserService DataStore = new UserService();
        public BillService billService = new BillService();

        UserDataData _userData;
        ObservableCollection<AccountData> _userAccData;
        public UserDataData userData
        {
            get { return _userData; }
            set { SetProperty(ref _userData, value); }
        }
        public ObservableCollection<AccountData> userAccData
        {
            get { return _userAccData; }
            set { SetProperty(ref _userAccData, value); }
        }
        public Command UserDataCommand { get; set; }
        public Command UserAccountCommand { get; set; }
        public Command WithdrawCommand { get; set; }
        public Command PayCodeCommand { get; set; }
        //查询余额明细
        public Command CheckBillCommand { get; set; }
        //查询提现最低手续费
        public Command WithdrawRateCommand { get; set; }
        public Command WithdrawDescCommand { get; set; }

        //自定义
        public int coderes = 0;
        public string mobile;

        //提现参数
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
        //查询余额明细参数
        public int billtype = 1;

        //提现code
        public string code = "0";
        /// <summary>
        /// Holds 10 until WithdrawRateCommand replaces it with the fetched rate.
        /// </summary>
        public int rate = 10;

        public WithdrawDepositViewModel()
        {
            userAccData = new ObservableCollection<AccountData>();
            UserDataCommand = new Command(async () => await UserDataGetCommand());
            UserAccountCommand = new Command(async () => await GetUserAccountCommand());
            WithdrawCommand = new Command(async () => await WithdrawUserCommand());
            PayCodeCommand = new Command(async () => await PwdCodeCommand());
            CheckBillCommand = new Command(async () => await CheckBillCodeCommand());
            WithdrawRateCommand = new Command(async () => await WithdrawRateGetCommand());
            WithdrawDescCommand = new Command(async () => await GetWithdrawDescCommand());
        }
        async System.Threading.Tasks.Task GetWithdrawDescCommand()
        {
            IsBusy = true;
            try
            {
                // The description is fetched with type 3 and sent as the message payload;
                // exceptions are swallowed, so then no message is sent.
                MessagingCenter.Send(this, "withdrawdesc", await DataStore.WithdrawDescAsync(3, true));
            }
            catch (Exception ex)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        async System.Threading.Tasks.Task CheckBillCodeCommand()
        {

            IsBusy = true;
            try
            {
                MessagingCenter.Send(this, "checkbill", await billService.getTypeBillAsync(billtype, true));
            }
            catch (Exception ex)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        async System.Threading.Tasks.Task PwdCodeCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // Sends with type 6; the result is ignored, so the view gets no signal of success
                // or failure.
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
        async System.Threading.Tasks.Task UserDataGetCommand()
        {
            IsBusy = true;
            try
            {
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
        async System.Threading.Tasks.Task GetUserAccountCommand()
        {
            IsBusy = true;

            try
            {
                // Uses a fresh BillService rather than the billService field.
                var items = await new BillService().GetUserAccount(true);
                userAccData.Clear();
                int user_id = 0;
                foreach (var item in items)
                {
                    userAccData.Add(item);
                    user_id = item.user_id;
                }

                // A synthetic entry with acc_id 0 and pay_type 3 is always appended and takes the
                // user_id of the last fetched account, or 0 if none came back; with two fetched
                // accounts, the collection ends with three items.
                AccountData model0 = new AccountData();
                model0.acc_id = 0;
                model0.card_bankname = "彩虹币";
                model0.card_no = "";
                //添加彩虹币提取按钮
                model0.pay_type = 3;
                model0.user_id = user_id;
                userAccData.Add(model0);

                // Sent with explicit type arguments, so subscribers must use
                // WithdrawDepositViewModel and IEnumerable<AccountData>; the payload is the live
                // collection itself.
                MessagingCenter.Send<WithdrawDepositViewModel, IEnumerable<AccountData>>(this, "account", userAccData);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        async System.Threading.Tasks.Task WithdrawUserCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // All withdrawal fields are read at this moment, so the view must set them before
                // executing the command; two arguments go as empty strings.
                var bill = await new BillService().createRefundBillAsync(trade_type, amount_ori, amount,
                        charge_fee, charge_fee_amount, amount_get, pay_type, card_no, card_username, card_bankname, code, "", "", true);

                // A data string longer than 10 characters counts as success and is forwarded under
                // refundno, followed by a system remind message to the user. Code -301 forwards
                // "-301", and anything else forwards "error". A null data throws and also ends in
                // "error".
                if (bill.data.Length > 10)
                {
                    MessagingCenter.Send(this, "refundno", bill.data);

                    string sysTitle = "提现申请已提交";
                    string sysContent = "您的提现申请已提交，审核通过后，提现金额预计24小时内到达指定账户，详情可到“我的钱包”查看。";
                    //使用系统消息channel发送信息到聊天室
                    SystemRemindMessage systemRemindMessage = new SystemRemindMessage();
                    //个人
                    systemRemindMessage.SendSystemRemindMessageToME(sysTitle, sysContent, "BODY_TYPE_REQUEST_WITHDRAWAL_BEGIN", "", "");
                }
                else if (bill.code == -301)
                {
                    MessagingCenter.Send(this, "refundno", "-301");
                }else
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
        async System.Threading.Tasks.Task WithdrawRateGetCommand()
        {
            IsBusy = true;
            try
            {
                rate = await billService.getWidrawRateAsync(true);
                // Exceptions leave rate at its previous value and send nothing.
                MessagingCenter.Send(this, "withdrawrate", rate);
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
