/*
 * Shows an outgoing image message in a group chat list. Tapping the image opens a modal image page
 * for the message's link, and tapping the sender opens a card popup for that user. On WPF the
 * constructor adds a context menu item wired to the delete command, with the cell's own data as
 * its parameter.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using System.Threading.Tasks;
using Voice.Helpers;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchGroupChatOutgoingImageViewCell : ViewCell
    {
        // 用于标记是否已经创建过了
        private bool isCreated = false;

        public MatchGroupChatOutgoingImageViewCell()
        {
            InitializeComponent();
#pragma warning disable CS0618 // 类型或成员已过时
            if (Device.RuntimePlatform== Device.WPF)
#pragma warning restore CS0618 // 类型或成员已过时
            {
                //添加上下文
                MenuItem del = new MenuItem() { Text = "删除", Command = MenuItemToChatDeleteCommand };
                // Binding "." passes the cell's whole BindingContext, the message item, as the
                // command parameter.
                del.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                this.ContextActions.Add(del);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }


        private void Image_Clicked(object sender, EventArgs e)
        {
            // The tap parameter is cast directly to MessageData, so a tap with any other parameter
            // type throws.
            string url = ((Models.MessageData)(e as TappedEventArgs).Parameter).Content.Link;
            if (!string.IsNullOrEmpty(url))
            {
                // The link is percent-encoded with Uri.EscapeDataString before the page gets it,
                // and the push is not awaited.
                Application.Current.MainPage.Navigation.PushModalAsync(new Views.BrowseChatImagePage() { ImageUrl = Uri.EscapeDataString(url) });
            }
        }


        void User_Tapped(object sender, EventArgs e)
        {
            // Repeated taps within the 500 ms window passed to Helper.IsFastClick return early.
            if (Helper.IsFastClick(500))
            {
                return;
            }
            var model = (Models.MessageData)(e as TappedEventArgs).Parameter;
            // The popup gets the sender's id plus the BindingContext two levels up the visual
            // tree, not this cell's own context.
            Application.Current.MainPage.Navigation.PushPopupAsync(new Views.MatchCardPopPage(model.User_id, this.Parent.Parent.BindingContext));
            return;
        }





        /// <summary>
        /// Each read of this property builds a new Command that wraps the async method below.
        /// </summary>
        public ICommand MenuItemToChatDeleteCommand
        {
            get
            {
                return new Command(async (arg) =>
                {
                    await MenuItemToChatDelete(arg);
                });
            }
        }
        public async Task MenuItemToChatDelete(object arg)
        {
            if (arg is ViewModels.MatchGroupChatMessageViewModel viewmodel)
            {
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
