/*
 * Drives incremental loading for the order lists. When a list shows its final row and its MoreList
 * flag is still set, the matching handler stores a status code in b_status. It packs that code
 * with the shared b_type, b_duration and b_ppltype filters into a dictionary and runs the view
 * model's LoadBossBillsTypeCommand. The EndLoading methods clear those flags, so a list stops
 * requesting more rows until its flag is set again elsewhere.
 */
using System.Collections;
using System.Collections.Generic;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    public partial class OrderCenterAcceptPage : ContentPage
    {
        public void EndLoadingLwCommentBillsAsync()
        {
            // Clearing the flag makes lwCommentBills_ItemAppearing ignore its last row, so no
            // further page requests are sent for this list.
            MoreList_LwCommentBills = false;
        }

        public void EndLoadingLwUnconfirmBillsAsync()
        {
            MoreList_LwUnconfirmBills = false;
        }

        public void EndLoadingLwConfirmBillsAsync()
        {
            MoreList_LwConfirmBills = false;
        }

        public void EndLoadingLwServiceDoneBillsAsync()
        {
            MoreList_LwServiceDoneBills = false;
        }

        //下拉
        private void lwCommentBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            IList ibills = lwCommentBills.ItemsSource as IList;
            // Only the last row triggers a load: with 10 items, that happens when index 9 appears.
            // The index > 0 check means a list holding a single row never requests more.
            if (MoreList_LwCommentBills && e.ItemIndex == ibills.Count - 1 && e.ItemIndex > 0)
            {
                // The status code differs per list (3 here, 1 and 2 in the handlers below) and is
                // written to the shared field before being sent.
                b_status = "3";
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("status", b_status);
                data.Add("type", b_type);
                data.Add("duration", b_duration);
                data.Add("ppltype", b_ppltype);
                viewModel.LoadBossBillsTypeCommand.Execute(data);
            }
        }
        //下拉
        private void lwUnconfirmBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            IList ibills = lwUnconfirmBills.ItemsSource as IList;
            if (MoreList_LwUnconfirmBills && e.ItemIndex == ibills.Count - 1 && e.ItemIndex > 0)
            {
                b_status = "1";
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("status", b_status);
                data.Add("type", b_type);
                data.Add("duration", b_duration);
                data.Add("ppltype", b_ppltype);
                viewModel.LoadBossBillsTypeCommand.Execute(data);
            }
        }
        //下拉
        private void lwConfirmBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            IList ibills = lwConfirmBills.ItemsSource as IList;
            if (MoreList_LwConfirmBills && e.ItemIndex == ibills.Count - 1 && e.ItemIndex > 0)
            {
                b_status = "2";
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("status", b_status);
                data.Add("type", b_type);
                data.Add("duration", b_duration);
                data.Add("ppltype", b_ppltype);
                viewModel.LoadBossBillsTypeCommand.Execute(data);
            }
        }
    }
}
