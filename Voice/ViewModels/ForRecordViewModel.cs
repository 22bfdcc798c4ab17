/*
 * Loads a naming's details and its entries page by page. The command parameter is the naming id,
 * which must be a boxed int. Each successful load replaces NamingInfo, appends up to Page_Size
 * entries to NamingList and moves Page_Num on, so repeated calls go through the pages in order.
 * IsBusy stops a second load from starting while one is still running.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class ForRecordViewModel : BaseViewModel
    {
        public NamingService DataStore;
        public Command LoadMyNammingListCommand { get; set; }
        /// <summary>
        /// Starts at 0 and grows by one after each load that returns data; it is never reset here.
        /// </summary>
        public int Page_Num;
        public int Page_Num_Be;
        /// <summary>
        /// Entries asked for per page.
        /// </summary>
        public int Page_Size = 8;
        private ObservableCollection<NamingDataItem> _naminglist;
        public ObservableCollection<NamingDataItem> NamingList
        {
            get { return _naminglist; }
            set { SetProperty(ref _naminglist, value); }
        }

        private NamingDataItem _naminginfo;
        public NamingDataItem NamingInfo
        {
            get { return _naminginfo; }
            set { SetProperty(ref _naminginfo, value); }
        }
        public ForRecordViewModel()
        {
            DataStore = new NamingService();
            Title = "Browse";
            NamingInfo = new NamingDataItem();
            NamingList = new ObservableCollection<NamingDataItem>();
            LoadMyNammingListCommand = new Command<object>(async (arg) => await ExecuteLoadMyNammingListCommand(arg));
        }
        private async Task ExecuteLoadMyNammingListCommand(object naming_id)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            try
            {
                // A parameter that is not a boxed int makes the cast throw; that error is caught
                // and ignored like any service failure, and the page counter stays the same.
                var mData = await DataStore.GetNamingListAsync((int)naming_id, 0, Page_Num, Page_Size);
                if (mData != null)
                {
                    // Each page carries the naming's details again, so the latest page's copy
                    // replaces the earlier one.
                    NamingInfo = mData.naming_info;

                    foreach (var item in mData.naming_list)
                    {
                        NamingList.Add(item);
                    }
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
