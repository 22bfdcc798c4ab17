using System;
using System.Linq;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;

namespace Voice.Views
{
    /// <summary>
    /// The lobby's queue popup (队列), as MCPopPage opens it once the user has joined a wait queue:
    /// the room's members (大厅), the gods' and the bosses' wait queues of the LobbyViewModel given.
    /// The host (User_Type 3) sees every tab and puts waiting users on the seats or removes them;
    /// the others see their queue and can leave it.
    /// </summary>
    public partial class LobbyPopPage
    {
        LobbyViewModel viewModel;

        /// <summary>
        /// type 1 opens on the bosses' queue, any other on the gods' queue.
        /// </summary>
        public LobbyPopPage(object bindingContext, int type)
        {
            InitializeComponent();
            if (bindingContext is LobbyViewModel)
            {
                BindingContext = viewModel = (LobbyViewModel)bindingContext;
            }
            if (type == 1)
                boss_Tapped(null, null);
            else
                play_Tapped(null, null);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The room's members and both wait queues are loaded each time the popup shows.
            viewModel?.getLobbyQueueListCommand.Execute(null);
        }

        void lobby_Tapped(object sender, EventArgs e)
        {
            ShowTab(lobby);
        }

        void play_Tapped(object sender, EventArgs e)
        {
            ShowTab(play);
        }

        void boss_Tapped(object sender, EventArgs e)
        {
            ShowTab(boss);
        }

        /// <summary>
        /// The chosen tab gets the selected colour, its underline and its list; the other two are
        /// greyed and their lists hidden.
        /// </summary>
        void ShowTab(StackLayout tab)
        {
            SetTab(lobby, lobbyText, lobbydel, tab == lobby);
            SetTab(play, playText, playdel, tab == play);
            SetTab(boss, bossText, bossdel, tab == boss);
        }

        static void SetTab(StackLayout tab, Label text, ScrollView list, bool selected)
        {
            text.TextColor = selected ? SelectedColor : NormalColor;
            tab.Children[1].IsVisible = selected;
            list.IsVisible = selected;
        }

        // 上麦
        void btnGodUpMic_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            var item = ((Button)sender).CommandParameter as LobbyQueueList;
            viewModel?.inGodSeatCommand.Execute(item);
        }

        void btnBossUpMic_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            var item = ((Button)sender).CommandParameter as LobbyQueueList;
            viewModel?.inBossSeatCommand.Execute(item);
        }

        // 踢出: the host removes the user from the seat or queue.
        void btnOut_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            Confirm("确定移出队列？", () =>
            {
                var para = new System.Collections.Generic.Dictionary<string, int>();
                para.Add("user_id", int.Parse(((Button)sender).CommandParameter.ToString()));
                viewModel?.outlobbyCommand.Execute(para);
            });
        }

        // 离开: the user leaves the wait queue.
        void btnOutWait_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            Confirm("确定离开队列？", () =>
            {
                var para = new System.Collections.Generic.Dictionary<string, int>();
                para.Add("user_id", int.Parse(((Button)sender).CommandParameter.ToString()));
                viewModel?.outlobbyWaitCommand.Execute(para);
            });
        }

        /// <summary>
        /// Asks first; a yes runs the action, and for everyone but a plain member the queue popup
        /// closes after it.
        /// </summary>
        void Confirm(string text, Action action)
        {
            var page = new AlertPopPage("PublicMessageBox_OKCancel", text);
            page.Result += (object sender1, bool answer) =>
            {
                if (!answer)
                    return;
                action();
                if (viewModel != null && viewModel.User_Type != UserType.NORMAL && PopupNavigation.Instance.PopupStack.Contains(this))
                    PopupNavigation.Instance.RemovePageAsync(this);
            };
            Navigation.PushPopupAsync(page);
        }

        private sealed class QueueListTemplate
        {
            internal LobbyPopPage root;

            internal object LoadDataTemplate()
            {
                return root.CreateLobbyUserTemplate().CreateContent();
            }
        }

        private sealed class WaitsTemplate
        {
            internal LobbyPopPage root;

            internal object LoadDataTemplate()
            {
                return root.CreateLobbyUserTemplate().CreateContent();
            }
        }

        private sealed class BossQueueTemplate
        {
            internal LobbyPopPage root;

            internal object LoadDataTemplate()
            {
                return new UserItemTemplate { root = root }.LoadDataTemplate();
            }
        }

        private sealed partial class UserItemTemplate
        {
            internal LobbyPopPage root;
        }
    }
}
