/*
 * Shows recommended users for one hobby and sends the user on to order, chat-room and profile
 * pages. The constructor keeps the hobby in curHobby and in the view model. Each appearance, the
 * more button, the more tap and the list-end handler all build the same int dictionary (pageindex
 * 0, hb_id, rcmd_type, index) and run GetRecommendCommand. priceOrder is the only sort state, and
 * it feeds rcmd_type on the next request. The order handlers read room flags from Settings to
 * decide whether to block with an alert, reopen an existing room or start a new flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Voice.Models;
using Voice.Helpers;
using Voice.ViewModels;
using Voice.CustomCells;
using Newtonsoft.Json;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GamesSortPage : ContentPage
    {
        private GameSortViewModel viewModel = null;
        public String[] datas = new String[] { "1","2","3","4","5","6","7","8","9","10","11" };
        public HobbyData curHobby;
		/// <summary>
		/// Sort mode sent as rcmd_type. 0 means unset and is sent as 1; priceOrder_Tapped sets it
		/// to 3.
		/// </summary>
		private int priceOrder = 0;
		
        public GamesSortPage(HobbyData hobby)
        {
            InitializeComponent();
			Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
			// When VerStatus is false, the enjoy entry shows the enjoyvip image instead.
			if (!Settings.VerStatus) {
				imgenjoy.Source = "enjoyvip.png";
			}
			
            // The view model is both the binding source and the target of the recommendation
            // command, so it must exist before loadGames runs from OnAppearing.
            BindingContext = viewModel = new GameSortViewModel();
			
			// With a null hobby, curHobby stays null, yet every later request parses
			// curHobby.hb_id, so a hobby is required.
			if (hobby != null)
            {
                TopBarTitle.Text = hobby.hb_name;
                imgHb.Source = hobby.hb_image;
                viewModel.Hobby = hobby != null ? hobby : new HobbyData();
                curHobby = hobby;
                
            }
        }

		public void TopBarBack(object sender, EventArgs e)
		{
		}

		protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reloads on every appearance, so coming back from a pushed page refreshes the list
            // with the current priceOrder.
            this.loadGames(curHobby, 0);
			// Page tracking is keyed by the page's type name and paired with the end call in
			// OnDisappearing.
			DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

		protected override void OnDisappearing()
		{
            base.OnDisappearing();
			DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
		}

		void UserInfoViewCell_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(800))
            {
                return;
            }
            if (!Helper.IsLogin())
            {
                return;
            }
            // sender is cast directly, so this handler must only be wired to UserInfoViewCell
            // instances.
            UserInfoViewCell view = (UserInfoViewCell)sender;
            UserInfoData userInfo = view.UserInfo;
            if (userInfo != null && userInfo.user_id > 0)
            {
                // Users with isgod 1 open the skills page; any other value opens the plain profile
                // page.
                if (userInfo.isgod == 1)
                {
                    Navigation.PushAsync(new SkillsSpecificationsPage() { user_id = userInfo.user_id });
                }
                else
                {
                    Navigation.PushAsync(new AboutMePage(userInfo.user_id));
                }
                
            }
        }

        /// <summary>
        /// hb_id must be a numeric string, since int.Parse throws FormatException otherwise. For
        /// example, priceOrder 0 sends rcmd_type 1, and priceOrder 3 sends rcmd_type 3.
        /// </summary>
        private void loadGames(HobbyData hobby, int selected_index)
        {
            Dictionary<string, int> dic = new Dictionary<string, int>();
            dic.Add("pageindex", 0);
            dic.Add("hb_id", int.Parse(hobby.hb_id));
			var order = priceOrder > 0 ? priceOrder : 1;
			dic.Add("rcmd_type", order);
			viewModel.HB_ID = int.Parse(hobby.hb_id);
            dic.Add("index", selected_index);
            viewModel.GetRecommendCommand.Execute(dic);
        }

		void priceOrder_Tapped(object sender, EventArgs e)
		{
			// Only stores the mode; rcmd_type 3 is used on the next load or more request, not
			// here.
			priceOrder = 3;
		}

        void Enjoy_Orders(object sender, EventArgs e)
        {
			if (Helper.IsFastClick(400))
            {
                return;
            }
            if (!Helper.IsLogin())
            {
                return;
            }
            // Checks run in this order: a system room blocks, then a lobby room blocks, an
            // existing enjoy room is reopened by its id, and otherwise a new boss order page
            // starts with id 0.
            if (Settings.HasSystemRoom>0)
            {
                this.DisplayAlert("","您正在系统推荐房间，无法使用尊享下单","确定");
            }
            else if (Settings.HasLobbyRoom > 0)
            {
                this.DisplayAlert("", "您正在聊天室，无法使用尊享下单", "确定");
            }
            else if (Settings.HasEnjoyRoom > 0)
            {
                BossOrdersPage orderPage = new BossOrdersPage(Settings.HasEnjoyRoom,"boss");
                Navigation.PushAsync(orderPage);
            }
            else
            {
                Navigation.PushAsync(new BossOrdersPage(0, "boss"));
            }
        }
        void System_Order(object sender, EventArgs e)
        {
            
			//Do not repeat clicking operation
			if (Helper.IsFastClick(400))
            {
                return;
            }
            // Mirrors Enjoy_Orders. An enjoy or lobby room blocks with an alert, an existing
            // system room is reopened from its saved parameters, and otherwise game selection
            // starts.
            if (Settings.HasEnjoyRoom > 0)
            {
                this.DisplayAlert("", "您正在尊享房间，无法使用系统推荐", "确定");
            }
            else if (Settings.HasLobbyRoom > 0)
            {
                this.DisplayAlert("", "您正在聊天室，无法使用尊享下单", "确定");
            }
            else if (Settings.HasSystemRoom > 0)
            {
                // Parses the JSON saved in HasSystemRoomPara into string pairs so SystemOrdersPage
                // can reopen the current system room.
                Dictionary<string, string> dicPara = JsonConvert.DeserializeObject<Dictionary<string, string>>(Settings.HasSystemRoomPara);
                Navigation.PushAsync(new SystemOrdersPage(dicPara,false));
            }
            else
            {
                Navigation.PushAsync(new SelectGamesPage());
            }
            
        }
        void ChatRoom_Tapped(object sender, EventArgs e)
        {
			Navigation.PushAsync(new Voice.ViewsWPF.LobbyRoomsPage());
        }
        void btnMore_Clicked(object sender, EventArgs e)
        {
            // Requests the first page again with the current sort mode, using the same parameters
            // as loadGames with index 0.
            Dictionary<string, int> dic = new Dictionary<string, int>();
            dic.Add("pageindex", 0);
            dic.Add("hb_id", int.Parse(curHobby.hb_id));
            var order = priceOrder > 0 ? priceOrder : 1;
            dic.Add("rcmd_type", order);
            viewModel.HB_ID = int.Parse(curHobby.hb_id);
            dic.Add("index", 0);
            viewModel.GetRecommendCommand.Execute(dic);
        }
        void More_Tapped(object sender, EventArgs e)
        {
            Dictionary<string, int> dic = new Dictionary<string, int>();
            dic.Add("pageindex", 0);
            dic.Add("hb_id", int.Parse(curHobby.hb_id));
            var order = priceOrder > 0 ? priceOrder : 1;
            dic.Add("rcmd_type", order);
            viewModel.HB_ID = int.Parse(curHobby.hb_id);
            dic.Add("index", 0);
            viewModel.GetRecommendCommand.Execute(dic);
        }

        void lvUser_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = lvUser.ItemsSource as IList;
            //to load more 
            if (items != null && e.Item == items[items.Count - 1] && e.ItemIndex > 1)
            {
                Dictionary<string, int> dic = new Dictionary<string, int>();
                dic.Add("pageindex", 0);
                dic.Add("hb_id", int.Parse(curHobby.hb_id));
                var order = priceOrder > 0 ? priceOrder : 1;
                dic.Add("rcmd_type", order);
                viewModel.HB_ID = int.Parse(curHobby.hb_id);
                dic.Add("index", 0);
                viewModel.GetRecommendCommand.Execute(dic);
            }
        }

    }
}
