/*
 * Drives the profile editing page. It picks or takes a photo and saves nickname, birth date and
 * sex through UserService, with or without an avatar; a successful avatar save is mirrored into
 * the local SqlDB user record. Photo results leave through MessagingCenter under "AddImage". The
 * save commands read only the public fields, so these must be set before a save runs. Save
 * outcomes are not messaged; they land in coderes, and both save commands share the IsBusy guard.
 */
using System;
using System.IO;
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
    public class InformationViewModel : BaseViewModel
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

        public bool IsNewPlant { get; } = true;

        public Stream img_avatar = null;
        /// <summary>
        /// Local path of the chosen avatar. An empty string means no new picture, and the avatar
        /// save then keeps the stored avatar_url.
        /// </summary>
        public string img_path = "";
        public string birthdate = "";
        public string nickname = "";
        public int sex = 0;
        /// <summary>
        /// Save result: -1 before any save completes, 1 when the service returns true and 0 when it
        /// returns false. A thrown exception is swallowed and leaves the previous value.
        /// </summary>
        public int coderes = -1;

        /// <summary>
        /// A null plant yields a new UserInformation and IsNewPlant stays true; passing one marks
        /// it as existing.
        /// </summary>
        public InformationViewModel(UserInformation plant = null)
        {
            if (plant == null)
            {
                Plant = new UserInformation();

            }
            else
            {
                Plant = plant;
                IsNewPlant = false;
            }
            DataStore = new UserService();
            LoadImageCommand = new Command(async () => await SelectImageFromLibrary());
            TaskPhotoCommand = new Command(async () => await TakePhotoFromCamera());

            SaveUserInfoCommand = new Command(async () => await SaveInfoCommand());
            SaveUserInfoAvatarCommand = new Command(async () => await SaveInfoAvatarCommand());
        }

        async Task SaveInfoCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                if (await DataStore.SaveUserInfoAsync(nickname, birthdate, sex, true))
                {                  
                    coderes = 1;
                }
                else
                {
                    coderes = 0;
                }
            }
            catch (Exception)
            {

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
                if (await DataStore.SaveUserInfoClientAvatarAsync(img_path, nickname, birthdate, sex, true))
                {
                    // The local user record is updated only after the server accepts the change,
                    // so the cached profile follows what was saved remotely.
                    SqlDB sqldb = new SqlDB();
                    var udb = sqldb.GetUserInfo();
                    udb.nick_name = nickname;
                    // With no new picture (img_path empty), only the nickname changes locally. For
                    // example, a rename alone keeps the old avatar_url.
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
            catch(Exception)
            {

            }
            finally
            {
                IsBusy = false;
            }

        }

        async Task SelectImageFromLibrary()
        {
            // Initialize must complete before the support flags below are read.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("无法打开照片库", "设备不支持", "OK");
                return;
            }

            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Photos);

            // The user is prompted only when access is not already granted. The request returns a
            // dictionary keyed by permission, so the Photos entry is read back from it.
            if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                status = (await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Photos))[Plugin.Permissions.Abstractions.Permission.Photos];
            }

            if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {

                var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                {
                    PhotoSize = PhotoSize.Small,
                    CompressionQuality = 92
                });

                if (file == null)
                    return;

                // The sender type is InformationPage and the argument is the file path string, so
                // a subscriber must register with exactly those types. The camera branch uses a
                // different sender and a Stream.
                MessagingCenter.Send(new InformationPage(), "AddImage", file.Path);

            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("没有权限", "没有权限访问照片库", "OK");
                // On iOS the app settings page is opened after the alert.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    CrossPermissions.Current.OpenAppSettings();
                }
            }
        }

        /// <summary>
        /// Posts the file at path as a multipart form field named "file" with file name
        /// "upload.jpg" and boundary "Upload----". The whole file is read into memory first, so a
        /// missing file throws before any request is made. The client and content are disposed once
        /// the post completes.
        /// </summary>
        public static async Task<string> UploadFileAsync(string url, string path)
        {
            using (var client = new HttpClient())
            using (var content = new MultipartFormDataContent("Upload----"))
            {
                var bytes = File.ReadAllBytes(path);
                var file = new MemoryStream(bytes);

                var stream = new StreamContent(file);

                content.Add(stream, "file", "upload.jpg");

                var result = await client.PostAsync(url, content);
            }
            return "aa";
        }

        async Task TakePhotoFromCamera()
        {
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("无法访问摄像头", "设备不支持", "OK");
                return;
            }

            // Camera and storage must both be granted. If either is missing, both are requested
            // together and both statuses are replaced by the answer.
            var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

            if ((cameraStatus != Plugin.Permissions.Abstractions.PermissionStatus.Granted) || (storageStatus != Plugin.Permissions.Abstractions.PermissionStatus.Granted))
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage });
                cameraStatus = results[Permission.Camera];
                storageStatus = results[Permission.Storage];
            }

            if (cameraStatus == Plugin.Permissions.Abstractions.PermissionStatus.Granted && storageStatus == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    SaveToAlbum = true
                });

                if (file == null)
                    return;

                // Unlike the library branch, this sends the opened image stream with this view
                // model as sender. It reaches only subscribers registered for InformationViewModel
                // and Stream.
                MessagingCenter.Send<InformationViewModel, Stream>(this, "AddImage", file.GetStream());            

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
        /// Attaches a photo to Plant, creating the list on first use. Only the file name is kept,
        /// so "/sdcard/DCIM/a.jpg" is stored as "a.jpg", with Plant.Id as its owner.
        /// </summary>
        void AddPlantPhotoObject(string path, Stream stream)
        {
            if (Plant.UserPhotos == null)
            {
                Plant.UserPhotos = new System.Collections.Generic.List<UserPhoto>();
            }          

            Plant.UserPhotos.Add(new UserPhoto
            {
                Path = System.IO.Path.GetFileName(path),
                PlantId = Plant.Id,
                FileStream = stream
            });
        }
    }
}
