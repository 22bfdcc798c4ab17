/*
 * Handles the chat cell toolbar: revoking the selected cell's message through the view model,
 * hiding both toolbars, and showing the main tab's float button again when image picking is
 * cancelled.
 */
using System;
using Acr.UserDialogs;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    public partial class MatchChatPage : ContentPage
    {
        private void ChatRevoke_Tapped(object sender, EventArgs e)
        {
            // With no selected cell, nothing is revoked, but the toolbar is still hidden.
            if (cellData != null)
            {
                viewModel.setChatRevokeCommand.Execute(cellData.MessageData);
            }
            HideCellToolBar();
        }

        public void HideCellToolBar()
        {
            IsShowingToolBar = false;
            // Visibility changes are posted to the main thread because UI elements must be changed
            // there; the flag is set directly.
            Device.BeginInvokeOnMainThread(() =>
            {
                CellToolBar.IsVisible = false;
                CellToolBar2.IsVisible = false;
            });
        }

        private void ImagePickerCancel() => MainTabbedPage.ShowFloatButton(true);
    }
}
