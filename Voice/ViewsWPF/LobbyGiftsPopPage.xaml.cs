/*
 * Code-behind for a gift-sending popup: the constructor builds a recipient list from an optional
 * passed user plus queue or seat entries, always skipping the client user, and asks the view model
 * to load gifts. Tapping recipient tiles toggles their user IDs in the shared Selected list, and
 * the select-all control fills or clears it while keeping tile opacity in step. Pressing a gift
 * tile stores it in Gift, highlights that frame and shows a shared detail popup that receives the
 * same Selected list, room ID and send type. The send tap checks that a recipient and a gift are
 * both chosen, then hands a request dictionary to the view model.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Models;
using Voice.Helpers;
using Voice.Controls.Touch;
using Voice.Services;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyGiftsPopPage : ContentPage
    {
        public ViewModels.LobbyGiftsPopViewModel viewModel;
        /// <summary>
        /// Detail popup created once in the constructor around the same view model and reused for
        /// every gift press; its fields are refreshed on each press.
        /// </summary>
        LobbyGiftsAboutPopPage page;
        /// <summary>
        /// User IDs of the chosen recipients; the same list instance is handed to the detail popup,
        /// so later changes here are seen there too.
        /// </summary>
        public IList<int> Selected;
        /// <summary>
        /// Gift from the last press on a gift tile; null until then, which makes the send tap stop
        /// with alert code 7.
        /// </summary>
        public ProductData Gift;
        public int ROOM_ID;
        /// <summary>
        /// A value of 2 takes the seat path and keeps the lottery tab visible; any other value
        /// takes the queue path and hides the lottery tab.
        /// </summary>
        public int Send_Type;

        Frame currentFrame;
        /// <summary>
        /// orders must be an ObservableCollection of RoomQueueData when send_type is not 2, or of
        /// SeatLobby when it is 2; any other object adds no recipients, but gifts are still loaded.
        /// </summary>
        public LobbyGiftsPopPage(object orders, Models.Cs cs, int room_id, int send_type = 2)
        {
            InitializeComponent();
            this.BindingContext = viewModel = new ViewModels.LobbyGiftsPopViewModel();

            page = new LobbyGiftsAboutPopPage(viewModel);

            // The user passed in is added before the queue users, so they come first in the list.
            // If they also appear in RoomQueueData orders, they are added a second time.
            if (cs != null && cs.user_id > 0)
            {
                var user = new Models.LobbyQueueData();
                user.user_id = cs.user_id;
                user.nick_name = cs.nick_name;
                user.avatar_url = cs.avatar_url;
                user.sexuality = cs.sexuality;
                // cs supplies only identity and avatar fields, so position, selected position and
                // role get fixed values here.
                user.position = -1;
                user.selected_position = 0;
                user.role = 1;
                // The client user is never offered as a recipient, even when passed in as cs.
                if (user.user_id != viewModel.ClientUserData.user_id)
                {
                    viewModel.Gift_Users.Add(user);
                }
                
            }
            if (send_type !=2)
            { 
            	lottery.IsVisible = false;
            
	            if (typeof(ObservableCollection<RoomQueueData>).IsInstanceOfType(orders))
	            {
	                var queues = orders as ObservableCollection<RoomQueueData>;
	                // The loop variable shadows the page field, but only inside this loop.
	                foreach (var page in queues)
	                {
	                    if(page.user_id != viewModel.ClientUserData.user_id) { 
		                    viewModel.Gift_Users.Add(new LobbyQueueData
		                    {
		                        user_id = page.user_id,
		                        avatar_url = page.avatar_url,
		                        nick_name = page.nick_name,
		                        sexuality = page.sexuality,
		                        role = page.role,
		                        position = page.position,
		                        index = page.index,
		                        selected_position = page.selected_position,
		                    });
	                    }
	                }
	            }
	            // LoadGiftsCommand receives 2 on this queue path and 7 on the seat path.
	            viewModel.LoadGiftsCommand.Execute(2);
            }
            else
            { 
	            if (typeof(ObservableCollection<SeatLobby>).IsInstanceOfType(orders))
	            {
	                var queues = orders as ObservableCollection<SeatLobby>;
	                foreach (var page in queues)
	                {
	                    // Seat users are added as they are, skipping the client user and any ID
	                    // already listed; an ID of 0 or less never counts as a duplicate, so
	                    // several such seats can be added. Each seat's user must be non-null.
	                    if(page.user.user_id != viewModel.ClientUserData.user_id && !viewModel.Gift_Users.Any(u => u.user_id > 0 && u.user_id == page.user.user_id)) {
		                    viewModel.Gift_Users.Add(page.user);
	                    }
	                }
	            }
	            viewModel.LoadGiftsCommand.Execute(7);
            }

            ROOM_ID = room_id;
            Send_Type = send_type;
            
            // Selected starts empty, so the send tap reports no recipient until a tile or
            // select-all is tapped.
            Selected = new List<int>();
            viewModel.GetUserDataCommand.Execute(null);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        void Gifts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            var children = (sender as AbsoluteLayout).Children;
            
            // Every user action in this page restarts the heartbeat ticket before doing its own
            // work.
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            
        }//Gifts_SelectionChanged

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
             // Checks run in order: no recipients sends alert code 6, then a missing gift sends
             // code 7, and each returns before any request is built.
             if (Selected.Count == 0)
            {
                //没有选中的用户
                MessagingCenter.Send<MessageService, int>(new MessageService(), "POPWindow_ALERT_MESSAGE", 6);
                return;
            }

            if (Gift == null)
            {
                MessagingCenter.Send<MessageService, int>(new MessageService(), "POPWindow_ALERT_MESSAGE", 7);
                return;
            }

            // IDs are joined in selection order, for example Selected [12, 45] gives "12,45".
            var selecteds = string.Join(",", Selected);
            // The product count is fixed at 1, so the following condition always holds.
            int count = 1;
            //发送礼物
            
            if (count > 0)
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("to_users", selecteds);
                dic.Add("product_id", Gift.product_id.ToString());
                dic.Add("product_count", count.ToString());
                dic.Add("room_id", ROOM_ID.ToString());
                dic.Add("send_type", Send_Type.ToString());
                
                // send_user_type is added only when select-all is on; otherwise the key is absent.
                if (viewModel.IsSelectAll==true)
                {
                    dic.Add("send_user_type", "1");
                } //if (viewModel.IsSelectAll==true)
               

                // Selected and Gift are not reset after the command is executed.
                viewModel.SendGiftsCommand.Execute(dic);
            }//if (count > 0)
           
        }//TapGestureRecognizer_Tapped
        void BtnCharge_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // The top-up window is opened from a call queued to the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                DependencyService.Get<IWPF>().OpenWindows(new TopUpPage(), 602, 602, 0, 1, 0, -1, -1, false, "-1", true, false, false);
            });
        }
        void TouchEffect_TouchAction(object sender, TouchActionEventArgs args)
        {

            // On Pressed, the sender's binding context becomes the gift, every sibling in the
            // parent FlexLayout is reset to the dark border and the pressed frame gets the blue
            // one. Each child of that FlexLayout must be a Frame, because the loop casts every
            // one.
            var layout = sender as Frame;

            var bo = sender as BindableObject;
            if (args.Type == TouchActionType.Pressed)
            {

                Gift = bo.BindingContext as ProductData;

                var children = (layout.Parent as FlexLayout).Children;
                foreach (Frame di in children)
                {
                    di.BorderColor = Color.FromHex("#191A1D");
                }

                layout.BorderColor = Color.FromHex("#2C9EFF");
                currentFrame = layout;
                
                page.Selected = Selected;

                page.Gift = Gift;


                page.ROOM_ID = ROOM_ID;
                page.Send_Type = Send_Type;
                // Set to false for plain gifts here and to true in the lottery handler.
                viewModel.IsLotterySubShow = false;
                page.Title = Gift.product_name;
                viewModel.GiftInfo = Gift;
                DependencyService.Get<IWPF>().ShowPop(page, sender, 2, 25, 0);
            }
            else 
            {

                if (args.Type == TouchActionType.Exited)
                {
                    // On Exited the blue highlight is dropped, which leads into the close step
                    // below.
                    if (layout.BorderColor == Color.FromHex("#2C9EFF")) { 
                        layout.BorderColor = Color.FromHex("#191A1D");
                    }
                }
            }

            // Runs for every event type: a frame left with the dark border has its popup closed by
            // the gift's product name after 200 ms. The close is queued to the main thread,
            // because the continuation may run off the UI thread.
            if (layout.BorderColor == Color.FromHex("#191A1D"))
            {
                Task.Delay(200).ContinueWith(t =>
                {
                    //设备上在main线程执行代码
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DependencyService.Get<IWPF>().ClosePop((bo.BindingContext as ProductData).product_name);
                    });
                });

            }

        }//void TouchEffect_TouchAction
        /// <summary>
        /// Same flow as the plain gift handler, but tiles are bound to CheckedProductData and the
        /// gift is its inner ProductData; the press also loads the lottery sub-list.
        /// </summary>
        void TouchEffectLottery_TouchAction(object sender, TouchActionEventArgs args)
        {

            var layout = sender as Frame;

            var bo = sender as BindableObject;
            if (args.Type == TouchActionType.Pressed)
            {

                Gift = (bo.BindingContext as CheckedProductData).ProductData;

                var children = ((sender as Frame).Parent as FlexLayout).Children;
                foreach (Frame di in children)
                {
                    di.BorderColor = Color.FromHex("#191A1D");
                }

                layout.BorderColor = Color.FromHex("#2C9EFF");
                currentFrame = layout;

                page.Selected = Selected;

                page.Gift = Gift;


                page.ROOM_ID = ROOM_ID;
                page.Send_Type = Send_Type;
                page.Title = Gift.product_name;
                viewModel.IsLotterySubShow = true;
                viewModel.GiftInfo = Gift;
                DependencyService.Get<IWPF>().ShowPop(page, sender, 2, 25, 0);
                
                
                // Executed after ShowPop, with the product ID of the gift just pressed.
                viewModel.LoadGiftsByLotterySubListCommand.Execute(Gift.product_id);
            }
            else
            {

                if (args.Type == TouchActionType.Exited)
                {
                    if (layout.BorderColor == Color.FromHex("#2C9EFF"))
                    {
                        layout.BorderColor = Color.FromHex("#191A1D");
                    }
                }
            }

            if (layout.BorderColor == Color.FromHex("#191A1D"))
            {
                Task.Delay(200).ContinueWith(t =>
                {
                    //设备上在main线程执行代码
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DependencyService.Get<IWPF>().ClosePop((bo.BindingContext as CheckedProductData).ProductData.product_name);
                    });
                });

            }

        }//void TouchEffectLottery_TouchAction
       

        void SelectUsers(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // The tap parameter must be the tile's LobbyQueueData. A tile at opacity 0.4 counts as
            // unselected: tapping it sets opacity 1 and adds the ID, and any other opacity dims it
            // to 0.4 and removes the ID.
            var tap = e as TappedEventArgs;

            var bindingContext = tap.Parameter as LobbyQueueData;

            var ssss = sender as AbsoluteLayout;
            if (ssss.Opacity == 0.4)
            {
                ssss.Opacity = 1;
                // Removing first keeps each ID in the list only once.
                Selected.Remove(bindingContext.user_id);
                Selected.Add(bindingContext.user_id);

            }
            else
            {
                ssss.Opacity = 0.4;
                Selected.Remove(bindingContext.user_id);
            }


            //QueueList
            if(QueueList.Children.Count == Selected.Count)
            {
                layoutopacity.Opacity = 1;
                viewModel.IsSelectAll = true;
                return;
            }
            else
            {
                layoutopacity.Opacity = 0.4;
                viewModel.IsSelectAll = false;
            }

        }//SelectUsers
        /// <summary>
        /// Acts on the current IsSelectAll and flips it at the end. Turning on rebuilds Selected
        /// from Gift_Users and lights every tile; turning off clears Selected and dims every tile.
        /// Each child of QueueList must be an AbsoluteLayout.
        /// </summary>
        void SelectUsersALL(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            if (viewModel.IsSelectAll == false)
            {
                Selected.Clear();
                foreach (var page in viewModel.Gift_Users)
                {
                    // IDs of 0 or less are skipped, so Selected can hold fewer IDs than there are
                    // tiles.
                    if (page.user_id > 0)
                    {
                        Selected.Add(page.user_id);
                    }
                }
                foreach (AbsoluteLayout users in QueueList.Children)
                {
                    users.Opacity = 1;
                }
                layoutopacity.Opacity = 1;
                
            }
            else
            {
                Selected.Clear();
                foreach (AbsoluteLayout users in QueueList.Children)
                {
                    users.Opacity = 0.4;
                }
                layoutopacity.Opacity = 0.4;
                
            }
            //修改这些用户的状态
            viewModel.IsSelectAll = !viewModel.IsSelectAll;
        }//SelectUsersALL

        void Gifts_Tapped(object sender, EventArgs e)
        {
            // Shows the gifts list and hides the lottery list. Each tab header's first child must
            // be a Label and its second a BoxView: the active label turns white and shows its bar,
            // while the other label is dimmed and its bar hidden.
            mygiftsDel.IsVisible = true;
            lotteryDel.IsVisible = false;
            (mygifts.Children[0] as Label).TextColor = Color.FromHex("#ffffff");
            (lottery.Children[0] as Label).TextColor = Color.FromHex("#66ffffff");
            (mygifts.Children[1] as BoxView).IsVisible = true;
            (lottery.Children[1] as BoxView).IsVisible = false;
            
            Xamarin.Forms.DependencyService.Get<IWPF>().ClosePop("");
        }//  void Gifts_Tapped(object sender, EventArgs e)
        
        void Lottery_Tapped(object sender, EventArgs e)
        {
            // Mirror of Gifts_Tapped for the lottery tab, except that each tap first loads lottery
            // gifts with argument 10.
            viewModel.LoadGiftsByLotteryCommand.Execute(10);
            
            mygiftsDel.IsVisible = false;
            lotteryDel.IsVisible = true;
            (mygifts.Children[0] as Label).TextColor = Color.FromHex("#66ffffff");
            (lottery.Children[0] as Label).TextColor = Color.FromHex("#ffffff");
            (mygifts.Children[1] as BoxView).IsVisible = false;
            (lottery.Children[1] as BoxView).IsVisible = true;
            
            Xamarin.Forms.DependencyService.Get<IWPF>().ClosePop("");
        }//  void Lottery_Tapped(object sender, EventArgs e)

        void MyBackPack_Tapped(object sender, EventArgs e)
        {

        }
        void Regulation_Tapped(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // Unlike the top-up button, this window is opened directly, without
            // BeginInvokeOnMainThread.
            Xamarin.Forms.DependencyService.Get<IWPF>().OpenWindows(new NoticePage("https://res.example/voice/agreement/TreasureBox.html"), 500, 550, 0, 1, 0, -1, -1, false, "-1", false, true, false);
        }

        void TouchEffect_TouchAction_More(object sender, TouchActionEventArgs args)
        {

        }//void TouchEffect_TouchAction_More
        
         void GiftMore_Tapped(object sender, EventArgs e)
        {

        }//void GiftMore_Tapped(object sender, EventArgs e)
        void mygiftsDel_Scrolled(object sender, ScrolledEventArgs e)
        {
        
            // Any scroll of the gifts list calls ClosePop with an empty name, as the tab switches
            // do.
            Xamarin.Forms.DependencyService.Get<IWPF>().ClosePop("");
        }//void mygiftsDel_Scrolled(object sender, ScrolledEventArgs e)
        
        void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
        
            // Calls the same ClosePop as the scroll handler, but on a tap.
            Xamarin.Forms.DependencyService.Get<IWPF>().ClosePop("");
        }//void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        void TouchEffect_leave(object sender, TouchActionEventArgs args)
        {


            // Entered and Exited are matched, but neither branch does anything, and other types
            // fall through.
            switch (args.Type)
            {

                case TouchActionType.Entered:
                    break;
                case TouchActionType.Exited:
                    break;

            }
        }//TouchEffect_leave
       
    }//public partial class LobbyGiftsPopPage : ContentPage
}
