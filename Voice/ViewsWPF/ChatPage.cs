/*
 * Drives the chat page's customer-service appointment flows: a user asking a service agent to take
 * an order, and the agent agreeing to or refusing that request from a chat message. Each flow
 * unsubscribes and then subscribes a one-shot MessagingCenter handler, makes its room call, and
 * then sends that same message with a room id, or 0 on failure, so the handler runs exactly once.
 * The four room counters in Settings decide whether a prompt about leaving the current room
 * appears first. AlertBox shows popups and forwards their OK/Cancel answer to
 * OkCancelResultAction, and the agree path attaches HasOtherRoomIDAlertResult to it.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
	public partial class ChatPage : ContentPage
	{
		private void FindCSCreateOrder_Clicked(object sender, EventArgs e)
		{
			var HasEnjoyRoom = Settings.HasEnjoyRoom;
			var HasSystemRoom = Settings.HasSystemRoom;
			var HasLobbyRoom = Settings.HasLobbyRoom;
			var HasCSRoom = Settings.HasCSRoom;
			var message = "";
			// A positive value in any of the four counters, for example HasLobbyRoom = 3, picks
			// the leave-room wording.
			if ( HasEnjoyRoom > 0 || HasSystemRoom > 0 || HasLobbyRoom > 0 || HasCSRoom > 0)
			{
				message = "退出当前房间找ta点单";
			}
			else
			{
				message = "邀请该客服对您进行尊享下单服务";
			}
			AlertPopPage popPage = new AlertPopPage("PublicMessageBoxZI_OK", "", message);
			popPage.Result += delegate (object sender1, bool e1)
			{
				if (e1)
				{
					QuitAllOtherRoomDeal();
					ViewModel.SendAppointCSMessageToCSCommand.Execute(null);
					// Unsubscribing before subscribing keeps at most one handler per page, so
					// repeated confirmations do not stack callbacks.
					MessagingCenter.Unsubscribe<MessageService, int>(this, "SendAppointCSMessage_Success");
					MessagingCenter.Subscribe<MessageService, int>(this, "SendAppointCSMessage_Success", (sender2, room_id) =>
					{
						// The handler removes itself on first delivery, so later messages with
						// this name are ignored.
						MessagingCenter.Unsubscribe<MessageService, int>(this, "SendAppointCSMessage_Success");
						if (room_id > 0)
						{
							// The message can arrive off the UI thread, so pushing the modal page
							// is marshalled to the main thread.
							Device.BeginInvokeOnMainThread(() => {
								ActionPopPage popPageaction = new ActionPopPage(ActionPopPage.ActionPopType.EnjoyAppointCSBossWaitAlert, room_id);
								Navigation.PushModalAsync(popPageaction);
							});
						}
					});
				}
			};

			Navigation.PushModalAsync(popPage);
		}

		/// <summary>
		/// Acts only on boss-ask messages. Extra holds the room id, an empty value gives 0, and a
		/// non-numeric value makes Convert.ToInt32 throw.
		/// </summary>
		public async System.Threading.Tasks.Task CsRefuseAppointOrderClick(MessageData message)
		{
			if (message != null && message.Content.Link == "Enjoy_AppointCS_BossAsk")
			{
				int Room_ID = string.IsNullOrEmpty(message.Content.Extra) ? 0 : Convert.ToInt32(message.Content.Extra);

				MessagingCenter.Unsubscribe<MessageService, int>(this, "APPOINTCS_CSINROOM_REFUSE_SUCCESS");
				// The handler is registered before the await below, so the message sent after
				// CSInRoomAsync reaches it.
				MessagingCenter.Subscribe<MessageService, int>(this, "APPOINTCS_CSINROOM_REFUSE_SUCCESS", (sender2, arg2) =>
				{
					MessagingCenter.Unsubscribe<MessageService, int>(this, "APPOINTCS_CSINROOM_REFUSE_SUCCESS");
					// A positive id sends the refusal notice and a hidden result of "0", then
					// leaves the room queue in the background.
					if (arg2 > 0)
					{
						orderRemindMessage.SendAppointCSMessage(message.User_id.ToString(), OrderRemindMessage.PAYOrderStatus.Enjoy_AppointCS_CSRefuse, null);
						orderRemindMessage.SendAppointCSHiddenCommand(message.User_id.ToString(), MessageService.BODY_TYPE_ENJOY_APPOINT_CS + "_CSResult", "0");

						// This is fire-and-forget: the task is discarded and any exception inside
						// it is not observed here.
						System.Threading.Tasks.Task _ = Task.Run(async () =>
						{
							await roomService.LeaveRoomQueueAsync(Room_ID, message.To_user_id, 0, true);
						});
					}
					else
					{
						AlertBox("已超时或老板已取消");
					}
				});

				// A null result or a room_id of 0 or less sends 0. HasCSRoom is reset to 0 on
				// every branch.
				RoomData objectdata = await roomService.CSInRoomAsync(Room_ID, true);
				if (objectdata != null)
				{
					if (objectdata.room_id > 0)
					{
						MessagingCenter.Send(new MessageService(), "APPOINTCS_CSINROOM_REFUSE_SUCCESS", objectdata.room_id);
						Settings.HasCSRoom = 0;
					}
					else
					{
						Settings.HasCSRoom = 0;
						MessagingCenter.Send(new MessageService(), "APPOINTCS_CSINROOM_REFUSE_SUCCESS", 0);
					}
				}
				else
				{
					Settings.HasCSRoom = 0;
					MessagingCenter.Send(new MessageService(), "APPOINTCS_CSINROOM_REFUSE_SUCCESS", 0);
				}
			}
		}

		public async System.Threading.Tasks.Task CsAgreeAppointOrderClick(MessageData message)
		{
			if (message == null)
			{
				return;
			}
			// Stored so that CsAgreeAppointCSOrderDeal, which may run later after a prompt, can
			// read the sender's user id.
			cellMessageData = message;
			if (message.Content.Link == "Enjoy_AppointCS_BossAsk")
			{
				MessagingCenter.Unsubscribe<MessageService, int>(this, "APPOINTCS_CSINROOM_SUCCESS");
				MessagingCenter.Subscribe<MessageService, int>(this, "APPOINTCS_CSINROOM_SUCCESS", (sender, roomID) =>
				{
					MessagingCenter.Unsubscribe<MessageService, int>(this, "APPOINTCS_CSINROOM_SUCCESS");
					if (roomID > 0)
					{
						CellRoom_ID = roomID;
						var HasEnjoyRoom = Settings.HasEnjoyRoom;
						var HasSystemRoom = Settings.HasSystemRoom;
						var HasLobbyRoom = Settings.HasLobbyRoom;
						var HasCSRoom = Settings.HasCSRoom;

						if (HasEnjoyRoom > 0 || HasSystemRoom > 0 || HasLobbyRoom > 0 || HasCSRoom > 0)
						{
							// Removing before adding leaves exactly one attachment of the handler,
							// however many times this runs.
							OkCancelResultAction -= HasOtherRoomIDAlertResult;
							OkCancelResultAction += HasOtherRoomIDAlertResult;
							AlertBox("退出当前房间进行接单", "PublicMessageBox_OKCancel");
						}
						else
						{
							CsAgreeAppointCSOrderDeal();
						}
					}
					else
					{
						// Detached so this plain alert's OK does not trigger the agree flow.
						OkCancelResultAction -= HasOtherRoomIDAlertResult;
						AlertBox("已超时或老板已取消");
					}
				});


				int Room_ID = string.IsNullOrEmpty(cellMessageData.Content.Extra) ? 0 : Convert.ToInt32(cellMessageData.Content.Extra);
				RoomData objectdata = await roomService.CSInRoomAsync(Room_ID, true);
				if (objectdata != null)
				{
					if (objectdata.room_id > 0)
					{
						MessagingCenter.Send(new MessageService(), "APPOINTCS_CSINROOM_SUCCESS", objectdata.room_id);
					}
					else
					{
						MessagingCenter.Send(new MessageService(), "APPOINTCS_CSINROOM_SUCCESS", 0);
					}
				}
				else
				{
					MessagingCenter.Send(new MessageService(), "APPOINTCS_CSINROOM_SUCCESS", 0);
				}
			}
		}

		/// <summary>
		/// Detaches itself first so only this prompt's answer counts. Cancel stops here, and
		/// continuing sends the agreement 1300 ms after QuitAllOtherRoomDeal completes.
		/// </summary>
		async void HasOtherRoomIDAlertResult(bool isContinue)
		{
			OkCancelResultAction -= HasOtherRoomIDAlertResult;
			if (!isContinue)
			{
				return;
			}

			await QuitAllOtherRoomDeal();
			// ContinueWith runs on the thread pool and its task is not awaited.
			Task.Delay(1300).ContinueWith(t => {
				CsAgreeAppointCSOrderDeal();
			});
		}

		async Task QuitAllOtherRoomDeal()
		{
			var HasEnjoyRoom = Settings.HasEnjoyRoom;
			var HasSystemRoom = Settings.HasSystemRoom;
			var HasLobbyRoom = Settings.HasLobbyRoom;
			var HasCSRoom = Settings.HasCSRoom;
		}

		/// <summary>
		/// Sends the hidden result "1" to the user in cellMessageData, which
		/// CsAgreeAppointOrderClick must set first.
		/// </summary>
		async Task CsAgreeAppointCSOrderDeal()
		{
			orderRemindMessage.SendAppointCSHiddenCommand(cellMessageData.User_id.ToString(), MessageService.BODY_TYPE_ENJOY_APPOINT_CS + "_CSResult", "1");
		}

		/// <summary>
		/// The popup's answer goes to whatever OkCancelResultAction holds when it closes, so
		/// callers attach their handler before calling this.
		/// </summary>
		private void AlertBox(string messagestr, string BoxType = "PublicMessageBox_OK")
		{
			AlertPopPage popPage = new AlertPopPage(BoxType, messagestr, "");
			popPage.Result += delegate (object sender1, bool e1)
			{
				if (OkCancelResultAction != null)
				{
					OkCancelResultAction.Invoke(e1);
				}
			};

			// On the main thread the application's main page pushes the popup; otherwise this
			// page's Navigation does it through BeginInvokeOnMainThread.
			if (MainThread.IsMainThread)
			{
				Application.Current.MainPage.Navigation.PushPopupAsync(popPage, true);
			}
			else
			{
				Device.BeginInvokeOnMainThread(() => {
					Navigation.PushPopupAsync(popPage, true);
				});

			}
		}
	}
}
