/*
 * Code-behind for a profile editing page. It fills its labels and avatar from the local SqlDB user
 * record each time it appears. Tapping a field opens a sub-page, the sex picker sends its choice
 * to the view model, and the two photo buttons upload a picked image and then save the returned
 * URL through UserService. MessagingCenter callbacks reload the labels after UserService reports a
 * save, and show an image path sent under "AddImage" on the avatar.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO.Compression;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Voice.ViewModels;
using Voice.ViewsWPF;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Newtonsoft.Json;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditInfoPage : ContentPage
    {
        /// <summary>
        /// Resolved from DependencyService before InitializeComponent; both photo handlers use it
        /// and expect a registered implementation.
        /// </summary>
        private IImagePickerService _imagePickerService;

        EditInfoItemViewModel viewModel;

        /// <summary>
        /// Filled on each OnAppearing and reloaded by the save-result callback; Button_Clicked
        /// declares its own local of the same name, so that handler leaves this field untouched.
        /// </summary>
        public UserInfoDB udb;
        public EditInfoPage()
        {
            _imagePickerService = DependencyService.Get<IImagePickerService>();
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            BindingContext = viewModel = new EditInfoItemViewModel();
        }

        /// <summary>
        /// Set only by the "AddImage" message; Button_Clicked checks it before copying the uploaded
        /// URL into the stored record.
        /// </summary>
        public string img_path;
        async void Button_Clicked(object sender, EventArgs e)
        {
            var imageSource = await _imagePickerService.PickImageAsync();
            if(imageSource != null)
            {
                btnPhoto.Source = imageSource;
                // The picker result is turned into a path by removing the "File: " text from its
                // string form; PutFile returns null when the upload fails.
                string file_url = await Voice.Controls.Upload.PutFile(imageSource.ToString().Replace("File: ", ""));
                if(file_url == null)
                {
                    // The popup is started without awaiting it, so the handler ends here with no
                    // further steps.
                    _ = Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "上传失败"));
                }
                else
                {
                    // The record in SqlDB is changed only after the server accepts the new avatar
                    // path, so the local copy does not get ahead of the server.
                    bool isSuccess = await new UserService().SaveAvatarPathAsync(file_url, true);
                    if (isSuccess)
                    {
                        SqlDB sdb = new SqlDB();
                        UserInfoDB udb = sdb.GetUserInfo();
                        // The URL goes into the record only when img_path is not the empty string.
                        // A null img_path also passes this test.
                        if (img_path != "")
                        {
                            udb.avatar_url = file_url;
                        }
                        btnPhoto.Source = file_url;
                        sdb.SetUserInfoDB(udb);
                    }
                }
            }
        }

        protected override void OnAppearing()
        {
            // Every time the page appears, the labels are rebuilt from SqlDB, so edits made on the
            // sub-pages show up when the user comes back.
            base.OnAppearing();
            SqlDB sdb = new SqlDB();
            udb = sdb.GetUserInfo();
            // The birthdate is stored as Unix time and converted with Convert.ToInt64. The label
            // shows the age and the sign worked out from it, joined by "/".
            lb_Atom.Text = Helper.GetAgeByBirthdate(Helper.GetDateTimeFromUnixTime(System.Convert.ToInt64(udb.birthdate))) + "/" + Helper.GetAtomFromBirthday(Helper.GetDateTimeFromUnixTime(System.Convert.ToInt64(udb.birthdate)));
            lb_NickName.Text = udb.nick_name;
            // The signature is passed to SubStringByBytes with a 14-byte UTF-8 limit and "..." as
            // the suffix.
            lb_Signature.Text = Helper.SubStringByBytes(udb.autograph, 14, Encoding.UTF8, "...");
            btnPhoto.Source = udb.avatar_url;
            viewModel.GetShowImageCommand.Execute(null);
            // Removing the handler before adding it keeps repeated appearances from stacking
            // duplicate handlers for the same message.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_editinfopage");
            MessagingCenter.Subscribe<UserService, string>(this, "setresult_editinfopage", (sender, arg) =>
            {
                if (arg == "success")
                {
                    udb = sdb.GetUserInfo();
                    lb_Atom.Text = Helper.GetAgeByBirthdate(Helper.GetDateTimeFromUnixTime(System.Convert.ToInt64(udb.birthdate))) + "/" + Helper.GetAtomFromBirthday(Helper.GetDateTimeFromUnixTime(System.Convert.ToInt64(udb.birthdate)));
                    lb_NickName.Text = udb.nick_name;
                    lb_Signature.Text = Helper.SubStringByBytes(udb.autograph, 14, Encoding.UTF8, "...");
                    System.Console.WriteLine("=========>>>SaveBirthdate: success ============");
                }
                else
                {
                    System.Console.WriteLine("=========>>>SaveBirthdate: failed ===========");
                }
            });

            // The same remove-then-add pattern applies to "AddImage", whose sender type is this
            // page.
            MessagingCenter.Unsubscribe<EditInfoPage, string>(this, "AddImage");
            MessagingCenter.Subscribe<EditInfoPage, string>(this, "AddImage", (sender, arg) =>
            {
                AddImageControlPath(arg);
                img_path = arg;
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Only the save-result subscription is removed here; the "AddImage" handler stays
            // registered until the next OnAppearing replaces it.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_editinfopage");
        }

        void AddImageControlPath(string path)
        {
            // The Image is never added to the layout; only its Source is copied onto btnPhoto.
            Image image = new Image
            {
                Source = ImageSource.FromFile(path),
                Aspect = Aspect.AspectFill,
                Margin = new Thickness(1)
            };



            btnPhoto.Source = image.Source;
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
            sexPicker.Focus();
        }
        void Age_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new EditInfoItemPage());
        }

        void SexPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A selected item that matches the fixed label gives 1; any other choice gives 0. The
            // command then sends the value.
            viewModel.sex = (sexPicker.SelectedItem.ToString() == "男" ? 1 : 0);
            viewModel.EditSexCommand.Execute(null);
        }

        async void OnLoadImagePicker(object sender, EventArgs e)
        {
            // Any other result, including cancel or dismissing the sheet, matches neither branch
            // and does nothing.
            string action = await DisplayActionSheet("从哪里添加图片？", "取消", null, new string[] { "照片库", "拍照" });
            if (action == "照片库")
            {
                viewModel.LoadImageCommand.Execute(null);
            }
            else if (action == "拍照")
            {
                viewModel.TaskPhotoCommand.Execute(null);
            }
        }

        void Voice_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new EditVoicePage());
        }

        async void btnShow_Clicked(object sender, EventArgs e)
        {
            var imageSource = await _imagePickerService.PickImageAsync();
            if (imageSource != null)
            {
                btnShowPhoto.Source = imageSource;
                // This follows the avatar flow, but SaveShowImgPathAsync stores the show image,
                // and on success the view model reloads the show images rather than touching
                // SqlDB.
                string file_url = await Voice.Controls.Upload.PutFile(imageSource.ToString().Replace("File: ", ""));
                if (file_url == null)
                {
                    _ = Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "上传失败"));
                }
                else
                {
                    bool isSuccess = await new UserService().SaveShowImgPathAsync(file_url, true);
                    if(isSuccess)
                    {
                        viewModel.GetShowImageCommand.Execute(null);
                    }
                }
            }
        }
    }
}
