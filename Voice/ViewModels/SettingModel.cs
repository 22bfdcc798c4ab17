/*
 * Wraps one BaseService.GetInit call made with the channel id and version number given to the
 * constructor.
 */
using System;
using System.Windows.Input;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class SettingModel : BaseViewModel
    {
        private BaseService DataStore;
        private string Channel_ID = "";
        private int Ver_Number;

        public ICommand InitCommand { get; }

        public SettingModel(string channel_id,int ver_number)
        {
            Channel_ID = channel_id;
            Ver_Number = ver_number;
            DataStore = new BaseService();
            InitCommand = new Command(() => GetInitCommandAsync());
        }

        /// <summary>
        /// Runs synchronously and returns GetInit's result, or true when it throws; InitCommand
        /// discards the value.
        /// </summary>
        public bool GetInitCommandAsync()
        {
            try
            {
                return DataStore.GetInit(Channel_ID, Ver_Number, true);

            }
            catch (Exception)
            {

            }
            return true;
        }
    }
}
