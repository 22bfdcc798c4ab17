/*
 * Shows hobby categories as tabs and their hobbies as tappable cells, and loads recommended users
 * for the chosen hobby. A hobby tap does one of three things, depending on jumptype: it opens the
 * screenshot page for an application, loads recommendations on the page itself, or opens an order
 * window. OnAppearing fetches the hobbies and listens for a "Send" message. When that message is
 * true and HobbyData has been set, SelectGame picks the category tab and the parameterless
 * TapGestureRecognizer_Tapped highlights the matching hobby and calls loadGames. The fields
 * jumptype, baseJumptype, hb_name and priceOrder are shared between these handlers. Tapping a user
 * cell opens a skills page or a profile page through IWPF.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Voice.CustomCells;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectGamesPage : ContentPage
    {
        public SelectGamesPage()
        {
            // jumptype starts empty, which falls through to the order-window branch of the tap
            // handler until a caller sets it. hb_name starts empty so the first loadGames with a
            // non-blank name resets paging.
            jumptype = "";
            hb_name = string.Empty;
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // The same view model is kept in a field so handlers can run its commands and read its
            // Games groups.
            BindingContext = viewModel = new SelectGamesViewModel();

        }
        /// <summary>
        /// Built only in the applygod branch and handed on to the screenshot page.
        /// </summary>
        UserApplyAuditData applyData;

        SelectGamesViewModel viewModel;
        public string jumptype;
        // The jumptype the page was opened with, kept so a category change can return to it.
        private string baseJumptype;
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.GetHobbyCommand.Execute(false);

            // Unsubscribing first stops each reappearance from stacking another handler, which
            // would run the selection once per earlier appearance.
            MessagingCenter.Unsubscribe<SelectGamesPage, bool>(this, "Send");
            MessagingCenter.Subscribe<SelectGamesPage, bool>(this, "Send", (sender, arg) =>
            {
                if (arg && HobbyData != null)
                {
                    // The UI changes are run on the main thread. SelectGame runs first so jumptype
                    // is settled before the highlight step calls loadGames.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SelectGame();
                        TapGestureRecognizer_Tapped();
                    });
                }
            });
        }


        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();

        }
        /// <summary>
        /// The tap parameter is the HobbyData bound to the cell. int.Parse throws if hb_id is not
        /// numeric.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (jumptype == "applygod")
            {
                BigGodScreenshotPage page = new BigGodScreenshotPage();
                HobbyData hobbydata = (HobbyData)((TappedEventArgs)e).Parameter;
                 applyData = new UserApplyAuditData();
                applyData.hb_id = int.Parse(hobbydata.hb_id);
                applyData.hb_name =hobbydata.hb_name;
                page.hobbyid = int.Parse(hobbydata.hb_id);
                page.hobbyname = hobbydata.hb_name;
 

                page.applyData = applyData;
                Navigation.PushAsync(page);
               
            }
            else if (jumptype == "game")
            {
                // The sender is the tapped cell and its parent holds all sibling cells. Each
                // sibling must be a StackLayout with a Label at index 1, or the casts throw.
                StackLayout layout = (StackLayout)sender;
                var hobbyList = ((StackLayout)layout.Parent).Children;
                foreach (StackLayout child in hobbyList)
                {
                    child.Opacity = 0.4;
                    ((Label)child.Children[1]).TextColor = Color.FromHex("#141418");
                }

                layout.Opacity = 1;
                ((Label)layout.Children[1]).TextColor = Color.FromHex("#2C9EFF");

                var gamehobby = (HobbyData)((TappedEventArgs)e).Parameter;

                loadGames(gamehobby, 0);
            }
            else

            {
               
                HobbyData hobby = (HobbyData)((TappedEventArgs)e).Parameter;
                // Opens SendOrdersPage for this hobby id in a separate window, with the other
                // arguments passed through unchanged.
                DependencyService.Get<IWPF>().OpenWindows(new SendOrdersPage(int.Parse(hobby.hb_id), false, 0),1002, 682, 0, 1, 0, -1, -1, false, "-1", true,false);
            }
        }

        /// <summary>
        /// Finds the cell whose title exactly equals HobbyData.hb_name, with no trimming. If
        /// several match, the last one wins; if none matches, nothing is highlighted or loaded.
        /// </summary>
        private void TapGestureRecognizer_Tapped()
        {
            var layout = ((StackLayout)SelectGames.Children[0]).Children;

            StackLayout tapLayout = null;

            foreach (StackLayout child in layout)
            {
                var _title = (Label)child.Children[1];

                child.Opacity = 0.4;
                _title.TextColor = Color.FromHex("#141418");

                if (_title.Text.Equals(HobbyData.hb_name))
                {
                    tapLayout = child;
                }
            }

            if (tapLayout != null)
            {
                tapLayout.Opacity = 1;
                ((Label)tapLayout.Children[1]).TextColor = Color.FromHex("#2C9EFF");
                // The cell's BindingContext is the HobbyData it displays.
                var gamehobby = (HobbyData)tapLayout.BindingContext;
                loadGames(gamehobby, 0);
            }
        }

        /// <summary>
        /// Stays 0 until the price tap; loadGames then sends 3 instead of the default 1.
        /// </summary>
        int priceOrder;
        private void priceOrder_Tapped(object sender, EventArgs e)
        {
            //弃用排序不需要费用状态，都是高端局
            priceOrder = 3;
        }

        private string hb_name;

        private void loadGames(HobbyData hobby, int selected_index)
        {
            // When the trimmed name differs from the last loaded one, paging restarts and the old
            // results are cleared so two hobbies' users are not mixed. Loading the same hobby
            // again keeps the list.
            if (hobby.hb_name.Trim() != hb_name)
            {
                viewModel.PageIndexRecommend_0 = 0;
                viewModel.UsersRecommend_0.Clear();
                hb_name = hobby.hb_name;
            }

            // Request keys are pageindex (always 0 here), hb_id, rcmd_type and index. Both callers
            // pass 0 for index. For example, hb_id "12" with no price tap gives hb_id=12 and
            // rcmd_type=1.
            Dictionary<string, int> pageInfo = new Dictionary<string, int>();
            pageInfo.Add("pageindex", 0);
            pageInfo.Add("hb_id", int.Parse(hobby.hb_id));
            int order = priceOrder > 0 ? priceOrder : 1;
            pageInfo.Add("rcmd_type", order);
            viewModel.HB_ID = int.Parse(hobby.hb_id);
            pageInfo.Add("index", selected_index);
            viewModel.GetRecommendCommand.Execute(pageInfo);
        }

        /// <summary>
        /// The sender is a category Frame among sibling Frames, each with a Label at index 0. All
        /// of them are greyed, then the tapped one is coloured.
        /// </summary>
        private void Select_Tapped(object sender, EventArgs e)
        {
            var layout = ((StackLayout)((Frame)sender).Parent).Children;

            foreach (Frame child in layout)
            {
                child.BackgroundColor = Color.FromHex("ebebeb");
                ((Label)child.Children[0]).TextColor = Color.FromHex("141418");
            }

            ((Frame)sender).BackgroundColor = Color.FromHex("FFC582");
            ((Label)((Frame)sender).Children[0]).TextColor = Color.FromHex("ffffff");

            // The tap parameter is the category key; jumptype is set to "game" only for "游戏" (an
            // application keeps "applygod") and otherwise returns to the value the page was opened
            // with.
            string selectText = ((TappedEventArgs)e).Parameter.ToString();

            // Stays null if no group key matches, which leaves the hobby list with no items.
            IEnumerable<HobbyData> array = null;
            if (baseJumptype == null)
            {
                // Captured only on the first category change, so later changes always start from
                // the value the page was opened with.
                baseJumptype = jumptype;
            }
            jumptype = baseJumptype;

            // If group keys repeat, the last matching group is shown.
            foreach (IGrouping<string, HobbyData> item in viewModel.Games)
            {
                if (item.Key.Equals(selectText))
                {
                    if (selectText.Equals("游戏") && jumptype != "applygod")
                    {
                        jumptype = "game";
                    }
                    array = item;
                }
            }

            BindableLayout.SetItemsSource(layList, array);
        }

        /// <summary>
        /// Does the same as a category tap, but the category comes from HobbyData.hb_type instead
        /// of a tap parameter.
        /// </summary>
        private void SelectGame()
        {
            IEnumerable<HobbyData> array = null;
            if (HobbyData == null)
            {
                return;
            }
            IList<View> layouts = Select_Name.Children;
            if (baseJumptype == null)
            {
                baseJumptype = jumptype;
            }
            jumptype = baseJumptype;
            // i counts the frames in step with the loop, so layouts[i] is the current child.
            int i = -1;
            foreach (IGrouping<string, HobbyData> item in viewModel.Games)
            {
                if (item.Key.Equals(HobbyData.hb_type))
                {
                    if (HobbyData.hb_type.Equals("游戏") && jumptype != "applygod")
                    {
                        jumptype = "game";
                    }
                    // The tabs are recoloured only inside the matching-group branch, so an hb_type
                    // with no group leaves them unchanged.
                    foreach (Frame child in layouts)
                    {
                        i += 1;
                        child.BackgroundColor = Color.FromHex("ebebeb");
                        ((Label)child.Children[0]).TextColor = Color.FromHex("141418");
                        if (((Label)child.Children[0]).Text.Equals(HobbyData.hb_type))
                        {
                            layouts[i].BackgroundColor = Color.FromHex("FFC582");
                            ((Label)((Frame)layouts[i]).Children[0]).TextColor = Color.FromHex("ffffff");
                        }
                    }
                    array = item;
                }
            }
            BindableLayout.SetItemsSource(layList, array);
        }

        /// <summary>
        /// Set by the caller before the "Send" message; while it is null, the message handler does
        /// nothing.
        /// </summary>
        public HobbyData HobbyData;

        private void BtnMin(object sender, EventArgs e)
        {
            // Minimize and close are routed through IWPF, keyed by the page Title.
            DependencyService.Get<IWPF>().Mini(Title, this, true);
        }

        private void BtnClose(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Close(Title, this, true);
        }

        private void UserInfoViewCell_Tapped(object sender, EventArgs e)
        {
            UserInfoData userInfoData = ((UserInfoViewCell)sender).UserInfo;

            // A missing user or a user_id of 0 or less is ignored. isgod == 1 chooses the skills
            // page, and any other value chooses the profile page.
            if (userInfoData != null && userInfoData.user_id > 0)
            {

                if (userInfoData.isgod == 1)
                {
                    var page = new SkillsSpecificationsPage();
                    page.user_id = userInfoData.user_id;
                    DependencyService.Get<IWPF>().OpenWindows(page, 652, 682, 0, 1, 2, -1, -1, false, "-1", true,false);

                }
                else
                {
                    var page = new AboutMePage(userInfoData.user_id);
                    DependencyService.Get<IWPF>().OpenWindows(page, 652, 682, 0, 1, 2, -1, -1, false, "-1", true,false);

                }
            }
        }

        private void UserInfoViewCell_User_Tapped(object sender, ItemTappedEventArgs e)
        {
            // FlowListView reports the tapped item through FlowLastTappedItem rather than the
            // event args.
            UserInfoData userInfoData = (UserInfoData)((DLToolkit.Forms.Controls.FlowListView)sender).FlowLastTappedItem;

            if (userInfoData != null && userInfoData.user_id > 0)
            {

                if (userInfoData.isgod == 1)
                {
                    var page = new SkillsSpecificationsPage();
                    page.user_id = userInfoData.user_id;
                    DependencyService.Get<IWPF>().OpenWindows(page, 652, 682, 0, 1, 2, -1, -1, false, "-1", true,false);

                }
                else
                {
                    var page = new AboutMePage(userInfoData.user_id);
                    DependencyService.Get<IWPF>().OpenWindows(page, 652, 682, 0, 1, 2, -1, -1, false, "-1", true,false);

                    // Only the profile-page branch sets the window title, to the nickname followed
                    // by "的资料".
                    DependencyService.Get<IWPF>().SetWindowTitle(userInfoData.nick_name + "的资料", true);
                }
            }
        }
     
    }
}
