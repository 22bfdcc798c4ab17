/*
 * Shares content to WeChat, WeChat Moments or QQ through an IShareToFriends service taken from the
 * DependencyService. Callers set the public properties before showing the popup. Each channel tap
 * runs ShareToChannel, which may upload the screenshot bytes first. It then either hands an image
 * straight to the SDK or asks UserService for a link or command to share. The SDK answers through
 * ShareBackEvent, which ShareBack handles only while the page is shown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FFImageLoading.Transformations;
using Plugins.Toast;
using Plugins.Toast.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Voice.Helpers;
using Voice.Interface;
using Voice.Models;
using Voice.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SharePopPage : PopupPage
    {
        private IShareToFriends shareSDK;
        /// <summary>
        /// Raw screenshot data, uploaded only while ScreenShotPathURL is empty; the returned URL is
        /// kept in that property, so later taps skip the upload.
        /// </summary>
        public byte[] ScreenShotBytes;

        public SharePopPage ()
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
        /// Defaults to a share with title, content and small image; only ImageOnly takes the
        /// separate early-return path in ShareToChannel.
        /// </summary>
        ShareFriendHelper.ShareContentType _ContentType = ShareFriendHelper.ShareContentType.TitleContentSmallImage;

        public ShareFriendHelper.ShareContentType ContentType { get => _ContentType; set => _ContentType = value; }

        /// <summary>
        /// Raised by ShareBack with the SDK's success flag, after any reward update.
        /// </summary>
        public EventHandler<Boolean> ShareResult;

        protected override void OnAppearing()
        {
            // The SDK is resolved the first time the page appears and subscribed each time, as
            // OnDisappearing unsubscribes. Removing the handler before adding it keeps ShareBack
            // from being attached twice.
            if (shareSDK == null)
            {
                shareSDK = DependencyService.Get<IShareToFriends>();
            }
            shareSDK.ShareBackEvent -= ShareBack;
            shareSDK.ShareBackEvent += ShareBack;
        }

        protected override void OnDisappearing()
        {
            shareSDK.ShareBackEvent -= ShareBack;
        }

        public void Toast(String Info, ToastLength Duration = ToastLength.Short)
        {
            // A null message shows nothing.
            if (Info != null)
            {
                CrossToastPopUp.Current.ShowToastSuccess(Info, Duration);
            }
        }

        async void Wechat_Tapped(object sender, EventArgs e)
        {
            await this.ShareToChannel(ShareFriendHelper.ShareChannel.Wechat);
        }

        async void Friends_Tapped(object sender, EventArgs e)
        {
            await ShareToChannel(ShareFriendHelper.ShareChannel.WechatMoments);
        }

        async void QQ_Tapped(object sender, EventArgs e)
        {
            await ShareToChannel(ShareFriendHelper.ShareChannel.QQ);
        }

        void CancelLayout_Tapped(object sender, EventArgs e)
        {
            // Pops every popup on the stack, not only this page.
            PopupNavigation.Instance.PopAllAsync();
        }

        void ShareBack(Boolean isSuccess, String platform)
        {
            Console.WriteLine("-------------ShareBack:" + isSuccess.ToString());
            if (isSuccess) {
                // Rewards are updated only for a successful share, before subscribers of
                // ShareResult are told.
                new RewardService().updateRewardNum();
            }
            this.ShareResult?.Invoke(this, isSuccess);
        }

        async Task ShareToChannel(ShareFriendHelper.ShareChannel shareChannel)
        {
            // Taps within 1000 ms of the last one are turned away with a toast before the loading
            // mask appears, so nothing needs hiding here.
            if (Helper.IsFastClick(1000))
            {
                Toast("点击太快了");
                return;
            }

            IUserDialogs Dialogs = UserDialogs.Instance;
            Dialogs.ShowLoading(null, MaskType.Clear);

            if (String.IsNullOrEmpty(ScreenShotPathURL) && ScreenShotBytes != null && ScreenShotBytes.Length > 0)
            {
                ScreenShotPathURL = await Helper.GetCurrentScreenShotUploadUrl(ScreenShotBytes);
                // An empty upload URL ends the share; the mask is hidden first because every exit
                // after ShowLoading must clear it.
                if (ScreenShotPathURL == "")
                {
                    Dialogs.HideLoading();
                    return;
                }
            }

            if (ContentType == ShareFriendHelper.ShareContentType.ImageOnly) 
            {
                if (shareChannel == ShareFriendHelper.ShareChannel.Wechat || shareChannel == ShareFriendHelper.ShareChannel.WechatMoments)
                {
                    // On Android, the WeChat channels get a server URL for the posted base64 image
                    // in the fourth argument; every other case passes the base64 text itself in
                    // that slot.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        String linkURL = "";
                        linkURL = await new MatchService().PostImageBase64ToServer(ImageOnlyBase64);
                        shareSDK.ShowShareUI("", "", "", linkURL, "", shareChannel.ToString(), false);
                    }
                    else
                    {
                        shareSDK.ShowShareUI("", "", "", ImageOnlyBase64, "", shareChannel.ToString(), false);
                    }
                }
                else
                {
                    shareSDK.ShowShareUI("", "", "", ImageOnlyBase64, "", shareChannel.ToString(), false);
                }
                
                Dialogs.HideLoading();
                return;
            }

            // The screenshot URL and deep link are URL-encoded before sending, and the channel is
            // sent as its integer enum value.
            ShareFriendDynamicTapData urldata = await new UserService().GetDynamicShareTapUrl(Helper.UrlEncode(ScreenShotPathURL), Helper.UrlEncode(Dlink), UID, ShareType, ShareTitle, (int)shareChannel, true);
           
            Dialogs.HideLoading();
            // A null response ends silently, since the mask is already hidden.
            if (urldata == null)
                return;
            if (urldata.rtype == "link")
            {
                // A tick count is appended as t1, joined with & when the link already has a query:
                // "a/b?x=1" becomes "a/b?x=1&t1=<ticks>" and "a/b" becomes "a/b?t1=<ticks>". The
                // same link goes in as both link arguments.
                string _Dlink = urldata.content.IndexOf('?') >= 0 ? urldata.content + "&t1=" + DateTime.Now.Ticks.ToString() : urldata.content + "?t1=" + DateTime.Now.Ticks.ToString();
                shareSDK.ShowShareUI(ShareTitle, _Dlink, ShareContent, ShareMediaImageUrl, _Dlink, shareChannel.ToString(), false);
            }
            else if (urldata.rtype == "cmd")
            {
                var data = new Dictionary<string, string>
                {
                    ["CTitle"] = "微信好友分享",
                    ["Text"] = urldata.content,
                    ["Name"] = shareChannel.ToString()
                };

                // The alert popup is pushed without awaiting it; any other rtype value shares
                // nothing.
                _ = Navigation.PushPopupAsync(new AlertPopPage("CopyAlert", data));
            }
        }
    }
}
