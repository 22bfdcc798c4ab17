/*
 * Switches the detail area between menu pages, creating each page's navigation stack on first
 * request and reusing it afterward, so each menu entry keeps its own history.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.ComponentModel;
namespace Voice.Views
{
    [DesignTimeVisible(false)]
    public partial class MainPage : MasterDetailPage
    {
        public Type pageType;
        private Dictionary<int, NavigationPage> MenuPages = new Dictionary<int, NavigationPage>();
        public MainPage(Type page=null)
        {
            InitializeComponent();
            MasterBehavior = MasterBehavior.Popover;
            // Seeds the cache with the XAML-built detail, so Browse reuses it rather than creating
            // an ItemsPage.
            MenuPages.Add((int)MenuItemType.Browse, (NavigationPage)Detail);
        }
        public void GetOnAppearing()
        {
        }
        async public Task NavigateFromMenu(int id)
        {
            if (!MenuPages.ContainsKey(id))
            {
                switch (id)
                {
                    case (int)MenuItemType.Browse:
                        MenuPages.Add(id, new NavigationPage(new ItemsPage()));
                        break;
                    case (int)MenuItemType.About:
                        MenuPages.Add(id, new NavigationPage(new AboutPage()));
                        break;
                    default:
                        break;
                }
            }

            var newPage = MenuPages[id];

            // Selecting the page already shown changes nothing and leaves the menu open.
            if (newPage != null && Detail != newPage)
            {
                Detail = newPage;

                // Android waits 100 ms after the swap before closing the menu; other platforms
                // close it at once.
                if (Device.RuntimePlatform == Device.Android)
                    await Task.Delay(100);

                IsPresented = false;
            }
        }
    }
}
