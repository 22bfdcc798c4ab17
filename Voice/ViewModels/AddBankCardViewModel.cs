/*
 * Card lookup, bank list and card saving all go through BillService, and results reach pages
 * through MessagingCenter instead of return values. The three commands share the IsBusy guard, so
 * a command started while another is running returns at once and sends no message.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Voice.Services;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Views;

namespace Voice.ViewModels
{
    /// <summary>
    /// Looks up card info and bank names, and saves a payout card. Its public fields must be filled
    /// before the commands run.
    /// </summary>
    public class AddBankCardViewModel : BaseViewModel
    {
        public Services.BillService DataStore;
        /// <summary>
        /// card_no is read by both the lookup and the save, while the other four fields are used
        /// only by the save.
        /// </summary>
        public string card_no;
        public int pay_type;
        public string card_username;
        public string card_bankname;
        public string card_phone;
        public Command BankCommand { get; set; }
        public Command BankNameCommand { get; set; }
        public Command BankUpdateCommand { get; set; }

        public AddBankCardViewModel()
        {
            DataStore = new Services.BillService();
            BankCommand = new Command(async () => await GetBankCommand());
            BankNameCommand = new Command(async () => await GetBankNameCommand());
            BankUpdateCommand = new Command(async () => await BankUpdateAddCommand());
        }
        /// <summary>
        /// Looks up the bank behind card_no and sends the result under "bankinfo".
        /// </summary>
        private async Task GetBankCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            try
            {
                var userauthdatalist = await DataStore.GetBank(card_no, true);
                // The sender is a new AddBankCardPage instance rather than the page on screen, so
                // subscribers must not filter on a particular page instance.
                MessagingCenter.Send<AddBankCardPage, BankInfo>(new AddBankCardPage(), "bankinfo", userauthdatalist);
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }
        private async Task GetBankNameCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            try
            {
                var userauthdatalist = await DataStore.GetBankName(true);
                // As with the lookup, a failure here sends no "banklist" message.
                MessagingCenter.Send<AddBankCardPage, IEnumerable<Bank>>(new AddBankCardPage(), "banklist", userauthdatalist);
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
        /// Both pay_type branches send the same "setresult" message, so callers cannot tell the
        /// types apart from the message.
        /// </summary>
        private async Task BankUpdateAddCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            try
            {
                var userauthdatalist = await DataStore.updatebankphoneAsync(pay_type, card_no, card_username, card_bankname, card_phone, true);
                if (pay_type == 1)
                {
                    MessagingCenter.Send<AddBankCardViewModel, bool>(this, "setresult", userauthdatalist);
                }
                else
                {
                    MessagingCenter.Send<AddBankCardViewModel, bool>(this, "setresult", userauthdatalist);
                }
            }
            catch (Exception ex)
            {
                // A failed save still reports false under "setresult", so the page always gets a
                // reply unless the busy guard dropped the call.
                MessagingCenter.Send<AddBankCardViewModel, bool>(this, "setresult", false);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
