/*
 * Popup page that shares the current match to WeChat, WeChat Moments or QQ, or hands the match
 * room to a chat picker. Each channel tap runs ShareToChannel, which throttles repeat taps, shows
 * a loading mask and uploads ScreenShotBytes when no screenshot URL is set yet. Image-only content
 * is passed straight to the platform share service; any other content type first asks the server
 * for share data, then shares a link or shows a copy popup. The platform service reports the
 * outcome back through ShareBack, which is hooked in OnAppearing and unhooked in OnDisappearing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Acr.UserDialogs;
using Plugins.Toast;
using Plugins.Toast.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;

using Voice.Models;
using Voice.Services;
using Voice.Helpers;
using Voice.Interface;
using FFImageLoading.Forms;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchSharePopPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Resolved from DependencyService in OnAppearing; ShareToChannel and OnDisappearing use it
        /// without a null check, so they rely on OnAppearing having run first.
        /// </summary>
        IShareToFriends shareSDK;
        /// <summary>
        /// Uploaded only while ScreenShotPathURL is empty and this array is non-empty; the returned
        /// URL is stored, so later taps reuse it instead of uploading again.
        /// </summary>
        public byte[] ScreenShotBytes = null;
        /// <summary>
        /// Raised from ShareBack with this page as sender and the success flag, on failure as well
        /// as on success.
        /// </summary>
        public EventHandler<bool> ShareResult;

        public MatchSharePopPage()
        {
            InitializeComponent();
        }

        public string ShareTitle { get; set; }
        public string ShareContent { get; set; }
        public string ShareMediaImageUrl { get; set; }
        public string ScreenShotPathURL { get; set; }
        public string ImageOnlyBase64 { get; set; }
        public string Dlink { get; set; }
        public string UID { get; set; }
        public ShareFriendHelper.ShareFriendType ShareType { get; set; }
        /// <summary>
        /// The default is not ImageOnly, so unless a caller changes it, ShareToChannel takes the
        /// server-driven link path.
        /// </summary>
        private ShareFriendHelper.ShareContentType _ContentType = ShareFriendHelper.ShareContentType.TitleContentSmallImage;
        public ShareFriendHelper.ShareContentType ContentType
        {
            get { return _ContentType; }
            set { _ContentType = value; }
        }

        public MatchRoom MatchRoomData { set; get; }

        protected override void OnAppearing()
        {
            if (shareSDK == null)
            {
                shareSDK = DependencyService.Get<IShareToFriends>();
            }
            // Subscribed each time the page appears, as OnDisappearing unsubscribes. Removing the
            // handler before adding it keeps a single subscription if this service instance was
            // already hooked.
            shareSDK.ShareBackEvent -= ShareBack;
            shareSDK.ShareBackEvent += ShareBack;
        }

        protected override void OnDisappearing()
        {
            shareSDK.ShareBackEvent -= ShareBack;
        }

        public void Toast(string Info, ToastLength Duration = ToastLength.Short)
        {
            // A null message shows no toast.
            if (Info != null)
            {
                CrossToastPopUp.Current.ShowToastSuccess(Info, Duration);
            }
        }

        async void Wechat_Tapped(object sender, EventArgs e)
        {
            await  ShareToChannel(Helpers.ShareFriendHelper.ShareChannel.Wechat);
        }

        async void Friends_Tapped(object sender, EventArgs e)
        {
            await ShareToChannel(Helpers.ShareFriendHelper.ShareChannel.WechatMoments);
        }

        async void QQ_Tapped(object sender, EventArgs e)
        {
            await ShareToChannel(Helpers.ShareFriendHelper.ShareChannel.QQ);
        }

        void CancelLayout_Tapped(object sender, EventArgs e)
        {
            // Closes every open popup, not only this one; the returned task is not awaited.
            PopupNavigation.Instance.PopAllAsync();
        }

        //分享返回
        private void ShareBack(bool isSuccess, string platform)
        {
            // Runs when the share service raises ShareBackEvent, so it only fires while the page
            // is shown.
            Console.WriteLine("-------------ShareBack:" + isSuccess.ToString());
            if (isSuccess)
            {
                //分享成功进行奖励
                new RewardService().updateRewardNum();
            }
            if (ShareResult != null)
            {
                ShareResult(this, isSuccess);
            }
        }

        //分享Channel
        private async Task ShareToChannel(ShareFriendHelper.ShareChannel shareChannel)
        {
            //防多次点击(针对不同屏幕)
            if (Helper.IsFastClick(1000))
            {
                // Returns before the loading mask is shown, so there is nothing to hide.
                Toast("点击太快了");
                return;
            }

            var Dialogs = Acr.UserDialogs.UserDialogs.Instance;
            Dialogs.ShowLoading(null, MaskType.Black);

            if (string.IsNullOrEmpty(ScreenShotPathURL) && ScreenShotBytes != null && ScreenShotBytes.Length != 0)
            {
                ScreenShotPathURL = await Helper.GetCurrentScreenShotUploadUrl(ScreenShotBytes);
                // An empty URL from the upload ends the share here, with the mask removed and
                // nothing sent.
                if (ScreenShotPathURL == "")
                {
                    Dialogs.HideLoading();
                    return;
                }
            }
            if (ContentType == ShareFriendHelper.ShareContentType.ImageOnly)
            {
                // On Android, WeChat and Moments get a URL from posting the base64 image to the
                // server; every other channel and platform gets the base64 text itself in the
                // image argument.
                if (shareChannel == ShareFriendHelper.ShareChannel.Wechat || shareChannel == ShareFriendHelper.ShareChannel.WechatMoments)
                {
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        string imageUrl = "";
                        imageUrl = await new MatchService().PostImageBase64ToServer(ImageOnlyBase64);

                        shareSDK.ShowShareUI("", "", "", imageUrl, "", shareChannel.ToString(), false);
                        Dialogs.HideLoading();
                        return;
                    }
                }
                shareSDK.ShowShareUI("", "", "", ImageOnlyBase64, "", shareChannel.ToString(), false);
                Dialogs.HideLoading();
                return;
            }
            // The screenshot URL and deep link are URL-encoded, and the channel is sent as its
            // integer value.
            ShareFriendDynamicTapData sfdd = await new UserService().GetDynamicShareTapUrl(
            Helper.UrlEncode(ScreenShotPathURL), Helper.UrlEncode(Dlink), UID, ShareType, ShareTitle, (int)shareChannel, true);


            Dialogs.HideLoading();
            // The mask is already hidden, so a null reply just ends the share silently.
            if (sfdd == null)
            {
                return;
            }
            if (sfdd.rtype == "link")
            {

                string link_h5 = sfdd.content.IndexOf('?') >= 0 ? sfdd.content + "&t1=" + DateTime.Now.Ticks.ToString() : sfdd.content + "?t1=" + DateTime.Now.Ticks.ToString();
                shareSDK.ShowShareUI(ShareTitle, link_h5, ShareContent, ShareMediaImageUrl, link_h5, shareChannel.ToString(), false);
            }
            else if (sfdd.rtype == "cmd")
            {
                //弹窗显示出来
                Dictionary<string, string> AlertParams = new Dictionary<string, string>(){
                    { "CTitle", "微信好友分享" },
                    { "Text",sfdd.content },
                    { "Name",shareChannel.ToString() }
                };

                // Any rtype other than link or cmd does nothing. For cmd, the content is shown in
                // a copy popup instead of being shared, and the push is not awaited.
                Navigation.PushPopupAsync(new AlertPopPage("CopyAlert", AlertParams), true);
            }

        }

        private void MatchChat_Tapped(object sender, EventArgs e)
        {

            // Pushes the chat picker with the room data onto the page navigation, then closes all
            // popups; neither call is awaited.
            Navigation.PushAsync(new MatchChatSelectPage(MatchRoomData));
            PopupNavigation.Instance.PopAllAsync();
        }
    }
}
