/*
 * Builds a chat report form: eleven fixed reason categories, an optional image and free text. All
 * of it is handed to ChatReportViewModel, whose SetReportCommand does the submission. Callers fill
 * user_id, room_id and report_type before the user submits. Checked reasons are collected in
 * reasonArray, and the submit button is enabled only while at least one is checked. An image
 * arrives in one of two ways: ImbImage_Clicked uploads a picked image through Common, or a
 * "reportimg" message from the view model supplies it. A "setresult_report" message of "success"
 * from UserService, subscribed in OnAppearing, shows a thank-you alert and removes the page from
 * the navigation stack.
 */
using System;
using System.Collections.Generic;
using Voice.Services;
using Voice.ViewModels;
using Voice.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Plugins.Toast;
using System.Threading.Tasks;
using Plugins.Toast.Abstractions;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatReportPage : ContentPage
    {
        /// <summary>
        /// One row of the reason list; TipId is the number sent in reason_type, and Name is the
        /// text shown.
        /// </summary>
        public class ChatReportModel
        {
            public int TipId { get; set; }
            public string Name { get; set; }
        }

        ChatReportViewModel _viewModel;
        private IImagePickerService _imagePickerService;

        /// <summary>
        /// Filled in the constructor with TipId 0 through 10 and bound to charReport;
        /// ICheckBox_CheckedChanged reads each row's ID back from the row's third child Label, so
        /// the item template must show TipId there.
        /// </summary>
        public List<ChatReportModel> ChatReportSource { get; set; } = new List<ChatReportModel>();
        public ChatReportPage()
        {
            InitializeComponent();
            // Status bar styling is posted to the main thread through IStatusBarStyleManager: a
            // dark theme on Android, a light theme with a white bar on iOS; OnAppearing repeats it
            // so the style is reapplied whenever the page shows again.
            if (Device.RuntimePlatform == "Android")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var mainPage = Application.Current.MainPage;
                    var notificationService = DependencyService.Get<IStatusBarStyleManager>();
                    notificationService.SetDarkTheme();
                });

            }
            if (Device.RuntimePlatform == "iOS")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var mainPage = Application.Current.MainPage as NavigationPage;
                    var notificationService = DependencyService.Get<IStatusBarStyleManager>();
                    mainPage.BarBackgroundColor = Color.White;
                    notificationService.SetLightTheme();
                });
            }
            NavigationPage.SetHasNavigationBar(this, true);
            _imagePickerService = DependencyService.Get<IImagePickerService>();
            // The same instance serves as the binding context and receives the submitted values in
            // BtnSubmit_Clicked.
            BindingContext = _viewModel = new ChatReportViewModel();
            
            ChatReportSource.Add(new ChatReportModel() { TipId = 0, Name="政治" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 1, Name = "情色" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 2, Name = "诈骗" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 3, Name = "侵权" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 4, Name = "私自定价" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 5, Name = "现金交易" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 6, Name = "侮辱诋毁" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 7, Name = "广告拉人" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 8, Name = "使用、宣传外挂" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 9, Name = "扰乱平台秩序" });
            ChatReportSource.Add(new ChatReportModel() { TipId = 10, Name = "其他原因" });
            charReport.ItemsSource = ChatReportSource;



        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// Toggles the CheckBox at Children[0] of the tapped row; changing IsChecked raises
        /// CheckedChanged, so reasonArray and the button state are updated by
        /// ICheckBox_CheckedChanged rather than here.
        /// </summary>
        void Report_Tapped(object sender, EventArgs e)
        {
            var st = ((StackLayout)sender).Children;
            var check = ((CheckBox)st[0]);
            if (check.IsChecked)
            {
                check.IsChecked = false;
            }
            else
            {
                check.IsChecked = true;
            }
        }
        /// <summary>
        /// 被举报人ID
        /// </summary>
        public int user_id = 0;
        /// <summary>
        /// Like user_id and report_type, this defaults to 0 and is passed to the view model
        /// unchanged on submit.
        /// </summary>
        public int room_id = 0;
        /// <summary>
        /// 举报类型
        /// </summary>
        public int report_type = 0;

        /// <summary>
        /// Stays null until an image is set by upload or by the reportimg message; submitted as an
        /// empty string while null.
        /// </summary>
        public string report_img = null;
        /// <summary>
        /// 举报原因
        /// </summary>
        public List<int> reasonArray = new List<int>();
        protected override void OnAppearing()
        {
            if (Device.RuntimePlatform == "Android")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var mainPage = Application.Current.MainPage;
                    var notificationService = DependencyService.Get<IStatusBarStyleManager>();
                    notificationService.SetDarkTheme();
                });

            }
            if (Device.RuntimePlatform == "iOS")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var mainPage = Application.Current.MainPage as NavigationPage;
                    var notificationService = DependencyService.Get<IStatusBarStyleManager>();
                    mainPage.BarBackgroundColor = Color.White;
                    notificationService.SetLightTheme();
                });
            }
            base.OnAppearing();
            // Unsubscribing first leaves exactly one handler per key however many times the page
            // appears; without it every return to the page would add another handler and repeat
            // the alert.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_report");
            MessagingCenter.Subscribe<UserService, string>(this, "setresult_report", (sender, arg) =>
            {
                if (arg == "success")
                {
                    // The alert is not awaited, so RemovePage runs at once while the alert is
                    // still showing.
                    DisplayAlert("", "感谢您的举报！我们将在1-3个工作日内处理", "Ok");
                    Navigation.RemovePage(this);
                }
            });

            MessagingCenter.Unsubscribe<ChatReportViewModel, string>(this, "reportimg");
            MessagingCenter.Subscribe<ChatReportViewModel, string>(this, "reportimg", (sender, arg) =>
            {
                // Only a non-empty path replaces the preview and report_img; an empty message
                // leaves the current image.
                if (!string.IsNullOrEmpty(arg) && arg.Length > 0)
                {
                    ImbImage.Source = arg;
                    report_img = arg;
                }
            });
            // Reports the page start through ICommonTools with the full type name; OnDisappearing
            // reports the matching end.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Only the result subscription is removed here; the reportimg handler stays until the
            // next OnAppearing replaces it.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_report");
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        private void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            // IDs are serialized in the order they were checked, e.g. checking 2 then 0 gives
            // "[2,0]".
            var rStr = JsonConvert.SerializeObject(reasonArray.ToArray());
            _viewModel.report_user_id = user_id;
            _viewModel.report_type = report_type;
            _viewModel.report_room_id = room_id;
            _viewModel.report_img = report_img == null ? "" : report_img;
            _viewModel.reason_type = rStr;
            // Null fields become empty strings so the view model never receives null text.
            _viewModel.reason_desc = editInfo.Text == null ? "" : editInfo.Text;
            _viewModel.SetReportCommand.Execute(null);
        }

        private void ICheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var check = (CheckBox)sender;
            var parent = (StackLayout)check.Parent;
            // The row's third child must be a Label holding an integer TipId; int.Parse throws on
            // anything else.
            var l = ((Label)parent.Children[2]).Text;
            int id = int.Parse(l);
            if (check.IsChecked)
            {
                reasonArray.Add(id);
            }
            else
            {
                // Remove drops the first matching ID; a row cannot be checked twice without being
                // unchecked in between, so each ID appears at most once.
                reasonArray.Remove(id);
            }

            // At least one reason is required: with one or more checked the button turns purple
            // and is enabled, and with none it turns grey and is disabled.
            if (reasonArray.Count > 0)
            {
                btnSubmit.BackgroundColor = Color.FromHex("#6845f9");
                btnSubmit.IsEnabled = true;
            }
            else
            {
                btnSubmit.BackgroundColor = Color.FromHex("#C9C9CE");
                btnSubmit.IsEnabled = false;
            }
        }

        /// <summary>
        /// 上传单个图片
        /// </summary>
        private async void ImbImage_Clicked(object sender, EventArgs e)
        {
            ImageSource imageSource1 = await _imagePickerService.PickImageAsync();

            // Common uploads the picked image and returns the resulting path, or null on failure.
            var filePath = await Common(imageSource1);
            // On a failed upload (Common already showed a toast) the current preview and
            // report_img stay unchanged.
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            ImbImage.Source = filePath;
            report_img = filePath;
        }
        public async Task<string> Common(ImageSource imageSource1)
        {
            // The ImageSource's string form carries a "File: " prefix, which is stripped to leave
            // the local path.
            var FileName = imageSource1.ToString().Replace("File: ", "");
            string res = String.Empty;
            // On Android the file is uploaded by path; elsewhere the source is cast to
            // StreamImageSource and its stream is opened and uploaded.
            if (Device.OS == TargetPlatform.Android)
            {
                res = await Upload.PutFile(FileName);
            }
            else
            {
                StreamImageSource streamImageSource = (StreamImageSource)imageSource1;
                System.Threading.CancellationTokenSource cancellationToken = new System.Threading.CancellationTokenSource();
                var stream = streamImageSource.Stream(cancellationToken.Token).Result;
                res = await Upload.PutFile(stream);

            }
            // A null upload result shows a short failure toast, and the null is returned to the
            // caller.
            if (res == null)
            {
                CrossToastPopUp.Current.ShowToastMessage("上传失败", ToastLength.Short);
            }
            return res;
        }
        private async void OnLoadImagePicker(object sender, EventArgs e)
        {
            // The chosen button's text is returned and matched by the switch; cancel or dismissing
            // the sheet matches no case, so nothing runs.
            var action = await DisplayActionSheet("从哪里添加图片？", "取消", null, "照片库");
            switch (action)
            {
                case "照片库":
                    //Load image selected from a gallery
                    _viewModel.LoadImageCommand.Execute(null);
                    break;
                case "拍照":
                    _viewModel.TaskPhotoCommand.Execute(null);
                    break;
            }
        }
    }
}
