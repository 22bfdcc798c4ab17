/*
 * Lets the user edit one skill: it loads the skill's saved record and suggested price range, saves
 * the edited fields, toggles the skill on or off, and uploads a new picture taken with the camera
 * or picked from the gallery. The caller sets hobby_id and the other public fields, then runs the
 * commands. The load commands read hobby_id. The save and switch commands send the public fields
 * as they stand. IsBusy is shared by every command, so the commands that check it first do nothing
 * while another one is still running.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Voice.Controls;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;

namespace Voice.ViewModels
{
    public class EditSkillsViewModel : BaseViewModel
    {
        public UserService DataStore;
        public Command GetSkillCommand { get; set; }
        public Command SaveSkillCommand { get; set; }
        public Command ChangeSwitchCommand { get; set; }
        public Command LoadImageCommand { get; set; }
        public Command TaskPhotoCommand { get; set; }
        public Command GetHobbyCommand { get; set; }
        public int coderes;
        public string mobile;
        public string code;
        /// <summary>
        /// Identifies the skill being edited; the load commands filter by it, so the caller sets it
        /// before running them, as an unset value stays 0.
        /// </summary>
        public int hobby_id;
        /// <summary>
        /// These fields and hobby_id are sent unchanged by SaveSkillCommand; nothing in this class
        /// copies them from MyHobby, so the caller fills them before saving.
        /// </summary>
        public string hobby_desc;
        public int hobby_price;
        public string hobby_voice;
        public int hobby_voice_length;
        public string hobby_img;
        public string start_hour;
        public string stop_hour;
        /// <summary>
        /// Passed unchanged to ChangeSkillSwitchAsync together with hobby_id.
        /// </summary>
        public int switchon;
        private UserHobbyInfoData _MyHobby;
        /// <summary>
        /// Stays null until GetSkillCommand finds a matching record; an image upload replaces its
        /// hobby_img.
        /// </summary>
        public UserHobbyInfoData MyHobby
        {
            get { return _MyHobby; }
            set { SetProperty(ref _MyHobby, value); }
        }
        private ObservableCollection<int> _priceList;
        /// <summary>
        /// Created once in the constructor and then cleared and refilled in place, so bindings keep
        /// the same collection instance.
        /// </summary>
        public ObservableCollection<int> priceList
        {
            get { return _priceList; }
            set { SetProperty(ref _priceList, value); }
        }

        public EditSkillsViewModel()
        {
            DataStore = new UserService();
            GetSkillCommand = new Command(async () => await GetUserSkillCommand());
            SaveSkillCommand = new Command(async () => await SaveUserSkillCommand());
            ChangeSwitchCommand = new Command(async () => await ChangeSkillSwitchCommand());
            LoadImageCommand = new Command(async () => await SelectImageFromLibrary());
            TaskPhotoCommand = new Command(async () => await TakePhotoFromCamera());
            GetHobbyCommand = new Command(async () => await ExecuteGetHobbyDataCommand());
            priceList = new ObservableCollection<int>();
        }
        private async Task ExecuteGetHobbyDataCommand()
        {
            IsBusy = true;
            try
            {
                // Any failure from here on is caught and ignored, including a price range that is
                // not two numbers around '~', and priceList keeps whatever was added before the
                // failure.
                var mData = await new BaseService().GetHobbyAsync(200);
                priceList.Clear();
                foreach (var item in mData.ToList())
                {
                    // The catalogue id is a string, so hobby_id is turned into a string to
                    // compare.
                    if (hobby_id.ToString() == item.hb_id)
                    {
                        // A range written as "10~30" gives dt = {"10", "30"}, and the loop adds
                        // 10, 15, 20, 25 and 30.
                        string[] dt = item.hb_suggest_price.Split('~');
                        // Step i adds 5*i to the low end, so at most 100 prices are listed even
                        // when the range is wider.
                        for (int i = 0; i < 100; i++)
                        {
                            if (Convert.ToInt32(dt[0]) + 5 * i <= Convert.ToInt32(dt[1]))
                            {
                                priceList.Add(Convert.ToInt32(dt[0]) + 5 * i);
                            }
                        }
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
        /// Sends every edited field in one call. A request that fails (no answer, an error status)
        /// shows a toast.
        /// </summary>
        async Task SaveUserSkillCommand()
        {
            // A second tap while any command is running returns at once, so the fields are not
            // sent twice.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                await DataStore.SaveEditSkillsAsync(hobby_id, hobby_desc, hobby_price, hobby_voice, hobby_voice_length, hobby_img, start_hour, stop_hour, true);
            }
            catch (Exception ex)
            {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("设置技能提交失败", Plugins.Toast.Abstractions.ToastLength.Short);
            }
            finally
            {
                IsBusy = false;
            }
        }
        async Task GetUserSkillCommand()
        {
            // This command does not check IsBusy first, so it also runs while another command is
            // busy and clears IsBusy when it finishes.
            IsBusy = true;
            try
            {
                var mData = await DataStore.GetUserHobbysEditAsync(0, true);

                foreach (var item in mData)
                {
                    // Only the record for this skill whose hobby_detail_id is "0" is kept; if
                    // several match, the last one wins, and if none match, MyHobby keeps its old
                    // value.
                    if (item.hobby_id == hobby_id && item.hobby_detail_id == "0")
                    {
                        MyHobby = item;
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

        async Task ChangeSkillSwitchCommand()
        {
            // Exceptions from the switch call are caught and ignored, so the user gets no message
            // on failure.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                await DataStore.ChangeSkillSwitchAsync(switchon, hobby_id, true);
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
        /// Returns null when nothing is picked. Otherwise Item1 is a stream and Item2 a file path,
        /// and only one of them is set, depending on the platform.
        /// </summary>
        public async Task<Tuple<Stream, string>> ImagePickerService()
        {
            ImageSource fileImageSource = await DependencyService.Get<IImagePickerService>().PickImageAsync();
            Tuple<Stream, string> Result = null;

            if (Device.OS == TargetPlatform.Android)
            {
                if (fileImageSource != null)
                {
                    // On Android the picked source's text form is "File: " plus the path, so
                    // removing that prefix leaves the path.
                    Result = new Tuple<Stream, string>(null, fileImageSource.ToString().Replace("File: ", ""));
                }
            }
            else
            {
                if (fileImageSource != null)
                {
                    // On other platforms the picked source is read as a stream source.
                    var streamImagesource = (StreamImageSource)fileImageSource;

                    var cancellationToken = new CancellationTokenSource().Token;

                    var taskResult = streamImagesource.Stream(cancellationToken);

                    // Result waits for the stream synchronously, so the stream is already open
                    // when the method returns.
                    var mStream = taskResult.Result;

                    Result = new Tuple<Stream, string>(mStream, "");
                }
            }
            return Result;
        }

        async Task SelectImageFromLibrary()
        {
            // Checks support, then permission, then picks, uploads, and passes on the resulting
            // URL.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("无法打开照片库", "设备不支持", "OK");
                return;
            }

            // The status is checked first and requested only when it is not yet granted; the
            // requested result replaces it, so the next test sees the user's answer.
            var photoStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Photos);
            if (photoStatus != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Photos);
                photoStatus = results[Permission.Photos];
            }

            if (photoStatus == PermissionStatus.Granted)
            {
                var file_path_res = "";
                // On platforms other than Android and iOS the media plugin picker is used; on
                // those two the dependency service picker is used.
                if (Device.OS != TargetPlatform.Android && Device.OS != TargetPlatform.iOS)
                {
                    var mMediaFile = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                    {
                        PhotoSize = PhotoSize.Small,
                        CompressionQuality = 92
                    });

                    if (mMediaFile == null)
                    {
                        return;
                    }

                    var rd = new Random();
                    var extensionFile = Path.GetExtension(mMediaFile.Path) ?? String.Empty;

                    // The upload key has the form "yyyyMM/" plus the UTC file time plus a random
                    // integer plus the original extension, which keeps uploads from one month
                    // under one prefix.
                    file_path_res = await Upload.PutFile(DateTime.Now.ToString("yyyyMM") + "/" + DateTime.Now.ToFileTimeUtc().ToString() + rd.Next() + extensionFile, mMediaFile.Path);
                }
                else
                {
                    var markId = await ImagePickerService();
                    if (markId == null)
                    {
                        return;
                    }
                    // An empty path means the picker returned a stream, so the stream is uploaded
                    // instead.
                    if (!markId.Item2.Equals(""))
                    {
                        file_path_res = await Upload.PutFile(markId.Item2);
                    }
                    else
                    {
                        file_path_res = await Upload.PutFile(markId.Item1);
                    }
                }

                // Three places receive the new URL: listeners on this view model, MyHobby (so a
                // later save can read it), and listeners keyed on a fresh EditSkillsPage instance.
                // If MyHobby isn't loaded yet, it is skipped.
                MessagingCenter.Send(this, "AddImage", file_path_res);
                if (MyHobby != null)
                {
                    MyHobby.hobby_img = file_path_res;
                }

                MessagingCenter.Send(new EditSkillsPage(), "ImagePath", file_path_res);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("没有权限", "没有权限访问照片库", "OK");
                // Only on iOS is the user sent to the app settings to grant the permission there.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    CrossPermissions.Current.OpenAppSettings();
                }

            }
        }

        async Task SaveUserHobbyImgUploadCommand(string img_path)
        {
            // Exceptions from the save are caught and ignored.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                await DataStore.SaveUserEditHobbyImgAsync(img_path);
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task TakePhotoFromCamera()
        {
            await CrossMedia.Current.Initialize();

            // Both a camera and photo-taking support are required before permissions are checked.
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("无法访问摄像头", "设备不支持", "OK");
                return;
            }

            var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            // Camera and storage are asked for together when either is missing, and both must be
            // granted to go on.
            if (cameraStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage });
                cameraStatus = results[Permission.Camera];
                storageStatus = results[Permission.Storage];
            }

            if (cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
            {
                // SaveToAlbum also keeps the photo in the device album alongside the upload.
                var mMediaFile = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    SaveToAlbum = true
                });

                if (mMediaFile == null)
                {
                    return;
                }

                var rd = new Random();
                var extensionFile = Path.GetExtension(mMediaFile.Path) ?? String.Empty;

                // Same key scheme as the gallery upload, so files from both sources share one
                // monthly prefix.
                var file_path_res = await Upload.PutFile(DateTime.Now.ToString("yyyyMM") + "/" + DateTime.Now.ToFileTimeUtc().ToString() + rd.Next() + extensionFile, mMediaFile.Path);

                MessagingCenter.Send(this, "AddImage", file_path_res);
                MyHobby.hobby_img = file_path_res;

                MessagingCenter.Send(new EditSkillsPage(), "ImagePath", file_path_res);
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
    }
}
