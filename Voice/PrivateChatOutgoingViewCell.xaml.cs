/*
 * Outgoing private-chat message cell that attaches delete and copy context actions and runs them
 * against the bound message. Two property-changed handlers add those items to localCell's
 * ContextActions, passing the current binding context as the command parameter. Each command
 * getter wraps an async method. Delete removes the message from the local database and, if that
 * succeeds, from the chat page's list source. Copy puts the message text on the clipboard, and
 * tapping a user pushes that user's profile page.
 */
using System;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.ComponentModel;
using Xamarin.Essentials;
using Voice.Models;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Voice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateChatOutgoingViewCell : ViewCell
    {
        public PrivateChatOutgoingViewCell()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }
        private void SwipeViewAdd_By_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.BindingContext != null)
            {
                // Swipe items are added only for a PrivateChatMessageViewModel context; nothing is
                // cleared first, so every call appends another pair.
                if (this.BindingContext is PrivateChatMessageViewModel)
                {
                    SwipeItem swipeItem_Copy = new SwipeItem() { Text = "删除", BackgroundColor = Color.Red,CommandParameter = this.BindingContext ,Command = MenuItemToChatDeleteCommand };
                    SwipeItem swipeItem_ReSend = new SwipeItem() { Text = "复制", BackgroundColor = Color.Red, CommandParameter = this.BindingContext, Command = MenuItemToChatCopyCommand };
                    localCell.ContextActions.Add(swipeItem_Copy);
                    localCell.ContextActions.Add(swipeItem_ReSend);
                }
            }
        }
        private void WpfRightMouseMenuAdd_By_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.BindingContext != null)
            {
                // There is no type check here, so any non-null context becomes the parameter; the
                // target methods return early unless it is a PrivateChatMessageViewModel.
                var pin = new MenuItem
                {
                    Text = "删除",
                    IsDestructive = true,
                    Command = this.MenuItemToChatDeleteCommand,
                    CommandParameter = this.BindingContext
                };
                var pin2 = new MenuItem
                {
                    Text = "复制",
                    IsDestructive = true,
                    Command = this.MenuItemToChatCopyCommand,
                    CommandParameter = this.BindingContext
                };
                localCell.ContextActions.Add(pin);
                localCell.ContextActions.Add(pin2);
            }
        }

        private async void User_Tapped(object sender, EventArgs e)
        {
            // The tap parameter must be a MessageData: another type throws InvalidCastException,
            // and null fails on User_id. The push is discarded, not awaited.
            var UserMsg = (MessageData)((TappedEventArgs)e).Parameter;
            _ = Application.Current.MainPage.Navigation.PushAsync(new AboutMePage(UserMsg.User_id));
        }
        //删除
        public ICommand MenuItemToChatDeleteCommand
        {
            get
            {
                // Each read of the property builds a new Command wrapping the async method.
                return new Command(async (arg) =>
                {
                    await MenuItemToChatDelete(arg);
                });
            }
        }
        public ICommand MenuItemToChatSendAgainCommand
        {
            get
            {
                return new Command(async (arg) =>
                {
                    await MenuItemToChatSendAgain(arg);
                });
            }
        }
        public ICommand MenuItemToChatCopyCommand
        {
            get
            {
                return new Command(async (arg) =>
                {
                    await MenuItemToChatCopy(arg);
                });
            }
        }

        public async Task MenuItemToChatDelete(object arg)
        {
            // Any argument that is not a PrivateChatMessageViewModel is ignored.
            PrivateChatMessageViewModel SMsg = arg as PrivateChatMessageViewModel;
            if (SMsg is null)
            {
                return;
            }
            // Deletion happens only on Android and iOS; other platforms leave the message in
            // place.
            if (Device.RuntimePlatform == Device.Android|| Device.RuntimePlatform == Device.iOS)
            {
                // Assumes the cell sits exactly four parents below a ChatPage; any other layout
                // makes this cast throw.
                var chatPage = (ChatPage)this.Parent.Parent.Parent.Parent;
                SqlDB TalkDB = new SqlDB();
                var IsDelete = TalkDB.DeletePrivateChatMessage(SMsg.MessageData);
                // The list entry is removed only after the database reports success, keeping the
                // view and storage in step.
                if (IsDelete)
                {
                    chatPage.ViewModel.ChatListViewSource.Remove(SMsg);
                }
            }
        }

        public async Task MenuItemToChatCopy(object arg)
        {
            PrivateChatMessageViewModel SMsg = arg as PrivateChatMessageViewModel;
            if (SMsg is null) return;
            // Copies the nested Content.Content text of the message.
            await Clipboard.SetTextAsync(SMsg.MessageData.Content.Content);
        }

        public async Task MenuItemToChatSendAgain(object arg)
        {
        }

    }
}
