/*
 * Handles taps, emoji panels, chat sending, one-tap gift sending and on-screen gift animations for
 * the boss order room page, working on the shared viewModel and named XAML elements. Seat taps
 * either toggle a seat's mute or open a user card. Chat text is masked for sensitive words before
 * SendCommand runs. Incoming gift messages go into giftShowingArr and are shown one at a time
 * through the IWPF gift window. A finished-window callback or a timed watchdog removes each one
 * and starts the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Voice.Controls.Touch;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    public partial class BossOrdersPage : ContentPage
    {
		/// <summary>
		/// Boss-seat tap. In mic-control mode, with a positive user id, it flips the seat's mute
		/// state and sends user_type 1. Otherwise it opens the user card, but only for ids above
		/// 1000. Ids from 1 to 1000 outside control mode do nothing. int.Parse throws if the tap
		/// Parameter is not numeric.
		/// </summary>
		void TapGestureRecognizer_Tapped_Boss(object sender, System.EventArgs e)
		{
			// Returns early when Helper.IsFastClick reports a repeat tap within the 400 ms window,
			// so one tap is not handled twice.
			if (Helper.IsFastClick(400))
			{
				return;
			}
			var seatUserId = ((TappedEventArgs)e).Parameter;
			if (this.control.Text == "控麦中" && seatUserId != null &&int.Parse(seatUserId.ToString()) > 0)
            {
				int mutetype=1;
				// The visibility of the seat's muteIcon is the only record of mute state. If it is
				// visible, the seat is unmuted: full opacity, icon hidden, MuteType 0. If not, the
				// seat is muted: 0.4 opacity, icon shown, MuteType 1.
				if (((Image)((Layout)sender).FindByName("muteIcon")).IsVisible)
				{
					((Layout)sender).Opacity = 1;
					((Image)((Layout)sender).FindByName("muteIcon")).IsVisible = false;
					mutetype = 0;
				}
				else
				{
					((Layout)sender).Opacity = 0.4;
					((Image)((Layout)sender).FindByName("muteIcon")).IsVisible = true;
					mutetype = 1;
				}
				Dictionary<string, int> postArgs = new Dictionary<string, int>();
				postArgs.Add("user_id", int.Parse(seatUserId.ToString()));
				postArgs.Add("user_type", 1);
				postArgs.Add("MuteType", mutetype);
				// The command gets the user id, user_type and MuteType as a Dictionary<string,
				// int>.
				viewModel.setAudioMuteCommand.Execute(postArgs);
				return;
			}
			else if(seatUserId != null && int.Parse(seatUserId.ToString()) > 1000)
            {
				PopupNavigation.Instance.PushAsync(new CardPopPage(int.Parse(seatUserId.ToString()), viewModel), true);
			}
		}
		/// <summary>
		/// Tap handler that never mutes. It only opens the user card for seat ids above 1000.
		/// </summary>
		void TapGestureRecognizer_Tapped_CS(object sender, System.EventArgs e)
        {
			if (Helper.IsFastClick(400))
			{
				return;
			}
			var seatUserId = ((TappedEventArgs)e).Parameter;
			if (seatUserId != null && int.Parse(seatUserId.ToString()) > 1000)
			{
				PopupNavigation.Instance.PushAsync(new CardPopPage(int.Parse(seatUserId.ToString()), viewModel), true);
			}
		}
		/// <summary>
		/// Same flow as the boss-seat handler, except the mute request sends user_type 2 instead of
		/// 1.
		/// </summary>
		void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
			if (Helper.IsFastClick(400))
			{
				return;
			}
			var seatUserId = ((TappedEventArgs)e).Parameter;
			if (this.control.Text == "控麦中" && seatUserId != null && int.Parse(seatUserId.ToString()) > 0)
			{
				int mutetype = 1;
				if (((Image)((Layout)sender).FindByName("muteIcon")).IsVisible)
                {
					((Layout)sender).Opacity = 1;
					((Image)((Layout)sender).FindByName("muteIcon")).IsVisible = false;
					mutetype = 0;
				}
				else
                {
					((Layout)sender).Opacity = 0.4;
					((Image)((Layout)sender).FindByName("muteIcon")).IsVisible = true;
					mutetype = 1;
				}
				Dictionary<string, int> postArgs = new Dictionary<string, int>();
				postArgs.Add("user_id", int.Parse(seatUserId.ToString()));
				postArgs.Add("user_type", 2);
				postArgs.Add("MuteType", mutetype);
				viewModel.setAudioMuteCommand.Execute(postArgs);
				return;
			}
			else if (seatUserId != null && int.Parse(seatUserId.ToString()) > 1000)
			{
				PopupNavigation.Instance.PushAsync(new CardPopPage(int.Parse(seatUserId.ToString()), viewModel), true);
			}
		}
        private void BtnCsOrder_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
			// Opens the order-sending modal for the current room id.
			Navigation.PushModalAsync(new SendOrdersPopPage(0, true,viewModel.Room.room_id));
		}
		#region 房间事件
		private void TapGestureRecognizer_Tapped_GiftView(object sender, EventArgs e)
		{
            // Closes the IWPF popup identified by an empty name. The gift, emoji and gift-view
            // toggles below make the same call after they change state.
            DependencyService.Get<IWPF>().ClosePop("");
        }
		/// <summary>
		/// Toggles the inline gift panel and always hides the emoji panel first, so only one of the
		/// two is open. On opening, it makes sure the boss is a recipient before building the gift
		/// page.
		/// </summary>
		private void GiftClicked(object sender, EventArgs e)
		{
			if (Helper.IsFastClick(400))
			{
				return;
			}
			this.RoomEmojiView.IsVisible = false;
			if (this.RoomGiftFrame.IsVisible)
			{
				this.RoomGiftFrame.IsVisible = false;
				this.RoomGiftFrame.Unfocus();
			}
			else
			{
				if (this.viewModel.BossInfo != null)
				{
					
					// Before adding the boss as a role-2 queue entry, it removes any Orders entry
					// with the same user_id. Because of this, repeated openings leave the boss in
					// the list once, at the end.
					RoomQueueData boss = new RoomQueueData
					{
						user_id = viewModel.BossInfo.user_id,
						nick_name = viewModel.BossInfo.nick_name,
						avatar_url = viewModel.BossInfo.avatar_url,
						role = 2
					};
					var bosserChe = viewModel.Orders.FirstOrDefault(p => p.user_id == viewModel.BossInfo.user_id);
					if (bosserChe != null)
					{
						viewModel.Orders.Remove(bosserChe);
					}
					viewModel.Orders.Add(boss);
				}
				var mypage = new LobbyGiftsPopPage(viewModel.Orders, viewModel.CsInfo,viewModel.Room.room_id, 0);
				// Only the gift page's BindingContext and Content are moved into RoomGiftFrame.
				// The page itself is never pushed.
				this.RoomGiftFrame.BindingContext = mypage.BindingContext;
				this.RoomGiftFrame.Content = mypage.Content;
				this.RoomGiftFrame.IsVisible = true;
				this.RoomGiftFrame.Focus();
			}
            DependencyService.Get<IWPF>().ClosePop("");
        }

		/// <summary>
		/// Toggles the emoji panel and always hides the gift frame, mirroring GiftClicked.
		/// </summary>
		private void Emoji_Clicked(object sender, EventArgs e)
		{
			if (Helper.IsFastClick(400))
			{
				return;
			}
			this.RoomGiftFrame.IsVisible = false;
			if (this.RoomEmojiView.IsVisible)
			{
				this.RoomEmojiView.IsVisible = false;
			}
			else
			{
                this.RoomEmojiView.IsVisible = true;
			}
            DependencyService.Get<IWPF>().ClosePop("");
        }

		void TapGestureRecognizer_Tapped_Gift(object sender, System.EventArgs e)
		{
			if (Helper.IsFastClick(400))
			{
				return;
			}
			if (RoomGiftView.IsVisible)
			{
				RoomGiftView.IsVisible = false;
			}
			else
			{
				RoomGiftView.IsVisible = true;
			}
            DependencyService.Get<IWPF>().ClosePop("");
        }

		void TapGestureRecognizer_Tapped_4(object sender, EventArgs e)
		{
		}

		void Emoji_Tapped(object sender, System.EventArgs e)
		{
			if (Helper.IsFastClick(400))
			{
				return;
			}
			// Appends the tapped emoji text to the current entry text, then refocuses the entry
			// and closes the panel.
			ChatEntry.Text = ChatEntry.GetTextBefore() + ((TappedEventArgs)e).Parameter.ToString();
			ChatEntry.Focus();
			RoomEmojiView.IsVisible = false;
		}

        /// <summary>
        /// Emoji tab selector. It resets every sibling tab to the idle color and highlights the
        /// sender. Then it shows only the matching panel of the four. The next three handlers
        /// follow the same pattern for their own panels.
        /// </summary>
        void Emoji_Inter(object sender, System.EventArgs e)
        {
			if (Helper.IsFastClick(400))
			{
				return;
			}
			foreach (View child in ((Layout<View>)((StackLayout)sender).Parent).Children)
			{
				child.BackgroundColor = Color.FromHex("#202024");
			}
			((StackLayout)sender).BackgroundColor = Color.FromHex("#2b2c30");
			emoji_custom_inter.IsVisible = true;
			emoji_apple.IsVisible = false;
			emoji_custom.IsVisible = false;
			emoji_custom_bee.IsVisible = false;
		}

		void Emoji_Apple(object sender, System.EventArgs e)
		{
			if (Helper.IsFastClick(400))
			{
				return;
			}
			foreach (View child in ((Layout<View>)((StackLayout)sender).Parent).Children)
			{
				child.BackgroundColor = Color.FromHex("#202024");
			}
			((StackLayout)sender).BackgroundColor = Color.FromHex("#2b2c30");
			emoji_custom_inter.IsVisible = false;
			emoji_apple.IsVisible = true;
			emoji_custom.IsVisible = false;
			emoji_custom_bee.IsVisible = false;
		}

        void Emoji_Custom(object sender, System.EventArgs e)
		{
			if (Helper.IsFastClick(400))
			{
				return;
			}
			foreach (View child in ((Layout<View>)((StackLayout)sender).Parent).Children)
			{
				child.BackgroundColor = Color.FromHex("#202024");
			}
			((StackLayout)sender).BackgroundColor = Color.FromHex("#2b2c30");
			emoji_custom_inter.IsVisible = false;
			emoji_apple.IsVisible = false;
			emoji_custom.IsVisible = true;
			emoji_custom_bee.IsVisible = false;
		}

		void Emoji_Custom_Bee(object sender, System.EventArgs e)
		{
			if (Helper.IsFastClick(400))
			{
				return;
			}
			foreach (View child in ((Layout<View>)((StackLayout)sender).Parent).Children)
			{
				child.BackgroundColor = Color.FromHex("#202024");
			}
			((StackLayout)sender).BackgroundColor = Color.FromHex("#2b2c30");
			emoji_custom_inter.IsVisible = false;
			emoji_apple.IsVisible = false;
			emoji_custom.IsVisible = false;
			emoji_custom_bee.IsVisible = true;
		}

		/// <summary>
		/// Sends a custom-emoji message whose Link and Gift_extra both carry the tapped link. If
		/// Parameter is null, ToString throws, and the empty catch swallows it, so nothing is sent
		/// and the panel stays open.
		/// </summary>
		void Emoji_Custom_Tapped(object sender, System.EventArgs e)
		{
			if (Helper.IsFastClick(400))
			{
				return;
			}
			try
			{
				var link = ((TappedEventArgs)e).Parameter.ToString();
				if (link != null)
				{
					MessageBody message = new MessageBody { Type = MessageService.BODY_TYPE_CUSTOMEMOJI_MESSAGE, Content = "[图片]", Link = link??"", Gift_extra=link??"" };
					viewModel.SendCommand.Execute(message);
					this.RoomEmojiView.IsVisible = false;
				}

			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Shared send path for the send button and Enter. It does nothing when the entry is empty.
		/// </summary>
		void ChatEntry_Click(object sender, System.EventArgs e)
		{
			if (Helper.IsFastClick(400))
			{
				return;
			}
			if (this.ChatEntry.GetTextBefore() != null && this.ChatEntry.GetTextBefore().Length>0)
			{
				// The search runs on the trimmed text, but the replacement runs on the untrimmed
				// text. Matches are overwritten with '*' in the entry before it is read again.
				List<string> list = check.FindSensitiveWords(this.ChatEntry.GetTextBefore().Trim());
				if (list != null && list.Count > 0)
				{
					ChatEntry.Text=check.SensitiveWordsReplace(this.ChatEntry.GetTextBefore(), '*');
				}
				// OutGoingText is read back from the entry after masking, and SendCommand takes no
				// parameter. The view model therefore has to send from OutGoingText.
				this.viewModel.OutGoingText = this.ChatEntry.GetTextBefore().Trim();
				this.viewModel.SendCommand.Execute(null);
				initChatView();
			}
		}
		/// <summary>
		/// Resets the chat area after sending: it hides the gift and emoji panels and puts focus
		/// back on the entry.
		/// </summary>
		void initChatView()
		{
            this.RoomGiftFrame.IsVisible = false;
            this.RoomEmojiView.IsVisible = false;
            this.ChatEntry.Focus();
        }
        void ChatEntry_Completed(object sender, System.EventArgs e)
		{
			// Goes through the same debounce as ChatEntry_Click, so an Enter press right after a
			// button click is ignored.
			ChatEntry_Click(sender, e);
        }

        /// <summary>
        /// labQueue.TabIndex serves as an open/closed flag for the queue window: 0 means closed, 1
        /// means open. A new QueuePopPage is built on every tap, including the tap that closes the
        /// window, which is closed by its title.
        /// </summary>
        void QueueClicked(object sender, EventArgs e)
		{
            if (Helper.IsFastClick(400))
            {
                return;
            }
            QueuePopPage content = new QueuePopPage(this, BindingContext);
			if (this.labQueue.TabIndex == 0)
			{
				this.labQueue.TabIndex = 1;
                DependencyService.Get<IWPF>().OpenWindows(content, 342, 682, 0, 3, 0,-1,-1,false,"-1",true, false, false);
            }
			else
			{
				DependencyService.Get<IWPF>().Close("尊享下单队列", content, false, false);
				this.labQueue.TabIndex = 0;
			}
		}
		void CloseBtn(object sender, System.EventArgs e)
		{
		}
		#endregion
		/// <summary>
		/// One-tap gift to everyone in the room. If Settings.IsAkeygifts is set, it sends at once.
		/// Otherwise it asks for confirmation first and sends only on a yes.
		/// </summary>
		async void OneGifs_Tapped(object sender, System.EventArgs e)
		{
			if (Helper.IsFastClick(500))
			{
				return;
			}

			if (Settings.IsAkeygifts)
			{

				// Recipients are every Orders user other than the current user. CsInfo is added
				// when it is set, has a positive id and is not the current user. The boss is added
				// under the same rules, but only when it is not already in Orders. Example: Orders
				// ids {5, 7}, self 7, CS 9, boss 5 gives to_users "5,9".
				IList<int> touser = new List<int>();
				foreach (var item in this.viewModel.Orders)
				{
					if (item.user_id != this.viewModel.UserData.user_id)
						touser.Add(item.user_id);
				}
				if(this.viewModel.CsInfo!=null && this.viewModel.CsInfo.user_id > 0 && this.viewModel.CsInfo.user_id != this.viewModel.UserData.user_id)
				{
					touser.Add(this.viewModel.CsInfo.user_id);
				}
				if (this.viewModel.BossInfo != null && this.viewModel.BossInfo.user_id > 0 && this.viewModel.BossInfo.user_id != this.viewModel.UserData.user_id && this.viewModel.Orders.FirstOrDefault(p => p.user_id == this.viewModel.BossInfo.user_id) == null)
				{
					touser.Add(this.viewModel.BossInfo.user_id);
				}
				// With no recipients, it shows an alert and sends nothing.
				if (touser.Count == 0)
				{
					Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "没有可以赠送的人"));
					return;
				}
				var strToUser = string.Join(",", touser);

				Dictionary<string, string> postArgs = new Dictionary<string, string>();
				postArgs.Add("to_users", strToUser);
				postArgs.Add("product_id", "47");
				postArgs.Add("product_count", "1");
				postArgs.Add("room_id", this.viewModel.Room.room_id.ToString());
				postArgs.Add("send_type", "0");
				postArgs.Add("send_user_type", "2");
				// A new LobbyGiftsPopViewModel is created only to run its SendGiftsCommand with
				// the string arguments.
				var vm = new LobbyGiftsPopViewModel();
				vm.SendGiftsCommand.Execute(postArgs);


			}
			else
			{
				AlertPopPage asd = new AlertPopPage("Akeygifts_OK", "", "给座位上所有人赠送礼物");
				// The confirm-path handler rebuilds the same recipient list when the answer
				// arrives, so it reflects the room state at that moment, not at the time of the
				// tap.
				asd.Result += (object sender1, bool answer) =>
				{
					if (answer)
					{
						IList<int> touser = new List<int>();
						foreach (var item in this.viewModel.Orders)
						{
							if (item.user_id != this.viewModel.UserData.user_id)
								touser.Add(item.user_id);
						}
						if (this.viewModel.CsInfo != null && this.viewModel.CsInfo.user_id > 0 && this.viewModel.CsInfo.user_id != this.viewModel.UserData.user_id)
						{
							touser.Add(this.viewModel.CsInfo.user_id);
						}
						if (this.viewModel.BossInfo != null && this.viewModel.BossInfo.user_id > 0 && this.viewModel.BossInfo.user_id != this.viewModel.UserData.user_id && this.viewModel.Orders.FirstOrDefault(p => p.user_id == this.viewModel.BossInfo.user_id) == null)
						{
							touser.Add(this.viewModel.BossInfo.user_id);
						}
						if (touser.Count == 0)
						{
							Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "没有可以赠送的人"));
							return;
						}
						var strToUser = string.Join(",", touser);

						Dictionary<string, string> postArgs = new Dictionary<string, string>();
						postArgs.Add("to_users", strToUser);
						postArgs.Add("product_id", "47");
						postArgs.Add("product_count", "1");
						postArgs.Add("room_id", this.viewModel.Room.room_id.ToString());
						postArgs.Add("send_type", "0");
						postArgs.Add("send_user_type", "2");
						var vm = new LobbyGiftsPopViewModel();
						vm.SendGiftsCommand.Execute(postArgs);
					}
				};
				Navigation.PushModalAsync(asd);
			}
		}
		void Off_Tapped(object sender, System.EventArgs e)
		{
			this.selectnum.IsVisible = false;
		}

		/// <summary>
		/// Highlights the pressed item among its siblings. It reacts only to the Pressed touch type
		/// and casts every sibling to StackLayout.
		/// </summary>
		void TouchEffect_TouchAction(object sender, TouchActionEventArgs args)
		{
			if (args.Type == TouchActionType.Pressed)
			{
				foreach (View child in ((Layout<View>)((StackLayout)sender).Parent).Children)
				{
					((StackLayout)child).BackgroundColor = Color.FromHex("#2F3035");
				}
				((StackLayout)sender).BackgroundColor = Color.FromHex("#1A1B1E");
			}
		}

		/// <summary>
		/// Stores the tapped queue entry as the picker selection, shows its nick_name and closes
		/// the picker list. A null Parameter is ignored.
		/// </summary>
		void Selected_Tapped(object sender, System.EventArgs e)
		{
			if (((TappedEventArgs)e).Parameter != null)
			{
				this.viewModel.PickerSelectedItem = (RoomQueueData)((TappedEventArgs)e).Parameter;
				this.pickertext.Text = viewModel.PickerSelectedItem.nick_name;
				this.selectnum.IsVisible = false;
			}
		}

		void SelectedNum_Tapped(object sender, System.EventArgs e)
		{
			if (this.selectnum.IsVisible)
			{
				this.selectnum.IsVisible = false;
			}
			else
			{
				this.selectnum.IsVisible = true;
			}
		}

		void TapGestureRecognizer_Tapped_5(object sender, System.EventArgs e)
		{

		}
		/// <summary>
		/// Reacts to every touch action type, not only presses. It clears all sibling backgrounds
		/// and highlights the sender.
		/// </summary>
		void TouchEffect1_TouchAction(object sender, TouchActionEventArgs args)
		{
			foreach (View child in ((Layout<View>)((StackLayout)sender).Parent).Children)
			{
				(child as StackLayout).BackgroundColor = Color.Transparent;
			}
			((StackLayout)sender).BackgroundColor = Color.FromHex("#38E7EAF0");
		}

		void UserGift_Clicked(object sender, System.EventArgs e)
		{
		}


		void Room_Clicked(object sender, System.EventArgs e)
		{
		}


		void ToUserGift_Clicked(object sender, System.EventArgs e)
		{
		}

		//动画
		void OnTranslate(object sender, EventArgs e)
		{
			// Returns without moving the box when _isAnimate is set.
			if (this._isAnimate)
			{
				return;
			}
			// Jumps the box to +800 at once, then starts an 11-second linear slide to -800, so the
			// box crosses from the right edge to the left.
			this.giftbox.TranslationX = 800;
			this.giftbox.TranslateTo(-800, 0, 11000, Easing.Linear);

		}

        /// <summary>
        /// Entry banner: it becomes visible and slides to X=720 over 300 ms. A one-shot 1.5 s timer
        /// then starts a 100 ms fade and moves it to X=1020. The timer stops because the callback
        /// returns false.
        /// </summary>
        async void EnteredRoom(object sender, EventArgs e)
        {
			this.inroom.Opacity = 1;
			await this.inroom.TranslateTo(720, 0, 300, Easing.Linear);
			Device.StartTimer(TimeSpan.FromMilliseconds(1500), () =>
			{
				this.inroom.FadeTo(0, 100, Easing.Linear);
				this.inroom.TranslationX = 1020;
				return false;
			});
        }
		#region 数字表情
		//数字表情
		void Emoji_Number_Tapped(object sender, System.EventArgs e)
		{
			if (Helper.IsFastClick(400))
			{
				return;
			}
			try
			{
				var link = ((TappedEventArgs)e).Parameter.ToString();
				if (link != null)
				{
					MessageBody message = new MessageBody { Type = MessageService.BODY_TYPE_NUMBEREMOJI_MESSAGE, Content = "[数字图片]", Link = link ?? "" };
					viewModel.SendCommand.Execute(message);
					this.RoomEmojiView.IsVisible = false;
				}

			}
			catch (Exception)
			{
			}
		}
		#endregion

		#region 礼物炫耀
		/// <summary>
		/// FIFO queue of gift messages waiting to be shown. The head is the one currently on screen
		/// until it is removed by the finish callback, a show failure or the watchdog.
		/// </summary>
		List<MessageData> giftShowingArr = new List<MessageData>();
        /// <summary>
        /// True while a gift window is in progress. New messages are only queued while it is set.
        /// </summary>
        bool isShowing = false;

        private System.Windows.Input.ICommand GiftShowMessageCommand
        {
            // Each read returns a new Command that wraps GiftShowMessage.
            get { return new Command<MessageData>(async arg => await GiftShowMessage(arg)); }
        }


        //显示下单礼物炫耀
        private async Task GiftShowMessage(MessageData arg)
        {
            // Only messages with a non-empty Content.Extra are considered. A message whose Extra
            // matches one already queued is dropped as a duplicate.
            if (arg != null && arg.Content != null && arg.Content.Extra != null && arg.Content.Extra.Length > 0)
            {
                if (arg != null && giftShowingArr.Count > 0 && giftShowingArr.Where(m => m.Content.Extra == arg.Content.Extra).Count() > 0)
                {
                    return;
                }
                giftShowingArr.Add(arg);
                // The gift is shown at once only when nothing is showing. Otherwise it waits until
                // CheckGiftAndContinueShowing reaches it.
                if (!isShowing)
                {
                    GiftShowMessage2(arg);
                }

            }
        }
        /// <summary>
        /// Watchdog counter in milliseconds. It is reset to 0 each time a gift starts showing.
        /// </summary>
        int iShowingStatusTime = 0;
        bool isShowingTimerRunning = false;
        //重置显示状态 定时器方式，若 ShowGiftWindow 失败则下一次执行
        private async Task ReIniGiftShowingStatus()
        {
            iShowingStatusTime = 0;
            // While a gift is showing or a timer already runs, it only resets the counter. This
            // keeps a single timer alive and extends it for each new gift.
            if (isShowing || isShowingTimerRunning)
            {
                return;
            }
            isShowingTimerRunning = true;
            Device.StartTimer(TimeSpan.FromMilliseconds(2000), () =>
            {
                if (iShowingStatusTime > 15000)
                {
                    if (giftShowingArr != null && giftShowingArr.Count > 0)
                    {
                        giftShowingArr.Remove(giftShowingArr.FirstOrDefault());
                    }
                    isShowing = false;
                    isShowingTimerRunning = false;
                    CheckGiftAndContinueShowing();
                    return false;
                }
                else
                {
                    iShowingStatusTime += 2001;
                    System.Console.WriteLine(System.String.Format("------ReIniGiftShowingStatus time:{0}---------", iShowingStatusTime));
                    return true;
                }
            });
        }

        private async Task GiftShowMessage2(MessageData arg)
		{
			// Shows nothing when the message has empty Content text.
			if (arg.Content.Content.Length > 0){
                // The watchdog is called before isShowing is set. On the first gift, the isShowing
                // check therefore passes and the timer starts.
                ReIniGiftShowingStatus();
                isShowing = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
					// The PC-specific asset is preferred whenever Gift_extra_PC is non-empty.
					// Otherwise Extra is used.
					string gift_url= arg.Content.Gift_extra_PC.Length > 0 ? arg.Content.Gift_extra_PC : arg.Content.Extra;
                    try
					{
                        // The source asset is URL-encoded into the query string.
                        // GiftShowMessageFinished decodes it from that string.
                        DependencyService.Get<IWPF>().ShowGiftWindow(Settings.ResUrl + "/gift/json/index.html?source=" + System.Net.WebUtility.UrlEncode(gift_url), 0
                            ,680, 680, this.Title,0,0,0,"");
                    }
                    catch (System.Exception)
					{
						System.Console.WriteLine("--------show gift error :"+ arg.Content.Extra);
						// On failure, the queued entry whose Extra or Gift_extra_PC equals the
						// chosen URL is removed, and the next gift is tried at once.
						var tmpObj=giftShowingArr.Where(m => (m.Content.Extra == gift_url)|| (m.Content.Gift_extra_PC == gift_url)).FirstOrDefault();
						if (tmpObj != null)
						{
							giftShowingArr.Remove(tmpObj);
						}
						CheckGiftAndContinueShowing();
					}
                });

            }

        }

        /// <summary>
        /// Completion callback that receives the URL of the finished gift window. It removes the
        /// matching queued message and continues with the next one.
        /// </summary>
        private void GiftShowMessageFinished(string arg)
        {
            if (!string.IsNullOrEmpty(arg) && arg.Contains("/gift/json/index.html?source="))
            {
                // Expects exactly one '=' in the URL. An '=' inside the source is percent-encoded
                // as %3D, so "…index.html?source=a%3Db" still splits into two parts and decodes to
                // "a=b".
                string[] arr = arg.Split('=');
                if (arr.Length == 2)
                {
                    var tmpObj = giftShowingArr.Where(m => (m.Content.Extra == System.Net.WebUtility.UrlDecode(arr[1])) || (m.Content.Gift_extra_PC == System.Net.WebUtility.UrlDecode(arr[1]))).FirstOrDefault();
                    if (tmpObj != null)
                    {
                        giftShowingArr.Remove(tmpObj);
                    }
                    CheckGiftAndContinueShowing();
                }
            }
        }

        //显示下一个礼物
        private void CheckGiftAndContinueShowing()
        {
            if (giftShowingArr.Count > 0)
            {
                GiftShowMessage2(giftShowingArr.FirstOrDefault());
            }
            else
            {
                isShowing = false;
            }
        }
        #endregion
    }
}
