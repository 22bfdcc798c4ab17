/*
 * Code-behind for a message overview page that shows the latest messages in two lists and routes
 * taps to detail pages. The constructor creates the InfoViewModel, binds it and subscribes to
 * MessageService keys through MessagingCenter, so incoming messages are passed to view-model
 * commands. Each key is unsubscribed before it is subscribed, so the page holds at most one
 * handler per key. OnAppearing and OnDisappearing record visibility in a static field on
 * InfoViewModel, reload messages and add or remove a resume listener. Pull-to-refresh is limited
 * to one load per three seconds, and taps are debounced before navigating.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPage : ContentPage
    {
        /// <summary>
        /// The same instance serves as BindingContext and handles every subscription callback; it
        /// is given this page so it can call back into it.
        /// </summary>
        public InfoViewModel ViewModel;
        /// <summary>
        /// CanRefreshing opens and closes the three-second refresh window used by
        /// SyslistView_Refreshing.
        /// </summary>
        bool isPageOpen = false, CanRefreshing;

        public InfoPage()
        {
            CanRefreshing = true;
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = ViewModel = new InfoViewModel(this);
            // isPageOpen is set to false just before the check, so the subscription block below
            // runs on every construction.
            isPageOpen = false;
            if (!isPageOpen)
            {
                isPageOpen = true;
                MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_SYSTEM);
                MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_INTERACTION);
                MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_PUSH);
                MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_CHAT);
                // System, interaction and order-push messages all go to the same system-type
                // command; only chat uses a separate command.
                MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_SYSTEM, (sender, arg) =>
                {
                    ViewModel.ReceiveSystemTypeLatestMessageCommand.Execute(arg);
                });
                MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_INTERACTION, (sender, arg) =>
                {
                    ViewModel.ReceiveSystemTypeLatestMessageCommand.Execute(arg);
                });
                MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_PUSH, (sender, arg) =>
                {
                    ViewModel.ReceiveSystemTypeLatestMessageCommand.Execute(arg);
                });
                MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_CHAT, (sender, arg) =>
                {
                    ViewModel.ReceiveChatLatestMessageCommand.Execute(arg);
                });
                // Runs the first load after the handlers are in place, so messages that arrive
                // during the load are still handled.
                ViewModel.LoadLatestMessageCommand.Execute(null);
            }
            // Each key follows the same pattern of unsubscribing and then subscribing, so its
            // handler is not registered twice.
            foreach (var hiddenSubscribe in HiddenSubscribes)
            {
                MessagingCenter.Unsubscribe<MessageService, MessageData>(this, hiddenSubscribe);
                MessagingCenter.Subscribe<MessageService, MessageData>(this, hiddenSubscribe, (sender, arg) => { ViewModel.HandleHiddenMessageCommand.Execute(arg); });
            }
        }

        /// <summary>
        /// This is an expression-bodied property, so it builds a new array of four keys on each
        /// access.
        /// </summary>
        static string[] HiddenSubscribes => new[] { MessageService.MESSAGE_UPDATE_SYSTEM_LATEST, MessageService.MESSAGE_UPDATE_INTERACTION_LATEST, MessageService.MESSAGE_UPDATE_ORDER_PUSH_LATEST, MessageService.MESSAGE_UPDATE_PRIVATE_CHAT_LATEST };

        protected override void OnAppearing()
        {
            // The static flag is set before base.OnAppearing, so it is already current when the
            // reload below runs.
            InfoViewModel.IsInfoPageShow = InfoViewModel.InfoPageShowType.OnAppearing;
            base.OnAppearing();
            // Clears the cached avatar lookups so the reload fetches fresh names and avatars
            // instead of reusing ones from an earlier visit.
            ViewModel.UserNameAvatarDictionary.Clear();
            ViewModel.LoadLatestMessageCommand.Execute(null);
            MessagingCenter.Unsubscribe<MessageService, string>(this, "APPOnResume");
            // The resume listener lives only while the page is visible, and only the exact payload
            // "OnResume" triggers a reload.
            MessagingCenter.Subscribe<MessageService, string>(this, "APPOnResume", (sender, args) =>
            {
                if (args == "OnResume")
                    ViewModel.LoadLatestMessageCommand.Execute(null);
            });
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            InfoViewModel.IsInfoPageShow = InfoViewModel.InfoPageShowType.OnDisappearing;
            // Removing the listener here stops app resumes from reloading a hidden page.
            MessagingCenter.Unsubscribe<MessageService, string>(this, "APPOnResume");
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        /// <summary>
        /// Example: a pull at 0s starts a load and closes the window; a pull at 1s only stops the
        /// spinner through EndRefreshing; the first pull after 3s loads again. The load branch does
        /// not stop the spinner itself. If neither list is refreshing, nothing happens.
        /// </summary>
        void SyslistView_Refreshing(object sender, EventArgs e)
        {
            try
            {
                if (CanRefreshing)
                {
                    if (SyslistView.IsRefreshing || MsglistView.IsRefreshing)
                    {
                        CanRefreshing = false;
                        ViewModel.LoadLatestMessageCommand.Execute(null);
                        // The reopen runs in a continuation off the UI thread after three seconds,
                        // whether or not the load has finished.
                        Task.Delay(3000).ContinueWith((t) =>
                        {
                            CanRefreshing = true;
                        });
                    }
                }
                else
                {
                    EndRefreshing();
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Both EndRefresh calls are queued on the main thread, so other threads can call this
        /// method. The null checks cover lists that are not yet created.
        /// </summary>
        public void EndRefreshing()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    SyslistView?.EndRefresh();
                    MsglistView?.EndRefresh();
                });
            }
            catch (Exception)
            {
            }
        }

        void SyslistView_ItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            // 按下过快
            if (Helper.IsFastClick(500))
                return;

            // The type is read before the selection is cleared. Clearing raises ItemSelected again
            // with a null item, which this check skips. Clearing also lets the same row be tapped
            // again.
            if (((ListView)sender).SelectedItem != null)
            {
                var type = ((LatestMessageViewModel)((ListView)sender).SelectedItem).MessageData.Msg_type;
                ((ListView)sender).SelectedItem = null;
                if (type == MessageService.MESSAGE_TYPE_SYSTEM)
                {
                    // 跳转到系统消息界面
                    ToSystemMessagePage();
                    return;
                }
                if (type == MessageService.MESSAGE_TYPE_INTERACTION)
                {
                    // 跳转到互动消息界面
                    ToInteractionMessagePage();
                    return;
                }
                // Message types that match none of the three branches leave the page where it is.
                if (type == MessageService.MESSAGE_TYPE_ORDER_PUSH)
                {
                    // 跳转到订单推送消息界面
                    ToOrderPushMessagePage();
                    return;
                }
            }
        }

        void MsglistView_ItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            // 按下过快
            if (Helper.IsFastClick(500))
                return;

            // The selection is cleared after the branch in every case, including when nothing was
            // selected.
            if (MsglistView.SelectedItem != null)
            {
                // 跳转到私信消息界面
                ToPrivateChatPage(((LatestMessageViewModel)((ListView)sender).SelectedItem).MessageData);
            }
            MsglistView.SelectedItem = null;
        }
        public void ToSystemMessagePage()
        {
            // The push is only queued on the main thread, so the tracking call below usually runs
            // before the new page appears.
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushAsync(new SystemMsgsPage());
            });
            // Errors from tracking are swallowed so they cannot affect the navigation that was
            // already queued.
            try
            {
                Dictionary<string, string> trackProperties = new Dictionary<string, string>();
                trackProperties.Add("page", "systemmessage");
                DependencyService.Get<ICommonTools>().UmengTrack("message", trackProperties);
            }
            catch (Exception)
            {
            }
        }

        public void ToInteractionMessagePage()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushAsync(new InteractPage());
            });
            try
            {
                Dictionary<string, string> trackProperties = new Dictionary<string, string>();
                trackProperties.Add("page", "interaction");
                DependencyService.Get<ICommonTools>().UmengTrack("message", trackProperties);
            }
            catch (Exception)
            {
            }
        }

        public void ToOrderPushMessagePage()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushAsync(new OrderPushPage());
            });
            try
            {
                Dictionary<string, string> trackProperties = new Dictionary<string, string>();
                trackProperties.Add("page", "orderpush");
                DependencyService.Get<ICommonTools>().UmengTrack("message", trackProperties);
            }
            catch (Exception)
            {
            }
        }

        public void ToPrivateChatPage(MessageData Message)
        {
            // Unlike the other navigation methods, this one pushes the chat page directly on the
            // calling thread.
            Navigation.PushAsync(new ChatPage(Message, null, false, 0));
        }

        public void ToLogin()
        {

        }

        public void ToGiftShowPage(string GiftUrl)
        {
            // A null or empty URL does nothing. Otherwise the popup is shown through the
            // Rg.Plugins.Popup navigation extension.
            if (!string.IsNullOrEmpty(GiftUrl)) Navigation.PushPopupAsync(new GiftShowPage(GiftUrl, 0));
        }

        /// <summary>
        /// Uses the same 500 ms debounce as the list taps before pushing the fans page.
        /// </summary>
        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // 按下过快
            if (Helper.IsFastClick(500))
                return;

            Navigation.PushAsync(new FansPage());
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }
    }
}
