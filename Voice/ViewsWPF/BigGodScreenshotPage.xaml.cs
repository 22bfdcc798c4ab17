/*
 * Lets the user pick or take a hobby screenshot, shows it as a preview on btnPhoto, and hands it
 * to the view model for upload before moving on to BigGodVoicePage. OnAppearing subscribes to
 * three MessagingCenter messages, and OnDisappearing removes all three. "AddImage" sets the
 * preview and stores the path, and "uploadpicresult_biggod" stores the returned URL on applyData
 * and navigates on. hobbyid, hobbyname and applyData are public fields that this page reads but
 * never assigns.
 */
using System;
using System.IO;
using Voice.ViewModels;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BigGodScreenshotPage : ContentPage
    {
        private BigGodScreenshotViewModel _viewModel;
        public UserApplyAuditData applyData;
        public int hobbyid = 0;
        public string hobbyname = "";
        public UserInfoDB udb;
        public Image img;
        public string img_path;

        public BigGodScreenshotPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // The view model is built with a null argument; its commands do the image picking,
            // camera capture and upload.
            BindingContext = _viewModel = new BigGodScreenshotViewModel(null);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Refreshed on every appearance, so a changed hobbyname shows after returning to the
            // page.
            TopBarTitle.Text = hobbyname;

            SqlDB sql = new SqlDB();
            udb = sql.GetUserInfo();

            // Unsubscribing first keeps repeated appearances from stacking duplicate handlers,
            // which would update the preview or push the voice page more than once per message.
            MessagingCenter.Unsubscribe<BigGodScreenshotPage, string>(this, "AddImage");
            MessagingCenter.Subscribe<BigGodScreenshotPage, string>(this, "AddImage", (sender, arg) =>
            {
                AddImageControlPath(arg);
                img_path = arg;
            });

            MessagingCenter.Unsubscribe<UserService, string>(this, "uploadpicresult_biggod");
            MessagingCenter.Subscribe<UserService, string>(this, "uploadpicresult_biggod", (sender, arg) =>
            {
                // A result longer than 20 characters counts as the uploaded image URL; anything
                // shorter shows the failure alert. applyData must be non-null here, or the
                // assignment below throws.
                if (arg.ToString().Length > 20)
                {
                    applyData.hobby_imgurl = arg;
                    BigGodVoicePage voicePage = new BigGodVoicePage();
                    voicePage.hobby_id = hobbyid;
                    voicePage.hobbyname = hobbyname;
                    voicePage.applyData = applyData;
                    Navigation.PushAsync(voicePage);
                }
                else
                {
                    DisplayAlert("setgodpic", "设置用户信息失败", "confirm");
                }
            });

            MessagingCenter.Unsubscribe<UserService, string>(this, "setgodpic_biggod");
            // Unlike the upload handler, this path does not pass applyData to the voice page.
            MessagingCenter.Subscribe<UserService, string>(this, "setgodpic_biggod", (sender, arg) =>
            {
                if (arg == "success")
                {
                    BigGodVoicePage voicePage = new BigGodVoicePage();
                    voicePage.hobby_id = hobbyid;
                    voicePage.hobbyname = hobbyname;
                    Navigation.PushAsync(voicePage);
                }
                else
                {
                    DisplayAlert("setgodpic", "设置用户信息失败", "confirm");
                }
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removing the handlers here stops them from firing while another page, such as the
            // pushed voice page, is on top.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setgodpic_biggod");
            MessagingCenter.Unsubscribe<UserService, string>(this, "uploadpicresult_biggod");
            MessagingCenter.Unsubscribe<BigGodScreenshotPage, string>(this, "AddImage");
        }

        /// <summary>
        /// 把选择路径的图片展示出来
        /// </summary>
        /// <param name="path"></param>
        private void AddImageControlPath(string path)
        {
            // Only the Source of this Image is copied to btnPhoto.
            var empImage = new Image
            {
                Source = ImageSource.FromFile(path),
                Aspect = Aspect.AspectFill,
                Margin = new Thickness(1)
            };
            btnPhoto.Source = empImage.Source;
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void Next_Clicked(object sender, EventArgs e)
        {
            // With no image chosen yet, the button does nothing and shows no message.
            if (string.IsNullOrEmpty(img_path))
            {
                return;
            }

            _viewModel.img_path = img_path;
            _viewModel.hobby_id = hobbyid;
            // Both property ids are sent as zero for this screenshot upload.
            _viewModel.hobby_property_id = 0;
            _viewModel.hobby_property_detail_id = 0;
            _viewModel.SaveUserHobbyUploadCommand.Execute(null);
        }

        /// <summary>
        /// 把选择流的图片展示出来
        /// </summary>
        /// <param name="stream"></param>
        private void AddImageControlStream(Stream stream)
        {
            // The factory returns the same captured stream on every call rather than opening a new
            // one.
            img = new Image
            {
                Source = ImageSource.FromStream(() => stream),
                WidthRequest = 70,
                HeightRequest = 70,
                Aspect = Aspect.AspectFill,
                Margin = new Thickness(1)
            };
            btnPhoto.Source = img.Source;
        }

        /// <summary>
        /// 上传图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void OnLoadImagePicker(object sender, System.EventArgs e)
        {
            // Cancel or dismissing the sheet matches neither case, so nothing runs.
            var action = await DisplayActionSheet("从哪里添加图片？", "取消", null, "照片库", "拍照");
            switch (action)
            {
                case "照片库":
                    _viewModel.LoadImageCommand.Execute(null);
                    break;
                case "拍照":
                    _viewModel.TaskPhotoCommand.Execute(null);
                    break;
            }
        }


    }
}
