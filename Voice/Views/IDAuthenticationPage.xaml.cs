/*
 * Lets the user pick front and back ID photos, uploads each one, and keeps the returned paths so
 * Next can open TextAccountPage with them. Each picker handler previews the image, then uploads it
 * by file path on Android or by stream elsewhere. OnAppearing subscribes to the "setidpicresult"
 * message, and OnDisappearing removes that subscription. A "success" message also replaces this
 * page with TextAccountPage, but without setting its paths.
 */
using System;
using Plugins.Toast;
using Voice.Controls;
using Voice.Helpers;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IDAuthenticationPage : ContentPage
    {
        private IDAuthenticationViewModel _viewModel;
        private IImagePickerService _imagePickerService ;
        /// <summary>
        /// Set only from a non-empty upload result; Next_Clicked needs both this and imgPathBack to
        /// be non-null and longer than 10 characters.
        /// </summary>
        public string imgPathFront;
        public string imgPathBack;

        public IDAuthenticationPage()
        {
            _imagePickerService = DependencyService.Get<IImagePickerService>();
            InitializeComponent();
            _viewModel = new IDAuthenticationViewModel();
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Unsubscribing first keeps repeated OnAppearing calls from registering the same
            // handler twice for this page.
            MessagingCenter.Unsubscribe<MessageService, string>(this, "setidpicresult");
            MessagingCenter.Subscribe<MessageService, string>(this, "setidpicresult", (sender, arg) =>
            {
                if (arg == "success")
                {
                    Navigation.PushAsync(new TextAccountPage());
                    // The new page is pushed before this one is removed, so going back from
                    // TextAccountPage skips this page.
                    Navigation.RemovePage(this);
                }
                else
                {
                    Console.WriteLine("***********set failed**************");
                }
            });
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Matches the subscription in OnAppearing, so a hidden page no longer reacts to result
            // messages.
            MessagingCenter.Unsubscribe<MessageService, string>(this, "setidpicresult");
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }


        private void Next_Clicked(object sender, EventArgs e)
        {
            // Returns at once when Helper.IsFastClick(400) reports true, ignoring the tap.
            if (Helper.IsFastClick(400)) return;
            // Null checks come first so Length is never read on null; for example, a 10-character
            // path fails and an 11-character path passes.
            if (imgPathFront != null && imgPathBack != null && imgPathFront.Length > 10 && imgPathBack.Length > 10)
            {
                var page = new TextAccountPage();
                page.idFront = imgPathFront;
                page.idBack = imgPathBack;
                Navigation.PushAsync(page);
                Navigation.RemovePage(this);
            }
            else
            {
                // Shown when either photo is missing or its upload never returned a path.
                CrossToastPopUp.Current.ShowToastMessage("请上传身份证照片");
            }
        }

        async void ImgFront_Clicked(object sender, System.EventArgs e)
        {
            ImageSource imageSource = await _imagePickerService.PickImageAsync();
            if (imageSource != null)
            {
                imgFront.Source = imageSource;
                // Strips a leading "File: " from the source's text form to get a local path, which
                // only the Android branch uses.
                string path = imageSource.ToString().Replace("File: ", "");
                string ret = string.Empty;
                if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
                {
                        ret =  await Controls.Upload.PutFile(path);
                }
                else
                {
                    // Non-Android platforms treat the picked source as a StreamImageSource and
                    // upload its stream instead of a path.
                    var imgStreamSource = imageSource as StreamImageSource;
                    var timeOut = new System.Threading.CancellationTokenSource();
                    ret = await Controls.Upload.PutFile(imgStreamSource.Stream(timeOut.Token).Result);
                }
                // An empty result keeps any earlier path, even though the preview above already
                // shows the new image.
                if (ret != "")
                {
                    imgPathFront = ret;
                }
            }
        }

        /// <summary>
        /// Same flow as ImgFront_Clicked, but updates imgBack and imgPathBack.
        /// </summary>
        async void ImgBack_Clicked(object sender, System.EventArgs e)
        {
            ImageSource imageSource = await _imagePickerService.PickImageAsync();
            if (imageSource != null)
            {
                imgBack.Source = imageSource;
                string path = imageSource.ToString().Replace("File: ", "");
                string ret = string.Empty;
                if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
                {
                    ret = await Controls.Upload.PutFile(path);
                }
                else
                {
                    var imgStreamSource = imageSource as StreamImageSource;
                    var timeOut = new System.Threading.CancellationTokenSource();
                    ret = await Controls.Upload.PutFile(imgStreamSource.Stream(timeOut.Token).Result);
                }
                if (ret != "")
                {
                    imgPathBack = ret;
                }
            }
        }
    }
}
