/*
 * Handles the chat page's input bar: typed text (masked for sensitive words), emoji, custom emoji,
 * gallery and camera images, and hold-to-talk voice clips, each handed to the view model's
 * SendCommand or SendMediaCommand. It also resizes scrollView as the keyboard and bottom panels
 * open and close, always starting from nowContentHeight minus chaHeight, with a further 220 taken
 * off while a panel is shown. Voice playback shares the static Animation field, so only one bubble
 * plays at a time; on mobile, playback mutes remote Agora audio and AnimationPlayComplete unmutes
 * it. A recording is stopped and sent either by Voice_Released or by the timer's timeout path, and
 * IsVoiceAudioStop lets only one of the two do it. Many handlers also restart the lobby heartbeat
 * ticket and close the message cell toolbar.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.Permissions.Abstractions;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using Plugins.Toast.Abstractions;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Xamarin.Forms;
using Plugin.Media.Abstractions;
using System.IO;
using Plugins.Toast;
using Voice.ViewModels;
using Plugin.AudioRecorder;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Permissions;
using DLToolkit.Forms.Controls;
using ImageCircle.Forms.Plugin;
using FFImageLoading.Transformations;
using Xamarin.Agora.Full.Forms;

namespace Voice.Views
{
    public partial class MatchChatPage : ContentPage
    {


        /// <summary>
        /// Appends the tapped emoji (the gesture's parameter) to the entry text. If Text is null,
        /// C# concatenation treats it as empty, so the result is just the emoji.
        /// </summary>
        void Emoji_Tapped(object sender, System.EventArgs e)
        {
            ChatEntry.Text = ChatEntry.Text + ((TappedEventArgs)e).Parameter.ToString();
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
        }
        void Emoji_Custom_Tapped(object sender, System.EventArgs e)
        {
            // A tap inside Helper.IsFastClick's 1000 ms window sends nothing and shows the
            // rate-limit toast from DisableChat.
            if (Helper.IsFastClick(1000))
            {
                DisableChat();
                return;
            }
            try
            {
                string url = ((TappedEventArgs)e).Parameter.ToString();
                // A custom emoji goes out as a one-item media list whose Path is the tapped URL
                // and which has no preview. This is the same SendMediaCommand path used for images
                // and voice clips; only Type tells them apart.
                IList<MediaFile> gifFiles = new List<MediaFile>();
                gifFiles.Add(new MediaFile()
                {
                    PreviewPath = null,
                    Path = url,
                    Type = MediaFileType.CustomEmoji
                });
                viewModel.SendMediaCommand.Execute(gifFiles);
                if (Device.RuntimePlatform == Device.iOS)
                {

                    // On iOS the scroll to the newest message is issued 30 ms later from a task
                    // continuation, not from this handler's thread.
                    Task.Delay(30).ContinueWith(t => ScrollTo(null, ScrollToPosition.End));
                }
                LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            }
            catch (Exception e2)
            {
                Toast("发送失败");
            }
        }

        /// <summary>
        /// Requests one page of history with the current PageIndex and PageSize, then advances
        /// PageIndex. For example, with PageIndex 1 this pull asks for page 1 and the next pull
        /// asks for page 2.
        /// </summary>
        private void loadHistoryMessage()
        {

            var loadDic = new Dictionary<string, int>();
            loadDic.Add("PageIndex", PageIndex);
            loadDic.Add("PageSize", PageSize);
            viewModel.loadHistoryMessageCommand.Execute(loadDic);
            PageIndex++;
        }

        /// <summary>
        /// Static so the static Audio_Player can call it. A null Info shows nothing.
        /// </summary>
        public static void Toast(string Info, ToastLength Duration = ToastLength.Short)
        {
            if (Info != null)
            {
                CrossToastPopUp.Current.ShowToastSuccess(Info, Duration);
            }
        }

        /// <summary>
        /// Pull-to-refresh loads older messages only while CanRefreshing holds. Once EndRefreshed
        /// has cleared it, a pull just stops the spinner.
        /// </summary>
        void MessagesListView_Refreshing(object sender, System.EventArgs e)
        {
            if (CanRefreshing)
            {
                initChatView();
                // Collapses the keyboard and panels and resets the list height before the page
                // request goes out.
                InputUnfocused(null, null);
                this.loadHistoryMessage();
            }
            else
                EndRefreshing();

            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
        }


        public void EndRefreshed()
        {
            CanRefreshing = false;
        }
        /// <summary>
        /// The spinner is stopped on the main thread, so this can be called from a background
        /// completion.
        /// </summary>
        public void EndRefreshing()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                MessagesListView.EndRefresh();
            });
        }

        /// <summary>
        /// Swaps the more button for the send button when there is text, and back when it is empty.
        /// Each branch checks the current visibility first, so the buttons flip only on the
        /// transition between empty and non-empty.
        /// </summary>
        void ChatEntry_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (ChatEntry.Text != null && ChatEntry.Text.Length > 0)
            {
                if (!this.btnSendMessage.IsVisible)
                {
                    this.morebtn.IsVisible = false;
                    this.btnSendMessage.IsVisible = true;
                }
            }

            else
            {
                if (this.btnSendMessage.IsVisible)
                {
                    this.btnSendMessage.IsVisible = false;
                    this.morebtn.IsVisible = true;
                }
            }

        }

        /// <summary>
        /// Measures the content height once. Zero means not measured yet, and the same lazy capture
        /// happens in InputUnfocused, whichever runs first. Only Android resizes the list here.
        /// </summary>
        void InputFocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            Console.WriteLine($"----InputFocused-:nowKeyboardHight--111:{nowKeyboardHight}:Content.Bounds.Height：{Content.Bounds.Height}; setting.screenHight{Settings.ScreenBoundHeight}--");
            if (nowContentHeight == 0)
            {
                nowContentHeight = (int)Content.Bounds.Height;
            }
            HideCellToolBar();
            if (Device.RuntimePlatform == Device.Android)
            {
                initChatView();
                {
                    if (nowKeyboardHight > 0)
                    {
                        // The list shrinks by the keyboard height less its offset. For example,
                        // content 800, chaHeight 100, keyboard 300 and offset 20 give 800 - 100 -
                        // 280 = 420. While the keyboard height is still 0, the height is left as
                        // it is.
                        scrollView.HeightRequest = nowContentHeight - chaHeight - (nowKeyboardHight - nowKeyboardHightOffset);
                    }
                    // If a bottom panel is open, InputUnfocused closes the keyboard and resets the
                    // height to nowContentHeight - chaHeight. This replaces the value just set.
                    if (details.IsVisible || Emoji_detail.IsVisible)
                    {
                        InputUnfocused(null, null);
                    }
                    ChatEntry.KeepOpen = true;
                    LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
                    ScrollTo(null, ScrollToPosition.End);
                }
            }
        }

        /// <summary>
        /// Public reset used by many handlers, called with null arguments. It closes the keyboard,
        /// restores the list height, hides the cell toolbar and pops any open popups.
        /// </summary>
        public void InputUnfocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            ForceCloseKeyboard();
            if (nowContentHeight == 0)
            {
                nowContentHeight = (int)Content.Bounds.Height;
            }
            scrollView.HeightRequest = nowContentHeight - chaHeight;
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                // PopAllAsync is not awaited, so this method returns before the popups are gone.
                PopupNavigation.Instance.PopAllAsync();
            }
            HideCellToolBar();
        }

        /// <summary>
        /// Sends the typed text. A null or whitespace-only entry is ignored and left in the box.
        /// </summary>
        void ChatEntry_Click(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(1000))
            {
                DisableChat();
                return;
            }
            HideCellToolBar();
            var outString = ChatEntry.Text;
            if (outString == null || outString.Trim().Length == 0)
            {
                return;
            }
            // CheckWordIni runs on every send, before check masks the text.
            CheckWordIni();
            // Sensitive words are replaced with '*'. The masked text, not the raw entry, is placed
            // in OutGoingText, and SendCommand is then executed with no parameter.
            var text = check.SensitiveWordsReplace(outString, '*');
            viewModel.OutGoingText = text;
            viewModel.SendCommand.Execute(null);

            // Clearing the entry fires ChatEntry_TextChanged, which brings the more button back in
            // place of the send button.
            ChatEntry.Text = "";
            if (Device.RuntimePlatform == Device.iOS)
            {

                Task.Delay(30).ContinueWith(t => ScrollTo(null, ScrollToPosition.End));
            }

        }

        public bool GetBlackListItem()
        {
            return false;
        }

        /// <summary>
        /// Hooks the desktop-style player so Finaliza_Player clears the shared Animation when a
        /// clip ends. Only the non-mobile branch of Audio_Player plays through player.
        /// </summary>
        void InitAudioSet()
        {
            player.FinishedPlaying += Finaliza_Player;
        }
        /// <summary>
        /// Static toggle for voice bubbles, using the static Animation field as the one "currently
        /// playing" slot. Tapping the playing bubble stops it and returns. Tapping another bubble
        /// stops the old one and starts the new one.
        /// </summary>
        public static void Audio_Player(Message Message, AnimationView NewAnimation)
        {
            //避免玩家点击过快导致ios播放终止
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
                        // Every stop in this file clears Loop, sets a very large Speed and nulls
                        // Animation. The same pattern appears in the catch block,
                        // AnimationPlayComplete and Voice_Pressed, which skips the Speed step.
                        if (Animation != null)
                        {
                            if (Animation == NewAnimation)
                            {
                                Animation.Loop = false;
                                DependencyService.Get<IMediaPlayerService>().stopPlay();
                                Animation.Speed = 1000000f;
                                Animation = null;
                                return;
                            }
                            else
                            {
                                Animation.Loop = false;
                                DependencyService.Get<IMediaPlayerService>().stopPlay();
                                Animation.Speed = 1000000f;
                                Animation = null;
                            }
                        }

                        // The new animation is stored before playback starts, so a later tap can
                        // find and stop it.
                        Animation = NewAnimation;

                        Animation.Speed = 1;
                        Animation.Play();
                        Animation.Loop = true;
                        // On Android and iOS the clip plays through IMediaPlayerService and all
                        // remote Agora audio is muted. AnimationPlayComplete is what sets the mute
                        // back to false. fileName is passed by ref but not read afterwards.
                        if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.iOS)
                        {
                            string fileName = string.Empty;
                            DependencyService.Get<IMediaPlayerService>().startPlay<MessageService>(Message.Content.Link, ref fileName);
                            AgoraService.Current?.MuteAllRemoteAudioStreams(true);
                        }
                        else
                        {
                            player.Play(Message.Content.Link);
                        }
                    }
                }
                catch (Exception)
                {
                    // A failure while starting playback resets the shared slot, so the next tap
                    // starts fresh, and then shows a toast.
                    Animation.Loop = false;
                    Animation.Speed = 1000000f;
                    Animation = null;
                    Toast("播放失败");
                }
            }
        }
        public static void Audio_Player_GIF(Message Message, object NewAnimation)
        {

        }

        /// <summary>
        /// Ends the playing animation, if any, and always unmutes remote Agora audio, undoing the
        /// mute applied in Audio_Player.
        /// </summary>
        async Task AnimationPlayComplete()
        {
            if (Animation != null)
            {
                Animation.Loop = false;
                Animation.Speed = 1000000f;
                Animation = null;
            }
            AgoraService.Current?.MuteAllRemoteAudioStreams(false);
        }
        /// <summary>
        /// Handler for player.FinishedPlaying. It stops the animation and sets Progress to 1.0, its
        /// final frame, before clearing the shared slot.
        /// </summary>
        static void Finaliza_Player(object sender, EventArgs e)
        {
            if (Animation != null)
            {
                Animation.IsPlaying = false;
                Animation.Progress = 1.000f;
                Animation = null;
            }
        }

        /// <summary>
        /// Starts a hold-to-talk recording. Storage and then microphone permission must already be
        /// granted. If either is missing, it is requested and the method returns, so the user has
        /// to press again once it is granted.
        /// </summary>
        async void Voice_Pressed(object sender, System.EventArgs e)
        {
            HideCellToolBar();

            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            if (await Helper.CheckPermissionsOnly(Permission.Storage) != PermissionStatus.Granted)
            {
                await Helper.CheckPermissions(Permission.Storage);
                return;
            }
            if (await Helper.CheckPermissionsOnly(Permission.Microphone) != PermissionStatus.Granted)
            {
                await Helper.CheckPermissions(Permission.Microphone);
                return;
            }
            // A voice clip that is still playing is stopped before recording starts, and the slot
            // is cleared.
            if (Animation != null && Animation.IsPlaying)
            {
                Animation.Loop = false;
                DependencyService.Get<IMediaPlayerService>().stopPlay();
                Animation = null;
            }
            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                try
                {
                    DependencyService.Get<IMediaPlayerService>().startRecord();
                    Console.WriteLine("开始中。。。。。");
                    Dialogs.ShowLoading("录音中", MaskType.Clear);
                    // Clearing the flag arms both stop paths. The first of Voice_Released or the
                    // timer to see it false will finish the clip.
                    IsVoiceAudioStop = false;
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        // On iOS the limit is forced to 55 seconds. Other platforms keep the
                        // field's existing value.
                        VOICE_AUDIO_TIMEOUT_SECOND = 55;
                    }
                    // The remaining time is kept in milliseconds and the timer takes off 1000 on
                    // each one-second tick. With 55 seconds it starts at 55000 and reaches 0 on
                    // the 55th tick.
                    VoiceAudioTiming = VOICE_AUDIO_TIMEOUT_SECOND * 1000;
                    Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
                    {
                        // Returning false stops the timer once a release has already finished the
                        // recording.
                        if (IsVoiceAudioStop)
                        {
                            return false;
                        }
                        Console.WriteLine($"----当前剩余：{VoiceAudioTiming}----");
                        VoiceAudioTiming -= 1000;
                        // The window (-1000, 0] matches exactly one tick, so the timeout path is
                        // queued at most once per recording.
                        if (VoiceAudioTiming <= 0 && VoiceAudioTiming > -1000)
                        {
                            Console.WriteLine("----当前VoiceAudioTiming<0 begin----");
                            // The auto-stop is queued on the UI thread after this tick. IsVoiceAudioStop
                            // is set here so a later release returns early and does not send the clip
                            // twice.
                            Device.InvokeOnMainThreadAsync(() =>
                            {
                                try
                                {
                                    Voice_PressedComplete();
                                    return false;
                                }
                                catch (Exception)
                                {
                                    Console.WriteLine("--StopVoiceRecording error--");
                                }
                                return false;
                            });
                            IsVoiceAudioStop = true;
                            return false;
                        }

                        // Returning true keeps the one-second timer running.
                        return true;
                    });
                }
                catch (Exception err)
                {
                    // Any failure starting the recorder shows a toast with the exception message.
                    // No timer is started in that case.
                    Toast("录音失败" + err.Message);
                }
            }
        }

        /// <summary>
        /// Finishes a recording when the button is released. Setting IsVoiceAudioStop here both
        /// stops the countdown timer and claims the clip. If the flag is already set, the timeout
        /// path has the clip and this returns.
        /// </summary>
        async void Voice_Released(object sender, System.EventArgs e)
        {
            Console.WriteLine("----Voice_Released begin----");
            Dialogs.HideLoading();
            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {

                if (!this.IsVoiceAudioStop)
                {
                    this.IsVoiceAudioStop = true;
                }
                else
                {
                    return;
                }

                Console.WriteLine("----Voice_Released begin  2222----");

                // The recorder is stopped before its duration is read, on both platforms.
                DependencyService.Get<IMediaPlayerService>().stopRecord();
                try
                {

                    int duration = 0;
                    // The Android duration is divided by 1000 with integer division and the iOS
                    // one is used as is. Anything below 1 afterwards is rejected: for example, an
                    // Android value of 800 becomes 0 and shows the too-short toast.
                    if (Device.OS == TargetPlatform.Android)
                    {
                        duration = await DependencyService.Get<IMediaPlayerService>().GetDuration("") / 1000;
                    }
                    if (Device.OS == TargetPlatform.iOS)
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
                    // Toasts are posted to the main thread because this code runs after an await.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Toast("录音完成");
                    });
                    IList<MediaFile> voiceFiles = new List<MediaFile>();
                    // The recorded file name from the service is used for both the path and the
                    // preview, and the whole-number duration goes in durationWAV.
                    voiceFiles.Add(new MediaFile()
                    {
                        PreviewPath = DependencyService.Get<IMediaPlayerService>().GetFileName(),
                        Path = DependencyService.Get<IMediaPlayerService>().GetFileName(),
                        Type = MediaFileType.Audio,
                        durationWAV = duration
                    });
                    viewModel.SendMediaCommand.Execute(voiceFiles);
                    if (Device.RuntimePlatform == Device.iOS)
                    {

                        Task.Delay(30).ContinueWith(t => ScrollTo(null, ScrollToPosition.End));
                    }
                }
                catch
                {
                    Toast("录音失败");
                }
            }
        }


        /// <summary>
        /// Timeout path for a recording. It mirrors Voice_Released but skips the IsVoiceAudioStop
        /// guard, which the timer callback sets itself. The timer queues it on the UI thread; toasts
        /// after an await are marshalled.
        /// </summary>
        async void Voice_PressedComplete()
        {
            Dialogs.HideLoading();
            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                DependencyService.Get<IMediaPlayerService>().stopRecord();

                try
                {
                    int duration = 0;
                    if (Device.OS == TargetPlatform.Android)
                    {
                        duration = await DependencyService.Get<IMediaPlayerService>().GetDuration("") / 1000;
                    }
                    if (Device.OS == TargetPlatform.iOS)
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
                    IList<MediaFile> voiceFiles = new List<MediaFile>();
                    voiceFiles.Add(new MediaFile()
                    {
                        PreviewPath = DependencyService.Get<IMediaPlayerService>().GetFileName(),
                        Path = DependencyService.Get<IMediaPlayerService>().GetFileName(),
                        Type = MediaFileType.Audio,
                        durationWAV = duration
                    });
                    viewModel.SendMediaCommand.Execute(voiceFiles);
                    if (Device.RuntimePlatform == Device.iOS)
                    {

                        Task.Delay(30).ContinueWith(t => ScrollTo(null, ScrollToPosition.End));
                    }
                }
                catch
                {
                    Toast("录音失败");
                }
            }
        }

        /// <summary>
        /// Removes the tapped room from the local database and reloads the room list from it. If
        /// that room is the lobby on screen (compared as strings), the page leaves it through
        /// leaveHome(0).
        /// </summary>
        void offChat(object sender, System.EventArgs e)
        {
            HideCellToolBar();
            viewModel.sqlDB.RemoveChatRoom((((TappedEventArgs)e).Parameter as ChatRoomListDB).lobby_id);
            viewModel.ChatRoomList = viewModel.sqlDB.GetChatRooms();
            if ((((TappedEventArgs)e).Parameter as ChatRoomListDB).lobby_id == viewModel.Lobby.lobby_id.ToString())
            {
                leaveHome(0);
            }

        }
        /// <summary>
        /// Toggles the "more" panel. InputUnfocused runs first, so the keyboard is closed and the
        /// height reset before the panel state changes.
        /// </summary>
        void More_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            HideCellToolBar();
            InputUnfocused(null, null);
            if (More_detail.IsVisible)
            {
                details.IsVisible = false;
                Emoji_detail.IsVisible = false;
                More_detail.IsVisible = false;
                // Closing restores the base height. Opening takes off another 220, for example 800
                // - 100 - 220 = 480.
                scrollView.HeightRequest = nowContentHeight - chaHeight;
            }
            else
            {
                details.IsVisible = true;
                Emoji_detail.IsVisible = false;
                More_detail.IsVisible = true;
                scrollView.HeightRequest = nowContentHeight - chaHeight - 220;
            }
            ScrollTo(null, ScrollToPosition.End);
        }

        /// <summary>
        /// Picks a gallery image. The Photos request result is ignored; only storage permission
        /// decides whether the picker opens.
        /// </summary>
        async void Image_clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(1000))
            {
                DisableChat();
                return;
            }
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            InputUnfocused(null, null);
            initChatView();
            await Helper.CheckPermissions(Permission.Photos);
            var hasStoragePermission = await CheckPermissionsAsync(Permission.Storage);
            if (hasStoragePermission)
            {
                if (Device.OS == TargetPlatform.Android)
                {
                    // On Android, picking and sending are left to the view model's
                    // SelectedImagesCommand.
                    viewModel.SelectedImagesCommand.Execute(null);
                }
                else if (Device.OS == TargetPlatform.iOS)
                {
                    MainTabbedPage.ShowFloatButton(false);
                    // On iOS a fresh picker instance is fetched for each tap. The floating button
                    // is hidden while it is open, and ReleaseEvent is called once the pick
                    // returns.
                    var _showimagePickerService = DependencyService.Get<IChatImagePickerService>(DependencyFetchTarget.NewInstance);
                    ImageSource imageSource = await _showimagePickerService.PickImageAsync(false);
                    _showimagePickerService.ReleaseEvent();
                    MainTabbedPage.ShowFloatButton(true);

                    if (imageSource != null)
                    {
                        Console.WriteLine("Image_clicked::::" + imageSource.ToString());
                        // The file path comes from the image source's string form with the "File:
                        // " prefix removed. That path fills both Path and PreviewPath, and the
                        // source itself travels along in iosImageSource.
                        string str = imageSource.ToString().Replace("File: ", "");
                        Console.WriteLine("Image_clicked::::" + str);
                        IList<MediaFile> imgFiles = new List<MediaFile>();
                        imgFiles.Add(new MediaFile()
                        {
                            PreviewPath = str,
                            Path = str,
                            Type = MediaFileType.Image,
                            iosImageSource = imageSource
                        });
                        viewModel.SendMediaCommand.Execute(imgFiles);
                    }
                }
                // This delayed scroll runs whenever storage permission is granted, even if the
                // picker was cancelled.
                if (Device.RuntimePlatform == Device.iOS)
                {

                    Task.Delay(30).ContinueWith(t => ScrollTo(null, ScrollToPosition.End));
                }
            }
            else
                Toast("没有访问相册的权限");


        }
        /// <summary>
        /// Checks a permission and asks for it once if it is not granted. It returns true only when
        /// the check or the request ends in Granted. Any exception is logged and treated as denied.
        /// </summary>
        private async Task<bool> CheckPermissionsAsync(Permission Permission)
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission);
                if (status != PermissionStatus.Granted)
                {
                    var status1 = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission });
                    if (status1[Permission] != PermissionStatus.Granted)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Takes a photo with the camera. Storage and then camera permission are each requested in
        /// turn before the two results are combined, so the user can be asked for both. Nothing is
        /// shown if either is denied.
        /// </summary>
        async void Phone_clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(1000))
            {
                DisableChat();
                return;
            }
            InputUnfocused(null, null);
            initChatView();
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            var hasStoragePermission = await CheckPermissionsAsync(Permission.Storage);
            var hasCameraPermission = await CheckPermissionsAsync(Permission.Camera);
            if (hasStoragePermission & hasCameraPermission)
            {
                MainTabbedPage.ShowFloatButton(false);
                var _showimagePickerService = DependencyService.Get<IChatImagePickerService>(DependencyFetchTarget.NewInstance);
                // The picker is called with true here, where the gallery path passes false. The
                // result is converted into a message the same way as in Image_clicked.
                ImageSource imageSource = await _showimagePickerService.PickImageAsync(true);
                _showimagePickerService.ReleaseEvent();
                MainTabbedPage.ShowFloatButton(true);
                if (imageSource != null)
                {
                    Console.WriteLine("Image_clicked::::" + imageSource.ToString());
                    string str = imageSource.ToString().Replace("File: ", "");
                    Console.WriteLine("Image_clicked::::" + str);
                    IList<MediaFile> imgFiles = new List<MediaFile>();
                    imgFiles.Add(new MediaFile()
                    {
                        PreviewPath = str,
                        Path = str,
                        Type = MediaFileType.Image,
                        iosImageSource = imageSource
                    });
                    viewModel.SendMediaCommand.Execute(imgFiles);
                }
                if (Device.RuntimePlatform == Device.iOS)
                {

                    Task.Delay(30).ContinueWith(t => ScrollTo(null, ScrollToPosition.End));
                }
            }
        }



        /// <summary>
        /// Switches between text mode (mInput and input shown) and voice mode (mTalk and talk
        /// shown).
        /// </summary>
        void Input_Clicked(object sender, EventArgs e)
        {
            HideCellToolBar();
            if (this.mInput.IsVisible)
            {
                this.mInput.IsVisible = false;
                this.mTalk.IsVisible = true;
                this.input.IsVisible = false;
                this.talk.IsVisible = true;
                // Entering voice mode hides the send button, shows the more button, restores the
                // base height and, on iOS, closes the keyboard.
                this.btnSendMessage.IsVisible = false;
                this.morebtn.IsVisible = true;
                this.details.IsVisible = false;
                scrollView.HeightRequest = nowContentHeight - chaHeight;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ForceCloseKeyboard();
                }
            }
            else
            {
                this.mInput.IsVisible = true;
                this.mTalk.IsVisible = false;
                this.input.IsVisible = true;
                this.talk.IsVisible = false;
                this.details.IsVisible = false;
                // Entering text mode takes 220 off the base height even though the details panel
                // is hidden.
                scrollView.HeightRequest = nowContentHeight - chaHeight - 220;
            }
            // Both branches close the emoji panel.
            this.Emoji_detail.IsVisible = false;
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
        }

        /// <summary>
        /// Same switch as Input_Clicked but decided by mTalk. It does not touch the send and more
        /// buttons or the keyboard.
        /// </summary>
        void Talk_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            HideCellToolBar();
            if (this.mTalk.IsVisible)
            {
                this.mInput.IsVisible = true;
                this.mTalk.IsVisible = false;
                this.input.IsVisible = true;
                this.talk.IsVisible = false;
                this.details.IsVisible = false;
                scrollView.HeightRequest = nowContentHeight - chaHeight;
            }
            else
            {
                this.mInput.IsVisible = false;
                this.mTalk.IsVisible = true;
                this.input.IsVisible = false;
                this.talk.IsVisible = true;
                this.details.IsVisible = false;
                scrollView.HeightRequest = nowContentHeight - chaHeight - 220;
            }
            this.Emoji_detail.IsVisible = false;
        }

        /// <summary>
        /// Opens another room as a new MatchChatPage for the same game, pushed without animation.
        /// Tapping the room already open does nothing.
        /// </summary>
        void ChatRoomList_Tapped(object sender, System.EventArgs e)
        {
            HideCellToolBar();
            if ((((TappedEventArgs)e).Parameter as ChatRoomListDB).lobby_id != groupID)
            {
                Navigation.PushAsync(new MatchChatPage(gameID, (((TappedEventArgs)e).Parameter as ChatRoomListDB).lobby_id), false);
            }
        }

        /// <summary>
        /// Rate-limit toast shown by every handler guarded with IsFastClick(1000).
        /// </summary>
        public void DisableChat()
        {
            CrossToastPopUp.Current.ShowToastMessage("发言过于频繁了,请稍后");
        }

        /// <summary>
        /// Set to true whenever a cell toolbar is shown.
        /// </summary>
        private bool IsShowingToolBar { get; set; }
        /// <summary>
        /// Places the copy/quote toolbar for a long-pressed message. It remembers the message in
        /// cellData for the tap handlers. A cell lower than 200 on screen gets CellToolBar2 above
        /// it; otherwise CellToolBar goes below it. The revoke option is shown only when User_Type
        /// is 3.
        /// </summary>
        public void ShowCellToolBar(Point pressLocationToView, Point viewLocationToScreen, MatchGroupChatMessageViewModel _cellData = null, double viewHeight = 0)
        {
            HideCellToolBar();
            double toolBarX = 0;
            double toolBarY = 0;
            cellData = _cellData;
            Console.WriteLine("$$$$$$$$$$$$$$: popup page :X:" + pressLocationToView.X.ToString() + ";Y:" + pressLocationToView.Y.ToString());
            Console.WriteLine("$$$$$$$$$$$$$$: popup page :X:" + viewLocationToScreen.X.ToString() + ";Y:" + viewLocationToScreen.Y.ToString());
            IsShowingToolBar = true;
            if (viewLocationToScreen.Y > 200)
            {
                // X is the press point plus the view's screen X minus 100. For example, 150 + 10 -
                // 100 = 60 for the 190-wide bar.
                toolBarX = pressLocationToView.X + viewLocationToScreen.X - 100;

                int pianyiLiang = 0;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    pianyiLiang = 10;
                }
                // Above the cell, for example at view Y 500: 500 - 46 - 42 - 60 - 28 = 324 on
                // Android, and 334 on iOS with its extra 10.
                toolBarY = viewLocationToScreen.Y - 46 - 42 - 60 + pianyiLiang - 28;
                Device.BeginInvokeOnMainThread(() =>
                {
                    AbsoluteLayout.SetLayoutBounds(CellToolBar2, new Rectangle(toolBarX, toolBarY, 190, 46));
                    CellToolBar2.IsVisible = true;
                    if (viewModel.User_Type == 3)
                    {
                        layoutRevoke2.IsVisible = true;
                    }
                });
            }
            else
            {
                toolBarX = pressLocationToView.X + viewLocationToScreen.X - 100;
                int pianyiLiang = 0;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    pianyiLiang = 8;
                }
                // Below the cell, for example at view Y 150 with height 80: 150 + 80 - 42 - 60 -
                // 34 = 94 on Android, and 102 on iOS with its extra 8.
                toolBarY = viewLocationToScreen.Y + viewHeight - 42 - 60 + pianyiLiang - 34;
                Device.BeginInvokeOnMainThread(() =>
                {
                    AbsoluteLayout.SetLayoutBounds(CellToolBar, new Rectangle(toolBarX, toolBarY, 190, 46));
                    if (viewModel.User_Type == 3)
                    {
                        layoutRevoke.IsVisible = true;
                    }
                    CellToolBar.IsVisible = true;
                });
            }
            Helper.IsFastClick(500);
        }

        /// <summary>
        /// Copies the selected message's text to the clipboard without awaiting it. A missing
        /// selection or empty text copies nothing. The toolbar closes either way.
        /// </summary>
        void ChatCopy_Tapped(object sender, System.EventArgs e)
        {
            if (cellData != null && !string.IsNullOrEmpty(cellData.MessageData.Content.Content))
            {
                Xamarin.Essentials.Clipboard.SetTextAsync(cellData.MessageData.Content.Content);
            }
            HideCellToolBar();
        }
        /// <summary>
        /// Quotes the selected message. InputFocused prepares the layout, the entry's text is
        /// replaced with "  :" followed by the quoted content, and focus is requested 300 ms later
        /// from a task continuation.
        /// </summary>
        void ChatAdduce_Tapped(object sender, System.EventArgs e)
        {
            InputFocused(null, null);
            ChatEntry.Text = "  :" + this.cellData.MessageData.Content.Content;
            Task.Delay(300).ContinueWith(t =>
            {
                ChatEntry.Focus();
            });
            HideCellToolBar();
        }


    }
}
