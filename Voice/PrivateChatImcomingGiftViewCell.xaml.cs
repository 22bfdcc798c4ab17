/*
 * A Xamarin.Forms list cell for an incoming gift message in a private chat. Tapping the sender
 * opens their profile page, and tapping the gift shows it in a popup page on iOS and Android or
 * through a platform window service elsewhere. On WPF the constructor also adds a delete item to
 * the cell's context menu.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateChatImcomingGiftViewCell : ViewCell
    {
        public PrivateChatImcomingGiftViewCell()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.WPF)
            {
                MenuItem Delete = new MenuItem { Text = "删除", Command = this.MenuItemToChatDeleteCommand };
                // Binding to "." passes the cell's whole BindingContext as the command argument.
                Delete.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                ContextActions.Add(Delete);
            }
        }

        private void User_Tapped()
        {
        }

        private void User_Tapped(object sender, EventArgs e)
        {
            // Both casts assume a tap gesture whose parameter is a MessageData; any other event or
            // parameter type throws InvalidCastException.
            var me = (MessageData)((TappedEventArgs)e).Parameter;
            // The push is not awaited, so the handler returns before navigation finishes.
            Application.Current.MainPage.Navigation.PushAsync(new AboutMePage(me.User_id));
        }

        private void Gift_Clicked(object sender, EventArgs e)
        {
            // Although named Clicked, this handler also needs TappedEventArgs, so it must be wired
            // to a tap gesture.
            var me = (MessageData)((TappedEventArgs)e).Parameter;

            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                Application.Current.MainPage.Navigation.PushPopupAsync(new GiftShowPage(me.Content.Extra, 0));
            }
            else
            {
                // UrlEncode makes Extra safe as a query value; for example "a b&c" becomes
                // "a+b%26c".
                DependencyService.Get<IWPF>(DependencyFetchTarget.GlobalInstance).ShowGiftWindow(Settings.ResUrl + "/gift/json/index.html?source=" + System.Net.WebUtility.UrlEncode(me.Content.Extra), 0, 680d, 680d, "", 0, 0, 0, "");
            }
        }

        public ICommand MenuItemToChatDeleteCommand
        {
            // Each read builds a new Command, so the constructor's menu item keeps the instance it
            // read once.
            get { return new Command(async (arg) => await MenuItemToChatDelete(arg)); }
        }

        public async Task MenuItemToChatDelete(Object arg)
        {
            var messageData = arg as PrivateChatMessageViewModel;
        }

        public ICommand MenuItemToChatCopyCommand
        {
            get { return new Command(async (arg) => await MenuItemToChatCopy(arg)); }
        }

        public async Task MenuItemToChatCopy(Object arg)
        {
        }

        public ICommand MenuItemToChatSendAgainCommand
        {
            get { return new Command(async (arg) => await MenuItemToChatSendAgain(arg)); }
        }

        public async Task MenuItemToChatSendAgain(Object arg)
        {
        }
    }
}
