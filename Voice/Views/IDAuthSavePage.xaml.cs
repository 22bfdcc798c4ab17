/*
 * Collects a user's identity details (name, number, front and back photos) and submits them for
 * verification. On appearing, the page runs the view model's fetch command and waits for a
 * "getbase_Identity" message from UserService; that data decides whether the page shows the stored
 * record or the empty entry frame. Each photo tap checks permissions, picks an image, uploads it
 * with Upload.PutFile and keeps the returned path. Next validates the labels and both paths,
 * copies them into the view model and runs its save command. The page reacts to the outcome only
 * through a "setidpicbindresult" message.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using Voice.Controls;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IDAuthSavePage : ContentPage
    {
        /// <summary>
        /// Supplies the fetch and save commands; Next_Clicked fills its public fields just before
        /// running the save command.
        /// </summary>
        private IDAuthSaveViewModel _viewModel;
        private IImagePickerService _imagePickerService;
        /// <summary>
        /// Holds either a freshly uploaded path or the stored path from the loaded record; Next
        /// requires both paths to be longer than 10 characters.
        /// </summary>
        public string imgPathFront;
        public string imgPathBack;
        public string idname;
        public string idno;
        /// <summary>
        /// Last identity record received through the "getbase_Identity" message.
        /// </summary>
        public UserIDData ubd;
        public IDAuthSavePage()
        {
            InitializeComponent();
            _imagePickerService = DependencyService.Get<IImagePickerService>();
            _viewModel = new IDAuthSaveViewModel();
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.GetUserIDCommand.Execute(null);
            // Unsubscribing first keeps repeated OnAppearing calls from stacking handlers, so a
            // single message does not run the handler twice.
            MessagingCenter.Unsubscribe<MessageService, string>(this, "setidpicbindresult");
            MessagingCenter.Subscribe<MessageService, string>(this, "setidpicbindresult", (sender, arg) =>
            {
                if (arg == "success")
                {
                    // On success, the popup is shown and this page is removed from the stack, so
                    // going back does not return to the form.
                    Navigation.PushPopupAsync(new AlertPopPage("IDRenZhen", ""));
                    Navigation.RemovePage(this);
                }
                else
                {
                    Console.WriteLine("***********set failed**************");
                }
            });
            MessagingCenter.Unsubscribe<UserService, UserIDData>(this, "getbase_Identity");
            MessagingCenter.Subscribe<UserService, UserIDData>(this, "getbase_Identity", (sender, arg) =>
            {
                ubd = arg;
                //身份证
                if(arg.identity_status == 1)
                {
                    // Status 1 shows the stored record as read-only: clearing the tap recognizers
                    // stops the photos from being replaced, and Next is hidden.
                    frmStatus1.IsVisible = true;
                    frmStatus0.IsVisible = false;
                    idname = lbIdName1.Text = arg.identityname;
                    idno = lbIdNo1.Text = arg.identitycard;
                    imgFront.Source = arg.identycard_front;
                    imgBack.Source = arg.identycard_back;
                    imgFront.GestureRecognizers.Clear();
                    imgBack.GestureRecognizers.Clear();
                    //无法提交
                    btnNext.IsVisible = false;
                }
                else
                {
                    // A non-empty name means details were entered earlier, so both label sets get
                    // them and Next can validate lbIdName0/lbIdNo0 without retyping.
                    if (arg.identityname.Length > 0)
                    {
                        frmStatus1.IsVisible = true;
                        frmStatus0.IsVisible = false;
                        idname = lbIdName0.Text = lbIdName1.Text = arg.identityname;
                        idno = lbIdNo0.Text = lbIdNo1.Text = arg.identitycard;
                        // Only the front path is checked, but both stored paths are reused so Next
                        // can submit without a new upload; the photos are then locked.
                        if (arg.identycard_front.Length > 0)
                        {
                            imgFront.Source = arg.identycard_front;
                            imgBack.Source = arg.identycard_back;
                            imgPathFront = arg.identycard_front;
                            imgPathBack = arg.identycard_back;
                            imgFront.GestureRecognizers.Clear();
                            imgBack.GestureRecognizers.Clear();
                        }
                    }
                    else{
                        // No stored name leaves only the entry frame visible.
                        frmStatus1.IsVisible = false;
                        frmStatus0.IsVisible = true;
                    }
                }
            });
            // Starts the analytics page timer, keyed by the runtime type name; OnDisappearing ends
            // it with the same key.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<MessageService, string>(this, "setidpicresult");
            // Stops a late "getbase_Identity" reply from updating the page while it is hidden.
            MessagingCenter.Unsubscribe<UserService, UserIDData>(this, "getbase_Identity");
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }
        void Next_Clicked(object sender, EventArgs e)
        {
            // Drops the tap when Helper.IsFastClick(400) returns true, so quick repeat taps do not
            // start a second save.
            if (Helper.IsFastClick(400))
            {
                return;
            }
            // Validation reads the labels, not idname/idno. A number shorter than 15 characters is
            // rejected, so a 14-character entry shows the toast, while a 15- or 18-character entry
            // passes.
            if(string.IsNullOrEmpty(lbIdName0.Text) || string.IsNullOrEmpty(lbIdNo0.Text) || lbIdNo0.Text.Length < 15)
            {
                CrossToastPopUp.Current.ShowToastMessage("请填写身份证信息", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            // Null or short paths mean no photo was uploaded or loaded, so the toast asks for the
            // pictures instead.
            if(imgPathFront !=null && imgPathBack !=null && imgPathFront.Length > 10 && imgPathBack.Length > 10)
            {
                _viewModel.imgPathFront = imgPathFront;
                _viewModel.imgPathBack = imgPathBack;
                _viewModel.idname = lbIdName0.Text;
                _viewModel.idno = lbIdNo0.Text;
                // No result comes back here; the page handles only the "setidpicbindresult"
                // message.
                _viewModel.SaveUserIDPicCommand.Execute(null);
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("请上传身份证照片", Plugins.Toast.Abstractions.ToastLength.Short);
            }
        }
        async void ImgFront_Clicked(object sender, EventArgs e)
        {
            //存储读取权限
            bool hasStoragePermission = await CheckPermissionsAsync(Permission.Storage);
            // Storage is checked first and camera second. Both must be granted, otherwise the tap
            // ends silently.
            bool result = await CheckPermissionsAsync(Permission.Camera);
            if (!(hasStoragePermission && result))
            {
                return;
            }
            Helpers.Helper.IsEditSkillImageSize = true;
            //调取相册或者相机
            var source = await _imagePickerService.PickImageAsync();
            if (source != null)
            {
                // The preview changes immediately, before the upload finishes.
                imgFront.Source = source;
                // Strips the "File: " prefix from the source's text form, so "File: /a/b.jpg"
                // becomes "/a/b.jpg" for the Android path upload.
                string imgPath = source.ToString().Replace("File: ", "");
                string uploadedPath = string.Empty;
                if (Device.OS == TargetPlatform.Android)
                {
                    uploadedPath = await Upload.PutFile(imgPath);
                }else
                {
                    // On other platforms the picked image is read as a stream, and its bytes are
                    // uploaded instead of a file path.
                    StreamImageSource streamImageSource = (StreamImageSource)source;
                    CancellationToken cancellationToken = new CancellationTokenSource().Token;
                    Task<Stream> task = streamImageSource.Stream(cancellationToken);
                    Stream stream = task.Result;
                    uploadedPath = await Upload.PutFile(stream);
                }
                // An empty upload result leaves the previous imgPathFront in place, even though
                // the preview already shows the new image.
                if(uploadedPath != "")
                {
                    imgPathFront = uploadedPath;
                }
            }
        }
        /// <summary>
        /// Asks for the permission only when it is not already granted, then reads that
        /// permission's entry from the result map. Any exception is logged and reported as not
        /// granted.
        /// </summary>
        private async Task<bool> CheckPermissionsAsync(Permission Permission)
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission);
                if (status != PermissionStatus.Granted)
                {
                    var permissionResults = await CrossPermissions.Current.RequestPermissionsAsync(Permission);
                    status = permissionResults[Permission];

                    if (status != PermissionStatus.Granted)
                        return false;
                }
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
        }
        /// <summary>
        /// Same flow as ImgFront_Clicked, but it updates imgBack and imgPathBack.
        /// </summary>
        async void ImgBack_Clicked(object sender, EventArgs e)
        {
            //存储读取权限
            bool hasStoragePermission = await CheckPermissionsAsync(Permission.Storage);
            bool result = await CheckPermissionsAsync(Permission.Camera);
            if (!(hasStoragePermission && result))
            {
                return;
            }
            Helpers.Helper.IsEditSkillImageSize = true;
            //调取相册或者相机
            var source = await _imagePickerService.PickImageAsync();
            if (source != null)
            {
                imgBack.Source = source;
                string imgPath = source.ToString().Replace("File: ", "");
                string uploadedPath = string.Empty;
                if (Device.OS == TargetPlatform.Android)
                {
                    uploadedPath = await Upload.PutFile(imgPath);
                }else
                {
                    StreamImageSource streamImageSource = (StreamImageSource)source;
                    CancellationToken cancellationToken = new CancellationTokenSource().Token;
                    Task<Stream> task = streamImageSource.Stream(cancellationToken);
                    Stream stream = task.Result;
                    uploadedPath = await Upload.PutFile(stream);
                }
                if(uploadedPath != "")
                {
                    // Replaced only on a non-empty upload result, as with the front photo.
                    imgPathBack = uploadedPath;
                }
            }
        }
    }
}
