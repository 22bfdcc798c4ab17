/*
 * Drives an order-dispatch form. The constructor passes the hobby and room ids to the view model
 * and fills a three-option sex picker. On appearing, the page asks the view model to load hobbies
 * and, when it broadcasts "HobbysComplete", preselects the matching hobby. Each hobby selection
 * rebuilds layoutHB through ShowData: one multi-select SelectionView per detail group, then one
 * single-select price-range view. The send button walks those views and collects the detail ids,
 * range bounds, sex, hobby id and description into a dictionary for one of two view-model
 * commands, then waits for one "SENDORDER_SUCCESS" message to report the result and navigate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using Newtonsoft.Json;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Models;
namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendOrdersPage : ContentPage
    {
        Voice.ViewModels.SendOrdersPageViewModel viewModel;
        /// <summary>
        /// Incremented by each ShowData call, so an older awaited detail fetch can see it was
        /// superseded and skip building controls.
        /// </summary>
        int showDataVersion;
        // 派对房间对象
        public RoomData Room;
        /// <summary>
        /// Chooses the send path: true runs sendOrderCommand and removes this page on success;
        /// false adds Refresh=false, runs sendSystemOrderCommand and pushes SystemOrdersPage on
        /// success.
        /// </summary>
        public bool IsEnjoyment = true;
        public int ROOM_ID;
        public SendOrdersPage(int hb_id = 0, bool isEnjoymen = true, int room_id = 0)
        {
            InitializeComponent();
            BindingContext = viewModel = new Voice.ViewModels.SendOrdersPageViewModel();
            ROOM_ID = room_id;
            IsEnjoyment = isEnjoymen;
            // 将游戏ID传入ViewModel
			viewModel.Hobby_ID = hb_id;
            viewModel.Room_ID = ROOM_ID;

            // The Id of the selected entry is what BtnSendOrder sends as "Sex" (1, 0 or 2), not
            // its position in this array.
            swSex.ItemsSource = new SexClass[] 
            { 
                new SexClass() { Name = "男神", Id = 1 }, 
                new SexClass() { Name = "女神", Id = 0 } ,
                new SexClass() { Name = "性别不限", Id = 2 }
            };
            
            swSex.ItemDisplayBinding = new Binding("Name");
            // The third entry (Id 2) starts selected, so the sex check in BtnSendOrder passes
            // unless the selection is cleared.
            swSex.SelectedIndex = 2;
            swSex.SelectedItem = (SexClass)(swSex.ItemsSource[2]);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Only starts loading the hobbies; the picker selection is made in the HobbysComplete
            // handler below, not after this call.
            viewModel.GetHobbyCommand.Execute(false);

            // The handler unsubscribes itself after the first message, so each appearance handles
            // one completion.
            MessagingCenter.Subscribe<SendOrdersPageViewModel>(this, "HobbysComplete", (sender) =>
            {
                // hb_id is a string, so Hobby_ID is compared as text, e.g. 5 matches "5". With no
                // match, c is null, IndexOf returns -1 and the picker stays unselected. A real
                // index fires Picker_SelectedIndexChanged, which builds the detail controls.
                var c = viewModel.Hobbys.FirstOrDefault(n => n.hb_id == viewModel.Hobby_ID.ToString());
                prHobbys.SelectedIndex = viewModel.Hobbys.IndexOf(c);
                MessagingCenter.Unsubscribe<SendOrdersPageViewModel>(this, "HobbysComplete");
            });

            // Page-start tracking keyed by the full type name, paired with the end call in
            // OnDisappearing.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
        /// <summary>
        /// Clears the layout at once, so a null hobby or a failed fetch leaves it empty; controls
        /// are added only after the awaited fetch succeeds.
        /// </summary>
        private async void ShowData(HobbyData hobby)
        {
            // Example: two quick selections take versions 1 and 2; when fetch 1 returns,
            // showDataVersion is already 2, so it adds nothing.
            var version = ++showDataVersion;
            layoutHB.Children.Clear();

            if(hobby != null)
            {
                
                // Fills viewModel.HobbyDetail, which the loop below reads after the await.
                var result = await viewModel.ExecuteGetHobbyDetailDataCommand(hobby.hb_id);

                if(result && version == showDataVersion)
                {
                    foreach (var itemDetail in viewModel.HobbyDetail)
                    {
                        var titlelab = new Label
                        {
                            Text = itemDetail.hp_name,
                            TextColor = Color.FromHex("#141418"),
                            HeightRequest = 20,
                            FontSize = 16,
                            IsVisible = true,
                            Margin = new Thickness(0, 10, 0, 6)
                        };
                        layoutHB.Children.Add(titlelab);
                        var setting = new Plugin.InputKit.Shared.Configuration.GlobalSetting();
                        setting.Color = Color.Red;
                        // MultipleButton is how BtnSendOrder recognizes a detail group; buttons
                        // show hpd_value, and hpd_id is sent later.
                        var hbDetailGrid = new Plugin.InputKit.Shared.Controls.SelectionView
                        {
                            ItemsSource = itemDetail.hpd,
                            ItemDisplayBinding = new Binding("hpd_value"),
                            IsVisible = true,
                            ColumnNumber = 4,
                            ColumnSpacing = 10,
                            ButtonHeight = 30,
                            ButtonWidth = 70,
                            ButtonFontSize = 11,
                            ButtonUnSelectedColor = Color.FromHex("e7eaf0"),
                            ButtonUnSelectedTextColor = Color.FromHex("141418"),
                            ButtonSelectedColor = Color.FromHex("9f87fc"),
                            ButtonSelectedTextColor = Color.White,
                            ButtonCornerRadius = 15,
                            RowSpacing = 8,
                            SelectionType = Plugin.InputKit.Shared.Controls.SelectionType.MultipleButton
                        };

                        layoutHB.Children.Add(hbDetailGrid);

                    }

                    var titlelab1 = new Label
                    {
                        Text = "价格",
                        TextColor = Color.FromHex("#141418"),
                        HeightRequest = 20,
                        FontSize = 16,
                        IsVisible = true,
                        Margin = new Thickness(0, 10, 0, 6)
                    };
                    layoutHB.Children.Add(titlelab1);

                    // The single Button selection type marks this as the price-range view, whose
                    // selected item supplies min and max. Its ranges come from the hobby itself,
                    // not from the fetched details.
                    var hbSearchGrid = new Plugin.InputKit.Shared.Controls.SelectionView
                    {
                        ItemsSource = hobby.hb_search_range,
                        ItemDisplayBinding = new Binding("range_name"),
                        IsVisible = true,
                        ButtonHeight = 30,
                        ButtonWidth = 70,
                        ButtonFontSize = 11,
                        ButtonUnSelectedColor = Color.FromHex("e7eaf0"),
                        ButtonUnSelectedTextColor = Color.FromHex("141418"),
                        ButtonSelectedColor = Color.FromHex("9f87fc"),
                        ButtonSelectedTextColor = Color.White,
                        ButtonCornerRadius = 15,
                        ColumnNumber = 4,
                        ColumnSpacing = 10,
                        RowSpacing = 10,
                        SelectionType = Plugin.InputKit.Shared.Controls.SelectionType.Button
                    };

                    layoutHB.Children.Add(hbSearchGrid);
                }
                
            }
        }

        private void InviteFriendClick(object sender, EventArgs e)
        {
			Navigation.PushAsync(new InviteOnePage());
        }

        //选择技能
        async void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var SelSkill = sender as Picker;

            int selectedIndex = SelSkill.SelectedIndex;
            HobbyData curHB = null;

            // -1 means no selection; Hobby_ID then keeps its previous value and the layout is not
            // rebuilt.
            if (selectedIndex != -1)
            {
                curHB = (HobbyData)SelSkill.ItemsSource[selectedIndex];
				// Int32.Parse throws if hb_id is not numeric text.
				viewModel.Hobby_ID = Int32.Parse(curHB.hb_id);

                ShowData(curHB);
            }

			if (curHB != null)
			{
				// Shows the chosen hobby's name in the selser label.
				selser.Text = curHB.hb_name;
			}

        }

        //派单开播取消按钮事件
        private void BtnCancle_Clicked(object sender, EventArgs e)
        {
            if (IsEnjoyment)
            {
                Navigation.PopAsync();
            }
            else
            {
                Navigation.PopAsync();
            }

        }

        /// <summary>
        /// Builds the order parameters from the dynamic controls, the sex picker and the
        /// description; any missing required choice shows a toast and returns before anything is
        /// sent.
        /// </summary>
        private void BtnSendOrder_Clicked(object sender, EventArgs e)
        {
            var childs = layoutHB.Children;
            Dictionary<string, string> orderPara = new Dictionary<string, string>();
            // Ids from every detail group go into one list and are sent as one comma-joined
            // string.
            IList<int> hdps = new ObservableCollection<int>();



            foreach (var ch in childs)
            {
                // Only SelectionView children are read; the title labels are skipped.
                if(typeof(Plugin.InputKit.Shared.Controls.SelectionView).IsInstanceOfType(ch))
                {
                    if (((Plugin.InputKit.Shared.Controls.SelectionView)ch).SelectionType== Plugin.InputKit.Shared.Controls.SelectionType.MultipleButton)
                    {
                        var hbDetails = ((Plugin.InputKit.Shared.Controls.SelectionView)ch).SelectedItems;
                        // A null selection in any detail group stops the whole send.
                        if(hbDetails==null)
                        {
                            Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("请您要求的条件");
                            return;
                        }
                        foreach (var hbDetailItem in hbDetails)
                        {
                            // Selected items of any other type are ignored.
                            if (typeof(HobbyDetailDataItem).IsInstanceOfType(hbDetailItem))
                            {
                                var c = ((HobbyDetailDataItem)hbDetailItem);
                                // Example: choices with hpd_id "3" and "7" in two groups give Hdps
                                // "3,7".
                                hdps.Add(Int32.Parse(c.hpd_id));
                            }
                        }
                    }
                    if (((Plugin.InputKit.Shared.Controls.SelectionView)ch).SelectionType == Plugin.InputKit.Shared.Controls.SelectionType.Button)
                    {
                        var hbsearch = ((Plugin.InputKit.Shared.Controls.SelectionView)ch).SelectedItem;
                        // No price range chosen: toast and stop.
                        if (hbsearch == null)
                        {
                            Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("请您选择报价区间");
                            return;
                        }
                        if (typeof(HbSearchRange).IsInstanceOfType(hbsearch))
                        {
                            var c = ((HbSearchRange)hbsearch);
                            // ShowData adds one Button-type view, so these keys are added once; a
                            // second Add of the same key would throw.
                            orderPara.Add("SerarchRange_Max", c.max.ToString());
                            orderPara.Add("SerarchRange_Min", c.min.ToString());
                        }
                    }
                }


            }

            // 性别

            if (swSex.SelectedItem != null)
            {
                var ItemSex = new SexClass();
                ItemSex = (SexClass)swSex.SelectedItem;
                // The value sent is the entry's Id, e.g. "2" for the default third entry.
                orderPara.Add("Sex", ItemSex.Id.ToString());
            }
            else
            {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("请您选择性别");
                return;
            }

            // Hobby_ID is the last picker selection, or the constructor value if none was made.
            orderPara.Add("Hbid", viewModel.Hobby_ID.ToString());
            // With no detail items selected, the joined string is empty.
            orderPara.Add("Hdps", string.Join(",", hdps.ToArray()));
            orderPara.Add("Desc", txtdesc.Text);
            if (IsEnjoyment)
            {
                viewModel.sendOrderCommand.Execute(orderPara);
            }
            else
            {
                // Only the system-order path carries Refresh, and the same dictionary is later
                // handed to SystemOrdersPage.
                orderPara.Add("Refresh", "false");
                viewModel.sendSystemOrderCommand.Execute(orderPara);
            }

            // The handler removes itself first, so each send handles a single result message.
            MessagingCenter.Subscribe<Voice.ViewModels.SendOrdersPageViewModel, bool>(this, "SENDORDER_SUCCESS", (sender1, arg) =>
            {
                MessagingCenter.Unsubscribe<Voice.ViewModels.SendOrdersPageViewModel, bool>(this, "SENDORDER_SUCCESS");
                if (arg)
                {
                    if (IsEnjoyment)
                    {
                        this.DisplayAlert("", "派单消息发送成功", "OK");
                        // Removes this page from the stack instead of popping it.
                        Navigation.RemovePage(this);
                    }
                    else
                    {
                        this.DisplayAlert("", "派单成功", "OK");

                        // Passes the same parameters, including Refresh=false, to the results
                        // page.
                        Navigation.PushAsync(new Views.SystemOrdersPage(orderPara,true));
                    }
                }
                else
                {
                    // A false result leaves the page open so the user can change the choices and
                    // send again.
                    this.DisplayAlert("", "没有找到相应大神，请重新选择", "OK");
                }
            });
        }

        private void PrHobbys_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

        }

        private void PrHobbys_BindingContextChanged(object sender, EventArgs e)
        {
        }

        private void PrHobbys_ChildAdded(object sender, ElementEventArgs e)
        {

        }
        private void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Gives the hobby picker focus when the surrounding area is tapped.
            prHobbys.Focus();
        }
        /// <summary>
        /// Resets every sibling frame in the FlexLayout to the unselected colours, then highlights
        /// the tapped one with the same colours as the SelectionView buttons. Each child must be a
        /// Frame whose first child is a Label, or the casts throw.
        /// </summary>
        void Games_Tapped(object sender, EventArgs e)
        {
            foreach (View item in ((FlexLayout)((Frame)sender).Parent).Children)
            {
                ((Frame)item).BackgroundColor = Color.FromHex("e7eaf0");
                ((Label)((Frame)item).Children[0]).TextColor = Color.FromHex("141418");
            }
            Frame game = (Frame)sender;
            game.BackgroundColor = Color.FromHex("9f87fc");
            ((Label)game.Children[0]).TextColor = Color.FromHex("ffffff");
        }

        /// <summary>
        /// Picker entry whose Id becomes the "Sex" order parameter; ToString returns Name, matching
        /// the picker's display binding.
        /// </summary>
        private class SexClass
        {
            public int Id { get; set; }
            public string Name { get; set; }

            public override string ToString()
            {
                return Name;
            }
        }

    }
}
