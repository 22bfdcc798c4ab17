/*
 * Loads withdrawal data for orderId, which must be set first, into the bindable Withdraw property
 * and broadcasts it through MessagingCenter.
 */
using System;

using Xamarin.Forms;

using Voice.Views;
using Voice.Models;
using Voice.Services;
using Rg.Plugins.Popup.Services;
using Acr.UserDialogs;

namespace Voice.ViewModels
{
    public class WithdrawDepositSliderViewModel : BaseViewModel
    {
        public BillService DataStore = new BillService();
        public string orderId;

        WithdrawData _withdarw;
        public Command WithdrawCommand { get; set; }
        public WithdrawData Withdraw
        {
            get { return _withdarw; }
            set { SetProperty(ref _withdarw, value); }
        }
        public WithdrawDepositSliderViewModel()
        {
            WithdrawCommand = new Command(async () => await WithdrawGetCommand());
        }


        async System.Threading.Tasks.Task WithdrawGetCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                Withdraw = await DataStore.GetWithDrawAsync(orderId, true);
                // The sender is a new WithdrawDepositSliderPage instance, so subscribers must
                // register with that sender type and the "setstatus" key; on an exception nothing
                // is sent and Withdraw keeps its old value.
                MessagingCenter.Send(new WithdrawDepositSliderPage(), "setstatus", Withdraw);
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
