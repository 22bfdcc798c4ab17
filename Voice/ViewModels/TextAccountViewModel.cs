/*
 * Drives the withdrawal screen. It loads account data, fetches the withdrawal rate and submits a
 * withdrawal request built from public fields that the page fills in beforehand. Results reach the
 * page through MessagingCenter rather than return values: "refundnum" carries the refund count,
 * "withdrawrate" the rate, and "refundno" the outcome of a submission. All three commands set
 * IsBusy from the base class and clear it in finally blocks, so a failed call still releases the
 * flag.
 */
using System;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class TextAccountViewModel : BaseViewModel
    {
        public UserService DataStore;
        public BillService billService;
        private UserDataData _userData;

        public int coderes;
        public string mobile;
        public string code = "0";
        /// <summary>
        /// Withdrawal rate used until WithdrawRateGetCommand replaces it with the value returned by
        /// the service.
        /// </summary>
        public int rate = 10;
        public int trade_type;      // 提现用户账户类型：1-收礼；2-邀请
        public decimal amount_ori;  // 提现转出金额 XB
        public decimal amount;      // 提现转出金额 RMB
        public int charge_fee;      // 提现请求手续费率
        public decimal charge_fee_amount;      // 提现请求手续费金额
        public decimal amount_get;  // 提现实际到账金额
        public string pay_type;     // 提现方式：1-微信；2-支付宝；3-银行卡
        public string card_no;      // 实名认证账号
        public string card_username; // 实名认证姓名
        public string card_bankname; // 实名认证银行（仅在收款方式为银行卡时需要指定）
        public string imgPathFront;      //上传的照片的路径（正面）
        public string imgPathBack;       //上传的照片的路径（反面）
        public UserDataData userData
        {
            get { return _userData; }
            set { SetProperty(ref _userData, value); }
        }

        public Command UserDataCommand { get; set; }
        public Command WithdrawCommand { get; set; }
        public Command WithdrawRateCommand { get; set; }

        public TextAccountViewModel()
        {
            DataStore = new UserService();
            billService = new BillService();
            UserDataCommand = new Command(async () => await UserDataGetCommand());
            WithdrawCommand = new Command(async () => await WithdrawUserCommand());
            WithdrawRateCommand = new Command(async () => await WithdrawRateGetCommand());
        }

        /// <summary>
        /// 获取账户信息
        /// </summary>
        /// <returns></returns>
        async Task UserDataGetCommand()
        {
            // A second tap while another load or submission is running is ignored, not queued.
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                userData = await DataStore.GetUserDataAsync(true);
                // Subscribers must register with TextAccountViewModel as the sender type to
                // receive the refund count. Any exception here, including one from a null result,
                // is only logged.
                MessagingCenter.Send(this, "refundnum", userData.refund_count);
               
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);

            }
            finally
            {
                IsBusy = false;
            }
        }
        
        async Task WithdrawUserCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            Voice.Models.Pay response = null;
            try
            {
				// Every form field is sent as it stands and in this order, so the page must set
				// them before executing WithdrawCommand. code starts as "0" unless the page sets
				// it.
				response = await new BillService().createRefundBillAsync(
					trade_type, amount_ori,
                    amount, charge_fee, charge_fee_amount, amount_get,
					pay_type, card_no, card_username, card_bankname,
                    code, imgPathFront, imgPathBack, true
                );
				// A data string longer than ten characters counts as a submitted refund number. It
				// is forwarded under "refundno" and also sent as a system reminder. Shorter
				// strings are status codes, so "-101", with a length of 4, reaches the else
				// branch.
				if (response.data.Length > 10)
				{
					//退款申请已提交
					MessagingCenter.Send(new TextAccountPage(), "refundno", response.data);
					string strTitle = "退款申请已提交";
					string strConent = "您的退款申请已提交，审核通过后，退款金额预计7个工作日内到达指定账户。";
					SystemRemindMessage systemRemind = new SystemRemindMessage();
					systemRemind.SendSystemRemindMessageToME(strTitle, strConent, "BODY_TYPE_REFUND_BEGIN", response.data, "");
				}
				else
				{
					// Only -101 gets its own message. Every other short code, and any exception
					// below, is reported to the page as "error".
					if(response.data == "-101")
					{
						//显示绑定手机号码
						MessagingCenter.Send(new TextAccountPage(), "refundno", "-101");
					}
					else
					{
						//退款申请失败
						MessagingCenter.Send(new TextAccountPage(), "refundno", "error");
					}
				}
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
                MessagingCenter.Send(new TextAccountPage(), "refundno", "error");
            }
            finally
            {
                IsBusy = false;
            }
        }


        /// <summary>
        /// 获取提现费率
        /// </summary>
        /// <returns></returns>
        async Task WithdrawRateGetCommand()
        {
            // IsBusy is set without checking it first, so this fetch runs even while another
            // command is in progress.
            IsBusy = true;
            try
            {
                rate = await billService.getWidrawRateAsync(true);
                // The new rate is stored in rate and then published under "withdrawrate". On
                // failure, rate keeps its previous value and nothing is published.
                MessagingCenter.Send(this, "withdrawrate", rate);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
