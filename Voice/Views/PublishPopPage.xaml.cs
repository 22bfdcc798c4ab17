/*
 * Popup for choosing what to publish: each media button runs the matching command on the view
 * model passed in and then closes all open popups, while the close button only closes them.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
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

        void CloseClick(object sender, EventArgs e)
        {
            CloseAllPopup();
        }

        /// <summary>
        /// Async void, so callers return without waiting for the popups to finish closing.
        /// </summary>
        async void CloseAllPopup()
        {

            await Navigation.PopAllPopupAsync();
        }
        void BtnImage_Clicked(object sender, EventArgs e)
        {
            ViewModel.SelectImagesCommand.Execute(null);
            CloseAllPopup();

        }
        void BtnVideo_Clicked(object sender, EventArgs e)
        {
            ViewModel.SelectVideosCommand.Execute(null);
            CloseAllPopup();
        }
    }
}
