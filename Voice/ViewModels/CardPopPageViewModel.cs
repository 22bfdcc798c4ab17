/*
 * Backs a user card popup. Its commands use UserService, keyed by User_ID, to fetch another user's
 * profile, one of that user's hobbies, and the follow state between the two users. User_ID and
 * HB_ID are plain fields that the page must set before running the commands, since each call reads
 * them at that moment. No busy gate is used, and every exception is swallowed, leaving the bound
 * properties as they were. The signed-in user's own record is loaded once from the local SqlDB at
 * construction.
 */
using System;

using Xamarin.Forms;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;

namespace Voice.ViewModels
{
    public class CardPopPageViewModel : BaseViewModel
    {
        public UserService DataStore;

        public Command getUserInfoCommand { get; set; }
        private UserInfoData userinfo;
        public UserInfoData UserInfo
        {
            get { return userinfo; }
            set
            {
                SetProperty(ref userinfo, value);
            }
        }

        private UserHobbyInfoData userHobby;
        public UserHobbyInfoData UserHobby
        {
            get { return userHobby; }
            set
            {
                SetProperty(ref userHobby, value);
            }
        }

        public Command getUserHobbyCommand { get; set; }


        public Command setUserFocusCommand { get; set; }
        public Command isUserFocusCommand { get; set; }
        public int Room_ID;
        public int User_ID;
        /// <summary>
        /// Hobby id that ExecuteGetUserHobbysCommand matches against each hobby's hobby_id.
        /// </summary>
        public int HB_ID;
     
        public CardPopPageViewModel()
        {
            DataStore = new UserService();
            getUserInfoCommand = new Command(async () => await ExecuteGetUserInfoCommand());
            getUserHobbyCommand = new Command(async () => await ExecuteGetUserHobbysCommand());
            setUserFocusCommand = new Command(async () => await ExecuteSetUserFocusCommand());
            isUserFocusCommand = new Command(async () => await ExecuteIsUserFocusCommand());

            MyUserInfo = new SqlDB().GetUserInfo();
        }
        public UserInfoDB MyUserInfo;
        async Task ExecuteGetUserInfoCommand()
        {
            try
            {
                var userinfo = await DataStore.GetUserInfoByUserIDAsync(User_ID, true);
                // A null reply keeps the previous UserInfo.
                if (userinfo != null)
                {
                    UserInfo = userinfo;
                }
            }
            catch (Exception)
            {
            }
        }
        async Task ExecuteGetUserHobbysCommand()
        {
            try
            {
                var userinfo = await DataStore.GetUserHobbysEditAsync(User_ID, true);
                if (userinfo != null)
                {
                    // Takes the first hobby whose hobby_id equals HB_ID; if none matches, or the
                    // list is empty, UserHobby keeps its earlier value.
                    foreach(var ui in userinfo)
                    {
                        if(ui.hobby_id == HB_ID)
                        {
                            UserHobby = ui;
                            break;
                        }
                    }
                    
                }
            }
            catch (Exception)
            {
            }
        }

        async Task ExecuteSetUserFocusCommand()
        {
            try
            {
                var focusid = await DataStore.SaveUserFocusAsync(User_ID, true);
                // The save reply maps straight onto IsFocus: a reply of 1 or 2 is copied over via
                // the main thread, and any other value changes nothing.
                if (focusid == 1)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsFocus = 1;
                    });

                }
                else if(focusid == 2)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsFocus = 2;
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stays 0 until a focus command answers. After that it is 1 when IsFocusedAsync reported
        /// true and 2 when it reported false.
        /// </summary>
        private int _isFocus;
        public int IsFocus
        {
            get { return _isFocus; }
            set { SetProperty(ref _isFocus, value); }
        }

        async Task ExecuteIsUserFocusCommand()
        {
            try
            {
                var isFocus = await DataStore.IsFocusedAsync(User_ID, true);
                // Unlike the save command, this sets IsFocus on whatever thread resumes after the
                // await rather than dispatching to the main thread.
                if (isFocus)
                {
                    IsFocus = 1;
                    return;
                }
                IsFocus = 2;
            }
            catch (Exception)
            {
            }
        }

       
    }
}
