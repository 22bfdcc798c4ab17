/*
 * Builds a home screen with a banner carousel and two switchable lists of sample entries, and
 * sends the order buttons to other pages based on room state kept in Settings. A positive
 * Settings.HasEnjoyRoom or Settings.HasSystemRoom marks an active room of that kind. The tap
 * handlers read these values on every tap to pick the page to push, to block the other kind of
 * room with an alert, and to decide whether the floating Float_Home button shows. OnAppearing
 * reapplies that visibility each time the page comes back into view. The constructor fills plain
 * lists and binds them once, so items added to the lists later do not refresh the controls.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Newtonsoft.Json;

using Xamarin.Essentials;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Voice.Helpers;
using Voice.Interface;
using Voice.Models;
using Voice.Services;

using FFImageLoading;
using FFImageLoading.Forms;

using DLToolkit.Forms.Controls;



using Refractored.XamForms.PullToRefresh;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeNewPage : ContentPage
    {
        /// <summary>
        /// Holds the banner entries, which set only Image and Title, and is bound to the ads
        /// carousel in the constructor.
        /// </summary>
        public List<HomeItemModel> CarouselViewSource { get; set; } = new List<HomeItemModel>();
        public List<HomeItemModel> ListViewSource { get; set; } = new List<HomeItemModel>();
        public List<HomeItemModel> ListViewSource2 { get; set; } = new List<HomeItemModel>();

        /// <summary>
        /// Shows an alert and stops while a system room is active. Otherwise it opens
        /// BossOrdersPage with the current enjoy room value, or 0 when there is none. For example,
        /// HasEnjoyRoom = 7 pushes BossOrdersPage(7, "boss").
        /// </summary>
        void Enjoy_Orders(System.Object sender, System.EventArgs e)
        {
            if (Settings.HasSystemRoom > 0)
            {
                DisplayAlert("","您正在，无法使用系统推荐", "确定");
            }
            else
            {
                // In this branch HasSystemRoom is already <= 0, so the button hides exactly when
                // there is no enjoy room either.
                if (Settings.HasEnjoyRoom <= 0 && Settings.HasSystemRoom <= 0)
                {
                    Float_Home.IsVisible = false;
                }

                if (Settings.HasEnjoyRoom > 0)
                {
                    Navigation.PushAsync(new BossOrdersPage(Settings.HasEnjoyRoom, "boss"));
                }
                else
                {
                    Navigation.PushAsync(new BossOrdersPage(0, "boss"));
                }
            }
        }

        /// <summary>
        /// Mirrors Enjoy_Orders with the roles swapped. An active enjoy room shows an alert, an
        /// active system room is resumed with its saved parameters, and with neither the user
        /// starts from game selection.
        /// </summary>
        void System_Order(System.Object sender, System.EventArgs e)
        {
            if (Settings.HasEnjoyRoom > 0)
            {
                DisplayAlert("", "您正在尊享房间，无法使用系统推荐", "确定");
            }
            else
            {
                if (Settings.HasSystemRoom > 0)
                {
                    // HasSystemRoomPara holds the room parameters as a JSON object with string
                    // values. Malformed JSON makes DeserializeObject throw before any page is
                    // pushed.
                    Dictionary<string, string> roomParameters = JsonConvert.DeserializeObject<Dictionary<string, string>>(Settings.HasSystemRoomPara);
                    Navigation.PushAsync(new SystemOrdersPage(roomParameters, false));
                }
                else
                {
                    Navigation.PushAsync(new SelectGamesPage());
                }
            }
        }

        void TopN_Clicked(System.Object sender, System.EventArgs e)
        {

        }

        void GamesSort_Tapped(System.Object sender, System.EventArgs e)
        {

        }

        protected override void OnAppearing()
        {
            if (Settings.HasEnjoyRoom <= 0 && Settings.HasSystemRoom <= 0)
            {
                Float_Home.IsVisible = false;
            }
            // Sets the button visible when either room value is positive. For example,
            // HasEnjoyRoom 0 and HasSystemRoom 3 shows it, and 0 and 0 hides it.
            this.Float_Home.IsVisible = Settings.HasEnjoyRoom > 0 || Settings.HasSystemRoom > 0 ? true : false;
        }

        public HomeNewPage()
        {
            // Must run first so that the named controls Game1, Game2, ads and Float_Home exist
            // before they are used.
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

            SqlDB m_db = new SqlDB();

            // Hard-coded sample entries. The price and count fields are display strings, not
            // numbers.
            ListViewSource.Add(new HomeItemModel() { Image = "https://p0.ifengimg.com/bd95085924c117e3/2019/25/banner.png", Title = "如果现在你是穷人，十年后你可能还会一贫如洗", PWImage = "https://p1.ifengimg.com/bd95085924c117e3/2019/25/touxiang.png", PWNam = "蜜桃咪咪咪", PWSex = "女", PWVip = "5", PWAge = "21", PWMoney = "299币/时", PWOMoney = "350币/时", PWNum = "8", PWSort="1" });
            ListViewSource.Add(new HomeItemModel() { Image = "https://p0.ifengimg.com/bd95085924c117e3/2019/25/banner.png", Title = "如果现在你是穷人，十年后你可能还会一贫如洗", PWImage = "https://p1.ifengimg.com/bd95085924c117e3/2019/25/touxiang.png", PWNam = "蜜桃咪咪咪", PWSex = "女", PWVip = "5", PWAge = "21", PWMoney = "59币/时", PWOMoney = "350币/时", PWNum = "8", PWSort = "1" });
            Game1.ItemsSource = ListViewSource;

            ListViewSource2.Add(new HomeItemModel() { Image = "https://p0.ifengimg.com/bd95085924c117e3/2019/25/banner.png", Title = "如果现在你能还会一贫如洗", PWImage = "https://p1.ifengimg.com/bd95085924c117e3/2019/25/touxiang.png", PWNam = "你好啊", PWSex = "女", PWVip = "5", PWAge = "21", PWMoney = "299币/时", PWOMoney = "350币/时", PWNum = "8", PWSort = "1" });
            ListViewSource2.Add(new HomeItemModel() { Image = "https://p0.ifengimg.com/bd95085924c117e3/2019/25/banner.png", Title = "如果现在你是穷人，十年后你可能还会一贫如洗", PWImage = "https://p1.ifengimg.com/bd95085924c117e3/2019/25/touxiang.png", PWNam = "神秘人", PWSex = "女", PWVip = "5", PWAge = "21", PWMoney = "59币/时", PWOMoney = "350币/时", PWNum = "8", PWSort = "1" });
            Game2.ItemsSource = ListViewSource2;

            CarouselViewSource.Add(new HomeItemModel() { Image = "https://p0.ifengimg.com/bd95085924c117e3/2019/25/banner.png", Title = "如果现在你是穷人，十年后你可能还会一贫如洗" });
            CarouselViewSource.Add(new HomeItemModel() { Image = "https://p0.ifengimg.com/bd95085924c117e3/2019/25/banner.png", Title = "毁掉孩子未来的，可能就是父母的这句话" });
            CarouselViewSource.Add(new HomeItemModel() { Image = "https://p0.ifengimg.com/bd95085924c117e3/2019/25/banner.png", Title = "清明：有些词，只是叫一叫就让人喉间哽咽" });
            ads.ItemsSource = CarouselViewSource;
        }

        /// <summary>
        /// Checks the enjoy room before the system room, so the enjoy room wins when both are
        /// positive. With neither active, no page is pushed and the button hides itself.
        /// </summary>
        void Float_Home_Clicked(System.Object sender, System.EventArgs e)
        {
            if (Settings.HasEnjoyRoom > 0)
            {
                Navigation.PushAsync(new BossOrdersPage(Settings.HasEnjoyRoom, "boss"));
            }else if (Settings.HasSystemRoom > 0) {
                 Dictionary<string, string> roomParameters = JsonConvert.DeserializeObject<Dictionary<string, string>>(Settings.HasSystemRoomPara);
                 Navigation.PushAsync(new SystemOrdersPage(roomParameters, false));
            }
            if (Settings.HasEnjoyRoom <= 0 && Settings.HasSystemRoom <= 0)
            {
                Float_Home.IsVisible = false;
            }
        }

        void Float_System_Order_Clicked(System.Object sender, System.EventArgs e)
        {
            
        }

        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Hides the games header once the scroll offset passes its top edge. For example, with
        /// layoutGamesList.Y at 300, ScrollY 301 hides it and ScrollY 300 shows it.
        /// </summary>
        void ScrollView_Scrolled(System.Object sender, Xamarin.Forms.ScrolledEventArgs e)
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
        /// The sender must be a StackLayout whose third child is a BoxView underline, or the cast
        /// throws. The handler marks this tab's underline, hides the underline in game02, and shows
        /// Game1 in place of Game2.
        /// </summary>
        void TAB1(System.Object sender, System.EventArgs e)
        {
            StackLayout _Panel = ((StackLayout)sender);
            BoxView _BoxView = ((BoxView)_Panel.Children[2]);
            _BoxView.IsVisible = true;

            View _BoxView2 = game02.Children[2];
            _BoxView2.IsVisible = false;

            Game1.IsVisible = true;
            Game2.IsVisible = false;
        }

        /// <summary>
        /// Mirrors TAB1 for the second tab: it hides the underline in game01 and shows Game2 in
        /// place of Game1.
        /// </summary>
        void TAB2(System.Object sender, System.EventArgs e)
        {
            StackLayout _Panel = ((StackLayout)sender);
            BoxView _BoxView = ((BoxView)_Panel.Children[2]);
            _BoxView.IsVisible = true;

            View _BoxView2 = game01.Children[2];
            _BoxView2.IsVisible = false;

            Game2.IsVisible = true;
            Game1.IsVisible = false;
        }
    }
}
