/*
 * Plays a video whose address arrives as the "videourl" navigation query value: the setter
 * unescapes it and loads it into the player. The play/pause handler toggles playback and shows the
 * overlay button while paused, and a finish request from the player also reveals it.
 */
using FormsVideoLibrary;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(VideoUrl), "videourl")]
    public partial class InfoVideoPage : ContentPage
    {
        string _VideoUrl;

        public string VideoUrl
        {
            get { return _VideoUrl; }
            set
            {
                // The query value is URL-escaped, so it is unescaped before building the source,
                // and the setter needs InitializeComponent to have created videoPlayer.
                this._VideoUrl = Uri.UnescapeDataString(value);
                videoPlayer.Source = VideoSource.FromUri(_VideoUrl);
            }
        }

        public InfoVideoPage()
        {
            InitializeComponent();
            this.BindingContext = this;
            NavigationPage.SetHasNavigationBar(this, true);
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

        void OnPlayPauseButtonClicked(object sender, EventArgs e)
        {
            // Only Playing and Paused are handled, so any other status leaves the player and
            // button unchanged.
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


    }
}
