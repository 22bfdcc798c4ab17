/*
 * Builds the queue page in code: three count tabs over three hidden lists.
 */
using Voice.Helpers;
using Voice.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class LobbyQueueWPFPage : ContentPage
    {
        /// <summary>
        /// Tab labels format bound counts; a LobbyQueue_Count of 5 reads 大神(5).
        /// </summary>
        private void InitializeComponent()
        {
            thisPopPage = this;

            BackgroundColor = Color.FromHex("232428");

            Title = "队列";

            Resources.Add("stringToBool", new ConverterYesNo());

            entry = new Label()
            {
                IsVisible = false
            };
            entry.SetBinding(Label.TextProperty, new Binding("User_Type"));

            entryUserID = new Label()
            {
                IsVisible = false
            };
            entryUserID.SetBinding(Label.TextProperty, new Binding("UserData.user_id"));

            TapGestureRecognizer lobbyTap = new TapGestureRecognizer();
            lobbyTap.Tapped += lobby_Tapped;

            lobbyText = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                Margin = new Thickness(0, 14, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                TextColor = new Color(1, 119 / (double)255, 0, 1),
            };
            lobbyText.SetBinding(Label.TextProperty, new Binding("QueueList_Count", BindingMode.OneWay, null, null, "房间({0})"));

            lobby = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 80,
                HeightRequest = 48,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                GestureRecognizers = { lobbyTap },
                Triggers = { new DataTrigger(typeof(StackLayout)) { Binding = new Binding("Text", source: entry), Value = "3", Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } } } },
                Children =
                {
                    lobbyText,
                    new Image()
                    {
                        Source = "Assets/lobby_sanjiao.png",
                        IsVisible = false,
                        HorizontalOptions = LayoutOptions.Center,
                        HeightRequest = 9,
                        WidthRequest = 11,
                        Aspect = Aspect.AspectFit,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                    }
                }
            };

            TapGestureRecognizer bossTap = new TapGestureRecognizer();
            bossTap.Tapped += boss_Tapped;

            bossText = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                Margin = new Thickness(0, 14, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                TextColor = new Color(175 / (double)255, 175 / (double)255, 175 / (double)255, 1),
            };
            bossText.SetBinding(Label.TextProperty, new Binding("LobbyBossQueue_Count", BindingMode.OneWay, null, null, "老板({0})"));

            boss = new StackLayout()
            {
                Spacing = 0,
                WidthRequest = 80,
                HeightRequest = 48,
                VerticalOptions = LayoutOptions.Center,
                GestureRecognizers = { bossTap },
                Triggers =
                {
                    new DataTrigger(typeof(StackLayout)) { Binding = new Binding("Text", source: entry), Value = "1", Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } } },
                    new DataTrigger(typeof(StackLayout)) { Binding = new Binding("Text", source: entry), Value = "3", Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } } },
                },
                Children =
                {
                    bossText,
                    new Image()
                    {
                        Source = "Assets/lobby_sanjiao.png",
                        IsVisible = false,
                        HorizontalOptions = LayoutOptions.Center,
                        HeightRequest = 9,
                        WidthRequest = 11,
                        Aspect = Aspect.AspectFit,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                    }
                }
            };

            TapGestureRecognizer playTap = new TapGestureRecognizer();
            playTap.Tapped += play_Tapped;

            playText = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                Margin = new Thickness(0, 14, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                TextColor = new Color(175 / (double)255, 175 / (double)255, 175 / (double)255, 1),
            };
            playText.SetBinding(Label.TextProperty, new Binding("LobbyQueue_Count", BindingMode.OneWay, null, null, "大神({0})"));

            play = new StackLayout()
            {
                Spacing = 0,
                WidthRequest = 80,
                HeightRequest = 48,
                VerticalOptions = LayoutOptions.Center,
                GestureRecognizers = { playTap },
                Triggers =
                {
                    new DataTrigger(typeof(StackLayout)) { Binding = new Binding("Text", source: entry), Value = "2", Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } } },
                    new DataTrigger(typeof(StackLayout)) { Binding = new Binding("Text", source: entry), Value = "3", Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } } },
                },
                Children =
                {
                    playText,
                    new Image()
                    {
                        Source = "Assets/lobby_sanjiao.png",
                        IsVisible = false,
                        HorizontalOptions = LayoutOptions.Center,
                        HeightRequest = 9,
                        WidthRequest = 11,
                        Aspect = Aspect.AspectFit,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                    }
                }
            };

            StackLayout QueeLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 48,
                Padding = new Thickness(24, 0),
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.FromHex("2F3035"),
                Children =
                {
                    lobby,
                    boss,
                    play
                }
            };

            StackLayout queueListLayout = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(14, 10, 14, 0),
            };
            queueListLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("QueueList", BindingMode.OneWay));
            BindableLayout.SetItemTemplate(queueListLayout, new DataTemplate(() => new StackLayout()));

            lobbydel = new ScrollView
            {
                IsVisible = false,
                Content = queueListLayout
            };

            bossdel = new LoadMoreListView
            {
                SelectionMode = ListViewSelectionMode.None,
                SeparatorColor = Color.FromHex("E7EAF0"),
                SeparatorVisibility = SeparatorVisibility.Default,
                HasUnevenRows = true,
                IsVisible = false,
                ItemTemplate = new DataTemplate(() => new ViewCell { View = new StackLayout() })
            };
            bossdel.Scrolled += bossdel_Scrolled;
            bossdel.SetBinding(ListView.ItemsSourceProperty, new Binding("LobbyBossQueueNoSeat", BindingMode.OneWay));

            StackLayout waitsLayout = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(14, 10, 14, 0),
            };
            waitsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Waits", BindingMode.OneWay));
            BindableLayout.SetItemTemplate(waitsLayout, new DataTemplate(() => new StackLayout()));

            playdel = new ScrollView
            {
                IsVisible = false,
                Content = waitsLayout
            };

            Content = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    entry,
                    entryUserID,
                    new StackLayout
                    {
                        Spacing = 0,
                        WidthRequest = 340,
                        Children =
                        {
                            QueeLayout,
                            lobbydel,
                            bossdel,
                            playdel
                        }
                    }
                }
            };
        }
    }
}
