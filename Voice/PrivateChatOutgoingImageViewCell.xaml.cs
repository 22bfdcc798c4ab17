/*
 * Chat list cell for an outgoing image message. On WPF only, it adds a context-menu item whose
 * parameter is the cell's bound item. Tapping the image opens a modal viewer for the message's
 * link, and tapping the sender opens a profile page for that user. Each command property wraps its
 * async method in a Xamarin.Forms Command.
 */
using System;
using Voice.Models;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateChatOutgoingImageViewCell : ViewCell
    {
        public PrivateChatOutgoingImageViewCell()
        {
            InitializeComponent();
            // The context action is added only on WPF, so other platforms get no menu item from
            // this constructor.
            if (Device.RuntimePlatform == Device.WPF)
            {
                var MenuItemToChatDelete = new MenuItem()
                {
                    Text = "删除",
                    Command = MenuItemToChatDeleteCommand,
                };
                // The "." binding passes the cell's BindingContext, the row's item, as the command
                // parameter instead of the menu item itself.
                MenuItemToChatDelete.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                ContextActions.Add(MenuItemToChatDelete);
            }
        }
        bool isCreated = false;
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        private void Image_Clicked(object sender, EventArgs e)
        {
            // The gesture's parameter must be a MessageData. Images with an empty or null link do
            // nothing when tapped.
            var url = ((MessageData)((TappedEventArgs)e).Parameter).Content.Link;
            if (!string.IsNullOrEmpty(url))
            {
                // The push is not awaited. The link is percent-escaped first, so "a b/c" becomes
                // "a%20b%2Fc".
                Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new BrowseChatImagePage()
                {
                    ImageUrl = Uri.EscapeDataString(url)
                });
            }
        }

        private void User_Tapped(object sender, EventArgs e)
        {
            var arg = ((MessageData)((TappedEventArgs)e).Parameter);
            // The profile page is pushed onto the main page's navigation stack, not shown modally,
            // and is keyed by the message's User_id.
            Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new AboutMePage(arg.User_id));
        }

        public System.Windows.Input.ICommand MenuItemToChatDeleteCommand
        {
            get
            {
                // Each read of this property builds a new Command around the async method.
                return new Command(async (arg) => await MenuItemToChatDelete(arg));
            }
        }
        public async System.Threading.Tasks.Task MenuItemToChatDelete(object arg)
        {
            var viewModel = arg as PrivateChatMessageViewModel;
        }
        public System.Windows.Input.ICommand MenuItemToChatCopyCommand
        {
            get
            {
                return new Command(async (arg) => await MenuItemToChatCopy(arg));
            }
        }
        public async System.Threading.Tasks.Task MenuItemToChatCopy(object arg)
        {
        }

        public System.Windows.Input.ICommand MenuItemToChatSendAgainCommand
        {
            get
            {
                return new Command(async (arg) => await MenuItemToChatSendAgain(arg));
            }
        }

        public async System.Threading.Tasks.Task MenuItemToChatSendAgain(object arg)
        {
        }
    }
}
