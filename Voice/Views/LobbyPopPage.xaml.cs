/*
 * Builds a queue popup in code and anchors it to the bottom of the screen. Two hidden labels carry
 * the user type and user id from the binding context. Three tabs show queue counts, and each tab
 * appears only for matching user types. Three scrollable lists are bound to queue collections. Tab
 * taps are routed to lobby_Tapped, play_Tapped and boss_Tapped.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Voice;
using Rg.Plugins.Popup.Services;
using Voice.Models;
using Voice.Helpers;
using Xamarin.Essentials;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Voice.Views
{
    public partial class LobbyPopPage : PopupPage
    {
        /// <summary>
        /// SelectedColor is used for the lobby tab's starting text and for every tab's underline
        /// bar; NormalColor is used for the other two tabs' starting text.
        /// </summary>
        private static readonly Color SelectedColor = Color.FromHex("#2C9EFF");
        private static readonly Color NormalColor = Color.FromHex("#ABA8B5");

        private LobbyPopPage thisPopPage;
        private Label entry;
        private Label entryUserID;
        private StackLayout lobby;
        private Label lobbyText;
        private StackLayout play;
        private Label playText;
        private StackLayout boss;
        private Label bossText;
        private ScrollView lobbydel;
        private ScrollView playdel;
        private ScrollView bossdel;

        /// <summary>
        /// entry must be assigned before any CreateTab call, because each tab's visibility triggers
        /// use entry as their binding source when the tab is built. With the values passed here,
        /// lobby shows for type "3", play for "2" or "3", and boss for "1" or "3".
        /// </summary>
        private void InitializeComponent()
        {
            thisPopPage = this;
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Title = "队列";
            Resources.Add("stringToBool", new ConverterYesNo());

            entry = new Label { IsVisible = false };
            entry.SetBinding(Label.TextProperty, "User_Type");

            entryUserID = new Label { IsVisible = false };
            entryUserID.SetBinding(Label.TextProperty, "UserData.user_id");

            lobbyText = CreateTabLabel("QueueList_Count", "大厅({0})", SelectedColor);
            lobby = CreateTab(lobbyText, true, lobby_Tapped, "3");

            playText = CreateTabLabel("LobbyQueue_Count", "大神({0})", NormalColor);
            play = CreateTab(playText, false, play_Tapped, "2", "3");

            bossText = CreateTabLabel("LobbyBossQueue_Count", "老板({0})", NormalColor);
            boss = CreateTab(bossText, false, boss_Tapped, "1", "3");

            var tabs = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent
            };
            AbsoluteLayout.SetLayoutFlags(tabs, AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(tabs, new Rectangle(0, 0, 1, 70));
            tabs.Children.Add(lobby);
            tabs.Children.Add(play);
            tabs.Children.Add(boss);

            lobbydel = CreateList("QueueList", new DataTemplate(new QueueListTemplate { root = this }.LoadDataTemplate), LayoutOptions.Fill);
            playdel = CreateList("Waits", new DataTemplate(new WaitsTemplate { root = this }.LoadDataTemplate), LayoutOptions.FillAndExpand);
            bossdel = CreateList("LobbyBossQueueNoSeat", new DataTemplate(new BossQueueTemplate { root = this }.LoadDataTemplate), LayoutOptions.Fill);

            var body = new StackLayout
            {
                Spacing = 0,
                IsVisible = true
            };
            body.Children.Add(tabs);
            body.Children.Add(lobbydel);
            body.Children.Add(playdel);
            body.Children.Add(bossdel);

            var root = new StackLayout { Spacing = 0 };
            root.Children.Add(entry);
            root.Children.Add(entryUserID);
            root.Children.Add(body);

            Content = new Frame
            {
                HasShadow = false,
                CornerRadius = 16,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 380,
                BackgroundColor = Color.White,
                Content = root
            };
        }

        private Label CreateTabLabel(string countPath, string format, Color textColor)
        {
            var label = new Label
            {
                TextColor = textColor,
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Center,
                WidthRequest = 70
            };
            // The count is shown one-way through the format, so a count of 4 with "大厅({0})"
            // displays 大厅(4).
            label.SetBinding(Label.TextProperty, new Binding(countPath, BindingMode.OneWay, stringFormat: format));
            return label;
        }

        private StackLayout CreateTab(Label text, bool indicatorVisible, EventHandler tapped, params string[] userTypes)
        {
            // The tab starts hidden, so a user type matching none of userTypes leaves it
            // invisible.
            var tab = new StackLayout
            {
                Margin = new Thickness(0, 6, 20, 0),
                Padding = new Thickness(10),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false
            };

            foreach (var userType in userTypes)
            {
                // One trigger is added per listed type, and any single match between entry's text
                // and that value makes the tab visible.
                var trigger = new DataTrigger(typeof(StackLayout))
                {
                    Binding = new Binding("Text", source: entry),
                    Value = userType
                };
                trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                tab.Triggers.Add(trigger);
            }

            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            tab.GestureRecognizers.Add(tap);

            tab.Children.Add(text);
            // This is the underline bar, and only a tab built with indicatorVisible true shows it
            // at first.
            tab.Children.Add(new BoxView
            {
                HeightRequest = 4,
                IsVisible = indicatorVisible,
                BackgroundColor = SelectedColor,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 2
            });
            return tab;
        }

        private static ScrollView CreateList(string itemsPath, DataTemplate itemTemplate, LayoutOptions horizontalOptions)
        {
            var items = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(10, 6, 10, 0),
                HorizontalOptions = horizontalOptions
            };
            // Each item in the collection at itemsPath becomes one child of the StackLayout, built
            // from itemTemplate.
            items.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(itemsPath, BindingMode.OneWay));
            BindableLayout.SetItemTemplate(items, itemTemplate);

            return new ScrollView
            {
                IsVisible = false,
                Content = items
            };
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning false leaves the back press unhandled, so the default back handling runs.
            return false;
        }
    }
}
