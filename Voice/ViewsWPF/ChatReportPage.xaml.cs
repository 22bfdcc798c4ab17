/*
 * Collects report reasons from a fixed list and sends a report through ChatReportViewModel. The
 * constructor fills ChatReportSource and shows it in charReport. Tapping a row flips its CheckBox,
 * and that checkbox's CheckedChanged handler adds or removes an id in reasonArray.
 * BtnSubmit_Clicked copies user_id, room_id, report_type and report_img, which callers set on the
 * page beforehand, plus the chosen ids and typed text into the view model, then runs
 * SetReportCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Voice.ViewModels;
using Xamarin.Forms;

namespace Voice.ViewsWPF
{

    public partial class ChatReportPage : ContentPage
    {

        private ChatReportViewModel _viewModel;
        public int user_id;
        public int room_id;
        public int report_type;
        public string report_img;
        /// <summary>
        /// Holds the checked reason ids in the order they were checked; ICheckBox_CheckedChanged is
        /// the only code that changes it.
        /// </summary>
        public List<int> reasonArray = new List<int>();

        public ChatReportPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);
            this.BindingContext = _viewModel = new ChatReportViewModel();

            ChatReportSource.Add(new ChatReportModel() { TipId = 0, Name = "政治" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 1, Name = "情色" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 2, Name = "诈骗" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 3, Name = "侵权" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 4, Name = "私自定价" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 5, Name = "现金交易" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 6, Name = "侮辱诋毁" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 7, Name = "广告拉人" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 8, Name = "使用、宣传外挂" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 9, Name = "扰乱平台秩序" });


            // A plain List raises no change notifications, so entries must all be added before
            // this assignment to appear.
            charReport.ItemsSource = ChatReportSource;
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        public List<ChatReportModel> ChatReportSource { set; get; } = new List<ChatReportModel>();

        private void Report_Tapped(object sender, EventArgs e)
        {
            var sp = sender as StackLayout;
            var itemSpCellChild = sp.Children;
            // Assumes the tapped row's first child is its CheckBox; setting IsChecked raises
            // CheckedChanged, so a tap updates reasonArray the same way a direct click does.
            var cbItem = (CheckBox)itemSpCellChild[0];
            if (cbItem.IsChecked == true)
            {
                cbItem.IsChecked = false;
            }
            else
            {
                cbItem.IsChecked = true;
            }
        }

        private void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            //提交举报
            var reasonTypeStr = JsonConvert.SerializeObject(reasonArray.ToArray() );


            // By here reasonTypeStr is a JSON array, for example ids 2 then 5 give "[2,5]", and
            // nothing checked gives "[]".
            _viewModel.report_user_id = user_id;
            _viewModel.report_type = report_type;
            _viewModel.report_room_id = room_id;

            // Null image and description become empty strings, so the view model never receives
            // null for them.
            _viewModel.report_img = report_img == null ? "" : report_img;
            _viewModel.reason_type = reasonTypeStr;
            _viewModel.reason_desc = editInfo.Text == null ? "" : editInfo.Text;

            _viewModel.SetReportCommand.Execute(null);
        }

        private void ICheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var sp = sender as CheckBox;
            var shit = (StackLayout)(sp.Parent);
            var itemSpCellChild = shit.Children;
            // The row's third child must be a Label whose text parses as an int, or int.Parse
            // throws.
            var labelitem = (Label)itemSpCellChild[2];
            var tipd = int.Parse(labelitem.Text);
            bool s = sp.IsChecked;
            if (s)
            {
                reasonArray.Add(tipd);
            }
            else
            {
                // List.Remove drops only the first matching id.
                reasonArray.Remove(tipd);
            }
        }

        public class ChatReportModel
        {
            public int TipId { set; get; }

            public string Name { set; get; }


        }

    }
}
