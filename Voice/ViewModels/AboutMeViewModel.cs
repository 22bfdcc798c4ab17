/*
 * Backs a user profile screen: it loads one user's profile, hobbies, images and follow state
 * through the user service, and pages through that user's posts through the found service. Callers
 * set user_id, and IsFirst where needed, before running the commands, because every request reads
 * these fields at run time. Results reach the view in two ways: through bindable properties that
 * raise change notifications, and through MessagingCenter messages for the follow state, the
 * follow result and a missing user. Each command sets IsBusy while it runs. The paging and follow
 * commands return at once if IsBusy is already set, while the image, follow-state and profile
 * commands run anyway.
 */
using Voice.Models;
using Voice.Services;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Voice.Helpers;
using System.Collections;
using Xamarin.Forms;
using System.Threading.Tasks;
using Voice.CustomCells;

namespace Voice.ViewModels
{
    public class AboutMeViewModel : BaseViewModel
    {
        /// <summary>
        /// Created in the constructor and used by the profile and follow requests; the image and
        /// follow-state commands create their own UserService instances.
        /// </summary>
        public UserService DataStore;
        /// <summary>
        /// When true, a successful profile load also sends the send_successs message.
        /// </summary>
        public bool IsFirst = false;
        private UserInfoData _userInfo;
        private UserInfoData _userData;
        private UserDataData _userDatas;
        private ObservableCollection<UserHobbyInfoMeData> _userHobby;
        private ObservableCollection<UserImageData> _userImage;
        /// <summary>
        /// The profile that every command asks for; it stays 0 until a caller sets it.
        /// </summary>
        public int user_id = 0;
        /// <summary>
        /// Only GetUserInfoCommand writes this field, and only with 1, when the stored login
        /// matches user_id. The value is copied into each hobby row's isme.
        /// </summary>
        public int isMe = 0;
        public ObservableCollection<UserDynamicData> _SubFounds;
        /// <summary>
        /// Zero-based index of the next page of posts; the paging commands add one after each fetch
        /// that does not throw.
        /// </summary>
        public int PageIndex_Sub = 0;
        public UserInfoData userInfo
        {
            get => _userInfo;
            set => SetProperty(ref _userInfo, value);
        }

        public UserInfoData userData
        {
            get => _userData;
            set => SetProperty(ref _userData, value);
        }

        public UserDataData userDatas
        {
            get => _userDatas;
            set => SetProperty(ref _userDatas, value);
        }
        public ObservableCollection<UserHobbyInfoMeData> userHobby
        {
            get => _userHobby;
            set => SetProperty(ref (_userHobby), value);

        }
        public ObservableCollection<UserImageData> userImage
        {
            get => _userImage;
            set => SetProperty(ref _userImage, value);

        }
        public Command GetUserCommand { get; set; }
        public Command SetFocusCommand { get; set; }
        public Command SubFoundCommand { get; set; }

        public ObservableCollection<UserDynamicData> SubFounds
        {
            get => _SubFounds;
            set => SetProperty(ref _SubFounds, value);
        }

        /// <summary>
        /// Plain auto-property with no change notification, so the view learns the value from the
        /// isFocused message instead.
        /// </summary>
        public bool isFocused { get; set; }

        public Command IsFocusedCommand { get; set; }
        public Command GetImageCommand { get; set; }

        /// <summary>
        /// Read from Settings on every get, with no change notification of its own.
        /// </summary>
        public bool VerStatus
        {
            get => Settings.VerStatus;
        }

        public AboutMeViewModel()
        {
            SubFounds = new ObservableCollection<UserDynamicData>();
            DataStore = new Services.UserService();
            // Any failure of the profile load is caught and dropped here, so the view gets no
            // message when the request throws.
            GetUserCommand = new Command(async () =>
            {
                try
                {
                    await GetUserInfoCommand();
                }
                catch (Exception)
                {
                }
            });
            SetFocusCommand = new Command(async () => await SetUserFocusCommand());
            SubFoundCommand = new Command(async () => await SubRecommendCommand());
            IsFocusedCommand = new Command(async () => await IsUserFocusedCommand());
            GetImageCommand = new Command(async () => await GetUserImageCommand());
            userHobby = new ObservableCollection<UserHobbyInfoMeData>();
            userImage = new ObservableCollection<UserImageData>();
        }
        /// <summary>
        /// Replaces the image list with the user's images. The list is cleared only after the
        /// request returns, so a request that throws leaves the old images in place.
        /// </summary>
        private async Task GetUserImageCommand()
        {
            IsBusy = true;
            try
            {
                UserService us = new UserService();
                IEnumerable<UserImageData> images = await us.GetUserImageAsync(user_id, 3, true);
                userImage.Clear();
                foreach (UserImageData dd in images)
                {
                    userImage.Add(dd);
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Stores the follow state for user_id, then sends it as the isFocused message with this
        /// instance as sender. Nothing is sent if the request throws.
        /// </summary>
        private async Task IsUserFocusedCommand()
        {
            IsBusy = true;
            try
            {
                UserService us = new UserService();
                isFocused = await us.IsFocusedAsync(user_id, true);
                MessagingCenter.Send<AboutMeViewModel, bool>(this, "isFocused", isFocused);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Appends the page at PageIndex_Sub to SubFounds without clearing it. An empty page still
        /// moves the index on. A thrown request leaves the index alone, so the next call asks for
        /// the same page again.
        /// </summary>
        private async Task SubRecommendCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                FoundService foundService = new FoundService();
                var items = await foundService.GetUserSubDynamicByUseridAsync(user_id, PageIndex_Sub, true);
                foreach (UserDynamicData ud in items)
                {
                    SubFounds.Add(ud);
                }
                PageIndex_Sub++;
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Follows the same steps as SubRecommendCommand: it appends the page at PageIndex_Sub and
        /// then moves the index on.
        /// </summary>
        private async Task SubRefreshRecommendCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                FoundService foundService = new FoundService();
                var items = await foundService.GetUserSubDynamicByUseridAsync(user_id, PageIndex_Sub, true);
                foreach (UserDynamicData ud in items)
                {
                    SubFounds.Add(ud);
                }
                PageIndex_Sub++;

            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Unlike the other commands, this one rethrows its failures to the caller;
        /// GetUserCommand catches them.
        /// </summary>
        private async Task GetUserInfoCommand()
        {
            IsBusy = true;
            try
            {
                UserAboutData tmpuserInfo = await DataStore.GetUserAboutAsync(user_id, true);
                // A null userinfo ends the load with an error_info message carrying nulluser. The
                // hobby list and the bound properties keep their earlier values.
                if (tmpuserInfo.userinfo == null)
                {
                    MessagingCenter.Send<AboutMeViewModel, string>(this, "error_info", "nulluser");
                    return;
                }
                SqlDB sqldb = new SqlDB();
                // With no stored login, the null-conditional yields a null int?, which never
                // equals user_id, so isMe is left as it was.
                if (sqldb.GetUserLogin()?.user_id == user_id)
                {
                    isMe = 1;
                }


                // The hobby list is rebuilt only when the response includes one; a null list keeps
                // the earlier rows.
                if (tmpuserInfo.userhobby != null)
                {
                    userHobby.Clear();

                    // Each service row is copied field by field into the view row type, which also
                    // takes isme from isMe; isavailable goes into the field spelled isavalilable.
                    foreach (UserHobbyInfoData i in tmpuserInfo.userhobby)
                    {
                        UserHobbyInfoMeData user = new UserHobbyInfoMeData();
                        user.rownum = i.rownum;
                        user.user_id = i.user_id;
                        user.hobby_id = i.hobby_id;
                        user.hobby_icon = i.hobby_icon;
                        user.hobby_name = i.hobby_name;
                        user.hobby_detail_id = i.hobby_detail_id;
                        user.hobby_desc = i.hobby_desc;
                        user.hobby_price = i.hobby_price;
                        user.hobby_unit = i.hobby_unit;
                        user.hobby_voice = i.hobby_voice;
                        user.hobby_img = i.hobby_img;
                        user.start_hour = i.start_hour;
                        user.stop_hour = i.stop_hour;
                        user.isavalilable = i.isavailable;
                        user.rate = i.rate;
                        user.bill_count = i.bill_count;
                        user.isaudit = i.isaudit;
                        user.isme = isMe;
                        userHobby.Add(user);
                    }
                }

                // These are set after the hobby list is filled, so any handler reacting to
                // userInfo already sees the new hobbies.
                userInfo = tmpuserInfo.userinfo;
                userDatas = tmpuserInfo.userdata;
                if (IsFirst)
                {
                    // The sender is a new UserInfoViewCell, not this view model, so subscribers
                    // must register for that sender type.
                    MessagingCenter.Send(new UserInfoViewCell(), "send_successs");
                }

            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task SetUserFocusCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                // Sends the follow request for user_id and passes the returned int to the view as
                // setfocus_aboutme. Nothing is sent on failure.
                int focus_stat = await DataStore.SaveCancelUserFocusAsync(user_id, true);
                MessagingCenter.Send<AboutMeViewModel, int>(this, "setfocus_aboutme", focus_stat);
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }

    }
}
