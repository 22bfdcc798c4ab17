/*
 * Runs the identity verification screen, where the user enters a name and ID number and uploads
 * front and back photos of the ID card before submitting them through IDAuthViewModel. On
 * appearing, the page asks the view model to load the stored identity and listens on
 * MessagingCenter for two replies. The loaded record decides which frame is shown and whether the
 * photos can still be tapped. A successful save replaces this page with AddBankCardPage. Each
 * photo tap checks permissions, picks an image and uploads it with Upload.PutFile, then keeps the
 * returned URL in imgPathFront or imgPathBack, and Next_Clicked requires both URLs before saving.
 */
using System;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugins.Toast;
using Plugins.Toast.Abstractions;

using Voice.ViewModels;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Controls;
using Voice.Services;
using Voice.Models;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IDAuthPage : ContentPage
    {
        IDAuthViewModel _viewModel;
        IImagePickerService _imagePickerService;
        /// <summary>
        /// URLs of the uploaded photos, filled by a successful upload or from the loaded record;
        /// Next_Clicked accepts them only when longer than 10 characters.
        /// </summary>
        public string imgPathFront;
        public string imgPathBack;
        public string idname;
        public string idno;
        /// <summary>
        /// Last identity record received through the getbase_Identity message.
        /// </summary>
        public UserIDData ubd;
        public IDAuthPage()
        {
            InitializeComponent();
            _imagePickerService = DependencyService.Get<IImagePickerService>(DependencyFetchTarget.GlobalInstance); //需要 ==> using Xamarin.Forms;
            _viewModel = new IDAuthViewModel();
        }


        /// <summary>
        /// 返回按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// Each Subscribe is preceded by an Unsubscribe, so appearing several times leaves one
        /// handler per message rather than a growing number of them.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.GetUserIDCommand.Execute(null);

            MessagingCenter.Unsubscribe<MessageService, string>(this, "setidpicresult");
            // Reply to SaveUserIDPicCommand: on "success" the bank card page is pushed and this
            // page is removed from the stack, so Back does not return here; anything else is only
            // logged.
            MessagingCenter.Subscribe<MessageService, string>(this, "setidpicresult", (sender, arg) =>
            {
                if (arg == "success")
                {
                    Navigation.PushAsync(new AddBankCardPage());
                    Navigation.RemovePage(this);
                } else
                {
                    Console.WriteLine("***********set failed**************");
                }
            });

            MessagingCenter.Unsubscribe<UserService, UserIDData>(this, "getbase_Identity");
            MessagingCenter.Subscribe<UserService, UserIDData>(this, "getbase_Identity", (sender, arg) =>
            {
                this.ubd = arg;
                // Status 1 is the verified case: values go into frame 1 and the image tap
                // recognizers are cleared, so verified photos can no longer be replaced.
                if (arg.identity_status == 1) //v2.2已经认证完成
                {
                    // The new page is pushed only when a page with the given title is already
                    // somewhere in the navigation stack.
                    foreach (var page in Navigation.NavigationStack)
                    {
                        if (page != null && page.Title == "添加账户")
                        {
                            Navigation.PushAsync(new AddBankCardPage());
                            Navigation.RemovePage(this);
                        }
                    }

                    frmStatus1.IsVisible = true;
                    frmStatus0.IsVisible = false;
                    this.idname =  lbIdName1.Text =  arg.identityname;
                    this.idno = lbIdNo1.Text = arg.identitycard;
                    this.imgFront.Source = arg.identycard_front;
                    this.imgBack.Source = arg.identycard_back;
                    imgFront.GestureRecognizers.Clear();
                    imgBack.GestureRecognizers.Clear();
                }
                else
                {
                    // Unverified but a name is on file: the same read-only frame is shown, and the
                    // photos are locked only when a front URL exists. With no name, frame 0 is
                    // shown as an empty form.
                    if (arg.identityname.Length > 0)
                    {
                        frmStatus1.IsVisible = true;
                        frmStatus0.IsVisible = false;
                        this.idname = lbIdName0.Text = lbIdName1.Text = arg.identityname;
                        this.idno = lbIdNo0.Text = lbIdNo1.Text = arg.identitycard;
                        if(arg.identycard_front.Length >0)
                        {
                            this.imgFront.Source = arg.identycard_front;
                            this.imgBack.Source = arg.identycard_back;
                            this.imgPathFront = arg.identycard_front;
                            this.imgPathBack = arg.identycard_back;
                            imgFront.GestureRecognizers.Clear();
                            imgBack.GestureRecognizers.Clear();
                        }
                        
                    }
                    else
                    {
                        frmStatus1.IsVisible = false;
                        frmStatus0.IsVisible = true;
                    }
                }

            });

            // Page-start tracking with the page's type name, paired with the page-end call in
            // OnDisappearing.
            ICommonTools cteTool2 = DependencyService.Get<ICommonTools>();
            cteTool2.UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<MessageService, string>(this, "setidpicresult");
            MessagingCenter.Unsubscribe<UserService, UserIDData>(this, "getbase_Identity");
            ICommonTools cteTool2 = DependencyService.Get<ICommonTools>();
            cteTool2.UmengOnPageEnd(this.GetType().ToString());
        }



        private void Next_Clicked(object sender, EventArgs e)
        {
            // Helper.IsFastClick(400) returning true makes a rapid repeated tap do nothing.
            if (Helper.IsFastClick(400))
                return;

            // Name and number are read from the frame 0 labels; for example, a 14-character number
            // is rejected with the fill-in toast.
            if (string.IsNullOrEmpty(lbIdName0.Text) || string.IsNullOrEmpty(lbIdNo0.Text) || lbIdNo0.Text.Length<15)
            {
                CrossToastPopUp.Current.ShowToastMessage("请填写身份证信息", ToastLength.Short);
                return;
            }

            

            // Both photo URLs must be present and longer than 10 characters. The values are copied
            // into the view model before the save command runs, and its outcome comes back as the
            // setidpicresult message.
            if (imgPathFront != null && imgPathBack != null && imgPathFront.Length > 10 && imgPathBack.Length > 10)
            {
                _viewModel.imgPathFront = this.imgPathFront;
                _viewModel.imgPathBack = this.imgPathBack;
                _viewModel.idname = lbIdName0.Text;
                _viewModel.idno = lbIdNo0.Text;
                _viewModel.SaveUserIDPicCommand.Execute(null);
            } else
            {
                CrossToastPopUp.Current.ShowToastMessage("请上传身份证照片", ToastLength.Short);
            }
        }

        private async void ImgFront_Clicked(object sender, EventArgs e)
        {
            // Both permissions are awaited before either is checked, so the camera is still
            // requested even when storage is denied.
            var hasStoragePermission = await CheckPermissionsAsync(Permission.Storage);
            var hasCameraPermission = await CheckPermissionsAsync(Permission.Camera);
            if (!hasStoragePermission || !hasCameraPermission)
            {
                return;
            }

            ImageSource imageSource = await _imagePickerService.PickImageAsync();

            if (imageSource != null)
            {
                imgFront.Source = imageSource;
                // The Xamarin.Forms file source prints as "File: " followed by the path; stripping
                // the prefix leaves the path used by the Android upload.
                var imageString = imageSource.ToString().Replace("File: ", "");
                //上传图片

                string iUrl = string.Empty;
                if (Device.OS == TargetPlatform.Android)
                {
                    iUrl = await Upload.PutFile(imageString); //Android
                }
                else
                {
                    // On other platforms the source is treated as a StreamImageSource and its
                    // stream is uploaded instead of a path.
                    var streamImageSource = (StreamImageSource)imageSource;
                    // 2.拿到imageSource
                    CancellationTokenSource cts = new CancellationTokenSource();
                    iUrl = await Upload.PutFile(streamImageSource.Stream(cts.Token).Result); //iOS
                }

                // An empty result leaves imgPathFront unchanged, even though the preview above
                // already shows the newly picked image.
                if (iUrl != "") //上传图片结果
                {
                    imgPathFront = iUrl;
                }
            }
        }

        /// <summary>
        /// Returns true when the permission is already granted, or when a request made here grants
        /// it. A denied request or any exception yields false, and the exception is written to the
        /// console.
        /// </summary>
        private async Task<bool> CheckPermissionsAsync(Permission Permission)
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission);
                if (status != PermissionStatus.Granted)
                {
                    var result = await CrossPermissions
                        .Current.RequestPermissionsAsync(new[] { Permission });

                    //在此记录最终的请求结果
                    if (result[Permission] != PermissionStatus.Granted)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Mirrors ImgFront_Clicked for the back of the card, storing the uploaded URL in
        /// imgPathBack.
        /// </summary>
        private async void ImgBack_Clicked(object sender, EventArgs e)
        {
            var hasStoragePermission = await CheckPermissionsAsync(Permission.Storage);
            var hasCameraPermission = await CheckPermissionsAsync(Permission.Camera);
            if (!hasStoragePermission || !hasCameraPermission)
            {
                return;
            }

            ImageSource imageSource = await _imagePickerService.PickImageAsync();

            if (imageSource != null)
            {
                imgBack.Source = imageSource;
                var imageString = imageSource.ToString().Replace("File: ", "");
                //上传图片

                string iUrl = string.Empty;
                if (Device.OS == TargetPlatform.Android)
                {
                    iUrl = await Upload.PutFile(imageString); //Android
                }
                else
                {
                    var streamImageSource = (StreamImageSource)imageSource;
                    // 2.拿到imageSource
                    CancellationTokenSource cts = new CancellationTokenSource();
                    iUrl = await Upload.PutFile(streamImageSource.Stream(cts.Token).Result); //iOS
                }

                if (iUrl != "") //上传图片结果
                {
                    imgPathBack = iUrl;
                }
            }
        }
    }
}
