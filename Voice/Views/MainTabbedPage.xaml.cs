/*
 * Hosts the app's main tabs and a floating shortcut button for a room the user is in. On
 * construction it loads the stored user record, starts the RTM and voice-call services when a user
 * name is present and they do not exist yet, and listens for a "JUMPTOPAGE" message that switches
 * to the match tab. A tab-change handler keeps logged-out users off tabs 1 to 3. The static
 * float-button methods share one IFloatActionView and pick a room from the Settings counters in
 * the order enjoy, system, lobby; tapping the button opens that room's page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Interface;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainTabbedPage : TabbedPage
    {
        /// <summary>
        /// These fields are static, so every instance shares them and each new page overwrites
        /// _viewModel and userinfo.
        /// </summary>
        static MainTabbedViewModel _viewModel;
        /// <summary>
        /// Holds the last page the tab-change handler accepted; it is not updated when a switch is
        /// rejected.
        /// </summary>
        static Page PreviousPage;
        static UserInfoDB userinfo = null;
        static IFloatActionView floatB = DependencyService.Get<IFloatActionView>();
        public MainTabbedPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            this.BindingContext = _viewModel = new MainTabbedViewModel();

            if (Device.RuntimePlatform == Device.Android ||
                Device.RuntimePlatform == Device.iOS)
            {
                if (!Settings.IsDisplayedAgree)
                {
                    // The agreement prompt is not awaited, so construction carries on while the
                    // popup is pushed.
                    this.Navigation.PushPopupAsync(new PromptPopPage());
                }
            }
            userinfo = new SqlDB().GetUserInfo();
            System.Console.WriteLine("------------------MainTabbedPage ini   begin-----------new NavigationPage----------");
            if (userinfo != null)
            {
                if (userinfo.user_name != null && userinfo.user_name != "")
                {
                    var RTM = ((App)App.Current).RTM;
                    var Call = ((App)App.Current).VoiceCall;
                    if (RTM == null)
                    {
                        App.RTMInit(userinfo);
                    }
                    if (Call == null)
                    {
                        App.VoiceInit(userinfo);
                    }
                    // Unsubscribing first keeps this instance from holding two JUMPTOPAGE
                    // handlers.
                    MessagingCenter.Unsubscribe<MessageService, string>(this, "JUMPTOPAGE");
                    MessagingCenter.Subscribe<MessageService, string>(this, "JUMPTOPAGE", (sender, arg) =>
                    {
                        if (arg == "MatchPage")
                        {
                            CurrentPage = Children.Where(m => m is MatchPage).FirstOrDefault();
                        }
                    });
                }
            }

            CurrentPageChanged += (sender, e) =>
            {
                int index = Children.IndexOf(CurrentPage);
                // Only indexes 1, 2 and 3 need a login; index 0 and anything past 3 always pass.
                if (index == 1 || index == 2 || index == 3)
                {
                    if (!Helper.IsLogin())
                    {
                        // IndexOf gives -1 when PreviousPage is null or not a child, which fails
                        // the check below and falls back to the first tab. For example, a
                        // logged-out user on tab 0 who taps tab 2 gets TabIndex 0 and is sent back
                        // to tab 0.
                        TabIndex = Children.IndexOf(PreviousPage);

                        if (PreviousPage != null && TabIndex < 2 && TabIndex >= 0)
                        {
                            // Setting CurrentPage here raises CurrentPageChanged again, and that
                            // pass checks the restored page the same way.
                            CurrentPage = PreviousPage;
                            SelectedTabColor = UnselectedTabColor;
                        }
                        else
                        {
                            TabIndex = 0;
                            CurrentPage = Children.FirstOrDefault();
                        }
                        // Returning here skips the PreviousPage update, so a rejected tab is never
                        // stored.
                        return;
                    }
                }
                PreviousPage = CurrentPage;
            };
            System.Console.WriteLine("------------------MainTabbedPage ini   end-----------new NavigationPage----------");


        }
        /// <summary>
        /// CurrentPage is always set to the first child; tabIndex only sets the TabIndex property.
        /// </summary>
        public void SetDefaultPage(int tabIndex = 0)
        {
            TabIndex = tabIndex;
            CurrentPage = Children.FirstOrDefault();
        }
        public bool IsMainPageOpen { set; get; } = false;
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The button is hidden first and shown again after a 10 ms delay. Because FloatButton
            // adds its own 60 ms delay, the hide is queued about 10 ms before the show.
            ShowFloatButton(false);
            System.Console.WriteLine("------------------MainTabbedPage OnAppearing   begin-----------new OnAppearing----------");

            if (!IsMainPageOpen)
            {
                IsMainPageOpen = true;

                Task.Delay(10).ContinueWith(t => ShowFloatButton());
            }
            else
            {
                Task.Delay(10).ContinueWith(t => ShowFloatButton());
            }
        }
        protected override void OnDisappearing()
        {
            // Only RECONNECTION_STATUS is removed here; the JUMPTOPAGE subscription stays
            // registered.
            MessagingCenter.Unsubscribe<MessageService, int>(this, "RECONNECTION_STATUS");
            base.OnDisappearing();
        }
        /// <summary>
        /// The first positive counter wins. For example, HasEnjoyRoom 0 and HasSystemRoom 5 show
        /// the system icon even if HasLobbyRoom is also positive. Hiding does not reset
        /// FloatButtonShowingStatus.
        /// </summary>
        public static void ShowFloatButton(bool show = true)
        {
            if (show)
            {
                if (Settings.HasEnjoyRoom > 0)
                {
                    FloatButton(true);
                    FloatButtonShowingStatus = true;
                    return;
                }
                if (Settings.HasSystemRoom > 0)
                {
                    FloatButton(true, RoomType.System);
                    FloatButtonShowingStatus = true;
                    return;
                }
                if (Settings.HasLobbyRoom > 0)
                {
                    FloatButton(true, RoomType.Lobby);
                    FloatButtonShowingStatus = true;
                    return;
                }
                FloatButton(false);
            }
            else
            {
                FloatButton(false);
            }
        }
        /// <summary>
        /// Re-applies the status recorded by the last successful show. In this code it is only ever
        /// set to true.
        /// </summary>
        public static void ShowFloatButtonByShowingStatus()
        {
            ShowFloatButton(FloatButtonShowingStatus);
        }

        public static bool FloatButtonShowingStatus { set; get; } = false;
        static void FloatButton(bool isShow, RoomType roomType = RoomType.Enjoy)
        {
            // ContinueWith runs off the UI thread, so the native view is updated through
            // BeginInvokeOnMainThread.
            Task.Delay(60).ContinueWith(t => Device.BeginInvokeOnMainThread(() =>
            {
                if (isShow)
                {
                    // Removing the handler before adding it attaches Float_Clicked only once,
                    // however often the button is shown.
                    floatB.ViewClick -= Float_Clicked;
                    floatB.ViewClick += Float_Clicked;
                    floatB.Show();
                    switch (roomType)
                    {
                        case RoomType.Enjoy:
                            floatB.SetIcon(2, "https://res.cdn.example/img/enjoyroom.png");
                            break;
                        case RoomType.System:
                            floatB.SetIcon(2, "https://res.cdn.example/img/systemroom.png");
                            break;
                        case RoomType.Lobby:
                            floatB.SetIcon(2, "https://res.cdn.example/img/mm_lobbyroom.png");
                            break;

                    }

                }
                else
                {
                    floatB.ViewClick -= Float_Clicked;
                    floatB.Remove();
                }
            }));
        }
        static void Float_Clicked(bool obj)
        {
            // A true result from Helper.IsFastClick(400) drops the tap.
            if (Helper.IsFastClick(400)) return;
            // The button is removed before navigating and uses the same priority order as
            // ShowFloatButton.
            FloatButton(false);
            if (Settings.HasEnjoyRoom > 0)
            {
                BossOrdersPage cPage = new BossOrdersPage(Settings.HasEnjoyRoom, "boss");
                Application.Current.MainPage.Navigation.PushAsync(cPage);
                return;
            }
            if (Settings.HasSystemRoom > 0)
            {
                // HasSystemRoomPara must hold a JSON object whose values are strings, or
                // deserialization fails.
                Dictionary<string, string> dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(Settings.HasSystemRoomPara);
                Application.Current.MainPage.Navigation.PushAsync(new SystemOrdersPage(dictionary, false));
                return;
            }
            if (Settings.HasLobbyRoom > 0)
            {
                LobbyPage cPage = new LobbyPage(Settings.HasLobbyRoom);
                Application.Current.MainPage.Navigation.PushAsync(cPage);
            }

        }
    }
}
