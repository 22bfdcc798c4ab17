/*
 * Backs a chat cell for incoming private messages. Two handlers add delete and copy entries to the
 * context menu of localCell, passing the cell's current BindingContext as the command parameter. A
 * tap handler opens a user's page, and the command methods act on the message view model they
 * receive. Delete removes the message from the local database and then from the owning chat page's
 * list, while copy places the message text on the clipboard.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows.Input;
using System.ComponentModel;
using Voice.Models;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Voice
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateChatImcomingViewCell : ViewCell
    {
        public PrivateChatImcomingViewCell()
		{
			InitializeComponent();
            
		}

		private void SwipeViewAdd_By_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The type check keeps the commands from receiving a context that MenuItemToChatDelete
            // and MenuItemToChatCopy would reject, since both return early when the argument is
            // not a PrivateChatMessageViewModel.
            if (BindingContext != null && BindingContext is PrivateChatMessageViewModel)
            {
                var deleteSwipeItem = new SwipeItem
                {
                    Text = "删除",
                    BackgroundColor = Color.Red,
                    CommandParameter = BindingContext,
                    Command = MenuItemToChatDeleteCommand
                };
                var copySwipeItem = new SwipeItem
                {
                    Text = "复制",
                    BackgroundColor = Color.Red,
                    CommandParameter = BindingContext,
                    Command = MenuItemToChatCopyCommand
                };
                localCell.ContextActions.Add(deleteSwipeItem);
                localCell.ContextActions.Add(copySwipeItem);
            }
        }

        private void WpfRightMouseMenuAdd_By_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Unlike the swipe variant, this handler does not check the context's type, so any
            // non-null context is attached and then ignored by the commands.
            if (BindingContext != null)
            {
                MenuItem deleteSwipeItem = new MenuItem()
                {
                    Text = "删除",
                    IsDestructive = true,
                    Command = MenuItemToChatDeleteCommand,
                    CommandParameter = BindingContext
                };

                MenuItem copySwipeItem = new MenuItem()
                {
                    Text = "复制",
                    IsDestructive = true,
                    Command = MenuItemToChatCopyCommand,
                    CommandParameter = BindingContext
                };

                localCell.ContextActions.Add(deleteSwipeItem);
                localCell.ContextActions.Add(copySwipeItem);
            }
        }

        private void User_Tapped(object sender, EventArgs e)
        {
            // The tap gesture's CommandParameter must be a MessageData, or this cast throws
            // InvalidCastException.
            var data = (MessageData)((TappedEventArgs)e).Parameter;
            Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new AboutMePage(data.User_id));
        }

        #region 滑动删除聊天
        /// <summary>
        /// Each read of this property builds a new Command around MenuItemToChatDelete.
        /// </summary>
        public ICommand MenuItemToChatDeleteCommand => new Command(async (arg) => await MenuItemToChatDelete(arg));
        public async Task MenuItemToChatDelete(object arg)
        {
            var messageModel = arg as PrivateChatMessageViewModel;

            if (messageModel == null)
            {
                return;
            }

            // On platforms other than Android and iOS, the command does nothing and the message is
            // neither deleted nor removed.
            if (Device.RuntimePlatform == Device.Android|| Device.RuntimePlatform == Device.iOS)
            {
                // The cell's Parent must be a ListView, and the ancestor three levels above it
                // must be the ChatPage, or these casts throw.
                var chatPage = (ChatPage)((Xamarin.Forms.ListView)Parent).Parent.Parent.Parent;

                // The database delete runs first, and the visible list is changed only when it
                // reports success, so the UI never drops a message that is still stored.
                bool IsDelete = new SqlDB().DeletePrivateChatMessage(messageModel.MessageData);

                if (IsDelete)
                {
                    chatPage.ViewModel.ChatListViewSource.Remove(messageModel);
                }
            }
        }
        #endregion

        #region 复制
        public ICommand MenuItemToChatCopyCommand => new Command(async (arg) => await MenuItemToChatCopy(arg));
        public async Task MenuItemToChatCopy(object arg)
        {
            var messageModel = arg as PrivateChatMessageViewModel;

            if (messageModel == null)
            {
                return;
            }

            // The text is read from MessageData.Content.Content.
            await Clipboard.SetTextAsync(messageModel.MessageData.Content.Content);
        }
        #endregion

        #region 再次发送
        public ICommand MenuItemToChatSendAgainCommand => new Command(async (arg) => await MenuItemToChatSendAgain(arg));
        public async Task MenuItemToChatSendAgain(object arg)
        {
        }
        #endregion
    }
}
