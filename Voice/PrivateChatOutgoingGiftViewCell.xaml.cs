/*
 * A Xamarin.Forms list cell for an outgoing private-chat gift message. On WPF the constructor adds
 * a right-click menu item wired to the delete command. Tapping the avatar opens the sender's
 * profile page. Tapping the gift shows its details in a popup on iOS and Android, or elsewhere
 * through the platform's IWPF window service. The cell's right-click menu commands each forward
 * their parameter to a matching async handler method.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Voice.Models;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateChatOutgoingGiftViewCell : ViewCell
    {
        public PrivateChatOutgoingGiftViewCell()
        {
            InitializeComponent();

            // The context action is added only on WPF, so mobile platforms get no delete menu item
            // from this cell.
            if (Device.RuntimePlatform == Device.WPF)
            {
                //右键菜单
                var menu = new MenuItem() { Text = "删除", Command = this.MenuItemToChatDeleteCommand };
                // Binding "." passes the row's whole BindingContext as the command parameter, so
                // the handler receives this row's item.
                menu.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

                this.ContextActions.Add(menu);
            }
        }

        //头像点击
        void User_Tapped(object sender, EventArgs e)
        {
            // The tap gesture must carry the MessageData as its parameter, because a different
            // type throws InvalidCastException here.
            var item = (MessageData)((TappedEventArgs)e).Parameter;

            Application.Current.MainPage.Navigation.PushAsync(new AboutMePage(item.User_id));
        }

        /// <summary>
        /// 点击礼物展示详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Gift_Clicked(object sender, EventArgs e)
        {

            var item = (MessageData)((TappedEventArgs)e).Parameter;

            //弹出弹窗
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                Application.Current.MainPage.Navigation.PushPopupAsync(new GiftShowPage(item.Content.Extra, 0), true);
            }
            else
            {
                // URL-encoding Extra keeps characters such as & or spaces from splitting the
                // source query value; the window is 680 by 680.
                Xamarin.Forms.DependencyService.Get<IWPF>().ShowGiftWindow(Helpers.Settings.ResUrl + "/gift/json/index.html?source=" + WebUtility.UrlEncode(item.Content.Extra), 0, 680d, 680d, "", 0, 0, 0, "");
            }
        }

        /// <summary>
        /// 菜单删除
        /// </summary>
        public ICommand MenuItemToChatDeleteCommand => new Command<object>(async (arg) =>
        {
            // Command takes an Action, so this async lambda runs as async void and any exception
            // is not returned to the caller.
            await MenuItemToChatDelete(arg);
        });

        /// <summary>
        /// 菜单删除
        /// </summary>
        /// <returns></returns>
        public async Task MenuItemToChatDelete(object arg)
        {
            // The as cast yields null rather than throwing when the parameter is of another type.
            var o = arg as PrivateChatMessageViewModel;


        }

        /// <summary>
        /// 菜单复制
        /// </summary>
        public ICommand MenuItemToChatCopyCommand => new Command<object>(async (arg) =>
        {
            await MenuItemToChatCopy(arg);
        });

        /// <summary>
        ///菜单复制
        /// </summary>
        /// <returns></returns>
        public async Task MenuItemToChatCopy(object arg)
        {

        }

        /// <summary>
        /// 菜单再次发送
        /// </summary>
        public ICommand MenuItemToChatSendAgainCommand => new Command<object>(async (arg) =>
        {
            await MenuItemToChatSendAgain(arg);
        });

        /// <summary>
        /// 菜单再次发送
        /// </summary>
        /// <returns></returns>
        public async Task MenuItemToChatSendAgain(object arg)
        {

        }




    }
}
