/*
 * Lets the user pick front and back ID images, shows each one, uploads it with Upload.PutFile and
 * keeps the returned name in imgPathFront or imgPathBack. Next_Clicked copies both names into the
 * view model and runs its SaveUserIDPicCommand. The page learns the outcome only through a
 * "setresult" message, subscribed in OnAppearing, and moves on to TextAccountPage when that
 * message carries "success".
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Controls;
using Voice.Views;
using Voice.ViewModels;
using Plugins.Toast;
using Acr.UserDialogs;

namespace Voice.ViewsWPF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class IDAuthenticationPage : ContentPage
	{
        /// <summary>
        /// Created in the constructor; Next_Clicked fills its image paths and then runs its save
        /// command.
        /// </summary>
        IDAuthenticationViewModel _viewModel;
        IImagePickerService _imagePickerService;

        public string imgPathFront;
        public string imgPathBack;
        public IDAuthenticationPage ()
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
            // Unsubscribing first keeps each return to this page from registering one more
            // handler, which would otherwise push TextAccountPage once per handler.
            MessagingCenter.Unsubscribe<IDAuthenticationPage, string>(this, "setresult");
            MessagingCenter.Subscribe<IDAuthenticationPage, string>(this, "setresult", async (sender, arg) => {
                if (arg == "success")
                {
                    // The new page is pushed before this one is removed from the stack, so the user
                    // lands on account setup and Back skips the ID page.
                    await Navigation.PushAsync(new TextAccountPage());
                    Navigation.RemovePage(this);
                }
                else
                {
                    Console.WriteLine("***********set failed**************");
                }
            });
        }
        void Next_Clicked(object sender, EventArgs e)
        {
            // Both uploads must have produced a name longer than 10 characters; a null or
            // 8-character name falls through to the alert popup.
            if( imgPathFront != null && imgPathBack != null &&  imgPathFront.Length > 10 && imgPathBack.Length > 10)
            {
                _viewModel.imgPathFront = imgPathFront;
                _viewModel.imgPathBack = imgPathBack;
                _viewModel.SaveUserIDPicCommand.Execute(null);
            }
            else
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请上传身份证图片"));
            }
        }
        async void ImgFront_Clicked(object sender, EventArgs e )
        {   
            var imageSource = await _imagePickerService.PickImageAsync();


            if (imageSource != null)
            {
                imgFront.Source = imageSource;
                String filename = "";
                using (var stream = await _imagePickerService.ImageSourceUtility.ToJpegStreamAsync(imageSource))
                {

                }
                // The local path is the image source's text with its "File: " prefix removed. An
                // empty upload result keeps the earlier imgPathFront.
                filename = await Upload.PutFile(imageSource.ToString().Replace("File: ", ""));
                if (filename != "")
                {
                    imgPathFront = filename;
                }
            }
        }
        async void ImgBack_Clicked(object sender, EventArgs e)
        {
            var imageSource = await _imagePickerService.PickImageAsync();


            if (imageSource != null)
            {
                imgBack.Source = imageSource;
                String filename = "";
                using (var stream = await _imagePickerService.ImageSourceUtility.ToJpegStreamAsync(imageSource))
                {

                }
                // Uploads the back image the same way; an empty result leaves imgPathBack
                // unchanged.
                filename = await Upload.PutFile(imageSource.ToString().Replace("File: ", ""));
                if (filename != "")
                {
                    imgPathBack = filename;
                }
            }
        }
    }
}
