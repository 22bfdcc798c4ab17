/*
 * A Xamarin.Forms page with back navigation and a "More" action sheet for a room. Choosing leave
 * runs the view model's end-session and leave-room commands, clears two room flags in Settings,
 * then returns to the root page. viewModel must be assigned before leaveHome or MoreClicked runs,
 * since both read it without null checks.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using Microsoft.AspNetCore.SignalR.Client;
using System.Net.Http;
using Acr.UserDialogs;
using Voice.Helpers;
using Voice.Models;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BossOrdersNewPage : ContentPage
    {
        public BossOrderViewModel viewModel;
        public int room_id;
        public string Room_User_Type = "boss";
        IUserDialogs Dialogs;

        public BossOrdersNewPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);
        }

        private void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        public void leaveHome()
        {
            viewModel.EndSessionCommand.Execute(false);
            Settings.HasSystemRoom = 0;
            Settings.HasEnjoyRoom = 0;

            // The leave-room command receives the current user's id with is_kick set to 0.
            Dictionary<string, int> param = new Dictionary<string, int>();
            param.Add("user_id", viewModel.UserData.user_id);
            param.Add("is_kick", 0);
            viewModel.leaveRoomCommand.Execute(param);
        }

        async void MoreClicked(object sender, EventArgs e)
        {
            TranslateExtension i18l = new TranslateExtension();

            string action = await DisplayActionSheet(i18l.GetValue("More"), i18l.GetValue("Cancle"), null, i18l.GetValue("Share"), i18l.GetValue("LeaveRoom"),i18l.GetValue("ReportRoom"));
            var isLeave = i18l.GetValue("LeaveRoom");
            // Selection is matched by its translated text, so Share, ReportRoom and cancel fall
            // through with no effect.
            if (action == isLeave)
            {
                bool isLeaveHome = true;
                // Only when the current user is the room's CsInfo user does a confirmation appear;
                // everyone else leaves at once.
                if (viewModel.CsInfo.user_id == viewModel.UserData.user_id){
                    isLeaveHome = await DisplayAlert("", "您是本房间客服,您确定要关闭房间吗?", "确定", "取消");
                }
                if (isLeaveHome)
                {
                   leaveHome();
                   await Navigation.PopToRootAsync();
                }  
            }
        }
    }
}
