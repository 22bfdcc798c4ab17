/*
 * Shows a popup for lobby actions and picks which XAML section to reveal from the LobbyPopType
 * given to the constructor, keeping the lobby id and, when it is a LobbyViewModel, the caller's
 * view model. The button handlers restart the lobby heartbeat timer, run a command or request on
 * that view model, and then close the popup. For the role choice, boss and play set User_Type, and
 * OK registers a one-shot MessagingCenter handler that opens a LobbyPopPage once the view model
 * reports the queue event. The notice section is editable or read-only depending on the view
 * model's User_Type.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Extensions;
using Voice.ViewModels;
using Voice.Helpers;
using System.Collections.Generic;
using Voice.Models;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MCPopPage : Rg.Plugins.Popup.Pages.PopupPage
    {


        public int Lobby_ID;
        public object viewModel;

        /// <summary>
        /// Stays -1 until boss or play is tapped, so OK_Clicked does nothing until the user picks
        /// one of the two roles.
        /// </summary>
        public int User_Type = -1;

        public enum LobbyPopType
        {
            UPMIC,
            CSUPMIC,
            CSDOWNMIC,
            CSFORBIDDEN,
            NOTICE

        }

        /// <summary>
        /// lobby_id is stored for every type, but bindingContext is kept only when it is a
        /// LobbyViewModel; otherwise viewModel stays null.
        /// </summary>
        public MCPopPage(LobbyPopType actiontype,int lobby_id=0,object bindingContext=null)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            switch(actiontype){
                case LobbyPopType.CSUPMIC:
                    Lobby_ID = lobby_id;
                    layUpMicCs.IsVisible = true;
                    break;
                case LobbyPopType.CSDOWNMIC:
                    Lobby_ID = lobby_id;
                    layCSDownMic.IsVisible = true;
                    break;
                case LobbyPopType.CSFORBIDDEN:
                    Lobby_ID = lobby_id;
                    layCSForbidden.IsVisible = true;
                    break;
                    case LobbyPopType.UPMIC:
                    Lobby_ID = lobby_id;
                    layUpMic.IsVisible = true;
                    break;
                case LobbyPopType.NOTICE:
                    Lobby_ID = lobby_id;
                    // The notice text is filled only when a LobbyViewModel with a non-null Lobby
                    // is passed; otherwise layNotice is shown with its XAML defaults.
                    if((bindingContext != null && bindingContext is Voice.ViewModels.LobbyViewModel) &&( ((LobbyViewModel)bindingContext).Lobby != null)) {

                        // A view model User_Type of 3 gets the editor prefilled with the current
                        // notice and a publish button, and every other value gets a read-only
                        // label.
                        if(((LobbyViewModel)bindingContext).User_Type == 3) {
                            noticetext_layout.IsVisible = false;
                            editInfo.Text = ((LobbyViewModel)bindingContext).Lobby.notice;
                            noticetext_frame.IsVisible = true;
                            btnNotice.IsVisible = true;
                        }
                        else {
                            btnNotice.IsVisible = false;
                            noticetext_frame.IsVisible = false;
                            noticetext_label.Text = ((LobbyViewModel)bindingContext).Lobby.notice;
                            noticetext_layout.IsVisible = true;
                        }
                    }
                    layNotice.IsVisible = true;
                    break;
            }
            if(bindingContext != null && bindingContext is LobbyViewModel) {
                // Assigning both makes the XAML bindings and the handlers' casts of viewModel use
                // the same object.
                BindingContext = viewModel = bindingContext;
               
            }
        }

        /// <summary>
        /// The tapped button is highlighted and the other is greyed, so only one role looks
        /// selected at a time.
        /// </summary>
        private void boss_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            boss.BackgroundColor = Color.FromHex("#2C9EFF");
            play.BackgroundColor = Color.FromHex("#d7d7d7");
            User_Type = 0;
        }

        private void play_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            play.BackgroundColor = Color.FromHex("#2C9EFF");
            boss.BackgroundColor = Color.FromHex("#d7d7d7");
            User_Type = 1;
        }

        private void OK_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            if (this.User_Type == 0) {
                // Removing any earlier subscription first keeps at most one handler for this page
                // and message.
                MessagingCenter.Unsubscribe<LobbyViewModel>(
                    this, "BOSSINLOBBYQUEUE");
                // The handler is registered before the command runs, so a message sent during
                // Execute is not missed. It unsubscribes itself so it fires once, then opens
                // LobbyPopPage with mode 1.
                MessagingCenter.Subscribe<LobbyViewModel>(this, "BOSSINLOBBYQUEUE", (sendr) => {
                    MessagingCenter.Unsubscribe<LobbyViewModel>(
                        this, "BOSSINLOBBYQUEUE");
                    var page = new LobbyPopPage(viewModel, 1);
                    Navigation.PushPopupAsync(page);
                },null);
                
                
                ((LobbyViewModel)viewModel).bossInLobbyCommand.Execute(null);
                // Closing the popup does not remove the subscription, so this page instance keeps
                // listening until the message arrives.
                Navigation.PopPopupAsync();
            }
            else if (this.User_Type == 1) {
                MessagingCenter.Unsubscribe<LobbyViewModel>(
                    this, "GODINLOBBYQUEUE");
                MessagingCenter.Subscribe<LobbyViewModel>(this, "GODINLOBBYQUEUE", (sendr) => {
                    MessagingCenter.Unsubscribe<LobbyViewModel>(
                        this, "GODINLOBBYQUEUE");
                    // The play path opens LobbyPopPage with mode 0, the opposite of the boss path.
                    var page = new LobbyPopPage(viewModel, 0);
                    Navigation.PushPopupAsync(page);
                }, null);
                

                ((LobbyViewModel)viewModel).godInLobbyCommand.Execute(null);
                Navigation.PopPopupAsync();
            }
        }

        private void btnCSUPMIC_YES_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();

            ((LobbyViewModel)viewModel).csInLobbyCommand.Execute(null);
            Navigation.PopPopupAsync();
        }

        private void btnCSUPMIC_NO_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            Navigation.PopPopupAsync();
        }

        private void btnNotice_Cancle(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            Navigation.PopPopupAsync();
        }

        async void btnNotice_OK(object sender, EventArgs e)
        {
            // Taps within 400 ms of the last one are ignored, which stops double submits.
            if (Helper.IsFastClick(400))
            {
                return;
            }
            // Empty or whitespace-only text is ignored silently and the popup stays open.
            if (editInfo.Text != null && editInfo.Text.Trim().Length > 0)
            {
                LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
                // The trimmed text is checked against the block-word list from settings, and any
                // match shows a toast and stops before a request is sent.
                ContentCheck check = new ContentCheck(new WordsLibrary(Settings.BlockWord));
                List<string> list = check.FindSensitiveWords(editInfo.Text.Trim());
                if (list != null && list.Count > 0)
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("包含非法字符");
                    return;
                }
                // The button is disabled and its caption changed while the request is awaited,
                // which prevents duplicate posts.
                Button btn = (Button)sender;
                btn.IsEnabled = false;
                btn.Text = "发布中.....";

                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add("user_id", ((LobbyViewModel)viewModel).UserData.user_id.ToString());
                postData.Add("notice", editInfo.Text.Trim());
                // Success closes the popup. On failure the button's caption and enabled state are
                // restored so the user can retry.
                if (await ((LobbyViewModel)viewModel).ExecuteNoticeAddCommand(postData))
                {
                    Navigation.PopPopupAsync();
                }
                else{
                    btn.Text = "确定发布";
                    btn.IsEnabled = true;
                }
            }        
            
            
        }


        private void FloatOff_Tapped(object sender, EventArgs e)
        {
            // Unlike the other close handlers, this one does not restart the heartbeat timer.
            Navigation.PopPopupAsync();
        }

        
    }
}
