/*
 * Lets the user pick and save head frames and card frames. When a frame is selected, either
 * through a collection's SelectionChanged or a tap on a list cell, the handler finds the chosen
 * cell's layout and reads its parts by fixed child index. It shows that cell's marker button,
 * copies the cell image into a preview (userBImg for head frames, cordBImg for card frames), and
 * in most lists compares the cell's required level with userVip or bill_count to enable or lock
 * that tab's save button. It also stores the image URL in one of the curImgUrl fields. The save
 * click handlers later read those fields, replace one specific image URL per list with an
 * empty-frame image, set _viewModel.frameUrl and run the head or card frame command. A save
 * therefore only acts after some selection has filled the matching field. The tap handlers for the
 * three tabs switch which panel is visible and restyle the tab headers.
 */
using System;
using System.Collections.Generic;
using Plugin.Settings;
using Xamarin.Forms;
using Plugins.Toast;
using Voice.ViewModels;
using System.Collections.ObjectModel;
using System.Linq;
using FFImageLoading.Forms;

namespace Voice.Views
{
	public partial class MyDressUpPage : ContentPage
	{
        /// <summary>
        /// Holds a copy of the card list's current items, rebuilt on each card selection, so that a
        /// selected item can be turned into a position in the list.
        /// </summary>
        public List<MyDressUpModel> MyCard { get; set; } = new List<MyDressUpModel>();
        /// <summary>
        /// Handles a selection change in the head frame list checked against userVip. It needs a
        /// current selection that is present in the items source; with an empty selection, IndexOf
        /// returns -1 and indexing the children throws.
        /// </summary>
        void TitleBid_SelectionChanged(System.Object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            // Copying ItemsSource into MyDressUpTitle on every change lets IndexOf find the
            // selected item's position without casting the source to a list.
            System.Collections.IEnumerable B = ((Xamarin.Forms.ItemsView)sender).ItemsSource;
            MyDressUpTitle.Clear();
            foreach (var item in B)
            {
                MyDressUpTitle.Add((MyDressUpModel)item);
            }
            // This relies on each logical child of the list standing at the same position as its
            // item in ItemsSource; if the two orders differ, the wrong cell gets the marker.
            ReadOnlyCollection<Element> f = UserIconList.LogicalChildren;
            int selectedIndex = MyDressUpTitle.IndexOf(((MyDressUpModel)e.CurrentSelection.FirstOrDefault()));
            // Each cell is an AbsoluteLayout with a fixed child order: [1] is the frame image, [3]
            // is a StackLayout whose [2] label holds the required level, and [4] is the
            // selected-marker button.
            AbsoluteLayout b = (AbsoluteLayout)f[selectedIndex];
            ((Button)b.Children[4]).IsVisible = true;
            // The preview takes the cell's image source as it is, so the preview and the stored
            // URL below always come from the same object.
            userBImg.Source = ((CachedImage)b.Children[1]).Source;
            
            // int.Parse throws if the label text is not a whole number, so the cell template must
            // keep a plain integer in that label.
            int requiredLevel = int.Parse(((Label)((StackLayout)b.Children[3]).Children[2]).Text);
            // A level equal to userVip unlocks the frame. For example, required 3 with userVip 3
            // enables the save button, and required 4 with userVip 3 disables it and shows the
            // locked text in grey.
            if (requiredLevel <= userVip)
            {
                btnHeadVip.IsEnabled = true;
                btnHeadVip.Text = "保存";
                btnHeadVip.BackgroundColor = Color.FromHex("#2C9EFF");
            }
            else {
                btnHeadVip.IsEnabled = false;
                btnHeadVip.Text = "尚未解锁";
                btnHeadVip.BackgroundColor = Color.FromHex("#cfd3dc");
            }
            // Hides the previously selected cell's marker so that only one marker stays visible; a
            // first selection has no previous item to clear.
            if (e.PreviousSelection.Count > 0)
            {
                int previousIndex = MyDressUpTitle.IndexOf(((MyDressUpModel)e.PreviousSelection.FirstOrDefault()));
                AbsoluteLayout be = (AbsoluteLayout)f[previousIndex];
                ((Button)be.Children[4]).IsVisible = false;
            }
            Console.WriteLine(userBImg.Source);
            // Strips the "Uri: " prefix from the source's ToString text, leaving the bare URL that
            // BtnHeadVip_Clicked checks and sends.
            curImgUrlvip = userBImg.Source.ToString().Replace("Uri: ", "");
        }
        /// <summary>
        /// Works the same way as TitleBid_SelectionChanged, but on User2IconList. The unlock check
        /// uses bill_count instead of userVip, and the result goes to btnHeadGod and curImgUrlgod.
        /// </summary>
        void TitleBid2_SelectionChanged(System.Object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            System.Collections.IEnumerable B = ((Xamarin.Forms.ItemsView)sender).ItemsSource;
            MyDressUpTitle.Clear();
            foreach (var item in B)
            {
                MyDressUpTitle.Add((MyDressUpModel)item);
            }
            // Reuses MyDressUpTitle as the index copy, so this list and UserIconList overwrite
            // each other's copy; each handler rebuilds it before use.
            ReadOnlyCollection<Element> f = User2IconList.LogicalChildren;
            int selectedIndex = MyDressUpTitle.IndexOf(((MyDressUpModel)e.CurrentSelection.FirstOrDefault()));
            AbsoluteLayout b = (AbsoluteLayout)f[selectedIndex];
            ((Button)b.Children[4]).IsVisible = true;
            userBImg.Source = ((CachedImage)b.Children[1]).Source;

            int requiredLevel = int.Parse(((Label)((StackLayout)b.Children[3]).Children[2]).Text);
            // For example, bill_count 5 unlocks frames whose label reads 5 or lower.
            if (requiredLevel <= bill_count)
            {
                btnHeadGod.IsEnabled = true;
                btnHeadGod.Text = "保存";
                btnHeadGod.BackgroundColor = Color.FromHex("#2C9EFF");
            }
            else
            {
                btnHeadGod.IsEnabled = false;
                btnHeadGod.Text = "尚未解锁";
                btnHeadGod.BackgroundColor = Color.FromHex("#cfd3dc");
            }
            if (e.PreviousSelection.Count > 0)
            {
                int previousIndex = MyDressUpTitle.IndexOf(((MyDressUpModel)e.PreviousSelection.FirstOrDefault()));
                AbsoluteLayout be = (AbsoluteLayout)f[previousIndex];
                ((Button)be.Children[4]).IsVisible = false;
            }
            // Feeds BtnHeadGod_Clicked.
            curImgUrlgod = userBImg.Source.ToString().Replace("Uri: ", "");
        }
        /// <summary>
        /// Card frame selection for CardIconList: it follows the same steps as the head handlers,
        /// but fills MyCard and writes to the cordBImg preview and curImgUrlcardvip.
        /// </summary>
        void CardIconList_SelectionChanged(System.Object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            System.Collections.IEnumerable B = ((Xamarin.Forms.ItemsView)sender).ItemsSource;
            // MyCard is cleared first, so the items from an earlier card list never shift the
            // indexes found here.
            MyCard.Clear();
            foreach (var item in B)
            {
                MyCard.Add((MyDressUpModel)item);
            }
            ReadOnlyCollection<Element> f = CardIconList.LogicalChildren;
            int selectedIndex = MyCard.IndexOf(((MyDressUpModel)e.CurrentSelection.FirstOrDefault()));
            AbsoluteLayout b = (AbsoluteLayout)f[selectedIndex];
            ((Button)b.Children[4]).IsVisible = true;
            cordBImg.Source = ((CachedImage)b.Children[1]).Source;

            int requiredLevel = int.Parse(((Label)((StackLayout)b.Children[3]).Children[2]).Text);
            // Card frames here use the same userVip rule as the head frames, on the card's
            // btnCardVip.
            if (requiredLevel <= userVip)
            {
                btnCardVip.IsEnabled = true;
                btnCardVip.Text = "保存";
                btnCardVip.BackgroundColor = Color.FromHex("#2C9EFF");
            }
            else
            {
                btnCardVip.IsEnabled = false;
                btnCardVip.Text = "尚未解锁";
                btnCardVip.BackgroundColor = Color.FromHex("#cfd3dc");
            }
            // Clears the marker of the card selected before.
            if (e.PreviousSelection.Count > 0)
            {
                int previousIndex = MyCard.IndexOf(((MyDressUpModel)e.PreviousSelection.FirstOrDefault()));
                AbsoluteLayout be = (AbsoluteLayout)f[previousIndex];
                ((Button)be.Children[4]).IsVisible = false;
            }
            // Read later by BtnCardVip_Clicked.
            curImgUrlcardvip = cordBImg.Source.ToString().Replace("Uri: ", "");
        }
        /// <summary>
        /// Selection handler for CardIconList2. Unlike the other three selection handlers, it has
        /// no level comparison, so it never changes any save button's state; it only moves the
        /// marker, updates the preview and sets curImgUrlcardgod.
        /// </summary>
        void CardIconList2_SelectionChanged(System.Object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            System.Collections.IEnumerable B = ((Xamarin.Forms.ItemsView)sender).ItemsSource;
            MyCard.Clear();
            foreach (var item in B)
            {
                MyCard.Add((MyDressUpModel)item);
            }
            // Like the other card handler, this one depends on the list's logical children being
            // in the same order as the MyCard items.
            ReadOnlyCollection<Element> f = CardIconList2.LogicalChildren;
            int selectedIndex = MyCard.IndexOf(((MyDressUpModel)e.CurrentSelection.FirstOrDefault()));
            AbsoluteLayout b = (AbsoluteLayout)f[selectedIndex];
            ((Button)b.Children[4]).IsVisible = true;
            cordBImg.Source = ((CachedImage)b.Children[1]).Source;

            if (e.PreviousSelection.Count > 0)
            {
                int previousIndex = MyCard.IndexOf(((MyDressUpModel)e.PreviousSelection.FirstOrDefault()));
                AbsoluteLayout be = (AbsoluteLayout)f[previousIndex];
                ((Button)be.Children[4]).IsVisible = false;
            }
            // Read later by BtnCardGod_Clicked.
            curImgUrlcardgod = cordBImg.Source.ToString().Replace("Uri: ", "");
        }
        /// <summary>
        /// Saves the head frame chosen in the userVip-checked list. FrameType is set before the
        /// command runs, and the URL goes through _viewModel.frameUrl, so the command reads both
        /// values after they change.
        /// </summary>
        void BtnHeadVip_Clicked(System.Object sender, System.EventArgs e)
        {
            FrameType = "headv";
            // A URL of 10 characters or fewer, including an empty string, counts as no selection
            // and shows a toast asking the user to choose a head frame; a full image URL is always
            // longer.
            if (curImgUrlvip.Length > 10)
            {
                // The default is the empty head frame. It is replaced by the selected URL unless
                // the selected URL is this list's specific placeholder image, in which case the
                // empty frame is saved instead.
                string url = "https://res.dressup.example/img/headnull.png";
                if(curImgUrlvip!= "https://res.dressup.example/img/VV0.png")
                {                                        
                    url = curImgUrlvip;
                }
                _viewModel.frameUrl = url;
                // The command receives null as its parameter, so it must take its input from
                // frameUrl, and perhaps from FrameType.
                _viewModel.SetHeadFrameCommand.Execute(null);
            }
            else {
                CrossToastPopUp.Current.ShowToastMessage("您尚未选择头像框");
            }
        }
        /// <summary>
        /// Same steps as BtnHeadVip_Clicked, but for curImgUrlgod, with FrameType "headg" and this
        /// list's own placeholder URL.
        /// </summary>
        void BtnHeadGod_Clicked(System.Object sender, System.EventArgs e)
        {
            FrameType = "headg";
            if (curImgUrlgod.Length > 10)
            {
                string url = "https://res.dressup.example/img/headnull.png";
                if (curImgUrlgod != "https://res.dressup.example/img/god0.png")
                {
                    url = curImgUrlgod;
                }
                _viewModel.frameUrl = url;                
                _viewModel.SetHeadFrameCommand.Execute(null);
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("您尚未选择头像框");
            }
        }
        /// <summary>
        /// Saves curImgUrlchip as a head frame. It uses the same FrameType value "headv" and the
        /// same placeholder URL as BtnHeadVip_Clicked.
        /// </summary>
        void BtnHeadChip_Clicked(System.Object sender, System.EventArgs e)
        {
            FrameType = "headv";
            if (curImgUrlchip.Length > 10)
            {
                string url = "https://res.dressup.example/img/headnull.png";
                if (curImgUrlchip != "https://res.dressup.example/img/VV0.png")
                {
                    url = curImgUrlchip;
                }
                _viewModel.frameUrl = url;
                _viewModel.SetHeadFrameCommand.Execute(null);
            }
            else {
                CrossToastPopUp.Current.ShowToastMessage("您尚未选择头像框");
            }
        }
        /// <summary>
        /// Saves the card frame chosen in CardIconList3, the only list that sets curImgUrlcardchip,
        /// and uses FrameType "cardv".
        /// </summary>
        void BtnCardChip_Clicked(System.Object sender, System.EventArgs e)
        {
            FrameType = "cardv";
            if (curImgUrlcardchip.Length > 10)
            {
                // Card saves default to the empty card frame and run SetCardFrameCommand instead
                // of the head command.
                string url = "https://res.dressup.example/img/cardnull.png";
                if (curImgUrlcardchip != "https://res.dressup.example/img/V0.png")
                {
                    url = curImgUrlcardchip;
                }
                _viewModel.frameUrl = url;
                _viewModel.SetCardFrameCommand.Execute(null);
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("您尚未选择名片框");
            }
        }
        /// <summary>
        /// Saves curImgUrlcardvip, which CardIconList_SelectionChanged sets, under the same
        /// FrameType and placeholder URL as BtnCardChip_Clicked.
        /// </summary>
        void BtnCardVip_Clicked(System.Object sender, System.EventArgs e)
        {
            FrameType = "cardv";
            if (curImgUrlcardvip.Length > 10)
            {
                string url = "https://res.dressup.example/img/cardnull.png";
                if (curImgUrlcardvip != "https://res.dressup.example/img/V0.png" )
                {
                    url = curImgUrlcardvip;
                }
                _viewModel.frameUrl = url;
                _viewModel.SetCardFrameCommand.Execute(null);
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("您尚未选择名片框");
            }
        }
        /// <summary>
        /// Saves curImgUrlcardgod from CardIconList2 with FrameType "cardg"; this list has its own
        /// placeholder URL.
        /// </summary>
        void BtnCardGod_Clicked(System.Object sender, System.EventArgs e)
        {
            FrameType = "cardg";
            if (curImgUrlcardgod.Length > 10)
            {
                string url = "https://res.dressup.example/img/cardnull.png";
                if (curImgUrlcardgod != "https://res.dressup.example/img/card0.png" )
                {
                    url = curImgUrlcardgod ;
                }
                _viewModel.frameUrl = url;
                _viewModel.SetCardFrameCommand.Execute(null);
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("您尚未选择名片框");
            }
        }
        /// <summary>
        /// Head tab switcher. Exactly one of the three panels (fragmentDel, vipDel, godDel) is
        /// shown. The active header gets a blue background with white text, and the other two get a
        /// light background with blue text.
        /// </summary>
        void Fragment_Tapped(System.Object sender, System.EventArgs e)
        {
            fragmentDel.IsVisible = true;
            vipDel.IsVisible = false;
            godDel.IsVisible = false;
            fragment.BackgroundColor = Color.FromHex("#2C9EFF");
            vip.BackgroundColor = Color.FromHex("#f4f6fa");
            god.BackgroundColor = Color.FromHex("#f4f6fa"); ;
            ((Label)fragment.Children[0]).TextColor = Color.FromHex("#ffffff");
            ((Label)vip.Children[0]).TextColor = Color.FromHex("#2C9EFF");
            ((Label)god.Children[0]).TextColor = Color.FromHex("#2C9EFF");
        }
        /// <summary>
        /// Shows the VIP head panel and hides the other two, with the same styling rule.
        /// </summary>
        void VIP_Tapped(System.Object sender, System.EventArgs e)
        {
            fragmentDel.IsVisible = false;
            vipDel.IsVisible = true;
            godDel.IsVisible = false;
            fragment.BackgroundColor = Color.FromHex("#f4f6fa");
            vip.BackgroundColor = Color.FromHex("#2C9EFF");
            god.BackgroundColor = Color.FromHex("#f4f6fa");
            ((Label)fragment.Children[0]).TextColor = Color.FromHex("#2C9EFF");
            ((Label)vip.Children[0]).TextColor = Color.FromHex("#ffffff");
            ((Label)god.Children[0]).TextColor = Color.FromHex("#2C9EFF");
        }
        /// <summary>
        /// Shows the god head panel and hides the other two, with the same styling rule.
        /// </summary>
        void God_Tapped(System.Object sender, System.EventArgs e)
        {
            fragmentDel.IsVisible = false;
            vipDel.IsVisible = false;
            godDel.IsVisible = true;
            fragment.BackgroundColor = Color.FromHex("#f4f6fa");
            vip.BackgroundColor = Color.FromHex("#f4f6fa");
            god.BackgroundColor = Color.FromHex("#2C9EFF");
            ((Label)fragment.Children[0]).TextColor = Color.FromHex("#2C9EFF");
            ((Label)vip.Children[0]).TextColor = Color.FromHex("#2C9EFF");
            ((Label)god.Children[0]).TextColor = Color.FromHex("#ffffff");
        }
        /// <summary>
        /// Card tab switcher. It follows the same one-of-three rule as the head tabs, using the
        /// card panels and headers.
        /// </summary>
        void FragmentCard_Tapped(System.Object sender, System.EventArgs e)
        {
            fragmentcardDel.IsVisible = true;
            vipcardDel.IsVisible = false;
            godcardDel.IsVisible = false;
            fragmentcard.BackgroundColor = Color.FromHex("#2C9EFF");
            vipcard.BackgroundColor = Color.FromHex("#f4f6fa");
            godcard.BackgroundColor = Color.FromHex("#f4f6fa"); ;
            ((Label)fragmentcard.Children[0]).TextColor = Color.FromHex("#ffffff");
            ((Label)vipcard.Children[0]).TextColor = Color.FromHex("#2C9EFF");
            ((Label)godcard.Children[0]).TextColor = Color.FromHex("#2C9EFF");
        }
        /// <summary>
        /// Shows the VIP card panel.
        /// </summary>
        void VIPCard_Tapped(System.Object sender, System.EventArgs e)
        {
            fragmentcardDel.IsVisible = false;
            vipcardDel.IsVisible = true;
            godcardDel.IsVisible = false;
            fragmentcard.BackgroundColor = Color.FromHex("#f4f6fa");
            vipcard.BackgroundColor = Color.FromHex("#2C9EFF");
            godcard.BackgroundColor = Color.FromHex("#f4f6fa");
            ((Label)fragmentcard.Children[0]).TextColor = Color.FromHex("#2C9EFF");
            ((Label)vipcard.Children[0]).TextColor = Color.FromHex("#ffffff");
            ((Label)godcard.Children[0]).TextColor = Color.FromHex("#2C9EFF");
        }
        /// <summary>
        /// Shows the god card panel.
        /// </summary>
        void GodCard_Tapped(System.Object sender, System.EventArgs e)
        {
            fragmentcardDel.IsVisible = false;
            vipcardDel.IsVisible = false;
            godcardDel.IsVisible = true;
            fragmentcard.BackgroundColor = Color.FromHex("#f4f6fa");
            vipcard.BackgroundColor = Color.FromHex("#f4f6fa");
            godcard.BackgroundColor = Color.FromHex("#2C9EFF");
            ((Label)fragmentcard.Children[0]).TextColor = Color.FromHex("#2C9EFF");
            ((Label)vipcard.Children[0]).TextColor = Color.FromHex("#2C9EFF");
            ((Label)godcard.Children[0]).TextColor = Color.FromHex("#ffffff");
        }

        /// <summary>
        /// Tap handler for cells in UserIconList. It sets the same state as
        /// TitleBid_SelectionChanged, but it clears every cell's marker instead of only the
        /// previous one, so it needs no selection history.
        /// </summary>
        void UserIconList_Tapped(System.Object sender, System.EventArgs e)
        {
            // The tap parameter is cast to MyDressUpModel but not used further; the cell's own
            // controls supply every value read here.
            MyDressUpModel c = (MyDressUpModel)(((TappedEventArgs)e).Parameter);
            AbsoluteLayout b2 = (AbsoluteLayout)sender;
            //清空所有头像列表的图标可见
            foreach (var item in UserIconList.Children)
            {
                ((Button)((AbsoluteLayout)item).Children[4]).IsVisible = false;
            }
            ((Button)((AbsoluteLayout)sender).Children[4]).IsVisible = true;
            // The tapped cell (the sender) is the source of the preview image, its required level
            // and the marker to show.
            userBImg.Source = ((CachedImage)b2.Children[1]).Source;
            //计算哪个vip大
            if (int.Parse(((Label)((StackLayout)b2.Children[3]).Children[2]).Text) <= userVip)
            {
                btnHeadVip.IsEnabled = true;
                btnHeadVip.Text = "保存";
                btnHeadVip.BackgroundColor = Color.FromHex("#2C9EFF");
            }
            else
            {
                btnHeadVip.IsEnabled = false;
                btnHeadVip.Text = "尚未解锁";
                btnHeadVip.BackgroundColor = Color.FromHex("#cfd3dc");
            }
            // The stored URL drives both the preview visibility check below and
            // BtnHeadVip_Clicked.
            curImgUrlvip = userBImg.Source.ToString().Replace("Uri: ", "");
            //如果遇见不让使用框时，消除所有框
            if (curImgUrlvip== "https://res.dressup.example/img/VV0.png")
            {
                // When the placeholder image is picked, the preview is hidden instead of showing
                // it; saving that choice stores the empty frame.
                userBImg.IsVisible = false;
            }
            else {
                userBImg.IsVisible = true;
            }
        }
        /// <summary>
        /// Tap handler for User2IconList. It mirrors UserIconList_Tapped, but unlocks by
        /// bill_count, sets btnHeadGod and curImgUrlgod, and compares against this list's
        /// placeholder.
        /// </summary>
        void User2IconList_Tapped(System.Object sender, System.EventArgs e)
        {
            MyDressUpModel c = (MyDressUpModel)(((TappedEventArgs)e).Parameter);
            AbsoluteLayout b2 = (AbsoluteLayout)sender;
            //清空所有头像列表的图标可见
            foreach (var item in User2IconList.Children)
            {
                ((Button)((AbsoluteLayout)item).Children[4]).IsVisible = false;
            }
            ((Button)((AbsoluteLayout)sender).Children[4]).IsVisible = true;
            userBImg.Source = ((CachedImage)b2.Children[1]).Source;
            //计算哪个vip大
            if (int.Parse(((Label)((StackLayout)b2.Children[3]).Children[2]).Text) <= bill_count)
            {
                btnHeadGod.IsEnabled = true;
                btnHeadGod.Text = "保存";
                btnHeadGod.BackgroundColor = Color.FromHex("#2C9EFF");
            }
            else
            {
                btnHeadGod.IsEnabled = false;
                btnHeadGod.Text = "尚未解锁";
                btnHeadGod.BackgroundColor = Color.FromHex("#cfd3dc");
            }
            // BtnHeadGod_Clicked reads this value.
            curImgUrlgod = userBImg.Source.ToString().Replace("Uri: ", "");
            // Hides the preview for this list's placeholder image, matching the URL that
            // BtnHeadGod_Clicked turns into the empty frame.
            if (curImgUrlgod== "https://res.dressup.example/img/god0.png")
            {
                userBImg.IsVisible = false;
            }
            else
            {
                userBImg.IsVisible = true;
            }
        }
        /// <summary>
        /// Tap handler for CardIconList3. It applies no level check, and it writes curImgUrlcardchip
        /// and cordBImg exactly as shown.
        /// </summary>
        void FragmentCardIconList_Tapped(System.Object sender, System.EventArgs e)
        {
            AbsoluteLayout b2 = (AbsoluteLayout)sender;
            // Every marker in CardIconList3 is hidden first, then only the tapped cell's marker is
            // shown.
            foreach (var item in CardIconList3.Children)
            {
                ((Button)((AbsoluteLayout)item).Children[4]).IsVisible = false;
            }
            ((Button)((AbsoluteLayout)sender).Children[4]).IsVisible = true;
            cordBImg.Source = ((CachedImage)b2.Children[1]).Source;
            // Becomes the input for BtnCardChip_Clicked.
            curImgUrlcardchip = cordBImg.Source.ToString().Replace("Uri: ", "");
            // Hides the card preview for the same placeholder URL that BtnCardChip_Clicked turns
            // into the empty card frame.
            if (curImgUrlcardchip == "https://res.dressup.example/img/V0.png")
            {
                cordBImg.IsVisible = false;
            }
            else {
                cordBImg.IsVisible = true;
            }
        }

    }
}
