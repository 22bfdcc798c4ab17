/*
 * Hosts the match screen's hybrid web view and acts as the native side of its script bridge. The
 * constructor loads one of two web addresses carrying the access token, the version code and a
 * per-instance tick value, then registers one action callback; for each string message from the
 * page, the callback runs the first branch whose marker matches. The branches push native pages
 * (some resolved by type name through ResolvePageType), open share popups, save images, add
 * calendar events, launch another app, start payments or reward videos, and report back by
 * evaluating script functions such as payResult and videoResult. Payment spans two steps: the pay=
 * message stores the static matchProduct and runs the bill command, and the PAY_MATCH_RESULT
 * subscription made in OnAppearing later reads matchProduct to decide how to report the outcome.
 * ShowRewardVideo picks the Union or GDT provider from viewModelReward.AdType and from Configs,
 * and falls back to Union when GDT reports an error.
 */
using Acr.UserDialogs;
using ImageCircle.Forms.Plugin.Abstractions;
using Newtonsoft.Json;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchPage : ContentPage
    {
        /// <summary>
        /// Supplies billCommand and the cached UserData whose user_id is passed to share popups and
        /// chat pages.
        /// </summary>
        MatchViewModel viewModel;
        /// <summary>
        /// Holds AdType, which ShowRewardVideo uses to choose the ad provider, plus the getConifg
        /// and clickReward commands.
        /// </summary>
        RewardVideoViewModel viewModelReward;
        /// <summary>
        /// Static, so every MatchPage instance shares it: the pay= message writes it and the
        /// PAY_MATCH_RESULT handler reads it later, which requires a pay= message to have arrived
        /// before any payment result.
        /// </summary>
        public static MatchProduct matchProduct;
        /// <summary>
        /// Captured once from DateTime.Now.Ticks and sent as tt, so each page instance requests a
        /// distinct address.
        /// </summary>
        long urlTicket;
        /// <summary>
        /// Version code from ICommonTools, appended as ver to every loaded address; it stays 0 when
        /// the lookup throws.
        /// </summary>
        int ver;
        /// <summary>
        /// Kept in a field so ShowRewardVideo can detach and reattach this page's handlers on the
        /// same provider object.
        /// </summary>
        Interface.IUnionMedia unionMedia;
        /// <summary>
        /// Same role as unionMedia for the GDT provider; GdtMediaAD_RewardError can switch from it
        /// to Union.
        /// </summary>
        Interface.IGDTMedia gdtMediaAD;
        /// <summary>
        /// Set from the showrewardvideo message and sent in click reports; provider selection reads
        /// viewModelReward.AdType, not this field.
        /// </summary>
        public int ad_type;
        /// <summary>
        /// Transaction id of the current reward video: either a 14-digit local timestamp or the id
        /// sent by the page. It is passed to the provider as extra info, sent in click reports and
        /// reused by the GDT error fallback.
        /// </summary>
        public string ad_trans_id = "";
        /// <summary>
        /// Starts as an empty AdConfigs and is replaced by each showrewardvideo message;
        /// ShowRewardVideo looks up placement ids in its data list.
        /// </summary>
        public AdConfigs Configs = new Models.AdConfigs();
        public MatchPage()
        {
            viewModel = new MatchViewModel();
            viewModelReward = new RewardVideoViewModel();


            // Taken before the address is built, so the same tt value identifies this instance for
            // its whole lifetime.
            urlTicket = DateTime.Now.Ticks;
            InitializeComponent();
            // Status bar styling is posted to the main thread here and repeated in OnAppearing, so
            // returning from another page restores it.
            if (Device.RuntimePlatform == Device.Android)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Page mPage = Application.Current.MainPage;

                    IStatusBarStyleManager statusversy
                        = DependencyService.Get<IStatusBarStyleManager>();
                    statusversy.SetDarkTheme();
                });

            }
            if (Device.RuntimePlatform == Device.iOS)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Requires the application's main page to be a NavigationPage; with any other
                    // page the as cast yields null and setting BarBackgroundColor throws.
                    NavigationPage page = Application.Current.MainPage as NavigationPage;
                    IStatusBarStyleManager statusversy
                                = DependencyService.Get<IStatusBarStyleManager>();
                    page.BarBackgroundColor = Color.White;
                    statusversy.SetLightTheme();
                });
            }
            NavigationPage.SetHasNavigationBar(this, true);
            // Any exception from GetVersionCode is swallowed, which leaves ver at 0 in the query
            // strings below.
            try
            {
                ver = DependencyService.Get<ICommonTools>().GetVersionCode();
            }

            catch (Exception) { }
            // Settings.VerStatus chooses between the two web addresses; both carry token, ver and
            // tt in the same order.
            if (!Helpers.Settings.VerStatus)
            {
                hybridWebView.Uri = "https://res.match-assets.example/match/tmp/match20210105.html?token=" + Helpers.Settings.AccessToken + "&ver=" + ver.ToString() + "&tt=" + urlTicket.ToString();
            }
            else
            {
                hybridWebView.Uri = "https://voice.match-site.example/matchwebnew/index.html#/?token=" + Helpers.Settings.AccessToken + "&ver=" + ver.ToString() + "&tt=" + urlTicket.ToString();
            }
            hybridWebView.Token = Voice.Helpers.Settings.AccessToken;
            // Sends the token to the script right away; HybridWebView_Navigated repeats the call
            // after every completed navigation.
            hybridWebView.Eval("setToken('" + Helpers.Settings.AccessToken + "')");
            // Each message is tested against the markers below in order, and only the first match
            // runs, since every branch ends with return; unmatched messages are ignored. Most
            // tests use IndexOf, so a marker may appear anywhere in the message, not only at its
            // start.
            hybridWebView.RegisterAction(data =>
            {
                // Messages judged by IsFastClick(400) to arrive too soon after the previous one
                // are dropped before any branch is tested.
                if (Helpers.Helper.IsFastClick(400))
                {
                    return;
                }
                // Requires an exact match after trimming, unlike the substring tests in the later
                // branches.
                if (data.Trim().Equals("opencs"))
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Navigation.PushAsync(new HelpChat());
                        try
                        {
                            // The tracking call sits in its own try because navigation has already
                            // been requested, and an analytics failure must not escape this
                            // callback.
                            System.Collections.Generic.Dictionary<string, string> dictionary = new Dictionary<string, string>
                                                {
                                                    {"page","index"}
                                                };
                            DependencyService.Get<ICommonTools>().UmengTrack("match", dictionary);
                        }
                        catch (Exception) { }
                    });


                    return;
                }
                // For openAD=target, a target starting with http opens in PosterPage; any other
                // value is treated as a type name and must pass ResolvePageType.
                if (data.IndexOf("openAD") >= 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // str[1] is the text between the first and second '='.
                        string[] str = data.Split('=');
                        PosterPage helpItemPage;

                        if (str[1] != null && str[1].StartsWith("http"))
                        {
                            helpItemPage = new PosterPage(str[1]);
                            Navigation.PushAsync(helpItemPage);
                        }
                        else
                        {
                            // Values shorter than five characters cannot name a page type here and
                            // are ignored.
                            if (str[1].Length < 5)
                            {
                                return;
                            }
                            Type pageType = ResolvePageType(str[1]);
                            if (pageType == null)
                            {
                                return;
                            }
                            // Activator.CreateInstance needs a public parameterless constructor;
                            // ResolvePageType has already limited the type to a concrete Page in
                            // this assembly.
                            var item = Activator.CreateInstance(pageType);
                            Navigation.PushAsync((Page)item);
                        }
                    });


                    return;
                }
                // pay={json}: str[1] must deserialize to MatchProduct.
                if (data.IndexOf("pay=") >= 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        string[] str = data.Split('=');
                        if (str[1] == null)
                        {
                            return;
                        }
                        // Stored in the static field before the bill command runs, because the
                        // PAY_MATCH_RESULT handler reads credit_type, product_count and product_id
                        // from it.
                        matchProduct = JsonConvert.DeserializeObject<MatchProduct>(str[1]);

                        // The four product fields go to billCommand as strings; its outcome comes
                        // back through the PAY_MATCH_RESULT message handled in OnAppearing.
                        Dictionary<string, string> dictionary = new Dictionary<string, string>();
                        dictionary.Add("product_id", matchProduct.product_id.ToString());
                        dictionary.Add("product_count", matchProduct.product_count.ToString());
                        dictionary.Add("charge_type", matchProduct.charge_type.ToString());
                        dictionary.Add("credit_type", matchProduct.credit_type.ToString());
                        viewModel.billCommand.Execute(dictionary);
                    });
                    return;
                }
                //gotoGame|pubgmhd1106467070://
                if (data.IndexOf("gotoGame|") >= 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        string[] str = data.Split('|');
                        if (str[1] == null)
                        {
                            return;
                        }
                        string tenxLink = str[1].ToLower();
                        if (!tenxLink.StartsWith("pubgmhd1106467070://"))
                        {
                            tenxLink = "pubgmhd1106467070://" + "?" + (tenxLink.IndexOf("data=") == -1 ? "" : tenxLink.Substring(tenxLink.IndexOf("data=") + "data=".Length));
                        }
                        // When pullApp returns false, meaning the link could not be opened, a
                        // toast asks the user to install the game.
                        if (!DependencyService.Get<ICommonTools>().pullApp(tenxLink))
                        {
                            Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("请安装游戏");
                        };
                    });
                    return;
                }
                // Any message containing this marker opens the withdraw page and records a
                // tracking event with page PromotionWithdraw.
                if (data.IndexOf("gotoPromotionWithdraw") >= 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Navigation.PushAsync(new MatchPromotionWithdrawDepositPage());
                        try
                        {
                            System.Collections.Generic.Dictionary<string, string> dictionary = new Dictionary<string, string>
                                                    {
                                                        {"page","PromotionWithdraw"}
                                                    };
                            DependencyService.Get<ICommonTools>().UmengTrack("match", dictionary);
                        }
                        catch (Exception) { }
                    });
                    return;
                }
                // Only the marker matters here: the title, content, icon and link are fixed, and
                // the rest of the message is not read.
                if (data.IndexOf("sharecommon=") >= 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IUserDialogs userDialogs = UserDialogs.Instance;
                        // The loading indicator is shown and then hidden with no work in between.
                        userDialogs.ShowLoading(null, MaskType.Clear);
                        string localImageQrCodeURL = "";
                        string dlink = "https://www.match-site.example";
                        string ShareTitle = "[有人@我]免费参加吃鸡比赛，淘汰一人可获超高奖金";
                        string ShareContent = "人人都能打比赛，每日百场吃鸡比赛，在家轻松赚奖金，等你来战！";
                        Helpers.ShareFriendHelper.ShareFriendType shareFriendHelper = Helpers.ShareFriendHelper.ShareFriendType.MatchPage;
                        userDialogs.HideLoading();
                        SharePopPage sha = new SharePopPage
                        {
                            ShareTitle = ShareTitle,
                            ShareContent = ShareContent,
                            ShareMediaImageUrl = "https://res.match-assets.example/app/matchdownload/img/matchIcon02.png", //default
                            ScreenShotPathURL = localImageQrCodeURL,
                            Dlink = dlink,
                            UID = viewModel.UserData.user_id.ToString(),
                            ShareType = shareFriendHelper,
                        };
                        // 监听分享
                        sha.ShareResult += (object sender1, bool e1) =>
                        {
                        };
                        Navigation.PushPopupAsync(sha);
                    });
                    return;
                }
                // Same popup as sharecommon=, but the link comes from the message and the share
                // type is MatchPagePromotion.
                if (data.IndexOf("sharepromotion=") >= 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        string dlink = data.Replace("sharepromotion=", "");
                        if (string.IsNullOrEmpty(dlink))
                        {
                            return;
                        }

                        IUserDialogs userDialogs = UserDialogs.Instance;
                        userDialogs.ShowLoading(null, MaskType.Clear);
                        string localImageQrCodeURL = "";
                        string ShareTitle = "[有人@我]免费参加吃鸡比赛，淘汰一人可获超高奖金";
                        string ShareContent = "人人都能打比赛，每日百场吃鸡比赛，在家轻松赚奖金，等你来战！";
                        Helpers.ShareFriendHelper.ShareFriendType shareFriendHelper = Helpers.ShareFriendHelper.ShareFriendType.MatchPagePromotion;
                        userDialogs.HideLoading();
                        SharePopPage sha = new SharePopPage
                        {
                            ShareTitle = ShareTitle,
                            ShareContent = ShareContent,
                            ShareMediaImageUrl = "https://res.match-assets.example/app/matchdownload/img/matchIcon02.png", //default
                            ScreenShotPathURL = localImageQrCodeURL,
                            Dlink = dlink,
                            UID = viewModel.UserData.user_id.ToString(),
                            ShareType = shareFriendHelper,
                        };
                        // 监听分享
                        sha.ShareResult += (object sender1, bool e1) =>
                        {
                        };
                        Navigation.PushPopupAsync(sha);
                    });
                    return;
                }
                // sharepromotion_img===url===base64. The earlier "sharepromotion=" test does not
                // match this message, because "_img" sits between the name and the '='.
                if (data.IndexOf("sharepromotion_img=") >= 0)
                {
                    // Runs on a background task because the storage permission check is awaited;
                    // the popup itself is posted back to the main thread.
                    Task.Run(async () =>
                    {
                        var resValue = await Helpers.Helper.CheckPermissions(Permission.Storage);
                        if (resValue != PermissionStatus.Granted)
                        {
                            return;
                        }

                        data = data.Replace("sharepromotion_img===", "");
                        // Without a second "===" separator there is no image data, so nothing is
                        // shown.
                        if (data.IndexOf("===") == -1)
                        {
                            return;
                        }


                        string dataImageMediaUrl = data.Substring(0, data.IndexOf("==="));
                        string DataBase64 = data.Substring(data.IndexOf("===") + 3);

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IUserDialogs userDialogs = UserDialogs.Instance;
                            userDialogs.ShowLoading(null, MaskType.Clear);


                            string localImageQrCodureURL = "";

                            string dlink = "";

                            string ShareTitle = "";
                            string ShareContent = "";
                            Helpers.ShareFriendHelper.ShareFriendType shareFriendHelper = Helpers.ShareFriendHelper.ShareFriendType.MatchPagePromotion;

                            userDialogs.HideLoading();
                            // Image-only share: title, content and link are empty, and the popup
                            // gets the base64 data with ContentType ImageOnly.
                            SharePopPage sha = new SharePopPage
                            {
                                ShareTitle = ShareTitle,
                                ShareContent = ShareContent,
                                ShareMediaImageUrl = dataImageMediaUrl, //default
                                ScreenShotPathURL = localImageQrCodureURL,
                                ImageOnlyBase64 = DataBase64,
                                Dlink = dlink,
                                UID = viewModel.UserData.user_id.ToString(),
                                ShareType = shareFriendHelper,
                                ContentType = Helpers.ShareFriendHelper.ShareContentType.ImageOnly,
                            };
                            // 监听分享
                            sha.ShareResult += (object sender1, bool e1) =>
                            {
                            };
                            Navigation.PushPopupAsync(sha);
                        });
                    });
                    return;
                }
                if (data.IndexOf("SaveImageToAlbum=") >= 0)
                {
                    // Waits for storage permission off the main thread; when permission is not
                    // granted, nothing is saved and no toast appears.
                    Task.Run(async () =>
                    {
                        var resValue = await Helpers.Helper.CheckPermissions(Permission.Storage);
                        if (resValue != PermissionStatus.Granted)
                        {
                            return;
                        }


                        // Everything after the "SaveImageToAlbum===" prefix is taken as the base64
                        // image; blank data stops here.
                        data = data.Replace("SaveImageToAlbum===", "");
                        if (string.IsNullOrEmpty(data) || data.Trim().Length == 0)
                        {
                            return;
                        }


                        string DataBase64 = data;

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IUserDialogs userDialogs = UserDialogs.Instance;
                            userDialogs.ShowLoading(null, MaskType.Clear);


                            // The boolean from ExportBitmapAsPNG chooses the success or failure
                            // toast; the loading indicator is hidden in both cases.
                            if (DependencyService.Get<ICommonTools>().ExportBitmapAsPNG(DataBase64))
                            {
                                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("保存到相册成功");
                            }
                            else
                            {
                                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("保存到相册失败");
                            }

                            userDialogs.HideLoading();
                        });
                    });
                    return;
                }

                // showrewardvideo=type=json[=transid]. All parsing runs inside the try, so a
                // missing segment, a non-numeric type or bad JSON ends the branch silently.
                if(data.IndexOf("showrewardvideo=") >= 0)
                {
                    try
                    {

                    // Example: "showrewardvideo=2={...}=T1" splits into ["showrewardvideo", "2",
                    // "{...}", "T1"], giving ad_type 2, AtData "{...}" and ad_trans_id "T1".
                    string[] str = data.Split('=');
                    if (str[0] == null)
                    {
                        return;
                    }
                    ad_type = int.Parse(str[1]);
                    // The default transaction id is the local time to the second as 14 digits; the
                    // page's own id replaces it below when sent.
                    ad_trans_id = DateTime.Now.ToString("yyyyMMddHHmmss");

                    string AtData = str[2];
                    // A value shorter than two characters cannot hold a JSON object, so no video
                    // is requested.
                    if (AtData.Length < 2)
                    {
                        return;
                    }

                    this.Configs = JsonConvert.DeserializeObject<AdConfigs>(AtData);

                    // An empty config list stops here, before any ad is requested.
                    if (this.Configs.data.Count == 0)
                    {
                        return;
                    }

                    // A fourth segment, or ad_type 2, makes str[3] the transaction id instead of
                    // the timestamp.
                    if (ad_type == 2 || str.Count() > 3)
                    {
                        ad_trans_id = str[3];
                    }



                    // ShowRewardVideo chooses the provider from viewModelReward.AdType, not from
                    // the ad_type parsed here.
                    this.ShowRewardVideo(ad_trans_id);
                    }catch (Exception)
                    {

                    }
                    return;
                }
                // addcalendar|title|description|start|end|minutes. AddCalendar parses start and
                // end with Convert.ToDateTime, and minutes sets the reminder lead time.
                if (data.IndexOf("addcalendar|") >= 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        string[] str = data.Split('|');
                        if (str[1] == null)
                        {
                            return;
                        }
                        string title = str[1];
                        string description = str[2];
                        string start = str[3];
                        string end = str[4];
                        int timebefore = int.Parse(str[5]);
                        // AddCalendar is async void, so this callback returns before the
                        // permission prompt and the calendar write finish, and it never sees their
                        // outcome.
                        AddCalendar(title, description, start, end, timebefore);
                    });
                    return;
                }

                // Only the marker matters; the rest of the message is ignored.
                if (data.IndexOf("openmarket|") >= 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DependencyService.Get<ICommonTools>().OpenApplicationMarket();
                    });
                    return;
                }

                //commond|type?a=1&b=2
                if (data.IndexOf("commond|") >= 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        string datastr = data.Replace("commond|", "");
                        // The text before the first '?' is the type name and the text after it is
                        // the query string.
                        string[] str = datastr.Split('?');
                        Type type = ResolvePageType(str[0]);
                        if (type == null)
                        {
                            return;
                        }
                        // ParseQueryString decodes percent escapes; for a repeated key, Get
                        // returns the values joined by commas.
                        NameValueCollection headers = HttpUtility.ParseQueryString(str[1]);
                        object myObj = Activator.CreateInstance(type);
                        // Example: "commond|Ns.SomePage?id=7&title=Hi" sets a public writable int
                        // field id to 7 and a string field title to "Hi". Keys without a matching
                        // field, readonly fields and fields of other types are skipped.
                        foreach (var k in headers.Keys)
                        {
                            // Query parts without '=' are grouped under a null key by
                            // ParseQueryString and are skipped here.
                            if (k == null)
                            {
                                continue;
                            }
                            FieldInfo field = type.GetField(k.ToString(), BindingFlags.Public | BindingFlags.Instance);
                            if (field == null || field.IsInitOnly)
                            {
                                continue;
                            }
                            if (field.FieldType == typeof(int))
                            {
                                field.SetValue(myObj, Int32.Parse(headers.Get(k.ToString())));
                            }
                            else if (field.FieldType == typeof(string))
                            {
                                field.SetValue(myObj, headers.Get(k.ToString()));
                            }
                        }


                        // The fields are set after construction, so the page's constructor cannot
                        // see them; only code that runs later, such as OnAppearing, reads the
                        // assigned values.
                        Navigation.PushAsync((Page)myObj);

                    });
                    return;
                }

                // privatechat|...?to_user_id=..&nick_name=..&avatar_url=..&iscs=..: opens ChatPage
                // between the current user and the user described by the query.
                if (data.IndexOf("privatechat|") >= 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        string datastr = data.Replace("chat|", "");
                        string[] str = datastr.Split('?');
                        Type type = Type.GetType(str[0]);
                        NameValueCollection headers = HttpUtility.ParseQueryString(str[1]);

                        // to_user_id and iscs go through int.Parse, so both must be present and
                        // numeric; the nickname and avatar may be missing and become null.
                        UserInfoData userInfoData = new UserInfoData
                        {
                            user_id = int.Parse(headers.Get("to_user_id")),
                            nick_name = headers.Get("nick_name"),
                            avatar_url = headers.Get("avatar_url"),
                            iscs = int.Parse(headers.Get("iscs")),
                        };
                        // Requires viewModel.UserData to be loaded, because its user_id identifies
                        // the local side of the chat.
                        ChatPage myobj = new ChatPage(viewModel.UserData.user_id, userInfoData);
                        Navigation.PushAsync(myobj);
                    });
                    return;
                }

                if (data.IndexOf("matchgroupchat|") >= 0)
                {
                    // matchgroupchat|groupid=G|gameid=A. Only exactly two segments are accepted; a
                    // segment whose key does not match leaves that id empty.
                    string datastr = data.Replace("matchgroupchat|", "");
                    string[] str = datastr.Split('|');
                    if (str.Length == 2)
                    {
                        try
                        {
                            string[] groupidStr = str[0].Split('=');
                            string groupid = groupidStr.Length == 2 && groupidStr[0] == "groupid" ? groupidStr[1] : "";


                            string[] gameidStr = str[1].Split('=');
                            string gameid = gameidStr.Length == 2 && gameidStr[0] == "gameid" ? gameidStr[1] : "";


                            // MatchChatPage receives gameid first and groupid second. The page is
                            // built on the thread that delivered the message, and only the push is
                            // posted to the main thread.
                            var matchChatPage = new MatchChatPage(gameid, groupid);
                            Device.BeginInvokeOnMainThread(() =>
                            {

                                Navigation.PushAsync(matchChatPage);
                            });
                        }
                        catch (Exception)
                        {
                        }
                    }
                    return;
                }

                // Replies at once by calling AppRetrunDeviceInfo with the GetUMID result in single
                // quotes; unlike most branches, it is not posted to the main thread.
                if (data.IndexOf("getdeviceinfo") >= 0)
                {
                    string deviceinfo = DependencyService.Get<ICommonTools>().GetUMID();
                    hybridWebView.Eval("AppRetrunDeviceInfo('" + deviceinfo + "')");
                    return;
                }

                // shareMathRoomInfo|roomname=..|qufu=..|leixing=..|moshi=..|room_id=..|roomurl=..|sharecontent=..|match_id=..:
                // eight segments read by position in this fixed order.
                if(data.IndexOf("shareMathRoomInfo|") >= 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {

                        string datastr = data.Replace("shareMathRoomInfo|", "");
                        string[] str = datastr.Split('|');
                        var model = new MatchRoom();
                        // Each segment must split into exactly key and value with the expected
                        // key. "room_id=12" gives RoomID 12, while a wrong key or a value that
                        // itself contains '=' gives "" or 0.
                        string[] u0 = str[0].Split('=');
                        model.RoomName = (u0.Length == 2 && u0[0] == "roomname") ? u0[1] : "";
                        string[] u1 = str[1].Split('=');
                        model.QuFuName = (u1.Length == 2 && u1[0] == "qufu") ? u1[1] : "";
                        string[] u2 = str[2].Split('=');
                        model.LeiXing = (u2.Length == 2 && u2[0] == "leixing") ? u2[1] : "";
                        string[] u3 = str[3].Split('=');
                        model.Moshi = (u3.Length == 2 && u3[0] == "moshi") ? u3[1] : "";
                        string[] u6 = str[4].Split('=');
                        model.RoomID = (u6.Length == 2 && u6[0] == "room_id") ? Convert.ToInt32(u6[1]) : 0;
                        string[] u4 = str[5].Split('=');
                        model.RoomEnterUrl = (u4.Length == 2 && u4[0] == "roomurl") ? u4[1] : "";
                        string[] u5 = str[6].Split('=');
                        string sharecontent = (u5.Length == 2 && u5[0] == "sharecontent") ? u5[1] : "";
                        string[] u7 = str[7].Split('=');
                        // The match_id value becomes the popup's UID, unlike the other share
                        // branches, which pass the logged-in user's id.
                        string userid = (u7.Length == 2 && u7[0] == "match_id") ? u7[1] : "";
                        IUserDialogs userDialogs = UserDialogs.Instance;
                        userDialogs.ShowLoading(null, MaskType.Clear);
                        string localImageQrCodeURL = "https://res.match-assets.example/app/html5/share/img/jtbg05.png";
                        string dlink = "https://www.match-site.example";
                        string ShareTitle = model.Moshi ?? "";
                        string ShareContent = sharecontent;
                        Helpers.ShareFriendHelper.ShareFriendType shareFriendHelper = Helpers.ShareFriendHelper.ShareFriendType.MatchPageDuiJue;
                        userDialogs.HideLoading();
                        // MatchSharePopPage also receives the parsed room as MatchRoomData,
                        // alongside the fixed icon, background image and link.
                        MatchSharePopPage sha = new MatchSharePopPage
                        {
                            ShareTitle = ShareTitle,
                            ShareContent = ShareContent,
                            ShareMediaImageUrl = "https://res.match-assets.example/app/matchdownload/img/matchpk01.png", //default
                            ScreenShotPathURL = localImageQrCodeURL,
                            Dlink = dlink,
                            UID = userid,
                            ShareType = shareFriendHelper,
                            MatchRoomData = model,
                        };
                        // 监听分享
                        sha.ShareResult += (object sender1, bool e1) =>
                        {
                        };
                        Navigation.PushPopupAsync(sha);
                    });
                }
            });
            // Re-sends the token after each completed navigation, which covers the first load and
            // every JUMPMATCHPAGE reload.
            hybridWebView.Navigated += HybridWebView_Navigated;
        }


        /// <summary>
        /// Returns the type only when Type.GetType finds it, it is not abstract, it lives in this
        /// page's assembly and it derives from Page; otherwise it returns null. Without an assembly
        /// name, Type.GetType searches only the calling assembly and the core library, so names
        /// must be namespace-qualified.
        /// </summary>
        private static Type ResolvePageType(string name)
        {
            Type type = Type.GetType(name);
            if (type == null || type.IsAbstract || type.Assembly != typeof(MatchPage).Assembly || !typeof(Page).IsAssignableFrom(type))
            {
                return null;
            }
            return type;
        }

        /// <summary>
        /// Asks for calendar permission, finds or creates the calendar named "PaiPai", and adds one
        /// event with a single reminder. Every calendar failure, including unparsable dates, is
        /// caught and dropped.
        /// </summary>
        async static void AddCalendar(string title, string description, string start, string end, int timebefore)
        {
            var resValue = await Helpers.Helper.CheckPermissions(Permission.Calendar);
            if (resValue != PermissionStatus.Granted)
            {
                return;
            }
            try
            {
                Task<IList<Plugin.Calendars.Abstractions.Calendar>> getLocalCalTask = CrossCalendars.Current.GetCalendarsAsync();
                // Takes the first calendar whose Name equals "PaiPai"; when there is none, one is
                // created with that name.
                var localCal = Enumerable.Where<Calendar>(await getLocalCalTask, m => m.Name == "PaiPai").FirstOrDefault();
                if (localCal == null)
                {
                    localCal = await CrossCalendars.Current.CreateCalendarAsync("PaiPai");
                }

                if (localCal != null)
                {
                    // The reminder list set in this initializer is replaced below per platform:
                    // Android keeps the Alert method, and other platforms set only the lead time.
                    CalendarEvent ce = new CalendarEvent()
                    {
                        Name = title,
                        Description = description,
                        Start = Convert.ToDateTime(start),
                        End = Convert.ToDateTime(end),
                        Reminders = new List<CalendarEventReminder>
                        {
                            new CalendarEventReminder
                            {
                                // TimeSpan(0, timebefore, 0) means hours, minutes and seconds, so
                                // timebefore 15 puts the reminder 15 minutes before Start.
                                TimeBefore=new TimeSpan(0, timebefore, 0),
                                Method = CalendarReminderMethod.Alert,

                            },
                        }
                    };
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        ce.Reminders = new List<CalendarEventReminder>
                        {
                            new CalendarEventReminder
                            {
                                TimeBefore=new TimeSpan(0, timebefore, 0),
                                Method = CalendarReminderMethod.Alert,

                            },
                        };
                    }
                    else
                    {
                        ce.Reminders = new List<CalendarEventReminder>
                        {
                            new CalendarEventReminder
                            {
                                TimeBefore=new TimeSpan(0, timebefore, 0),
                            },
                        };
                    }

                    // AddOrUpdateEventAsync writes the event into the chosen calendar; a null
                    // calendar from creation skips the write.
                    await CrossCalendars.Current.AddOrUpdateEventAsync(localCal, ce);
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Runs on the main thread. AdType 1 loads a Union video, AdType 2 a GDT video, and any
        /// other value loads nothing. getConifg runs on every call once the provider branch has
        /// started.
        /// </summary>
        private void ShowRewardVideo(string extrainfo = "")
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (viewModelReward.AdType == 1)
                {
                    unionMedia = DependencyService.Get<Interface.IUnionMedia>();
                    // Removing each handler before adding it leaves at most one subscription of
                    // this page's handlers on the provider object, even when ShowRewardVideo runs
                    // many times.
                    unionMedia.RewardResult -= UnionMedia_RewardResult;
                    unionMedia.RewardClose -= UnionMedia_RewardClose;
                    unionMedia.RewardClick -= UnionMedia_RewardClick;

                    unionMedia.RewardResult += UnionMedia_RewardResult;
                    unionMedia.RewardClose += UnionMedia_RewardClose;
                    unionMedia.RewardClick += UnionMedia_RewardClick;

                    // The constant ids are used only when Configs has no entry for this AdType. An
                    // entry {ad_type:1, android:"A", ios:"I"} gives "A" on Android and "I"
                    // elsewhere.
                    string palcementId = (Device.RuntimePlatform == Device.Android ? "YOUR_UNION_ANDROID_PLACEMENT_ID" : "YOUR_UNION_IOS_PLACEMENT_ID");
                    var configModel = this.Configs.data.Where(m => m.ad_type == viewModelReward.AdType).FirstOrDefault();
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        if (configModel != null)
                        {
                            palcementId = configModel.android;
                        }
                    }
                    else
                    {
                        if (configModel != null)
                        {
                            palcementId = configModel.ios;
                        }
                    }

                    // Init must come before LoadVideo; both take LoginUserID, and extrainfo
                    // carries the transaction id.
                    unionMedia.Init(Voice.Helpers.Settings.LoginUserID.ToString(), palcementId);

                    unionMedia.LoadVideo(Voice.Helpers.Settings.LoginUserID.ToString(), extrainfo);
                }

                if (viewModelReward.AdType == 2)
                {
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        // Android only: phone and location statuses are checked, and both are
                        // requested if either is missing. The video then loads whatever the user
                        // answers.
                        Task.Run(async () =>
                        {
                            var phoneStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Phone);
                            var locationStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                            if (phoneStatus != PermissionStatus.Granted || locationStatus != PermissionStatus.Granted)
                            {
                                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Phone, Permission.Location });
                                phoneStatus = results[Permission.Phone];
                                locationStatus = results[Permission.Location];
                            }

                            // Provider setup is posted back to the main thread after the awaited
                            // permission calls.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                gdtMediaAD = DependencyService.Get<Interface.IGDTMedia>();
                                gdtMediaAD.RewardError -= GdtMediaAD_RewardError;
                                gdtMediaAD.RewardClose -= GDTMediaAD_RewardClose;
                                gdtMediaAD.RewardClose += GDTMediaAD_RewardClose;
                                gdtMediaAD.RewardClick -= GdtMediaAD_RewardClick;
                                gdtMediaAD.RewardClick += GdtMediaAD_RewardClick;
                                gdtMediaAD.RewardError += GdtMediaAD_RewardError;



                                string palcemId = (Device.RuntimePlatform == Device.Android ? "YOUR_GDT_ANDROID_PLACEMENT_ID" : "YOUR_GDT_IOS_PLACEMENT_ID");

                                var configModel = this.Configs.data.Where(m => m.ad_type == viewModelReward.AdType).FirstOrDefault();
                                if (Device.RuntimePlatform == Device.Android)
                                {
                                    if (configModel != null)
                                    {
                                        palcemId = configModel.android;
                                    }
                                }
                                else
                                {
                                    if (configModel != null)
                                    {
                                        palcemId = configModel.ios;
                                    }
                                }


                                // LoadRewardVideo takes the user id, the chosen placement id and
                                // the transaction id.
                                gdtMediaAD.LoadRewardVideo(Voice.Helpers.Settings.LoginUserID.ToString(), palcemId, extrainfo);


                            });
                        });
                    }
                    else
                    {
                        // Other platforms skip the permission step but repeat the same
                        // subscription and placement logic.
                        Device.BeginInvokeOnMainThread(() =>
                        {

                            gdtMediaAD = DependencyService.Get<Interface.IGDTMedia>();
                            gdtMediaAD.RewardError -= GdtMediaAD_RewardError;
                            gdtMediaAD.RewardClose -= GDTMediaAD_RewardClose;
                            gdtMediaAD.RewardClose += GDTMediaAD_RewardClose;
                            gdtMediaAD.RewardClick -= GdtMediaAD_RewardClick;
                            gdtMediaAD.RewardClick += GdtMediaAD_RewardClick;
                            gdtMediaAD.RewardError += GdtMediaAD_RewardError;



                            string palcemId = (Device.RuntimePlatform == Device.Android ? "YOUR_GDT_ANDROID_PLACEMENT_ID" : "YOUR_GDT_IOS_PLACEMENT_ID");

                            var configModel = this.Configs.data.Where(m => m.ad_type == viewModelReward.AdType).FirstOrDefault();
                            if (Device.RuntimePlatform == Device.Android)
                            {
                                if (configModel != null)
                                {
                                    palcemId = configModel.android;
                                }
                            }
                            else
                            {
                                if (configModel != null)
                                {
                                    palcemId = configModel.ios;
                                }
                            }


                            gdtMediaAD.LoadRewardVideo(Voice.Helpers.Settings.LoginUserID.ToString(), palcemId, extrainfo);

                        });
                    }
                }
                // Runs after the provider request has been issued; on Android the GDT load may
                // still be waiting on permissions at this point.
                viewModelReward.getConifg.Execute(null);


            });
        }

        /// <summary>
        /// On a GDT error, switches AdType to 1 and retries with Union using the same ad_trans_id.
        /// </summary>
        private void GdtMediaAD_RewardError(string obj)
        {
            viewModelReward.AdType = 1;
            this.ShowRewardVideo(ad_trans_id);
        }

        /// <summary>
        /// Detaches itself first, so each subscription made for a payment handles a single result,
        /// then passes the boolean to the script's payResult.
        /// </summary>
        private void PayResult(bool obj)
        {
            DependencyService.Get<IAlipay>().payResult -= PayResult;
            if (obj)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    hybridWebView.Eval("payResult(true)");
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    hybridWebView.Eval("payResult(false)");
                });
            }
        }

        private void HybridWebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Evaluates the same setToken call as the constructor, so the script receives the
            // token after each navigation completes.
            hybridWebView.Eval("setToken('" + Helpers.Settings.AccessToken + "')");
        }

        /// <summary>
        /// Re-registers both subscriptions each time the page is shown. Unsubscribing first
        /// prevents a duplicate handler if OnAppearing runs twice without OnDisappearing.
        /// </summary>
        protected override void OnAppearing()
        {
            MessagingCenter.Unsubscribe<MessageService, string>(this, "JUMPMATCHPAGE");
            MessagingCenter.Subscribe<MessageService, string>(this, "JUMPMATCHPAGE", (sender, url) =>
            {
                // An empty address is ignored.
                if (url.Length > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        url = WebUtility.UrlDecode(url);
                        if (url.IndexOf("?") > 0)
                        {
                            // rand is the current hour in yyyy-MM-ddHH form, so reloads within the
                            // same hour share the same value.
                            url += "&token=" + Helpers.Settings.AccessToken + "&ver=" + ver.ToString() + "&rand=" + DateTime.Now.ToString("yyyy-MM-ddHH");
                        }
                        else
                        {
                            url += "?token=" + Helpers.Settings.AccessToken + "&ver=" + ver.ToString() + "&rand=" + DateTime.Now.ToString("yyyy-MM-ddHH");
                        }
                        hybridWebView.OnReloadUri(url);
                    });
                }
            });
            if (Device.RuntimePlatform == Device.Android)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Page mPage = Application.Current.MainPage;

                    IStatusBarStyleManager statusversy
                        = DependencyService.Get<IStatusBarStyleManager>();
                    statusversy.SetDarkTheme();
                });

            }
            if (Device.RuntimePlatform == Device.iOS)
            {
                Device.BeginInvokeOnMainThread(() =>
                {

                    NavigationPage page = Application.Current.MainPage as NavigationPage;
                    IStatusBarStyleManager statusversy
                                = DependencyService.Get<IStatusBarStyleManager>();
                    page.BarBackgroundColor = Color.White;
                    statusversy.SetLightTheme();
                });
            }
            base.OnAppearing();
            // Page-start tracking is paired with UmengOnPageEnd in OnDisappearing, both keyed by
            // the page's type name.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
            MessagingCenter.Unsubscribe<MatchViewModel, Pay>(this, "PAY_MATCH_RESULT");
            // Handles the payment result from MatchViewModel, where code 1 means success. UserData
            // is reloaded from SqlDB first, so the tracked user id comes from storage.
            MessagingCenter.Subscribe<MatchViewModel, Pay>(this, "PAY_MATCH_RESULT", (sender1, arg) =>
                    {
                        viewModel.UserData = new SqlDB().GetUserInfo();
                        var value = arg;
                        if (value.code == 1)
                        {
                            string pay_content = value.data;
                            // credit_type is compared as a string. Types 1 and 4 report success at
                            // once; type 3 passes value.data to IAlipay.pay and waits for
                            // PayResult. Types 2 and 5 give the script no payResult call.
                            switch (matchProduct.credit_type.ToString())
                            {
                                case "1":
                                case "4":
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        hybridWebView.Eval("payResult(true)");
                                        try
                                        {
                                            var dictionary = new Dictionary<string, string>
                                            {
                                                {"userid",viewModel.UserData.user_id.ToString()},
                                                { "credit_type", matchProduct.credit_type.ToString() },
                                                { "amount", matchProduct.product_count.ToString() },
                                                {"item",matchProduct.product_id.ToString() },
                                            };
                                            DependencyService.Get<ICommonTools>().UmengTrack("__finish_payment", dictionary);
                                        }
                                        catch (Exception) { }
                                    });
                                    break;
                                case "2":
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                    });
                                    break;
                                case "3":
                                    //支付宝  
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        // pay is called before the handler is attached; the
                                        // remove-then-add pair keeps exactly one PayResult
                                        // subscription.
                                        IAlipay alipayClient = DependencyService.Get<IAlipay>();
                                        alipayClient.pay(pay_content);
                                        alipayClient.payResult -= PayResult;
                                        alipayClient.payResult += PayResult;
                                    });
                                    break;
                                case "5":
                                    break;
                            }
                        }
                        else
                        {
                            // On failure, types 1 and 4 report false, open TopUpPage and show a
                            // toast; any other type reports false with a general failure toast.
                            if (matchProduct.credit_type.ToString() == "1")
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    hybridWebView.Eval("payResult(false)");
                                    Navigation.PushAsync(new TopUpPage());
                                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("小鱼干不足，请先充值");
                                });

                            }
                            else if (matchProduct.credit_type.ToString() == "4")
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    hybridWebView.Eval("payResult(false)");
                                    Navigation.PushAsync(new TopUpPage());
                                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("战利品不足以兑换");
                                });
                            }
                            else
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    hybridWebView.Eval("payResult(false)");
                                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("支付失败，请重新尝试");
                                });
                            }
                        }
                    });
        }

        /// <summary>
        /// After these unsubscribes, payment results and jump requests that arrive while the page
        /// is hidden are not handled; the web bridge callback registered in the constructor stays
        /// active.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<MatchViewModel, Pay>(this, "PAY_MATCH_RESULT");
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
            MessagingCenter.Unsubscribe<MessageService, string>(this, "JUMPMATCHPAGE");


        }

        /// <summary>
        /// Reports the click with ad_type and ad_trans_id as last set by a showrewardvideo message.
        /// </summary>
        private void GdtMediaAD_RewardClick(bool obj)
        {
            var dictionary = new Dictionary<string, string>
                                {
                                    {"type",ad_type.ToString()},
                                    { "trans_id", ad_trans_id },

                                };
            viewModelReward.clickReward.Execute(dictionary);
        }
        private void UnionMedia_RewardResult(bool reward)
        {
        }

        /// <summary>
        /// Reports videoResult(true) on every Union close, whether or not a reward was earned.
        /// </summary>
        private void UnionMedia_RewardClose(bool close)
        {
            hybridWebView.Eval("videoResult(true)");
        }

        /// <summary>
        /// Reports videoResult(true) only when close is true; a false value sends nothing to the
        /// script.
        /// </summary>
        private void GDTMediaAD_RewardClose(bool close, string TransID)
        {

            if (close)
            {
                hybridWebView.Eval("videoResult(true)");
            }
        }

        /// <summary>
        /// Sends the same payload as the GDT click handler, so clicks from both providers reach
        /// clickReward in one form.
        /// </summary>
        private void UnionMedia_RewardClick(bool obj)
        {
            var dictionary = new Dictionary<string, string>
                                {
                                    {"type",ad_type.ToString()},
                                    { "trans_id", ad_trans_id }
                                };
            viewModelReward.clickReward.Execute(dictionary);
        }
    }

}
