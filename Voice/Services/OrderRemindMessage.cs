/*
 * Builds order and appointment notices and delivers most of them as a pair. One message goes to
 * the other user over the Agora RTM peer channel, followed by a server post; a mirrored copy is
 * kept only on this device through SqlDB and MessagingCenter. Hidden commands go to the peer only.
 * The public Send methods choose titles and text from the order status. The private senders then
 * wait for the shared clock offset, look up the peer's name and avatar (local cache first, then
 * UserService), and stamp each message with server-aligned times. Delivery failures are swallowed;
 * results come back as booleans or as a failure note written into the message's Alias_time.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Agora.Full.Forms;


namespace Voice.Services
{
	public class OrderRemindMessage
	{
		/// <summary>
		/// A member after an explicit value takes the next integer. PayWaitConfirm through
		/// PayCancle_boss are 1 to 4, PayRefunded is 7, and Enjoy_AppointCS_CSRefuse and
		/// Enjoy_AppointCS_BossCancel are 91 and 92. No member has the value 5, and inserting a
		/// member within a run shifts every member after it.
		/// </summary>
		public enum PAYOrderStatus
		{
			PayNoPay = 0,
			PayWaitConfirm,
			PayConfirm,
			PayComplete,
			PayCancle_boss,

			PayRefunding = 6,
			PayRefunded,
			PayLock = 8,
			PayServiceDone = 9,
			PayCancle_god = 41,

			Enjoy_AppointCS_BossAsk = 90,
			Enjoy_AppointCS_CSRefuse,
			Enjoy_AppointCS_BossCancel,
		}

		/// <summary>
		/// Static, so one offset (client minus server, in milliseconds) serves all instances, and
		/// -999999 is the unset mark the constructor checks. For example, a client clock at 10,500
		/// ms and a server at 10,000 ms give 500, so every stamp subtracts 500 ms.
		/// </summary>
		static long ClientTimeSubtractServerTime = -999999;
		public OrderRemindMessage()
		{
			// Read once at construction; SendOrderRemindMessage and SendAppointCSMessage return
			// false when it is null.
			UserInfo = new SqlDB().GetUserInfo();
			// The offset is fetched in the background; the senders wait for this fetch before
			// stamping messages.
			OffsetTask = Task.Run(async () =>
			{
				// The fetch runs only while the offset is unset, so later instances reuse the
				// value and get an already finished task.
				if (ClientTimeSubtractServerTime == -999999)
				{
					var TimeData = await new MessageService().GetServertime();
					ClientTimeSubtractServerTime = Helper.GetUnixTimeFromDateTimeMilliseconds(DateTime.Now) - TimeData;
				}
			});
		}
		UserInfoDB UserInfo;
		/// <summary>
		/// The senders await this task with exceptions ignored, so a failed offset fetch does not
		/// stop sending.
		/// </summary>
		Task OffsetTask;

		//发送“隐藏命令”消息
		async Task<bool> SendHiddenCommandMessageToFriend(MessageData messageData)
		{
			// Returns true when the server answers code 1 with at least one message, or when the
			// server returns null after RTM succeeded. It returns false in every other case,
			// including any exception.
			if (messageData == null)
			{
				return false;
			}
			try
			{
				MessageData NewMessageData = messageData;
				var Error = "";
				// The message JSON is Base64-encoded as UTF-8 before it goes over RTM.
				string tempStr = Helper.EncodeBase64(JsonConvert.SerializeObject(NewMessageData), "utf-8");
				if (AgoraServiceRTM.Current != null)
				{
					// The recipient id passes through ToString and uint.Parse, so a negative id
					// throws, lands in the catch and yields false.
					var SendResult = AgoraServiceRTM.Current.sendMessageToPeer(uint.Parse(NewMessageData.To_user_id.ToString()), tempStr, 0);
					// The server post happens only after RTM reports 0; any other result skips the
					// post and leaves a failure note.
					if (SendResult == 0)
					{
						//发送服务器
						MessagesDatas Response = await new MessageService().SendCommandMessageAsync(NewMessageData);
						if (Response != null)
						{
							if (Response.code == -1)
							{
								// Code -1 returns false without writing a failure note.
								return false;
							}
							else if (Response.code == 1)
							{
								var messages = Response.data.messages;
								if (messages != null && messages.Count > 0)
								{
									return true;
								}
								else
								{
									Error = "Messages ==null";
								}
							}
							else
							{
								Error = "Response.code :" + Response.code.ToString();
							}
						}
						else
						{
							Error = "Response==null--" + JsonConvert.SerializeObject(NewMessageData);
							return true;
						}
					}
					else
					{
						Error = "AgoraServiceRTM.Current.sendMessageToPeer!0";
					}
				}
				else
				{
					Error = "AgoraServiceRTM.Current = null";
				}
				// NewMessageData is the caller's own object, so this note in Alias_time is visible
				// to the caller.
				NewMessageData.Alias_time = "发送失败:" + Error;
			}
			catch (Exception)
			{

			}
			return false;
		}

		//发送订单提醒消息
		async Task<bool> SendOrderRemindMessageToFriend(MessageData messageData)
		{
			// Same flow and results as SendHiddenCommandMessageToFriend, except that the server
			// copy is posted through SendPrivateChatMessageAsync.
			if (messageData == null)
			{
				return false;
			}
			try
			{
				MessageData NewMessageData = messageData;
				var Error = "";
				string tempStr = Helper.EncodeBase64(JsonConvert.SerializeObject(NewMessageData), "utf-8");
				if (AgoraServiceRTM.Current != null)
				{
					var SendResult = AgoraServiceRTM.Current.sendMessageToPeer(uint.Parse(NewMessageData.To_user_id.ToString()), tempStr, 0);
					if (SendResult == 0)
					{
						//发送服务器
						MessagesDatas Response = await new MessageService().SendPrivateChatMessageAsync(NewMessageData);
						if (Response != null)
						{
							if (Response.code == -1)
							{
								return false;
							}
							else if (Response.code == 1)
							{
								var messages = Response.data.messages;
								if (messages != null && messages.Count > 0)
								{
									return true;
								}
								else
								{
									Error = "Messages ==null";
								}
							}
							else
							{
								Error = "Response.code :" + Response.code.ToString();
							}
						}
						else
						{
							Error = "Response==null--" + JsonConvert.SerializeObject(NewMessageData);
							return true;
						}
					}
					else
					{
						Error = "AgoraServiceRTM.Current.sendMessageToPeer!0";
					}
				}
				else
				{
					Error = "AgoraServiceRTM.Current = null";
				}
				NewMessageData.Alias_time = "发送失败:" + Error;

			}
			catch (Exception)
			{

			}
			return false;
		}
		/// <summary>
		/// Saves the message as the latest private chat message, then broadcasts it twice on
		/// MessagingCenter: first under XG_PUSH_TEXT_MESSAGE:Msg_type, then under that key plus
		/// both user ids. Only null input returns false; failures inside are swallowed and the
		/// method still returns true.
		/// </summary>
		bool SendOrderRemindMessageToME(MessageData messageData)
		{
			if (messageData == null)
			{
				return false;
			}
			try
			{
				new SqlDB().InsertPrivateChatLatestMessage(messageData);
				String MsgType = string.Format("{0}:{1}", MessageService.XG_PUSH_TEXT_MESSAGE, messageData.Msg_type);
				MessagingCenter.Send(new MessageService(), MsgType, messageData);
				// Min and Max make the key independent of direction: users 42 and 7 give a key
				// ending in :7:42 for messages either way, so one conversation listener receives
				// both.
				String Flag = string.Format("{0}:{1}:{2}", MsgType, Math.Min(messageData.User_id, messageData.To_user_id), Math.Max(messageData.User_id, messageData.To_user_id));
				MessagingCenter.Send(new MessageService(), Flag, messageData);
			}
			catch (Exception)
			{

			}
			return true;
		}

		/// <summary>
		/// The SendMessage calls are not awaited, so this returns true as soon as they start,
		/// before delivery and whatever the outcome. A status with no case here, such as
		/// PayRefunding, sends nothing and still returns true.
		/// </summary>
		public async Task<bool> SendOrderRemindMessage(String To_Users, PAYOrderStatus OrderStatus, string orderID = null, string OrderNO = "", string OrderPrice = "")
		{
			// To_Users is a comma-separated id list that SendMessage splits.
			if (String.IsNullOrEmpty(To_Users))
			{
				return false;
			}
			if (UserInfo == null)
			{
				return false;
			}
			string title1 = "";
			string Content1 = "";
			string title2 = "";
			string Content2 = "";
			switch (OrderStatus)
			{
				case PAYOrderStatus.PayNoPay:
					title1 = "有人给你下单了";
					Content1 = "对方给你下了订单，但还没有支付，找ta聊聊吧";
					title2 = "订单未支付";
					Content2 = "请在15分钟内付款，避免大神被其他人下单";
					// Extra arguments map by position to ExtraGod, FragmentGod, LinkGod,
					// ExtraToME, FragmentToME and LinkToME. Here the button label reaches
					// ExtraToME and the status name reaches LinkToME, on the local copy only.
					SendMessage(To_Users, title1, Content1, title2, Content2, "", "", "", "立即查看", "", "PayNoPay");
					break;
				case PAYOrderStatus.PayWaitConfirm:
					title1 = "有人给你下单了";
					Content1 = "对方给你下了订单，请尽快处理";
					title2 = "待接单";
					Content2 = "等待大神接单";
					// With three extra arguments, the label goes to ExtraGod, the empty string to
					// FragmentGod and the status name to LinkGod, so only the peer's message
					// carries them.
					SendMessage(To_Users, title1, Content1, title2, Content2, "处理订单", "", "PayWaitConfirm");
					break;
				case PAYOrderStatus.PayConfirm:
					title1 = "大神已接单";
					Content1 = "大神已接单，开始你们愉快的游戏体验吧！";
					title2 = "订单已经开始";
					Content2 = "订单已开始，请主动与老板联系并索要相关游戏信息，尽快开始服务";
					SendMessage(To_Users, title1, Content1, title2, Content2);
					break;
				case PAYOrderStatus.PayServiceDone:
					title1 = "服务完成";
					Content1 = "大神发起了服务完成，";
					title2 = "服务完成";
					Content2 = "你已发起服务完成，等待老板确认";
					SendMessage(To_Users, title1, Content1, title2, Content2, "去确认完成", "", "PayServiceDone");
					break;
				case PAYOrderStatus.PayComplete:
					title1 = "订单已完成";
					// OrderPrice must parse as a decimal, or Convert.ToDecimal throws and the
					// returned task faults. The format drops trailing zeros: "12.50" shows 12.5
					// and "30.00" shows 30.
					Content1 = "金额：" + string.Format("{0:0.##}", Convert.ToDecimal(OrderPrice)) + "币已到账。\r\n接单辛苦了，保持愉快心情，再接再厉，迎接更多订单吧！";
					title2 = "订单已完成";
					Content2 = "喜欢ta就关注ta以后一起玩耍吧";
					SendMessage(To_Users, title1, Content1, title2, Content2, "查看余额", "", "PayComplete");
					break;
				case PAYOrderStatus.PayCancle_god:
					title1 = "订单被拒绝";
					Content1 = "大神已拒绝该订单，订单金额已原路返还";
					title2 = "拒绝订单";
					Content2 = "你已拒绝此订单服务";
					SendMessage(To_Users, title1, Content1, title2, Content2);
					break;
				case PAYOrderStatus.PayCancle_boss:
					title1 = "订单取消";
					Content1 = "很抱歉，老板取消了你的订单";
					// The empty local title and text make SendMessage skip the local copy, so only
					// the other user is notified.
					title2 = "";
					Content2 = "";
					SendMessage(To_Users, title1, Content1, title2, Content2, "立即查看", "", "PayCancle_boss");
					break;
			}
			return true;

		}

		//发送“隐藏命令”
		public async Task<bool> SendAppointCSHiddenCommand(String To_Users, string commandType, string commandContent)
		{
			// Only "0" and "" are rejected here; any other value must convert with
			// Convert.ToInt32.
			if (To_Users == "0" || To_Users == "")
			{
				return false;
			}
			try { await OffsetTask; } catch (Exception) { }
			var NameAvatar = await GetUserNameAvatar(Convert.ToInt32(To_Users));
			// commandContent serves as both title and text, and commandType as the body type.
			// TotalMilliseconds is the client time in milliseconds minus the offset. Create_time
			// is Unix seconds minus offset/1000 with integer truncation, so an offset of 1,500 ms
			// subtracts 1 second.
			MessageData MData = new MessageData(new Message
			{
				User_id = UserInfo.user_id,
				To_user_id = Convert.ToInt32(To_Users),
				Content = new MessageBody
				{
					Title = commandContent,
					Content = commandContent,
					Type = commandType,
					TotalMilliseconds = Helper.GetUnixTimeFromDateTimeMilliseconds(DateTime.Now) - ClientTimeSubtractServerTime,
					Extra = "",
					Link = "",
					Fragment = ""
				},
				Msg_type = MessageService.MESSAGE_TYPE_HIDDEN,
				Room = MessageService.GetMessageRoom(Convert.ToInt32(To_Users), UserInfo.user_id),
				Create_time = int.Parse(Helper.GetUnixTimeFromDateTime(DateTime.Now).ToString()) - (int)(ClientTimeSubtractServerTime / 1000)
			});
			MData.User_name = UserInfo.nick_name;
			MData.User_avatar_url = UserInfo.avatar_url;
			MData.To_user_name = NameAvatar.name;
			MData.To_user_avatar_url = NameAvatar.avatar;
			MessageData messageData = MData;

			// The send result is ignored, and true is returned once sending has been attempted.
			await SendHiddenCommandMessageToFriend(messageData);
			return true;
		}

		//尊享下单"
		public async Task<bool> SendAppointCSMessage(String To_Users, PAYOrderStatus OrderStatus, String Room_ID = null)
		{
			// To_Users is treated as a single id, not split. SendAppointChatMessage is not
			// awaited, so this returns true before delivery.
			if (String.IsNullOrEmpty(To_Users))
			{
				return false;
			}
			if (UserInfo == null)
			{
				return false;
			}
			string title1 = "";
			string Content1 = "";
			string title2 = "";
			string Content2 = "";
			switch (OrderStatus)
			{
				case PAYOrderStatus.Enjoy_AppointCS_BossAsk:
					title1 = "尊享下单邀请";
					Content1 = "对方邀请你进入尊享下单";
					title2 = "尊享下单邀请";
					Content2 = "已经发送邀请，等待客服接单";
					// OrderStatus.ToString() becomes the link, Room_ID becomes the peer's Extra,
					// and "ShowButton" becomes the peer's Fragment. The local copy gets an empty
					// Extra and Fragment.
					SendAppointChatMessage(To_Users, title1, Content1, title2, Content2, OrderStatus.ToString(), Room_ID, "", "ShowButton");
					break;
				case PAYOrderStatus.Enjoy_AppointCS_CSRefuse:
					title1 = "邀请被拒绝";
					Content1 = "很抱歉，客服拒绝了尊享下单邀请";
					title2 = "拒绝邀请";
					Content2 = "你已经拒绝尊享下单邀请";
					SendAppointChatMessage(To_Users, title1, Content1, title2, Content2, OrderStatus.ToString());
					break;
				case PAYOrderStatus.Enjoy_AppointCS_BossCancel:
					title1 = "邀请被取消";
					Content1 = "很抱歉，老板取消了尊享下单邀请";
					title2 = "取消邀请";
					Content2 = "你已取消尊享下单邀请";
					SendAppointChatMessage(To_Users, title1, Content1, title2, Content2, OrderStatus.ToString());
					break;
			}
			return true;
		}

		//尊享下单"
		async Task<bool> SendAppointChatMessage(String toUser, string titleToGod, string ContentToGod, string TitleToME, string ContentToME,
			string link, string Extra = "", string ExtraToMe = "", String FragmentCS = "", String FragmentToME = "")
		{
			// Builds at most two BODY_TYPE_ENJOY_APPOINT_CS messages that share the link. The peer
			// message is sent when its title or text is non-empty, and the local copy is kept when
			// the local title or text is non-empty.
			if (toUser == "0" || toUser == "")
			{
				return false;
			}
			try { await OffsetTask; } catch (Exception) { }
			var godAvatar = await GetUserNameAvatar(Convert.ToInt32(toUser));
			if (titleToGod != "" || ContentToGod != "")
			{
				MessageData titleToGodMessageData = new MessageData(new Message
				{
					User_id = UserInfo.user_id,
					To_user_id = Convert.ToInt32(toUser),
					Content = new MessageBody
					{
						Title = titleToGod,
						Content = ContentToGod,
						Type = "BODY_TYPE_ENJOY_APPOINT_CS",
						TotalMilliseconds = Helper.GetUnixTimeFromDateTimeMilliseconds(DateTime.Now) - ClientTimeSubtractServerTime,
						Extra = Extra,
						Link = link,
						Fragment = FragmentCS
					},
					Msg_type = MessageService.MESSAGE_TYPE_CHAT,
					Room = MessageService.GetMessageRoom(Convert.ToInt32(toUser), UserInfo.user_id),
					Create_time = int.Parse(Helper.GetUnixTimeFromDateTime(DateTime.Now).ToString()) - (int)(ClientTimeSubtractServerTime / 1000)
				});
				titleToGodMessageData.User_name = UserInfo.nick_name;
				titleToGodMessageData.User_avatar_url = UserInfo.avatar_url;
				titleToGodMessageData.To_user_name = godAvatar.name;
				titleToGodMessageData.To_user_avatar_url = godAvatar.avatar;

				MessageData messageData = titleToGodMessageData;
				await SendOrderRemindMessageToFriend(messageData);
			}
			if (TitleToME != "" || ContentToME != "")
			{
				// The local copy swaps sender and recipient, so it appears to come from the other
				// user, with that user's name and avatar as sender.
				MessageData titleToMEMessageData = new MessageData(new Message
				{
					User_id = Convert.ToInt32(toUser),
					To_user_id = UserInfo.user_id,
					Content = new MessageBody
					{
						Title = TitleToME,
						Content = ContentToME,
						Type = "BODY_TYPE_ENJOY_APPOINT_CS",
						TotalMilliseconds = Helper.GetUnixTimeFromDateTimeMilliseconds(DateTime.Now) - ClientTimeSubtractServerTime,
						Extra = ExtraToMe,
						Link = link,
						Fragment = FragmentToME
					},
					Msg_type = MessageService.MESSAGE_TYPE_CHAT,
					Room = MessageService.GetMessageRoom(Convert.ToInt32(toUser), UserInfo.user_id),
					Create_time = int.Parse(Helper.GetUnixTimeFromDateTime(DateTime.Now).ToString()) - (int)(ClientTimeSubtractServerTime / 1000)
				});
				titleToMEMessageData.User_name = godAvatar.name;
				titleToMEMessageData.User_avatar_url = godAvatar.avatar;
				titleToMEMessageData.To_user_name = UserInfo.nick_name;
				titleToMEMessageData.To_user_avatar_url = UserInfo.avatar_url;

				MessageData messageData = titleToMEMessageData;
				// This copy is only stored and broadcast locally; it never goes over RTM or to the
				// server.
				SendOrderRemindMessageToME(messageData);
			}
			return true;
		}


		/// <summary>
		/// Splits To_Users on commas and handles each id other than "0" or empty in turn, so
		/// "12,0,,34" reaches users 12 and 34. Each recipient's peer send is awaited before the
		/// next recipient starts.
		/// </summary>
		async Task<bool> SendMessage(String To_Users, string titleToGod, string ContentToGod, string TitleToME, string ContentToME,
			string ExtraGod = "", String FragmentGod = "", String LinkGod = "", string ExtraToME = "", String FragmentToME = "", String LinkToME = "")
		{
			try { await OffsetTask; } catch (Exception) { }
			var ArrayToUsers = To_Users.Split(',');
			if (ArrayToUsers.Length == 0)
			{
				return false;
			}
			foreach (var toUser in ArrayToUsers)
			{
				if (toUser == "0" || toUser == "")
				{
					continue;
				}
				// Convert.ToInt32 throws on a non-numeric entry, which ends the loop and faults
				// the task; recipients already handled keep their messages.
				var godAvatar = await GetUserNameAvatar(Convert.ToInt32(toUser));
				if (titleToGod != "" || ContentToGod != "")
				{
					MessageData titleToGodMessageData = new MessageData(new Message
					{
						User_id = UserInfo.user_id,
						To_user_id = Convert.ToInt32(toUser),
						Content = new MessageBody
						{
							Title = titleToGod,
							Content = ContentToGod,
							Type = "BODY_TYPE_ACCOMPANY_SYSTEM_ORDER",
							TotalMilliseconds = Helper.GetUnixTimeFromDateTimeMilliseconds(DateTime.Now) - ClientTimeSubtractServerTime,
							Extra = ExtraGod,
							Fragment = FragmentGod,
							Link = LinkGod
						},
						Msg_type = MessageService.MESSAGE_TYPE_CHAT,
						Room = MessageService.GetMessageRoom(Convert.ToInt32(toUser), UserInfo.user_id),
						Create_time = int.Parse(Helper.GetUnixTimeFromDateTime(DateTime.Now).ToString()) - (int)(ClientTimeSubtractServerTime / 1000)
					});
					titleToGodMessageData.User_name = UserInfo.nick_name;
					titleToGodMessageData.User_avatar_url = UserInfo.avatar_url;
					titleToGodMessageData.To_user_name = godAvatar.name;
					titleToGodMessageData.To_user_avatar_url = godAvatar.avatar;

					MessageData messageData = titleToGodMessageData;
					await SendOrderRemindMessageToFriend(messageData);
				}
				if (TitleToME != "" || ContentToME != "")
				{
					MessageData titleToMEMessageData = new MessageData(new Message
					{
						User_id = Convert.ToInt32(toUser),
						To_user_id = UserInfo.user_id,
						Content = new MessageBody
						{
							Title = TitleToME,
							Content = ContentToME,
							Type = "BODY_TYPE_ACCOMPANY_SYSTEM_ORDER",
							TotalMilliseconds = Helper.GetUnixTimeFromDateTimeMilliseconds(DateTime.Now) - ClientTimeSubtractServerTime,
							Extra = ExtraToME,
							Fragment = FragmentToME,
							Link = LinkToME
						},
						Msg_type = MessageService.MESSAGE_TYPE_CHAT,
						Room = MessageService.GetMessageRoom(Convert.ToInt32(toUser), UserInfo.user_id),
						Create_time = int.Parse(Helper.GetUnixTimeFromDateTime(DateTime.Now).ToString()) - (int)(ClientTimeSubtractServerTime / 1000)
					});
					titleToMEMessageData.User_name = godAvatar.name;
					titleToMEMessageData.User_avatar_url = godAvatar.avatar;
					titleToMEMessageData.To_user_name = UserInfo.nick_name;
					titleToMEMessageData.To_user_avatar_url = UserInfo.avatar_url;

					MessageData messageData = titleToMEMessageData;
					SendOrderRemindMessageToME(messageData);
				}
			}
			return true;
		}


		/// <summary>
		/// Uses the local cache first and accepts an entry that has a name or an avatar. Otherwise
		/// it fetches the user from UserService with a forced refresh and caches that result. A
		/// null remote result or any exception yields a placeholder with the id, NoneAvatar.png and
		/// no name, and the placeholder is not cached.
		/// </summary>
		async Task<UserNameAvatar> GetUserNameAvatar(int UserId)
		{
			try
			{
				var sqlDB = new SqlDB();
				var NameAvatar = sqlDB.GetUserNameAvatar(UserId);
				if (NameAvatar != null)
				{
					if (NameAvatar.name != null || NameAvatar.avatar != null)
					{
						return NameAvatar;
					}
				}
				// ConfigureAwait(true) resumes on the captured context, the same as a plain await.
				var RemoteUserInfo = await new UserService().GetUserInfoByUserIDAsync(UserId, true).ConfigureAwait(true);
				if (RemoteUserInfo != null)
				{
					NameAvatar = new UserNameAvatar
					{
						id = RemoteUserInfo.user_id,
						name = RemoteUserInfo.nick_name,
						avatar = RemoteUserInfo.avatar_url
					};
					sqlDB.InsertOrUpdateUserNameAvatar(NameAvatar);
					return NameAvatar;
				}
			}
			catch (Exception)
			{

			}
			return new UserNameAvatar { id = UserId, avatar = "NoneAvatar.png" };
		}
	}
}
