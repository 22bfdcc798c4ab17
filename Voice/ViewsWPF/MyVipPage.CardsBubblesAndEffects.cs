/*
 * Handles taps on the VIP page's decoration pickers and tab headers. There are card frames, chat
 * bubbles and entrance effects, each offered in two lists: one gated by vip_level and one by
 * bill_count. Each list handler clears the highlight in its list, outlines the tapped frame and
 * records the tapped icon's address in a page field (cardframeurl, chatpopframeurl or
 * approachframeurl). It then shows that icon in a preview image and sets the matching confirm
 * button to a locked or usable state. The save handlers read that button text and the recorded
 * address, choose a fallback address when needed, store it in _viewModel.frameUrl and run the
 * matching view-model command, so a list tap has to come before its save.
 */
using System;
using System.Timers;
using FFImageLoading.Forms;
using Voice.Models;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class MyVipPage : ContentPage
    {
        /// <summary>
        /// Switches the chat-bubble section to its second tab. It shows godchatpopDel, hides
        /// vipchatpopDel and swaps the purple and light fills and label colors between the two tab
        /// headers, in the same way GodApproach_Tapped does for the entrance section.
        /// </summary>
        private void GodChatPop_Tapped(object sender, EventArgs e)
        {
            vipchatpopDel.IsVisible = false;
            godchatpopDel.IsVisible = true;
            vipchatpop.BackgroundColor = Color.FromHex("#f4f6fa");
            godchatpop.BackgroundColor = Color.FromHex("#7863FF");
            ((Label)vipchatpop.Children[0]).TextColor = Color.FromHex("#7863FF");
            ((Label)godchatpop.Children[0]).TextColor = Color.FromHex("#ffffff");
        }

        /// <summary>
        /// Handles a tap on an item of CardIconList, the card frames gated by vip_level. Each item
        /// must be a Frame whose first child is a StackLayout. That layout's first child must be a
        /// CachedImage and its second a StackLayout whose second and third children are Labels. Any
        /// other shape makes a cast or an index fail.
        /// </summary>
        private void CardIconList_Tapped(object sender, EventArgs e)
        {
            Frame frame = (Frame) sender;
            StackLayout VerticalLay = (StackLayout) ((Frame) sender).Children[0];
            StackLayout VerticalLayL1 = (StackLayout) VerticalLay.Children[1];
            CachedImage icon = (CachedImage) VerticalLay.Children[0];
            // Resets every item in the list to a white border, second label shown and third label
            // hidden. This has to run before the tapped frame is outlined, or the new highlight
            // would be cleared by the loop.
            foreach (View child in CardIconList.Children)
            {
                ((Frame) child).BorderColor = Color.White;
                ((Label) ((StackLayout) ((StackLayout) ((Frame) child).Children[0]).Children[1]).Children[1]).IsVisible =
                    true;
                ((Label) ((StackLayout) ((StackLayout) ((Frame) child).Children[0]).Children[1]).Children[2]).IsVisible =
                    false;
            }

            // Outlines only the tapped frame, marking it as the current choice.
            frame.BorderColor = Color.FromHex("#818DFF");

            // The image source's string form carries a "Uri: " prefix. Removing it leaves the bare
            // address, which CardSave_Tapped later reads.
            cardframeurl = icon.Source.ToString().Replace("Uri: ", "");

            // One fixed address hides the preview image and any other address shows it. In both
            // cases the preview takes the tapped icon's source just below.
            if (cardframeurl == "https://res.daltetor.example/img/V0.png")
            {
                cordBImg.IsVisible = false;
            }
            else
            {
                cordBImg.IsVisible = true;
            }

            cordBImg.Source = icon.Source;

            // Lock check, where the tapped frame's vipcount label holds the required level. For
            // example, a label of "3" with vip_level 2 gives 3 > 2, so the button reads 尚未解锁 (not
            // yet unlocked) in grey. With vip_level 3 the values are equal and it reads 确认使用
            // (confirm use) in purple. The label text must parse as an integer, or int.Parse
            // throws.
            if (int.Parse(((Label) frame.FindByName("vipcount")).Text) > vip_level)
            {
                // CardSave_Tapped compares against this exact text, so any change in wording here
                // has to be matched there.
                btnCard.Text = "尚未解锁";
                btnCard.TextColor = Color.FromHex("#9F9F9F");
                frameCardBtn.BorderColor = Color.FromHex("#9F9F9F");
            }
            else
            {
                btnCard.Text = "确认使用";
                btnCard.TextColor = Color.FromHex("#7863FF");
                frameCardBtn.BorderColor = Color.FromHex("#7863FF");
            }
        }

        /// <summary>
        /// Uses the same steps as CardIconList_Tapped, but for CardIconList2. The address that
        /// hides the preview is a different one, and the gate compares the frame's billcount label
        /// with bill_count.
        /// </summary>
        private void CardIconList2_Tapped(object sender, EventArgs e)
        {
            Frame frame = (Frame) sender;
            StackLayout VerticalLay = (StackLayout) ((Frame) sender).Children[0];
            StackLayout VerticalLayL1 = (StackLayout) VerticalLay.Children[1];
            CachedImage icon = (CachedImage) VerticalLay.Children[0];
            foreach (View child in CardIconList2.Children)
            {
                ((Frame) child).BorderColor = Color.White;
                ((Label) ((StackLayout) ((StackLayout) ((Frame) child).Children[0]).Children[1]).Children[1]).IsVisible =
                    true;
                ((Label) ((StackLayout) ((StackLayout) ((Frame) child).Children[0]).Children[1]).Children[2]).IsVisible =
                    false;
            }

            frame.BorderColor = Color.FromHex("#818DFF");

            cardframeurl = icon.Source.ToString().Replace("Uri: ", "");

            if (cardframeurl == "https://res.daltetor.example/img/card0.png")
            {
                cordBImg.IsVisible = false;
            }
            else
            {
                cordBImg.IsVisible = true;
            }

            cordBImg.Source = icon.Source;

            // For example, billcount "10" with bill_count 7 gives 10 > 7 and locks; a bill_count
            // of 10 or more unlocks.
            if (int.Parse(((Label) frame.FindByName("billcount")).Text) > bill_count)
            {
                btnCard.Text = "尚未解锁";
                btnCard.TextColor = Color.FromHex("#9F9F9F");
                frameCardBtn.BorderColor = Color.FromHex("#9F9F9F");
            }
            else
            {
                btnCard.Text = "确认使用";
                btnCard.TextColor = Color.FromHex("#7863FF");
                frameCardBtn.BorderColor = Color.FromHex("#7863FF");
            }
        }

        /// <summary>
        /// Applies the chosen card frame. It returns early while btnCard shows the locked text, so
        /// the button text left by the last card tap acts as the unlock state.
        /// </summary>
        private void CardSave_Tapped(object sender, EventArgs e)
        {
            Console.WriteLine(cardframeurl);
            if (btnCard.Text == "尚未解锁")
            {
                return;
            }

            // If the recorded address is either of the two default-item addresses, this fallback
            // address is sent instead. Any other address is sent as recorded.
            string url = "https://res.daltetor.example/img/cardnull.png";
            if (cardframeurl != "https://res.daltetor.example/img/V0.png" &&
                cardframeurl != "https://res.daltetor.example/img/card0.png")
                url = cardframeurl;
            // The view model reads frameUrl when the command runs, so it has to be set before
            // Execute.
            _viewModel.frameUrl = url;
            _viewModel.SetCardFrameCommand.Execute(null);
        }

        /// <summary>
        /// Applies the chosen head frame the same way, reading btnHead and headframeurl and sending
        /// the result through SetHeadFrameCommand. Its default addresses and fallback differ from
        /// the card ones.
        /// </summary>
        private void HeadSave_Tapped(object sender, EventArgs e)
        {
            if (btnHead.Text == "尚未解锁")
            {
                return;
            }

            string url = "https://res.daltetor.example/img/headnull.png";
            if (headframeurl != "https://res.daltetor.example/img/VV0.png" &&
                headframeurl != "https://res.daltetor.example/img/god0.png")
                url = headframeurl;
            _viewModel.frameUrl = url;
            _viewModel.SetHeadFrameCommand.Execute(null);
        }

        /// <summary>
        /// Handles a tap in ChatPopIconList, gated by vip_level. After resetting the list it also
        /// flips the tapped item's own labels, hiding the second and showing the third. The
        /// selected item therefore shows the alternate label while all others show the default.
        /// </summary>
        private void ChatPopIconList_Tapped(object sender, EventArgs e)
        {
            Frame frame = (Frame) sender;
            StackLayout VerticalLay = (StackLayout) ((Frame) sender).Children[0];
            StackLayout VerticalLayL1 = (StackLayout) VerticalLay.Children[1];
            CachedImage icon = (CachedImage) VerticalLay.Children[0];
            foreach (View child in ChatPopIconList.Children)
            {
                ((Frame) child).BorderColor = Color.White;
                ((Label) ((StackLayout) ((StackLayout) ((Frame) child).Children[0]).Children[1]).Children[1]).IsVisible =
                    true;
                ((Label) ((StackLayout) ((StackLayout) ((Frame) child).Children[0]).Children[1]).Children[2]).IsVisible =
                    false;
            }

            frame.BorderColor = Color.FromHex("#818DFF");
            ((Label) VerticalLayL1.Children[1]).IsVisible = false;
            ((Label) VerticalLayL1.Children[2]).IsVisible = true;

            // Stores the bare address for ChatPopSave_Tapped.
            chatpopframeurl = icon.Source.ToString().Replace("Uri: ", "");

            if (chatpopframeurl == "https://res.daltetor.example/img/card0.png")
            {
                chatpopBImg.IsVisible = false;
            }
            else
            {
                chatpopBImg.IsVisible = true;
            }

            chatpopBImg.Source = icon.Source;

            // Uses the same vip_level gate as the card list, but drives btnChat and ChatPopBtn,
            // whose text ChatPopSave_Tapped checks.
            if (int.Parse(((Label) frame.FindByName("vipcount")).Text) > vip_level)
            {
                btnChat.Text = "尚未解锁";
                btnChat.TextColor = Color.FromHex("#9F9F9F");
                ChatPopBtn.BorderColor = Color.FromHex("#9F9F9F");
            }
            else
            {
                btnChat.Text = "确认使用";
                btnChat.TextColor = Color.FromHex("#7863FF");
                ChatPopBtn.BorderColor = Color.FromHex("#7863FF");
            }
        }

        /// <summary>
        /// Works like ChatPopIconList_Tapped, but iterates ChatPopIconList2 and compares the
        /// billcount label with bill_count.
        /// </summary>
        private void ChatPopIconList2_Tapped(object sender, EventArgs e)
        {
            Frame frame = (Frame) sender;
            StackLayout VerticalLay = (StackLayout) ((Frame) sender).Children[0];
            StackLayout VerticalLayL1 = (StackLayout) VerticalLay.Children[1];
            CachedImage icon = (CachedImage) VerticalLay.Children[0];
            foreach (View child in ChatPopIconList2.Children)
            {
                ((Frame) child).BorderColor = Color.White;
                ((Label) ((StackLayout) ((StackLayout) ((Frame) child).Children[0]).Children[1]).Children[1]).IsVisible =
                    true;
                ((Label) ((StackLayout) ((StackLayout) ((Frame) child).Children[0]).Children[1]).Children[2]).IsVisible =
                    false;
            }

            frame.BorderColor = Color.FromHex("#818DFF");
            ((Label) VerticalLayL1.Children[1]).IsVisible = false;
            ((Label) VerticalLayL1.Children[2]).IsVisible = true;

            chatpopframeurl = icon.Source.ToString().Replace("Uri: ", "");

            if (chatpopframeurl == "https://res.daltetor.example/img/card0.png")
            {
                chatpopBImg.IsVisible = false;
            }
            else
            {
                chatpopBImg.IsVisible = true;
            }

            chatpopBImg.Source = icon.Source;

            if (int.Parse(((Label) frame.FindByName("billcount")).Text) > bill_count)
            {
                btnChat.Text = "尚未解锁";
                btnChat.TextColor = Color.FromHex("#9F9F9F");
                ChatPopBtn.BorderColor = Color.FromHex("#9F9F9F");
            }
            else
            {
                btnChat.Text = "确认使用";
                btnChat.TextColor = Color.FromHex("#7863FF");
                ChatPopBtn.BorderColor = Color.FromHex("#7863FF");
            }
        }

        /// <summary>
        /// Handles a tap in ApproachIconList with the same steps as the chat-bubble list. It
        /// records approachframeurl for ApproachSave_Tapped and drives approachBImg, btnApproach
        /// and ApproachBtn.
        /// </summary>
        private void ApproachIconList_Tapped(object sender, EventArgs e)
        {
            Frame frame = (Frame) sender;
            StackLayout VerticalLay = (StackLayout) ((Frame) sender).Children[0];
            StackLayout VerticalLayL1 = (StackLayout) VerticalLay.Children[1];
            CachedImage icon = (CachedImage) VerticalLay.Children[0];
            foreach (View child in ApproachIconList.Children)
            {
                ((Frame) child).BorderColor = Color.White;
                ((Label) ((StackLayout) ((StackLayout) ((Frame) child).Children[0]).Children[1]).Children[1]).IsVisible =
                    true;
                ((Label) ((StackLayout) ((StackLayout) ((Frame) child).Children[0]).Children[1]).Children[2]).IsVisible =
                    false;
            }

            frame.BorderColor = Color.FromHex("#818DFF");
            ((Label) VerticalLayL1.Children[1]).IsVisible = false;
            ((Label) VerticalLayL1.Children[2]).IsVisible = true;

            approachframeurl = icon.Source.ToString().Replace("Uri: ", "");

            if (approachframeurl == "https://res.daltetor.example/img/card0.png")
            {
                approachBImg.IsVisible = false;
            }
            else
            {
                approachBImg.IsVisible = true;
            }

            approachBImg.Source = icon.Source;

            // A required level above vip_level locks the entrance button; an equal or lower one
            // unlocks it.
            if (int.Parse(((Label) frame.FindByName("vipcount")).Text) > vip_level)
            {
                btnApproach.Text = "尚未解锁";
                btnApproach.TextColor = Color.FromHex("#9F9F9F");
                ApproachBtn.BorderColor = Color.FromHex("#9F9F9F");
            }
            else
            {
                btnApproach.Text = "确认使用";
                btnApproach.TextColor = Color.FromHex("#7863FF");
                ApproachBtn.BorderColor = Color.FromHex("#7863FF");
            }
        }

        /// <summary>
        /// Works like ApproachIconList_Tapped, but iterates ApproachIconList2 and gates on the
        /// billcount label against bill_count.
        /// </summary>
        private void ApproachIconList2_Tapped(object sender, EventArgs e)
        {
            Frame frame = (Frame) sender;
            StackLayout VerticalLay = (StackLayout) ((Frame) sender).Children[0];
            StackLayout VerticalLayL1 = (StackLayout) VerticalLay.Children[1];
            CachedImage icon = (CachedImage) VerticalLay.Children[0];
            foreach (View child in ApproachIconList2.Children)
            {
                ((Frame) child).BorderColor = Color.White;
                ((Label) ((StackLayout) ((StackLayout) ((Frame) child).Children[0]).Children[1]).Children[1]).IsVisible =
                    true;
                ((Label) ((StackLayout) ((StackLayout) ((Frame) child).Children[0]).Children[1]).Children[2]).IsVisible =
                    false;
            }

            frame.BorderColor = Color.FromHex("#818DFF");
            ((Label) VerticalLayL1.Children[1]).IsVisible = false;
            ((Label) VerticalLayL1.Children[2]).IsVisible = true;

            approachframeurl = icon.Source.ToString().Replace("Uri: ", "");

            if (approachframeurl == "https://res.daltetor.example/img/card0.png")
            {
                approachBImg.IsVisible = false;
            }
            else
            {
                approachBImg.IsVisible = true;
            }

            approachBImg.Source = icon.Source;

            if (int.Parse(((Label) frame.FindByName("billcount")).Text) > bill_count)
            {
                btnApproach.Text = "尚未解锁";
                btnApproach.TextColor = Color.FromHex("#9F9F9F");
                ApproachBtn.BorderColor = Color.FromHex("#9F9F9F");
            }
            else
            {
                btnApproach.Text = "确认使用";
                btnApproach.TextColor = Color.FromHex("#7863FF");
                ApproachBtn.BorderColor = Color.FromHex("#7863FF");
            }
        }

        /// <summary>
        /// Applies the chosen chat bubble through SetPopFrameCommand. Besides the two default
        /// addresses, a null or empty chatpopframeurl also falls back to the fixed address, so the
        /// command always receives a non-empty value.
        /// </summary>
        private void ChatPopSave_Tapped(object sender, EventArgs e)
        {
            if (btnChat.Text == "尚未解锁")
            {
                return;
            }

            string url = "https://res.daltetor.example/img/card0.png";
            if (chatpopframeurl != "https://res.daltetor.example/img/VV0.png" &&
                chatpopframeurl != "https://res.daltetor.example/img/god0.png" && !string.IsNullOrEmpty(chatpopframeurl))
                url = chatpopframeurl;
            _viewModel.frameUrl = url;
            _viewModel.SetPopFrameCommand.Execute(null);
        }

        /// <summary>
        /// Applies the chosen entrance effect through SetEnterFrameCommand. It skips while
        /// btnApproach shows the locked text and uses the same default addresses and fallback as
        /// HeadSave_Tapped.
        /// </summary>
        private void ApproachSave_Tapped(object sender, EventArgs e)
        {
            if (btnApproach.Text == "尚未解锁")
            {
                return;
            }

            string url = "https://res.daltetor.example/img/headnull.png";
            if (approachframeurl != "https://res.daltetor.example/img/VV0.png" &&
                approachframeurl != "https://res.daltetor.example/img/god0.png")
                url = approachframeurl;
            _viewModel.frameUrl = url;
            _viewModel.SetEnterFrameCommand.Execute(null);
        }

        /// <summary>
        /// Switches the entrance section to its first tab. It shows vipapproachDel, hides
        /// godapproachDel, gives the first header a purple fill with white text and gives the
        /// second a light fill with purple text.
        /// </summary>
        private void VIPApproach_Tapped(object sender, EventArgs e)
        {
            vipapproachDel.IsVisible = true;
            godapproachDel.IsVisible = false;
            vipapproach.BackgroundColor = Color.FromHex("#7863FF");
            godapproach.BackgroundColor = Color.FromHex("#f4f6fa");
            ((Label) vipapproach.Children[0]).TextColor = Color.FromHex("#ffffff");
            ((Label) godapproach.Children[0]).TextColor = Color.FromHex("#7863FF");
        }

        /// <summary>
        /// Does the reverse of VIPApproach_Tapped. The two handlers must keep opposite colors and
        /// visibility so that exactly one tab looks active at a time.
        /// </summary>
        private void GodApproach_Tapped(object sender, EventArgs e)
        {
            vipapproachDel.IsVisible = false;
            godapproachDel.IsVisible = true;
            vipapproach.BackgroundColor = Color.FromHex("#f4f6fa");
            godapproach.BackgroundColor = Color.FromHex("#7863FF");
            ((Label) vipapproach.Children[0]).TextColor = Color.FromHex("#7863FF");
            ((Label) godapproach.Children[0]).TextColor = Color.FromHex("#ffffff");
        }
    }
}
