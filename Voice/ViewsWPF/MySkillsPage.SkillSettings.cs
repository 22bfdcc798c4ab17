/*
 * Handles the skill-settings part of the page: turning a hobby's switch off, picking start and end
 * times, checking a typed price against a suggested range, showing and saving the user's detail
 * choices for a hobby, and playing or recording a voice clip. Opening the overlay looks up the
 * hobby whose id is in lb_hobby_id; ShowData then fetches its detail groups, builds a label and a
 * checkbox SelectionView for each group in layoutHB, and ShowUserData marks the user's saved
 * choices. Saving reads those SelectionViews back out of layoutHB, so it depends on ShowData
 * having filled the layout first. Recording clears fileurl and playback reads it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Models;
using Voice.ViewModels;
using Acr.UserDialogs;
using Voice.Services;
using Xamarin.Essentials;
using Plugin.InputKit.Shared.Controls;
using Voice.Helpers;
using Plugin.Media;
using Refractored.XamForms.PullToRefresh;

namespace Voice.ViewsWPF
{
    public partial class MySkillsPage : ContentPage
    {
        /// <summary>
        /// Sets hobby_id and switchon on the view model before ChangeSwitchCommand runs, because
        /// the command reads them there. It then recolors this button and the second child of its
        /// parent StackLayout, which assumes the paired button sits at index 1. int.Parse throws if
        /// lb_hobby_id is empty or not a number.
        /// </summary>
        void btnCloseOrder_Clicked(object sender, System.EventArgs e)
        {
            _viewModel.hobby_id = int.Parse(lb_hobby_id.Text);
            _viewModel.switchon = 0;
            _viewModel.ChangeSwitchCommand.Execute(null);
            ((Button)sender).BackgroundColor = Color.FromHex("#37e392");
            ((Button)((StackLayout)((Button)sender).Parent).Children[1]).BackgroundColor = Color.FromHex("#5f5f6b");
        }


        //时间框选择
        void starttimetext_Focused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            // Moves focus to the start picker, so the time is chosen there and copied into the
            // text box when the picker loses focus.
            starttimepicker.Focus();

        }
        void endtimetext_Focused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            endtimepicker.Focus();

        }

        void starttimepicker_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {

            // The picker's TimeSpan is checked as text, for example 09:30:00. If the check fails,
            // an alert is shown and the text box keeps its old value.
            if (!Helper.IsTimeHourMins(this.starttimepicker.Time.ToString()))
            {
                // PushModalAsync is not awaited, so the handler returns while the alert opens.
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "时间格式错误"));
                return;
            }
            starttimetext.Text = starttimepicker.Time.ToString();

        }
        void endtimepicker_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            if (!Helper.IsTimeHourMins(endtimepicker.Time.ToString()))
            {
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "时间格式错误"));
                return;
            }
            // Only an end time earlier than the start is rejected, so equal times such as 10:00
            // and 10:00 pass.
            if (this.endtimepicker.Time < this.starttimepicker.Time)
            {
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "截止时间应该大于开始时间"));
                return;
            }
            endtimetext.Text = endtimepicker.Time.ToString();
        }

        void aboutedittext_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // The counter shows the trimmed length out of 50, so "  hi " gives "2/50". Nothing
            // here limits the length.
            TextSum.Text = abouteditor.Text.Trim().Length + "/50";
        }

        void entertext_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            if (!string.IsNullOrEmpty(entertext.Text))
            {
                if (Helper.IsInteger(entertext.Text))
                {
                    // The suggested price must hold two integers joined by '~'. For "10~50", the
                    // values 10 through 50 pass because both bounds are inclusive, while 9 or 51
                    // raise the alert.
                    var price = _viewModel.firstHobby.hb_suggest_price.Split('~');

                    if (Convert.ToInt32(entertext.Text) < Convert.ToInt32(price[0]) || Convert.ToInt32(entertext.Text) > Convert.ToInt32(price[1]))
                    {
                        // Only an out-of-range integer sets isPrice to false here. Non-integer and
                        // empty input only show the alert.
                        isPrice = false;
                        Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请根据价格区间设置价格!!"));

                    }

                }
                else
                {
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请根据价格区间设置价格!!"));

                }
            }
            else
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请根据价格区间设置价格!!!"));

            }

        }


        void OFF_Tapped(System.Object sender, System.EventArgs e)
        {
            overgod.IsVisible = false;
        }
        void OverGod_Tapped(System.Object sender, System.EventArgs e)
        {
            overgod.IsVisible = true;
            // With no hobby id, the overlay stays visible but empty and only a marker line is
            // logged.
            if (string.IsNullOrEmpty(this.lb_hobby_id.Text))
            {
                Console.WriteLine("*****************");
                return;
            }
            
            int id = int.Parse(this.lb_hobby_id.Text);

            // hb_id is compared as an int, so an id like "007" matches 7. Each matching hobby
            // starts its own ShowData call.
            foreach( var hobby in this.viewModel.Hobbys)
            {
                if(id == Convert.ToInt32(hobby.hb_id))
                {
                    this.ShowData(hobby);
                }
            }
        }


        /// <summary>
        /// ShowData is async void, so callers cannot await it. It clears layoutHB first so that
        /// reopening does not stack controls. The user's saved choices are fetched even if the
        /// detail fetch fails, but ShowUserData then has no SelectionViews to mark.
        /// </summary>
        async void ShowData(HobbyData hobby)
        {
            layoutHB.Children.Clear();
            if (hobby != null)
            {
                if (await this.viewModel.ExecuteGetHobbyDetailDataCommand(hobby.hb_id))
                {
                    foreach (var hbData in this.viewModel.HobbyDetail)
                    {
                        Label label = new Label
                        {
                            Text = hbData.hp_name,
                            TextColor = Color.FromHex("#141418"),
                            HeightRequest = 20,
                            FontSize = 16,
                            IsVisible = true,
                            Margin = new Thickness(0, 10, 0, 6)
                        };
                        layoutHB.Children.Add(label);

                        SelectionView selectionView = new SelectionView
                        {
                            ItemsSource = hbData.hpd,
                            ItemDisplayBinding = new Binding("hpd_value"),
                            IsVisible = true,
                            ColumnNumber = 5,
                            ButtonHeight = 26,
                            ButtonWidth = 80,
                            ButtonCornerRadius = 4,
                            ButtonUnSelectedColor = Color.FromHex("#e7eaf0"),
                            ButtonUnSelectedTextColor = Color.FromHex("#141418"),
                            ButtonSelectedColor = Color.FromHex("#9f87fc"),
                            ButtonSelectedTextColor = Color.FromHex("#ffffff"),
                            Padding = 0,
                            ColumnSpacing = 8,
                            RowSpacing = 10,
                            ButtonFontSize = 12,
                            Margin = new Thickness(0, 1, 0, 1),

                        };
                        // The checkbox type is what ShowUserData and btnSaveSetting_Clicked filter
                        // on. Changing it here would hide these views from both methods.
                        selectionView.SelectionType = SelectionType.Checkbox;

                        layoutHB.Children.Add(selectionView);
                    }
                }
                if (await this.viewModel.ExecuteGetUserHobbyDetailDataCommand(hobby.hb_id))
                {
                    this.ShowUserData();
                }
            }
        }

        void ShowUserData()
        {
            var UserDetail = this.viewModel.UserHobbyDetail;
            var stacklayout = this.layoutHB.Children;
            foreach (var st in stacklayout)
            {
                // For each checkbox view, this selects the items whose hpd_id matches a saved
                // hobby_detail_id. Saved ids 3 and 7 against items 3, 5 and 7 select 3 and 7. A
                // view with no matches gets an empty selection.
                if (st is SelectionView && ((SelectionView)st).SelectionType == SelectionType.Checkbox)
                {
                    List<HobbyDetailDataItem> items = new List<HobbyDetailDataItem>();
                    foreach (HobbyDetailDataItem item in ((SelectionView)st).ItemsSource)
                    {
                        foreach (var d in UserDetail)
                        {
                            if (int.Parse(item.hpd_id) == d.hobby_detail_id)
                            {
                                items.Add(item);
                            }
                        }
                    }
                    ((SelectionView)st).SelectedItems = items;
                }
            }
        }
        void btnSaveSetting_Clicked(object sender, System.EventArgs e)
        {
            var children = this.layoutHB.Children;
            var data = new Dictionary<string, string>();
            IList<int> mstrdata = new ObservableCollection<int>();
            foreach (var child in children)
            {
                if (child is SelectionView && ((SelectionView)child).SelectionType == SelectionType.Checkbox)
                {
                    var t = ((SelectionView)child).SelectedItems;
                    // A null selection in any group stops the whole save with an alert. An empty
                    // list passes and adds nothing.
                    if (t == null)
                    {
                        Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请您选择您技能设置"));
                        return;
                    }
                    foreach (var item in t)
                    {
                        if (item is HobbyDetailDataItem)
                        {
                            HobbyDetailDataItem mydata = (HobbyDetailDataItem)item;
                            // This step removes duplicates across all groups and keeps the order
                            // in which ids are first seen. Picking 4 and 2 in one group and 4 in
                            // another gives "4,2".
                            if (!mstrdata.Contains(int.Parse(mydata.hpd_id)))
                            {
                                mstrdata.Add(int.Parse(mydata.hpd_id));
                            }
                        }
                    }

                }
            }
            // The Hbid value comes from viewModel.Hobby_ID, not from lb_hobby_id.
            data.Add("Hbid", viewModel.Hobby_ID.ToString());
            data.Add("Hdps", string.Join(",", mstrdata.ToArray<int>()));
            // UpdateUserHobbyDetailCommand reads hobby_detail_ids from the view model, so it must
            // be set before Execute.
            viewModel.hobby_detail_ids = string.Join(",", mstrdata.ToArray<int>());
            this.viewModel.UpdateUserHobbyDetailCommand.Execute(null);
        }

        void TapGestureRecognizer_Tapped_1(System.Object sender, System.EventArgs e)
        {

            // The tap parameter supplies the default clip path. A non-blank fileurl overrides it.
            var data = ((TappedEventArgs)e).Parameter.ToString();
            if (!fileurl.Trim().Equals(""))
            {
                data = fileurl;
            }

            // A length label of "0", after trimming, means there is no clip, so the tap does
            // nothing.
            if (!lbWavLength.Text.Trim().Equals("0"))
            {
                if (!animationView.IsPlaying)
                {

                    // Animation keeps a reference to the playing view while playback runs. The
                    // stop branch sets it back to null.
                    Animation = animationView;
                    animationView.Play();//开始动图
                }
                else
                {
                    // This branch ends the animation and stops playback instead of playing the
                    // file again.
                    animationView.PlaybackFinished();
                    Animation = null;
                    PcRecorder.Stop();
                    return;
                }
                // Playback starts only on the start branch, because the stop branch returns first.
                // Repeated taps therefore toggle between playing and stopping.
                PcRecorder.PlayFile<MySkillsPage>(data);
            }


        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // Stops any playback and clears fileurl, so playback falls back to the tap parameter
            // until fileurl is set again.
            PcRecorder.Stop();
            fileurl = "";

            // Without microphone permission, an alert is shown and the recorder pop page is not
            // opened.
            if (!PcRecorder.HasMic())//没有麦克风使用权限
            {
                Navigation.PushModalAsync(new AlertPopPage("NULLVOICE_CONFIRM", "", ""));
                return;
            }
            var page = new RecordPopPage();
            page.ContentName = "MySkillsPage";
            Navigation.PushModalAsync(page);
        }

    }


}
