/*
 * Shows an incoming image message in a private chat as a list cell. Tapping the image opens it in
 * a modal viewer, and tapping the sender opens their profile. On WPF, a context-menu item passes
 * the cell's bound item to the delete command.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using Voice.Models;
using Voice.Views;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Voice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateChatImcomingImageViewCell : ViewCell
    {
        public PrivateChatImcomingImageViewCell()
        {
            InitializeComponent();
            if (Device.RuntimePlatform == Device.WPF)
            {
                MenuItem mi4 = new MenuItem()
                {
                    Text = "删除",
                    Command = MenuItemToChatDeleteCommand
                };
                // Binding "." makes the command parameter the cell's current BindingContext, so
                // the command gets the bound item instead of a fixed value.
                mi4.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                ContextActions.Add(mi4);
            }
        }

        private void Image_Clicked(object sender, EventArgs e)
        {
            // The tap gesture's parameter supplies the message, and its Content.Link holds the
            // image address.
            var info = ((TappedEventArgs)e).Parameter as MessageData;
            var ImageUrl = info.Content.Link;
            if (!string.IsNullOrEmpty(ImageUrl))
            {
                 // The link is percent-encoded with Uri.EscapeDataString before it goes to the
                 // viewer, and a null or empty link opens nothing.
                 Application.Current.MainPage.Navigation.PushModalAsync(new BrowseChatImagePage
            {
                ImageUrl = Uri.EscapeDataString(ImageUrl),
            });
            }
            
        }

        private void User_Tapped(object sender, EventArgs e)
        {
            var info = ((TappedEventArgs)e).Parameter as MessageData;
            // Pushes the profile page for the message's User_id onto the main navigation stack,
            // not as a modal.
            Application.Current.MainPage.Navigation.PushAsync(new AboutMePage(info.User_id));
        }

        public ICommand MenuItemToChatDeleteCommand
        {
            get
            {
                // Each read of this property builds a new Command, and the constructor reads it
                // once.
                return new Command(async arg =>
                {
                    await MenuItemToChatDelete(arg);
                });
            }
        }
        public async Task MenuItemToChatDelete(object arg)
        {
            var viewModel = arg as PrivateChatMessageViewModel;
        }
        public ICommand MenuItemToChatCopyCommand
        {
            get
            {
                return new Command(async arg =>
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
                return new Command(async arg =>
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
