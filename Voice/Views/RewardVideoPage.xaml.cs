/*
 * Shows a web page for the logged-in user and links it to native rewarded-video ads. The
 * constructor styles the status bar for each platform, points hybridWebView at a per-user address
 * and registers a callback. That callback turns the strings "show", "backpack" and "rewards" from
 * the page into showing an ad or pushing a page. ShowRewardVideo picks an ad service by
 * viewModel.AdType, wires its events and stamps ad_trans_id. Click events report that id through
 * viewModel.clickReward, and close events call startLottery() in the web page. OnAppearing
 * reattaches the handlers, and OnDisappearing removes them once the page leaves the navigation
 * stack.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Extensions;
using Voice.Controls;
using Voice.Helpers;
using Voice.Interface;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RewardVideoPage : ContentPage
    {
        /// <summary>
        /// Both stay null until ShowRewardVideo fetches the service for the chosen AdType, which is
        /// why OnAppearing and OnDisappearing test them before touching events.
        /// </summary>
        IUnionMedia unionMedia;
        IGDTMedia gdtMediaAD;

        /// <summary>
        /// Holds fourteen digits of local time, down to the second, written each time
        /// ShowRewardVideo runs. It is sent as trans_id with every click report from either ad
        /// service.
        /// </summary>
        public string ad_trans_id = "";
        private RewardVideoViewModel viewModel;
        public RewardVideoPage()
        {
            // When no user is logged in, the constructor returns here, so InitializeComponent
            // never runs and hybridWebView and viewModel are never assigned.
            if (!Helper.IsLogin())
            {
                return;
            }
            Helper.CheckPermissions(Plugin.Permissions.Abstractions.Permission.Storage);
            InitializeComponent();
            if (Device.RuntimePlatform == "Android")
            {
                Device.BeginInvokeOnMainThread(() => {
                DependencyService.Get<IStatusBarStyleManager>().SetDarkTheme();
                });
            }
            if (Device.RuntimePlatform == "iOS")
            {
                Device.BeginInvokeOnMainThread(() => {
                NavigationPage page = Application.Current.MainPage as NavigationPage;
                IStatusBarStyleManager styleManager = DependencyService.Get<IStatusBarStyleManager>();
                page.BarBackgroundColor = Color.White;
                styleManager.SetLightTheme();
                });
            }
            NavigationPage.SetHasNavigationBar(this, true);
            viewModel = new RewardVideoViewModel(null, this);

            //拼url  
            hybridWebView.Uri = "https://res.rewards-host.example/app/html5/video/index.html?user_id=" + Settings.LoginUserID+"&rand="+DateTime.Now.ToString("yyyy-MM-ddHH");
            // The address built above ends in a rand value formatted to the hour, so the query
            // string stays the same for a whole hour and changes when the hour turns.
            viewModel.getConifg.Execute(null);
            
            hybridWebView.Token = Settings.AccessToken;
            
            // Each message is trimmed and then compared exactly and case-sensitively, so any other
            // string is ignored. Page pushes are posted to the main thread rather than run inside
            // the callback.
            hybridWebView.RegisterAction((data) =>
            {

                if (data.Trim().Equals("show"))
                {
                    ShowRewardVideo();
                }

                if (data.Trim().Equals("backpack"))
                {
                    Device.BeginInvokeOnMainThread(() => {
                Navigation.PushAsync(new MyBackpackPage());
                    });
                    
                }
                if (data.Trim().Equals("rewards"))
                {
                    Device.BeginInvokeOnMainThread(() => {
                Navigation.PushAsync(new RewardsPage());
                    });
                    
                }
            });
        }
        /// <summary>
        /// 显示看视频激活页面
        /// </summary>
        private void ShowRewardVideo()
        {
            // An AdType of 1 uses IUnionMedia and 2 uses IGDTMedia. Any other value loads no ad,
            // but still stamps ad_trans_id and runs getConifg again.
            if (viewModel.AdType == 1)
            {
        	    unionMedia = DependencyService.Get<IUnionMedia>();
                // Removing each handler before adding it leaves exactly one subscription per
                // handler, however often this runs, because removing a handler that is not
                // attached does nothing.
                unionMedia.RewardResult -= UnionMedia_RewardResult;
                unionMedia.RewardClose -= UnionMedia_RewardClose;
                unionMedia.RewardClick -= UnionMedia_RewardClick;
                unionMedia.RewardResult += UnionMedia_RewardResult;
                unionMedia.RewardClose += UnionMedia_RewardClose;
                unionMedia.RewardClick += UnionMedia_RewardClick;
                string codeId = Device.RuntimePlatform == "Android" ? "945500287" : "945399159";
                unionMedia.Init(Settings.LoginUserID.ToString(), codeId);
                unionMedia.LoadVideo(Settings.LoginUserID.ToString(), "");
            }else if (viewModel.AdType == 2)
            {
                if (Device.RuntimePlatform == "Android")
                {
                    // The Android permission check and request run off the UI thread. The statuses
                    // from the request are stored but never tested, so the ad load below goes
                    // ahead whether or not they were granted.
                    Task.Run(async () =>
                    {
                        var phoneStatus = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Phone);
                        var locationStatus = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Location);
                        if (phoneStatus != Plugin.Permissions.Abstractions.PermissionStatus.Granted || locationStatus != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                        {
                            var results = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(new[] { Plugin.Permissions.Abstractions.Permission.Phone, Plugin.Permissions.Abstractions.Permission.Location });
                            phoneStatus = results[Plugin.Permissions.Abstractions.Permission.Phone];
                            locationStatus = results[Plugin.Permissions.Abstractions.Permission.Location];
                        }
                        // The ad service is fetched, wired and asked to load back on the main
                        // thread.
                        Device.BeginInvokeOnMainThread(() => {
                            gdtMediaAD = DependencyService.Get<IGDTMedia>();
                            gdtMediaAD.RewardClose -= GDTMediaAD_RewardClose;
                            gdtMediaAD.RewardClose += GDTMediaAD_RewardClose;
                            gdtMediaAD.RewardClick -= GdtMediaAD_RewardClick;
                            gdtMediaAD.RewardClick += GdtMediaAD_RewardClick;
                            gdtMediaAD.RewardError -= GdtMediaAD_RewardError;
                            gdtMediaAD.RewardError += GdtMediaAD_RewardError;
                            string codeId = Device.RuntimePlatform == "Android" ? "4041965275005216" : "9021462225708314";
                            gdtMediaAD.LoadRewardVideo(Settings.LoginUserID.ToString(),codeId, "");
                        });
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() => {
                        gdtMediaAD = DependencyService.Get<IGDTMedia>();
                        gdtMediaAD.RewardClose -= GDTMediaAD_RewardClose;
                        gdtMediaAD.RewardClose += GDTMediaAD_RewardClose;
                        gdtMediaAD.RewardClick -= GdtMediaAD_RewardClick;
                        gdtMediaAD.RewardClick += GdtMediaAD_RewardClick;
                        gdtMediaAD.RewardError -= GdtMediaAD_RewardError;
                        gdtMediaAD.RewardError += GdtMediaAD_RewardError;
                        string codeId = Device.RuntimePlatform == "Android" ? "4041965275005216" : "9021462225708314";
                        gdtMediaAD.LoadRewardVideo(Settings.LoginUserID.ToString(),codeId, "");
                    });
                }
            }
            // The stamp is taken right after the load is started. On Android the GDT load is only
            // queued at this point, so the id is already set before any click can report it.
            ad_trans_id = DateTime.Now.ToString("yyyyMMddHHmmss");
            viewModel.getConifg.Execute(null);
        }

        /// <summary>
        /// Any GDT error switches AdType to 1 and retries at once through IUnionMedia. AdType stays
        /// 1 for later calls unless the view model changes it again.
        /// </summary>
        private void GdtMediaAD_RewardError(string obj)
        {
            viewModel.AdType = 1;
            ShowRewardVideo();
        }

        /// <summary>
        /// Reports a click with type "1" and the current ad_trans_id. The union handler below sends
        /// type "0" instead.
        /// </summary>
        private void GdtMediaAD_RewardClick(bool obj)
        {
            Dictionary<string, string> click = new Dictionary<string, string>();
            click.Add("type", "1");//腾讯
            click.Add("trans_id", ad_trans_id);
            viewModel.clickReward.Execute(click);            
        }

        /// <summary>
        /// The status bar styling from the constructor is applied again each time the page appears.
        /// </summary>
        protected override void OnAppearing()
        {            
            if (Device.RuntimePlatform == "Android")
            {
                Device.BeginInvokeOnMainThread(() => {
                DependencyService.Get<IStatusBarStyleManager>().SetDarkTheme();
                });
            }
            if (Device.RuntimePlatform == "iOS")
            {
                Device.BeginInvokeOnMainThread(() => {
                NavigationPage page = Application.Current.MainPage as NavigationPage;
                IStatusBarStyleManager styleManager = DependencyService.Get<IStatusBarStyleManager>();
                page.BarBackgroundColor = Color.White;
                styleManager.SetLightTheme();
                });
            }
            base.OnAppearing();
            // Handlers are attached again with the same remove-then-add pattern, so coming back to
            // this page never doubles them.
            if (unionMedia != null)
            {
                unionMedia.RewardResult -= UnionMedia_RewardResult;
                unionMedia.RewardClose -= UnionMedia_RewardClose;
                unionMedia.RewardClick -= UnionMedia_RewardClick;
                unionMedia.RewardResult += UnionMedia_RewardResult;
                unionMedia.RewardClose += UnionMedia_RewardClose;
                unionMedia.RewardClick += UnionMedia_RewardClick;
            }
            if (gdtMediaAD != null)
            {
                gdtMediaAD.RewardClose -= GDTMediaAD_RewardClose;
                gdtMediaAD.RewardClose += GDTMediaAD_RewardClose;
                gdtMediaAD.RewardClick -= GdtMediaAD_RewardClick;
                gdtMediaAD.RewardClick += GdtMediaAD_RewardClick;
                gdtMediaAD.RewardError -= GdtMediaAD_RewardError;
                gdtMediaAD.RewardError += GdtMediaAD_RewardError;
            }
            // Starts the page timing under the page's full type name, and OnDisappearing ends it
            // under the same name.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
            // Handlers are only removed once this page is no longer in the navigation stack.
            // Pushing MyBackpackPage or RewardsPage on top keeps them, so an ad closing meanwhile
            // still reaches this page.
            if (Navigation != null && !Navigation.NavigationStack.Contains(this))
            {
                if (unionMedia != null)
                {
                    unionMedia.RewardResult -= UnionMedia_RewardResult;
                    unionMedia.RewardClose -= UnionMedia_RewardClose;
                    unionMedia.RewardClick -= UnionMedia_RewardClick;
                }
                if (gdtMediaAD != null)
                {
                    gdtMediaAD.RewardClose -= GDTMediaAD_RewardClose;
                    gdtMediaAD.RewardClick -= GdtMediaAD_RewardClick;
                    gdtMediaAD.RewardError -= GdtMediaAD_RewardError;
                }
            }
        }

        private void UnionMedia_RewardResult(bool reward)
        {
        }

        /// <summary>
        /// A union close starts the lottery whatever the flag says, while the GDT handler below
        /// does so only when close is true and ignores TransID.
        /// </summary>
        private void UnionMedia_RewardClose(bool close)
        {
            hybridWebView.Eval("startLottery()");
        }

        private void GDTMediaAD_RewardClose(bool close,string TransID)
        {
            if (close)
            {
                hybridWebView.Eval("startLottery()");
            }
        }

        /// <summary>
        /// Reports a click with type "0" and the same ad_trans_id that ShowRewardVideo set.
        /// </summary>
        private void UnionMedia_RewardClick(bool obj)
        {
            Dictionary<string, string> click = new Dictionary<string, string>();
            click.Add("type", "0");//穿山甲
            click.Add("trans_id", ad_trans_id);
            viewModel.clickReward.Execute(click);
        }

        /// <summary>
        /// The loading indicator is shown and hidden again at once around building fixed share
        /// values. viewModel.UserData must already be loaded, because its user_id is read below.
        /// </summary>
        private async void More_Clicked(object sender, EventArgs e)
        {
            if ("分享" == "分享")
            {
                //分享
                UserDialogs.Instance.ShowLoading(null,MaskType.Clear);
                string ScreenShotPath = "";
                string ShareMediaURL = "https://www.share-landing.example";
                string ShareTitle = "现金手机免费领";
                string ShareContent = "海量道具、现实豪礼等你拿";
                ShareFriendHelper.ShareFriendType through = ShareFriendHelper.ShareFriendType.RewardVideoPage;
                UserDialogs.Instance.HideLoading();
                SharePopPage page = new SharePopPage
                {
                    ShareTitle = ShareTitle,
                    ShareContent = ShareContent,
                    ShareMediaImageUrl = "https://res.rewards-host.example/app/rewardvideodisk.png",
                    ScreenShotPathURL = ScreenShotPath,
                    Dlink = ShareMediaURL,
                    UID = viewModel.UserData.user_id.ToString(),
                    ShareType = through
                };
                // When the popup reports a share result, the web page is reloaded.
                page.ShareResult += (sender1, e1) =>
                {
                    hybridWebView.Reload();
                };
                // The push is not awaited, so the method returns before the popup has been shown.
                this.Navigation.PushPopupAsync(page);
            }
        }
    }
}
