/*
 * Handles taps on the dress-up page's decoration tiles and exchange buttons for head frames,
 * cards, chat bubbles and approach effects. A tile tap marks the tapped tile as selected, copies
 * its image into a preview image shared by that category, and sets the category's action button to
 * save, exchange or locked. VIP and god lists unlock by comparing a number in the tile's label
 * with the userVip or bill_count field. Chip lists unlock by ownership in the view model's
 * backpack or by fragment count. A chip tile tap stores product_id or card_product_id and
 * reweard_type, which the use handlers later send through UseRewardCommand.
 */
using System;
using System.Linq;

using Voice.Models;
using Voice.ViewModels;
using Voice.Services;
using Acr.UserDialogs;
using Voice.Helpers;

using System.Collections.Generic;

using FFImageLoading.Forms;
using Xamarin.Essentials;

using FFImageLoading.Transformations;
using Aliyun.OSS;
using Aliyun.OSS.Common;

using Xamarin.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Badge.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;

namespace Voice.Views
{
    public partial class MyDressUpPage : ContentPage
    {
      
        /// <summary>
        /// Each tile must be an AbsoluteLayout laid out like this: child 1 is the CachedImage,
        /// child 3 is a StackLayout whose child 2 is a Label holding an integer, and child 4 is the
        /// selection button. Any other shape makes the casts and indexing below throw.
        /// </summary>
        private void CardIconList_Tapped(object sender, EventArgs e)
        {
            MyDressUpModel item = (MyDressUpModel)((TappedEventArgs)e).Parameter;
            AbsoluteLayout tile = (AbsoluteLayout)sender;

            // Hides the selection button on every tile of this list, then shows it on the sender
            // only, so just the tapped tile appears selected.
            foreach (View view in CardIconList.Children)
            {
                ((Button)((AbsoluteLayout)view).Children[4]).IsVisible = false;
            }
            ((Button)((AbsoluteLayout)(sender)).Children[4]).IsVisible = true;

            // cordBImg is also written by CardIconList2_Tapped and ChatCard_Tapped, so the card
            // preview shows whichever card tile was tapped last.
            cordBImg.Source = ((CachedImage)tile.Children[1]).Source;
            string needvip = ((Label)((StackLayout)tile.Children[3]).Children[2]).Text;
            // int.Parse throws FormatException if the label text is not a plain integer. Example:
            // label "3" with userVip 5 gives 3 <= 5, so the button is enabled in blue as save.
            // With userVip 2 it is disabled and greyed as locked.
            if (int.Parse(needvip) <= userVip)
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
            // For a URI-based image source, the string form is "Uri: " followed by the URL.
            // Removing that prefix leaves the bare URL, which is stored in curImgUrlcardvip and
            // compared below.
            curImgUrlcardvip = cordBImg.Source.ToString().Replace("Uri: ", "");

            // When the selection carries this one fixed image URL, the preview is hidden instead
            // of drawn.
            if (curImgUrlcardvip == "https://res.voice-app.example/img/V0.png")
            {
                cordBImg.IsVisible = false;
            }
            else
            {
                cordBImg.IsVisible = true;
            }
        }

        /// <summary>
        /// Same flow as CardIconList_Tapped, with two differences. The tile number is checked
        /// against bill_count rather than userVip, and the result drives btnCardGod and
        /// curImgUrlcardgod. The hide check also uses a different fixed URL.
        /// </summary>
        private void CardIconList2_Tapped(object sender, EventArgs e)
        {
            MyDressUpModel item = (MyDressUpModel)((TappedEventArgs)e).Parameter;
            AbsoluteLayout tile = (AbsoluteLayout)sender;

            foreach (View view in CardIconList2.Children)
            {
                ((Button)((AbsoluteLayout)view).Children[4]).IsVisible = false;
            }
            ((Button)((AbsoluteLayout)(sender)).Children[4]).IsVisible = true;

            cordBImg.Source = ((CachedImage)tile.Children[1]).Source;
            string needvip = ((Label)((StackLayout)tile.Children[3]).Children[2]).Text;
            if (int.Parse(needvip) <= bill_count)
            {
                btnCardGod.IsEnabled = true;
                btnCardGod.Text = "保存";
                btnCardGod.BackgroundColor = Color.FromHex("#2C9EFF");

            }
            else
            {
                btnCardGod.IsEnabled = false;
                btnCardGod.Text = "尚未解锁";
                btnCardGod.BackgroundColor = Color.FromHex("#cfd3dc");

            }

            curImgUrlcardgod = cordBImg.Source.ToString().Replace("Uri: ", "");

            if (curImgUrlcardgod == "https://res.voice-app.example/img/card0.png")
            {
                cordBImg.IsVisible = false;
            }
            else
            {
                cordBImg.IsVisible = true;
            }
        }
        
        /// <summary>
        /// Selecting a tile here only updates the user preview and curImgUrlgod. It changes no
        /// button state and makes no level check.
        /// </summary>
        private void FragmentIconList_Tapped(object sender, EventArgs e)
        {
           
            AbsoluteLayout tile = (AbsoluteLayout)sender;

            foreach (View view in FIconList.Children)
            {
                ((Button)((AbsoluteLayout)view).Children[4]).IsVisible = false;
            }
            ((Button)((AbsoluteLayout)(sender)).Children[4]).IsVisible = true;

            // userBImg is shared with HeadChip_Tapped, which selects from the same FIconList.
            userBImg.Source = ((CachedImage)tile.Children[1]).Source;
            string needvip = ((Label)((StackLayout)tile.Children[3]).Children[2]).Text;
            curImgUrlgod = userBImg.Source.ToString().Replace("Uri: ", "");
            if (curImgUrlgod == "https://res.voice-app.example/img/god0.png")
            {
                userBImg.IsVisible = false;
            }
            else
            {
                userBImg.IsVisible = true;
            }

        }

        #region 点击的时候为背景颜色

        void FBtnHeadVip_Clicked(object sender, EventArgs e)
        {
          
        }

        /// <summary>
        /// Selects a head frame bought with fragments and stores product_id with reweard_type 0 for
        /// BtnChipUse_Clicked. The button ends in one of three states. If the frame is owned (found
        /// in MyBackpacksHead), it shows save with BtnHeadChip_Clicked. If it is not owned but
        /// there are enough fragments, it shows exchange with BtnHeadChipShow_Clicked. Otherwise it
        /// is locked with no handler.
        /// </summary>
        void HeadChip_Tapped(object sender, EventArgs e)
        {
            var item = (MyDressUpModel)((TappedEventArgs)e).Parameter;
            product_id = item.Product_ID;
            reweard_type = 0;


            AbsoluteLayout tile = (AbsoluteLayout)sender;
            // Iterates FIconList, the same list FragmentIconList_Tapped uses, so both handlers
            // clear the same selection markers.
            foreach (View view in FIconList.Children)
            {
                ((Button)((AbsoluteLayout)view).Children[4]).IsVisible = false;
            }
            ((Button)((AbsoluteLayout)(sender)).Children[4]).IsVisible = true;

            userBImg.Source = ((CachedImage)tile.Children[1]).Source;
            // Restores the exchange button and hides the confirm row. This keeps a confirm row
            // opened for an earlier tile, with its old cost text, from staying on screen for the
            // new selection.
            btnCancle_Clicked(sender, e);
            // The frame counts as owned when the backpack holds an entry whose reward_id equals
            // the tapped tile's Product_ID.
            var mod = _viewModel.MyBackpacksHead.FirstOrDefault(m => m.reward_id == product_id);
            if (mod != null)
            {
                btnHeadChip.IsEnabled = true;
                btnHeadChip.Text = "保存";
                btnHeadChip.BackgroundColor = Color.FromHex("#2C9EFF");
                // Removing both handlers before adding one keeps exactly one attached, however
                // many tiles are tapped. Removing a delegate that is not subscribed does nothing.
                // A new EventHandler for the same instance method compares equal, so the removal
                // matches the earlier add.
                btnHeadChip.Clicked -= new EventHandler(BtnHeadChipShow_Clicked);
                btnHeadChip.Clicked -= new EventHandler(BtnHeadChip_Clicked);
                btnHeadChip.Clicked += new EventHandler(BtnHeadChip_Clicked);
            }
            else
            {
                // Explain holds the fragment cost as text, and int.Parse throws on anything else.
                // Example: Explain "30" with reward_num 45 gives 45 >= 30, so the button reads
                // exchange and the confirm button reads 确定(消耗30碎片). With reward_num 20 it is
                // locked.
                var reqnum = int.Parse(item.Explain);
                if (_viewModel.MyChipHeadNum.reward_num >= reqnum)
                {
                    btnHeadChip.IsEnabled = true;
                    btnHeadChip.Text = "兑换";
                    btnHeadChip.BackgroundColor = Color.FromHex("#2C9EFF");
                    btnHeadChip.Clicked -= new EventHandler(BtnHeadChip_Clicked);
                    btnHeadChip.Clicked -= new EventHandler(BtnHeadChipShow_Clicked);
                    btnHeadChip.Clicked += new EventHandler(BtnHeadChipShow_Clicked);
                    btnHeadChipOK.Text = "确定" + "(" + "消耗" + item.Explain + "碎片" + ")";
                }
                else
                {
                    // In the locked state both handlers are detached, in addition to the button
                    // being disabled.
                    btnHeadChip.Clicked -= new EventHandler(BtnHeadChip_Clicked);
                    btnHeadChip.Clicked -= new EventHandler(BtnHeadChipShow_Clicked);
                    btnHeadChip.IsEnabled = false;
                    btnHeadChip.Text = "尚未解锁";
                    btnHeadChip.BackgroundColor = Color.FromHex("#cfd3dc");
                }
            }
            // Same prefix removal as the other lists, checked against the fixed URL used for this
            // list's hide case.
            curImgUrlchip = userBImg.Source.ToString().Replace("Uri: ", "");
            if (curImgUrlchip == "https://res.voice-app.example/img/VV0.png")
            {
                userBImg.IsVisible = false;
            }
            else
            {
                userBImg.IsVisible = true;
            }

        }

        /// <summary>
        /// Card counterpart of HeadChip_Tapped. It uses CardIconList3, cordBImg, MyBackpacksCard,
        /// MyChipCardNum and btnCardChip, and sets reweard_type to 1.
        /// </summary>
        void ChipCard_Tapped(object sender, EventArgs e)
        {
            var item = (MyDressUpModel)((TappedEventArgs)e).Parameter;
            // The card list keeps its own id, so a head frame tapped meanwhile does not change the
            // card that this list's 兑换 sends.
            card_product_id = item.Product_ID;
            reweard_type = 1;
            AbsoluteLayout tile = (AbsoluteLayout)sender;
            foreach (View view in CardIconList3.Children)
            {
                ((Button)((AbsoluteLayout)view).Children[4]).IsVisible = false;
            }
            ((Button)((AbsoluteLayout)(sender)).Children[4]).IsVisible = true;

            cordBImg.Source = ((CachedImage)tile.Children[1]).Source;
            // Closes any confirm row left open for a previously tapped card tile before the new
            // state is chosen.
            btnCardCancle_Clicked(sender, e);
            // The card counts as owned when MyBackpacksCard holds an entry whose reward_id equals
            // card_product_id.
            var mod = _viewModel.MyBackpacksCard.FirstOrDefault(m => m.reward_id == card_product_id);
            if (mod != null)
            {
                btnCardChip.IsEnabled = true;
                btnCardChip.Text = "保存";
                btnCardChip.BackgroundColor = Color.FromHex("#2C9EFF");
                btnCardChip.Clicked -= new EventHandler(BtnCardChipShow_Clicked);
                btnCardChip.Clicked -= new EventHandler(BtnCardChip_Clicked);
                btnCardChip.Clicked += new EventHandler(BtnCardChip_Clicked);
            }
            else
            {
                // Example: Explain "50" with reward_num 50 gives 50 >= 50, so exchange is offered
                // and the confirm text names a cost of 50. With 49 the button is locked.
                var reqnum = int.Parse(item.Explain);
                if (_viewModel.MyChipCardNum.reward_num >= reqnum)
                {
                    btnCardChip.IsEnabled = true;
                    btnCardChip.Text = "兑换";
                    btnCardChip.BackgroundColor = Color.FromHex("#2C9EFF");
                    btnCardChip.Clicked -= new EventHandler(BtnCardChip_Clicked);
                    btnCardChip.Clicked -= new EventHandler(BtnCardChipShow_Clicked);
                    btnCardChip.Clicked += new EventHandler(BtnCardChipShow_Clicked);
                    btnCardChipOK.Text = "确定" + "(" + "消耗" + item.Explain + "碎片" + ")";
                }
                else
                {
                    btnCardChip.IsEnabled = false;
                    btnCardChip.Clicked -= new EventHandler(BtnCardChip_Clicked);
                    btnCardChip.Clicked -= new EventHandler(BtnCardChipShow_Clicked);
                    btnCardChip.Text = "尚未解锁";
                    btnCardChip.BackgroundColor = Color.FromHex("#cfd3dc");
                }
            }

            // Strips the "Uri: " prefix and hides the card preview for the same fixed URL that
            // CardIconList_Tapped checks.
            curImgUrlcardchip = cordBImg.Source.ToString().Replace("Uri: ", "");
            if (curImgUrlcardchip == "https://res.voice-app.example/img/V0.png")
            {
                cordBImg.IsVisible = false;
            }
            else
            {
                cordBImg.IsVisible = true;
            }
        }


        //解锁碎片确定取消
        void BtnHeadChipShow_Clicked(object sender, EventArgs e)
        {
            // Second step of the two-step exchange: the exchange button hides and the confirm row
            // takes its place. btnCancle_Clicked reverses this.
            btnHeadChip.IsVisible = false;
            flexConfirm.IsVisible = true;
        }

        void BtnCardChipShow_Clicked(object sender, EventArgs e)
        {
            // Card version of the same swap. btnCardCancle_Clicked reverses it.
            btnCardChip.IsVisible = false;
            flexConfirmCard.IsVisible = true;
        }
        void btnHeadChip_OK(object sender, EventArgs e)
        {
        }
        void btnCancle_Clicked(object sender, EventArgs e)
        {
            // Also called by HeadChip_Tapped, which passes the tile as sender. The arguments are
            // not read.
            btnHeadChip.IsVisible = true;
            flexConfirm.IsVisible = false;
        }

        void BtnChipUse_Clicked(object sender, EventArgs e)
        {
            // Returns at once when Helper.IsFastClick() is true, so a quick repeat tap does not
            // execute UseRewardCommand again.
            if (Helper.IsFastClick())
                return;
            // reweard_type is shared with the card list, whose handlers set it to 1. It is set
            // back to 0 here so it matches this head-frame exchange.
            reweard_type = 0;
            Dictionary<string, int> dict = new Dictionary<string, int>();
            // The payload names the fragment item being spent (reward_id from MyChipHeadNum) and
            // the wanted frame (to_reward_id, the product_id stored by the last HeadChip_Tapped).
            dict.Add("reward_id", _viewModel.MyChipHeadNum.reward_id);
            dict.Add("to_reward_id", product_id);
            _viewModel.UseRewardCommand.Execute(dict);
        }
       


        void btnCardCancle_Clicked(object sender, EventArgs e)
        {
            // Also called by ChipCard_Tapped before it picks the new button state.
            btnCardChip.IsVisible = true;
            flexConfirmCard.IsVisible = false;
        }

        void BtnCardUse_Clicked(object sender, EventArgs e)
        {
            // Card counterpart of BtnChipUse_Clicked. It spends MyChipCardNum's item for
            // card_product_id with reweard_type 1.
            if (Helper.IsFastClick())
                return;
            reweard_type = 1;
            Dictionary<string, int> dict = new Dictionary<string, int>();
            dict.Add("reward_id", _viewModel.MyChipCardNum.reward_id);
            dict.Add("to_reward_id", card_product_id);
            _viewModel.UseRewardCommand.Execute(dict);
        }
        
        
        #endregion

        #region 主页
        /// <summary>
        /// Of the four tabs (user picture, card, approach and chat pop), only the approach tab's
        /// Del panel, LLImg image, child 1 of its header and bold title are shown. The others are
        /// hidden or unbolded. A new tab has to be added to every tab handler this way, or it stays
        /// visible when another tab is picked.
        /// </summary>
        void Approach_Tapped(object sender, EventArgs e)
        {
            UserPictureDel.IsVisible = false;
            CardDel.IsVisible = false;
            ApproachDel.IsVisible = true;
            ChatPopDel.IsVisible = false;
            
            UserLLImg.IsVisible = false;
            CardLLImg.IsVisible = false;
            ApproachLLImg.IsVisible = true;
            ChatPopLLImg.IsVisible = false;
            
            user_picture.Children[1].IsVisible = false;
            card.Children[1].IsVisible = false;
            approach.Children[1].IsVisible = true;
            chatpop.Children[1].IsVisible = false;

            UserPictureText.FontAttributes = FontAttributes.None;
            CardText.FontAttributes = FontAttributes.None;
            ApproachText.FontAttributes = FontAttributes.Bold;
            ChatPopText.FontAttributes = FontAttributes.None;
        }
        /// <summary>
        /// Same tab switch as Approach_Tapped, with the chat pop tab as the only one shown and
        /// bold.
        /// </summary>
        void ChatPop_Tapped(object sender, EventArgs e)
        {
            UserPictureDel.IsVisible = false;
            CardDel.IsVisible = false;
            ApproachDel.IsVisible = false;
            ChatPopDel.IsVisible = true;
            
            UserLLImg.IsVisible = false;
            CardLLImg.IsVisible = false;
            ApproachLLImg.IsVisible = false;
            ChatPopLLImg.IsVisible = true;
            
            user_picture.Children[1].IsVisible = false;
            card.Children[1].IsVisible = false;
            approach.Children[1].IsVisible = false;
            chatpop.Children[1].IsVisible = true;


            UserPictureText.FontAttributes = FontAttributes.None;
            CardText.FontAttributes = FontAttributes.None;
            ApproachText.FontAttributes = FontAttributes.None;
            ChatPopText.FontAttributes = FontAttributes.Bold;
        }
        #endregion
        #region chatpop
        /// <summary>
        /// Switches between the VIP and god sub-lists. The chosen sub-list's panel shows, and its
        /// tab gets the blue background with white text. The other tab gets the light background
        /// with blue text. Child 0 of each tab must be a Label.
        /// </summary>
        void VIPChatPop_Tapped(object sender, EventArgs e)
        {
            vipchatpopDel.IsVisible = true;
            godchatpopDel.IsVisible = false;
            vipchatpop.BackgroundColor = Color.FromHex("#2C9EFF");
            godchatpop.BackgroundColor = Color.FromHex("#f4f6fa");
            ((Label)vipchatpop.Children[0]).TextColor = Color.FromHex("#ffffff");
            ((Label)godchatpop.Children[0]).TextColor = Color.FromHex("#2C9EFF");
        }
        /// <summary>
        /// Mirror of VIPChatPop_Tapped, with the god sub-list chosen.
        /// </summary>
        void GodChatPop_Tapped(object sender, EventArgs e)
        {
            vipchatpopDel.IsVisible = false;
            godchatpopDel.IsVisible = true;
            vipchatpop.BackgroundColor = Color.FromHex("#f4f6fa");
            godchatpop.BackgroundColor = Color.FromHex("#2C9EFF");
            ((Label)vipchatpop.Children[0]).TextColor = Color.FromHex("#2C9EFF");
            ((Label)godchatpop.Children[0]).TextColor = Color.FromHex("#ffffff");
        }
        
        /// <summary>
        /// Same flow as CardIconList_Tapped, checked against userVip. The result drives
        /// chatpopBImg, btnChatPopVip and curImgUrlchatpopvip. chatpopBImg is shared by both
        /// chat-bubble lists.
        /// </summary>
        private void ChatPopIconList_Tapped(object sender, EventArgs e)
        {
            MyDressUpModel item = (MyDressUpModel)((TappedEventArgs)e).Parameter;
            AbsoluteLayout tile = (AbsoluteLayout)sender;

            foreach (View view in ChatPopIconList.Children)
            {
                ((Button)((AbsoluteLayout)view).Children[4]).IsVisible = false;
            }
            ((Button)((AbsoluteLayout)(sender)).Children[4]).IsVisible = true;

            chatpopBImg.Source = ((CachedImage)tile.Children[1]).Source;
            string needvip = ((Label)((StackLayout)tile.Children[3]).Children[2]).Text;
            // Example: label "4" with userVip 4 gives 4 <= 4, so save is enabled. Equal levels
            // unlock.
            if (int.Parse(needvip) <= userVip)
            {
                btnChatPopVip.IsEnabled = true;
                btnChatPopVip.Text = "保存";
                btnChatPopVip.BackgroundColor = Color.FromHex("#2C9EFF");

            }
            else
            {
                btnChatPopVip.IsEnabled = false;
                btnChatPopVip.Text = "尚未解锁";
                btnChatPopVip.BackgroundColor = Color.FromHex("#cfd3dc");
            }
            curImgUrlchatpopvip = chatpopBImg.Source.ToString().Replace("Uri: ", "");

            if (curImgUrlchatpopvip == "https://res.voice-app.example/img/card0.png")
            {
                chatpopBImg.IsVisible = false;
            }
            else
            {
                chatpopBImg.IsVisible = true;
            }
        }

        /// <summary>
        /// God chat-bubble list. The tile number is checked against bill_count, and the result
        /// drives btnChatPopGod and curImgUrlchatpopgod.
        /// </summary>
        private void ChatPopIconList2_Tapped(object sender, EventArgs e)
        {
            MyDressUpModel item = (MyDressUpModel)((TappedEventArgs)e).Parameter;
            AbsoluteLayout tile = (AbsoluteLayout)sender;

            foreach (View view in ChatPopIconList2.Children)
            {
                ((Button)((AbsoluteLayout)view).Children[4]).IsVisible = false;
            }
            ((Button)((AbsoluteLayout)(sender)).Children[4]).IsVisible = true;

            chatpopBImg.Source = ((CachedImage)tile.Children[1]).Source;
            string needvip = ((Label)((StackLayout)tile.Children[3]).Children[2]).Text;
            if (int.Parse(needvip) <= bill_count)
            {
                btnChatPopGod.IsEnabled = true;
                btnChatPopGod.Text = "保存";
                btnChatPopGod.BackgroundColor = Color.FromHex("#2C9EFF");

            }
            else
            {
                btnChatPopGod.IsEnabled = false;
                btnChatPopGod.Text = "尚未解锁";
                btnChatPopGod.BackgroundColor = Color.FromHex("#cfd3dc");

            }

            curImgUrlchatpopgod = chatpopBImg.Source.ToString().Replace("Uri: ", "");

            if (curImgUrlchatpopgod == "https://res.voice-app.example/img/card0.png")
            {
                chatpopBImg.IsVisible = false;
            }
            else
            {
                chatpopBImg.IsVisible = true;
            }
        }
        #endregion
        #region approach
        /// <summary>
        /// Same VIP/god toggle as VIPChatPop_Tapped, applied to the approach panels and tabs.
        /// </summary>
        void VIPApproach_Tapped(object sender, EventArgs e)
        {
            vipapproachDel.IsVisible = true;
            godapproachDel.IsVisible = false;
            vipapproach.BackgroundColor = Color.FromHex("#2C9EFF");
            godapproach.BackgroundColor = Color.FromHex("#f4f6fa");
            ((Label)vipapproach.Children[0]).TextColor = Color.FromHex("#ffffff");
            ((Label)godapproach.Children[0]).TextColor = Color.FromHex("#2C9EFF");
           
        }
        /// <summary>
        /// Mirror of VIPApproach_Tapped, with the god approach sub-list chosen.
        /// </summary>
        void GodApproach_Tapped(object sender, EventArgs e)
        {
            vipapproachDel.IsVisible = false;
            godapproachDel.IsVisible = true;
            vipapproach.BackgroundColor = Color.FromHex("#f4f6fa");
            godapproach.BackgroundColor = Color.FromHex("#2C9EFF");
            ((Label)vipapproach.Children[0]).TextColor = Color.FromHex("#2C9EFF");
            ((Label)godapproach.Children[0]).TextColor = Color.FromHex("#ffffff");
           
        }
        
        /// <summary>
        /// Same flow as CardIconList_Tapped, checked against userVip. The result drives
        /// approachBImg, btnApproachVip and curImgUrlapproachvip.
        /// </summary>
        private void ApproachIconList_Tapped(object sender, EventArgs e)
        {
            MyDressUpModel item = (MyDressUpModel)((TappedEventArgs)e).Parameter;
            AbsoluteLayout tile = (AbsoluteLayout)sender;

            foreach (View view in ApproachIconList.Children)
            {
                ((Button)((AbsoluteLayout)view).Children[4]).IsVisible = false;
            }
            ((Button)((AbsoluteLayout)(sender)).Children[4]).IsVisible = true;

            approachBImg.Source = ((CachedImage)tile.Children[1]).Source;
            string needvip = ((Label)((StackLayout)tile.Children[3]).Children[2]).Text;
            if (int.Parse(needvip) <= userVip)
            {
                btnApproachVip.IsEnabled = true;
                btnApproachVip.Text = "保存";
                btnApproachVip.BackgroundColor = Color.FromHex("#2C9EFF");

            }
            else
            {
                btnApproachVip.IsEnabled = false;
                btnApproachVip.Text = "尚未解锁";
                btnApproachVip.BackgroundColor = Color.FromHex("#cfd3dc");
            }
            curImgUrlapproachvip = approachBImg.Source.ToString().Replace("Uri: ", "");
     
            // Hides the approach preview when the bare URL equals the same fixed URL used by the
            // chat-bubble lists.
            if(curImgUrlapproachvip== "https://res.voice-app.example/img/card0.png")
            {
                approachBImg.IsVisible = false;
            }
            else
            {
                approachBImg.IsVisible = true;
            }
        }
        #endregion
    }
}
