/*
 * Shows a user's backpack in two tabs, rewards and fragments, and opens other pages from taps. The
 * constructor stores the Backpack and Profile, binds the fragment list and opens the rewards tab,
 * which filters and reorders reward_list into the flow list. Reward actions read either the flow
 * list's selected item or a tapped tile's binding context. Most of them first check login through
 * AppSetting.isLoginAndPushAsync. Undoing a synthesis calls RewardHelper and, on success, replaces
 * backpack.reward_list with a copy missing that reward.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using System;
using System.Collections.Generic;

using Voice.Helper;
using Voice.LoginRegisterPages;
using Voice.Models;
using Voice.TableModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyBackpackPage : ContentPage
    {
        /// <summary>
        /// Shared by every handler; BtnUndoSynthesis_Clicked replaces its reward_list, so later
        /// switches to the rewards tab rebuild from the shortened list.
        /// </summary>
        private Backpack backpack;
        private readonly Profile currentProfile;
        public MyBackpackPage(Backpack currentbackpack, Profile profile)
        {
            InitializeComponent();
            backpack = currentbackpack;
            currentProfile = profile;
            BindingContext = backpack;
            frg_already_list.ItemsSource = backpack.fgrment_list;
            // The handler ignores its arguments, so nulls are enough; this makes the rewards tab
            // the opening view.
            ClickTabBtn_0(null, null);
        }

        public async void LoadDataTemplate(object sender, SelectedItemChangedEventArgs args)
        {
            // Clearing the selection at the end fires this handler again with nothing selected,
            // and this check ends that second call.
            if (frg_already_list.SelectedItem == null)
                return;
            await Navigation.PushAsync(new RewardSynthesisPage(frg_already_list.SelectedItem as BackpackFragmentList));
            this.frg_already_list.SelectedItem = null;
        }

        public async void ClickTabBtn_0(object sender, EventArgs e)
        {
            ly_empty.IsVisible = false;
            ly_list_0.IsVisible = true;
            ly_list_1.IsVisible = false;
            btn_tab_reward.BackgroundColor = Color.FromHex("#2c9eff");
            btn_tab_already.BackgroundColor = Color.FromHex("#595F6E");

            // With no rewards, the empty layout shows while list 0 stays visible.
            if (backpack.reward_list == null || backpack.reward_list.Count == 0)
            {
                ly_empty.IsVisible = true;
            }
            else
            {
                var collection = new List<Backpack>();
                var list1 = new List<Backpack>();
                var list2 = new List<Backpack>();
                var list3 = new List<Backpack>();

                foreach (Backpack b in backpack.reward_list)
                {
                    if (b.reward_type != "6")//过滤红包
                        collection.Add(b);
                }

                // Even positions go to list1 and odd ones to list2; the i == 0 and i == 1 branches
                // give the same result as the modulo rule.
                for (int i = 0; i < collection.Count; i++)
                {
                    if (i == 0)
                    {
                        list1.Add(collection[i]);
                        continue;
                    }
                    if (i == 1)
                    {
                        list2.Add(collection[i]);
                        continue;
                    }

                    if (i % 2 == 0)
                    {
                        list1.Add(collection[i]);
                    }
                    else
                    {
                        list2.Add(collection[i]);
                    }
                }

                // list3 refers to list1 or list2 itself, so AddRange extends that list. With five
                // items A to E, list1 is A,C,E (odd count) and list2 is B,D, giving B,D,A,C,E;
                // with four items A to D the result is A,C,B,D.
                if (list1.Count % 2 == 0)
                {
                    list3 = list1;
                    list3.AddRange(list2);
                }
                else
                {
                    list3 = list2;
                    list3.AddRange(list1);
                }

                reward_flowlist.FlowItemsSource = list3;
            }
        }

        public void ClickTabBtn_1(object sender, EventArgs e)
        {
            btn_tab_reward.BackgroundColor = Color.FromHex("#595F6E");
            btn_tab_already.BackgroundColor = Color.FromHex("#2c9eff");

            // The fragment list was bound once in the constructor, so this tab only switches
            // layouts and rebuilds nothing.
            if (backpack.fgrment_list == null || backpack.fgrment_list.Count == 0)
            {
                ly_list_0.IsVisible = false;
                ly_list_1.IsVisible = false;
                ly_empty.IsVisible = true;
            }
            else
            {
                ly_list_0.IsVisible = false;
                ly_list_1.IsVisible = true;
                ly_empty.IsVisible = false;
            }
        }

        private async void BtnuploadMyBackpack_Clicked(object sender, EventArgs e)
        {
            // A false result ends the handler before any page is pushed.
            bool isLogin = await AppSetting.isLoginAndPushAsync(this.Navigation);
            if (!isLogin)
                return;

            await Navigation.PushAsync(new StakeContributePage(backpack.my_reward.reward_url));
        }

        /// <summary>
        /// Same steps as BtnuploadMyBackpack_Clicked: both open StakeContributePage with the URL
        /// from backpack.my_reward.
        /// </summary>
        public async void BtnUploadMyBackpackUnLogin_Clicked(object sender, EventArgs e)
        {
            bool isLogin = await AppSetting.isLoginAndPushAsync(this.Navigation);
            if (!isLogin)
                return;

            await Navigation.PushAsync(new StakeContributePage(backpack.my_reward.reward_url));
        }

        public async void BtnMergeReward_Clicked(object sender, EventArgs e)
        {
            bool isLogin = await AppSetting.isLoginAndPushAsync(this.Navigation);
            if (!isLogin)
                return;

            // Uses the flow list's current selection; with nothing selected the tap does nothing.
            var b = reward_flowlist.SelectedItem as Backpack;
            if (b == null)
                return;

            await Navigation.PushAsync(new RewardSynthesisPage(b));
            this.reward_flowlist.SelectedItem = null;
        }

        public async void BtnUndoSynthesis_Clicked(object sender, EventArgs e)
        {
            var cancelled = await new ConfirmDialog(null, "确定撤销打卡吗？").ShowAsync();
            // A true result from the dialog, though stored as cancelled, is what continues with
            // the undo; this handler has no login check.
            if (cancelled)
            {
                var b = reward_flowlist.SelectedItem as Backpack;
                if (b == null)
                    return;
                // The request carries the reward's reward_url and the profile_id of the Profile
                // given to the constructor; code 0 means success.
                ResultModel<string> res = await RewardHelper.UndoSynthesisReward(new { b.reward_url, profile_id = currentProfile.profile_id });

                if (res.code == 0)
                {
                    await DisplayAlert(null, "撤销成功", "确定");
                    ///移除这条打卡
                    var reward_list = new List<Backpack>(backpack.reward_list);
                    // The reward is matched by reward_url on a copy of the list; if nothing
                    // matches, Find gives null and Remove changes nothing.
                    var undoReward = reward_list.Find(r => r.reward_url == b.reward_url);
                    reward_list.Remove(undoReward);
                    backpack.reward_list = reward_list;
                    // The flow list now shows backpack.reward_list directly, without the type
                    // filter and reordering that ClickTabBtn_0 applies, until that tab is clicked
                    // again.
                    reward_flowlist.FlowItemsSource = backpack.reward_list;
                    this.reward_flowlist.SelectedItem = null;
                }
                else
                    await DisplayAlert(null, res.msg ?? "error", "确定");
            }
        }

        public async void BtnUseReward_Clicked(object sender, EventArgs args)
        {
            bool isLogin = await AppSetting.isLoginAndPushAsync(this.Navigation);
            if (!isLogin)
                return;


            // Taps on a tile arrive with the Frame as sender; any other sender, or none, falls
            // back to the flow list selection.
            if (sender == null || !(sender is Frame))
            {
                if (reward_flowlist.SelectedItem == null)
                    return;
                await Navigation.PushAsync(new UseReward(reward_flowlist.SelectedItem as Backpack));
                this.reward_flowlist.SelectedItem = null;
            }
            else
            {
                Frame obj = ((Frame)(sender)) as Frame;
                // Each tile's BindingContext is its Backpack item; this local shadows the backpack
                // field.
                var backpack = obj.BindingContext as Backpack;
                await Navigation.PushAsync(new UseReward(backpack));
            }
        }
    }
}
