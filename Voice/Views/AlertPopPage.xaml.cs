/*
 * Shows one of many dialog panels inside an Rg.Plugins popup, chosen by the type string passed to
 * the constructor, and fills it from a payload whose runtime type depends on that string: a Focus,
 * a string-to-string dictionary, a plain string or a MatchRoom. A dictionary payload is kept in
 * PayPara so later click handlers can read keys the constructor did not display. The button
 * handlers close popups through PopupNavigation or the page's Navigation and then usually push a
 * follow-on page. Callers learn outcomes through the Result and HeartBeatCheckEvent handlers,
 * which this page raises with true. A type string that matches no case sets no panel visible.
 */
using Plugins.Toast;
using Plugins.Toast.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertPopPage : PopupPage
    {
        /// <summary>
        /// Set only by the cases that take a dictionary payload, so it stays null when the page
        /// shows any other panel. BtnMoney_Clicked reads it and therefore needs the page to have
        /// been built with a dictionary.
        /// </summary>
        public Dictionary<string, string> PayPara;
        /// <summary>
        /// Raised with true by the submit-confirm and gift-OK buttons, always before the popups are
        /// closed.
        /// </summary>
        public EventHandler<bool> Result;
        /// <summary>
        /// Replaced by the Invite_Alert payload; BtnInviteOK_Clicked reads its user_id.
        /// </summary>
        Focus focus_user = new Focus();
        /// <summary>
        /// Holds the MatchShareRoomConfirm payload after its name and icon have been copied into
        /// the labels.
        /// </summary>
        private MatchRoom matchRoom;
        /// <summary>
        /// Starts empty, so Bargin_Tapped does nothing unless the HagglingSuccess case stores an
        /// order id here.
        /// </summary>
        string Order_ID = "";
        /// <summary>
        /// Builds the page without selecting any panel.
        /// </summary>
        public AlertPopPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Each case casts message to the type that case expects, so passing the wrong payload type
        /// for a type string throws InvalidCastException at that cast.
        /// </summary>
        public AlertPopPage(string type,object message )
        {
            InitializeComponent();

             
            switch (type)
            {
                case "Invite_Alert":
                    {
                        this.Invite_Alert.IsVisible = true;
                        focus_user = (Focus)message;
                        InviteUser.Source = ((Focus)message).avatar_url;
                        lbInviteNickName.Text= ((Focus)message).nick_name;
                        break;
                    }

                case "Balance_Alert":
                    {
                        string PayType;
                        string Money;

                        // In this dictionary, "money" is read into PayType and "moneysum" into
                        // Money.
                        PayPara = (Dictionary<string, string>)message;
                        PayPara.TryGetValue("money", out PayType);
                        PayPara.TryGetValue("moneysum", out Money);

                      
                        frBalance.IsVisible = true;
                   
                        // This is an exact string match, so "0" or "0.0" take the else branch. For
                        // "0.00", labMessage is replaced and labMoney shows moneysum; for "12.50",
                        // labMoney shows "12.50" with a unit suffix appended.
                        if (PayType == "0.00")
                        {
                            labMessage.Text = "本次需扣除小鱼干";
                            // A missing moneysum key leaves Money null, which becomes an empty
                            // label here.
                            labMoney.Text = Money ?? "";
                        }
                        else
                        {
                            labMoney.Text = PayType+"元";
                        }
                        break;
                    }

                case "SET_ACCOUNT":
                    {
                        frSetAccount.IsVisible = true;
                        break;
                    }
                case "ADD_CONFIRM":
                    {
                        frAddConfirm.IsVisible = true;
                        break;
                    }
                case "SUBMIT_CONFIRM":
                    {
                        frSubmitConfirm.IsVisible = true;
                        break;
                    }
                case "BLACKLIST_CONFIRM":
                    {
                        blacklist.IsVisible = true;
                        break;
                    }      
                case "Akeygifts_OK":
                    {
                        Akeygifts.IsVisible = true;
                        break;
                    }  
                //砍价成功
                case "HagglingSuccess":
                    {
                        string nikc_name ;
                        string bargain_money ;
                        // The key is spelled "nikc_name" and must match that spelling in the
                        // caller's dictionary.
                        PayPara = (Dictionary<string, string>)message;
                        PayPara.TryGetValue("nikc_name", out nikc_name);
                        PayPara.TryGetValue("bargain_money", out bargain_money);
                        // When bargain_order_id is missing, TryGetValue sets Order_ID to null, and
                        // the bargain tap then does nothing.
                        PayPara.TryGetValue("bargain_order_id", out Order_ID);
                        spanbargain_nick_name.Text = nikc_name;
                        spanbargain_money.Text = bargain_money;
                        HagglingSuccess.IsVisible = true;
                        break;
                    }

                //分享成功
                case "ShareAlert":
                    {
                        sharealert.IsVisible = true;
                        break;
                    }

                //青少年模式弹层
                case "AdolescentModel":
                    {
                        adolescentmodel.IsVisible = true;
                        break;
                    }

                case "GET_CONFIRM":
                    {
                        string Title;
                        string Messages;

                        this.getConfirm.IsVisible = true;
                        // A missing "Title" or "Message" key leaves that label with null text.
                        PayPara = (Dictionary<string, string>)message;
                        PayPara.TryGetValue("Title", out Title);
                        PayPara.TryGetValue("Message", out Messages);

                        labTitle.Text = Title;
                        labMsg.Text = Messages;

                        break;
                    }


                case "CopyAlert":
                    {
                        string Title;
                        string Name;
                        string Text;
                        this.CopyAlert.IsVisible = true;

                        // This payload uses the keys "CTitle", "Name" and "Text". Text also
                        // becomes the clipboard content in ShareClick.
                        PayPara = (Dictionary<string, string>)message;
                        PayPara.TryGetValue("CTitle", out Title);
                        PayPara.TryGetValue("Name", out Name);
                        PayPara.TryGetValue("Text", out Text);

                        copyText.Text = Text;
                        copyTitle.Text = Title;
                        // Name is compared with the enum member names, so exactly one of the three
                        // share icons is shown. A name matching none of them leaves all three as
                        // the XAML declares them.
                        if (Name == ShareFriendHelper.ShareChannel.Wechat.ToString())
                        {
                            wechat.IsVisible = true;
                            qq.IsVisible = false;
                            friend.IsVisible = false;
                        }
                        else if (Name == ShareFriendHelper.ShareChannel.QQ.ToString())
                        {
                            wechat.IsVisible = false;
                            qq.IsVisible = true;
                            friend.IsVisible = false;
                        }
                        else if (Name == ShareFriendHelper.ShareChannel.WechatMoments.ToString())
                        {
                            wechat.IsVisible = false;
                            qq.IsVisible = false;
                            friend.IsVisible = true;
                        }
                        break;
                    }

                //首次登录
                case "FirstLogin":
                    {
                        this.FirstLogin.IsVisible = true;
                        break;
                    }

                //首次充值
                case "FirstPay":
                    {
                        this.FirstPay.IsVisible = true;
                        break;
                    }

                // 公共消息弹出框 OKCancel
                case "PublicMessageBox_OKCancel":
                    {
                        // The payload must be a string here; a null message gives an empty label.
                        PublicMessageBoxOkcancel_Text.Text = (string)message;
                        PublicMessageBox_OKCancel.IsVisible = true;

                        break;
                    }

                // 公共消息弹出框 OK
                case "PublicMessageBox_OK":
                    {
                        PublicMessageBox_Text.Text = (string)message;
                        PublicMessageBox_OK.IsVisible = true;
                        break;
                    }

                // 紫币 公共消息弹出框 OK
                case "PublicMessageBoxZI_OK":
                    {
                        this.PublicMessageBoxZI_Text.Text = (string)message;
                        this.PublicMessageBoxZI_OK.IsVisible = true;
                        break;
                    }
                //心跳检测
                case "HeartbeatConfirm":
                    {
                        // Turning off background-tap dismissal means this dialog can only be left
                        // through its own buttons or the back button.
                        CloseWhenBackgroundIsClicked = false;
                        string Text;
                        this.heartbeatConfirm.IsVisible = true;
                        string ht;
                        PayPara = (Dictionary<string, string>)message;
                        PayPara.TryGetValue("Text", out Text);
                        PayPara.TryGetValue("Time", out ht);
                        PayPara.TryGetValue("Htrue", out string _bool);
                        hearttext.Text = Text;

                        // A "0" time is shown as blank, and any other value is shown exactly as
                        // given.
                        hearttime.Text = ht == "0" ? "" : ht;
                        // The "Htrue" value picks which action button is visible. A value that is
                        // neither "here" nor "reconnection" leaves both buttons as the XAML
                        // declares them.
                        if (_bool == "here")
                        {
                            here.IsVisible = true;
                            reconnection.IsVisible = false;
                        }
                            
                        if (_bool == "reconnection")
                        {
                            reconnection.IsVisible = true;
                            here.IsVisible = false;
                        }
                            
                        break;
                    }
                //大厅心跳检测
                case "LobbyHeartBeatConfirm":
                    {
                        // Background taps are disabled here for the same reason as in the
                        // heartbeat case above.
                        CloseWhenBackgroundIsClicked = false;
                        string Text;
                        this.LobbyHeartBeatConfirm.IsVisible = true;
                        string ht;
                        PayPara = (Dictionary<string, string>)message;
                        PayPara.TryGetValue("Text", out Text);
                        PayPara.TryGetValue("Time", out ht);
                        // For example, "15" displays "15s" and "0" displays "0s".
                        LobbyHearttime.Text = ht == "0" ? "0s" : ht + "s";
                        // Convert.ToInt32 returns 0 for a null time (missing key) and throws
                        // FormatException for non-numeric text.
                        HeartBeatAlertMessageInit(Convert.ToInt32(ht));
                        break;
                    }
                //红包
                case "HongBao":
                    {
                        this.HongBao.IsVisible = true;
                        break;
                    }
                case "GiftsGirdsConfirm":
                    {
                        string Title;
                        string Name;

                        PayPara = (Dictionary<string, string>)message;
                        PayPara.TryGetValue("gift_name", out Title);
                        PayPara.TryGetValue("gift_money", out Name);

                        giftname.Text = Title;
                        giftmoney.Text = Name;
                        this.GiftsGirdsConfirm.IsVisible = true;
                        break;
                    }

                case "Cancal_Confirm":
                    {
                        CancelID.IsVisible = true;
                        break;
                    }

                case "MatchShareConfirm":
                    {
                        MatchShare.IsVisible = true;
                        break;
                    }
                case "MatchShareRoomConfirm":
                    {
                        MatchShareRoom.IsVisible = true;
                        // A null payload is accepted and only shows the panel; a non-null payload
                        // must be a MatchRoom.
                        if (message != null)
                        {
                            matchRoom = (MatchRoom)message;
                            if (matchRoom != null)
                            {
                                LRoomName.Text = matchRoom.RoomName;
                                LRoomIcon.Source = matchRoom.RoomIcon;
                            }
                        }

                        break;
                    }

                case "IDRenZhen":
                    {
                        this.sfrz.IsVisible = true;
                        break;
                    }

            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Reset to zero whenever the back button closes the popup.
        /// </summary>
        int currentShowSecounds = 0;
        /// <summary>
        /// Tells any HeartBeatCheckEvent subscriber about the back press before the base popup
        /// handling decides whether the page closes.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            currentShowSecounds = 0;
            if (HeartBeatCheckEvent != null)
            {
                HeartBeatCheckEvent(this, true);
            }
            return base.OnBackButtonPressed();
        }
        /// <summary>
        /// Closes every popup on the stack, not just this one.
        /// </summary>
        private void cleClicke(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAllAsync(true);

        }
        /// <summary>
        /// The target id comes from focus_user.user_id via int.Parse, which throws on non-numeric
        /// text. The send command reports its result through the "SENDFOCUS_STATE" message.
        /// </summary>
        private void BtnInviteOK_Clicked(object sender, EventArgs e)
        {
            InviteViewModel sendfri = new InviteViewModel();
            sendfri.Friends_Selected.Add(int.Parse(focus_user.user_id));
            sendfri.sendFriendsCommand.Execute(false);
            MessagingCenter.Subscribe<InviteViewModel, bool>(this, "SENDFOCUS_STATE", (InviteViewModel sender1, bool arg) => {
                // Unsubscribing on the first message keeps repeated taps from stacking several
                // handlers on this page.
                MessagingCenter.Unsubscribe<InviteViewModel, bool>(this, "SENDFOCUS_STATE");
                if (arg)
                {
                     Navigation.PopPopupAsync(true);
                  
                }
                else
                {
                    DisplayAlert("发送失败", "发送失败", "确定");
                }

            });
        }
        /// <summary>
        /// Every value is read back from the dictionary stored by the constructor, so the page must
        /// have been built with the Balance_Alert payload.
        /// </summary>
        private void BtnMoney_Clicked(object sender, EventArgs e)
        {
            string nick_name;
            PayPara.TryGetValue("nick_name", out nick_name);
            string naming_user_id;
            PayPara.TryGetValue("naming_user_id", out naming_user_id);
            string naming_nick_name;
            PayPara.TryGetValue("naming_nick_name", out naming_nick_name);
            string naming_type;
            PayPara.TryGetValue("naming_type", out naming_type);
            string Money;
            PayPara.TryGetValue("money", out Money);
            string Money2;
            PayPara.TryGetValue("moneysum", out Money2);

            string anony;
            PayPara.TryGetValue("anonymous", out anony);

            string type;
            PayPara.TryGetValue("credit_type", out type);

            frBalance.IsVisible = false;
            // All popups are closed before navigating, so the next page is not covered by this
            // dialog.
            PopupNavigation.Instance.PopAllAsync(true);
            // A credit_type of "5" leads to the top-up page. Any other value needs naming_user_id,
            // naming_type, credit_type and anonymous as integers and moneysum as a decimal,
            // because the Parse calls throw on null or non-numeric text.
            if (type == "5")
            {
                Navigation.PushAsync(new TopUpPage());
  
            }
            else
            {
                Navigation.PushPopupAsync(new NamingPayPage(nick_name, int.Parse(naming_user_id), naming_nick_name, int.Parse(naming_type),
              decimal.Parse(Money2), int.Parse(type), int.Parse(anony)), true);
            }
           
        }
        /// <summary>
        /// Closing the popup and then returning to the root page leaves WithdrawDepositPage
        /// directly above the root.
        /// </summary>
        private void btnAddConfirm_Clicked(object sender, EventArgs e)
        {
            Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(Navigation, true);
            Navigation.PopToRootAsync();
            Navigation.PushAsync(new WithdrawDepositPage());
        }

        private void btnSubmitConfirm_Clicked(object sender, EventArgs e)
        {
            if (Result != null)
                Result(this, true);

            Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation, true);
        }

        /// <summary>
        /// Skips the tap when Helper.IsFastClick(400) returns true; otherwise it closes all popups
        /// before opening the verification page.
        /// </summary>
        private void btnSetAccount_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) return;

            Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Navigation, true);

            Navigation.PushAsync(new PhoneVerifyWithdrawPage(false));
        }

        private void btnCancelSetAccount_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) return;
            PopupNavigation.Instance.PopAllAsync(true);
        }

        /// <summary>
        /// Result is raised first, then the checkbox state is saved to Settings.IsAkeygifts, true
        /// when checked and false otherwise.
        /// </summary>
        private void btnGiftOK_Clicked(object sender, EventArgs e)
        {
            if (Result != null)
                Result(this, true);
            if (ckGifOk.IsChecked)
            {
                Settings.IsAkeygifts = true;
            }
            else
            {
                Settings.IsAkeygifts = false;
            }
            PopupNavigation.Instance.PopAllAsync(true);
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Pops only the topmost popup, unlike the handlers that close them all.
        /// </summary>
        private void FloatOff_Tapped(object sender, EventArgs e)
        {
            Navigation.PopPopupAsync(true);
        }

        private void CloseButton(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) return;
            PopupNavigation.Instance.PopAllAsync(true);
        }

        /// <summary>
        /// Closes all popups and then opens the adolescent-mode page on the page stack.
        /// </summary>
        private void AdolescentModel_Tapped(object sender, EventArgs e)
        {
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
            Navigation.PushAsync(new AdolescentModelPage());
        }
        private void OkButton(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens the agreement page modally, so it sits above the current navigation stack.
        /// </summary>
        private void UserInfoA(object sender, EventArgs e)
        {
            var service = new UserAgreementPage(true);
            Navigation.PushModalAsync(service);
        }

        private void Privacy_Tap(object sender, EventArgs e)
        {
            var service = new PersonalInformationPage();
            Navigation.PushModalAsync(service);
        }

        private void Continue_Clicked(object sender, EventArgs e)
        {
         
        }

        /// <summary>
        /// Only a non-empty order id, stored by the HagglingSuccess case, opens the bargain
        /// details. The popup is closed first.
        /// </summary>
        private void Bargin_Tapped(object sender, EventArgs e)
        {
            if(!string.IsNullOrEmpty(Order_ID))
            {
                Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(Navigation, true);
                Navigation.PushAsync(new BargainInfoPage(Order_ID));
            }
        }

        /// <summary>
        /// All three share-channel taps run the same copy action. ShareClick is started without
        /// being awaited.
        /// </summary>
        private void Wechat_T(object sender, EventArgs e)
        {
            ShareClick();
        }

        private void QQ_T(object sender, EventArgs e)
        {
            ShareClick();
        }

        private void Friend_T(object sender, EventArgs e)
        {
            ShareClick();
        }

        /// <summary>
        /// The copied text is whatever the CopyAlert case put into copyText. Empty text is not
        /// written to the clipboard, but the toast is shown in either case.
        /// </summary>
        private async System.Threading.Tasks.Task ShareClick()
        {
            var shareData = this.copyText.Text;

            if (!string.IsNullOrEmpty(shareData))
            {
                await Clipboard.SetTextAsync(shareData);
            }
            ShowTip("复制成功");
        }

        /// <summary>
        /// A null tip is shown as an empty toast. The toast uses the short display length.
        /// </summary>
        public void ShowTip(string tip)
        {
            CrossToastPopUp.Current.ShowToastMessage(tip ?? "", ToastLength.Short);
        }
        /// <summary>
        /// Raised with true from OnBackButtonPressed.
        /// </summary>
        public EventHandler<bool> HeartBeatCheckEvent;
        /// <summary>
        /// Starts at zero.
        /// </summary>
        private int HeartBeatMessageCountDownLength=0;
    }
}
