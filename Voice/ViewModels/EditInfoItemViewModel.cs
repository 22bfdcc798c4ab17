/*
 * Backs the profile editing screens. Each public Command wraps a private async method that reads
 * the public input fields, calls the matching UserService method, and then either writes a success
 * flag into coderes or loads data into a bindable property. Callers set the input fields first,
 * run the command, and then read coderes or the updated property. Most commands use
 * BaseViewModel's IsBusy as a guard, so a command started while another is running returns at once
 * without doing anything. The image commands go through the Media and Permissions plugins and
 * report to pages through MessagingCenter.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.Threading.Tasks;
using Voice.Views;
using Voice.Models;
using Voice.Services;
using Voice.Controls;
using System.IO;

namespace Voice.ViewModels
{
    public class EditInfoItemViewModel : BaseViewModel, INotifyPropertyChanged
    {
        ImageSource _imageSource;
        /// <summary>
        /// Single UserService instance used by every command. Every call made to it in this class
        /// passes true as its last argument.
        /// </summary>
        public UserService DataStore = new UserService();
        /// <summary>
        /// Holds the outcome of whichever command finished last. All commands share it, so read it
        /// right after the command you ran completes. An exception leaves the previous value, except
        /// in the ID card save, where it gives false.
        /// </summary>
        public bool coderes = false;
        /// <summary>
        /// These inputs are plain public fields, not properties, so setting them raises no change
        /// notification. They are read only when the matching command runs.
        /// </summary>
        public DateTime birthdate;
        public string nickname;
        public string signature;
        public int sex;
        public int hobby_id;
        public string hobby_desc;
        public string idname;
        public string idcard;
        public string code;
        /// <summary>
        /// Shared by EditVoiceUserCommand, EditGodVoiceUserCommand and
        /// EditGodVoiceUserUploadCommand. Set it before running whichever of them you need.
        /// </summary>
        public string voicepath { get; set; }
        public int voicelength { get; set; }
        public string img_path { get; set; }
        public string godvoicepath { get; set; }
        public Command EditInfoCommand { get; set; }
        public Command EditNickNameCommand { get; set; }
        public Command EditSignatureCommand { get; set; }
        public Command EditSexCommand { get; set; }
        public Command EditVoiceCommand { get; set; }
        public Command EditGodVoiceCommand { get; set; }
        public Command EditGodVoiceUploadCommand { get; set; }
        public Command GetGodHobbyMainCommand { get; set; }
        public Command EditIdCardCommand { get; set; }
        public Command EditGetIdCardCommand { get; set; }
        public Command EditGetWxCommand { get; set; }
        public Command EditGetWxWPFCommand { get; set; }
        
        public Command LoadImageCommand { get; set; }
        public Command TaskPhotoCommand { get; set; }
        public Command GetShowImageCommand { get; set; }
        public Command GetUserIndexCommand { get; set; }
        public Command GetUserInfoCommand { get; set; }

        /// <summary>
        /// Raises this class's own PropertyChanged event, declared at the bottom, instead of going
        /// through SetProperty.
        /// </summary>
        public ImageSource ImageSource
        {
            get { return _imageSource; }
            set
            {
                _imageSource = value;
                PropertyChanged?.Invoke("ImageSource", new PropertyChangedEventArgs("ImageSource"));
            }
        }

        /// <summary>
        /// Asks the IImagePickerService registered with DependencyService for an image. It assigns
        /// the result through the ImageSource setter, so bindings are notified.
        /// </summary>
        private async void PickImage()
        {
            ImageSource = await DependencyService.Get<IImagePickerService>().PickImageAsync();
        }

        private UserInfoDB _UserInfo;
        public UserInfoDB UserInfo
        {
            get { return _UserInfo; }
            set { SetProperty(ref _UserInfo, value); }
        }

        private ObservableCollection < UserImageData > _userImage;

        public ObservableCollection<UserImageData> userImage
        {
            get { return _userImage; }
            set { SetProperty(ref _userImage, value); }
        }

        /// <summary>
        /// Wires each public Command to its private task. It then loads UserInfo synchronously from
        /// the local SqlDB store, so UserInfo is filled before any network call runs.
        /// </summary>
        public EditInfoItemViewModel()
        {
            EditInfoCommand = new Command(async () => await EditInfoItemCommand());
            EditNickNameCommand = new Command(async () => await EditNickCommand());
            EditSignatureCommand = new Command(async () => await EditSignCommand());
            EditSexCommand = new Command(async () => await EditSexualityCommand());
            EditVoiceCommand = new Command(async () => await EditVoiceUserCommand());
            EditGodVoiceCommand = new Command(async () => await EditGodVoiceUserCommand());
            EditGodVoiceUploadCommand = new Command(async () => await EditGodVoiceUserUploadCommand());
            GetGodHobbyMainCommand = new Command(async () => await GetGodHobbyMCommand());
            EditGetIdCardCommand = new Command(async () => await EditGetCardCommand());
            EditGetWxCommand = new Command(async () => await EditGetWeixinCommand());
            EditGetWxWPFCommand = new Command(async () => await EditGetWeixinWPFCommand());

            EditIdCardCommand = new Command(async () => await EditCardCommand());
            LoadImageCommand = new Command(async () => await SelectImageFromLibrary());
            TaskPhotoCommand = new Command(async () => await TakePhotoFromCamera());
            GetShowImageCommand = new Command(async () => await GetUserShowImageCommand());

            // Created once here and afterwards only cleared and refilled, so views bound to
            // userImage keep the same instance.
            userImage = new ObservableCollection<UserImageData>();
            GetUserIndexCommand = new Command(async () => await UserIndexCommand());
            GetUserInfoCommand = new Command(async () => await UserInfoCommand());
            var _SqlDB = new SqlDB();
            UserInfo = _SqlDB.GetUserInfo();
        }
        /// <summary>
        /// Fetches user info and publishes it as the "myuserinfo" message with this view model as
        /// sender; nothing is stored on the view model. It sets IsBusy without checking it first,
        /// so it runs even while another command is active. Its finally then clears the flag
        /// regardless.
        /// </summary>
        async Task UserInfoCommand()
        {
            IsBusy = true;
            try
            {
                var newItem = await DataStore.GetUserInfoAsync(true);
                MessagingCenter.Send(this, "myuserinfo", newItem);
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
        /// Replaces the contents of userImage with the images the service returns. Clear runs only
        /// after the fetch succeeds, so a failed request leaves the old list in place. IsBusy is
        /// handled the same way as in UserInfoCommand.
        /// </summary>
        async Task GetUserShowImageCommand()
        {
            IsBusy = true;
            try
            {
                var getimage = await DataStore.GetUserShowImageAsync(3, true);
                userImage.Clear();
                foreach (var user in getimage)
                {
                    userImage.Add(user);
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
        public UserHobbyData HobbyMainData { get; set; }
        /// <summary>
        /// Loads hobby data for the current hobby_id into HobbyMainData, so set hobby_id before
        /// running. HobbyMainData is an auto-property, so bound views are not notified of the new
        /// value.
        /// </summary>
        async Task GetGodHobbyMCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                HobbyMainData = await DataStore.GetUserHobbyMainAsync(hobby_id, true);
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
        /// Maps the integer result to coderes: 1 gives true, and any other value, such as 0 or 2,
        /// gives false.
        /// </summary>
        async Task EditGetWeixinCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
               var result = await DataStore.GetUserWeixinAsync(true);
                if (result == 1)
                {
                    coderes = true;
                }
                else
                    coderes = false;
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
        /// Calls the same service method as EditGetWeixinCommand and sets coderes by the same rule,
        /// so both commands leave the same result.
        /// </summary>
        async Task EditGetWeixinWPFCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var result = await DataStore.GetUserWeixinAsync(true);
                if (result == 1)
                {
                    coderes = true;
                }
                else
                    coderes = false;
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
        /// Uses the same 1-means-true mapping, with GetUserIdCardAsync as the source.
        /// </summary>
        async Task EditGetCardCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var result = await DataStore.GetUserIdCardAsync(true);
                if (result == 1)
                {
                    coderes = true;
                }
                else
                    coderes = false;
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
        /// Sends idname and idcard together, so set both fields before running.
        /// </summary>
        async Task EditCardCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                coderes = await DataStore.SaveIdCardAsync(idname,idcard, true);
            }
            catch (Exception ex)
            {
                coderes = false;
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task EditInfoItemCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // DateTime.ToString() formats with the device's current culture, so the string
                // sent for the same birthdate differs between locales.
                coderes = await DataStore.SaveBirthdateAsync(birthdate.ToString(), true);
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }
        async Task EditNickCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                coderes = await DataStore.SaveNicknameAsync(nickname, true);
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }
        async Task EditSignCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                coderes = await DataStore.SaveSignAsync(signature, true);
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }
        async Task EditSexualityCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                coderes = await DataStore.SaveSexAsync(sex, true);
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }
        async Task EditVoiceUserCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // voicelength is sent together with voicepath, so both should describe the same
                // recording.
                coderes = await DataStore.SaveVoiceAsync(voicepath,voicelength, true);
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }
        async Task EditGodVoiceUserCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Sends the shared voicepath together with hobby_id, so both must be set for this
                // save.
                coderes = await DataStore.SaveGodVoiceAsync(voicepath, hobby_id, true);
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }
        async Task EditGodVoiceUserUploadCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                coderes = await DataStore.SaveGodVoiceUploadAsync(voicepath, true);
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
        /// Checks device support, then the photo permission, requesting it if it is not granted. It
        /// then lets the user pick a photo, announces its path, uploads the file and finally saves
        /// the avatar through SaveUserAvatarImgUploadCommand. It does not set IsBusy itself.
        /// </summary>
        async Task SelectImageFromLibrary()
        {
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("无法打开照片库", "设备不支持", "OK");
                return;
            }
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Photos);

            if (status != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Photos);
                // RequestPermissionsAsync returns a dictionary keyed by permission, and only the
                // Photos entry is read back.
                status = results[Permission.Photos];
            }
            if (status == PermissionStatus.Granted)
            {
                var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                {
                    CompressionQuality = 92 //可选，压缩数据量
                });
                // A null file means the user cancelled the picker, so nothing is sent or uploaded.
                if (file == null)
                    return;
                // The sender is a fresh EditInfoPage and the payload is a string path.
                // MessagingCenter delivers only to subscribers registered for that sender type and
                // argument type.
                MessagingCenter.Send(new EditInfoPage(), "AddImage", file.Path);
                img_path = file.Path;
                Random rd = new Random();
                string extension = Path.GetExtension(file.Path) ?? string.Empty;
                // Builds the remote key as "<yyyyMM>/<UTC file time><random int><extension>". For
                // "IMG_1.jpg" the key ends in ".jpg", and Path.GetExtension gives an empty string
                // when the path has no extension. The month folder groups uploads, and the file
                // time plus Random.Next makes name collisions unlikely.
                await Upload.PutFile(DateTime.Now.ToString("yyyyMM") +"/"+ DateTime.Now.ToFileTimeUtc().ToString() + rd.Next().ToString() + extension, file.Path);

                // Runs only after the upload finishes. If another command holds IsBusy at that
                // moment, the save returns at once and the avatar is not stored. It sends
                // img_path, the local file path, not the uploaded key.
                await SaveUserAvatarImgUploadCommand();
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("没有权限", "没有权限访问照片库", "OK");
                // Only iOS opens the app settings page; on other platforms the alert is the whole
                // response.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    CrossPermissions.Current.OpenAppSettings(); //IOS平台可以跳转到权限设置界面
                }
            }
        }
        /// <summary>
        /// 拍照
        /// </summary>
        /// <returns></returns>
        async Task TakePhotoFromCamera()
        {
            // Needs both camera and storage permission. If either is missing, both are requested
            // together, and the photo is taken only when both come back granted.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("无法访问摄像头", "设备不支持", "OK");
                return;
            }

            var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            if ((cameraStatus != PermissionStatus.Granted) || (storageStatus != PermissionStatus.Granted))
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage });
                cameraStatus = results[Permission.Camera];
                storageStatus = results[Permission.Storage];
            }

            if (cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
            {
                // SaveToAlbum also keeps a copy of the photo in the device album.
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    SaveToAlbum = true
                });
                if (file == null)
                    return;
                // Unlike the library flow, this sends the view model as sender with the photo's
                // Stream as payload. Those types differ from the library message, so subscribers
                // to one do not receive the other. Nothing is uploaded or saved here.
                MessagingCenter.Send(this, "AddImage", file.GetStream());
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("没有权限", "没有权限访问摄像头或进行文件存储", "OK");

                if (Device.RuntimePlatform == Device.iOS)
                {
                    CrossPermissions.Current.OpenAppSettings();
                }
            }
        }

        /// <summary>
        /// Stores img_path as the user's avatar. The service result is discarded and coderes is
        /// left unchanged.
        /// </summary>
        private async Task SaveUserAvatarImgUploadCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                await DataStore.SaveUserAvatarImgAsync(img_path, true);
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
        /// Filled by UserIndexCommand and read there to derive Isset_Qq and Isset_Weixin.
        /// </summary>
        UserIndexData userdata;
        public UserIndexData UserData
        {
            get
            {
                return userdata;
            }
            set
            {
                SetProperty(ref userdata, value);
            }
        }
        /// <summary>
        /// Set by UserIndexCommand to 1 or 0 from the length of UserData.weixin.
        /// </summary>
        int isset_weixin;
        public int Isset_Weixin
        {
            get { return isset_weixin;}
            set
            {
                SetProperty(ref isset_weixin, value);
            }
        }
        /// <summary>
        /// Set by UserIndexCommand to 1 or 0 from the length of UserData.qq.
        /// </summary>
        int isset_qq;
        public int Isset_Qq
        {
            get { return isset_qq; }
            set
            {
                SetProperty(ref isset_qq, value);
            }
        }

        /// <summary>
        /// Loads UserData, derives the two flags from the lengths of its qq and weixin strings, and
        /// broadcasts them as "issetweixin" and "issetqq" with this view model as sender. IsBusy is
        /// handled the same way as in UserInfoCommand.
        /// </summary>
        async Task UserIndexCommand()
        {
            IsBusy = true;
            try
            {
                UserData = await DataStore.GetUserIndexAsync(true);
                // qq counts as set only when it is longer than 30 characters: 31 characters gives
                // 1, and exactly 30 gives 0. If the service returns null, reading UserData.qq
                // throws and the catch skips both messages.
                if (!string.IsNullOrEmpty(UserData.qq) && UserData.qq.Length > 30)
                {
                    Isset_Qq = 1;
                }
                else
                { Isset_Qq = 0; }
                // The weixin threshold is 20: a 21-character value gives 1, and 20 or fewer gives
                // 0.
                if (!string.IsNullOrEmpty(UserData.weixin) && UserData.weixin.Length > 20)
                {
                    Isset_Weixin = 1;
                }
                else
                { Isset_Weixin = 0; }
                // Both messages are sent only after both flags are set, so a subscriber to either
                // one can read the other from the sender.
                MessagingCenter.Send(this, "issetweixin", Isset_Weixin);
                MessagingCenter.Send(this, "issetqq", Isset_Qq);
            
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
        /// Event raised by the ImageSource setter with the new value's property name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

    }
}
