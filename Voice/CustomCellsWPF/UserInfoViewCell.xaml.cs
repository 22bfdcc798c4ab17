/*
 * Provides a list cell that shows one user and opens WPF windows from its menu items and tap
 * gesture, each handler reading a UserInfoData from its binding context. The choices open a
 * profile, the skills page, an order confirmation, a private chat or a blacklist page, all through
 * the IWPF dependency service. A static view model and a static order list are shared by every
 * cell. When a "send_successs" message arrives, one cell builds an order from the view model's
 * hobbies and opens the confirmation window, and the view model's IsFirst flag is what limits this
 * to one cell.
 */
using System;
using System.Collections.ObjectModel;
using Voice.Models;
using Voice.ViewModels;
using Voice.ViewsWPF;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCellsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserInfoViewCell : ViewCell
    {
        /// <summary>
        /// Resolved once when the type is first used, so every cell reads and writes the same view
        /// model, including its IsFirst flag.
        /// </summary>
        private static AboutMeViewModel _viewModel = DependencyService.Get<AboutMeViewModel>();
       
        private bool IsFirst { get; set; } = true;

        /// <summary>
        /// Static, so every cell shares it. Each order handler replaces it with a new one-entry
        /// collection before opening the confirmation window.
        /// </summary>
        private static ObservableCollection<RoomQueueData> list;   // 已选的技能
        /// <summary>
        /// Hobby name matched against the view model's hobbies when an order is built from a
        /// message. It starts empty, so nothing matches unless it is set.
        /// </summary>
        public string curhobbyname = "";
        public UserInfoViewCell()
        {
            InitializeComponent();

            MessagingCenter.Unsubscribe<UserInfoViewCell>(this, "send_successs");
            // 点击确认下单之后回来的消息
            MessagingCenter.Subscribe<UserInfoViewCell>(this, "send_successs", (sender) =>
            {
                // Every live cell receives the message, but the first handler to run sets IsFirst
                // to false, so the other cells skip it until the flag is set back to true.
                if (_viewModel.IsFirst)
                {
                    // The order is always built from the first hobby, so userHobby must hold at
                    // least one entry or this indexing throws.
                    RoomQueueData model = TransferData(_viewModel.userHobby[0]);
                    list = new ObservableCollection<RoomQueueData>();
                    // TransferData leaves the name and avatar unset, so they are taken from this
                    // cell's bound user, which gives null when UserInfo is unset.
                    model.nick_name = nick_name;
                    model.avatar_url = avatar_url;
                    list.Add(model);
                    if (list != null)
                    {
                        // Defaults to 1 when no hobby name equals curhobbyname. With hobbies "A"
                        // (id 5) and "B" (id 8) and curhobbyname "B", hid becomes 8. If several
                        // names match, the last one wins.
                        int hid = 1;
                        foreach (var hobby in _viewModel.userHobby)
                        {
                            if (curhobbyname == hobby.hobby_name)
                            {
                                hid = hobby.hobby_id;
                            }
                        }
                        DependencyService.Get<IWPF>().OpenWindows(new Views.ConfirmAnOrderPage(list, hid, null), 402, 682, (int)WindowControl.WindowShowPosition.居中, (int)WindowControl.WindowType.窗体应用程序, (int)WindowControl.WindowState.NormalState, (int)WindowControl.WindowFormStyle.窗体样式, -1, false, "-1");
                    }

                    _viewModel.IsFirst = false;
                }
            });
        }

        /// <summary>
        /// Bindable so the XAML row can bind the user object and two text values. Only UserInfo is
        /// read in this code, through nick_name and avatar_url.
        /// </summary>
        public static readonly BindableProperty UserInfoProperty = BindableProperty.Create(nameof(UserInfo), typeof(UserInfoData), typeof(UserInfoViewCell));
        public static readonly BindableProperty UserDataProperty = BindableProperty.Create(nameof(UserData), typeof(string), typeof(UserInfoViewCell));
        public static readonly BindableProperty UserHobbyProperty = BindableProperty.Create(nameof(UserHobby), typeof(string), typeof(UserInfoViewCell));
        // The row's user, for the order built after "send_successs".
        private string nick_name => UserInfo?.nick_name;
        private string avatar_url => UserInfo?.avatar_url;

        public UserInfoData UserInfo
        {
            get { return (UserInfoData)GetValue(UserInfoProperty); }
            set { SetValue(UserInfoProperty, value); }
        }

        public string UserData
        {
            get { return (string)GetValue(UserDataProperty); }
            set { SetValue(UserDataProperty, value); }
        }

        public string UserHobby
        {
            get { return (string)GetValue(UserHobbyProperty); }
            set { SetValue(UserHobbyProperty, value); }
        }

        // 查看资料
        private void MenuItemAbout_Clicked(object sender, EventArgs e)
        {
            // The menu item's binding context must be a UserInfoData, otherwise model is null and
            // reading user_id throws.
            var model = (sender as MenuItem).BindingContext as UserInfoData;
            int user_id = model.user_id;

            DependencyService.Get<IWPF>().OpenWindows(new AboutMePage(user_id), 652, 682, (int)WindowControl.WindowShowPosition.居中, (int)WindowControl.WindowType.窗体应用程序, (int)WindowControl.WindowState.NormalState, (int)WindowControl.WindowFormStyle.窗体样式, -1, false, "-1");
            // The window title is the user's nickname followed by a fixed suffix.
            DependencyService.Get<IWPF>().SetWindowTitle(model.nick_name + "的资料",false);
        }

        // 技能频道
        private void MenuItemSkillsSpecifications_Clicked(object sender, EventArgs e)
        {
            var model = (sender as MenuItem).BindingContext as UserInfoData;
            int user_id = model.user_id;

            // The page is opened on the row's current skill, passed as both its id and its name.
            SkillsSpecificationsPage skillsSpecificationsPage = new SkillsSpecificationsPage();
            skillsSpecificationsPage.user_id = user_id;
            skillsSpecificationsPage.show_hobby_id = model.hb_id;
            skillsSpecificationsPage.show_hobby_name = model.hb_name;
            DependencyService.Get<IWPF>().OpenWindows(skillsSpecificationsPage, 652, 682, (int)WindowControl.WindowShowPosition.居中, (int)WindowControl.WindowType.窗体应用程序, (int)WindowControl.WindowState.NormalState, (int)WindowControl.WindowFormStyle.窗体样式, -1, false, "-1");
        }
        // 转换成确认下单的格式
        public static RoomQueueData TransferData(UserHobbyInfoMeData uhobby)
        {
            // Copies the hobby's user, id, name and unit, and turns the numeric price into its
            // string form. The caller must fill in nick_name and avatar_url.
            var hdata = new RoomQueueData()
            {
                user_id = uhobby.user_id,
                hobby_price = uhobby.hobby_price.ToString(),
                hobby_id = uhobby.hobby_id,
                hobby_name = uhobby.hobby_name,
                hobby_unit = uhobby.hobby_unit,
            };

            return hdata;
        }

        // 下单
        private void MenuItemConfirmAnOrderPage_Clicked(object sender, EventArgs e)
        {
            var model = (sender as MenuItem).BindingContext as UserInfoData;
 
            // 单个下单
            list = new ObservableCollection<RoomQueueData>();
            // Builds a one-skill order from the row itself, using its hb_id and hb_name rather
            // than the view model's hobby list, so it does not depend on the message flow.
            var model1 = new RoomQueueData
            {
                user_id = model.user_id,
                nick_name = model.nick_name,
                avatar_url = model.avatar_url,
                hobby_id = model.hb_id,
                hobby_name = model.hb_name,
                hobby_price = model.hobby_price.ToString()
            };
            list.Add(model1);

            if (list != null)
                DependencyService.Get<IWPF>().OpenWindows(new Views.ConfirmAnOrderPage(list, model.hb_id, null), 402, 682, (int)WindowControl.WindowShowPosition.居中, (int)WindowControl.WindowType.窗体应用程序, (int)WindowControl.WindowState.NormalState, (int)WindowControl.WindowFormStyle.窗体样式, -1, false, "-1");
        }

        // 私聊
        private void MenuItemChatPage_Clicked(object sender, EventArgs e)
        {
            var model = (sender as MenuItem).BindingContext as UserInfoData;

            // The chat page needs the logged-in user's id, which is read from the local database.
            // If no login is stored, _user is null and reading user_id throws.
            SqlDB sqlDB = new SqlDB();
            var _user = sqlDB.GetUserLogin();

            DependencyService.Get<IWPF>().OpenWindows(new ChatPage(_user.user_id, model, null), 652, 682, (int)WindowControl.WindowShowPosition.居中, (int)WindowControl.WindowType.窗体应用程序, (int)WindowControl.WindowState.NormalState, (int)WindowControl.WindowFormStyle.窗体样式, -1, false, "-1");
            // The title is set to the chat partner's nickname.
            DependencyService.Get<IWPF>().SetWindowTitle(model.nick_name, false);
        }
        private void MenuItemBlacklistPage_Clicked(object sender, EventArgs e)
        {
            var model = (sender as MenuItem).BindingContext as UserInfoData;
            DependencyService.Get<IWPF>().OpenWindows(new SetBlacklistPage(), 652, 682, (int)WindowControl.WindowShowPosition.居中, (int)WindowControl.WindowType.窗体应用程序, (int)WindowControl.WindowState.NormalState, (int)WindowControl.WindowFormStyle.窗体样式, -1, false, "-1");

        }
        private void CurrentCell_Tapped(object sender, EventArgs e)
        {
            // The tap gesture's command parameter carries the row's user. Missing users and ids of
            // zero or below are ignored.
            var model = (e as TappedEventArgs).Parameter as UserInfoData;
            if (model != null && model.user_id > 0)
            {
                // Both branches open the skills page for the tapped user in maximized state, where
                // the menu item opens it in normal state.
                if (model.isgod == 1)
                {
                    SkillsSpecificationsPage skillsSpecificationsPage = new SkillsSpecificationsPage();
                    skillsSpecificationsPage.user_id = model.user_id;
                    skillsSpecificationsPage.show_hobby_id = model.hb_id;
                    skillsSpecificationsPage.show_hobby_name = model.hb_name;
                    DependencyService.Get<IWPF>().OpenWindows(skillsSpecificationsPage, 652, 682, (int)WindowControl.WindowShowPosition.居中, (int)WindowControl.WindowType.窗体应用程序, (int)WindowControl.WindowState.MaximizedState, (int)WindowControl.WindowFormStyle.窗体样式, -1, false, "-1");
                }
                else
                {
                    // 技能频道
                    SkillsSpecificationsPage skillsSpecificationsPage = new SkillsSpecificationsPage();
                    skillsSpecificationsPage.user_id = model.user_id;
                    skillsSpecificationsPage.show_hobby_id = model.hb_id;
                    skillsSpecificationsPage.show_hobby_name = model.hb_name;
                    DependencyService.Get<IWPF>().OpenWindows(skillsSpecificationsPage, 652, 682, (int)WindowControl.WindowShowPosition.居中, (int)WindowControl.WindowType.窗体应用程序, (int)WindowControl.WindowState.MaximizedState, (int)WindowControl.WindowFormStyle.窗体样式, -1, false, "-1");
                }
            }

        }
    }
}
