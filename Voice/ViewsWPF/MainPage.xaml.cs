/*
 * Builds a master-detail shell whose master pane is a fixed menu and whose detail pane holds the
 * selected page. The page to open is passed either as a Type or as a Page instance. OnAppearing
 * then shows that page and highlights its menu entry through ChooseMenu. While this page is
 * visible, it also listens for "OPENWINDOW_NAVIGATE_PAGE" messages carrying another MainPage, and
 * swaps in that page's detail.
 */
using System;
using System.ComponentModel;
using Voice.Models;
using Xamarin.Forms;
using Voice.Helpers;
using Voice.ViewModels;
using Voice.Services;
using Newtonsoft.Json;
using Plugin.Settings;

namespace Voice.ViewsWPF
{
    [DesignTimeVisible(false)]
    public partial class MainPage : MasterDetailPage
    {
        public System.Type pageType;
        public Page detailPage { get; set; }
        /// <summary>
        /// Stores only the type. The page instance is created later in GetOnAppearing, so the type
        /// needs a public parameterless constructor.
        /// </summary>
        public MainPage(System.Type pageType = null)
        {
            InitializeComponent();
            Master.WidthRequest = 100;
            masterPage.IsVisible = true;
            if (Device.RuntimePlatform == "WPF")
            {
                this.MasterBehavior = MasterBehavior.SplitOnLandscape;
            }
            // Opens the master pane, so the menu is shown at start.
            this.IsPresented = true;
            this.pageType = pageType;
        }

        public MainPage(Page page = null)
        {
            InitializeComponent();
            Master.WidthRequest = 100;
            masterPage.IsVisible = true;
            if (Device.RuntimePlatform == "WPF")
            {
                this.MasterBehavior = MasterBehavior.SplitOnLandscape;
            }
            this.IsPresented = true;
            detailPage = page;
        }

        /// <summary>
        /// A non-null pageType takes precedence over detailPage. If both are null, the detail pane
        /// is left unchanged.
        /// </summary>
        public void GetOnAppearing()
        {
            if (pageType != null)
            {
                View masterView = masterPage.Content;
                ChooseMenu(pageType, (StackLayout)masterView);
                Detail = new NavigationPage((Page)Activator.CreateInstance(pageType));
            }
            else if (detailPage != null)
            {
                View masterView = masterPage.Content;
                ChooseMenu(detailPage.GetType(), (StackLayout)masterView);
                Detail = new NavigationPage(detailPage);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LayoutChildren(0, 0, 140, 100);
            GetOnAppearing();

            // Unsubscribing before subscribing keeps a single handler when OnAppearing runs more
            // than once.
            MessagingCenter.Unsubscribe<MessageService, Page>(this, "OPENWINDOW_NAVIGATE_PAGE");
            MessagingCenter.Subscribe<MessageService, Page>(this, "OPENWINDOW_NAVIGATE_PAGE", (sender, arg) =>
            {
                if (arg != null)
                {
                    // Only a MainPage argument with a non-null detailPage changes the detail pane.
                    // Any other Page is ignored.
                    if (arg is MainPage)
                    {
                        var mainPage = (MainPage)arg;
                        if (mainPage.detailPage != null)
                        {//如果传认的值不为空
                            ChooseMenu(mainPage.detailPage.GetType(), (StackLayout)masterPage.Content);
                            Detail = new NavigationPage(mainPage.detailPage);
                        }
                    }
                }
            });
        }
        protected override void OnDisappearing()
        {
            // Removes the subscription, so a hidden page no longer replaces its Detail.
            MessagingCenter.Unsubscribe<MessageService, Page>(this, "OPENWINDOW_NAVIGATE_PAGE");
            base.OnDisappearing();
        }

        /// <summary>
        /// Expects masterPage.Content's first child to be a StackLayout of AbsoluteLayout items.
        /// Each item must hold a Frame at index 0 and a StackLayout of a Label and an Image at
        /// index 1, otherwise a cast throws. Every item is reset to unselected (frame hidden, label
        /// #7a69bf, image hidden). Only the item matching pType is then highlighted.
        /// </summary>
        private void ChooseMenu(Type pType, StackLayout sLayout)
        {
            if (pType != null)
            {

                foreach (var O in ((StackLayout)sLayout.Children[0]).Children)
                {
                    ((Frame)((AbsoluteLayout)O).Children[0]).IsVisible = false;
                    ((Label)((StackLayout)((AbsoluteLayout)O).Children[1]).Children[0]).TextColor = Color.FromHex("#7a69bf");
                    ((Image)((StackLayout)((AbsoluteLayout)O).Children[1]).Children[1]).IsVisible = false;
                    // The match uses == on the tap command parameter, so it holds only when that
                    // parameter is the same Type object passed in.
                    if (O.GestureRecognizers.Count > 0 && ((TapGestureRecognizer)O.GestureRecognizers[0]).CommandParameter == pType)
                    {
                        ((Frame)((AbsoluteLayout)O).Children[0]).IsVisible = true;
                        ((Label)((StackLayout)((AbsoluteLayout)O).Children[1]).Children[0]).TextColor = Color.White;
                        ((Image)((StackLayout)((AbsoluteLayout)O).Children[1]).Children[1]).IsVisible = true;
                    }
                }
            }
        }

        /// <summary>
        /// The empty body means the base layout logic is not run through this override.
        /// </summary>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
        }
        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Selections that are not MasterPageItem, or have no TargetType, become null checks
            // and are skipped.
            var item = e.SelectedItem as MasterPageItem;
            if (item != null && item.TargetType != null)
            {
                Detail = new NavigationPage((Page)Activator.CreateInstance(item.TargetType));
                IsPresented = true;
            }
        }
    }
}
