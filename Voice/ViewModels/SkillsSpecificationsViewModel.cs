/*
 * Backs a page that shows another player's profile and skills. The caller sets user_id, and
 * hobby_id for comments, before invoking the commands. Each command loads one piece through
 * UserService (basic data, VIP level, all skills, comments, focus state) or toggles focus. Results
 * land in properties or fields, and some are announced through MessagingCenter as "isFocused",
 * "setfocus" or "gethobby". ViewSexColor, ViewSexAge and ViewVip derive display text from
 * UserInfoHobby. Only some commands check IsBusy before starting, but all of them clear it when
 * they finish.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;

namespace Voice.ViewModels
{

    public class SkillsSpecificationsViewModel : BaseViewModel
    {
        public UserService DataStore;
        public int coderes;
        /// <summary>
        /// The player being viewed; every service call here sends it.
        /// </summary>
        public int user_id;
        public int hobby_id;//查看技能评论使用的技能ID
        public UserInfoHobbyData userInfoHobby;//用户技能信息
        public UserDataData userData;//查看用户详情
        private ObservableCollection<UserHobbyAllData> allHobby;//用户拥有技能列表
        private UserInfoDB item;//本机是否加载数据 以及是不是自己查看
        public int wav_length { get; set; }//声明的长度
        public List<UserCommentData> hobbyComments;//技能评论
        public UserInfoHobbyData UserInfoHobby
        {
            get { return userInfoHobby; }
            set { SetProperty(ref userInfoHobby, value); }
        }
        public UserDataData UserData
        {
            get { return userData; }
            set { SetProperty(ref userData, value); }
        }
        public int vip_level { get; set; }//用户的Vip 

        public Command GetUserVipCommand { get; set; }//操作获取VIP
        public Command GetUserHobbyCommand { get; set; }
        public Command GetHobbyCommentCommand { get; set; }//加载玩家技能评论Command
        public Command SetFocusCommand { get; set; }//关注或取消关注
        public ObservableCollection<UserHobbyAllData> allHobbys
        {
            get { return allHobby; }
            set { SetProperty(ref allHobby, value); }
        }
        public UserInfoDB Userinfodb
        {
            get { return item; }
            set { SetProperty(ref item, value, "Item"); }
        }
        public bool isFocused { get; set; }//是否关注
        public Command IsFocusedCommand { get; set; }//查询是否关注后操作
        public Command GetUserDataCommand { get; set; }//加载用户详细信息

        /// <summary>
        /// Read from Settings on each get; no change notification is raised here when the setting
        /// changes.
        /// </summary>
        public bool VerStatus
        {
            get
            {
                return Settings.VerStatus;
            }
        }

        public SkillsSpecificationsViewModel()
        {
            SqlDB sqldb = new SqlDB();
            // The local user record is read once, at construction.
            Userinfodb = sqldb.GetUserInfo();
            DataStore = new UserService();
            allHobbys = new ObservableCollection<UserHobbyAllData>();
            GetUserVipCommand = new Command(async () => await GetUserVipOnlyCommand());
            GetUserHobbyCommand = new Command(async () => await GetUserHobbyAllCommand());
            GetHobbyCommentCommand = new Command(async () => await GetHobbyCommentAllCommand());
            SetFocusCommand = new Command(async () => await SetUserFocusCommand());
            IsFocusedCommand = new Command(async () => await IsUserFocusedCommand());
            GetUserDataCommand = new Command(async () => await GetUserDatasCommand());

        }
        /// <summary>
        /// 获取用户详细信息
        /// </summary>
        /// <returns></returns>
        private async Task GetUserDatasCommand()
        {
            // Unlike the VIP, focus-toggle and comment loads, this one does not check IsBusy
            // first. It runs even during another load, and its finally clears the flag for
            // everyone.
            IsBusy = true;
            try
            {
                // Assigns through UserData so bindings receive the change notification.
                UserData = await DataStore.GetUserSimpleDataAsync(user_id, true);
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// 检测是否已经关注当前访问用户
        /// </summary>
        /// <returns></returns>
        private async Task IsUserFocusedCommand()
        {
            IsBusy = true;
            try
            {
                // Uses a fresh UserService rather than DataStore. On failure isFocused keeps its
                // previous value and no "isFocused" message arrives.
                isFocused = await new UserService().IsFocusedAsync(user_id, true);
                MessagingCenter.Send(this, "isFocused", isFocused);
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// 添加还是取消关注
        /// </summary>
        /// <returns></returns>
        private async Task SetUserFocusCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var result = await DataStore.SaveCancelUserFocusAsync(user_id, true);
                // The service result is posted as-is; an exception posts nothing, so the page gets
                // no message for a failed toggle.
                MessagingCenter.Send(this, "setfocus", result);
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        ///视图模式 -- 性别颜色
        /// </summary>
        /// <returns></returns>
        public string ViewSexColor
        {
            get
            {
                // Reads the viewed player's sexuality; 0, unknown values and a profile not loaded
                // yet all give the pink colour.
                if (UserInfoHobby?.sexuality == 0)
                    return "#ff6fac";
                if (UserInfoHobby?.sexuality == 1)
                    return "#51b9ff";
                return "#ff6fac";
            }
        }

        public string ViewVip
        {
            get
            {
                if (UserInfoHobby!=null)
                {
                    // Example: vip_level 3 gives "V 3". Before the profile loads, "oo" is shown.
                    return "V " + UserInfoHobby.vip_level.ToString();
                }
                return "oo";
            }
        }

        /// <summary>
        /// 视图模式--性别年龄显示
        /// </summary>
        /// <returns></returns>
        public string ViewSexAge
        {
            get
            {
                // The viewed player's age comes from a Unix-time birthdate; values other than 0 or 1,
                // or a profile not loaded yet, show a placeholder instead.
                if (UserInfoHobby?.sexuality == 0)
                    return "♀ " + Helper.GetAgeByBirthdate(Helper.GetDateTimeFromUnixTime(UserInfoHobby.birthdate)).ToString();
                if (UserInfoHobby?.sexuality == 1)
                    return "♂ " + Helper.GetAgeByBirthdate(Helper.GetDateTimeFromUnixTime(UserInfoHobby.birthdate)).ToString();
                return "^-^";
            }
        }

        /// <summary>
        /// 获取用户VIP等级
        /// </summary>
        /// <returns></returns>
        async Task GetUserVipOnlyCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                // vip_level is a plain auto-property, so bindings are not told of the new value;
                // an exception keeps the old level.
                vip_level = await DataStore.GetUserVipAsync(user_id, true);
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// 加载接单玩家全部技能
        /// </summary>
        /// <returns></returns>
        async Task GetUserHobbyAllCommand()
        {
            // Runs without checking IsBusy.
            IsBusy = true;
            try
            {
                UserInfoHobby = await DataStore.GetUserInfoHobbyAllAsync(user_id, true);
                // A failed fetch keeps the old list, because Clear comes after the await. A null
                // profile clears the list, then throws on the voice_url check, and the catch ends
                // the load with no "gethobby" message.
                allHobbys.Clear();
                if (UserInfoHobby.voice_url!="")
                {
                    // wav_length changes only for a non-empty voice_url, so a profile without
                    // voice keeps the length from an earlier load.
                    wav_length = Helper.GetVoiceDuration(UserInfoHobby.voice_url);
                }
               
                // A null user_hobby returns with the list empty and posts no message, unlike the
                // empty-list case below.
                if (UserInfoHobby.user_hobby == null)
                    return;
                foreach (var x in UserInfoHobby.user_hobby)
                {
                    allHobbys.Add(x);
                }
                if (allHobbys.Count == 0)
                {
                    // The sender here is a newly built SkillsSpecificationsPage with a null string
                    // argument, so the message reaches subscribers registered for that sender and
                    // argument type, not those listening to this view model.
                    MessagingCenter.Send(new SkillsSpecificationsPage(), "gethobby", (string)null);
                    return;
                }
                // Picks the first skill, because allhoby is set only while iCount is 0. Example:
                // skills [A, B, C] give allhoby = A, with iCount ending at 3.
                int iCount = 0;
                UserHobbyAllData allhoby = null;
                foreach (var x in allHobbys)
                {
                    if (iCount == 0)
                    {
                        allhoby = x;
                    }
                    iCount += 1;
                }

                MessagingCenter.Send(this, "gethobby", allhoby);
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// 获取玩家技能评论
        /// </summary>
        /// <returns></returns>
        async Task GetHobbyCommentAllCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                // Uses user_id and hobby_id as the caller set them. The whole list is replaced,
                // and an exception keeps the previous one.
                hobbyComments = await DataStore.GetUserHobbyCommentAsync(user_id, hobby_id, true);
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
