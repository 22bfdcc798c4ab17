/*
 * Shows and edits the signed-in user's profile. OnAppearing reads the locally stored user record
 * to fill the age, nickname, signature and sex labels, and registers MessagingCenter handlers that
 * later update the avatar status and refresh the labels. Avatar and show-image changes follow one
 * path: a permission check, the picker service, then Common uploads the file and returns a URL,
 * and HeadImage or VisualizeImage saves that URL through UserService. The static Helper flags
 * IsHeadImage and IsEditSkillImageSize are shared state, set before each pick and read after it.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using Plugins.Toast;
using Voice.Models;
using System.IO;
using Voice.Services;
using Xamarin.Essentials;
using Device = Xamarin.Forms.Device;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Voice.ViewModels;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Voice.Controls;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditInfoPage : ContentPage
    {
        /// <summary>
        /// Used only by Button_Clicked for the avatar; _showimagePickerService below is resolved
        /// the same way and is used only by btnShow_Clicked.
        /// </summary>
        private IImagePickerService _imagePickerService;
        private IImagePickerService _showimagePickerService; 
        private EditInfoItemViewModel viewModel;
        public UserInfoDB udb;
        public string img_path;
        /// <summary>
        /// Handed to EditVoicePage on each visit and replaced through ActionChangeVoiceInfo when
        /// that page reports a change.
        /// </summary>
        public Tuple<string,int> VoiceInfo;
        public EditInfoPage()
        {
            _imagePickerService = DependencyService.Get<IImagePickerService>();
            _showimagePickerService = DependencyService.Get<IImagePickerService>();
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
            this.BindingContext = viewModel = new EditInfoItemViewModel();
        }

        protected override void OnAppearing()
        {
            MainTabbedPage.ShowFloatButton(true);
            base.OnAppearing();
            // The message handlers below capture this instance and use it to re-read the user
            // record whenever they run.
            SqlDB sqlDB = new SqlDB();

            udb = sqlDB.GetUserInfo();
            // The birthdate is parsed as a Unix time in an integer string. The label shows the
            // computed age, a "/", then the GetAtomFromBirthday result for the same date.
            lb_Atom.Text = Helpers.Helper.GetAgeByBirthdate(Helpers.Helper.GetDateTimeFromUnixTime(Convert.ToInt64(udb.birthdate))).ToString() + "/" + Helpers.Helper.GetAtomFromBirthday(Helpers.Helper.GetDateTimeFromUnixTime(Convert.ToInt64(udb.birthdate)));
            lb_NickName.Text = udb.nick_name;
            // The signature goes through SubStringByBytes with 14, UTF-8 and a "..." suffix, so
            // the label shows a shortened form.
            lb_Signature.Text = Helpers.Helper.SubStringByBytes(udb.autograph, 14, Encoding.UTF8, "...");
            // Only sexuality 1 shows 男 (male); any other value shows 女 (female).
            // SexPicker_SelectedIndexChanged writes back 1 or 0 to match.
            lb_Sex.Text = udb.sexuality == 1 ? "男" : "女";
            viewModel.GetShowImageCommand.Execute(null);
            // Removing before adding keeps exactly one handler attached across repeated
            // appearances. Removing a delegate that isn't attached does nothing, and the removal
            // matches because the delegates share a target and method.
            Voice.Helpers.Helper.CallBack -= new Action(ImagePickerCancel);
            Voice.Helpers.Helper.CallBack += new Action(ImagePickerCancel);



            viewModel.GetUserInfoCommand.Execute(null);

            // Unsubscribing first stops a second appearance from registering the handler twice.
            MessagingCenter.Unsubscribe<Voice.ViewModels.EditInfoItemViewModel, Voice.Models.UserInfoData>(this, "myuserinfo");
            MessagingCenter.Subscribe<Voice.ViewModels.EditInfoItemViewModel, Voice.Models.UserInfoData>
                (this, "myuserinfo", (sender, arg) =>
                {
                    // Avatar status selects the display. For 1 with a temporary URL, or for 3, the
                    // temporary avatar shows with 审核中 (under review). Values above 3, such as 5,
                    // show it with 审核不通过 (rejected). Anything else hides the label and uses the
                    // stored avatar.
                    if (arg.avatar_status == 1&&!(string.IsNullOrEmpty(arg.avatar_url_tmp)))
                    {
                        btnPhoto.Source = arg.avatar_url_tmp;
                        lbStatus.IsVisible = true;
                        lbStatus.Text = "审核中";
                    }
                    else if (arg.avatar_status > 3)
                    {
                        btnPhoto.Source = arg.avatar_url_tmp;
                        lbStatus.IsVisible = true;
                        lbStatus.Text = "审核不通过";
                    }
                    else if (arg.avatar_status == 3)
                    {
                        btnPhoto.Source = arg.avatar_url_tmp;
                        lbStatus.IsVisible = true;
                        lbStatus.Text = "审核中";
                    }
                    else
                    {
                        lbStatus.IsVisible = false;
                        // Re-read rather than reuse udb, since HeadImage may have written a new
                        // avatar_url since this page appeared.
                        udb = sqlDB.GetUserInfo();
                        btnPhoto.Source = udb.avatar_url;
                    }

                });

            MessagingCenter.Unsubscribe<Voice.Services.UserService, string>
                (this, "setresult_editinfopage");
            MessagingCenter.Subscribe<Voice.Services.UserService, string>
                (this, "setresult_editinfopage", (sender, arg) =>
                {
                    // Only the exact string "success" refreshes the labels, using the same
                    // formatting as at the top of OnAppearing. Any other value only logs.
                    if (arg == "success")
                    {
                        udb = sqlDB.GetUserInfo();
                        lb_Atom.Text = Helpers.Helper.GetAgeByBirthdate(Helpers.Helper.GetDateTimeFromUnixTime(Convert.ToInt64(udb.birthdate))).ToString() + "/" + Helpers.Helper.GetAtomFromBirthday(Helpers.Helper.GetDateTimeFromUnixTime(Convert.ToInt64(udb.birthdate)));
                        lb_NickName.Text = udb.nick_name;
                        lb_Signature.Text = Helpers.Helper.SubStringByBytes(udb.autograph, 14, Encoding.UTF8, "...");
                        lb_Sex.Text = udb.sexuality == 1 ? "男" : "女";
                        Console.WriteLine("=========>>>SaveBirthdate: success ============");
                    }
                    else
                    {
                        Console.WriteLine($"=========>>>SaveBirthdate: failed ===========");
                    }

                });

            // The handler sets the preview and keeps the path in img_path, which HeadImage checks
            // before it overwrites avatar_url.
            MessagingCenter.Unsubscribe<EditInfoPage, string>(this, "AddImage");
            MessagingCenter.Subscribe<EditInfoPage, string>(this, "AddImage", (sender, arg) =>
            {
                AddImageControlPath(arg);
                img_path = arg;
            });

            // Page-start call on ICommonTools keyed by the page's type name, paired with the
            // page-end call in OnDisappearing.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {

            base.OnDisappearing();
            // Only the callback and two of the three subscriptions are removed here. The
            // "AddImage" subscription stays until the next OnAppearing replaces it.
            Voice.Helpers.Helper.CallBack -= new Action(ImagePickerCancel);
            MessagingCenter.Unsubscribe<Voice.Services.UserService, string>
                (this, "setresult_editinfopage");

            MessagingCenter.Unsubscribe<Voice.ViewModels.EditInfoItemViewModel, Voice.Models.UserInfoData>(this, "myuserinfo");

            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        /// <summary>
        /// Runs through Helper.CallBack to show the float button again; the click handlers hide it
        /// before opening the picker.
        /// </summary>
        private void ImagePickerCancel()
        {
            MainTabbedPage.ShowFloatButton(true);
        }
        private void AddImageControlPath(string path)
        {
            // The Image exists only to build a source. Only its Source is copied to btnPhoto, so
            // the Aspect and Margin set here never apply.
            Image Img = new Image
            {
                Source = ImageSource.FromFile(path),
                Aspect = Aspect.AspectFill,
                Margin = new Thickness(1, 1, 1, 1)
            };
            btnPhoto.Source = Img.Source;
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        void NiceName_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new EditNickNamePage());
        }
        void Signature_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new EditSignaturePage());
        }
        void Sex_Tapped(object sender, EventArgs e)
        {
            // Focusing the picker opens it, and the choice is handled in
            // SexPicker_SelectedIndexChanged.
            sexPicker.Focus();
        }
        void Age_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new EditInfoItemPage());
        }
        private void SexPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewModel.sex = sexPicker.SelectedItem.ToString() == "男" ? 1 : 0;
            viewModel.EditSexCommand.Execute(null);
        }
        private async void OnLoadImagePicker(object sender, EventArgs e)
        {
            // The chosen button text comes back, so 取消 (cancel) or any other result falls to
            // default and does nothing.
            var source = await DisplayActionSheet("从哪里添加图片？", "取消", null, "照片库", "拍照");

            switch (source)
            {
                case "照片库":
                    viewModel.LoadImageCommand.Execute(null);
                    break;
                case "拍照":
                    viewModel.TaskPhotoCommand.Execute(null);
                    break;
                default:
                    break;
            }
        }

        void Voice_Tapped(object sender, EventArgs e)
        {
            EditVoicePage editVoicePage = new EditVoicePage();
            // The page gets the current value, and the callback stores whatever it sends back in
            // VoiceInfo.
            editVoicePage.VoiceInfo = VoiceInfo;
            editVoicePage.ActionChangeVoiceInfo = new Action<Tuple<string, int>>(ActionChangeVoiceInfo);
            Navigation.PushAsync(editVoicePage);
        }

        public void ActionChangeVoiceInfo(Tuple<string, int>  tuple)
        {
            VoiceInfo = tuple;
        }


        private async void Button_Clicked(object sender, EventArgs e)
        {
            // The flag is static and is read again after the picker returns, so the branch taken
            // depends on its value then, not on this assignment.
            Helpers.Helper.IsHeadImage = true;
            Helpers.Helper.IsEditSkillImageSize = false;
            MainTabbedPage.ShowFloatButton(false);
            // The single & means both permission checks run before the results are combined.
            // Either one failing ends the method before the picker opens.
            if (!(await HelperCheckPermission.CheckPermissionsAsync(Permission.Storage) & await HelperCheckPermission.CheckPermissionsAsync(Permission.Camera))) return;

            ImageSource first = await _imagePickerService.PickImageAsync();
            MainTabbedPage.ShowFloatButton(true);
            try
            {
                // Reached if the flag was cleared while the picker was open. In that case the
                // image is saved as a show image instead of the avatar.
                if (!Helpers.Helper.IsHeadImage && first != null)
                {
                    string url = await Common(first);
                    // An empty URL ends the method with nothing saved.
                    if (url.Equals(""))
                        return;
                    VisualizeImage(url);
                }
                else if (first != null)
                {
                    string url = await Common(first);
                    if (url.Equals(""))
                        return;
                        HeadImage(url);
                     // Sends the new avatar URL under "Head_url_ToChat" with this page as the
                     // sender.
                     MessagingCenter.Send(this, "Head_url_ToChat", url);

                }
            }
            catch (Exception ex)
            {
            }
        }

        private async void btnShow_Clicked(object sender, EventArgs e)
        {
            // Mirrors Button_Clicked with the flag starting false, so the branches are swapped.
            // The default path saves a show image.
            Helpers.Helper.IsHeadImage = false;
            Helpers.Helper.IsEditSkillImageSize = false;
            MainTabbedPage.ShowFloatButton(false);
            if (!(await HelperCheckPermission.CheckPermissionsAsync(Permission.Storage) & await HelperCheckPermission.CheckPermissionsAsync(Permission.Camera))) return;

            ImageSource first = await _showimagePickerService.PickImageAsync();
            MainTabbedPage.ShowFloatButton(true);
            try
            {
                 if (Helpers.Helper.IsHeadImage && first != null)
                {
                    string url = await Common(first);
                    if (url.Equals(""))
                        return;
                    HeadImage(url);
                }
                else if (first != null)
                {
                    string url = await Common(first);
                    if (url.Equals(""))
                        return;
                    VisualizeImage(url);
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void Button2_Clicked(object sender, EventArgs e)
        {

        }
        public async Task<string> Common(ImageSource imageSource1)
        {
            // A FileImageSource's text is "File: " followed by the path, so stripping the prefix
            // gives the path. For example, "File: /storage/a.jpg" becomes "/storage/a.jpg". This
            // string is used only on Android.
            string str = imageSource1.ToString().Replace("File: ", "");
            string file_url = string.Empty;
            if (Device.OS == TargetPlatform.Android)
            {
                file_url = await Voice.Controls.Upload.PutFile(str);
            }
            else
            {
                // On other platforms the picked source is expected to be a StreamImageSource, and
                // the cast throws otherwise. .Result blocks until the stream is open, and the
                // token is never cancelled.
                StreamImageSource stream = (StreamImageSource)imageSource1;
                CancellationTokenSource cts = new CancellationTokenSource();
                file_url = await Voice.Controls.Upload.PutFile(stream.Stream(cts.Token).Result);
            }
            // A null upload result shows the failure toast but is still returned to the caller.
            if (file_url == null)
            {
                CrossToastPopUp.Current.ShowToastMessage("上传失败");
            }
            return file_url;
        }
        public async void VisualizeImage(string file_url)
        {
            UserService userService = new UserService();
            // Success re-runs GetShowImageCommand so the view model reloads the show images.
            if (await userService.SaveShowImgPathAsync(file_url, true))
            {
                viewModel.GetShowImageCommand.Execute(null);
                CrossToastPopUp.Current.ShowToastMessage("上传成功");
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("上传失败");
            }
        }
        public async void HeadImage(string file_url)
        {
            UserService userService = new UserService();
            // On success the local record is updated so later reads by this page and the message
            // handlers see the new avatar.
            if (await userService.SaveAvatarPathIntAsync(file_url, true))
            {
                SqlDB sqlDB = new SqlDB();
                UserInfoDB udb = sqlDB.GetUserInfo();
                // Any value other than "" passes this check, null included, so avatar_url is
                // overwritten unless img_path was set to an empty string.
                if (img_path != "")
                {
                    udb.avatar_url = file_url;
                }
                btnPhoto.Source = file_url;
                sqlDB.SetUserInfoDB(udb);
                // Upserts the name and avatar entry keyed by user_id, keeping that table in step
                // with the record just saved.
                sqlDB.InsertOrUpdateUserNameAvatar(new UserNameAvatar() { avatar = udb.avatar_url,id=udb.user_id,name=udb.nick_name});
                viewModel.GetUserInfoCommand.Execute(null);
                CrossToastPopUp.Current.ShowToastMessage("上传头像成功");
            }
            else
            {
                // Shown whenever the save returns false; the message says no avatar was uploaded
                // or the image held sensitive content.
                CrossToastPopUp.Current.ShowToastMessage("您尚未上传头像或上传图片包含有敏感信息");
            }

        }
    }
}
