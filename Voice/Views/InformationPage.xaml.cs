/*
 * Collects a user's profile (avatar, birth date, sex and nickname) and passes it to
 * InformationViewModel to save. The constructor seeds the date picker and nickname from the user
 * record in the local SqlDB and preselects male. OnAppearing subscribes to MessagingCenter topics;
 * a "success" save result replaces the app's main page with a NavigationPage hosting
 * MainTabbedPage. Tapping the avatar checks permissions, shows the picked image and uploads it,
 * keeping the returned path in img_path. EnterApp_Clicked copies img_path into the view model,
 * validates the form and then runs the save command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Plugin.Permissions.Abstractions;
using Plugins.Toast;
using Plugins.Toast.Abstractions;
using Voice.Helpers;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class InformationPage : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Resolved through DependencyService in the constructor and used by
        /// img_Avatar_Clicked_Async to pick the avatar.
        /// </summary>
        private IImagePickerService _imagePickerService;
        
        private global::Voice.ViewModels.InformationViewModel _viewModel;
        
        private global::System.IO.Stream curavatarstream;
        
        /// <summary>
        /// -1 means no choice yet, 0 is set by the woman button and 1 by the man button; the
        /// constructor leaves it at 1.
        /// </summary>
        public int sex;

        public global::Voice.Models.UserInfoDB udb;

        public int isfirst = 1;

        public global::Xamarin.Forms.Image img;

        /// <summary>
        /// Holds the uploaded avatar path or a path from the "AddImage" message; it stays empty
        /// until one arrives, and EnterApp_Clicked passes it on as is.
        /// </summary>
        public string img_path = "";

        public int user_id;

        private Voice.Models.SqlDB sqlDB;

        private bool isloginclick;

        public global::Voice.Models.WordsLibrary library;

        /// <summary>
        /// Built from the Settings.BlockWord word list and used to scan the nickname before saving.
        /// </summary>
        public global::Voice.Models.ContentCheck check;

        public InformationPage() {
            _imagePickerService = DependencyService.Get<IImagePickerService>();
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The page writes img_path, birthdate, sex and nickname into this view model before it
            // runs SaveUserInfoAvatarCommand.
            BindingContext = _viewModel = new InformationViewModel(null);
            // Capping the picker at today keeps the birth date from being set in the future.
            startDatePicker.MaximumDate = DateTime.Now.Date;
            sex = -1;
            sqlDB = new Voice.Models.SqlDB();
            udb = sqlDB.GetUserInfo();
            // The stored birthdate is read as Unix time, converted with Convert.ToInt64 and then
            // with Helper.GetDateTimeFromUnixTime.
            startDatePicker.Date = Helper.GetDateTimeFromUnixTime(Convert.ToInt64(udb.birthdate));
            WSexButton.Source = "SexWmanIcon.png";
            MSexButton.Source = "SexMmanIcon.png";
            library = new Voice.Models.WordsLibrary(Settings.BlockWord);
            check = new Voice.Models.ContentCheck(library);
            if (isfirst == 0) {
                img_Avatar.Source = udb.avatar_url;
            }
            user_id = udb.user_id;
            if (udb.nick_name != null && udb.nick_name.Length > 0) {
                lb_NickName.Text = udb.nick_name;
            } else {
                lb_NickName.Text = "用户" + udb.user_id.ToString();
            }
            // Preselects male, replacing the man icon set a few lines above.
            MSexButton.Source = "SexManIcon2.png";
            sex = 1;
        }

        protected override void OnDisappearing() {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        protected override void OnAppearing() {
            base.OnAppearing();
            // Unsubscribing first means repeated appearances don't stack duplicate handlers for
            // the same topic.
            MessagingCenter.Unsubscribe<InformationPage, string>(this, "AddImage");
            MessagingCenter.Subscribe<InformationPage, string>(this, "AddImage", (sender, arg) => {
                AddImageControlPath(arg);
                img_path = arg;
            });
            MessagingCenter.Unsubscribe<UserService, string>(this, "error_information");
            MessagingCenter.Subscribe<UserService, string>(this, "error_information", (sender, arg) => {
                CrossToastPopUp.Current.ShowToastMessage("昵称已经存在", ToastLength.Short);
            });
            MessagingCenter.Unsubscribe<UserService, string>(this, "setuserinfo_information");
            MessagingCenter.Subscribe<UserService, string>(this, "setuserinfo_information", (sender, arg) => {
                // Only the exact string "success" leaves the page; any other result shows a
                // failure toast.
                if (arg == "success") {
                    Application.Current.MainPage.Navigation.PopAsync();
                    Application.Current.MainPage = new NavigationPage(new MainTabbedPage());
                    return;
                }
                CrossToastPopUp.Current.ShowToastMessage("设置用户信息失败", ToastLength.Short);
            });
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        private void AddImageControlPath(string path) {
            Image image = new Image {
                Source = ImageSource.FromFile(path),
                WidthRequest = 70,
                HeightRequest = 70,
                Aspect = Aspect.AspectFill,
                Margin = new Thickness(1)
            };
            // Only the Source of the temporary Image is copied to img_Avatar, so its size, aspect
            // and margin settings have no effect.
            img_Avatar.Source = image.Source;
        }

        private void AddImageControlStream(Stream stream) {
            img = new Image {
                Source = ImageSource.FromStream(() => stream),
                WidthRequest = 70,
                HeightRequest = 70,
                Aspect = Aspect.AspectFill,
                Margin = new Thickness(1)
            };
            img_Avatar.Source = img.Source;
        }

        public void TopBarBack(object sender, EventArgs e) {
            // When Helper.IsFastClick reports a repeated tap, it is ignored.
            if (Helper.IsFastClick(800)) {
                return;
            }
            isloginclick = true;
            // Saves default values instead of the form's choices: a fixed avatar URL, sex 1 and
            // the generated nickname; only the birth date comes from the picker.
            _viewModel.img_path = "https://res.example/img/nullavatar.png";
            _viewModel.birthdate = startDatePicker.Date.ToString("yyyy-MM-dd");
            _viewModel.sex = 1;
            _viewModel.nickname = "用户" + user_id.ToString();
            _viewModel.SaveUserInfoAvatarCommand.Execute(null);
        }

        private void WSexButton_Clicked(object sender, EventArgs e) {
            WSexButton.Source = "SexWmanIcon2.png";
            MSexButton.Source = "SexManIcon.png";
            sex = 0;
        }

        private void MSexButton_Clicked(object sender, EventArgs e) {
            WSexButton.Source = "SexWmanIcon.png";
            MSexButton.Source = "SexManIcon2.png";
            sex = 1;
        }

        private async void OnLoadImagePicker(object sender, EventArgs e) {
            // DisplayActionSheet returns the cancel text or null on dismissal, and neither matches
            // a case, so nothing happens.
            string action = await DisplayActionSheet("从哪里添加图片？", "取消", null, "照片库", "拍照");
            switch (action) {
                case "照片库":
                    _viewModel.LoadImageCommand.Execute(null);
                    break;
                case "拍照":
                    _viewModel.TaskPhotoCommand.Execute(null);
                    break;
            }
        }

        private void EnterApp_Clicked(object sender, EventArgs e) {
            if (Helper.IsFastClick(400)) {
                return;
            }
            // The date and avatar path are copied before validation. The checks then run in order:
            // sex chosen, nickname present, spaces removed, length 1–10 after trimming, no
            // sensitive words.
            _viewModel.img_path = img_path;
            _viewModel.birthdate = startDatePicker.Date.ToString("yyyy-MM-dd");
            if (sex == -1) {
                CrossToastPopUp.Current.ShowToastMessage("请选择性别", ToastLength.Short);
                return;
            }
            _viewModel.sex = sex;
            if (string.IsNullOrEmpty(lb_NickName.Text)) {
                CrossToastPopUp.Current.ShowToastMessage("请填写昵称", ToastLength.Short);
                return;
            }
            // Removes only ASCII spaces and writes the result back into the entry, so "a b c"
            // becomes "abc" (length 3) before the length check.
            lb_NickName.Text = lb_NickName.Text.Replace(" ", "");
            if (lb_NickName.Text.Trim().Length > 10 || lb_NickName.Text.Trim().Length < 1) {
                CrossToastPopUp.Current.ShowToastMessage("昵称长度应为1~10位", ToastLength.Short);
                return;
            }
            List<string> sensitiveWords = check.FindSensitiveWords(lb_NickName.Text.Trim());
            if (sensitiveWords != null && sensitiveWords.Count > 0) {
                CrossToastPopUp.Current.ShowToastMessage("包含非法字符", ToastLength.Short);
                return;
            }
            isloginclick = true;
            _viewModel.nickname = lb_NickName.Text.Trim();
            _viewModel.SaveUserInfoAvatarCommand.Execute(null);
        }

        private void img_Avatar_Clicked(object sender, EventArgs e) {
            Helper.IsEditSkillImageSize = false;
            // Called without await (async void), so this handler returns before the permission
            // checks and upload finish.
            img_Avatar_Clicked_Async();
        }

        private async void img_Avatar_Clicked_Async() {
            PermissionStatus hasStoragePermission = await Helper.CheckPermissions(Permission.Storage);
            PermissionStatus hasCameraPermission = await Helper.CheckPermissions(Permission.Camera);
            // Both storage and camera permission must be granted, even though only the picker is
            // used here.
            if (hasStoragePermission != PermissionStatus.Granted || hasCameraPermission != PermissionStatus.Granted) {
                CrossToastPopUp.Current.ShowToastMessage("需要打开存储权限和相机权限", ToastLength.Short);
                return;
            }
            ImageSource source = await _imagePickerService.PickImageAsync();
            if (source == null) {
                return;
            }
            img_Avatar.Source = source;
            // The file path is taken from the source's ToString() text by stripping the "File: "
            // prefix; the Android branch uploads from this path.
            string filePath = source.ToString().Replace("File: ", "");
            string uploadedPath = string.Empty;
            if (Device.OS == TargetPlatform.Android) {
                uploadedPath = await Voice.Controls.Upload.PutFile(filePath);
            } else {
                // Other platforms expect the picker to return a StreamImageSource; any other type
                // makes this cast throw.
                StreamImageSource streamSource = (StreamImageSource)source;
                CancellationTokenSource cancellation = new CancellationTokenSource();
                uploadedPath = await Voice.Controls.Upload.PutFile(streamSource.Stream(cancellation.Token).Result);
            }
            // Only a non-empty upload result replaces img_path; otherwise the avatar shows the
            // picked image while img_path keeps its earlier value.
            if (uploadedPath != "") {
                img_path = uploadedPath;
                isloginclick = false;
            }
        }

        protected override bool OnBackButtonPressed() {
            // Returning true consumes the hardware back button, so the page can't be left this
            // way; it shows a toast instead.
            CrossToastPopUp.Current.ShowToastMessage("请提填写资料", ToastLength.Short);
            return true;
        }

        private void DateP_Tapped(object sender, EventArgs e) {
            // Tapping the date label focuses the picker, which opens it.
            startDatePicker.Focus();
        }

        private void startDatePicker_DateSelected(object sender, DateChangedEventArgs e) {
            // Mirrors the chosen date into the label in the current culture's short date format.
            datePicker.Text = startDatePicker.Date.ToShortDateString();
        }

        private void lb_NickName_Focused(object sender, FocusEventArgs e) {
            // Clears a nickname that starts with the generated prefix so the user types a fresh
            // one; a chosen name with the same prefix is cleared too.
            if (!string.IsNullOrEmpty(lb_NickName.Text) && lb_NickName.Text.StartsWith("用户")) {
                lb_NickName.Text = "";
            }
        }
    }
}
