/*
 * A Xamarin.Forms popup page for sending a gift, bound to the view model passed to its
 * constructor; callers set Selected, Gift, ROOM_ID and Send_Type before the send button is used.
 * The count comes from either a tapped preset frame in flayCountList, marked by its visible check
 * image, or the text typed in entryCount, and focusing the entry clears every preset. On send, a
 * checked preset's label takes priority over the typed text, and a positive count is packed into a
 * string dictionary for the view model's SendGiftsCommand. Each handler except the touch one first
 * restarts the lobby heartbeat timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyGiftsAboutPopPage : ContentPage
    {
        public LobbyGiftsPopViewModel viewModel;
        /// <summary>
        /// Button_Clicked reads Selected.Count, so this must be assigned before the send button is
        /// clicked.
        /// </summary>
        public IList<int> Selected;
        public ProductData Gift = null;
        public int ROOM_ID;
        public int Send_Type;
        public int Product_ID;
        public LobbyGiftsAboutPopPage(LobbyGiftsPopViewModel _viewModel)
        {
            InitializeComponent();

            BindingContext = viewModel = _viewModel;
            Product_ID = _viewModel.GiftInfo.product_id;
        }
        private void Regulation_Tapped(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            DependencyService.Get<IWPF>().OpenWindows(new NoticePage("https://res.example/voice/agreement/TreasureBox.html"), 500, 550);
        }
        private void Num_Tapped(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            textentry.BorderColor = Color.Transparent;
            textentry.BackgroundColor = Color.FromHex("#ebebeb");
            entryCount.Unfocus();
            entryimg.IsVisible = false;
            // Each preset is taken to be a Frame in a FlexLayout whose first child is a layout
            // holding the count Label at index 0 and a check Image at index 1, and these casts
            // throw if that shape changes.
            var children = (((sender as Frame).Parent) as Xamarin.Forms.FlexLayout).Children;
            Frame i = (Frame)sender;
            // The check image's visibility is the selection flag: tapping an unselected preset
            // clears all presets and selects it, while tapping the selected one deselects it and
            // resets the count to "1".
            if (!(i.Children[0] as Layout<View>).Children[1].IsVisible)
            {
                foreach (Xamarin.Forms.View item in children)
                {

                    ((Frame)item).BackgroundColor = Color.FromHex("#ebebeb");
                    ((Frame)item).BorderColor = Color.Transparent;

                    ((Label)((Layout<View>)((Frame)item).Children[0]).Children[0]).TextColor = Color.FromHex("5f5f6b");
                    (((Layout<View>)((Frame)item).Children[0]).Children[1] as Image).IsVisible = false;
                }
                i.BackgroundColor = Color.FromHex("#ffffff");
                i.BorderColor = Color.FromHex("#fb6f64");
                ((Label)(i.Children[0] as Layout<View>).Children[0]).TextColor = Color.FromHex("fb6f64");
                // Copying the preset text into the entry keeps the typed value in step with the
                // selection.
                entryCount.Text = ((Label)(i.Children[0] as Layout<View>).Children[0]).Text;
                ((Layout<View>)i.Children[0]).Children[1].IsVisible = true;
            }
            else
            {
                i.BackgroundColor = Color.FromHex("#ebebeb");
                i.BorderColor = Color.Transparent;
                ((Label)(i.Children[0] as Layout<View>).Children[0]).TextColor = Color.FromHex("5f5f6b");
                entryCount.Text = "1";
                ((Layout<View>)i.Children[0]).Children[1].IsVisible = false;
            }

        }
        private void Button_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            if (Selected.Count == 0)
            {
                MessagingCenter.Send(new Services.MessageService(), "POPWindow_ALERT_MESSAGE", 6);
                return;
            }
            if (Gift == null)
            {
                MessagingCenter.Send(new Services.MessageService(), "POPWindow_ALERT_MESSAGE", 7);
                return;
            }
            // For example, Selected {12, 34} becomes "12,34".
            string _selected = String.Join(",", Selected);
            // Holds the gift count, and zero means no checked preset has been found yet.
            int PReduceReduce = 0;
            Dictionary<string, string> sends = new Dictionary<string, string>();
            // If more than one check image were visible, the last one would win, but Num_Tapped
            // keeps at most one visible.
            foreach (var item in flayCountList.Children)
            {
                if ((((Layout<View>)((Frame)item).Children[0]).Children[1].IsVisible))
                {
                    // int.Parse throws if a preset label is not a whole number.
                    PReduceReduce = int.Parse(((Label)((Layout<View>)((Frame)item).Children[0]).Children[0]).Text);
                }
            }
            if (PReduceReduce == 0)
            {
                // TryParse leaves 0 for blank or non-numeric text, so "abc" gives 0 and nothing is
                // sent, and a negative count is also dropped by the test below.
                int.TryParse(entryCount.Text, out PReduceReduce);
            }
            if(PReduceReduce > 0)
            {
                sends.Add("to_users", _selected);    //麦上赠送发送列表
                sends.Add("product_id", Gift.product_id.ToString());
                sends.Add("product_count", PReduceReduce.ToString());
                sends.Add("room_id", ROOM_ID.ToString());
                sends.Add("send_type", Send_Type.ToString());
                // send_user_type is only added when select-all is on and is absent otherwise.
                if (viewModel.IsSelectAll)
                    sends.Add("send_user_type", "1");
                viewModel.SendGiftsCommand.Execute(sends);
            }
        }
        private void entryCount_Focused(object sender, FocusEventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            textentry.BackgroundColor = Color.FromHex("#ffffff");
            textentry.BorderColor = Color.FromHex("#fb6f64");
            entryimg.IsVisible = true;
            // Deselecting every preset here makes Button_Clicked fall back to the typed entry
            // text.
            foreach (var item in flayCountList.Children)
            {
                ((Frame)item).BackgroundColor = Color.FromHex("#ebebeb");
                ((Frame)item).BorderColor = Color.Transparent;
                ((Label)((Layout<View>)((Frame)item).Children[0]).Children[0]).TextColor = Color.FromHex("5f5f6b");
                (((Layout<View>)((Frame)item).Children[0]).Children[1] as Image).IsVisible = false;
            }
        }
        private void TouchEffect_About(object sender, Controls.Touch.TouchActionEventArgs args)
        {
            switch (args.Type)
            {
                case Controls.Touch.TouchActionType.Entered:
                    // The Exited branch passes this same Title to ClosePop, so the popup opened
                    // here is closed by that name.
                    Title = "KeepAbout";
                    DependencyService.Get<IWPF>().ShowPop(this);
                    break;
                case Controls.Touch.TouchActionType.Pressed:
                    break;
                case Controls.Touch.TouchActionType.Moved:
                    break;
                case Controls.Touch.TouchActionType.Released:
                    break;
                case Controls.Touch.TouchActionType.Exited:
                    DependencyService.Get<IWPF>().ClosePop(this.Title);
                    break;
            }
        }


    }



}
