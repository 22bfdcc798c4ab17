/*
 * Shows an outgoing gift message in the group match chat. Tapping the user opens that user's card
 * popup, and tapping the gift plays it: in a popup page on iOS and Android, or in a window from a
 * platform service elsewhere. On WPF the constructor adds a context menu item bound to the cell's
 * own item. Each command property wraps an async method.
 */
using Voice.Helpers;
using Plugin.Settings.Abstractions;
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Voice.Models;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchGroupChatOutgoingGiftViewCell : ViewCell
    {
        public MatchGroupChatOutgoingGiftViewCell()
        {
            InitializeComponent();
            // Context actions are attached only on WPF, so other platforms show no menu.
            if (Device.RuntimePlatform == Device.WPF)
            {
                var deleteChat = new MenuItem() { Text = "删除", Command = MenuItemToChatDeleteCommand };
                // Binding "." passes the cell's bound message as the command parameter.
                deleteChat.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                this.ContextActions.Add(deleteChat);
            }
        }

        void User_Tapped(object sender, EventArgs e) {
            // The tap is ignored when the helper reports a fast repeat within the 500 window.
            if (Voice.Helpers.Helper.IsFastClick(500)) return;
            // The gesture's parameter must be a MessageData, or this cast throws.
            MessageData message = (MessageData)((TappedEventArgs)e).Parameter;
            // The popup gets the binding context from two levels up the tree, not the cell's own.
            Application.Current.MainPage.Navigation.PushPopupAsync(new MatchCardPopPage(message.User_id, this.Parent.Parent.BindingContext), true);
        }

        private void Gift_Clicked(object sender, EventArgs e)
        {
            MessageData message = (MessageData)((TappedEventArgs)e).Parameter;
            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS || Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
            {
                GiftShowPage page = new GiftShowPage(message.Content.Extra, 0);
                Application.Current.MainPage.Navigation.PushPopupAsync(page, true);
            }
            else
            {
                // The gift's Extra is URL-encoded into the source query of the resource page,
                // shown in a 680 by 680 window.
                DependencyService.Get<IWPF>().ShowGiftWindow($"{Settings.ResUrl}/gift/json/index.html?source={WebUtility.UrlEncode(message.Content.Extra)}", 0, 680d, 680d, "", 0, 0, 0, "");
            }
        }

        public ICommand MenuItemToChatDeleteCommand
        {
            get
            {
                // Each read of this property builds a new Command.
                return new Command(async (arg) =>
                {
                    await MenuItemToChatDelete(arg);
                });
            }
        }
        public async Task MenuItemToChatDelete(object arg)
        {
            var viewmodel = arg as MatchGroupChatMessageViewModel;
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
        public async Task MenuItemToChatCopy(object arg)
        {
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
        public async Task MenuItemToChatSendAgain(object arg)
        {
        }
    }
}
