/*
 * Shows the newest system, interaction, order-push and chat rows from InfoViewModel in a desktop
 * window, and opens each row's own window through the IWPF service. The view model calls back into
 * OpenLatestMessage, which picks a window by message type. While the page is visible, it listens
 * on MessagingCenter for MessageService messages and passes them to view-model commands. The same
 * keys are unsubscribed in the constructor and on disappearing. Pull-to-refresh reloads the list
 * at most once per ten seconds.
 */
using FFImageLoading;
using System;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPage : ContentPage
    {
        private readonly InfoViewModel ViewModel;
        /// <summary>
        /// The keys whose messages go to HandleHiddenMessageCommand. They are kept in one array so
        /// the subscribe and unsubscribe loops always cover the same set.
        /// </summary>
        private static readonly string[] HiddenSubscribes = {
            MessageService.MESSAGE_UPDATE_SYSTEM_LATEST,
            MessageService.MESSAGE_UPDATE_INTERACTION_LATEST,
            MessageService.MESSAGE_UPDATE_ORDER_PUSH_LATEST,
            MessageService.MESSAGE_UPDATE_PRIVATE_CHAT_LATEST
        };
        /// <summary>
        /// Blocks new reloads for ten seconds after one starts. A thread-pool continuation sets it
        /// back to true, not the UI thread.
        /// </summary>
        private bool CanRefreshing;
        public InfoPage()
        {
            CanRefreshing = true;
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = ViewModel = new InfoViewModel(this);
            ViewModel.OpenLatestMessage = OpenLatestMessage;
            // Opening the page clears the unread count kept in Settings.
            Settings.UnReadMessage = 0;
            // Removes any handler under this page for every key that OnAppearing subscribes, so
            // the page starts with none.
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_SYSTEM);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_INTERACTION);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_PUSH);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_CHAT);
            foreach (var item in HiddenSubscribes)
            {
                MessagingCenter.Unsubscribe<MessageService, MessageData>(this, item);
            }
        }

        private void SyslistView_Refreshing(object sender, EventArgs e)
        {
            try
            {
                if (CanRefreshing)
                {
                    // Only a refresh that is actually running starts a reload. The flag is cleared
                    // before the command runs, so repeated pulls during the load or the next ten
                    // seconds fall to the else branch.
                    if (SyslistView.IsRefreshing)
                    {
                        CanRefreshing = false;
                        ViewModel.LoadLatestMessageCommand.Execute(null);
                        Task.Delay(10000).ContinueWith(t =>
                        {
                            CanRefreshing = true;
                        });
                    }
                }
                else
                {
                    // A pull inside the ten-second window is ended at once, so the refresh
                    // indicator does not stay on without a load behind it.
                    EndRefreshing();
                }
            }
            catch (Exception) { }
        }

        public void EndRefreshing()
        {
            try
            {
                // EndRefresh touches the list view, so it is posted to the UI thread, and this
                // method can be called from any thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    SyslistView?.EndRefresh();
                });
            }
            catch (Exception) { }
        }

        private void SyslistView_ItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            (sender as ListView).SelectedItem = null;
            // The selection is cleared first so that picking the same row again raises
            // ItemSelected again. The command receives the row's index in the system list.
            ViewModel.SystemTypeItemSelectedCommand.Execute(args.SelectedItemIndex);
        }

        private void MsglistView_ItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            (sender as ListView).SelectedItem = null;
            // Same pattern as the system list, but the index goes to the chat command.
            ViewModel.PrivateChatItemSelectedCommand.Execute(args.SelectedItemIndex);
        }

        // A notice row opens its list window by type, a chat row its chat window.
        private void OpenLatestMessage(LatestMessageViewModel Row)
        {
            // The three notice types are checked first, and the chat test runs only if none
            // matches. A row that matches nothing opens no window.
            var type = Row.MessageData.Msg_type;
            if (type == MessageService.MESSAGE_TYPE_SYSTEM)
                ToSystemMessagePage();
            else if (type == MessageService.MESSAGE_TYPE_INTERACTION)
                ToInteractionMessagePage();
            else if (type == MessageService.MESSAGE_TYPE_ORDER_PUSH)
                ToOrderPushMessagePage();
            else if (MessageService.IsChatMessageType(Row.MessageData))
                ToPrivateChatPage(Row.MessageData);
        }

        public void ToSystemMessagePage()
        {
            // Each To...Page method builds a new page on the UI thread and hands it, with a window
            // size, to the platform IWPF service.
            Device.BeginInvokeOnMainThread(() =>
            {
                DependencyService.Get<IWPF>().OpenWindows(new SystemMsgsPage(), 650, 680);
            });
        }

        public void ToInteractionMessagePage()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                DependencyService.Get<IWPF>().OpenWindows(new InteractPage(), 652, 682);
            });
        }

        public void ToOrderPushMessagePage()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                DependencyService.Get<IWPF>().OpenWindows(new OrderPushPage(), 652, 682);
            });
        }

        public void ToPrivateChatPage(MessageData Message)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The chat window gets the row's message so it can open on that conversation.
                DependencyService.Get<IWPF>().OpenWindows(new ChatPage(Message), 652, 682, 0, 1, 0);
            });
        }

        public void ToLogin()
        {
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The list is reloaded on every appearance before handlers are added.
            // MessagingCenter.Subscribe adds a handler rather than replacing one, which is why
            // OnDisappearing must remove them all.
            ViewModel.LoadLatestMessageCommand.Execute(null);

            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_SYSTEM, (sender, arg) =>
            {
                // System, interaction and order-push messages share one command, and chat messages
                // have their own.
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

            foreach (var item in HiddenSubscribes)
            {
                MessagingCenter.Subscribe<MessageService, MessageData>(this, item, (sender, arg) =>
                {
                    ViewModel.HandleHiddenMessageCommand.Execute(arg);
                });
            }
        }
        protected override void OnDisappearing()
        {
            // Removes every key that OnAppearing added, so a page that is not shown stops updating
            // and the next appearance does not leave two handlers per key.
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_SYSTEM);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_INTERACTION);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_PUSH);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_CHAT);
            foreach (var item in HiddenSubscribes)
            {
                MessagingCenter.Unsubscribe<MessageService, MessageData>(this, item);
            }
            base.OnDisappearing();
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Pushes onto this page's own navigation stack rather than opening a separate window.
            Navigation.PushAsync(new FansPage());
        }

        private void BtnClose(object sender, EventArgs e)
        {
            // The IWPF service receives the page's Title along with the page itself.
            DependencyService.Get<IWPF>().Close(Title, this);
        }

        private void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini(Title, this);
        }

        private void SyslistView_ItemTapped(object sender, ItemTappedEventArgs e)
        {

        }
    }
}
