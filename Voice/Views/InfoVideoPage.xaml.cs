/*
 * Plays a video whose address comes from the "videourl" navigation query, with a button that hides
 * while playing and shows again when paused or when the player asks to finish. Setting VideoUrl
 * decodes the address and loads it straight into the player. Appearing and disappearing report
 * page start and end through the ICommonTools dependency service.
 */
using System;
using FormsVideoLibrary;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [QueryProperty(nameof(VideoUrl), "videourl")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoVideoPage : ContentPage
    {
        private string _VideoUrl;

        public InfoVideoPage()
        {
            InitializeComponent();
            // Binding to the page itself lets the XAML bind to members of this class.
            BindingContext = this;
            NavigationPage.SetHasNavigationBar(this, true);
            // Finish requests only show the button again; they do not change the player's status.
            videoPlayer.FinishRequested += VideoPlayer_FinishRequested;
        }

        private void VideoPlayer_FinishRequested(object sender, EventArgs e)
        {
            PlayerButton.IsVisible = true;
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void OnPlayPauseButtonClicked(object sender, EventArgs e)
        {
            // Only the Playing and Paused statuses toggle, so any other status leaves the player
            // and the button unchanged.
            if (videoPlayer.Status == VideoStatus.Playing)
            {
                videoPlayer.Pause();
                PlayerButton.IsVisible = true;
            }
            else if (videoPlayer.Status == VideoStatus.Paused)
            {
                PlayerButton.IsVisible = false;
                videoPlayer.Play();
            }
        }

        public string VideoUrl
        {
            get
            {
                return _VideoUrl;
            }
            set
            {
                // The query value is percent-decoded first, so "%20" becomes a space before being
                // used as a URI.
                _VideoUrl = System.Uri.UnescapeDataString(value);
                // This relies on videoPlayer already existing, which the constructor's
                // InitializeComponent call ensures.
                this.videoPlayer.Source = FormsVideoLibrary.VideoSource.FromUri(_VideoUrl);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The full type name identifies this page and matches the end call made in
            // OnDisappearing.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
    }
}
