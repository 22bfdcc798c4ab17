/*
 * Lets the user pick a skill image and sends it on through BigGodScreenshotViewModel, then opens
 * BigGodVoicePage with the same hobby id and name once an upload or set result arrives. Picked
 * images reach the page as MessagingCenter messages that fill img_path and Ios_ImageSource.
 * Next_Clicked copies those fields into the view model before running its save command. The page
 * subscribes to every message in OnAppearing and drops all of them in OnDisappearing, so results
 * are only handled while the page is showing.
 */
using System;
using System.IO;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BigGodScreenshotPage : ContentPage
    {
        /// <summary>
        /// Also the BindingContext; the page copies its own fields into it before each command
        /// runs.
        /// </summary>
        ViewModels.BigGodScreenshotViewModel _viewModel;
        /// <summary>
        /// Given to BigGodVoicePage after hobby_imgurl is filled from the upload result.
        /// </summary>
        public UserApplyAuditData applyData = new UserApplyAuditData();
        public int hobbyid = 0;
        /// <summary>
        /// Shown as the title in OnAppearing; stays empty unless a caller sets it before the page
        /// appears.
        /// </summary>
        public string hobbyname = "";
        public UserInfoDB udb = new UserInfoDB();
        public Image img = null;
        /// <summary>
        /// Next refuses to continue while this is null or empty; it is set by the AddImage and
        /// AddImageF handlers.
        /// </summary>
        public string img_path = "";
        public ImageSource Ios_ImageSource = null;
        /// <summary>
        /// hid is stored in the hobbyid field, from which hobby_id comes; the field may still be
        /// changed before the page appears.
        /// </summary>
        public BigGodScreenshotPage(int hid)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // The view model is built with a null argument.
            BindingContext = _viewModel = new ViewModels.BigGodScreenshotViewModel(null);
            hobbyid = hid;
            _viewModel.hobby_id = hobbyid;
            // OnAppearing runs this again, so the first display loads the hobby twice.
            _viewModel.GetCurrentHobbyCommand.Execute(null);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            TopBarTitle.Text = hobbyname;
            _viewModel.hobby_id = hobbyid;
            _viewModel.GetCurrentHobbyCommand.Execute(null);
            SqlDB db = new SqlDB();
            udb = db.GetUserInfo();
            // Unsubscribing before subscribing keeps repeated appearances from stacking handlers,
            // which would otherwise push BigGodVoicePage once per stacked handler.
            MessagingCenter.Unsubscribe<BigGodScreenshotPage, string>(this, "AddImage");
            MessagingCenter.Subscribe<BigGodScreenshotPage, string>(this, "AddImage", (sender, arg) =>
            {
                AddImageControlPath(arg);
                this.img_path = arg;
            });
            MessagingCenter.Unsubscribe<ViewModels.BigGodScreenshotViewModel, ImageSource>(this, "AddImageF");
            MessagingCenter.Subscribe<ViewModels.BigGodScreenshotViewModel, ImageSource>(this, "AddImageF", (sender, arg) =>
            {
                if (arg != null)
                {
                    btnPhoto.Source = arg;
                    Ios_ImageSource = arg;
                    // This holds ImageSource.ToString() rather than a file path; here it only
                    // makes the Next check pass.
                    this.img_path = arg.ToString();
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("上传图片成功");
                }
                
            });
            //上传图片
            MessagingCenter.Unsubscribe<Services.UserService, string>(this, "uploadpicresult_biggod");
            MessagingCenter.Subscribe<Services.UserService, string>(this, "uploadpicresult_biggod", (sender, arg) =>
            {
                // A reply longer than 20 characters counts as the uploaded image URL; a reply of
                // 20 characters or fewer shows the failure alert instead.
                if (arg.ToString().Length > 20)
                {
                    applyData.hobby_imgurl = arg;
                    BigGodVoicePage bigGodVoicePage = new BigGodVoicePage();
                    bigGodVoicePage.hobby_id = hobbyid;
                    bigGodVoicePage.hobbyname = hobbyname;
                    bigGodVoicePage.applyData = applyData;
                    this.Navigation.PushAsync(bigGodVoicePage);
                }
                else
                {
                    DisplayAlert("setgodpic", "设置用户信息失败", "confirm");
                }
            });

            //设置图片
            MessagingCenter.Unsubscribe<Services.UserService, string>(this, "setgodpic_biggod");
            MessagingCenter.Subscribe<Services.UserService, string>(this, "setgodpic_biggod", (sender, arg) =>
            {
                // Only the exact string "success" navigates; this route does not hand applyData to
                // the next page.
                if (arg == "success")
                {
                    BigGodVoicePage bigGodVoicePage = new BigGodVoicePage();
                    bigGodVoicePage.hobby_id = hobbyid;
                    bigGodVoicePage.hobbyname = hobbyname;
                    this.Navigation.PushAsync(bigGodVoicePage);
                }
                else {
                    DisplayAlert("setgodpic", "设置用户信息失败", "confirm");
                }
            });

            // Paired with UmengOnPageEnd in OnDisappearing, using the page's type name as the key.
            Xamarin.Forms.DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Pushing BigGodVoicePage also triggers this, so results that arrive while another
            // page is on top are ignored.
            MessagingCenter.Unsubscribe<Services.UserService, string>(this, "setgodpic_biggod");
            MessagingCenter.Unsubscribe<Services.UserService, string>(this, "uploadpicresult_biggod");
            MessagingCenter.Unsubscribe<BigGodScreenshotPage, string>(this, "AddImage");
            MessagingCenter.Unsubscribe<ViewModels.BigGodScreenshotViewModel, ImageSource>(this, "AddImageF");
            Xamarin.Forms.DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        void AddImageControlPath(string path)
        {
            // The Image is never added to the layout; only its Source is copied to btnPhoto.
            Image image = new Image
            {
                Source = ImageSource.FromFile(path),
                Aspect = Aspect.AspectFill,
                Margin = 1
            };
            btnPhoto.Source = image.Source;
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            this.Navigation.PopAsync();
        }

        private void Next_Clicked(object sender, EventArgs e)
        {
            // Taps that come within 800 ms of the last one are dropped.
            if (Helpers.Helper.IsFastClick(800))
            {
                return;
            }

            if (string.IsNullOrEmpty(img_path))
            {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("请上传技能图片");
                return;
            }
            _viewModel.img_path = img_path;
            _viewModel.Ios_ImageSource = this.Ios_ImageSource;
            _viewModel.hobby_id = hobbyid;
            // The property and detail ids are always reset to 0 for this step.
            _viewModel.hobby_property_id = 0;
            _viewModel.hobby_property_detail_id = 0;
            _viewModel.SaveUserHobbyUploadCommand.Execute(null);
        }

        void AddImageControlStream(Stream stream)
        {

            // The Image is kept in img, but only its Source is shown on btnPhoto.
            img = new Image
            {
                Source = ImageSource.FromStream(() => stream),
                WidthRequest = 70,
                HeightRequest = 70,
                Aspect = Aspect.AspectFill,
                Margin = 1
            };
            btnPhoto.Source = img.Source;
        }

        private async void OnLoadImagePicker(object sender, EventArgs e)
        {
            // The flag is set before the permission checks, so it stays set even when the picker
            // never opens.
            Helpers.Helper.IsEditSkillImageSize = true;
            var hasStoragePermission = await HelperCheckPermission.CheckPermissionsAsync(Permission.Storage);
            var hasMediaPermission = await HelperCheckPermission.CheckPermissionsAsync(Permission.Camera);
            // If either permission is missing, the method returns without any message.
            if (!hasStoragePermission || !hasMediaPermission)
            {
                return;
            }
            this._viewModel.LoadImageCommand.Execute(null);

        }
    }
}
