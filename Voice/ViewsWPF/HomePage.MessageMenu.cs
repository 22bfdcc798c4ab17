/*
 * Handles clicks on the home page's message list and its menus, and opens each target page in a
 * separate window through the IWPF dependency service. A tap on a conversation picks the page by
 * message type. For a private chat it also builds the window title from the other party's name.
 * The message-menu commands get a LatestMessageViewModel and work out the other party's id from
 * IsMessageSendByMe. The right-click handlers read a UserInfoData from the menu item's
 * BindingContext. Deleting a conversation clears its stored messages, its list entry and, a moment
 * later, its summary entry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class HomePage : ContentPage
    {
        #region 消息气泡的事件
        //点击消息对话
        private void Message_Click(object sender, EventArgs e)
        {
            // 000 忽略操作频率过快所导致的问题
            if (Helper.IsFastClick(400)) return;

            // The cast expects the event to come from a TapGestureRecognizer whose parameter is
            // the tapped LatestMessageViewModel; any other EventArgs type throws
            // InvalidCastException here.
            TappedEventArgs te = (TappedEventArgs)e;
            LatestMessageViewModel message = (LatestMessageViewModel)te.Parameter;
            if (message != null)
            {
                // ShowTip is cleared right away on the tapped item, before the window is opened.
                message.ShowTip = false;

                // Opening the window is queued onto the UI thread rather than run inside the tap
                // handler.
                Device.BeginInvokeOnMainThread(() =>
                {

                    // System, interaction and order-push messages each open a fixed page that is
                    // not given the message; every other type is treated as a private chat.
                    if (message.MessageData.Msg_type == MessageService.MESSAGE_TYPE_SYSTEM)
                    {
                        DependencyService.Get<IWPF>().OpenWindows(new SystemMsgsPage(), 650, 680, 0, 1, 2);
                    }
                    else if (message.MessageData.Msg_type == MessageService.MESSAGE_TYPE_INTERACTION)
                    {
                        DependencyService.Get<IWPF>().OpenWindows(new InteractPage(), 650, 680, 0, 1, 2);
                    }
                    else if (message.MessageData.Msg_type == MessageService.MESSAGE_TYPE_ORDER_PUSH)
                    {
                        DependencyService.Get<IWPF>().OpenWindows(new OrderPushPage(), 650, 680, 0, 1, 2);
                    }
                    else
                    {
                        DependencyService.Get<IWPF>().OpenWindows(new ChatPage(message.MessageData), 652, 682);
                        // Only the chat branch passes the message data into the page and sets a
                        // window title.
                        int user_id = infoViewModel.UserInfo.user_id;

                        // The title names the other party. If the logged-in user sent the message,
                        // the recipient's name is used; otherwise the sender's. For example, if
                        // user 7 sent a message to "Ann", the title becomes "Ann- 私聊".
                        string title = message.MessageData == null ? "" : message.MessageData.User_id == user_id ? message.MessageData.To_user_name : message.MessageData.User_name;
                        title = title + "- 私聊";
                        DependencyService.Get<IWPF>().SetWindowTitle(title,true);
                    }
                });
            }
        }
        #endregion



        private void MySkillsAdd(object sender, EventArgs e)
        {
            // The skills-add page is wrapped by WPFHelper.InitMain before it is opened, and the
            // login popup, when present, is hidden after that.
            DependencyService.Get<IWPF>().OpenWindows(WPFHelper.InitMain(typeof(MySkillsAddPage)), 1002, 682);


            if (popupLoginView != null) popupLoginView.IsVisible = false;


        }


        private void TapGestureRecognizer_SetBlacklistPage(object sender, EventArgs e)
        {
            // mypai and the login popup are hidden before the blacklist window opens.
            mypai.IsVisible = false;
            if (popupLoginView != null) popupLoginView.IsVisible = false;

            DependencyService.Get<IWPF>().OpenWindows(WPFHelper.InitMain(typeof(SetBlacklistPage)), 1002, 682);



        }




        /// <summary>
        /// 消息菜单项操作( 最近聊天)
        /// </summary>
        #region 最近聊天
        public ICommand MenuItemToChatPageCommand { get { return new Command(async (arg) => { await MenuItemToChatPage(arg); }); } }
        //点击菜单 最近聊天
        private async System.Threading.Tasks.Task MenuItemToChatPage(object arg)
        {
            // Each command getter builds a new Command on every read; its parameter is expected to
            // be a LatestMessageViewModel.
            var message = arg as LatestMessageViewModel;
            DependencyService.Get<IWPF>().OpenWindows(new ChatPage(message.MessageData), 652, 682);
        }
        #endregion

        /// <summary>
        /// ======================= 点击菜单 关于我
        /// </summary>
        #region 
        public ICommand MenuItemToAboutMeCommand { get { return new Command(async (arg) => { await MenuItemToAboutMe(arg); }); } }


        private async System.Threading.Tasks.Task MenuItemToAboutMe(object arg)
        {
            var message = arg as LatestMessageViewModel;
            // This picks the other party: the recipient when the current user sent the message,
            // otherwise the sender.
            var toUserid = message.IsMessageSendByMe ? message.MessageData.To_user_id : message.MessageData.User_id;
            DependencyService.Get<IWPF>().OpenWindows(new AboutMePage(toUserid), 652, 682);
        }
        #endregion
        /// <summary>
        /// 点击菜单 技能规格
        /// </summary>
        #region 
        public ICommand MenuItemToSkillsSpecificationsCommand { get { return new Command(async (arg) => { await MenuItemToSkillsSpecifications(arg); }); } }

        private async System.Threading.Tasks.Task MenuItemToSkillsSpecifications(object arg)
        {
            var message = arg as LatestMessageViewModel;
            var toUserid = message.IsMessageSendByMe ? message.MessageData.To_user_id : message.MessageData.User_id;
            SkillsSpecificationsPage skillsSpecificationsPage = new SkillsSpecificationsPage();
            // The target user is set through the user_id field after construction, not passed to
            // the constructor.
            skillsSpecificationsPage.user_id = toUserid;
            DependencyService.Get<IWPF>().OpenWindows(skillsSpecificationsPage, 652, 682);
        }
        #endregion


        #region 
        public ICommand MenuItemToConfirmAnOrderPageCommand { get { return new Command(async (arg) => { await MenuItemToConfirmAnOrderPage(arg); }); } }

        private async System.Threading.Tasks.Task MenuItemToConfirmAnOrderPage(object arg)
        {
        }

        #endregion

        /// <summary>
        /// 菜单 屏蔽
        /// </summary>
        #region  菜单 屏蔽
        public ICommand MenuItemToBlackUserCommand { get { return new Command(async (arg) => { await MenuItemToBlackUser(arg); }); } }
        private async System.Threading.Tasks.Task MenuItemToBlackUser(object arg)
        {
            var message = arg as LatestMessageViewModel;
            // The same other-party rule as in the other menu commands picks the user whose
            // blacklist switch is updated and awaited.
            var userid = message.IsMessageSendByMe ? message.MessageData.To_user_id : message.MessageData.User_id;
            var userService = new UserService();
            await userService.UpdateBlacklistSwitchAsync(userid, 1, true);
        }

        #endregion

        /// <summary>
        /// 删除未知
        /// </summary>
        #region  删除 
        public ICommand MenuItemToDeleteUserCommand { get { return new Command(async (arg) => { await MenuItemToDeleteUser(arg); }); } }
        private async System.Threading.Tasks.Task MenuItemToDeleteUser(object arg)
        {
            var message = arg as LatestMessageViewModel;
            var userid = message.IsMessageSendByMe ? message.MessageData.To_user_id : message.MessageData.User_id;

            SqlDB db = new SqlDB();
            // Messages stored for the conversation's Room are deleted first, and the list row is
            // removed only when that delete reports success.
            if (db.DeletePrivateChatMessage(message.MessageData.Room))
            {
                infoViewModel.ChatListViewSource.Remove(message); //从界面删除
            }

            // The summary entry is removed once, after 100 ms on a timer; returning false stops
            // the timer from repeating. This step runs whether or not the database delete
            // succeeded.
            Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
            {
                PrivateChatRtnSummaryList.getIntance().RemovePrivateChatInfo(userid);
                return false;
            });


        }

        #endregion


        #region 右键菜单

        private void MenuItemAboutMe_Clicked(object sender, EventArgs e)
        {
            // Right-click handlers take the user from the menu item's BindingContext instead of a
            // command parameter.
            MenuItem item = sender as MenuItem;
            var sr = item.BindingContext as UserInfoData;
            var userid = sr.user_id;

            DependencyService.Get<IWPF>().OpenWindows(new AboutMePage(userid), 652, 682);

            // The title is the user's nick name followed by "的资料".
            DependencyService.Get<IWPF>().SetWindowTitle(sr.nick_name + "的资料",false);

        }

        private void MenuItemChatPage_Clicked(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            var sr = item.BindingContext as UserInfoData;

            SqlDB db = new SqlDB();
            // The chat page needs the logged-in user's id, which is read here from the local login
            // record in SqlDB rather than from infoViewModel.
            UserLoginDB userInfoDB = db.GetUserLogin();

            DependencyService.Get<IWPF>().OpenWindows(new ChatPage(userInfoDB.user_id, sr), 652, 682);
            DependencyService.Get<IWPF>().SetWindowTitle(sr.nick_name,false);
        }


        private void MenuItemSkillsSpecifications_Clicked(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            var sr = item.BindingContext as UserInfoData;
            var userid = sr.user_id;
            SkillsSpecificationsPage skillsSpecificationsPage = new SkillsSpecificationsPage();
            skillsSpecificationsPage.user_id = userid;
            // Unlike the message-menu version, this one also passes the row's hobby id and name to
            // the page.
            skillsSpecificationsPage.show_hobby_id = sr.hb_id;
            skillsSpecificationsPage.show_hobby_name = sr.hb_name;
            DependencyService.Get<IWPF>().OpenWindows(skillsSpecificationsPage, 652, 682);
        }

        #endregion

        private void popupLoginView_Unfocused(object sender, FocusEventArgs e)
        {
            // The login popup is hidden once it loses focus.
            if (popupLoginView.IsVisible == true) popupLoginView.IsVisible = false;
        }

        private void TapGestureRecognizer_Tapped_3(object sender, EventArgs e)
        {}
    }
}
