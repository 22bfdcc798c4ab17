/*
 * Builds the game-selection page in code: a title bar with two tappable images, a horizontal list
 * bound to Games, a hidden filter row, and a two-column user list bound to UsersRecommend_0 that
 * loads more through GetRecommendCommand. Back presses on this page pop it on the main thread.
 */
using CSharpNote;
using DLToolkit.Forms.Controls;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using System;
using Voice.CustomCellsWPF;
using Voice.HttpWPF;
using Voice.LocalWPF;
using Voice.Models;
using Voice.Models.Agora;
using Voice.NetWorksWPF.Http;
using Voice.Tools.PageManager;
using Voice.Tools.ToolsWPF;
using Voice.Tools.ToolsWPF.Network;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectGamesPage : ContentPage
    {
        private StackLayout Select_Name;
        private StackLayout SelectGames;
        private StackLayout layList;
        private StackLayout layout_user;

        public SelectGamesPage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            BackgroundColor = Color.FromHex("#F4F6FA");
            Shell.SetTabBarIsVisible(this, false);
            Title = "选择游戏";

            var root = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 1000
            };

            var titleBar = new StackLayout
            {
                Spacing = 0,
                HeightRequest = 48,
                BackgroundColor = Color.White
            };

            var titleButtons = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 60,
                HeightRequest = 14,
                Margin = new Thickness(0, 15, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            var minimizeImage = new Image
            {
                Source = "Assets/Lobby_yc.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = 18,
                WidthRequest = 18,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            var minimizeTap = new TapGestureRecognizer();
            minimizeTap.Tapped += BtnMin;
            minimizeImage.GestureRecognizers.Add(minimizeTap);
            titleButtons.Children.Add(minimizeImage);

            var closeImage = new Image
            {
                Source = "Assets/Lobby_off.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = 18,
                WidthRequest = 18,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(12, 0)
            };
            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += BtnClose;
            closeImage.GestureRecognizers.Add(closeTap);
            titleButtons.Children.Add(closeImage);

            titleBar.Children.Add(titleButtons);
            root.Children.Add(titleBar);

            var gamesPanel = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                WidthRequest = 952,
                Padding = new Thickness(24, 0)
            };

            Select_Name = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 20),
                BackgroundColor = Color.White
            };
            Select_Name.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Games"));
            BindableLayout.SetItemTemplate(Select_Name, new DataTemplate(CreateGameTemplate));
            gamesPanel.Children.Add(Select_Name);

            SelectGames = new StackLayout
            {
                Spacing = 0
            };

            layList = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.White
            };
            BindableLayout.SetItemTemplate(layList, new DataTemplate(CreateGameListTemplate));
            SelectGames.Children.Add(layList);

            var filters = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 54,
                IsVisible = false
            };

            var genderPicker = new Picker
            {
                HeightRequest = 24,
                WidthRequest = 90,
                Title = " 性别要求",
                FontSize = 20,
                Margin = new Thickness(0, 0, 22, 0),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#8D79DD"),
                TitleColor = Color.Red,
                VerticalOptions = LayoutOptions.Center,
                ItemsSource = new string[] { "男", "女" }
            };
            filters.Children.Add(genderPicker);

            var pricePicker = new Picker
            {
                HeightRequest = 24,
                WidthRequest = 90,
                Title = " 价位要求",
                FontSize = 20,
                Margin = new Thickness(0, 0, 22, 0),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#8D79DD"),
                TitleColor = Color.Red,
                VerticalOptions = LayoutOptions.Center,
                ItemsSource = new string[] { "10-25", "25-50" }
            };
            filters.Children.Add(pricePicker);

            SelectGames.Children.Add(filters);
            gamesPanel.Children.Add(SelectGames);
            root.Children.Add(gamesPanel);

            layout_user = new StackLayout
            {
                Margin = new Thickness(0, 6, 0, 6),
                Spacing = 0
            };

            var usersHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Margin = new Thickness(24, 0, 24, 6)
            };
            usersHeader.Children.Add(new Label
            {
                Text = "相关用户",
                FontSize = 16,
                TextColor = Color.FromHex("#141418"),
                HeightRequest = 20,
                VerticalTextAlignment = TextAlignment.Center
            });
            layout_user.Children.Add(usersHeader);

            var usersList = new FlowListView
            {
                IsVisible = true,
                HeightRequest = 400,
                BackgroundColor = Color.White,
                HasUnevenRows = true
            };
            usersList.FlowItemTapped += UserInfoViewCell_User_Tapped;
            usersList.SetBinding(FlowListView.FlowIsLoadingInfiniteProperty, new Binding("IsBusy", BindingMode.OneWay));
            usersList.SetBinding(FlowListView.FlowItemsSourceProperty, new Binding("UsersRecommend_0"));
            usersList.SetValue(FlowListView.FlowColumnCountProperty, 2);
            usersList.SetBinding(FlowListView.FlowLoadingCommandProperty, new Binding("GetRecommendCommand"));
            usersList.SetBinding(FlowListView.FlowTotalRecordsProperty, new Binding("ItemCount"));
            usersList.SetValue(FlowListView.FlowColumnTemplateProperty, new DataTemplate(CreateUserTemplate));
            usersList.SetValue(FlowListView.FlowLoadingTemplateProperty, new DataTemplate(CreateLoadingTemplate));
            layout_user.Children.Add(usersList);

            root.Children.Add(layout_user);

            Content = root;
        }

        protected override bool OnBackButtonPressed()
        {
            // The back press is handled here only when the page manager reports this page as
            // current. Otherwise the default handling runs.
            if(Voice.Tools.PageManager.IMainPageExtense.Instance.NowPageFunc() == PageEnum.SelectGamesPage)
            {
                 
                this.Dispatcher.BeginInvokeOnMainThread(async () =>
                {

                    await Navigation.PopAsync();
                    Navigation.RemovePage(this);
                });
                // Returning true marks the press as handled, so the default pop does not also run.
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }
}
