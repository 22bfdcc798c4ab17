/*
 * Backs a screen where a user picks a hobby and supplies a screenshot for it. Callers set the
 * public fields hobby_id, the property ids and img_path before running commands. GetHobbyCommand
 * loads that hobby's details grouped by hp_id into Games, GetCurrentHobbyCommand finds its example
 * image link, and the two save commands upload the image and write the outcome to coderes. Picking
 * from the library or camera does not store the image here; the path or ImageSource is announced
 * through MessagingCenter for the view to handle. Three commands return early while IsBusy is set.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// 大神截图视图模型
    /// </summary>
    public class BigGodScreenshotViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds a type label and the hobby details listed under it.
        /// </summary>
        public class HobbyGame
        {
            public string Type { get; set; }
            public List<HobbyDetailData> Games { get; set; }
        }
        private IGrouping<string, HobbyDetailData>[] games;
        private string egPicLink;
        private UserInformation _plant;
        public UserService DataStore;
        public BaseService BaseStore;
        public Stream img_avatar;
        public string img_path;
        public ImageSource Ios_ImageSource;
        public ObservableCollection<HobbyDetailData> Hobbys { get; set; } = new ObservableCollection<HobbyDetailData>();
        /// <summary>
        /// Each group collects the details sharing one hp_id, keyed by that hp_id, in the order the
        /// service returned them.
        /// </summary>
        public IGrouping<string, HobbyDetailData>[] Games
        {
            get => games;
            set => SetProperty(ref games, value);
        }

        public string EgPicLink
        {
            get => egPicLink;
            set => SetProperty(ref egPicLink, value);
        }

        /// <summary>
        /// Starts true and is cleared by the constructor only when an existing UserInformation is
        /// passed in.
        /// </summary>
        public bool IsNewPlant { get; } = true;

        public int hobby_id;
        public int hobby_property_id;
        public int hobby_property_detail_id;
        public string birthdate;
        public string nickname;
        public int sex;
        /// <summary>
        /// Set by the two save commands: 1 on success, 0 on a false result or an exception; left
        /// unchanged when the busy guard returns early.
        /// </summary>
        public int coderes;

        public UserInformation Plant
        {
            get => _plant;
            set => SetProperty(ref _plant, value);
        }
        /// <summary>
        /// With no argument a blank UserInformation is created, so Plant is not null after
        /// construction.
        /// </summary>
        public BigGodScreenshotViewModel(UserInformation plant = null)
        {
            if (plant == null)
                Plant = new UserInformation();
            else
            {
                Plant = plant;
                IsNewPlant = false;
            }

            DataStore = new UserService();
            BaseStore = new BaseService();
            LoadImageCommand = new Command(async () => await SelectImageFromLibrary());
            TaskPhotoCommand = new Command(async () => await TakePhotoFromCamera());
            GetHobbyCommand = new Command(async () => await GetHobbySettingCommand());
            SaveUserHobbyCommand = new Command(async () => await SaveUserHobbyImgCommand());
            SaveUserHobbyUploadCommand = new Command(async () => await SaveUserHobbyImgUploadCommand());
            GetCurrentHobbyCommand = new Command(async () => await GetCurHobbyCommand());
        }

        public Command LoadImageCommand { get; set; }
        public Command TaskPhotoCommand { get; set; }
        public Command GetHobbyCommand { get; set; }
        public Command GetCurrentHobbyCommand { get; set; }

        // 保存图片--批量上传接口
        public Command SaveUserHobbyCommand { get; set; }

        // 保存图片--立即上传-每个图片一个接口
        public Command SaveUserHobbyUploadCommand { get; set; }
        private async Task GetHobbySettingCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                var myHobbyData = await BaseStore.GetHobbyDetailAsyn(hobby_id, false);
                if (myHobbyData != null)
                {
                    // Groups details by hp_id; for hp_ids 5, 5, 7 this yields two groups, keyed 5
                    // with two items and 7 with one.
                    var sorted = from m in myHobbyData
                                 group m by m.hp_id into g
                                 select g;
                                 
                    // ToArray materialises the groups once, so the bound property holds a fixed
                    // array instead of a query that would be re-run.
                    Games = sorted.Select(g => g).ToArray();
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
        private async Task GetCurHobbyCommand()
        {
            // This method sets IsBusy without checking it first, so it runs even while another
            // command holds the flag.
            IsBusy = true;
            try
            {
                var mydata = await BaseStore.GetHobbyAsync(200, true);
                if(mydata != null)
                {
                    foreach(var item in mydata)
                    {
                        // hb_id is a string, so hobby_id is compared as text; when several items
                        // match, the last match's example image is kept.
                        if (hobby_id.ToString() == item.hb_id)
                            EgPicLink = item.hb_eg_image;
                    }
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
        /// Sets coderes to 1 on success, 0 on failure or a thrown error.
        /// </summary>
        private async Task SaveUserHobbyImgCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                if(await DataStore.SaveUserHobbyImgAsync(img_path, hobby_id, hobby_property_id, hobby_property_detail_id, true))
                    coderes = 1;
                else
                    coderes = 0;
            }
            catch (Exception ex)
            {
                coderes = 0;
            }
            finally
            {
                IsBusy = false;
            }
        }
        private async Task SaveUserHobbyImgUploadCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // This variant passes the path and Ios_ImageSource together in one tuple.
                if (await DataStore.SaveUserAuditHobbyImgAsync(new Tuple<string,ImageSource>(img_path, Ios_ImageSource), true))
                    coderes = 1;
                else
                    coderes = 0;
            }
            catch (Exception ex)
            {
                coderes = 0;
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Resolves the platform implementation registered with DependencyService and returns the
        /// ImageSource it picks.
        /// </summary>
        public async Task<ImageSource> ImagePickerService()
        {
            return await DependencyService.Get<IImagePickerService>().PickImageAsync();
        }
        private async Task SelectImageFromLibrary()
        {           
            // Initialize must complete before the capability flags below are read.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("无法打开照片库", "设备不支持", "OK");
                return;
            }

            // Permission is requested only when not already granted, and the request's answer
            // replaces the checked status.
            var photoStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Photos);
            if (photoStatus != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Photos);
                photoStatus = results[Permission.Photos];
            }

            if (photoStatus == PermissionStatus.Granted)
            {
                // Outside iOS and Android the media plugin picks a small photo at compression
                // quality 92 and only its path is sent as "AddImage"; on iOS and Android the
                // platform picker's ImageSource is sent as "AddImageF" instead.
                if (Device.OS != TargetPlatform.iOS && Device.OS != TargetPlatform.Android)
                {
                    var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                    {
                        PhotoSize = PhotoSize.Small,
                        CompressionQuality = 92,
                    });

                    // A null file means no photo was chosen, and nothing is sent.
                    if (file == null)
                        return;

                    MessagingCenter.Send(new BigGodScreenshotViewModel(), "AddImage", file.Path);
                }
                else
                {
                    MessagingCenter.Send(this, "AddImageF", await ImagePickerService());
                }

            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("没有权限", "没有权限访问照片库", "OK");

                // Only iOS is taken to the app settings page after a denial; other platforms see
                // just the alert.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    CrossPermissions.Current.OpenAppSettings();
                }
            }
        }
        /// <summary>
        /// Reads the whole file into memory and posts it as the multipart field "file" with file
        /// name upload.jpg and "Upload----" as the boundary.
        /// </summary>
        public static async Task<string> UploadFileAsync(string url, string path)
        {
            using (HttpClient client = new HttpClient())
            {
                using (var content = new MultipartFormDataContent("Upload----"))
                {
                    var ms = new MemoryStream(System.IO.File.ReadAllBytes(path)); // 传入MemoryStream
                    content.Add(new StreamContent(ms), "file", "upload.jpg");
                    var message = await client.PostAsync(url, content);

                    return "aa";
                }
            }
        }
        private async Task TakePhotoFromCamera()
        {
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("无法访问摄像头", "设备不支持", "OK");
                return;
            }

            var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

            // Camera and storage are requested together when either is missing, and both must be
            // granted before a photo is taken.
            if (cameraStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage });
                cameraStatus = results[Permission.Camera];
                storageStatus = results[Permission.Storage];
            }

            if (cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
            {
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    SaveToAlbum = true
                });

                if (file == null)
                    return;

                // Camera shots are announced as an "AddImage" path on every platform.
                MessagingCenter.Send(new BigGodScreenshotViewModel(), "AddImage", file.Path);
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
        /// Creates the photo list on first use, then appends an entry keeping only the file name
        /// from path, tagged with Plant.Id and carrying the given stream.
        /// </summary>
        private void AddPlantPhotoObject(string path, Stream stream)
        {
            if (Plant.UserPhotos == null)
                Plant.UserPhotos = new List<UserPhoto>();

            Plant.UserPhotos.Add(new UserPhoto
            {
                Path = Path.GetFileName(path),
                PlantId = Plant.Id,
                FileStream = stream
            });
        }
    }
}
