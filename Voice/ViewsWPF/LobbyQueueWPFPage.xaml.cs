/*
 * Shows three queue tabs (lobby, play and boss), each made of a header layout and a list, and lets
 * users put a queued entry on a seat or leave a queue. The constructor takes a LobbyViewModel from
 * the optional binding context, and for normal users it starts on the play list. Each time the
 * page appears, UpdateAppearing asks the view model to reload all three lists and then picks a tab
 * from Show_Type or the user type. The tab handlers keep one list visible, and the button handlers
 * pass the tapped row's CommandParameter to view-model commands, with a modal popup to confirm
 * removals first.
 */
using System;
using System.Collections.Generic;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Voice.ViewsWPF;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyQueueWPFPage : ContentPage
    {
        /// <summary>
        /// Stays null when the constructor gets no LobbyViewModel; UpdateAppearing checks for that,
        /// but the button handlers expect it to be set.
        /// </summary>
        public LobbyViewModel viewModel;
        /// <summary>
        /// Compared against QueueType values in UpdateAppearing; with the default -1, only the user
        /// type decides the initial tab.
        /// </summary>
        public int Show_Type = -1;
        public LobbyQueueWPFPage(object bindingContext = null, int show_type = -1)
        {
            InitializeComponent();
            // The companions' queue takes its rows from LobbyQueueWPFPage.RowTemplate.cs.
            playdel.ItemTemplate = new DataTemplate(() => new ViewCell { View = (View)LoadDataTemplate() });
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            // Any other binding context object is ignored, so viewModel stays null and the page's
            // BindingContext is not set here.
            if (bindingContext != null && bindingContext is LobbyViewModel)
            {
                viewModel = (LobbyViewModel)bindingContext;
                this.BindingContext = this.viewModel;
            }
            Show_Type = show_type;

            // Normal users start on the play list: its list and its header's second child are
            // shown, while the lobby and boss lists and their header children are hidden.
            if (viewModel != null && viewModel.User_Type == (int)UserType.NORMAL) {
                this.play.Children[1].IsVisible = true;
                this.play.IsVisible = true;
                this.playdel.IsVisible = true;
                this.lobbydel.IsVisible = false;
                this.lobby.Children[1].IsVisible = false;
                this.bossdel.IsVisible = false;
                this.boss.Children[1].IsVisible = false;
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Because this runs on every appearance, the lists are reloaded each time the page
            // comes back into view, not only the first time.
            UpdateAppearing();
        }
        public void UpdateAppearing()
        {
            if (viewModel != null && viewModel is LobbyViewModel)
            {
                // The three list commands run one after another; whether they finish before the
                // tab selection below depends on the view model.
                viewModel.getLobbyGodWaitListCommand.Execute(null);
                viewModel.getLobbyBossWaitListCommand.Execute(null);
                viewModel.getLobbyQueueListCommand.Execute(null);
            }

            // The WARD/TEACHER branch is tested first, so a teacher opened with Show_Type Boss
            // still lands on the play tab; if neither branch matches, the layout from the
            // constructor or the last tap remains.
            if(Show_Type == (int)QueueType.WARD || viewModel?.User_Type == (int)UserType.TEACHER)
            {
                // Reuses the tap handler with null arguments, then gives playText a different
                // highlight color and hides the boss tab entirely.
                play_Tapped(null, null);
                playdel.IsVisible = true;
                playText.TextColor = Color.FromHex("#2C9EFF");
                this.play.Children[1].IsVisible = true;
                bossdel.IsVisible = false;
                boss.IsVisible = false;
            }
            else if (Show_Type == (int)QueueType.Boss || viewModel?.User_Type == (int)UserType.ASSISTANT) {
                // Same pattern for the boss tab, which also hides the lobby and play headers and
                // lists.
                boss_Tapped(null, null);
                bossdel.IsVisible = true;
                bossText.TextColor = Color.FromHex("#2C9EFF");
                this.boss.Children[1].IsVisible = true;
                lobby.IsVisible = false;
                lobbydel.IsVisible = false;
                playdel.IsVisible = false;
                play.IsVisible = false;
            }
        }
        /// <summary>
        /// All three tab handlers follow one pattern: highlight the chosen header text, show the
        /// second child of its header layout, grey the other two texts, and hide their children and
        /// lists. Adding a tab means updating every handler.
        /// </summary>
        void lobby_Tapped(Object sender, EventArgs e)
        {
            lobbydel.IsVisible = true;
            lobbyText.TextColor = Color.FromHex("#ff7700");
            this.lobby.Children[1].IsVisible = true;
            playText.TextColor = Color.FromHex("#afafaf");
            bossText.TextColor = Color.FromHex("#afafaf");
            this.play.Children[1].IsVisible = false;
            this.boss.Children[1].IsVisible = false;
            playdel.IsVisible = false;
            bossdel.IsVisible = false;
        }
        void play_Tapped(Object sender, EventArgs e)
        {
            playdel.IsVisible = true;
            playText.TextColor = Color.FromHex("#ff7700");
            this.play.Children[1].IsVisible = true;
            lobbyText.TextColor = Color.FromHex("#afafaf");
            bossText.TextColor = Color.FromHex("#afafaf");
            this.lobby.Children[1].IsVisible = false;
            this.boss.Children[1].IsVisible = false;
            lobbydel.IsVisible = false;
            bossdel.IsVisible = false;
        }
        void boss_Tapped(Object sender, EventArgs e)
        {
            bossdel.IsVisible = true;
            bossText.TextColor = Color.FromHex("#ff7700");
            this.boss.Children[1].IsVisible = true;
            lobbyText.TextColor = Color.FromHex("#afafaf");
            playText.TextColor = Color.FromHex("#afafaf");
            this.play.Children[1].IsVisible = false;
            this.lobby.Children[1].IsVisible = false;
            playdel.IsVisible = false;
            lobbydel.IsVisible = false;
        }

        // 上麦
        void btnGodUpMic_Clicked(Object sender, EventArgs e)
        {
            // CommandParameter must hold a LobbyQueueList; otherwise the cast throws
            // InvalidCastException.
            var item = (LobbyQueueList)((Button)sender).CommandParameter;
            viewModel.inGodSeatCommand.Execute(item);
        }
        void btnBossUpMic_Clicked(Object sender, EventArgs e)
        {
            var item = (LobbyQueueList)((Button)sender).CommandParameter;
            viewModel.inBossSeatCommand.Execute(item);
        }

        void btnOut_Clicked(Object sender, EventArgs e)
        {
            // The removal only happens in the Result callback after the user confirms; declining
            // does nothing.
            AlertPopPage page = new AlertPopPage("MSG_CONFIRM", "", "确定移出队列？");
            page.Result += (object sender1, bool answer) =>
            {
                if (answer)
                {
                    var button = (Button)sender;
                    Dictionary<string, int> para = new Dictionary<string, int>();
                    // The row's CommandParameter text is parsed as the user id; int.Parse throws
                    // if that text is not an integer.
                    para.Add("user_id", int.Parse(button.CommandParameter.ToString()));
                    viewModel.outlobbyCommand.Execute(para);
                    // For users who are not normal, the IWPF platform service is also asked to
                    // Close with the same key string that btnOutWait_Clicked uses.
                    if (viewModel.User_Type != (int)UserType.NORMAL)
                    {
                        DependencyService.Get<IWPF>().Close("队列");
                    }
                }
            };
            Navigation.PushModalAsync(page);
        }

        /// <summary>
        /// Works the same way as btnOut_Clicked but sends the parsed id to outlobbyWaitCommand
        /// instead.
        /// </summary>
        void btnOutWait_Clicked(Object sender, EventArgs e)
        {
            AlertPopPage page = new AlertPopPage("MSG_CONFIRM", "", "确定离开队列？");
            page.Result += (object sender1, bool answer) =>
            {
                if (answer)
                {
                    var button = (Button)sender;
                    Dictionary<string, int> para = new Dictionary<string, int>();
                    para.Add("user_id", int.Parse(button.CommandParameter.ToString()));
                    viewModel.outlobbyWaitCommand.Execute(para);

                    if (viewModel.User_Type != (int)UserType.NORMAL)
                    {
                        DependencyService.Get<IWPF>().Close("队列");
                    }
                }
            };
            Navigation.PushModalAsync(page);
        }

        void bossdel_Scrolled(Object sender, Xamarin.Forms.ScrolledEventArgs e)
        {
        }
    }
}
