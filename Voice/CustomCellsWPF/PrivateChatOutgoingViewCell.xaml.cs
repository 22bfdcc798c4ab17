/*
 * Chat cell for outgoing private messages: it passes the measured height of its emoji label to
 * whoever set GetViewCellTextBoxHeight, opens the sender's profile page on a tap, and offers
 * context-menu commands that take a message view model. The copy command puts the message text on
 * the clipboard.
 */
using FFImageLoading.Forms;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCellsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateChatOutgoingViewCell : ViewCell
    {
        public Action<double> GetViewCellTextBoxHeight;
        public PrivateChatOutgoingViewCell()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            // Set after InitializeComponent, once Label_Emoji exists, so every height the label
            // reports goes through GetTextBoxHeight.
            Label_Emoji.GetTextBoxHeight = GetTextBoxHeight;

        }
        public int RowWordCount = 32;

        public void GetTextBoxHeight(double ActualHeight)
        {
            // The listener is optional; with none set, the height is dropped.
            if (GetViewCellTextBoxHeight != null)
            {
                GetViewCellTextBoxHeight.Invoke(ActualHeight);
            }
        }

        private async void User_Tapped(object sender, EventArgs e)
        {
            // The tap's parameter is expected to be a MessageData, whose User_id picks the profile
            // page shown.
            var messageData = ((TappedEventArgs)e).Parameter as MessageData;

            Application.Current.MainPage.Navigation.PushAsync(new Views.AboutMePage(messageData.User_id));
        }

        #region **菜单 事件**
        /// <summary>
        /// Each read of this property builds a new Command around the async handler.
        /// </summary>
        public ICommand MenuItemToChatDeleteCommand => new Command(
            async (arg) =>
            {
                await MenuItemToChatDelete(arg);
            });

        public async Task MenuItemToChatDelete(Object arg)
        {
            var dataview = arg as PrivateChatMessageViewModel;
        }

        public ICommand MenuItemToChatCopyCommand => new Command(
            async (arg) =>
            {
                await MenuItemToChatCopy(arg);
            });

        public async Task MenuItemToChatCopy(Object arg)
        {
            var dataview = arg as PrivateChatMessageViewModel;

            // A null argument, or one that is not a PrivateChatMessageViewModel, leaves the
            // clipboard unchanged.
            if ( dataview == null )
                return;

            await Clipboard.SetTextAsync(dataview.MessageData.Content.Content);
        }

        public ICommand MenuItemToChatSendAgainCommand => new Command(
            async (arg) =>
            {
                await MenuItemToChatSendAgain(arg);
            });

        public async Task MenuItemToChatSendAgain(Object arg)
        {
        }
        #endregion
    }
}
