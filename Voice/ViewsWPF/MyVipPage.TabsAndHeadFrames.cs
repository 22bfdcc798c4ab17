/*
 * Drives the tabs and sub-toggles of the VIP settings page. Six tab headers each pair with a
 * detail panel, a label and an indicator image at `Children[1]`. Tapping a header shows only its
 * panel, darkens its label and shows only its indicator. The two public `Display` methods reach
 * the head-frame and card tabs the same way without a tap. The head-frame pickers highlight the
 * chosen `Frame`, copy its image into the `userBImg` preview and store its address in
 * `headframeurl`. They then compare the card's required count against `vip_level` or `bill_count`
 * to set the confirm button's text and colour.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Voice.Views;

namespace Voice.ViewsWPF
{
    public partial class MyVipPage : ContentPage
    {
        // 展示我的靓号
        private void VipNum_Tapped(object sender, EventArgs e)
        {
            // Each tab handler writes all six detail panels rather than only the old and new ones,
            // so no handler needs to know which tab was shown before. After any call exactly one
            // panel is visible.
            vipnumDetail.IsVisible = true;
            userheadDetail.IsVisible = false;
            userIDDetail.IsVisible = false;
            approachDetail.IsVisible = false;
            chatpopDetail.IsVisible = false;
            regulationDetail.IsVisible = false;

            // The selected tab's label gets the dark colour and the other five the grey one. The
            // block after this casts `sender` to `StackLayout` and treats its second child as the
            // indicator `Image`, so the handler must be attached to a layout shaped that way or
            // the cast throws `InvalidCastException`.
            vipnumtext.TextColor = Color.FromHex("#141418");
            userheadtext.TextColor = Color.FromHex("#97979f");
            userIDtext.TextColor = Color.FromHex("#97979f");
            approachtext.TextColor = Color.FromHex("#97979f");
            chatpoptext.TextColor = Color.FromHex("#97979f");
            regulationtext.TextColor = Color.FromHex("#97979f");

            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Image)userhead.Children[1]).IsVisible = false;
            ((Image)userID.Children[1]).IsVisible = false;
            ((Image)approach.Children[1]).IsVisible = false;
            ((Image)chatpop.Children[1]).IsVisible = false;
            ((Image)regulation.Children[1]).IsVisible = false;
        }

        // 展示个人头像框
        private void UserHead_Tapped(object sender, EventArgs e)
        {
            // Here `sender` is the `userhead` header, so showing the sender's indicator and hiding
            // the other five named headers' indicators leaves exactly one visible.
            vipnumDetail.IsVisible = false;
            userheadDetail.IsVisible = true;
            userIDDetail.IsVisible = false;
            approachDetail.IsVisible = false;
            chatpopDetail.IsVisible = false;
            regulationDetail.IsVisible = false;

            vipnumtext.TextColor = Color.FromHex("#97979f");
            userheadtext.TextColor = Color.FromHex("#141418");
            userIDtext.TextColor = Color.FromHex("#97979f");
            approachtext.TextColor = Color.FromHex("#97979f");
            chatpoptext.TextColor = Color.FromHex("#97979f");
            regulationtext.TextColor = Color.FromHex("#97979f");

            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Image)vipnum.Children[1]).IsVisible = false;
            ((Image)userID.Children[1]).IsVisible = false;
            ((Image)approach.Children[1]).IsVisible = false;
            ((Image)chatpop.Children[1]).IsVisible = false;
            ((Image)regulation.Children[1]).IsVisible = false;
        }

        // 直接跳转头像框
        public void DisplayMyHeadPage()
        {
            // Produces the same visible state as `UserHead_Tapped` but can be called from outside
            // the class. With no `sender`, it shows the indicator through the `userhead` field
            // directly.
            vipnumDetail.IsVisible = false;
            userheadDetail.IsVisible = true;
            userIDDetail.IsVisible = false;
            approachDetail.IsVisible = false;
            chatpopDetail.IsVisible = false;
            regulationDetail.IsVisible = false;

            vipnumtext.TextColor = Color.FromHex("#97979f");
            userheadtext.TextColor = Color.FromHex("#141418");
            userIDtext.TextColor = Color.FromHex("#97979f");
            approachtext.TextColor = Color.FromHex("#97979f");
            chatpoptext.TextColor = Color.FromHex("#97979f");
            regulationtext.TextColor = Color.FromHex("#97979f");

            ((Image)userhead.Children[1]).IsVisible = true;
            ((Image)vipnum.Children[1]).IsVisible = false;
            ((Image)userID.Children[1]).IsVisible = false;
            ((Image)approach.Children[1]).IsVisible = false;
            ((Image)chatpop.Children[1]).IsVisible = false;
            ((Image)regulation.Children[1]).IsVisible = false;
        }

        // 展示ID名片框
        private void UserID_Tapped(object sender, EventArgs e)
        {
            // `sender` is expected to be the `userID` header; the other five headers are reset by
            // name.
            vipnumDetail.IsVisible = false;
            userheadDetail.IsVisible = false;
            userIDDetail.IsVisible = true;
            approachDetail.IsVisible = false;
            chatpopDetail.IsVisible = false;
            regulationDetail.IsVisible = false;

            vipnumtext.TextColor = Color.FromHex("#97979f");
            userheadtext.TextColor = Color.FromHex("#97979f");
            userIDtext.TextColor = Color.FromHex("#141418");
            approachtext.TextColor = Color.FromHex("#97979f");
            chatpoptext.TextColor = Color.FromHex("#97979f");
            regulationtext.TextColor = Color.FromHex("#97979f");

            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Image)vipnum.Children[1]).IsVisible = false;
            ((Image)userhead.Children[1]).IsVisible = false;
            ((Image)approach.Children[1]).IsVisible = false;
            ((Image)chatpop.Children[1]).IsVisible = false;
            ((Image)regulation.Children[1]).IsVisible = false;
        }

        // 直接跳转名片框
        public void DisplayMyCardPage()
        {
            // Same result as `UserID_Tapped`, but public and not tied to a tap, so the indicator
            // is set on the `userID` field.
            vipnumDetail.IsVisible = false;
            userheadDetail.IsVisible = false;
            userIDDetail.IsVisible = true;
            approachDetail.IsVisible = false;
            chatpopDetail.IsVisible = false;
            regulationDetail.IsVisible = false;

            vipnumtext.TextColor = Color.FromHex("#97979f");
            userheadtext.TextColor = Color.FromHex("#97979f");
            userIDtext.TextColor = Color.FromHex("#141418");
            approachtext.TextColor = Color.FromHex("#97979f");
            chatpoptext.TextColor = Color.FromHex("#97979f");
            regulationtext.TextColor = Color.FromHex("#97979f");

            ((Image)userID.Children[1]).IsVisible = true;
            ((Image)vipnum.Children[1]).IsVisible = false;
            ((Image)userhead.Children[1]).IsVisible = false;
            ((Image)approach.Children[1]).IsVisible = false;
            ((Image)chatpop.Children[1]).IsVisible = false;
            ((Image)regulation.Children[1]).IsVisible = false;
        }

        // 展示入场特效
        private void Approach_Tapped(object sender, EventArgs e)
        {
            // Shows the `approachDetail` panel and marks the `approach` header the same way as the
            // other tab handlers.
            vipnumDetail.IsVisible = false;
            userheadDetail.IsVisible = false;
            userIDDetail.IsVisible = false;
            approachDetail.IsVisible = true;
            chatpopDetail.IsVisible = false;
            regulationDetail.IsVisible = false;

            vipnumtext.TextColor = Color.FromHex("#97979f");
            userheadtext.TextColor = Color.FromHex("#97979f");
            userIDtext.TextColor = Color.FromHex("#97979f");
            approachtext.TextColor = Color.FromHex("#141418");
            chatpoptext.TextColor = Color.FromHex("#97979f");
            regulationtext.TextColor = Color.FromHex("#97979f");

            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Image)vipnum.Children[1]).IsVisible = false;
            ((Image)userhead.Children[1]).IsVisible = false;
            ((Image)userID.Children[1]).IsVisible = false;
            ((Image)chatpop.Children[1]).IsVisible = false;
            ((Image)regulation.Children[1]).IsVisible = false;
        }

        // 展示聊天气泡
        private void ChatPop_Tapped(object sender, EventArgs e)
        {
            // Same pattern for the `chatpop` tab: its panel shown, its label dark, its indicator
            // alone visible.
            vipnumDetail.IsVisible = false;
            userheadDetail.IsVisible = false;
            userIDDetail.IsVisible = false;
            approachDetail.IsVisible = false;
            chatpopDetail.IsVisible = true;
            regulationDetail.IsVisible = false;

            vipnumtext.TextColor = Color.FromHex("#97979f");
            userheadtext.TextColor = Color.FromHex("#97979f");
            userIDtext.TextColor = Color.FromHex("#97979f");
            approachtext.TextColor = Color.FromHex("#97979f");
            chatpoptext.TextColor = Color.FromHex("#141418");
            regulationtext.TextColor = Color.FromHex("#97979f");

            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Image)vipnum.Children[1]).IsVisible = false;
            ((Image)userhead.Children[1]).IsVisible = false;
            ((Image)userID.Children[1]).IsVisible = false;
            ((Image)approach.Children[1]).IsVisible = false;
            ((Image)regulation.Children[1]).IsVisible = false;
        }

        // 展示会员规则
        private void Regulation_Tapped(object sender, EventArgs e)
        {
            // Same pattern for the `regulation` tab. Each of the six tab handlers follows this
            // pattern, so adding a tab means adding a line to every handler and to both `Display`
            // methods.
            vipnumDetail.IsVisible = false;
            userheadDetail.IsVisible = false;
            userIDDetail.IsVisible = false;
            approachDetail.IsVisible = false;
            chatpopDetail.IsVisible = false;
            regulationDetail.IsVisible = true;

            vipnumtext.TextColor = Color.FromHex("#97979f");
            userheadtext.TextColor = Color.FromHex("#97979f");
            userIDtext.TextColor = Color.FromHex("#97979f");
            approachtext.TextColor = Color.FromHex("#97979f");
            chatpoptext.TextColor = Color.FromHex("#97979f");
            regulationtext.TextColor = Color.FromHex("#141418");

            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Image)vipnum.Children[1]).IsVisible = false;
            ((Image)userhead.Children[1]).IsVisible = false;
            ((Image)userID.Children[1]).IsVisible = false;
            ((Image)approach.Children[1]).IsVisible = false;
            ((Image)chatpop.Children[1]).IsVisible = false;
        }


        #region 开关
        /// <summary>
        /// Bound as a tap handler but performs no action.
        /// </summary>
        private void OFF_Tapped(object sender, EventArgs e)
        {
        }
        #endregion


        #region 关闭
        /// <summary>
        /// Forwards to the platform implementation of `IWPF` resolved through `DependencyService`,
        /// passing this page and the window title "我的设置" (my settings) along with the two flags.
        /// </summary>
        private void BtnMin(object sender, EventArgs e)
        {
            //最小化
            DependencyService.Get<IWPF>().Mini("我的设置", this, true, false);
        }
        /// <summary>
        /// Same target and arguments as `BtnMin`, but asks the platform implementation to close the
        /// window instead of minimising it.
        /// </summary>
        private void BtnClose(object sender, EventArgs e)
        {
            //关闭
            DependencyService.Get<IWPF>().Close("我的设置", this, true, false);
        }
        #endregion
        /// <summary>
        /// Bound as a tap handler but performs no action.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }


        #region vip
        /// <summary>
        /// Two-way toggle between the `vipDel` and `godDel` sections. The chosen pill gets a purple
        /// background with white text, the other a light background with purple text. `God_Tapped`
        /// writes the exact inverse, so the two pills always stay complementary.
        /// </summary>
        private void VIP_Tapped(object sender, EventArgs e)
        {
            vipDel.IsVisible = true;
            godDel.IsVisible = false;
            vip.BackgroundColor = Color.FromHex("#7863FF");
            god.BackgroundColor = Color.FromHex("#f4f6fa");
            ((Label)vip.Children[0]).TextColor = Color.FromHex("#ffffff");
            ((Label)god.Children[0]).TextColor = Color.FromHex("#7863FF");

        }

        /// <summary>
        /// Inverse of `VIP_Tapped`: shows `godDel` and gives the purple styling to the `god` pill.
        /// </summary>
        private void God_Tapped(object sender, EventArgs e)
        {
            vipDel.IsVisible = false;
            godDel.IsVisible = true;
            vip.BackgroundColor = Color.FromHex("#f4f6fa");
            god.BackgroundColor = Color.FromHex("#7863FF");
            ((Label)vip.Children[0]).TextColor = Color.FromHex("#7863FF");
            ((Label)god.Children[0]).TextColor = Color.FromHex("#ffffff");
        }


        // 头像框
        private void UserIconList_Tapped(object sender, EventArgs e)
        {
            // Each head-frame card is a `Frame` whose first child is a `StackLayout` holding the
            // `CachedImage` at index 0 and an inner `StackLayout` at index 1. All the casts here
            // depend on that tree.
            Frame Fram = (Frame)sender;
            StackLayout stackLayout = (StackLayout)((StackLayout)((Frame)sender).Children[0]).Children[1];
            FFImageLoading.Forms.CachedImage image = (FFImageLoading.Forms.CachedImage)((StackLayout)((Frame)sender).Children[0]).Children[0];
            // Resets every card in `UserIconList`: white border, label 1 shown, label 2 hidden.
            // This runs before the tapped card gets its highlight border, so only that card keeps
            // it.
            foreach (Frame item in UserIconList.Children)
            {
                item.BorderColor = Color.White;
                ((Label)((StackLayout)((StackLayout)item.Children[0]).Children[1]).Children[1]).IsVisible = true;
                ((Label)((StackLayout)((StackLayout)item.Children[0]).Children[1]).Children[2]).IsVisible = false;
            }
            Fram.BorderColor = Color.FromHex("#818DFF");

            // The `ToString` text of the image source has its "Uri: " prefix removed to recover
            // the plain address, which is kept in `headframeurl`.
            headframeurl = image.Source.ToString().Replace("Uri: ", "");
            // One specific image address hides the `userBImg` overlay and any other address shows
            // it. The preview's `Source` is assigned in both cases.
            if (headframeurl == "https://res.example/img/VV0.png")
            {
                userBImg.IsVisible = false;
            }
            else
            {
                userBImg.IsVisible = true;
            }
            userBImg.Source = image.Source;

            // The card's `vipcount` label holds the level it needs, and `int.Parse` throws if that
            // text is not an integer. Example: `vipcount` 3 with `vip_level` 2 gives 3 > 2, so the
            // button turns grey with "尚未解锁" (not yet unlocked). With `vip_level` 3 the test fails
            // and the button turns purple with "确认使用" (confirm use).
            int vipcounts = int.Parse(((Label)Fram.FindByName("vipcount")).Text);
            if (vipcounts > vip_level)
            {
                btnHead.Text = "尚未解锁";
                btnHead.TextColor = Color.FromHex("#9F9F9F");
                frameHeadBtn.BorderColor = Color.FromHex("#9F9F9F");
            }
            else
            {
                btnHead.Text = "确认使用";
                btnHead.TextColor = Color.FromHex("#7863FF");
                frameHeadBtn.BorderColor = Color.FromHex("#7863FF");
            }
        }
        #endregion


        #region god
        /// <summary>
        /// Counterpart of `UserIconList_Tapped` for the god list. It assumes the same card tree but
        /// resets `User2IconList` and gates on a bill count instead of a VIP level.
        /// </summary>
        private void User2IconList_Tapped(object sender, EventArgs e)
        {
            Frame Fram = (Frame)sender;
            StackLayout stackLayout =
                (StackLayout)((StackLayout)((Frame)sender).Children[0]).Children[1];
            FFImageLoading.Forms.CachedImage image =
                (FFImageLoading.Forms.CachedImage)((StackLayout)((Frame)sender).Children[0]).Children[0];
            foreach (Frame item in User2IconList.Children)
            {
                item.BorderColor = Color.White;

                ((Label)((StackLayout)((StackLayout)item.Children[0]).Children[1]).Children[1]).IsVisible = true;
                ((Label)((StackLayout)((StackLayout)item.Children[0]).Children[1]).Children[2]).IsVisible = false;
            }
            Fram.BorderColor = Color.FromHex("#818DFF");
            headframeurl = image.Source.ToString().Replace("Uri: ", "");
            // The god list has its own image address that hides the `userBImg` overlay; every
            // other address shows it.
            if (headframeurl == "https://res.example/img/god0.png")
            {
                userBImg.IsVisible = false;
            }
            else
            {
                userBImg.IsVisible = true;
            }
            userBImg.Source = image.Source;

            // Example: `billcount` 10 with `bill_count` 10 gives 10 > 10 false, so the frame is
            // usable. With `bill_count` 9 it is locked.
            int billcounts = int.Parse(((Label)Fram.FindByName("billcount")).Text);
            if (billcounts > bill_count)
            {
                btnHead.Text = "尚未解锁";
                btnHead.TextColor = Color.FromHex("#9F9F9F");
                frameHeadBtn.BorderColor = Color.FromHex("#9F9F9F");
            }
            else
            {
                btnHead.Text = "确认使用";
                btnHead.TextColor = Color.FromHex("#7863FF");
                frameHeadBtn.BorderColor = Color.FromHex("#7863FF");
            }
        }
        #endregion


        /// <summary>
        /// Resets the `UserIconList` cards like the handlers above, then does the opposite on the
        /// tapped card: hides label 1 and shows label 2. It updates the preview image but leaves
        /// `headframeurl` and the confirm button untouched.
        /// </summary>
        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            Frame Fram = (Frame)sender;
            StackLayout stackLayout = (StackLayout)((StackLayout)((Frame)sender).Children[0]).Children[1];
            FFImageLoading.Forms.CachedImage image = (FFImageLoading.Forms.CachedImage)((StackLayout)((Frame)sender).Children[0]).Children[0];
            foreach (Frame item in UserIconList.Children)
            {
                item.BorderColor = Color.White;
                ((Label)((StackLayout)((StackLayout)item.Children[0]).Children[1]).Children[1]).IsVisible = true;
                ((Label)((StackLayout)((StackLayout)item.Children[0]).Children[1]).Children[2]).IsVisible = false;
            }
            Fram.BorderColor = Color.FromHex("#818DFF");
            ((Label)stackLayout.Children[1]).IsVisible = false;
            ((Label)stackLayout.Children[2]).IsVisible = true;
            userBImg.Source = image.Source;
        }


        #region 视图切换
        /// <summary>
        /// Same two-pill toggle as `VIP_Tapped`, applied to the `vipcardDel`/`godcardDel` sections
        /// and the `vipcard`/`godcard` pills. `GodCard_Tapped` writes the inverse.
        /// </summary>
        private void VIPCard_Tapped(object sender, EventArgs e)
        {
            vipcardDel.IsVisible = true;
            godcardDel.IsVisible = false;
            vipcard.BackgroundColor = Color.FromHex("#7863FF");
            godcard.BackgroundColor = Color.FromHex("#f4f6fa");
            ((Label)vipcard.Children[0]).TextColor = Color.FromHex("#ffffff");
            ((Label)godcard.Children[0]).TextColor = Color.FromHex("#7863FF");
        }

        /// <summary>
        /// Inverse of `VIPCard_Tapped`: the god card section is shown and its pill styled as
        /// selected.
        /// </summary>
        private void GodCard_Tapped(object sender, EventArgs e)
        {
            vipcardDel.IsVisible = false;
            godcardDel.IsVisible = true;
            vipcard.BackgroundColor = Color.FromHex("#f4f6fa");
            godcard.BackgroundColor = Color.FromHex("#7863FF");
            ((Label)vipcard.Children[0]).TextColor = Color.FromHex("#7863FF");
            ((Label)godcard.Children[0]).TextColor = Color.FromHex("#ffffff");
        }

        /// <summary>
        /// Shows `vipchatpopDel`, hides `godchatpopDel` and gives the `vipchatpop` pill the
        /// selected purple styling, while the `godchatpop` pill returns to the unselected light
        /// look.
        /// </summary>
        private void VIPChatPop_Tapped(object sender, EventArgs e)
        {
            vipchatpopDel.IsVisible = true;
            godchatpopDel.IsVisible = false;
            vipchatpop.BackgroundColor = Color.FromHex("#7863FF");
            godchatpop.BackgroundColor = Color.FromHex("#f4f6fa");
            ((Label)vipchatpop.Children[0]).TextColor = Color.FromHex("#ffffff");
            ((Label)godchatpop.Children[0]).TextColor = Color.FromHex("#7863FF");
        }

        #endregion

    }
}
