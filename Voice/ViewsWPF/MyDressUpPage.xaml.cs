/*
 * Lets the user choose avatar frames and card frames from four CollectionViews and save the
 * choice. Each selection handler copies its list's items into a backing list, finds the rendered
 * row for the selected item, shows that row's check mark, previews the row's image and records its
 * URL. Three of the handlers also compare the row's threshold label with a user value to enable or
 * disable the matching save button. A save button records FrameType, hands the URL to the view
 * model and runs a command. A "setresult" message then reports the outcome; for head frames a
 * success raises Value with the URL and pops the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyDressUpPage : ContentPage
    {
        /// <summary>
        /// The save buttons write frameUrl here before running a set command, so the command works
        /// on the last URL chosen.
        /// </summary>
        MyDressUpViewModel _viewModel;
        /// <summary>
        /// Both avatar selection handlers fill this list, so it holds the items of whichever avatar
        /// list changed last.
        /// </summary>
        public List<MyDressUpModel> MyDressUpTitle { get; set; } = new List<MyDressUpModel>();
        public List<MyDressUpModel> MyCard { get; set; } = new List<MyDressUpModel>();
        /// <summary>
        /// Threshold for the second avatar list. This page never assigns it, so it stays 0 unless
        /// set from outside, and only rows whose label parses to 0 or less count as unlocked.
        /// </summary>
        public int bill_count;
        /// <summary>
        /// Read once from the local user record in the constructor and compared with the thresholds
        /// of the first avatar list and the first card list.
        /// </summary>
        public int userVip;
        /// <summary>
        /// Raised with the chosen head frame URL after a successful save, just before the page
        /// pops.
        /// </summary>
        public EventHandler<string> Value;
        /// <summary>
        /// Each of these four URLs stays null until its list has a selection, and its save button
        /// does nothing while the value is null or 10 characters or fewer.
        /// </summary>
        public string curImgUrlgod;
        public string curImgUrlvip;
        public string curImgUrlcardvip;
        public string curImgUrlcardgod;
        /// <summary>
        /// Set by a save button before its command runs; the result handler acts only on "headv"
        /// and "headg".
        /// </summary>
        public string FrameType;
        /// <summary>
        /// Kept in a field so OnAppearing can subscribe the same delegate again after
        /// OnDisappearing removed it.
        /// </summary>
        Action<MyDressUpPage, string> setResultHandler;
        public MyDressUpPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = _viewModel = new MyDressUpViewModel();
            // Clearing any earlier "setresult" subscription for this page first keeps a single
            // handler registered.
            MessagingCenter.Unsubscribe<MyDressUpPage, string>(this, "setresult");
            setResultHandler = (sender, arg) =>
            {
                // Any argument other than "success" is ignored and the page stays open.
                if (arg == "success")
                {
                    // For example, BtnHeadVip_Clicked sets FrameType to "headv"; when "success"
                    // arrives, Value receives curImgUrlvip and the page pops. A card FrameType
                    // matches neither branch, so a card save never closes the page.
                    if (FrameType == "headv")
                    {
                            this.Value?.Invoke(this, this.curImgUrlvip);
                        Navigation.PopAsync();
                    }
                    if (FrameType == "headg")
                    {
                            this.Value?.Invoke(this, this.curImgUrlgod);
                        Navigation.PopAsync();
                    }
                }
            };
            // The MyDressUpPage type argument limits delivery to messages sent with a
            // MyDressUpPage as sender.
            MessagingCenter.Subscribe<MyDressUpPage, string>(this, "setresult", setResultHandler);
            // The VIP level and avatar are read only here, so they do not change while the page
            // stays alive.
            UserInfoDB userInfo = new SqlDB().GetUserInfo();
            userVip = userInfo.vip_level;
            imgHeader.Source = userInfo.avatar_url;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnDisappearing drops the subscription, so it is restored here when the page shows
            // again, for example after a page pushed on top is popped.
            MessagingCenter.Unsubscribe<MyDressUpPage, string>(this, "setresult");
            MessagingCenter.Subscribe<MyDressUpPage, string>(this, "setresult", setResultHandler);
            // Reloads the frame data each time the page appears.
            _viewModel.GetFrameCommand.Execute(null);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // While another page covers this one, a "setresult" message is not handled.
            MessagingCenter.Unsubscribe<MyDressUpPage, string>(this, "setresult");
        }
        /// <summary>
        /// Leaves without raising Value, so the caller gets no URL.
        /// </summary>
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        /// <summary>
        /// Switches to the avatar section: it shows the avatar area and its marker, bolds this tab
        /// and hides the card counterparts. Card_Tapped is the mirror image.
        /// </summary>
        private void UserPicture_Tapped(object sender, EventArgs e)
        {
            UserPictureDel.IsVisible = true;
            UserPictureText.FontAttributes = FontAttributes.Bold;
            CardLLImg.IsVisible = false;
            UserLLImg.IsVisible = true;
            user_picture.Children[1].IsVisible = true;
            CardText.FontAttributes = FontAttributes.None;
            card.Children[1].IsVisible = false;
            CardDel.IsVisible = false;
        }
        private void Card_Tapped(object sender, EventArgs e)
        {
            CardDel.IsVisible = true;
            CardText.FontAttributes = FontAttributes.Bold;
            UserLLImg.IsVisible = false;
            CardLLImg.IsVisible = true;
            card.Children[1].IsVisible = true;
            UserPictureText.FontAttributes = FontAttributes.None;
            user_picture.Children[1].IsVisible = false;
            UserPictureDel.IsVisible = false;
        }
        /// <summary>
        /// Handles the first avatar list. Its threshold is compared with userVip, and its result is
        /// kept in curImgUrlvip for BtnHeadVip_Clicked.
        /// </summary>
        private void TitleBid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var currentSelection = e.CurrentSelection;
            var check = (CollectionView)sender;
            var check2 = check.ItemsSource;
            // The list is rebuilt from the current ItemsSource on each selection change. It is
            // shared by both avatar lists and is overwritten each time.
            MyDressUpTitle.Clear();
            foreach (var item in check2)
            {
                MyDressUpTitle.Add((MyDressUpModel)item);
            }
            // The logical children are the rendered AbsoluteLayouts of the rows realized so far,
            // reused as the list scrolls and not in item order, so a row is found by its item.
            var DollLogicalChildren = UserIconList.LogicalChildren;//属性为集合，含有的子元素不明确

            // FirstOrDefault is used because the CollectionView runs in single selection, so only
            // the first selected item matters.
            // The item template layout is fixed: Children[1] is the frame image, Children[3] is a
            // StackLayout whose Children[2] label holds the unlock threshold, and Children[4] is
            // the check-mark button. Reordering the template breaks these casts.
            var CheckIconSelected = (AbsoluteLayout)DollLogicalChildren.First(c => c.BindingContext == currentSelection.FirstOrDefault());
            Button checkToUserIconSelected = (Button)CheckIconSelected.Children[4];
            checkToUserIconSelected.IsVisible = true;
            // userBImg is the preview shared by both avatar lists, so it shows the most recent
            // pick from either list.
            userBImg.Source = ((Image)CheckIconSelected.Children[1]).Source;
            // Int32.Parse throws if the label text is not an integer. Example: a threshold label
            // of "3" with userVip 2 gives 3 <= 2 false, so the button is disabled; with userVip 3
            // it is enabled.
            if (Int32.Parse(((Label)((StackLayout)CheckIconSelected.Children[3]).Children[2]).Text) <= userVip)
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
            //取消之前选中的
            if (e.PreviousSelection.Count > 0)
            {
                // The previous item's row is found the same way; once it has scrolled out there is
                // none, and no check mark is hidden.
                var CheckIconSelected1 = (AbsoluteLayout)DollLogicalChildren.FirstOrDefault(c => c.BindingContext == e.PreviousSelection.FirstOrDefault());
                if (CheckIconSelected1 != null)
                {
                    Button checkToUserIconSelected1 = (Button)CheckIconSelected1.Children[4];
                    checkToUserIconSelected1.IsVisible = false;
                }
            }
            // Removing the "Uri: " prefix from the source's text form leaves the plain URL that
            // the save button sends.
            this.curImgUrlvip = this.userBImg.Source.ToString().Replace("Uri: ", "");
        }
        /// <summary>
        /// Same steps as TitleBid_SelectionChanged, but for the second avatar list. The threshold
        /// is compared with bill_count, and the result drives btnHeadGod and curImgUrlgod.
        /// </summary>
        private void TitleBid2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var currentSelection = e.CurrentSelection;
            var check = (CollectionView)sender;
            var check2 = check.ItemsSource;
            MyDressUpTitle.Clear();
            foreach (var item in check2)
            {
                MyDressUpTitle.Add((MyDressUpModel)item);
            }
            var DollLogicalChildren = User2IconList.LogicalChildren;//属性为集合，含有的子元素不明确

            // First throws if no rendered row has the selected item as its BindingContext.
            var CheckIconSelected = (AbsoluteLayout)DollLogicalChildren.First(c => c.BindingContext == currentSelection.FirstOrDefault());
            Button checkToUserIconSelected = (Button)CheckIconSelected.Children[4];
            checkToUserIconSelected.IsVisible = true;
            userBImg.Source = ((Image)CheckIconSelected.Children[1]).Source;
            if (Int32.Parse(((Label)((StackLayout)CheckIconSelected.Children[3]).Children[2]).Text) <= bill_count)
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
            //取消之前选中的
            if (e.PreviousSelection.Count > 0)
            {
                var CheckIconSelected1 = (AbsoluteLayout)DollLogicalChildren.FirstOrDefault(c => c.BindingContext == e.PreviousSelection.FirstOrDefault());
                if (CheckIconSelected1 != null)
                {
                    Button checkToUserIconSelected1 = (Button)CheckIconSelected1.Children[4];
                    checkToUserIconSelected1.IsVisible = false;
                }
            }
            this.curImgUrlgod = this.userBImg.Source.ToString().Replace("Uri: ", "");
        }
        /// <summary>
        /// Same steps for the first card list. It fills MyCard, previews in cordBImg, compares with
        /// userVip and stores curImgUrlcardvip.
        /// </summary>
        private void CardIconList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var currentSelection = e.CurrentSelection;
            var check = (CollectionView)sender;
            var check2 = check.ItemsSource;
            MyCard.Clear();
            foreach (var item in check2)
            {
                MyCard.Add((MyDressUpModel)item);
            }
            var CardLogicalChildren = CardIconList.LogicalChildren;//属性为集合，含有的子元素不明确

            var CheckIconSelected = (AbsoluteLayout)CardLogicalChildren.First(c => c.BindingContext == currentSelection.FirstOrDefault());
            Button checkToCardIconSelected = (Button)CheckIconSelected.Children[4];
            checkToCardIconSelected.IsVisible = true;
            cordBImg.Source = ((Image)CheckIconSelected.Children[1]).Source;
            if (Int32.Parse(((Label)((StackLayout)CheckIconSelected.Children[3]).Children[2]).Text) <= userVip)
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
            //取消之前选中的
            if (e.PreviousSelection.Count > 0)
            {
                var CheckIconSelected1 = (AbsoluteLayout)CardLogicalChildren.FirstOrDefault(c => c.BindingContext == e.PreviousSelection.FirstOrDefault());
                if (CheckIconSelected1 != null)
                {
                    Button checkToCardIconSelected1 = (Button)CheckIconSelected1.Children[4];
                    checkToCardIconSelected1.IsVisible = false;
                }
            }
            this.curImgUrlcardvip = this.cordBImg.Source.ToString().Replace("Uri: ", "");
        }
        /// <summary>
        /// Second card list. Unlike the other three handlers it compares no threshold, so
        /// btnCardGod's enabled state and text are not changed here.
        /// </summary>
        private void CardIconList2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var currentSelection = e.CurrentSelection;
            var check = (CollectionView)sender;
            var check2 = check.ItemsSource;
            MyCard.Clear();
            foreach (var item in check2)
            {
                MyCard.Add((MyDressUpModel)item);
            }
            var CardLogicalChildren = CardIconList2.LogicalChildren;//属性为集合，含有的子元素不明确

            var CheckIconSelected = (AbsoluteLayout)CardLogicalChildren.First(c => c.BindingContext == currentSelection.FirstOrDefault());
            Button checkToCardIconSelected = (Button)CheckIconSelected.Children[4];
            checkToCardIconSelected.IsVisible = true;
            cordBImg.Source = ((Image)CheckIconSelected.Children[1]).Source;
            //取消之前选中的
            if (e.PreviousSelection.Count > 0)
            {
                var CheckIconSelected1 = (AbsoluteLayout)CardLogicalChildren.FirstOrDefault(c => c.BindingContext == e.PreviousSelection.FirstOrDefault());
                if (CheckIconSelected1 != null)
                {
                    Button checkToCardIconSelected1 = (Button)CheckIconSelected1.Children[4];
                    checkToCardIconSelected1.IsVisible = false;
                }
            }
            // Stored for BtnCardGod_Clicked, with the prefix removed the same way as the other
            // lists.
            this.curImgUrlcardgod = this.cordBImg.Source.ToString().Replace("Uri: ", "");
        }
        /// <summary>
        /// FrameType is set even when the URL check fails. If nothing has been picked yet,
        /// curImgUrlvip is null, so no command runs but FrameType is already "headv".
        /// </summary>
        private void BtnHeadVip_Clicked(object sender, EventArgs e)
        {
                this.FrameType = "headv";
            // The length check rejects short values; for example, a 9-character string fails and
            // the command is skipped.
            if (this.curImgUrlvip != null && this.curImgUrlvip.Length>10)
            {
                _viewModel.frameUrl = this.curImgUrlvip;
                _viewModel.SetHeadFrameCommand.Execute(null);
            }
        }
        /// <summary>
        /// Same as BtnHeadVip_Clicked, but for the second avatar list and FrameType "headg".
        /// </summary>
        private void BtnHeadGod_Clicked(object sender, EventArgs e)
        {
               this.FrameType = "headg";
            if (this.curImgUrlgod != null && this.curImgUrlgod.Length > 10)
            {
                _viewModel.frameUrl = this.curImgUrlgod;
                _viewModel.SetHeadFrameCommand.Execute(null);
            }
        }
        /// <summary>
        /// Card saves use SetCardFrameCommand. Their FrameType values are not acted on by the
        /// result handler, so Value is never raised for cards.
        /// </summary>
        private void BtnCardVip_Clicked(object sender, EventArgs e)
        {
                this.FrameType = "cardv";
            if (this.curImgUrlcardvip != null && this.curImgUrlcardvip.Length > 10)
            {
                _viewModel.frameUrl = this.curImgUrlcardvip;
                _viewModel.SetCardFrameCommand.Execute(null);
            }
        }
        /// <summary>
        /// Same as BtnCardVip_Clicked, with FrameType "cardg" and the URL from the second card
        /// list.
        /// </summary>
        private void BtnCardGod_Clicked(object sender, EventArgs e)
        {
               this.FrameType = "cardg";
            if (this.curImgUrlcardgod != null && this.curImgUrlcardgod.Length > 10)
            {
                _viewModel.frameUrl = this.curImgUrlcardgod;
                _viewModel.SetCardFrameCommand.Execute(null);
            }
           
        }
        /// <summary>
        /// Switches the avatar section between its two sub-tabs. The chosen tab's first child takes
        /// the highlight background and its label turns white, while the other tab gets the light
        /// background and a grey label. God_Tapped is the reverse.
        /// </summary>
        private void VIP_Tapped(object sender, EventArgs e)
        {
            vipDel.IsVisible = true;
            godDel.IsVisible = false;
            vip.Children[0].BackgroundColor = Color.FromHex("#2C9EFF");
            god.Children[0].BackgroundColor = Color.FromHex("#f4f6fa");
            ((Label)vip.Children[1]).TextColor = Color.FromHex("#ffffff");
            ((Label)god.Children[1]).TextColor = Color.FromHex("#5f5f6b");
        }
        private void God_Tapped(object sender, EventArgs e)
        {
            vipDel.IsVisible = false;
            godDel.IsVisible = true;
            god.Children[0].BackgroundColor = Color.FromHex("#2C9EFF");
            vip.Children[0].BackgroundColor = Color.FromHex("#f4f6fa");
            ((Label)god.Children[1]).TextColor = Color.FromHex("#ffffff");
            ((Label)vip.Children[1]).TextColor = Color.FromHex("#5f5f6b");
        }
        /// <summary>
        /// Same two-tab switch for the card section, toggling vipcardDel and godcardDel.
        /// GodCard_Tapped is the reverse.
        /// </summary>
        private void VIPCard_Tapped(object sender, EventArgs e)
        {
            vipcardDel.IsVisible = true;
            godcardDel.IsVisible = false;
            vipcard.Children[0].BackgroundColor = Color.FromHex("#2C9EFF");
            godcard.Children[0].BackgroundColor = Color.FromHex("#f4f6fa");
            ((Label)vipcard.Children[1]).TextColor = Color.FromHex("#ffffff");
            ((Label)godcard.Children[1]).TextColor = Color.FromHex("#5f5f6b");
        }
        private void GodCard_Tapped(object sender, EventArgs e)
        {
            vipcardDel.IsVisible = false;
            godcardDel.IsVisible = true;
            godcard.Children[0].BackgroundColor = Color.FromHex("#2C9EFF");
            vipcard.Children[0].BackgroundColor = Color.FromHex("#f4f6fa");
            ((Label)godcard.Children[1]).TextColor = Color.FromHex("#ffffff");
            ((Label)vipcard.Children[1]).TextColor = Color.FromHex("#5f5f6b");
        }
    }
}
