/*
 * Collects a nickname, a choice from two buttons, a birth date and an avatar image, and passes
 * them to InformationViewModel to save. OnAppearing reloads stored user info from SqlDB and
 * registers MessagingCenter handlers, and OnDisappearing removes them. The avatar picker uploads
 * the chosen file and keeps the returned address in img_path. EnterApp_Clicked copies img_path,
 * the date and the sex value into the view model and runs its save command only if every check
 * passes. Replies sent by UserService then open HobbyPopPage or show an alert.
 */
using System;
using System.Collections.Generic;
using Voice.Models;
using Voice.Helpers;
using Voice.ViewsWPF;
using Voice.ViewModels;
using Voice.Services;
using Xamarin.Forms;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Voice.Controls;

namespace Voice.ViewsWPF
{
    public partial class InformationPage : ContentPage
    {
        InformationViewModel _viewModel;
        /// <summary>
        /// Holds -1 until one of the two buttons is tapped; WSexButton sets it to 0 and MSexButton
        /// sets it to 1.
        /// </summary>
        public int sex = -1;
        public UserInfoDB udb;
        /// <summary>
        /// The constructor sets this to 1, and OnAppearing only loads the stored avatar when it is
        /// 0.
        /// </summary>
        public int isfirst;
        public Image img;
        public string img_path;
        private SqlDB sqlDB;
        public WordsLibrary library;
        public ContentCheck check;

        public InformationPage()
        {
            isfirst = 1;
            img_path = "";
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = _viewModel = new InformationViewModel(null);
            sex = -1;

            // Builds the sensitive-word checker from Settings.BlockWord once per page, and
            // EnterApp_Clicked reuses it for every nickname check.
            library = new WordsLibrary(Settings.BlockWord);
            check = new ContentCheck(library);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A new SqlDB is opened on every appearance, so udb always reflects the latest stored
            // user info.
            sqlDB = new SqlDB();
            udb = sqlDB.GetUserInfo();

            if(isfirst == 0)
                img_Avatar.Source = udb.avatar_url;
            if (udb.nick_name != null && udb.nick_name.Length > 0)
            {
                this.lb_NickName.Text = udb.nick_name;
            }
            // Resets both buttons to the unselected grey, but sex keeps its old value, so a choice
            // made earlier still counts even though neither button looks selected.
            this.WSexButton.BackgroundColor = Color.FromRgb((201), (201), (206));
            this.MSexButton.BackgroundColor = Color.FromRgb((201), (201), (206));

            // Each handler is removed before it is added, because OnAppearing can run many times
            // and a second subscription would fire the handler twice.
            MessagingCenter.Unsubscribe<InformationPage, string>(this, "AddImage");
            MessagingCenter.Subscribe<InformationPage, string>(this, "AddImage", (sender, arg) => {
                AddImageControlPath(arg);
                img_path = arg;
            });

            MessagingCenter.Unsubscribe<UserService, string>(this, "error_information");
            MessagingCenter.Subscribe<UserService, string>(this, "error_information", (sender, arg) =>
            {
                this.Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "昵称已存在"));
            });

            MessagingCenter.Unsubscribe<UserService, string>(this, "setuserinfo_information");
            MessagingCenter.Subscribe<UserService, string>(this, "setuserinfo_information", (sender, arg) =>
            {
                if (arg == "success")
                {
                    this.Navigation.PushAsync(new Views.HobbyPopPage());
                }
                else
                {
                    this.Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "设置用户信息失败"));
                }
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<UserService, string>(this, "setuserinfo_information");
            MessagingCenter.Unsubscribe<UserService, string>(this, "error_information");
            MessagingCenter.Unsubscribe<InformationPage, string>(this, "AddImage");
        }

        private void AddImageControlPath(string path)
        {
            Image image = new Image
            {
                Source = ImageSource.FromFile(path),
                WidthRequest = 70.0,
                HeightRequest = 70.0,
                Aspect = Aspect.AspectFill,
                Margin = new Thickness(1)
            };

            // Only the Source of the temporary Image is used; its size, aspect and margin settings
            // never reach img_Avatar.
            img_Avatar.Source = image.Source;
        }

        public void TopBarBack(object sender, System.EventArgs e)
        {
            this.Navigation.PopAsync();
        }

        private void WSexButton_Clicked(System.Object sender, System.EventArgs e)
        {
            this.WSexButton.BackgroundColor = Color.FromRgb((255), (115), (186));
            this.MSexButton.BackgroundColor = Color.FromRgb((201), (201), (206));
            sex = 0;
        }

        private void MSexButton_Clicked(System.Object sender, System.EventArgs e)
        {
            this.WSexButton.BackgroundColor = Color.FromRgb((201), (201), (206));
            this.MSexButton.BackgroundColor = Color.FromRgb((86), (189), (255));
            sex = 1;
        }

        private void EnterApp_Clicked(System.Object sender, System.EventArgs e)
        {
            _viewModel.img_path = img_path;
            _viewModel.birthdate = birthPicker.Date.ToString("yyyy-MM-dd");

            // The checks return on the first failure and show one alert, so the save command never
            // runs with sex still at -1.
            if (sex == -1)
            {
                this.Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请选择性别"));
                return;
            }
            _viewModel.sex = sex;
            
            if (!string.IsNullOrEmpty(lb_NickName.Text))
            {
                // All spaces are removed before the length check, so " a b " becomes "ab" with
                // length 2. A name made only of spaces becomes empty and is rejected with the same
                // length alert.
                lb_NickName.Text = lb_NickName.Text.Replace(" ", "");
                if (lb_NickName.Text.Length > 8 || lb_NickName.Text.Length < 1)
                {
                    this.Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "昵称长度应小于等于8位"));
                    return;
                }

                // The extra Trim can only remove whitespace other than plain spaces, such as tabs,
                // because plain spaces were removed above.
                List<string> i = check.FindSensitiveWords(lb_NickName.Text.Trim());
                if (i != null && i.Count > 0)
                {
                    this.Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "包含非法字符"));
                    return;
                }

                _viewModel.nickname = lb_NickName.Text.Trim();
                _viewModel.SaveUserInfoAvatarCommand.Execute(null);
            }
            else
            {
                this.Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请填写昵称"));
            }
        }

        async void img_Avatar_Clicked(object sender, System.EventArgs e)
        {
            // Returns early when Helper.IsFastClick(400) reports true, so repeated taps don't open
            // several pickers at once.
            if (Helper.IsFastClick(400))
                return;

            string[] fileTypes = new string[] {
                "JPEG files (*.jpg)|*.jpg",
                "PNG files (*.png)|*.png"
                };
            try
            {
                FileData fileData = await CrossFilePicker.Current.PickFile(fileTypes);
                if (fileData == null)
                    return;
                string path = fileData.FilePath;
                System.Text.Encoding encoding = System.Text.Encoding.UTF8;
                string contents = encoding.GetString(fileData.DataArray);

                Random random = new Random();
                string ext = System.IO.Path.GetExtension(fileData.FilePath) ?? string.Empty;
                // The upload key is a year-and-month folder, then the current UTC file time, then
                // a random number, then the original extension, so two uploads in the same instant
                // still get different names.
                string file = DateTime.Now.ToString("yyyyMM") + "/" + DateTime.Now.ToFileTimeUtc().ToString() +
                               random.Next().ToString() + ext;

                var filepath = await Upload.PutFile(file, path);
                // The upload result is used as an absolute URI for the preview and is also stored
                // in img_path, which EnterApp_Clicked later copies into the view model.
                img_Avatar.Source = new Uri(filepath);
                img_path = filepath;
            }
            catch (Exception ex)
            {
                // Any error from picking or uploading is only written to the console, so img_path
                // and the avatar keep their previous values.
                Console.WriteLine("Exception choosing file: " + ex.ToString());
            }
        }

        //calender
        private void birthPicker_DateSelected(object sender, DateChangedEventArgs e)
        {

        }
        void BtnClose(object sender, System.EventArgs e)
        {
            // Closes the page through the platform's IWPF service, passing the page title and the
            // page itself.
            DependencyService.Get<Voice.IWPF>().Close(Title, this, true, false);
        }
    }
}
