/*
 * Handles the chat page's input panels: playing and recording voice notes, picking or taking
 * photos, the gift and emoji panels, and showing received gifts as popups one after another. Voice
 * playback keeps one shared animation reference, so tapping the playing message stops it and
 * tapping another stops the previous one first. Remote Agora audio is muted while a native note
 * plays and unmuted in AnimationPlayComplete. Recording starts on press with a one-second
 * countdown; release or timeout ends it, and the IsVoiceAudioStop flag lets whichever comes second
 * return early. Photos, recordings and gifts are sent through view-model commands after a check of
 * the chat's blacklist state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

using Acr.UserDialogs;

using FFImageLoading;

using Plugin.Badge.Abstractions;
using Plugin.Media;
using Plugin.Permissions.Abstractions;

using Plugins.Toast;
using Plugins.Toast.Abstractions;

using Voice.Controls;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;

using Plugin.Permissions;

using FFImageLoading.Forms;

using Xamarin.Forms.ImagePicker;
using Xamarin.Agora.Full.Forms;

namespace Voice.Views
{
    public partial class ChatPage : ContentPage
    {

        void EventHandlerSendButtonCancel(Object sender, EventArgs e)
        {
        }

        void EventHandlerSendButtonMover(Object sender, EventArgs e)
        {
        }

        void EventHandlerSendButtonOutside(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Subscribes the shared player's finish event so that a note played through it, which is
        /// the branch for platforms other than iOS and Android, resets its animation when it ends.
        /// Calling this again would add the handler a second time.
        /// </summary>
        void InitAudioSet()
        {
            player.FinishedPlaying += Finaliza_Player;
        }

        /// <summary>
        /// 播放音频
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="NewAnimation"></param>
        public static void Audio_Player(Message Message, Voice.Controls.AnimationView NewAnimation)
        {
            // A tap rejected by Helper.IsFastClick(500) only shows a toast and leaves the playback
            // state unchanged.
            if (Helper.IsFastClick(500))
            {
                Toast("播放太快了");
                return;
            }

            if (Message != null)
            {
                try
                {
                    if (Message.Content != null && Message.Content.Link != null)
                    {
                        // Before anything new starts, a running animation is stopped by the same
                        // sequence used in AnimationPlayComplete and the catch block: Loop off,
                        // native playback stopped, Speed raised, and the shared reference cleared.
                        if (Animation != null)
                        {//停止播放上一条语音的播放动画
                            // Tapping the message whose animation is already playing acts as a
                            // toggle. It stops playback and returns without starting again, so a
                            // second tap pauses the note instead of restarting it.
                            if (Animation == NewAnimation)
                            {
                                //暂停当前语音消息播放
                                Animation.Loop = false;
                                DependencyService.Get<IMediaPlayerService>().stopPlay();
                                Animation.Speed = 1000000;

                                Animation = null;
                                return;
                            }
                            Animation.Loop = false;
                            DependencyService.Get<IMediaPlayerService>().stopPlay();
                            Animation.Speed = 1000000;

                            Animation = null;
                        }

                        // The new animation becomes the shared reference that later taps,
                        // AnimationPlayComplete and Finaliza_Player compare against or clear.
                        // Setting Speed back to 1 undoes the raised speed left behind by an
                        // earlier stop.
                        Animation = NewAnimation;

                        Animation.Speed = 1;

                        Animation.Play();
                        Animation.Loop = true;

                       // On iOS and Android the platform media service plays the link, and the
                       // current Agora session's remote streams, if there is a session, stay muted
                       // until AnimationPlayComplete unmutes them. Other platforms use the shared
                       // player, whose end is reported to Finaliza_Player.
                       if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
                        {
                            string message = string.Empty;

                            DependencyService.Get<IMediaPlayerService>().startPlay<MessageService>(Message.Content.Link, ref message);
                            AgoraService.Current?.MuteAllRemoteAudioStreams(true);
                        }
                        else
                        {
                            player.Play(Message.Content.Link);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while stopping or starting resets the shared animation in the
                    // same way as a normal stop and shows a failure toast.
                    Animation.Loop = false;
                    Animation.Speed = 1000000;
                    Animation = null;
                    Toast("播放失败");
                }
            }
        }
        public static void Audio_Player_GIF(Message Message, object NewAnimation)
        {
           

        }

        /// <summary>
        /// Stops and clears the shared animation if one is set. It then unmutes remote Agora audio
        /// in every case, which reverses the mute applied when native playback began.
        /// </summary>
        async Task AnimationPlayComplete()
        {
            if (Animation != null)
            {
                Animation.Loop = false;
                Animation.Speed = 1000000;
                Animation = null;
            }

            AgoraService.Current?.MuteAllRemoteAudioStreams(false);
        }

        /// <summary>
        /// Finish handler for the shared player. It leaves the animation not playing on its last
        /// frame (Progress 1) and clears the reference, so the next tap starts fresh instead of
        /// toggling.
        /// </summary>
        static void Finaliza_Player(object sender, System.EventArgs e)
        {
            if (Animation != null)
            {
                Animation.IsPlaying = false;
                Animation.Progress = 1;
                Animation = null;
            }
        }

        /// <summary>
        /// Starts a native recording together with a countdown that ends it automatically. Only iOS
        /// and Android record; on other platforms the handler only stops any note that is playing.
        /// </summary>
        async void Voice_Pressed(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(1000))
            {
                Toast("点击太快了");
                return;
            }

            // A voice note that is still playing is stopped and its animation reference dropped
            // before recording begins.
            if (Animation != null && Animation.IsPlaying == true)
            {
                Animation.Loop = false;
                DependencyService.Get<IMediaPlayerService>().stopPlay();
                Animation = null;
            }

            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                try
                {
                    //进入后台时会报错。加个try在ios上试试看
                    DependencyService.Get<IMediaPlayerService>().startRecord();
                    Dialogs.ShowLoading("录音中", MaskType.Black);
                    // Clearing the flag marks a recording as running. The countdown,
                    // Voice_Released and the fast-click and blacklist exits all read or set it.
                    IsVoiceAudioStop = false;

                    // On iOS the limit field itself is set to 55 seconds, so the value stays in
                    // place for later recordings. A 55-second limit gives VoiceAudioTiming a value
                    // of 55000 ms.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        VOICE_AUDIO_TIMEOUT_SECOND = 55;
                    }
                    VoiceAudioTiming = VOICE_AUDIO_TIMEOUT_SECOND * 1000;

                    // Each one-second tick subtracts 1000 ms, and returning false ends the timer.
                    // Starting from 55000, the 55th tick reaches 0, which falls inside the window
                    // of -1000 exclusive to 0 inclusive, so the completion is queued exactly once.
                    // After a release sets the flag, the next tick returns false.
                    Device.StartTimer(TimeSpan.FromMilliseconds(1000), delegate ()
                    {
                        if (IsVoiceAudioStop) return false;
                        VoiceAudioTiming -= 1000;
                        if (VoiceAudioTiming <= 0 && VoiceAudioTiming > -1000)
                        {
                            // Voice_PressedComplete is queued on the main thread, as it touches
                            // the page, so the awaited duration lookup does not hold up this tick.
                            Device.InvokeOnMainThreadAsync(() =>
                            {
                                try
                                {
                                    Voice_PressedComplete();
                                    return false;
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine("--StopVoiceRecording error--");
                                }
                                return false;
                            });

                            // Setting the flag after the completion is queued makes a later
                            // Voice_Released return at its else branch, so a release after the
                            // timeout does not send the recording a second time.
                            IsVoiceAudioStop = true;
                            return false;
                        }

                        return true;
                    });
                }
                catch (Exception ea)
                {
                    // If startRecord or showing the loading dialog throws before the timer is
                    // created, no countdown runs and the toast includes the exception message.
                    Toast("录音失败" + ea.Message);
                }
            }
        }

        /// <summary>
        /// Ends the recording when the button is released and sends it as a single audio MediaFile
        /// through SendMediaCommand. The loading dialog is hidden first on every path.
        /// </summary>
        async void Voice_Released(object sender, EventArgs e)
        {
            Console.WriteLine("----Voice_Released begin----");
            Dialogs.HideLoading();

            if (Helper.IsFastClick(1000))
            {
                Toast("点击太快了");
                // A recording this press started ends unsent, so the countdown sends nothing later.
                if (!IsVoiceAudioStop)
                {
                    IsVoiceAudioStop = true;
                    DependencyService.Get<IMediaPlayerService>().stopRecord();
                }
                return;
            }

            // The blacklist is checked before any measuring, so a blocked chat neither times nor
            // sends the recording.
            if (GetBlackListItem())
            {
                // A blocked chat sends nothing, but the recording this press started still ends.
                if (!IsVoiceAudioStop)
                {
                    IsVoiceAudioStop = true;
                    DependencyService.Get<IMediaPlayerService>().stopRecord();
                }
                return;
            }

            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                // Only the first of release and timeout gets past this point. Whichever sees the
                // flag false sets it and continues. If the countdown has already set it,
                // Voice_PressedComplete has handled the recording.
                if (IsVoiceAudioStop == false)
                {
                    IsVoiceAudioStop = true;
                }
                else
                {
                    return;
                }

                Console.WriteLine("----Voice_Released begin  2222----");
                DependencyService.Get<IMediaPlayerService>().stopRecord();

                try
                {

                    int duration = 0;
                    // The Android value is divided by 1000 using integer division, while the iOS
                    // value is used as it is. Both results are then compared with 1 and sent as
                    // durationWAV. An Android value of 2700 gives 2.
                    if (Device.OS == TargetPlatform.Android)
                    {
                        duration = (await DependencyService.Get<IMediaPlayerService>().GetDuration("")) / 1000;
                    }
                    else if (Device.OS == TargetPlatform.iOS)
                    {
                        duration = await DependencyService.Get<IMediaPlayerService>().GetDuration("");
                    }

                    // A duration below 1 sends nothing and only shows a toast. For example, 999 on
                    // Android becomes 999 / 1000 = 0.
                    if (duration < 1)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Toast("语音时长太短");
                        });
                        return;
                    }

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Toast("录音完成");
                    });

                    IList<MediaFile> mediaFiles = new List<MediaFile>();

                    // Both paths use the file name the media service reports for the recording
                    // that was just stopped.
                    mediaFiles.Add(new MediaFile()
                    {
                        PreviewPath = DependencyService.Get<IMediaPlayerService>().GetFileName(),
                        Path = DependencyService.Get<IMediaPlayerService>().GetFileName(),
                        Type = MediaFileType.Audio,
                        durationWAV = duration
                    });

                    ViewModel.SendMediaCommand.Execute(mediaFiles);
                    // On iOS the list scrolls to the last message 30 ms after the send command
                    // runs, so the new message comes into view.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        Task.Delay(30).ContinueWith(t =>
                        {
                            ScrollTo(null, ScrollToPosition.End);
                        });
                    }
                }
                catch
                {
                    Toast("录音失败");
                }
            }
        }

        /// <summary>
        /// Called by the countdown once the limit is reached. It follows the same stop, measure and
        /// send steps as Voice_Released but skips the fast-click check and the flag test, because
        /// the timer sets the flag itself after queueing this.
        /// </summary>
        async void Voice_PressedComplete()
        {
            Dialogs.HideLoading();

            // In a blocked chat the recording is stopped and discarded without being sent.
            if (GetBlackListItem())
            {
                DependencyService.Get<IMediaPlayerService>().stopRecord();
                return;
            }

            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                DependencyService.Get<IMediaPlayerService>().stopRecord();

                try
                {


                    int duration = 0;
                    if (Device.OS == TargetPlatform.Android)
                    {
                        duration = (await DependencyService.Get<IMediaPlayerService>().GetDuration("")) / 1000;
                    }
                    else if (Device.OS == TargetPlatform.iOS)
                    {
                        duration = await DependencyService.Get<IMediaPlayerService>().GetDuration("");
                    }

                    if (duration < 1)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Toast("语音时长太短");
                        });
                        return;
                    }

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Toast("录音完成");
                    });

                    IList<MediaFile> mediaFiles = new List<MediaFile>();

                    mediaFiles.Add(new MediaFile()
                    {
                        PreviewPath = DependencyService.Get<IMediaPlayerService>().GetFileName(),
                        Path = DependencyService.Get<IMediaPlayerService>().GetFileName(),
                        Type = MediaFileType.Audio,
                        durationWAV = duration
                    });

                    ViewModel.SendMediaCommand.Execute(mediaFiles);
                    if (Device.RuntimePlatform == "iOS")
                    {
                        Task.Delay(30).ContinueWith(t =>
                        {
                            ScrollTo(null, ScrollToPosition.End);
                        });
                    }
                }
                catch
                {
                    Toast("录音失败");
                }
            }
        }

        /// <summary>
        /// Every toast on this page part goes through this method, so failures also appear in the
        /// success style. A null text shows nothing.
        /// </summary>
        public static void Toast(string Info, ToastLength Duration = ToastLength.Short)
        {
            if (Info != null)
            {
                CrossToastPopUp.Current.ShowToastSuccess(Info, Duration);
            }
        }

        /// <summary>
        /// Toggles the voice panel. Storage is checked first and the microphone second; if either
        /// result is not Granted, the tap does nothing and shows no message.
        /// </summary>
        async void Voice_clicked(object sender, EventArgs e)
        {
            //检查权限//暂时先在这里检查，因为会导致UI线程阻塞
            var storagePermissionStatus = await Helper.CheckPermissions(Permission.Storage);
            if (storagePermissionStatus != PermissionStatus.Granted)
            {
                //没有权限则不弹窗
                return;
            }

            var micPermissionStatus = await Helper.CheckPermissions(Permission.Microphone);
            if (micPermissionStatus != PermissionStatus.Granted)
            {
                //没有权限则不弹窗
                return;
            }

            // Each panel handler except SendGifts_Clicked starts by calling InputUnfocused.
            InputUnfocused(null, null);

            // If the panel is open, this hides the details container and restores the normal voice
            // icon. If it is closed, it shows the container and the voice panel, gives every tab
            // its normal icon except voice, which gets its selected variant, and hides the other
            // six panels. This leaves at most one panel visible, and the scroll height is not
            // changed.
            if (Voice_detail.IsVisible)
            {
                details.IsVisible = false;
                ((Image)Voice_Icon.Children[0]).Source = "tabVoiceIcon.png";
                Voice_detail.IsVisible = false;
            }
            else
            {
                details.IsVisible = true;

                Voice_detail.IsVisible = true;
                ((Image)Voice_Icon.Children[0]).Source = "tabVoiceIconS.png";
                ((Image)Image_Icon.Children[0]).Source = "tabPhotoIcon.png";
                ((Image)Phone_Icon.Children[0]).Source = "tabCameraIcon.png";
                ((Image)Gifts_Icon.Children[0]).Source = "tabGiftsIcon.png";
                ((Image)Emoji_Icon.Children[0]).Source = "tabEmojiIcon.png";
                ((Image)Zhan_Icon.Children[0]).Source = "tabBPIcon.png";
                ((Image)More_Icon.Children[0]).Source = "tabMoreIcon.png";

                Image_detail.IsVisible = false;
                Phone_detail.IsVisible = false;
                Gifts_detail.IsVisible = false;
                Emoji_detail.IsVisible = false;
                Zhan_detail.IsVisible = false;
                More_detail.IsVisible = false;
            }
            ScrollTo(null, ScrollToPosition.End);
        }

        /// <summary>
        /// On Android, gallery selection is handed to SelectedImagesCommand. On iOS, the picker
        /// service returns one image, which is sent here.
        /// </summary>
        async void Image_clicked(object sender, EventArgs e)
        {
            InputUnfocused(null, null);
            initChatView();

            //检查权限//暂时先在这里检查，因为会导致UI线程阻塞
            var permissionStatus_Audio = await Helper.CheckPermissions(Permission.Photos);

            // CheckPermissionsAsync asks for storage if it is not already granted. A refusal ends
            // the tap with a toast.
            if (await CheckPermissionsAsync(Permission.Storage))
            {

                if (Device.OS == TargetPlatform.Android)
                {
                    ViewModel.SelectedImagesCommand.Execute(null);

                }
                else if (Device.OS == TargetPlatform.iOS)
                {
                    // The main tabbed page's float button is hidden while the picker is open and
                    // shown again afterwards. The picker is a new service instance, and its events
                    // are released once the pick returns.
                    MainTabbedPage.ShowFloatButton(false);
                    IChatImagePickerService _showimagePickerService = DependencyService.Get<IChatImagePickerService>(DependencyFetchTarget.NewInstance);

                    ImageSource imageSource = await _showimagePickerService.PickImageAsync(false);

                    _showimagePickerService.ReleaseEvent();

                    MainTabbedPage.ShowFloatButton(true);

                    if (imageSource != null)
                    {
                        Console.WriteLine("Image_clicked::::" + imageSource.ToString());
                        // The path is taken from the text form of the image source with its prefix
                        // removed, so "File: a.jpg" becomes "a.jpg".
                        var filename = imageSource.ToString().Replace("File: ", "");
                        Console.WriteLine("Image_clicked::::" + filename);

                        IList<MediaFile> mediaFiles = new List<MediaFile>();

                        mediaFiles.Add(new MediaFile()
                        {
                            PreviewPath = filename,
                            Path = filename,
                            Type = MediaFileType.Image,
                            iosImageSource = imageSource
                        });

                        // The blacklist is checked after picking, so in a blocked chat the chosen
                        // image is discarded without being sent.
                        if (GetBlackListItem())
                        {
                            return;
                        }

                        ViewModel.SendMediaCommand.Execute(mediaFiles);
                    }
                }

                if (Device.RuntimePlatform == "iOS")
                {
                    Task.Delay(30).ContinueWith(t =>
                    {
                        ScrollTo(null, ScrollToPosition.End);
                    });
                }

                return;
            }
            else
            {
                Toast("没有访问相册的权限");
                return;
            }
        }


        /// <summary>
        /// Returns true when the permission is already granted or is granted after a request. The
        /// request result is looked up by the permission key. Any exception is logged and returns
        /// false.
        /// </summary>
        async Task<bool> CheckPermissionsAsync(Plugin.Permissions.Abstractions.Permission Permission)
        {
			try
			{
				var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission);

				if (status != PermissionStatus.Granted)
				{
					var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission });
					status = results[Permission];

					if (status != PermissionStatus.Granted)
					{
						return false;
					}
				}
			}
			catch (Exception ex)
			{
                Console.WriteLine(ex.ToString());
				return false;
			}

			return true;
        }

        /// <summary>
        /// The camera counterpart of the iOS gallery path: PickImageAsync(true) instead of false.
        /// Storage and camera are checked one after the other, both checks always run, and a
        /// refusal of either ends the tap without a message.
        /// </summary>
        async void Phone_clicked(object sender, EventArgs e)
        {
            InputUnfocused(null, null);
            initChatView();


            bool hasStoragePermission = await CheckPermissionsAsync(Permission.Storage);
            bool hasCameraPermission = await CheckPermissionsAsync(Permission.Camera);

            //检查权限//暂时先在这里检查，因为会导致UI线程阻塞
            if (hasStoragePermission && hasCameraPermission)
            {
                MainTabbedPage.ShowFloatButton(false);
                IChatImagePickerService _showimagePickerService = DependencyService.Get<IChatImagePickerService>(DependencyFetchTarget.NewInstance);

                ImageSource imageSource = await _showimagePickerService.PickImageAsync(true);

                _showimagePickerService.ReleaseEvent();

                MainTabbedPage.ShowFloatButton(true);

				if (imageSource != null)
				{
					Console.WriteLine("Image_clicked::::" + imageSource.ToString());
					var filename = imageSource.ToString().Replace("File: ", "");
					Console.WriteLine("Image_clicked::::" + filename);

					IList<MediaFile> mediaFiles = new List<MediaFile>();

					mediaFiles.Add(new MediaFile()
					{
						PreviewPath = filename,
						Path = filename,
						Type = MediaFileType.Image,
						iosImageSource = imageSource
					});

					if (GetBlackListItem())
					{
						return;
					}

					ViewModel.SendMediaCommand.Execute(mediaFiles);
				}
                if (Device.RuntimePlatform == "iOS")
                {
                    Task.Delay(30).ContinueWith(t => {
                        ScrollTo(null, ScrollToPosition.End);
                    });
                }
            }

        }

        /// <summary>
        /// Toggles the gifts panel and resizes scrollView to match. Closing restores
        /// nowContentHeight - chaHeight, and opening removes another 220. For example, 800 and 100
        /// give 700 when closed and 480 when open.
        /// </summary>
        void Gifts_clicked(object sender, EventArgs e)
        {
            InputUnfocused(null, null);

            if (Gifts_detail.IsVisible)
            {
                details.IsVisible = false;
                ((Image)Gifts_Icon.Children[0]).Source = "tabGiftsIcon.png";
                Gifts_detail.IsVisible = false;
                scrollView.HeightRequest = nowContentHeight - chaHeight;
            }
            else
            {
                // The gift list is reloaded every time the panel opens.
                ViewModel.LoadGiftsCommand.Execute(null);

                details.IsVisible = true;

                Gifts_detail.IsVisible = true;
                ((Image)Voice_Icon.Children[0]).Source = "tabVoiceIcon.png";
                ((Image)Image_Icon.Children[0]).Source = "tabPhotoIcon.png";
                ((Image)Phone_Icon.Children[0]).Source = "tabCameraIcon.png";
                ((Image)Gifts_Icon.Children[0]).Source = "tabGiftsIconS.png";
                ((Image)Emoji_Icon.Children[0]).Source = "tabEmojiIcon.png";
                ((Image)More_Icon.Children[0]).Source = "tabMoreIcon.png";
                ((Image)Zhan_Icon.Children[0]).Source = "tabBPIcon.png";

                Zhan_detail.IsVisible = false;
                Voice_detail.IsVisible = false;
                Image_detail.IsVisible = false;
                Phone_detail.IsVisible = false;
                Emoji_detail.IsVisible = false;
                More_detail.IsVisible = false;

                scrollView.HeightRequest = nowContentHeight - chaHeight - 220;
            }
            ScrollTo(null, ScrollToPosition.End);

        }

        /// <summary>
        /// Works like Gifts_clicked for the emoji panel, with the same height rule, but reloads
        /// nothing when it opens.
        /// </summary>
        void Emoji_clicked(object sender, EventArgs e)
        {
            InputUnfocused(null, null);

            if (Emoji_detail.IsVisible)
            {
                details.IsVisible = false;
                ((Image)Emoji_Icon.Children[0]).Source = "tabEmojiIcon.png";
                Emoji_detail.IsVisible = false;
                scrollView.HeightRequest = nowContentHeight - chaHeight;
            }
            else
            {
                details.IsVisible = true;

                Emoji_detail.IsVisible = true;
                ((Image)Voice_Icon.Children[0]).Source = "tabVoiceIcon.png";
                ((Image)Image_Icon.Children[0]).Source = "tabPhotoIcon.png";
                ((Image)Phone_Icon.Children[0]).Source = "tabCameraIcon.png";
                ((Image)Gifts_Icon.Children[0]).Source = "tabGiftsIcon.png";
                ((Image)Emoji_Icon.Children[0]).Source = "tabEmojiIconS.png";
                ((Image)More_Icon.Children[0]).Source = "tabMoreIcon.png";
                ((Image)Zhan_Icon.Children[0]).Source = "tabBPIcon.png";

                Zhan_detail.IsVisible = false;
                Voice_detail.IsVisible = false;
                Image_detail.IsVisible = false;
                Phone_detail.IsVisible = false;
                Gifts_detail.IsVisible = false;
                More_detail.IsVisible = false;

                scrollView.HeightRequest = nowContentHeight - chaHeight - 220;
            }

            ScrollTo(null, ScrollToPosition.End);
        }

        /// <summary>
        /// Only removes focus from the input. This handler does not toggle any More panel.
        /// </summary>
        void More_clicked(object sender, EventArgs e)
        {
            InputUnfocused(null, null);
        }
        /// <summary>
        /// A blocked chat sends nothing. Otherwise SendGiftCommand runs with no parameter, followed
        /// by the iOS scroll to the end.
        /// </summary>
        void SendGifts_Clicked(object sender, EventArgs e)
        {
            if (GetBlackListItem())
            {
                return;
            }

            ViewModel.SendGiftCommand.Execute(null);
            if (Device.RuntimePlatform == "iOS")
            {
                Task.Delay(30).ContinueWith(t =>
                {
                    ScrollTo(null, ScrollToPosition.End);
                });
            }
        }

        /// <summary>
        /// Picks up to five of the newest gift messages with Status 0 that are addressed to the
        /// current user. It then shows them oldest first, one popup at a time, on a one-second
        /// timer.
        /// </summary>
        public async Task ToGiftShowPage(List<PrivateChatMessageViewModel> chatList)
        {
            //显示赠送的礼物
            if (chatList != null)
            {
                if (ViewModel == null || ViewModel.UserData == null)
                {
                    return;
                }

                Task.Delay(100);
                //按时间倒排序
                chatList = chatList.OrderByDescending(m => m.MessageData.Create_time).ToList();

                int iMaxData = 5; //最大获取数据
                int user_id = ViewModel.UserData.user_id;
                foreach (var chatItem in chatList)
                {
                    if (iMaxData <= 0)
                    {
                        break;
                    }
                    if (chatItem != null && chatItem.MessageData != null && chatItem.MessageData.Content != null && chatItem.MessageData.Content.Type != null && chatItem.MessageData.Content.Type == MessageService.BODY_TYPE_GIFT_MESSAGE)
                    {

                        if (chatItem.MessageData.Status == 0 && chatItem.MessageData.To_user_id == user_id)
                        {
                            // showGiftList is a field, so new items join any entries left over
                            // from an earlier call.
                            showGiftList.Add(chatItem.MessageData);//把聊天数据添加到现实列表
                            iMaxData--;
                        }
                    }
                }


                if (showGiftList != null)
                {
                    // A popup is shown on each tick where the shared iCurrentTimeOfShowGiftWin
                    // counter is a multiple of 5. Counter 0 shows the first gift, 1 to 4 only
                    // count up, and 5 shows the next, so popups come about five seconds apart.
                    // Each call starts another timer on the same list and counter.
                    showGiftList = showGiftList.OrderBy(m => m.Create_time).ToList<MessageData>();
                    Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                    {
                        if (showGiftList == null || showGiftList.Count == 0)
                        {
                            return false;
                        }
                        //等待5秒才会请求
                        if ((iCurrentTimeOfShowGiftWin % 5) == 0)
                        {

                            var item = showGiftList.FirstOrDefault();

                            if (item == null || item.Content == null)
                            {
                                // An entry without content stops the timer and stays at the head
                                // of the list.
                                return false;
                            }

                            // The popup for an item is pushed 100 ms later through the string
                            // overload, while the item is removed from the list straight away.
                            // When the list becomes empty, the timer stops.
                            Task.Delay(100).ContinueWith(t =>
                            {
                                ToGiftShowPage(item.Content.Extra);
                            });

                            showGiftList.Remove(item);
                            if (showGiftList.Count == 0)
                            {
                                return false;
                            }
                        }
                        iCurrentTimeOfShowGiftWin += 1;
                        return true;
                    });
                }
            }
        }
        /// <summary>
        /// A null or empty URL shows nothing. Otherwise a GiftShowPage popup is pushed with
        /// animation, and the push is not awaited.
        /// </summary>
        public void ToGiftShowPage(string GiftUrl)
        {
            if (!string.IsNullOrEmpty(GiftUrl))
            {
                Navigation.PushPopupAsync(new GiftShowPage(GiftUrl, 0), true);
            }

        }

        /// <summary>
        /// Resets every sibling in the tab strip to white and highlights the tapped one. It then
        /// shows only emoji_custom_inter out of the four emoji sets. The casts expect every sibling
        /// to be a StackLayout.
        /// </summary>
        void Emoji_Inter(object sender, EventArgs e)
        {
            foreach (var sl in (((StackLayout)sender).Parent as StackLayout).Children)
            {
                ((StackLayout)sl).BackgroundColor = Color.White;
            }
            ((StackLayout)sender).BackgroundColor = Color.FromHex("#f6f6f9");

            emoji_custom_inter.IsVisible = true;
            emoji_apple.IsVisible = false;
            emoji_custom.IsVisible = false;
            emoji_custom_bee.IsVisible = false;
        }
        /// <summary>
        /// Uses the same highlight steps as Emoji_Inter but shows only the emoji_apple set.
        /// </summary>
        void Emoji_Apple(object sender, EventArgs e)
        {
            foreach (var sl in (((StackLayout)sender).Parent as StackLayout).Children)
            {
                ((StackLayout)sl).BackgroundColor = Color.White;
            }
            ((StackLayout)sender).BackgroundColor = Color.FromHex("#f6f6f9");

            emoji_custom_inter.IsVisible = false;
            emoji_apple.IsVisible = true;
            emoji_custom.IsVisible = false;
            emoji_custom_bee.IsVisible = false;
        }

        /// <summary>
        /// Appends the tapped emoji's command parameter text to the end of ChatEntry, whatever the
        /// cursor position.
        /// </summary>
        void Emoji_Tapped(object sender, EventArgs e)
        {           
            ChatEntry.Text += ((TappedEventArgs)e).Parameter.ToString();
        }

    }
}
