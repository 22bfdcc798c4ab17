/*
 * Drives the chat page's input toolbar: voice recording, picking an image, taking a photo, gifts,
 * emoji panels and text sending, plus timed playback of gift animations the user has received. The
 * toolbar panels share visibility flags and tab icon images. Opening one panel hides the others
 * and resets their icons, and initChatView collapses everything back to the unselected state.
 * Text, picked-image and gift sends first call GetBlackListItem, which sends a notice and aborts
 * the send when the partner is blacklisted. Typed text is filtered through a sensitive-word
 * checker that CheckWordIni builds on first use. Received gifts are gathered by the list overload
 * of ToGiftShowPage into the shared showGiftList and played one at a time by a one-second timer
 * through the string overload.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Plugin.AudioRecorder;
using Plugin.Media.Abstractions;
using Acr.UserDialogs;
using Voice.Services;
using Voice.Models;
using Voice.ViewModels;
using Voice.Helpers;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using System.Linq;
using Plugins.Toast;
using SQLite;
using static Voice.App;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// 广播组件的，文字聊天页面.
    /// </summary>
    public partial class ChatPage : ContentPage
    { 

        /// <summary>
        /// Toggles the voice panel. Opening it hides every other panel and starts recording only
        /// when a microphone is present. Closing it restores the icon and stops recording.
        /// </summary>
        private void Voice_clicked(object sender, EventArgs e)
        {
            // Clicks that IsFastClick(1000) rejects get a toast and return before any panel or
            // recorder state changes.
            if (Voice.Helpers.Helper.IsFastClick(1000))
            {
                Toast("点击太快了");
                return;
            }
            // A still-playing animation has its looping turned off and the recorder stopped. The
            // reference is then dropped so the next open does not reuse it.
            if (Animation != null && Animation.IsPlaying)
            {
                Animation.Loop = false;
                PcRecorder.Stop();
                Animation = null;
            }
            // Closing path: it returns before the microphone check, so a second click never
            // restarts recording.
            if (Voice_detail.IsVisible)
            {
                details.IsVisible = false;
                (Voice_Icon.Children[0] as Image).Source = "Assets/tabVoiceIcon.png";
                this.Voice_detail.IsVisible = false;
                Voice_Stop();
                return;
            }
            else
            {
                details.IsVisible = true;
                this.Voice_detail.IsVisible = true;
                (Voice_Icon.Children[0] as Image).Source = "Assets/tabVoiceIconS.png";
                (Image_Icon.Children[0] as Image).Source = "Assets/tabPhotoIcon.png";
                (Gifts_Icon.Children[0] as Image).Source = "Assets/tabGiftsIcon.png";
                (Emoji_Icon.Children[0] as Image).Source = "Assets/tabEmojiIcon.png";
                this.Image_detail.IsVisible = false;
                this.Phone_detail.IsVisible = false;
                this.LobbyGiftFrame.IsVisible = false;
                this.Emoji_detail.IsVisible = false;
                this.More_detail.IsVisible = false;


                // Without a microphone only offbtn stays visible next to the message, and
                // Voice_Pressed is never reached.
                if (!PcRecorder.HasMic())
                {

                    this.msgText.Text = "未发现录音设备或驱动程序未安装";
                    this.offbtn.IsVisible = true;
                    this.escbtn.IsVisible = false;
                    this.okbtn.IsVisible = false;
                    return;
                }
                // A microphone is present, so the cancel and confirm buttons replace offbtn before
                // recording starts.
                this.offbtn.IsVisible = false;
                this.escbtn.IsVisible = true;
                this.okbtn.IsVisible = true;

                this.msgText.Text = "正在录制语音...";
                Voice_Pressed();
            }

        }
        /// <summary>
        /// Closes the other panels and stops voice, then lets the user pick one JPG, JPEG or PNG
        /// file. It is sent as a single-item media list.
        /// </summary>
        async void Image_clicked(object sender, EventArgs e)
        {
            (Voice_Icon.Children[0] as Image).Source = "Assets/tabVoiceIcon.png";
            Voice_Stop();
            (Gifts_Icon.Children[0] as Image).Source = "Assets/tabGiftsIcon.png";
            (Emoji_Icon.Children[0] as Image).Source = "Assets/tabEmojiIcon.png";
            this.Emoji_detail.IsVisible = false;
            this.Voice_detail.IsVisible = false;
            this.Image_detail.IsVisible = false;
            this.Phone_detail.IsVisible = false;
            this.Gifts_detail.IsVisible = false;
            this.LobbyGiftFrame.IsVisible = false;
            //新的兼容方法
            string[] permit_type = new string[] { "JPG files (*.jpg)|*.jpg", "JPEG files (*.jpeg)|*.jpeg", "PNG files (*.png)|*.png" };

            // Each filter entry uses the "description|pattern" form, and only these three picture
            // types are offered.
            Plugin.FilePicker.Abstractions.FileData fileData = await Plugin.FilePicker.CrossFilePicker.Current.PickFile(permit_type);//按文件类型选择，提升速度
            // A null result means the picker was dismissed, so nothing is sent and the panels
            // simply stay closed.
            if (fileData == null)
            {
                return;//用户取消了选择
            }

            string file_path = fileData.FilePath;
            Console.WriteLine("wpf：select-image：：：file_path：" + file_path);

            // PreviewPath and Path both point at the picked file. Type Image tells
            // SendMediaCommand to treat the file as a picture.
            var mediaFileList = new List<MediaFile> { };
            mediaFileList.Add(new MediaFile()
            {
                PreviewPath = file_path,
                Path = file_path,
                Type = MediaFileType.Image,
            });
            var mediaFile = mediaFileList;

            // The blacklist check and the send run on the UI thread. When blocked,
            // GetBlackListItem has already issued the notice, so the lambda just returns.
            Device.BeginInvokeOnMainThread(() => {
                if (GetBlackListItem())
                {
                    return;
                }
                ViewModel.SendMediaCommand.Execute(mediaFile);
            });
        }
        /// <summary>
        /// Returns true when the permission is already Granted or becomes Granted after a request.
        /// A refusal returns false, and so does any exception, which is only logged.
        /// </summary>
        async Task<bool> CheckPermissionsAsync(Plugin.Permissions.Abstractions.Permission Permission)
        {
            try
            {
                var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Permission);
                if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    var results = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Permission);

                    //Best practice to always check that the key exists
                    if (results.ContainsKey(Permission))
                    {
                        // If the request result lacks the key, status keeps its earlier
                        // non-Granted value and the method returns false.
                        status = results[Permission];
                    }

                    if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Runs the permission checks on a thread-pool task so the click handler returns at once.
        /// The camera command runs only when both storage and camera are granted.
        /// </summary>
        void Phone_clicked(object sender, EventArgs e)
        {

            System.Threading.Tasks.Task.Run(async () =>
            { 
               
                // Both checks are awaited before either result is tested, so the camera request is
                // made even when storage was refused.
                bool hasStoragePermission = await CheckPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                
                bool hasPhotoPermission =  await CheckPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Camera);
                if (hasStoragePermission == false)
                {
                    return;
                }

                if (hasPhotoPermission == false)
                {
                    return;
                }

                // Executed on the Task.Run thread, unlike Image_clicked, which marshals its send
                // to the main thread.
                ViewModel.TakePhotosCommand.Execute(null);

            });

        }
        /// <summary>
        /// Shifts the page content back down first, then toggles the lobby gift frame.
        /// </summary>
        void Gifts_clicked(object sender, EventArgs e)
        {
            InputUnfocused(null, null);
            if (LobbyGiftFrame.IsVisible)
            {
                LobbyGiftFrame.IsVisible = false;
                (Gifts_Icon.Children[0] as Image).Source = "Assets/tabGiftsIcon.png";
            }
            else
            {
                // Gifts are reloaded on every open, before the frame becomes visible.
                ViewModel.LoadGiftsCommand.Execute(null);
                LobbyGiftFrame.IsVisible = true;
                (Gifts_Icon.Children[0] as Image).Source = "Assets/tabGiftsIconS.png";
                (Emoji_Icon.Children[0] as Image).Source = "Assets/tabEmojiIcon.png";
                this.Voice_detail.IsVisible = false;
                this.Image_detail.IsVisible = false;
                this.Phone_detail.IsVisible = false;
                this.Emoji_detail.IsVisible = false;
                (Voice_Icon.Children[0] as Image).Source = "Assets/tabVoiceIcon.png";
                Voice_Stop();
            }


        }
        /// <summary>
        /// Toggles the emoji panel after lowering the content. Opening it closes every other panel,
        /// resets the gift and voice icons and stops recording.
        /// </summary>
        private void Emoji_clicked(object sender, EventArgs e)
        {
            InputUnfocused(null, null);
            if (Emoji_detail.IsVisible)
            {
                this.Emoji_detail.IsVisible = false;
                (Emoji_Icon.Children[0] as Image).Source = "Assets/tabEmojiIcon.png";
            }
            else
            {
                this.Emoji_detail.IsVisible = true;
                (Emoji_Icon.Children[0] as Image).Source = "Assets/tabEmojiIconS.png";
                this.Voice_detail.IsVisible = false;
                this.Image_detail.IsVisible = false;
                this.Phone_detail.IsVisible = false;
                this.Gifts_detail.IsVisible = false;
                this.LobbyGiftFrame.IsVisible = false;
                (Gifts_Icon.Children[0] as Image).Source = "Assets/tabGiftsIcon.png";
                (Voice_Icon.Children[0] as Image).Source = "Assets/tabVoiceIcon.png";
                Voice_Stop();
            }

        }
        void More_clicked(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Aborts for a blacklisted partner. Otherwise it sends the current gift selection and
        /// collapses all panels.
        /// </summary>
        void SendGifts_Clicked(object sender, EventArgs e)
        {
            if (GetBlackListItem())
            {
                return;
            }
            ViewModel.SendGiftCommand.Execute(null);
            initChatView();
        }
        /// <summary>
        /// Picks at most five gift messages addressed to the current user from the given list and
        /// appends them to the shared showGiftList. It then starts a one-second timer that shows
        /// one queued gift whenever iCurrentTimeOfShowGiftWin is a multiple of 5.
        /// </summary>
        public async Task ToGiftShowPage(List<PrivateChatMessageViewModel> chatList)
        {
            if (chatList != null)
            {
                // Without user data the current user's id is unknown, so nothing is queued.
                if (ViewModel == null|| ViewModel.UserData == null)
                {
                    return;
                }
                // Newest first, so the cap of five keeps the most recent gifts.
                chatList = chatList.OrderByDescending(m => m.MessageData.Create_time).ToList<PrivateChatMessageViewModel>();
                // Only messages actually queued decrement this counter. Skipped messages do not
                // use up the five slots.
                int iMaxLength = 5;//每次播放最大次数
                int my_user_id = ViewModel.UserData.user_id;
                foreach (var item in chatList)
                { 
                    if (iMaxLength <= 0)
                    {
                        break;
                    }
                    // Entries with missing data or content type are skipped rather than allowed to
                    // throw.
                    if (item==null || item.MessageData == null || item.MessageData.Content == null || item.MessageData.Content.Type==null)
                    {
                        continue;
                    }
                    // A gift is queued only when its type is the gift body type, its Status is 0
                    // and it is addressed to this user's id.
                    if (item.MessageData.Content.Type == MessageService.BODY_TYPE_GIFT_MESSAGE && item.MessageData.Status == 0 && item.MessageData.To_user_id == my_user_id)
                    {
                        showGiftList.Add(item.MessageData);
                        iMaxLength--;
                    }
                }

                // The queue is re-sorted oldest first, so playback runs from earliest to latest
                // creation time.
                if (showGiftList != null)
                {
                    //时间从远到近排序
                    showGiftList = showGiftList.OrderBy(m => m.Create_time).ToList<MessageData>();
                    //唯一定时器
                    Device.StartTimer(TimeSpan.FromSeconds(1), () => {
                        // Returning false ends the timer once the queue is empty.
                        if (showGiftList == null || showGiftList.Count ==0)
                        {
                            return false;
                        }
                        // Example: if the counter is 0 at the first tick, the oldest gift shows
                        // then. Ticks at 1 through 4 only increment, and the next gift shows when
                        // the counter reaches 5, roughly five seconds later.
                        if ((iCurrentTimeOfShowGiftWin % 5) == 0)
                        {
                            //从最远到最近
                            MessageData item = showGiftList.FirstOrDefault();
                            if (item==null || item.Content==null)
                            {
                                // An item without content stops the timer and is left in the
                                // queue.
                                return false;
                            }
                            // The gift is removed from the queue right away. Its display call runs
                            // about 100 ms later on a continuation, and the string overload moves
                            // to the main thread itself.
                            Task.Delay(100).ContinueWith((t) => { ToGiftShowPage(item.Content.Extra); });
                            //显示完移除
                            showGiftList.Remove(item);
                            //移除最后一个也清掉
                            if (showGiftList.Count == 0)
                            {
                                // After the last gift the timer stops without incrementing, so the
                                // counter carries its value into the next timer.
                                return false;
                            }
                        }
                        iCurrentTimeOfShowGiftWin++;
                        return true;
                    });
                }
            }
        }
        /// <summary>
        /// Null or empty input does nothing. Otherwise it URL-encodes the gift string into the
        /// source query of Settings.ResUrl plus "/gift/json/index.html" and opens it through
        /// IWPF.ShowGiftWindow on the main thread with 680 by 680 size arguments.
        /// </summary>
        public void ToGiftShowPage(string GiftUrl)
        {
            if (!string.IsNullOrEmpty(GiftUrl))
            {
                Device.BeginInvokeOnMainThread(() => {
                    DependencyService.Get<IWPF>().ShowGiftWindow(Settings.ResUrl + "/gift/json/index.html?source=" + System.Net.WebUtility.UrlEncode(GiftUrl), 0, 680, 680, "", 0, 0, 0, "");
                    Console.WriteLine("--------show gift :" + GiftUrl + "----datetime:" + DateTime.Now.ToString() + "----");
                });
            }
        }
        /// <summary>
        /// Passes the page title and the page itself to the platform window service, which
        /// minimizes the window.
        /// </summary>
        void TapGestureRecognizer_Min(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini(this.Title, this, true, false);
        }
        /// <summary>
        /// Same arguments as the minimize handler, passed to the platform window service's Close
        /// instead.
        /// </summary>
        void TapGestureRecognizer_Close(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Close(this.Title, this, true, false);
        }
        void Gift_Tapped(object sender, EventArgs e)
        {

        }
        void GiftsMore_Tapped(object sender, EventArgs e)
        {
        }
        void Emoji(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Looks up the chat partner's user_id in the black table through a new SqlDB each call. It
        /// returns true only when an entry exists with IsBlack set.
        /// </summary>
        public bool GetBlackListItem()
        {
           SqlDB db = new SqlDB();

            bool ginfo = false;
            var uinfo = db?.GetBlackTable(ViewModel.ToUserData.user_id);
            if (uinfo!=null && uinfo.IsBlack==true)
            {
                try
                {
                    // The notice text is set into OutGoingText before SendBlackClientCommand runs,
                    // replacing whatever text was pending there.
                    ViewModel.OutGoingText = "拉黑后无法聊天";
                    ViewModel.SendBlackClientCommand.Execute(null);

                }catch (Exception e)
                {

                }

                // True is returned even when the command threw, because that exception is
                // swallowed.
                ginfo = true;
            }
            return ginfo;
        }
        /// <summary>
        /// Sends typed text after the blacklist check and after empty input is rejected. Sensitive
        /// words are masked before the text is handed to the view model.
        /// </summary>
        void ChatEntry_Click(object sender, EventArgs e)
        {
            // The text is read before the blacklist check. A blocked partner therefore triggers
            // the notice even when the box is empty.
            string valueBefor = this.ChatEntry.GetTextBefore();

            if (GetBlackListItem())
            {
                return;
            }

            //空消息不发送
            if (valueBefor==null ||valueBefor.Trim().Length == 0

                )
            {
                return;
            }

            // The word library and checker must exist before SensitiveWordsReplace is used.
            CheckWordIni();//敏感词初始化
            // Each matched sensitive word is masked with '*' characters.
            string output = check.SensitiveWordsReplace(valueBefor, '*');
            ViewModel.OutGoingText = output;
            ViewModel.SendCommand.Execute(null);
            initChatView();
            // The entry is cleared only after the send command has been executed.
            this.ChatEntry.ClearContent();
        }
        /// <summary>
        /// Builds the word library from Settings.BlockWord once. While library stays non-null,
        /// later changes to that setting are not picked up.
        /// </summary>
        void CheckWordIni()
        {
            if (library == null)
            {
                library = new WordsLibrary(Settings.BlockWord);
            }
            if (check == null)
            {
                check = new ContentCheck(library);
            }
        }

        /// <summary>
        /// Collapses every panel and restores every tab icon to its unselected image. Recording is
        /// not stopped here, so callers that need that call Voice_Stop themselves.
        /// </summary>
        void initChatView()
        {
            this.details.IsVisible = false;
            this.Emoji_detail.IsVisible = false;
            (Voice_Icon.Children[0] as Image).Source = "Assets/tabVoiceIcon.png";
            (Image_Icon.Children[0] as Image).Source = "Assets/tabPhotoIcon.png";
            (Phone_Icon.Children[0] as Image).Source = "Assets/tabPhoneIcon.png";
            (Gifts_Icon.Children[0] as Image).Source = "Assets/tabGiftsIcon.png";
            (Emoji_Icon.Children[0] as Image).Source = "Assets/tabEmojiIcon.png";
            this.Voice_detail.IsVisible = false;
            this.Image_detail.IsVisible = false;
            this.Phone_detail.IsVisible = false;
            this.Gifts_detail.IsVisible = false;
            this.LobbyGiftFrame.IsVisible = false;
            this.More_detail.IsVisible = false;
        }
        /// <summary>
        /// Highlights the tapped tab. Every sibling in the parent StackLayout turns grey and the
        /// sender turns white, which requires the sender to be a StackLayout inside a StackLayout.
        /// </summary>
        void TapGestureRecognizer_Tapped_4(System.Object sender, System.EventArgs e)
        {


            foreach (View item in ((sender as StackLayout).Parent as StackLayout).Children)
            {
                item.BackgroundColor = Color.FromHex("#eff0f3");
            }

            (sender as StackLayout).BackgroundColor = Color.White;
        }
        /// <summary>
        /// The tap parameter is the emoji's path. It is sent as a CustomEmoji media item without a
        /// preview and without a blacklist check.
        /// </summary>
        void Emoji_Custom_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                string path = (e as TappedEventArgs).Parameter.ToString();
                var mediaFile = new List<MediaFile> { };
                mediaFile.Add(new MediaFile()
                {
                    PreviewPath = null,
                    Path = path,
                    Type = MediaFileType.CustomEmoji,
                });

                ViewModel.SendMediaCommand.Execute(mediaFile);

                //隐藏输入法
                details.IsVisible = false;
                // Runs only after a successful send. If any earlier step throws, the exception is
                // swallowed silently and the panel stays open.
                this.Emoji_detail.IsVisible = false;
                (Emoji_Icon.Children[0] as Image).Source = "Assets/tabEmojiIcon.png";

            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// 语聊社交美女切换
        /// </summary>
        void Emoji_Inter(object sender, EventArgs e)
        {
            // The four emoji-set handlers share one pattern: highlight the tapped tab, then show
            // exactly one of the four emoji grids.
            foreach (View item in ((sender as StackLayout).Parent as StackLayout).Children)
            {
                item.BackgroundColor = Color.FromHex("#eff0f3");
            }
            (sender as StackLayout).BackgroundColor = Color.White;
            this.emoji_custom_inter.IsVisible = true;
            this.emoji_apple.IsVisible = false;
            this.emoji_custom.IsVisible = false;
            this.emoji_custom_bee.IsVisible = false;
        }
        /// <summary>
        /// 默认表情切换
        /// 
        /// </summary>
        void Emoji_Apple(object sender, EventArgs e)
        {
            foreach (View item in ((sender as StackLayout).Parent as StackLayout).Children)
            {
                item.BackgroundColor = Color.FromHex("#eff0f3");
            }
            (sender as StackLayout).BackgroundColor = Color.White;
            this.emoji_custom_inter.IsVisible = false;
            this.emoji_apple.IsVisible = true;
            this.emoji_custom.IsVisible = false;
            this.emoji_custom_bee.IsVisible = false;
        }
        /// <summary>
        /// 萌萌表情切换
        /// 
        /// </summary>
        void Emoji_Custom(object sender, EventArgs e)
        {
            foreach (View item in ((sender as StackLayout).Parent as StackLayout).Children)
            {
                item.BackgroundColor = Color.FromHex("#eff0f3");
            }
            (sender as StackLayout).BackgroundColor = Color.White;
            this.emoji_custom_inter.IsVisible = false;
            this.emoji_apple.IsVisible = false;
            this.emoji_custom.IsVisible = true;
            this.emoji_custom_bee.IsVisible = false;
        }
        /// <summary>
        /// 社交语聊萌萌表情切换
        /// 
        /// </summary>
        void Emoji_Custom_Bee(object sender, EventArgs e)
        {
            foreach (View item in ((sender as StackLayout).Parent as StackLayout).Children)
            {
                item.BackgroundColor = Color.FromHex("#eff0f3");
            }
            (sender as StackLayout).BackgroundColor = Color.White;
            this.emoji_custom_inter.IsVisible = false;
            this.emoji_apple.IsVisible = false;
            this.emoji_custom.IsVisible = false;
            this.emoji_custom_bee.IsVisible = true;
        }
        /// <summary>
        /// 点击表情
        /// </summary>
        void Emoji_Tapped(System.Object sender, System.EventArgs e)
        {
            // Appends the tapped emoji's parameter text to the current entry text, then closes all
            // panels.
            this.ChatEntry.Text = this.ChatEntry.GetTextBefore() + (e as TappedEventArgs).Parameter.ToString();
            initChatView();
        }
        /// <summary>
        /// Slides the page content up 270 units over 250 ms so the input stays visible above the
        /// keyboard area.
        /// </summary>
        private void InputFocused(object sender, EventArgs args)
        {
            this.Content.LayoutTo(new Rectangle(0, -270, this.Content.Bounds.Width, this.Content.Bounds.Height), 250);
          

            // If any panel was open, InputUnfocused also starts a layout back to offset 0 right
            // after the upward slide.
            if (Voice_detail.IsVisible || Image_detail.IsVisible || Phone_detail.IsVisible || Gifts_detail.IsVisible || More_detail.IsVisible || details.IsVisible || Emoji_detail.IsVisible)
            { 
                InputUnfocused(null, null); 
            }
            // Every panel is collapsed on focus, whichever branch ran.
            initChatView();
        }

        /// <summary>
        /// Returns the content to y 0 at its current size over 250 ms.
        /// </summary>
        private void InputUnfocused(object sender, EventArgs args)
        {
            this.Content.LayoutTo(new Rectangle(0, 0, this.Content.Bounds.Width, this.Content.Bounds.Height), 250); 
        }

        /// <summary>
        /// Selects a quantity option. Each Frame holds an AbsoluteLayout with a Label at index 0
        /// and a check Image at index 1. Tapping an unselected frame resets all siblings and
        /// highlights it, while tapping the selected one deselects it, so at most one stays
        /// selected.
        /// </summary>
        void Num_Tapped(object sender, EventArgs e)
        {
            var parent = (sender as Frame).Parent as FlexLayout;
            var allChildren = parent.Children;
            var tiem = sender as Frame;
            var image = (((tiem.Children[0] as AbsoluteLayout).Children)[1] as Image);
            if (image.IsVisible == false)
            {
                foreach (Frame item in allChildren)
                {
                    item.BackgroundColor = Color.FromHex("#ebebeb");
                    item.BorderColor = Color.Transparent;
                    (((item.Children[0] as AbsoluteLayout).Children)[0] as Label).TextColor = Color.FromHex("5f5f6b");
                    (((item.Children[0] as AbsoluteLayout).Children)[1] as Image).IsVisible = false;
                }

                tiem.BackgroundColor = Color.FromHex("#ffffff");
                tiem.BorderColor = Color.FromHex("#fb6f64");
                (((tiem.Children[0] as AbsoluteLayout).Children)[0] as Label).TextColor = Color.FromHex("fb6f64");
                (((tiem.Children[0] as AbsoluteLayout).Children)[1] as Image).IsVisible = true;
            }
            else
            {
                tiem.BackgroundColor = Color.FromHex("#ebebeb");
                tiem.BorderColor = Color.Transparent;
                (((tiem.Children[0] as AbsoluteLayout).Children)[0] as Label).TextColor = Color.FromHex("5f5f6b");
                (((tiem.Children[0] as AbsoluteLayout).Children)[1] as Image).IsVisible = false;
            }
        }
        /// <summary>
        /// Tapping the gift frame's backdrop collapses all panels and stops recording.
        /// </summary>
        private void LobbyGiftFrame_Tapped(object sender, EventArgs e)
        {
            initChatView();
            Voice_Stop();
        }
        /// <summary>
        /// Focus on the page is passed on to the chat entry.
        /// </summary>
        void ContentPage_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            this.ChatEntry.Focus();
        }


        //取消点击穿透
        void NULLCLICK_Tapped(System.Object sender, System.EventArgs e)
        {

        }
        //侦测ListView滚动到顶部，加载更早的消息
        void MessagesListView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // Older messages load only when the list holds at least 20 messages and ScrollY is 15
            // or less. For example, 25 messages at ScrollY 10 loads, while 19 messages never does.
            int messageCount = ViewModel.ChatListViewSource.Count;
            if (ViewModel.CanWPFListScroll && messageCount >= 20 && e.ScrollY <= 15)
            {
                // The flag is cleared before loading, so further Scrolled events near the top skip
                // the load until it is set true again.
                ViewModel.CanWPFListScroll = false;
                Console.WriteLine(string.Format("----------View_Scrolled222: {0}-----{1}----------------------", e.ScrollY, messageCount));
                initChatView();
                InputUnfocused(null, null);
                ViewModel.LoadMessageFromClientDBCommand.Execute(null);
            }
        }

        /// <summary>
        /// Marks the touched item in the FlexLayout. Siblings go transparent and the sender gets a
        /// translucent dark background.
        /// </summary>
        void TouchEffect_TouchAction(object sender, Voice.Controls.Touch.TouchActionEventArgs args)
        {
            foreach (StackLayout item in ((sender as StackLayout).Parent as FlexLayout).Children)
            {
                item.BackgroundColor = Color.Transparent;
            }

            (sender as StackLayout).BackgroundColor = Color.FromHex("#382B2C30");
        }

    }
}
