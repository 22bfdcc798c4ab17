/*
 * Handles taps on the home page, including lobby entry, reward video, the new-user guide popup,
 * match icons and the search label. Lobby entry runs its checks in order: a tap throttle, login,
 * then three Settings room counters, and any of these can stop it. When the user already holds a
 * different lobby, it calls OnEndSession before pushing the new LobbyPage. Match taps switch tabs
 * by sending MessagingCenter messages that a subscriber outside this file handles.
 */
using FFImageLoading;
using FFImageLoading.Transformations;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    public partial class HomePage : ContentPage
    {
        async void TapGestureRecognizer_Lobby(System.Object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(800))
                return;
            if (!Helper.IsLogin()) return;
            // A counter above zero means the user is held in another kind of room, and any one of
            // them blocks lobby entry.
            if (Settings.HasSystemRoom > 0)
            {
                this.DisplayAlert("", "您正在系统推荐房间，无法进入聊天室", "确定");
                return;
            }
            if (Settings.HasCSRoom > 0)
            {
                this.DisplayAlert("", "您正在客服队列，无法进入聊天室", "确定");
                return;
            }
            if (Settings.HasEnjoyRoom > 0)
            {
                this.DisplayAlert("", "您正在尊享房间，无法进入聊天室", "确定");
                return;
            }

            var aa = e as TappedEventArgs;
            // Parameter must be a LobbysDataItem, otherwise item is null and reading lobby_id
            // throws.
            var item = aa.Parameter as LobbysDataItem;
            var id = item.lobby_id;
            // For example, with HasLobbyRoom 5, tapping lobby 7 takes the end-session path, while
            // tapping 5 or having HasLobbyRoom 0 pushes directly.
            if (Settings.HasLobbyRoom > 0 && Settings.HasLobbyRoom != id)
            {
                // When queued or on the mic, the user confirms first, and cancelling keeps the
                // current session.
                if (Settings.HasLobbyRoomQueue)
                {
                    if (await DisplayAlert("", "你当前正在麦上/队列中，是否进入" + item.lobby_name + "房间", "确定", "取消"))
                    {
                        // Navigation happens only if OnEndSession(true) returns true.
                        if (OnEndSession(true))
                            Navigation.PushAsync(new LobbyPage(item.lobby_id));
                    }
                }
                else
                {
                    if (OnEndSession(true))
                        Navigation.PushAsync(new LobbyPage(item.lobby_id));
                }
            }
            else
            {
                Navigation.PushAsync(new LobbyPage(item.lobby_id));
            }
        }

        void Reward_Tapped(System.Object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
                return;
            if (!Helper.IsLogin()) return;
            Navigation.PushAsync(new RewardVideoPage());
        }

        void POP_Clicked(System.Object sender, System.EventArgs e)
        {
            Navigation.PushPopupAsync(new NewUserGuidePopPage("NewUserHome"), true);
        }

        void Gomy_Tapped(System.Object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
                return;
            if (!Helper.IsLogin()) return;
            Navigation.PushAsync(new RewardVideoPage());
        }

        void GameMatch_Tap(System.Object sender, System.EventArgs e)
        {
            if (!Helper.IsLogin()) return;

            
            try
            {
                // Failures are swallowed, so the tap simply does nothing.
                MessagingCenter.Send(new MessageService(), "JUMPTOPAGE", "MatchPage");
            }
            catch (Exception)
            {
            }
        }

        void SearchLabelTaped(System.Object sender, System.EventArgs e)
        {
            // Reuses the focus handler with null arguments, so that handler must not rely on
            // sender or args.
            lb_Idname_Focused(null, null);
        }

        void TapGestureRecognizer_Tapped_Match(object sender, EventArgs e)
        {
            if (!Helper.IsLogin()) return;
            try
            {
                var a = e as TappedEventArgs;
                if (a != null)
                {
                    //切换tab为比赛界面
                    var item = (MatchIconItem)a.Parameter;
                    // An empty url skips both messages, and a null url throws into the empty
                    // catch.
                    if (item.url.Length > 0)
                    {
                        MessagingCenter.Send(new MessageService(), "JUMPTOPAGE", "MatchPage");
                        // The url message is sent 600 ms after the tab switch, so it arrives after
                        // the switch was requested.
                        Task.Delay(600).ContinueWith((t) =>{
                            MessagingCenter.Send(new MessageService(), "JUMPMATCHPAGE", item.url);

                        });                    
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        void GoMatch_Tapped(System.Object sender, System.EventArgs e)
        {
            // Pushes a new MatchPage instead of switching tabs.
            Navigation.PushAsync((new MatchPage()));
        }
    }
}
