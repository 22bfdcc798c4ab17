/*
 * Builds a home page that fills two game lists and an ad carousel from fixed in-memory items, and
 * sends the user into an order flow based on stored room state. Two persisted settings,
 * HasEnjoyRoom and HasSystemRoom, mark an active room of each kind when positive, and
 * HasSystemRoomPara keeps the JSON needed to reopen a system room. Each OnAppearing shows the
 * floating button only while either marker is positive, and its handler resumes whichever room is
 * active. Tab handlers switch between the two lists, and scrolling past the games header hides it.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Net.Http;
using Voice.Models;
using Plugins.Toast;

using Refractored.XamForms.PullToRefresh;

using Plugin.Media;
using Newtonsoft.Json;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using Point = System.Drawing.Point;

using Xamarin.Essentials;
using Acr.UserDialogs;
using Plugin.InputKit.Shared.Controls;
using Rg.Plugins.Popup.Pages;



namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeNewPage : ContentPage
    {
        /// <summary>
        /// Items for the ads carousel. This is a plain List, so items added after ItemsSource is
        /// assigned are not announced to the view.
        /// </summary>
        public List<HomeItemModel> CarouselViewSource { get; set; } = new List<HomeItemModel>();
        /// <summary>
        /// Items for the first game tab, bound to Game1.
        /// </summary>
        public List<HomeItemModel> ListViewSource { get; set; } = new List<HomeItemModel>();
        /// <summary>
        /// Items for the second game tab, bound to Game2.
        /// </summary>
        public List<HomeItemModel> ListViewSource2 { get; set; } = new List<HomeItemModel>();

        public HomeNewPage()
        {
            // Must run first, because the named controls used below (Game1, Game2, ads) are
            // created here and are null before it.
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            var sqlConn = new SqlDB();

            // Each list is filled before it is assigned as ItemsSource, so the view shows every
            // item on first render.
            ListViewSource.Add(new HomeItemModel
            {
                Image = "https://p0.ifengimg.com/bd95085924c117e3/2019/25/banner.png",
                Title = "如果现在你是穷人，十年后你可能还会一贫如洗",
                PWImage = "https://p1.ifengimg.com/bd95085924c117e3/2019/25/touxiang.png",
                PWNam = "蜜桃咪咪咪",
                PWSex = "女",
                PWVip = "5",
                PWAge = "21",
                PWMoney = "299币/时",
                PWOMoney = "350币/时",
                PWNum = "8",
                PWSort = "1"
            });
            ListViewSource.Add(new HomeItemModel
            {
                Image = "https://p0.ifengimg.com/bd95085924c117e3/2019/25/banner.png",
                Title = "如果现在你是穷人，十年后你可能还会一贫如洗",
                PWImage = "https://p1.ifengimg.com/bd95085924c117e3/2019/25/touxiang.png",
                PWNam = "蜜桃咪咪咪",
                PWSex = "女",
                PWVip = "5",
                PWAge = "21",
                PWMoney = "59币/时",
                PWOMoney = "350币/时",
                PWNum = "8",
                PWSort = "1"
            });
            Game1.ItemsSource = ListViewSource;

            ListViewSource2.Add(new HomeItemModel
            {
                Image = "https://p0.ifengimg.com/bd95085924c117e3/2019/25/banner.png",
                Title = "如果现在你能还会一贫如洗",
                PWImage = "https://p1.ifengimg.com/bd95085924c117e3/2019/25/touxiang.png",
                PWNam = "你好啊",
                PWSex = "女",
                PWVip = "5",
                PWAge = "21",
                PWMoney = "299币/时",
                PWOMoney = "350币/时",
                PWNum = "8",
                PWSort = "1"
            });
            ListViewSource2.Add(new HomeItemModel
            {
                Image = "https://p0.ifengimg.com/bd95085924c117e3/2019/25/banner.png",
                Title = "如果现在你是穷人，十年后你可能还会一贫如洗",
                PWImage = "https://p1.ifengimg.com/bd95085924c117e3/2019/25/touxiang.png",
                PWNam = "神秘人",
                PWSex = "女",
                PWVip = "5",
                PWAge = "21",
                PWMoney = "59币/时",
                PWOMoney = "350币/时",
                PWNum = "8",
                PWSort = "1"
            });

            // Game2 is bound here too, but TAB1 and TAB2 decide which list is visible.
            Game2.ItemsSource = ListViewSource2;


            CarouselViewSource.Add(new HomeItemModel { Image = "https://p0.ifengimg.com/bd95085924c117e3/2019/25/banner.png", Title = "如果现在你是穷人，十年后你可能还会一贫如洗" });
            CarouselViewSource.Add(new HomeItemModel { Image = "https://p0.ifengimg.com/bd95085924c117e3/2019/25/banner.png", Title = "毁掉孩子未来的，可能就是父母的这句话" });
            CarouselViewSource.Add(new HomeItemModel { Image = "https://p0.ifengimg.com/bd95085924c117e3/2019/25/banner.png", Title = "清明：有些词，只是叫一叫就让人喉间哽咽" });

            ads.ItemsSource = CarouselViewSource;
        }

        /// <summary>
        /// Opens the boss order flow. It is refused while a system room is active. If an enjoy room
        /// is active, that room is reopened by its id. Otherwise a fresh BossOrdersPage starts
        /// without a room_id.
        /// </summary>
        private void Enjoy_Orders(object sender, EventArgs e)
        {
            if (Helpers.Settings.HasSystemRoom > 0)
            {
                DisplayAlert("", "您正在，无法使用系统推荐", "确定");
                return;
            }
            // The earlier return has already ruled out a system room, so this test reduces to
            // having no enjoy room.
            if (Helpers.Settings.HasEnjoyRoom <= 0 && Helpers.Settings.HasSystemRoom <= 0)
            {
                Float_Home.IsVisible = false;
            }

            if (Helpers.Settings.HasEnjoyRoom > 0)
            {
                var BossOrders = new BossOrdersPage();
                BossOrders.room_id = Helpers.Settings.HasEnjoyRoom;
                Navigation.PushAsync(BossOrders);
            }
            else
            {
                Navigation.PushAsync(new BossOrdersPage());
            }
        }

        /// <summary>
        /// Mirrors Enjoy_Orders. It is refused while an enjoy room is active, resumes an active
        /// system room, and otherwise starts by picking a game.
        /// </summary>
        private void System_Order(object sender, EventArgs e)
        {
            if (Helpers.Settings.HasEnjoyRoom > 0)
            {
                DisplayAlert("", "您正在尊享房间，无法使用系统推荐", "确定");
                return;
            }

            if (Helpers.Settings.HasSystemRoom > 0)
            {
                // HasSystemRoomPara must hold a JSON object whose values read as strings, or
                // JsonConvert throws before navigation.
                Dictionary<string, string> para = JsonConvert.DeserializeObject<Dictionary<string, string>>(Helpers.Settings.HasSystemRoomPara);
                Navigation.PushAsync(new SystemOrdersPage(para, false));
            }
            else
            {
                Navigation.PushAsync(new SelectGamesPage());
            }

        }

        private void TopN_Clicked(object sender, EventArgs e)
        {
        }



        private void GamesSort_Tapped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs each time the page becomes visible, including on return from a pushed order page,
        /// so the button reflects room state changed there.
        /// </summary>
        protected override void OnAppearing()
        {

            if (Helpers.Settings.HasEnjoyRoom <= 0 && Helpers.Settings.HasSystemRoom <= 0)
            {
                Float_Home.IsVisible = false;
            }
            // Example: HasEnjoyRoom 0 and HasSystemRoom 3 makes the condition false, so the value
            // is 1 and the button is visible. With both at 0 the value is 0 and the button is
            // hidden.
            Float_Home.IsVisible = (Helpers.Settings.HasEnjoyRoom <= 0 && Helpers.Settings.HasSystemRoom <= 0 ? 0 : 1) != 0;
        }

        /// <summary>
        /// When both markers are positive, the enjoy room wins because it is checked first.
        /// </summary>
        private void Float_Home_Clicked(object sender, EventArgs e)
        {
            if (Helpers.Settings.HasEnjoyRoom > 0)
            {
                var BossOrders = new BossOrdersPage();
                BossOrders.room_id = Helpers.Settings.HasEnjoyRoom;
                Navigation.PushAsync(BossOrders);
            }
            else if (Helpers.Settings.HasSystemRoom > 0)
            {
                Dictionary<string, string> para = JsonConvert.DeserializeObject<Dictionary<string, string>>(Helpers.Settings.HasSystemRoomPara);
                Navigation.PushAsync(new SystemOrdersPage(para, false));
            }
            // Hides the button if neither room is active, so it does not stay on screen without a
            // room to return to.
            if (Helpers.Settings.HasEnjoyRoom <= 0 && Helpers.Settings.HasSystemRoom <= 0)
            {
                Float_Home.IsVisible = false;
            }
        }

        private void Float_System_Order_Clicked(object sender, EventArgs e)
        {

        }

        private void Button_Clicked(object sender, EventArgs e)
        {

        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Compares the scroll offset with the header's Y within its parent. With Y at 400, ScrollY
        /// 401 hides the header and ScrollY 400 keeps it shown.
        /// </summary>
        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            if (e.ScrollY > layoutGamesList.Y)
            {
                layoutGamesList.IsVisible = false;
            }
            else
            {
                layoutGamesList.IsVisible = true;
            }
        }

        /// <summary>
        /// The tapped layout's third child is its underline BoxView. This handler shows that
        /// underline, hides game02's, and shows only the first list.
        /// </summary>
        private void TAB1(object sender, EventArgs e)
        {
            (((StackLayout)sender).Children[2] as BoxView).IsVisible = true;
            game02.Children[2].IsVisible = false;
            Game1.IsVisible = true;
            Game2.IsVisible = false;
        }

        /// <summary>
        /// The counterpart of TAB1. It shows the tapped tab's underline, hides game01's, and shows
        /// only the second list.
        /// </summary>
        private void TAB2(object sender, EventArgs e)
        {
            (((StackLayout)sender).Children[2] as BoxView).IsVisible = true;
            game01.Children[2].IsVisible = false;
            Game2.IsVisible = true;
            Game1.IsVisible = false;
        }
    }
}
