/*
 * Shows a popup for choosing what to publish: the image and video buttons each run the matching
 * command on the PublishViewModel given to the constructor and then close every open popup, while
 * the close button only closes them.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PublishPopPage : PopupPage
    {
        PublishViewModel ViewModel;


        public PublishPopPage(PublishViewModel viewModel)
        {
            ViewModel = viewModel;
            InitializeComponent();
        }

        private void CloseClick(object sender, EventArgs e)
        {
            CloseAllPopup();
        }

        private async void CloseAllPopup()
        {
            // Callers don't wait for this animated dismissal, since CloseAllPopup is async void.
            await Navigation.PopAllPopupAsync(true);
        }

        private void BtnImage_Clicked(object sender, EventArgs e)
        {
            ViewModel.SelectImagesCommand.Execute(null);
            CloseAllPopup();
        }

        private void BtnVideo_Clicked(object sender, EventArgs e)
        {
            ViewModel.SelectVideosCommand.Execute(null);
            CloseAllPopup();
        }
    }
}
