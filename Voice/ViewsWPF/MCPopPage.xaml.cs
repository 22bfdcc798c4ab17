/*
 * A modal popup for lobby mic actions and notice editing: the constructor makes one prepared
 * layout visible according to the requested popup type, and the button handlers act on the shared
 * LobbyViewModel. Each handler restarts the lobby heartbeat ticket, runs a view-model command, and
 * closes the popup; a notice click rejected by the fast-click guard returns before the restart.
 * The OK handler does nothing unless the caller sets User_Type to 0 or 1 after construction.
 */
using System;
using System.Collections.Generic;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace Voice.ViewsWPF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MCPopPage : PopupPage
	{
		/// <summary>
		/// Selects the layout the constructor shows; NOTICE and NOTICE_NEW both open the same
		/// notice layout.
		/// </summary>
		public enum LobbyPopType
		{
			UPMIC = 0,
			DOWNMIC = 1,
			CSUPMIC=2,
			CSDOWNMIC=3,
			CSFORBIDDEN=4,
			NOTICE=5,
			NOTICE_NEW = 6
		}
		public int Lobby_ID = 0;
		public object viewModel;
        /// <summary>
        /// Stays -1 unless set after construction, and OK_Clicked only acts on 0 or 1.
        /// </summary>
        public int User_Type = -1;
        public MCPopPage (LobbyPopType actiontype, int lobby_id = 0, object bindingContext = null)
		{
			InitializeComponent ();
			NavigationPage.SetHasNavigationBar(this, false);
			NavigationPage.SetHasBackButton(this, false);
			// Any other binding context is ignored, leaving viewModel null, while every handler
			// casts viewModel to LobbyViewModel.
			if (bindingContext != null && bindingContext is LobbyViewModel)
			{
				BindingContext = viewModel = (LobbyViewModel)bindingContext;
			}
			switch (actiontype)
			{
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
					layNotice.IsVisible = true;
					editInfo.Text = ((LobbyViewModel)viewModel).Lobby.notice;
					break;
				case LobbyPopType.NOTICE_NEW:
					Lobby_ID = lobby_id;
					// The editor is prefilled only when the context is a LobbyViewModel with a
					// non-null Lobby; otherwise it starts empty.
					if (bindingContext != null && bindingContext is LobbyViewModel && ((LobbyViewModel)bindingContext).Lobby!=null)
					{
						editInfo.Text = ((LobbyViewModel)bindingContext).Lobby.notice;
					}
					layNotice.IsVisible = true;
					break;

				case LobbyPopType.DOWNMIC:
					Lobby_ID = lobby_id;
					layDownMic.IsVisible = true;
					break;
			}
		}
		#region CS-----------------上麦下麦部分
		/// <summary>
		/// Waits for the view model's reply message before opening the queue window. User_Type 0
		/// opens it with argument 1 at 342 by 683, and User_Type 1 opens it with argument 0 at 342
		/// by 682.
		/// </summary>
		private void OK_Clicked(object sender, EventArgs e)
		{
			LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
			if (User_Type == 0)
			{
				//跳转队列显示
				MessagingCenter.Unsubscribe<LobbyViewModel>(this, "BOSSINLOBBYQUEUE");
				// Unsubscribing just before this keeps repeated clicks from stacking handlers, and
				// the handler unsubscribes itself so it runs once. It is registered before the
				// command runs so the reply cannot be missed.
				MessagingCenter.Subscribe<LobbyViewModel>(this, "BOSSINLOBBYQUEUE", (sendr) => {
					MessagingCenter.Unsubscribe<LobbyViewModel>(this, "BOSSINLOBBYQUEUE");
					//隐藏弹窗
                    Navigation.PopModalAsync();

                    WindowsParameter.IsWinLeft = false;
                    WindowsParameter.WinFlags = WinFlagsEnum.LobbyPage;
                    DependencyService.Get<IWPF>().OpenWindows(new LobbyQueueWPFPage(viewModel, 1), 342, 683);
                });
				((LobbyViewModel)viewModel).bossInLobbyCommand.Execute(null);
			}
			else if (User_Type == 1)
			{
				//跳转队列显示
				MessagingCenter.Unsubscribe<LobbyViewModel>(this, "GODINLOBBYQUEUE");
				MessagingCenter.Subscribe<LobbyViewModel>(this, "GODINLOBBYQUEUE", (sendr) => {
					MessagingCenter.Unsubscribe<LobbyViewModel>(this, "GODINLOBBYQUEUE");
					//隐藏弹窗
                    Navigation.PopModalAsync();
                    WindowsParameter.IsWinLeft = false;
                    WindowsParameter.WinFlags = WinFlagsEnum.LobbyPage;
                    DependencyService.Get<IWPF>().OpenWindows(new LobbyQueueWPFPage(viewModel, 0), 342, 682);
                });
				((LobbyViewModel)viewModel).godInLobbyCommand.Execute(null);
			}

		}
		/// <summary>
		/// Confirms the CS up-mic choice by running csInLobbyCommand, then closes.
		/// </summary>
		private void btnCSUPMIC_YES_Clicked(object sender, EventArgs e)
		{
			LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
			((LobbyViewModel)viewModel).csInLobbyCommand.Execute(null);
			Navigation.PopModalAsync();
		}
		#endregion
		/// <summary>
		/// Shared cancel handler: it only keeps the heartbeat alive and closes the popup.
		/// </summary>
		private void btnCancle(object sender, EventArgs e)
		{
			LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
			Navigation.PopModalAsync();
		}
		private async void  btnNotice_OK(object sender, EventArgs e)
		{
			// A second click within 400 of the last is dropped, so the notice is not posted twice.
			if (Helpers.Helper.IsFastClick(400))
				return;
			LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
			//编辑公告
			if (editInfo.Text==null || editInfo.Text.Length==0)
				return;
            //增加敏感词校验
            var replaceWordsDic = Settings.BlockWord;
			var words = new WordsLibrary(replaceWordsDic);
			var dictionary = new ContentCheck(words);
			// The trimmed text is matched against the blocked-word list from Settings; any match
			// shows an alert and leaves the popup open for editing.
			var find = dictionary.FindSensitiveWords(editInfo.Text.Trim());
			if (find != null && find.Count>0)
			{
				this.Navigation.PushModalAsync(new AlertPopPage(AlertPopPage.AlertPopType.MessageBox_OK, "", "包含非法字符"));
				return;
			}
			((Button)sender).IsEnabled = false;
			((Button)sender).Text = "发布中.....";
			// The button is disabled and relabelled before this, and it is never re-enabled
			// because the popup closes once the post completes.
			Dictionary<string, string> data = new Dictionary<string, string>();
			data.Add("user_id", ((LobbyViewModel)viewModel).UserData.user_id.ToString());
			data.Add("notice", editInfo.Text.Trim());
			// The notice is always posted with send set to "0".
			data.Add("send", "0");
			await ((LobbyViewModel)viewModel).ExecuteNoticeAddCommand(data);
			Navigation.PopModalAsync();
		   
		}
		
		/// <summary>
		/// Removes the current user from the lobby, closes the popup, then asks the WPF service to
		/// close the window named by the string passed to Close.
		/// </summary>
		private void btnDownMic_Clicked(object sender, EventArgs e)
		{
			LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
			var param = new Dictionary<string, int>();
			param.Add("user_id", ((LobbyViewModel)viewModel).UserData.user_id);
			((LobbyViewModel)viewModel).outlobbyCommand.Execute(param);
			Navigation.PopModalAsync();
			DependencyService.Get<IWPF>().Close("队列");
		}
	}
}
