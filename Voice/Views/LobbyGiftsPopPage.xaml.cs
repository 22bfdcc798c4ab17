/*
 * Runs a popup for sending gifts to other users in a room. The constructor builds the recipient
 * list in the view model from queue entries or seat entries, depending on send_type, and leaves
 * out the current user. Tapping a gift stores it in Gift. The send button turns the selected
 * recipients, the gift and the quantity into a dictionary for SendGiftsCommand. While the page is
 * shown, it listens for the view model's "SENDGIFT_SUCCESS" message and lowers the matching
 * backpack count. Many handlers first restart the lobby heartbeat ticket.
 */
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyGiftsPopPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Serves as the binding context and holds the gift lists, the recipients (Gift_Users), the
        /// select-all flag and the send commands.
        /// </summary>
        public LobbyGiftsPopViewModel viewModel;

        /// <summary>
        /// User ids of the recipients of the current send, rebuilt on every button press.
        /// </summary>
        public IList<int> Selected;

        /// <summary>
        /// The last tapped gift. It stays null until a gift is tapped, and Button_Clicked refuses
        /// to send while it is null.
        /// </summary>
        public ProductData Gift;

        /// <summary>
        /// Sent as room_id with every gift request.
        /// </summary>
        public int ROOM_ID;

        /// <summary>
        /// Sent as send_type with every request; it also chose which recipient source the
        /// constructor used.
        /// </summary>
        public int Send_Type;

        /// <summary>
        /// orders is checked at runtime. If it is not the collection type the branch expects, no
        /// entries are added, and only cs can become a recipient.
        /// </summary>
        public LobbyGiftsPopPage(object orders, Cs cs, int room_id, int send_type = 0)
        {

            InitializeComponent();
            BindingContext = viewModel = new LobbyGiftsPopViewModel();
            // The quantity chooser starts hidden and is toggled by the number taps.
            slayout.IsVisible = false;
            // When send_type is anything but 2, the lottery tab is hidden and recipients come from
            // queue data. When it is 2, the backpack tab is hidden, recipients come from seats,
            // and the backpack list is still loaded.
            if (send_type != 2)
            {
                lottery.IsVisible = false;
                if (orders is ObservableCollection<RoomQueueData>)
                {
                    foreach (RoomQueueData item in (ObservableCollection<RoomQueueData>)orders)
                    {
                        // Skipping the sender keeps them out of the list, so select-all can never
                        // include them.
                        if (item.user_id != viewModel.ClientUserData.user_id)
                        {
                            // Each queue entry is copied into a new LobbyQueueData, so both
                            // branches fill Gift_Users with the same element type.
                            viewModel.Gift_Users.Add(new LobbyQueueData()
                            {
                                user_id = item.user_id,
                                avatar_url = item.avatar_url,
                                nick_name = item.nick_name,
                                sexuality = item.sexuality,
                                role = item.role,
                                position = item.position,
                                index = item.index,
                                selected_position = item.selected_position,
                            });
                        }
                    }
                }
                viewModel.LoadGiftsCommand.Execute(2);
            }
            else
            {
                mybackpack.IsVisible = false;
                if (orders is ObservableCollection<SeatLobby>)
                {
                    foreach (SeatLobby item in (ObservableCollection<SeatLobby>)orders)
                    {
                        if (item.user.user_id != viewModel.ClientUserData.user_id)
                        {
                            // The seat's own user object is added as is, not copied.
                            viewModel.Gift_Users.Add(item.user);
                        }
                    }
                }
                viewModel.LoadGiftsCommand.Execute(7);
                viewModel.LoadGiftsBackpackCommand.Execute(null);
            }



            // An extra user passed in as cs is put at the head of the recipient list. Position -1
            // keeps it apart from the queue or seat entries; the current user is still excluded,
            // and so is a cs already among those entries.
            if (cs != null && cs.user_id > 0)
            {
                LobbyQueueData lobby = new LobbyQueueData();
                lobby.user_id = cs.user_id;
                lobby.nick_name = cs.nick_name;
                lobby.avatar_url = cs.avatar_url;
                lobby.sexuality = cs.sexuality;
                lobby.position = -1;
                lobby.selected_position = 0;
                lobby.role = 1;
                if (lobby.user_id != viewModel.ClientUserData.user_id && !viewModel.Gift_Users.Any(u => u.user_id == lobby.user_id))
                {
                    viewModel.Gift_Users.Insert(0, lobby);
                }
            }

            ROOM_ID = room_id;
            Send_Type = send_type;
            // Selected is created here, so it exists before the first send.
            Selected = new List<int>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The gift list is loaded again each time the page appears, this time with a null
            // argument.
            viewModel.LoadGiftsCommand.Execute(null);
            viewModel.GetUserDataCommand.Execute(null);
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // Unsubscribing before subscribing keeps a single handler when the page appears more
            // than once.
            MessagingCenter.Unsubscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS");
            MessagingCenter.Subscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS", (sender, arg) =>
            {
                if (arg == 1)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        try
                        {
                            // Remaining count = stock minus quantity times number of recipients.
                            // For example, stock "10", quantity 2 and 3 recipients leave 4. With 6
                            // recipients the result is -2, which is clamped to 0. A null Gift or
                            // unparsable text throws into the empty catch.
                            var count = int.Parse(Gift.product_count) - int.Parse(picker.SelectedItem.ToString()) * (QueueList.SelectedItems).Count;
                            if (count < 0)
                            {
                                count = 0;
                            }
                            // Only a backpack entry with the same product id is updated. If none
                            // matches, nothing changes.
                            var checkGift = viewModel.Gifs_Backpack.Where(item => item.ProductData.product_id == Gift.product_id).FirstOrDefault();

                            if (checkGift != null)
                            {
                                checkGift.ProductData.product_count = count.ToString();
                                checkGift.RefreshOptions();
                            }

                        }
                        catch (Exception)
                        {

                        }
                        // The success toast still shows when the count update threw.
                        CrossToastPopUp.Current.ShowToastMessage("赠送成功");
                    });
                }
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removing the subscription keeps a hidden page from reacting to later sends.
            MessagingCenter.Unsubscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS");
        }


        /// <summary>
        /// Clears IsChecked in the lottery, backpack and regular gift lists before checking the
        /// tapped one. This leaves exactly one checked gift across all tabs.
        /// </summary>
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();

            var isChecked1 = viewModel.GiftsLottery.Where((CheckedProductData Item) => Item.IsChecked);

            if (isChecked1 != null && isChecked1.Count() > 0)
            {
                foreach (var item in isChecked1)
                {
                    item.IsChecked = false;
                }
            }

            var isChecked2 = viewModel.Gifs_Backpack.Where((CheckedProductData Item) => Item.IsChecked);

            if (isChecked2 != null && isChecked2.Count() > 0)
            {
                foreach (var item in isChecked2)
                {
                    item.IsChecked = false;
                }
            }

            var isChecked3 = viewModel.Gifts.Where((CheckedProductData Item) => Item.IsChecked);

            if (isChecked3 != null && isChecked3.Count() > 0)
            {
                foreach (var item in isChecked3)
                {
                    item.IsChecked = false;
                }
            }

            // The tap's parameter must be the CheckedProductData bound to the tapped item, or the
            // cast throws.
            CheckedProductData productData = (CheckedProductData)((TappedEventArgs)e).Parameter;
            productData.IsChecked = true;
            Gift = productData.ProductData;

            // The view model gets the chosen gift so bound views can read it.
            viewModel.GiftInfo = Gift;

            // A product_type of 10 loads that product's lottery sub-list and shows the IsLottery
            // area. Any other type hides it.
            if (Gift.product_type == 10)
            {
                viewModel.LoadGiftsByLotterySubListCommand.Execute(Gift.product_id);

                Device.BeginInvokeOnMainThread(() =>
                 {
                     IsLottery.IsVisible = true;
                 });
            }
            else
            {
                IsLottery.IsVisible = false;
            }
        }

        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // Recipients are checked before the gift, so with neither chosen only the recipient
            // toast appears.
            if (QueueList.SelectedItems.Count == 0)
            {
                CrossToastPopUp.Current.ShowToastMessage("请选择要赠送的人");
                return;
            }
            if (Gift == null)
            {
                CrossToastPopUp.Current.ShowToastMessage("请选择要赠送的礼物");
                return;
            }

            // Clearing stops ids from an earlier send from carrying over.
            Selected.Clear();

            foreach (var item in QueueList.SelectedItems)
            {
                Selected.Add(((LobbyQueueData)item).user_id);
            }

            // For example, selected ids 12 and 34 give "12,34".
            var to_users = string.Join(",", Selected);
            var dictionary = new Dictionary<string, string>();

            // With no quantity chosen, 1 is sent and left as the picker's choice.
            if (picker.SelectedItem == null)
            {
                picker.SelectedItem = 1;
            }

            dictionary.Add("to_users", to_users);
            dictionary.Add("product_id", Gift.product_id.ToString());
            dictionary.Add("product_count", picker.SelectedItem.ToString());
            dictionary.Add("room_id", ROOM_ID.ToString());
            dictionary.Add("send_type", Send_Type.ToString());
            // send_user_type is included only when every listed recipient is selected.
            if (viewModel.IsSelectAll)
            {
                dictionary.Add("send_user_type", "1");
            }
            viewModel.SendGiftsCommand.Execute(dictionary);


        }

        private void BtnCharge_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // Neither navigation call is awaited. The top-up page is pushed on the page stack
            // under the closed popup.
            Navigation.PopPopupAsync();
            Navigation.PushAsync(new TopUpPage());
        }

        /// <summary>
        /// Acts as a toggle based on IsSelectAll before the tap. If not everything is selected, the
        /// missing users are added (IndexOf avoids duplicates); otherwise the selection is cleared.
        /// QueueList_SelectionChanged then updates the flag.
        /// </summary>
        void SelectUsers(System.Object sender, System.EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            if (!viewModel.IsSelectAll)
            {
                foreach (var item in viewModel.Gift_Users)
                {
                    var index = QueueList.SelectedItems.IndexOf(item);
                    if (index < 0)
                    {
                        QueueList.SelectedItems.Add(item);
                    }
                }
            }
            else
            {
                QueueList.SelectedItems.Clear();

            }
        }

        private void QueueList_SelectionChanged(object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            var count = viewModel.Gift_Users.Count;
            // The equal counts make select-all true. With no recipients at all, 0 selected equals
            // 0 listed, so the flag is also true.
            if (QueueList.SelectedItems.Count == count)
            {
                viewModel.IsSelectAll = true;
            }
            else
            {
                viewModel.IsSelectAll = false;
            }
        }

        /// <summary>
        /// Each tab header is expected to hold a Label first and a BoxView second. The active tab
        /// gets full white text and a visible underline, the others get dimmed text. The matching
        /// *Del panel is shown.
        /// </summary>
        private void MyGifts_Tapped(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            mygiftsDel.IsVisible = true;
            lotteryDel.IsVisible = false;
            mybackpackDel.IsVisible = false;

            ((Label)mygifts.Children[0]).TextColor = Color.FromHex("#ffffff");
            ((Label)lottery.Children[0]).TextColor = Color.FromHex("#66ffffff");
            ((Label)mybackpack.Children[0]).TextColor = Color.FromHex("#66ffffff");

            ((BoxView)mygifts.Children[1]).IsVisible = true;
            ((BoxView)lottery.Children[1]).IsVisible = false;
            ((BoxView)mybackpack.Children[1]).IsVisible = false;
        }

        private void Lottery_Tapped(object sender, EventArgs e)
        {

            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // Of the three tab handlers, only this one loads data, using argument 10.
            viewModel.LoadGiftsByLotteryCommand.Execute(10);
            mygiftsDel.IsVisible = false;
            lotteryDel.IsVisible = true;
            mybackpackDel.IsVisible = false;

            ((Label)mygifts.Children[0]).TextColor = Color.FromHex("#66ffffff");
            ((Label)lottery.Children[0]).TextColor = Color.FromHex("#ffffff");
            ((Label)mybackpack.Children[0]).TextColor = Color.FromHex("#66ffffff");

            ((BoxView)mygifts.Children[1]).IsVisible = false;
            ((BoxView)lottery.Children[1]).IsVisible = true;
            ((BoxView)mybackpack.Children[1]).IsVisible = false;
        }

        private void MyBackPack_Tapped(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            mygiftsDel.IsVisible = false;
            lotteryDel.IsVisible = false;
            mybackpackDel.IsVisible = true;

            ((Label)mygifts.Children[0]).TextColor = Color.FromHex("#66ffffff");
            ((Label)lottery.Children[0]).TextColor = Color.FromHex("#66ffffff");
            ((Label)mybackpack.Children[0]).TextColor = Color.FromHex("#ffffff");

            ((BoxView)mygifts.Children[1]).IsVisible = false;
            ((BoxView)lottery.Children[1]).IsVisible = false;
            ((BoxView)mybackpack.Children[1]).IsVisible = true;
        }

        void SelectNum(System.Object sender, System.EventArgs e)
        {
            // The tapped frame's parent must be a StackLayout whose children are all Frames. Every
            // sibling is reset before the tapped one is highlighted.
            foreach (var item in ((StackLayout)((Frame)sender).Parent).Children)
            {
                ((Frame)item).BackgroundColor = Color.FromHex("#003f2688");
            }
            // The quantity text comes from the first label inside the tapped frame's first child
            // layout. It is shown and becomes the picker's choice, the quantity that is sent.
            var vi = ((Label)((StackLayout)((Frame)sender).Children[0]).Children[0]);
            ((Frame)sender).BackgroundColor = Color.FromHex("#3f2688");
            numtext.Text = vi.Text;
            // The label text must parse as an int, or a FormatException is thrown. The picker then
            // holds an int, which Button_Clicked and the success handler read back through
            // ToString.
            picker.SelectedItem = int.Parse(vi.Text);
            slayout.IsVisible = false;
        }

        /// <summary>
        /// Does the same as SNum_Tapped. Both toggle the quantity chooser.
        /// </summary>
        private void SelectNum_Tapped(object sender, EventArgs e)
        {
            if (slayout.IsVisible)
            {
                slayout.IsVisible = false;
            }
            else
            {
                slayout.IsVisible = true;
            }
        }
        private void SNum_Tapped(object sender, EventArgs e)
        {
            if (slayout.IsVisible)
            {
                slayout.IsVisible = false;
            }
            else
            {
                slayout.IsVisible = true;
            }

        }

        private void LotteryPop_Tapped(object sender, EventArgs e)
        {
            // Returns early when Helper.IsFastClick(1000) is true, so that tap pushes no lottery
            // popup.
            if (Helper.IsFastClick(1000))
            {
                return;
            }
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // The lottery popup receives this page's view model, so both work on the same state.
            var popPage = new LobbyLotteryPopPage(viewModel);

            Navigation.PushPopupAsync(popPage);
        }
    }
}
