/*
 * Home screen code-behind: it builds the page, decides which tab list is visible, and sends taps
 * to order, search, profile, poster and lobby pages. Each time the page appears it re-reads the
 * stored user and re-registers its MessagingCenter handlers. When tab 0 is selected, it uses
 * Settings.VerStatus to choose between the hot list and list 0, then asks the shared view model
 * for hobbies and lobbies. Tab taps share one index, the position of the tapped HobbyData in
 * viewModel.Games, which picks the underline in two tab rows and the Bottom child whose StyleId is
 * "ItemsListView_" plus that index; loadGames builds that child the first time it is needed. The
 * room flags Settings.HasSystemRoom, HasEnjoyRoom and HasLobbyRoom block each other's order entry
 * points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Voice.Helpers;
using Microsoft.AspNetCore.SignalR.Client;
using FFImageLoading.Forms;
using Plugin.Permissions.Abstractions;
using Acr.UserDialogs;
using Newtonsoft.Json;
using PanCardView.EventArgs;
using Xamarin.Forms.Xaml;
using Voice.CustomCells;
using Xamarin.Agora.Full.Forms;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomePage : ContentPage
	{
		/// <summary>
		/// Static, so each new HomePage replaces it; the handlers, including those registered by
		/// OnAppearing, reach the view model through this field.
		/// </summary>
		public static HomeViewModel viewModel;
		/// <summary>
		/// Filled once in the constructor with three entries that share one image URL and differ
		/// only by title.
		/// </summary>
		public List<HomeItemModel> CarouselViewSource { get; set; } = new List<HomeItemModel>();

		private UserInfoDB udb;
		private SqlDB sqlDB;
		public HomePage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);

			// The same flag later chooses the hot list in OnAppearing and maps tab 0 to
			// ItemsListView_hot in the tap handlers.
			if (!Settings.VerStatus)
			{
				this.imgenjoy.Source = "enjoyvip.png";
			}
			else
			{
				labNotice.IsVisible= true;
				layoutReward.IsVisible = false;
			}

			BindingContext = viewModel = new HomeViewModel();

			sqlDB = new SqlDB();
			udb = sqlDB.GetUserInfo();
			if (udb != null && udb.isset_hobby_like == 0 && udb.nick_name != null && udb.nick_name.Length >= 1)
			{
				if (!Settings.IsDisplayedGuide_Home)
				{
				}
			}

			CarouselViewSource.Add(new HomeItemModel { Image = "https://p0.ifengimg.com/bd95085924c117e3/2019/25/banner.png", Title = "如果现在你是穷人，十年后你可能还会一贫如洗" });
			CarouselViewSource.Add(new HomeItemModel { Image = "https://p0.ifengimg.com/bd95085924c117e3/2019/25/banner.png", Title = "毁掉孩子未来的，可能就是父母的这句话" });
			CarouselViewSource.Add(new HomeItemModel { Image = "https://p0.ifengimg.com/bd95085924c117e3/2019/25/banner.png", Title = "清明：有些词，只是叫一叫就让人喉间哽咽" });


		}

		async Task CheckPermissionsAndStart()
		{
			await Helper.CheckPermissions(Permission.LocationWhenInUse);
		}

		/// <summary>
		/// Also called with null arguments when a tab whose hb_id is "-3" is tapped, so both paths
		/// go through the same login and room checks.
		/// </summary>
		void Enjoy_Orders(object sender, EventArgs e)
		{
			if (Helper.IsFastClick(800)) return;
			if (!Helper.IsLogin()) return;
			// Being in a system room or a lobby room blocks this entry point; each case shows its
			// own alert and returns before any navigation.
			if (Settings.HasSystemRoom > 0)
			{
				DisplayAlert("", "您正在系统推荐房间，无法使用尊享下单", "确定");
				return;
			}
			if (Settings.HasLobbyRoom > 0)
			{
				DisplayAlert("", "您正在聊天室，无法使用尊享下单", "确定");
				return;
			}


			// A nonzero HasEnjoyRoom is passed as the room id so the existing order page is
			// reopened; 0 opens a new one.
			if (Settings.HasEnjoyRoom > 0)
			{
				Navigation.PushAsync(new BossOrdersPage(Settings.HasEnjoyRoom, "boss"));
			}
			else
			{ 
				Navigation.PushAsync(new BossOrdersPage(0, "boss")); 
			}

			// Tracking runs after the push and swallows every exception, so an analytics failure
			// cannot undo the navigation.
			try
			{
				 Dictionary<string, string> data = new  Dictionary<string, string>();
				 data.Add("page", "bossorderspage");
				 Xamarin.Forms.DependencyService.Get<ICommonTools>().UmengTrack("Home", data);
			}
			catch (Exception e1) { }
		}

		/// <summary>
		/// Mirror of Enjoy_Orders: here an enjoy room or a lobby room blocks entry.
		/// </summary>
		void System_Order(object sender, EventArgs e)
		{
			if (Helper.IsFastClick(400)) return;
			if (!Helper.IsLogin()) return;
			if (Settings.HasEnjoyRoom > 0)
			{
				DisplayAlert("", "您正在尊享房间，无法使用系统推荐", "确定");
				return;
			}
			if (Settings.HasLobbyRoom > 0)
			{
				DisplayAlert("", "您正在聊天室，无法使用系统推荐", "确定");
				return;
			}

			if (Settings.HasSystemRoom > 0)
			{
				// HasSystemRoomPara holds a JSON object of string pairs that is handed to
				// SystemOrdersPage; this parse sits outside the try block below, so a parse
				// exception leaves the handler.
				var gameInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(Settings.HasSystemRoomPara);
				Navigation.PushAsync(new SystemOrdersPage(gameInfo, false));
			}
			else
			{
				var page = new SelectGamesPage();
				Navigation.PushAsync(page);
			}

			try
			{
				Dictionary<string, string> data = new Dictionary<string, string>();
				data.Add("page", "systemorderspage");
				Xamarin.Forms.DependencyService.Get<ICommonTools>().UmengTrack("Home", data);
			}
			catch (Exception e1) { }
		}


		/// <summary>
		/// Only the value "0" is changed (to "1"); any other stored value is left as it is.
		/// </summary>
		public async void CheckLoginCoupon()
		{
			if (Settings.IsDIsplayLoginCoupon == "0")
			{
				Settings.IsDIsplayLoginCoupon = "1";
			}
		}

		void TopN_Clicked(object sender, EventArgs e)
		{
			Navigation.PushAsync(new TopNPage());
		}

		void GamesSort_Tapped(object sender, EventArgs e)
		{
		}

		void Float_System_Order_Clicked(object sender, EventArgs e)
		{
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			sqlDB = new SqlDB();
			udb = sqlDB?.GetUserInfo();
			// The login event is sent only with a token of at least 10 characters and a stored
			// user row whose user_id is not negative.
			if (Settings.AccessToken.Length >= 10 && udb != null && udb.user_id >= 0)
			{
				Dictionary<string, string> data = new Dictionary<string, string>();
				data.Add("userid", (udb.user_id).ToString());
				Xamarin.Forms.DependencyService.Get<ICommonTools>().UmengTrack("__login", data);
			}
			MessagingCenter.Unsubscribe<UserService, string>(this, MessageService.MESSAGE_NOTICE);
			// The marquee handler takes MessageData from MessageService and passes it to
			// SetMarqueeCommand; OnDisappearing removes it.
			MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_NOTICE, (sender, arg) =>
			{
				viewModel.SetMarqueeCommand.Execute(arg);
			});
			// Unsubscribing before subscribing keeps repeated appearances from stacking duplicate
			// logout handlers.
			MessagingCenter.Unsubscribe<UserService, string>(this, "expirelogout");
			MessagingCenter.Subscribe<UserService, string>(this, "expirelogout", (sender, arg) =>
			{
				// Only the payload "exec" triggers the logout; any other string is ignored.
				if (arg == "exec")
				{
					UserService.Logout(true,true,true);
				}
			});

			MessagingCenter.Unsubscribe<HomeViewModel, string>(this, "txtdesc");
			MessagingCenter.Subscribe<HomeViewModel, string>(this, "txtdesc", (sender, arg) =>
			{
				// Empty text leaves the current notice label unchanged.
				if(arg.Length>0)
				{
					labNotice.Text = arg;
				}
			});

			if (viewModel.PubSelected_index == 0)
			{
				if (!Settings.VerStatus)
				{
					ItemsListView_hot.IsVisible = true;
					ItemsListView_0.IsVisible = false;
					// Lists 1 and 2 leave Bottom here, so a later tap on those tabs finds no
					// matching StyleId and loadGames builds fresh ones.
					Bottom.Children.Remove(ItemsListView_1);
					Bottom.Children.Remove(ItemsListView_2);

					viewModel.GetHobbyCommand.Execute(4);
					// The category string is also the key GetLobbys uses to read
					// viewModel.LobbyList and LobbyListCount.
					GetLobbys("热门", 1);

				}
				else
				{
					ItemsListView_hot.IsVisible = false;
					ItemsListView_0.IsVisible = true;
					viewModel.GetHobbyCommand.Execute(2);
					viewModel.getMatchIconsCommand.Execute(null);
					GetLobbys("热门", 1);
				}
			}
			// Runs on every appearance, whichever tab is selected.
			viewModel.RecomCommand.Execute(null);
			Xamarin.Forms.DependencyService.Get<ICommonTools>().UmengOnPageStart("Home");
			viewModel.TxtDescCommand.Execute(null);
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_NOTICE);
			MessagingCenter.Unsubscribe<UserService, string>(this, "expirelogout");
			Xamarin.Forms.DependencyService.Get<ICommonTools>().UmengOnPageEnd("Home");
		}

		//退出登录
		public void Logout()
		{
			// Teardown order: push unregistration, local DB logout, popping pages, clearing room
			// flags, ending voice sessions, and finally replacing MainPage with a new
			// NavigationPage that holds the login page.
			App.DestoryXGPush();

			SqlDB sqldb = new SqlDB();
			sqldb.Logout();

			var count = Navigation.NavigationStack;
			for (int i = 0; i < count.Count; i++)
			{
				Navigation.PopAsync();
			}

			// Clearing the room flags keeps the room checks in Enjoy_Orders and System_Order from
			// blocking the next login.
			Settings.HasSystemRoom = 0;
			Settings.HasEnjoyRoom = 0;
			Settings.HasLobbyRoom = 0;
			Settings.IsMicMute = false;
			Settings.HasLobbyRoomQueue = false;

			if(AgoraServiceRTM.Current!=null)
				AgoraServiceRTM.Current.EndSession();
			if (AgoraService.Current != null)
				AgoraService.Current.EndSession();

			MainTabbedPage.ShowFloatButton(false);
			Application.Current.MainPage = new NavigationPage(new LoginBPage());

		}

		private void lb_Idname_Completed(object sender, EventArgs e)
		{
		}


		void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// Index 5 skips the selection and underline update, but the hb_id routing below still
			// runs.
			var hobby = (HobbyData)((TappedEventArgs)e).Parameter;
			var index = viewModel.Games.IndexOf(hobby);
			if (index != 5)
			{
				viewModel.PubSelected_index = index;
				var views = layoutGamesList.Children;
				var views1 = layoutGamesList_top.Children;
				var context = layoutGamesList.BindingContext;

				// Child 2 of each tab's StackLayout is cast to the BoxView underline; both rows
				// are updated so the inline bar and the top bar stay in step.
				foreach (var item in views)
				{
					if (views.IndexOf(item) == index)
					{
						((BoxView)((StackLayout)item).Children[2]).IsVisible = true;
					}
					else
					{
						((BoxView)((StackLayout)item).Children[2]).IsVisible = false;
					}
				}

				foreach (var item in views1)
				{
					if (views1.IndexOf(item) == index)
					{
						((BoxView)((StackLayout)item).Children[2]).IsVisible = true;
					}
					else
					{
						((BoxView)((StackLayout)item).Children[2]).IsVisible = false;
					}
				}

			}

			if (hobby != null)
			{
				// Tabs with hb_id "-1" or "-3" navigate away and return before any list switching,
				// so they never reach the int.Parse calls in loadGames.
				if (hobby.hb_id == "-1")
				{
					var page = new SelectGamesPage();
					page.jumptype = "game";
					Navigation.PushAsync(page);

					return;

				}
				if (hobby.hb_id == "-3")
				{
					Enjoy_Orders(null, null);
					return;
				}

				// Example: index 2 gives "ItemsListView_2"; index 0 gives "ItemsListView_hot" when
				// VerStatus is false and "ItemsListView_0" when it is true.
				string StyleId = "ItemsListView_" + index.ToString();
				if (Settings.VerStatus == false && index == 0)
				{
					StyleId = "ItemsListView_hot";
				}
				bool loaded = false;
				// Only the child whose StyleId matches stays visible; when none matches, every
				// child is hidden and loadGames adds a new visible one.
				foreach (var item in Bottom.Children)
				{
					if (item.StyleId.Equals(StyleId))
					{
						item.IsVisible = true;
						loaded = true;
					}
					else
					{
						item.IsVisible = false;
					}
				}

				if (!loaded)
				{
					loadGames(hobby, index);
				}
			}
		}


		void TapGestureRecognizer_Tapped_Float(object sender, EventArgs e)
		{


			// Apart from also skipping index 4, this matches TapGestureRecognizer_Tapped, so a
			// change to one usually needs the same change in the other.
			var hobby = (HobbyData)((TappedEventArgs)e).Parameter;
			var index = viewModel.Games.IndexOf(hobby);

			// The float bar also leaves the underline and PubSelected_index alone for index 4. Like
			// the inline tabs, it maps tab 0 to the hot list when VerStatus is false.
			if (index != 5 && index != 4)
			{
				viewModel.PubSelected_index = index;
				var views = layoutGamesList.Children;
				var views1 = layoutGamesList_top.Children;
				var context = layoutGamesList.BindingContext;

				foreach (var item in views)
				{
					if (views.IndexOf(item) == index)
					{
						((BoxView)((StackLayout)item).Children[2]).IsVisible = true;
					}
					else
					{
						((BoxView)((StackLayout)item).Children[2]).IsVisible = false;
					}
				}

				foreach (var item in views1)
				{
					if (views1.IndexOf(item) == index)
					{
						((BoxView)((StackLayout)item).Children[2]).IsVisible = true;
					}
					else
					{
						((BoxView)((StackLayout)item).Children[2]).IsVisible = false;
					}
				}

			}

			if (hobby != null)
			{
				if (hobby.hb_id == "-1")
				{
					var page = new SelectGamesPage();
					page.jumptype = "game";
					Navigation.PushAsync(page);
					return;

				}
				if (hobby.hb_id == "-3")
				{
					Enjoy_Orders(null, null);
					return;
				}

				string StyleId = "ItemsListView_" + index.ToString();
				if (Settings.VerStatus == false && index == 0)
				{
					StyleId = "ItemsListView_hot";
				}

				bool loaded = false;
				foreach (var item in Bottom.Children)
				{
					if (item.StyleId.Equals(StyleId))
					{
						item.IsVisible = true;
						loaded = true;
					}
					else
					{
						item.IsVisible = false;
					}
				}

				if (!loaded)
				{
					loadGames(hobby, index);
				}
			}
		}
		/// <summary>
		/// hb_id must parse as an integer, or int.Parse throws; the same value is stored in
		/// viewModel.HB_ID before the first-page request (pageindex 0) is sent.
		/// </summary>
		void loadGames(HobbyData hobby, int selected_index)
		{
			Dictionary<string, int> data = new Dictionary<string, int>();
			data.Add("pageindex", 0);
			data.Add("hb_id", int.Parse(hobby.hb_id));
			data.Add("rcmd_type", 1);
			viewModel.HB_ID = int.Parse(hobby.hb_id);
			data.Add("index", selected_index);
			viewModel.GetRecommendCommand.Execute(data);

			var ItemsListView = new RefreshView();
			var flexboxGroup = new FlexLayout();
			// One recognizer is shared by every generated cell; its sender is the tapped
			// UserInfoViewCell, which UserInfoViewCell_Tapped casts back.
			var tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += UserInfoViewCell_Tapped;
			BindableLayout.SetItemTemplate(flexboxGroup, new DataTemplate(() =>
			{
				var cell = new UserInfoViewCell();
				cell.GestureRecognizers.Add(tapGestureRecognizer);
				return cell;
			}));

			// Indexes 0–4 bind to UsersRecommend_0 to _4 (for example, index 3 binds to
			// UsersRecommend_3); any other index leaves the layout without a source, but the view
			// is still added.
			switch (selected_index)
			{
				case 0:
					BindableLayout.SetItemsSource(flexboxGroup, viewModel.UsersRecommend_0);
					break;
				case 1:
					BindableLayout.SetItemsSource(flexboxGroup, viewModel.UsersRecommend_1);
					break;
				case 2:
					BindableLayout.SetItemsSource(flexboxGroup, viewModel.UsersRecommend_2);
					break;
				case 3:
					BindableLayout.SetItemsSource(flexboxGroup, viewModel.UsersRecommend_3);
					break;
				case 4:
					BindableLayout.SetItemsSource(flexboxGroup, viewModel.UsersRecommend_4);
					break;
				default:
					break;
			}

			flexboxGroup.Direction = FlexDirection.Row;
			flexboxGroup.FlowDirection = FlowDirection.LeftToRight;

			// The StyleId must match what the tap handlers build, so the next tap on this tab
			// finds the view and does not reload it.
			ItemsListView.StyleId = "ItemsListView_" + selected_index.ToString();
			ItemsListView.IsVisible = true;
			ItemsListView.Content = flexboxGroup;
			Bottom.Children.Add(ItemsListView);

		}

		void lb_Idname_Focused(object sender, FocusEventArgs e)
		{
			// The entry acts as a button: focusing it pushes SearchPage without animation, and it
			// is unfocused afterwards.
			Navigation.PushAsync(new SearchPage(""), false);
			this.lb_Idname.Unfocus();
		}
		void lb_Idname_Unfocused(object sender, FocusEventArgs e)
		{
		}

		void ibtnClear_Clicked(object sender, EventArgs e)
		{
		}

		private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
		{
			// The threshold is layoutGamesList.Y minus 62; with Y at 500, a ScrollY of 438 or more
			// fades the floating bar in, and a ScrollY below 438 fades it out and hides it.
			if (e.ScrollY >= this.layoutGamesList.Y - 62 && !gameslists.IsVisible)
			{
				this.gameslists.FadeTo(1, 100, Easing.CubicIn);
				viewModel.RefreshGamesData.Execute(null);
			}
			if (e.ScrollY < (this.layoutGamesList.Y - 62) && this.gameslists.IsVisible)
			{
				this.gameslists.FadeTo(0, 1000, Easing.SinIn);
				this.gameslists.IsVisible = false;
				viewModel.RefreshGamesData.Execute(null);
			}

			ScrollView senderElement = sender as ScrollView;
			// Loads more when within 10 of the bottom; with a content height of 2000 and a view
			// height of 800, this fires at a ScrollY of 1190 or more.
			if ((senderElement.ContentSize.Height - senderElement.Height) <= (e.ScrollY + 10))
			{
				viewModel.ItemsListViewLoadMoreCommand.Execute(null);
			}
		}

		private void UserInfoViewCell_Tapped(object sender, EventArgs e)
		{
			if (Helper.IsFastClick(800)) return;
			if (!Helper.IsLogin()) return;

			var g = (UserInfoData)((UserInfoViewCell)sender).BindingContext;
			// Cells with a user_id of 0 or less are ignored; isgod 1 opens AboutMePage, and any
			// other value opens SkillsSpecificationsPage.
			if (g != null && g.user_id > 0)
			{
				if (g.isgod == 1)
				{
					Navigation.PushAsync(new AboutMePage(g.user_id));
				}
				else
				{
					var page = new SkillsSpecificationsPage();
					page.user_id = g.user_id;
					Navigation.PushAsync(page);
				}

			}
		}
		void layoutGamesList_BindingContextChanged(object sender, EventArgs e)
		{
		}


		void ChatRoom_Tapped(object sender, EventArgs e)
		{
			// The tap parameter becomes the lobby page's default category and must not be null.
			string category = ((TappedEventArgs)e).Parameter.ToString();
			var LobbyRoomsPage = new Voice.ViewsWPF.LobbyRoomsPage();
			LobbyRoomsPage.FirstLoad = true;
			LobbyRoomsPage.defaultCategory = category;
			Navigation.PushAsync(LobbyRoomsPage);
			Helper.IsFastClick(800);
		}


		void user_Clicked(object sender, EventArgs e)
		{
			Navigation.PushAsync(new UserAgreementPage(true));
		}

		void LoginB_Tapped(object sender, EventArgs e)
		{
			if (Helper.IsFastClick(800)) return;
			if (!Helper.IsLogin()) return;
		}

		async void Recom_Tapped(object sender, EventArgs e)
		{
			if (!Helper.IsLogin()) return;
			if (Helper.IsFastClick(800)) return;
			var id = (RecomDetail)((TappedEventArgs)e).Parameter;
			// Links shorter than 5 characters are ignored; a link starting with "http" opens
			// PosterPage with the item's title.
			if (id == null || id.img_link == null || id.img_link.Length < 5) return;

			
			if (id.img_link.StartsWith("http"))
			{
				var popPage = new PosterPage(id.img_link);
				popPage.pagetitle = id.title;
				Navigation.PushAsync(popPage);
				return;
			}


			// Any other link is treated as a type name; only a concrete Page subclass from this
			// assembly is created, and Activator.CreateInstance needs a public parameterless
			// constructor.
			var pageType = Type.GetType(id.img_link);
			if (pageType == null || pageType.IsAbstract || !typeof(Page).IsAssignableFrom(pageType) || pageType.Assembly != typeof(HomePage).Assembly) return;

			var myobject = Activator.CreateInstance(pageType);
			Navigation.PushAsync((Page)myobject);
		}

		void Wenxin_Clicked(object sender, EventArgs e)
		{
			if (Helper.IsFastClick(400)) return;

			Navigation.PushModalAsync(new PromptPopPage());
		}


		/// <summary>
		/// Requests 24 lobbies per page; on success the first three entries go to lobbyslayouttop,
		/// all of them to lobbyslayout, and the rest from index 3 to lobbyslayouthot, so 10 entries
		/// give 3 and 7.
		/// </summary>
		async void GetLobbys(string category, int is_hot = 0, int pageindex = 0)
		{

			Dictionary<string, string> data = new Dictionary<string, string>();

			data.Add("is_hot", is_hot.ToString());
			data.Add("pageindex", pageindex.ToString());
			data.Add("pagesize", "24");
			data.Add("category", category);
			var result = await viewModel.ExecuteLoadLobbyListCommand(data);

			if (result)
			{
				try
				{
					List<LobbysDataItem> list = new List<LobbysDataItem>();
					viewModel.LobbyList.TryGetValue(category, out list);
					var count = 0;
					viewModel.LobbyListCount.TryGetValue(category, out count);
					BindableLayout.SetItemsSource(lobbyslayouttop, list.Take<LobbysDataItem>(3));
					BindableLayout.SetItemsSource(lobbyslayout, list);
					// With fewer than 3 entries, GetRange throws and the catch leaves
					// lobbyslayouthot unchanged while the other two layouts are already bound; a
					// missing category key fails before any binding.
					BindableLayout.SetItemsSource(lobbyslayouthot, list.GetRange(3, list.Count - 3));
				}
				catch (Exception e) { }
			}
		}

		bool OnEndSession(bool outLobby = false)
		{
			
			if (AgoraService.Current != null)
			{
				// Each channel is left inside its own try block, so a failure in one does not skip
				// the other.
				try
				{
					AgoraService.Current.LeaveChannel();
				}
				catch (Exception e)
				{

				}
			}

			if (AgoraServiceRTM.Current != null)
			{
				try
				{
					AgoraServiceRTM.Current.LeaveChannel();
				}
				catch (Exception e)
				{

				}
			}

			if (outLobby)
			{
				Dictionary<string, int> data = new Dictionary<string, int>();
				// Uses udb as loaded by the constructor or the last OnAppearing, together with the
				// current HasLobbyRoom id.
				data.Add("user_id", udb.user_id);
				data.Add("lobby_id", Settings.HasLobbyRoom);
				viewModel.outlobbyCommand.Execute(data);
			}

			return true;
		}
	}
}
