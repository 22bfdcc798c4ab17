/*
 * Popup page that shows lottery gifts in a card carousel and shares its gift view model with the
 * XAML through BindingContext. Tap handlers close the popup or open the rules popup, and each
 * drops taps that Helper.IsFastClick flags. When the carousel's binding context changes, it
 * selects the first checked lottery gift. Each time a card appears, every checked flag in three
 * gift lists is cleared and only the shown item is checked, and its product id goes to the
 * sub-list load command.
 */
using System;
using System.Linq;
using Voice.Helpers;
using PanCardView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using System.Collections.Generic;
using FFImageLoading.Forms;
using System.ComponentModel;
using Rg.Plugins.Popup.Extensions;
using PanCardView.EventArgs;
using Voice.Models;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyLotteryPopPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// 当前选中的礼物coverflow card指针
        /// </summary>
        private int _currentIndex = 0;
        /// <summary>
        /// Every field, including the turnover, pool, winning count and rank, is held as a string.
        /// </summary>
        public class LotteryItemModel
        {
            public string Image
            {
                get;
                set;
            }
            public string Title
            {
                get;
                set;
            }
            public string PWImage
            {
                get;
                set;
            }
            public string PWNam
            {
                get;
                set;
            }
            public string PWSex
            {
                get;
                set;
            }
            public string PWVip
            {
                get;
                set;
            }
            public string PWAge
            {
                get;
                set;
            }
            //流水
            public string PWMoney
            {
                get;
                set;
            }
            //奖池
            public string PWOMoney
            {
                get;
                set;
            }
            //中奖注数
            public string PWNum
            {
                get;
                set;
            }
            //排名
            public string PWSort
            {
                get;
                set;
            }
        }

        public List<LotteryItemModel> CarouselViewSource { get; set; } = new List<LotteryItemModel>();

        /// <summary>
        /// Declared with new, so this event hides the inherited PropertyChanged; handlers attached
        /// through the base type are on a different event.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        Voice.ViewModels.LobbyGiftsPopViewModel lobbyGiftsPopViewModel;
        public LobbyLotteryPopPage(Voice.ViewModels.LobbyGiftsPopViewModel viewModel)
        {
            InitializeComponent();
            // The same instance is kept in the field, so the handlers below change the very
            // objects the XAML binds to.
            BindingContext = lobbyGiftsPopViewModel = viewModel;
        }



        private void Off_Tapped(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            // Not awaited; the handler returns before the popup has finished closing.
            Navigation.PopPopupAsync();
        }

        private void Regulation_Tapped(object sender, System.EventArgs e)
        {

            if (Helper.IsFastClick(1000))
            {
                return;
            }
            // The heartbeat ticket is restarted before the rules popup opens, with a longer 1000
            // throttle than the close tap.
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            LottertyRegulationPopPage lottertyRegulationPopPage = new LottertyRegulationPopPage();
            Navigation.PushPopupAsync(lottertyRegulationPopPage);
        }

        private void BaoXiang_Tapped(object sender, System.EventArgs e)
        {

        }


        private void ads_ItemSwiped(CardsView view, ItemSwipedEventArgs args)
        {
            var CardViews = view.Children;
            // Each child must be a CachedImage holding a UriImageSource, or the casts throw; e.g.
            // a URL ending "gift.open.png" is reset to "gift.png".
            for (int i = 0; i < CardViews.Count; i++)
            {
                string imageResetPath = ((UriImageSource)((CachedImage)CardViews[i]).Source).Uri.AbsoluteUri.Replace("open.", ".");
                ((CachedImage)CardViews[i]).Source = imageResetPath;
            }
        }

        private void ads_ItemAppeared(CardsView view, ItemAppearedEventArgs args)
        {
            // Throws if the selected item isn't a CheckedProductData; if it is null, setting
            // IsChecked below throws.
            var CurrentItem = (CheckedProductData)view.SelectedItem;

            // Clearing the lottery, backpack and regular gift lists keeps at most one checked item
            // across all three views.
            var change = lobbyGiftsPopViewModel.GiftsLottery.Where(Item => Item.IsChecked == true);
            if (change != null && change.Any())
            {
                foreach (var item in change)
                {
                    item.IsChecked = false;
                }
            }

            var change1 = lobbyGiftsPopViewModel.Gifs_Backpack.Where(Item => Item.IsChecked == true);
            if (change1 != null && change1.Any())
            {
                foreach (var item in change1)
                {
                    item.IsChecked = false;
                }
            }

            var change2 = lobbyGiftsPopViewModel.Gifts.Where(Item => Item.IsChecked == true);
            if (change2 != null && change2.Any())
            {
                foreach (var item in change2)
                {
                    item.IsChecked = false;
                }
            }

            CurrentItem.IsChecked = true;
            ((CachedImage)view.CurrentView).Source = CurrentItem.ProductData.product_name_sub;
            // Loads the sub-list for the newly shown lottery gift, keyed by its product id.
            lobbyGiftsPopViewModel.LoadGiftsByLotterySubListCommand.Execute(CurrentItem.ProductData.product_id);

        }

        private void ads_BindingContextChanged(object sender, EventArgs e)
        {
            // Only the first checked item sets the index; if none is checked, SelectedIndex keeps
            // its current value.
            foreach (var item in lobbyGiftsPopViewModel.GiftsLottery)
            {
                if (item.IsChecked) {
                    ads.SelectedIndex = lobbyGiftsPopViewModel.GiftsLottery.IndexOf(item);
                    break;
                }
            }
        }
    }
}
