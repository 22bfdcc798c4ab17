/*
 * Code-behind for a dress-up page that shows the user's head frame, card frame, chat bubble and
 * entrance effect, and reacts to the results of saving or exchanging them. The constructor sets
 * the first control states, creates the view model and asks it for the wallet. Each OnAppearing
 * reloads the backpack, frames and user info, and re-registers message handlers: save results pop
 * the page and show a toast, exchange results reset a button, and wallet results update
 * bill_count. Shared fields such as FrameType, the curImgUrl fields and reweard_type decide what
 * those handlers do. OnDisappearing restores the status bar and removes some of the handlers.
 */
using Xamarin.Forms;
using FFImageLoading.Forms;
using System;
using System.Collections.Generic;
using Xamarin.Forms.Xaml;
using Voice.Services;
using System.Net.Http;
using Plugins.Toast;
using Voice.Models;
using Voice.ViewModels;
using Rg.Plugins.Popup.Extensions;
using static Voice.ViewModels.MyDressUpViewModel;
using Aliyun.OSS;
using Newtonsoft.Json;
using Voice.Helpers;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyDressUpPage : ContentPage
    {
        public List<MyDressUpModel> MyDressUpTitle { get; set; } = new List<MyDressUpModel>();
        private MyDressUpViewModel _viewModel;
        private CommonViewModel comviewModel;
        /// <summary>
        /// Starts at 0 and is overwritten with the bill_count of each getWallet message received
        /// while the page is subscribed.
        /// </summary>
        public int bill_count = 0;
        /// <summary>
        /// userVip and isgod are copied from the locally stored user record on every OnAppearing.
        /// </summary>
        public int userVip = 0;
        /// <summary>
        /// Raised only after a successful head-frame save, carrying the URL picked by FrameType;
        /// the null-conditional call skips it when nothing is attached.
        /// </summary>
        public EventHandler<string> Value;
        public int product_id = 0;
        public int card_product_id = 0;
        /// <summary>
        /// 0 routes the post-exchange reset to the head-frame button; any other value resets the
        /// card-frame button instead.
        /// </summary>
        public int reweard_type = 0;
        public int to_product_id = 0;
        public int isgod = 0;
        public string curImgUrlgod;
        public string curImgUrlvip;
        public string curImgUrlchip;
        public string curImgUrlcardvip;
        public string curImgUrlcardgod;
        public string curImgUrlcardchip;
        public string curImgUrlchatpopvip;
        public string curImgUrlchatpopgod;
        public string curImgUrlapproachvip;
        public string curImgUrlapproachgod;
        /// <summary>
        /// Checked against "headv" and "headg" when a head-frame save succeeds; any other value
        /// raises no Value event, but the page is still popped.
        /// </summary>
        public string FrameType;
        public MyDressUpPage()
        {
            InitializeComponent();
            // The listed URL fields start as empty strings rather than null before anything else
            // assigns them.
            curImgUrlgod = curImgUrlvip = curImgUrlchip = curImgUrlcardvip = curImgUrlcardchip = curImgUrlchatpopvip = curImgUrlchatpopgod = curImgUrlapproachvip = curImgUrlapproachgod = "";
            // On Android the bar colour and light status-bar style are queued to the main thread;
            // the cast assumes the app's main page is a NavigationPage.
            if (Device.RuntimePlatform == Device.Android)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var mainPage = Application.Current.MainPage as NavigationPage;
                    IStatusBarStyleManager manager = DependencyService.Get<IStatusBarStyleManager>();
                    mainPage.BarBackgroundColor = Color.White;
                    manager.SetLightTheme();
                });
            }
           
            // Both the head and card sections start with their fragment and delete views shown and
            // their VIP delete view hidden.
            fragment.IsVisible = true;
            fragmentDel.IsVisible = true;
            vipDel.IsVisible = false;
            fragmentcard.IsVisible = true;
            fragmentcardDel.IsVisible = true;
            vipcardDel.IsVisible = false;
            NavigationPage.SetHasNavigationBar(this, false);
            // The view model is both the binding context and the sender of the usereward and
            // getWallet messages; the wallet requested here is read back through the getWallet
            // handler.
            BindingContext = _viewModel = new MyDressUpViewModel();
            comviewModel = new CommonViewModel();
            _viewModel.GetWalletCommand.Execute(null);
        }
        
        /// <summary>
        /// Runs every time the page is shown, so data is reloaded and handlers are registered again
        /// on each return to it.
        /// </summary>
        protected override void OnAppearing()
        {
            // iOS gets the dark style and Android the light style here; OnDisappearing applies the
            // opposite style for each platform.
            if (Device.RuntimePlatform == Device.iOS)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var mainPage = Application.Current.MainPage as NavigationPage;
                    IStatusBarStyleManager manager = DependencyService.Get<IStatusBarStyleManager>();
                    mainPage.BarBackgroundColor = Color.White;
                    manager.SetDarkTheme();

                });
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var mainPage = Application.Current.MainPage as NavigationPage;
                    IStatusBarStyleManager manager = DependencyService.Get<IStatusBarStyleManager>();
                    mainPage.BarBackgroundColor = Color.White;
                    manager.SetLightTheme();
                });
            }

            base.OnAppearing();
            Voice.Models.SqlDB db = new SqlDB();
            // The same -2 argument is passed again after a successful exchange, so the list is
            // refreshed the same way in both places.
            _viewModel.GetMyBackpackCommand.Execute(-2);
            _viewModel.GetFrameCommand.Execute(null);
            comviewModel.UserInfoCommand.Execute(null);

            
            // Unsubscribing first keeps repeat appearances from stacking handlers, which would
            // otherwise pop the page and show the toast once per copy.
            MessagingCenter.Unsubscribe <UserService, string>(this, "setenterframeresult");
            // On success or failure the handler pops this page and shows a toast; only the message
            // text differs.
            MessagingCenter.Subscribe<UserService, string>(this, "setenterframeresult", (sender, arg) =>
            {
                if (arg == "success")
                {
                    Navigation.PopAsync();
                    CrossToastPopUp.Current.ShowToastMessage("进场特效设置成功", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else
                {
                    Navigation.PopAsync();
                    CrossToastPopUp.Current.ShowToastMessage("进场特效设置失败", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            });


            
            MessagingCenter.Unsubscribe<UserService, string>(this, "setpopframeresult");
            MessagingCenter.Subscribe<UserService, string>(this, "setpopframeresult", (sender, arg) =>
            {
                if (arg == "success")
                {
                    Navigation.PopAsync();
                    CrossToastPopUp.Current.ShowToastMessage("聊天气泡设置成功", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else
                {
                    Navigation.PopAsync();
                    CrossToastPopUp.Current.ShowToastMessage("聊天气泡设置失败", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            });


            MessagingCenter.Unsubscribe<UserService, string>(this, "setcardframeresult");
            MessagingCenter.Subscribe<UserService, string>(this, "setcardframeresult", (sender, arg) =>
            {
                if (arg == "success")
                {
                    Navigation.PopAsync();
                    CrossToastPopUp.Current.ShowToastMessage("名片框设置成功", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else
                {
                    Navigation.PopAsync();
                    CrossToastPopUp.Current.ShowToastMessage("名片框设置失败", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            });

            
            MessagingCenter.Unsubscribe<UserService, string>(this, "setheadframeresult");
            MessagingCenter.Subscribe<UserService, string>(this, "setheadframeresult", (sender, arg) =>
            {
                if (arg == "success")
                {
                    // Example: with FrameType "headv" and curImgUrlvip equal to the first fixed
                    // URL, Value receives the replacement URL; any other VIP URL is passed on
                    // unchanged. The "headg" branch does the same with curImgUrlgod.
                    if (FrameType == "headv")
                    {
                        Value?.Invoke(this, curImgUrlvip == "https://res.example/img/VV0.png" ? "https://res.example/img/headnull.png" : curImgUrlvip);
                    }
                    if (FrameType == "headg")
                    {
                        Value?.Invoke(this, curImgUrlgod == "https://res.example/img/god0.png" ? "https://res.example/img/headnull.png" : curImgUrlgod);
                    }
                    Navigation.PopAsync();
                    CrossToastPopUp.Current.ShowToastMessage("头像框设置成功", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else
                {
                    // On failure the toast is shown before the pop, the reverse of the success
                    // order.
                    CrossToastPopUp.Current.ShowToastMessage("头像框设置失败", Plugins.Toast.Abstractions.ToastLength.Short);
                    Navigation.PopAsync();
                }
            });
           
            MessagingCenter.Unsubscribe<MyDressUpViewModel, string>(this, "usereward");
            // The success branch updates controls inside BeginInvokeOnMainThread. The failure
            // branch only shows a toast and does not navigate away.
            MessagingCenter.Subscribe<MyDressUpViewModel, string>(this, "usereward", (sender, arg) =>
            {
                if (arg == "success")
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        _viewModel.GetMyBackpackCommand.Execute(-2);
                        CrossToastPopUp.Current.ShowToastMessage("兑换成功", Plugins.Toast.Abstractions.ToastLength.Short);
                        // Removing both handlers before adding the save handler leaves exactly one
                        // BtnHeadChip_Clicked subscription, because removing a handler that is not
                        // attached does nothing. Without this, the show handler would keep firing
                        // alongside the save handler.
                        if (reweard_type == 0)//头像框
                        {
                            btnHeadChip.IsEnabled = true;
                            btnHeadChip.Text = "保存";
                            btnHeadChip.BackgroundColor = Color.FromHex("#2C9EFF");
                            btnHeadChip.Clicked -= BtnHeadChipShow_Clicked;
                            btnHeadChip.Clicked -= BtnHeadChip_Clicked;
                            btnHeadChip.Clicked += BtnHeadChip_Clicked;
                            btnHeadChip.IsVisible = true;
                            flexConfirm.IsVisible = false;
                        }
                        else
                        {
                            // Card counterpart of the head-frame reset, with the same
                            // remove-then-add order and the card confirm panel hidden.
                            btnCardChip.IsEnabled = true;
                            btnCardChip.Text = "保存";
                            btnCardChip.BackgroundColor = Color.FromHex("#2C9EFF");
                            btnCardChip.Clicked -= BtnCardChipShow_Clicked;
                            btnCardChip.Clicked -= BtnCardChip_Clicked;
                            btnCardChip.Clicked += BtnCardChip_Clicked;
                            btnCardChip.IsVisible = true;
                            flexConfirmCard.IsVisible = false;
                        }
                    });

                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("兑换失败，请重新尝试", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            });

            
            MessagingCenter.Unsubscribe<MyDressUpViewModel, UserDataData>(this, "getWallet");
            // Only bill_count is taken from the wallet data; the rest of the payload is ignored
            // here.
            MessagingCenter.Subscribe<MyDressUpViewModel, UserDataData>(this, "getWallet", (sender, arg) =>
            {
                bill_count = arg.bill_count;
            });

            // Loaded after the handlers are set up; the header image always comes from the stored
            // avatar_url.
            Voice.Models.UserInfoDB out_db1 = db.GetUserInfo();
            userVip = out_db1.vip_level;
            isgod = out_db1.isgod;
            imgHeader.Source = out_db1.avatar_url;
            // A frame string of 10 characters or fewer leaves the image source unchanged, so short
            // or empty values never replace the current image.
            if (out_db1.head_frame.Length > 10)
            {
                userBImg.Source = out_db1.head_frame;
            }
            if (out_db1.card_frame.Length > 10)
            {
                cordBImg.Source = out_db1.card_frame;
            }
        }

        /// <summary>
        /// Only the head, entrance and chat-bubble result handlers and the wallet handler are
        /// removed here; the card-frame and usereward handlers stay registered until the next
        /// OnAppearing replaces them.
        /// </summary>
        protected override void OnDisappearing()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var mainPage = Application.Current.MainPage;
                    IStatusBarStyleManager manager = DependencyService.Get<IStatusBarStyleManager>();
                    manager.SetDarkTheme();
                });
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var mainPage = Application.Current.MainPage as NavigationPage;
                    IStatusBarStyleManager manager = DependencyService.Get<IStatusBarStyleManager>();
                    mainPage.BarBackgroundColor = Color.White;
                    manager.SetLightTheme();

                });
            }

            
            MessagingCenter.Unsubscribe<UserService, string>(this, "setheadframeresult");
            MessagingCenter.Unsubscribe<UserService, string>(this, "setenterframeresult");
            MessagingCenter.Unsubscribe<UserService, string>(this, "setpopframeresult");
            MessagingCenter.Unsubscribe<MyDressUpViewModel, Voice.Models.UserDataData>(this, "getWallet");
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            // Taps that Helper.IsFastClick(400) flags are ignored, so a quick double tap cannot
            // pop two pages.
            if (Helper.IsFastClick(400))
            {
                return;
            }
            // The dark style is queued before the pop starts, so it is set whichever page ends up
            // on top.
            Device.BeginInvokeOnMainThread(() =>
            {
                var mainPage = Application.Current.MainPage;
                IStatusBarStyleManager manager = DependencyService.Get<IStatusBarStyleManager>();
                manager.SetDarkTheme();
            });
            Navigation.PopAsync();
        }
        //我的头像框tap
        private void UserPicture_Tapped(object sender, EventArgs e)
        {
            // Shows the head-frame tab's views and hides the other three tabs; Card_Tapped applies
            // the same pattern with the card tab selected.
            UserPictureDel.IsVisible = true;
            CardDel.IsVisible = false;
            ApproachDel.IsVisible = false;
            ChatPopDel.IsVisible = false;

            UserLLImg.IsVisible = true;
            CardLLImg.IsVisible = false;
            ApproachLLImg.IsVisible = false;
            ChatPopLLImg.IsVisible = false;
            // Index 1 of each tab container is toggled, so every tab container must have at least
            // two children or this throws.
            user_picture.Children[1].IsVisible = true;
            card.Children[1].IsVisible = false;
            approach.Children[1].IsVisible = false;
            chatpop.Children[1].IsVisible = false;

            // Bold marks the selected tab's label, and the other three labels are reset to normal.
            UserPictureText.FontAttributes = FontAttributes.Bold;
            CardText.FontAttributes = FontAttributes.None;
            ApproachText.FontAttributes = FontAttributes.None;
            ChatPopText.FontAttributes = FontAttributes.None;
        }
        //我的名片框tap
        private void Card_Tapped(object sender, EventArgs e)
        {
            UserPictureDel.IsVisible = false;
            CardDel.IsVisible = true;
            ApproachDel.IsVisible = false;
            ChatPopDel.IsVisible = false;
            UserLLImg.IsVisible = false;
            CardLLImg.IsVisible = true;
            ApproachLLImg.IsVisible = false;
            ChatPopLLImg.IsVisible = false;

            user_picture.Children[1].IsVisible = false;
            card.Children[1].IsVisible = true;
            approach.Children[1].IsVisible = false;
            chatpop.Children[1].IsVisible = false;

            UserPictureText.FontAttributes = FontAttributes.None;
            CardText.FontAttributes = FontAttributes.Bold;
            ApproachText.FontAttributes = FontAttributes.None;
            ChatPopText.FontAttributes = FontAttributes.None;
        }
    }
}
