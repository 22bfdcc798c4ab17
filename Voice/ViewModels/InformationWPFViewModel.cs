/*
 * Profile view model for the WPF side. Its save commands read the public fields, send them through
 * UserService and record the outcome in coderes as 1 or 0. GetUserInfoCommand fetches the profile
 * and broadcasts it as "myuserinfo". SaveUserInfoAvatarWPFCommand also sends autograph. On success
 * it refreshes the local user record and the cached name/avatar entry, then announces the new
 * nickname with "MyNicknameEdit_Refresh". The save commands share the IsBusy guard.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class InformationWPFViewModel : BaseViewModel
    {
        public UserService DataStore;

        UserInformation _plant = null;
        public UserInformation Plant
        {
            get { return _plant; }
            set { SetProperty(ref _plant, value); }
        }

        public Command LoadImageCommand { get; set; }
        public Command TaskPhotoCommand { get; set; }

        public Command SaveUserInfoCommand { get; set; } // 保存昵称，出生年月，性别

        public Command SaveUserInfoAvatarCommand { get; set; } // 保存昵称，出生年月，性别，头像

        public Command SaveUserInfoAvatarWPFCommand { get; set; } // 保存昵称，出生年月，性别，头像
        public Command GetUserInfoCommand { get; set; } //获得用户信息

        public bool IsNewPlant { get; } = true;

        public string img_path = "";
        public string birthdate = "";
        public string nickname = "";
        /// <summary>
        /// Signature text, sent only by the WPF save; the other two saves do not send it.
        /// </summary>
        public string autograph = "";
        public int sex = 0;
        /// <summary>
        /// Stays -1 until a save finishes. Exceptions are written to the console and leave it
        /// unchanged.
        /// </summary>
        public int coderes = -1;

        public InformationWPFViewModel(UserInformation plant = null)
        {
           
            DataStore = new UserService();
            LoadImageCommand = new Command(async () => await SelectImageFromLibrary());
            TaskPhotoCommand = new Command(async () => await TakePhotoFromCamera());

            SaveUserInfoCommand = new Command(async () => await SaveInfoCommand());
            SaveUserInfoAvatarCommand = new Command(async () => await SaveInfoAvatarCommand());

            SaveUserInfoAvatarWPFCommand = new Command(async () => await SaveInfoAvatarWPFCommand());
            GetUserInfoCommand = new Command(async () => await UserInfoCommand());
        }

        async Task UserInfoCommand()
        {
          

            IsBusy = true;

            try
            {
                var res = await DataStore.GetUserInfoAsync(true);
                // Subscribers must register with InformationWPFViewModel as sender and the result
                // type of GetUserInfoAsync as argument. When the call throws, no message is sent.
                MessagingCenter.Send(this, "myuserinfo", res);
            }
            catch (Exception)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task SaveInfoCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                // Updates nickname, birth date and sex only; the local database is not touched.
                if (await DataStore.SaveUserInfoAsync(nickname, birthdate, sex, true))
                {
                    coderes = 1;
                }
                else
                {
                    coderes = 0;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                IsBusy = false;
            }

        }

        async Task SaveInfoAvatarWPFCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                // All five field values go to the service in one call, and nothing local changes
                // unless it returns true.
                if (await DataStore.SaveUserInfoClientAvatarWPFAsync(img_path, nickname, birthdate, sex, autograph, true))
                {
                    SqlDB sqldb = new SqlDB();
                    var udb = sqldb.GetUserInfo();
                    udb.nick_name = nickname;
                    // An empty img_path keeps the stored avatar_url, so only the nickname changes
                    // locally.
                    if (img_path != "")
                    {
                        udb.avatar_url = img_path;
                        udb.nick_name = nickname;
                    }

                    sqldb.SetUserInfoDB(udb);

                    // Built from udb after the update, so the cache entry for this user_id carries
                    // the new nickname and either the new path or the old avatar.
                    var unick_name = new UserNameAvatar()
                    {   
                        avatar = udb.avatar_url,
                        id = udb.user_id,
                        name = udb.nick_name
                    };
                    sqldb.InsertOrUpdateUserNameAvatar(unick_name);

                    // Sent only after both local writes finish; the payload is the new nickname
                    // and the sender is this view model.
                    MessagingCenter.Send(this, "MyNicknameEdit_Refresh", nickname);                   

                    coderes = 1;
                }
                else
                {
                    coderes = 0;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                IsBusy = false;
            }

        }

        async Task SaveInfoAvatarCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                // Same flow as the WPF save but without autograph. No name/avatar cache update and
                // no refresh message follow.
                if (await DataStore.SaveUserInfoClientAvatarAsync(img_path, nickname, birthdate, sex, true))
                {
                    SqlDB sqldb = new SqlDB();
                    var udb = sqldb.GetUserInfo();
                    udb.nick_name = nickname;
                    if (img_path != "")
                    {
                        udb.avatar_url = img_path;
                        udb.nick_name = nickname;
                    }

                    sqldb.SetUserInfoDB(udb);

                    coderes = 1;
                }
                else
                {
                    coderes = 0;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                IsBusy = false;
            }

        }

        async Task SelectImageFromLibrary()
        {
        }

        public static async Task<string> UploadFileAsync(string url, string path)
        {
            return "aa";
        }

        async Task TakePhotoFromCamera()
        {
        }       
    }
}
