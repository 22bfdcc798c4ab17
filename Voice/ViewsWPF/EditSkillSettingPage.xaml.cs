/*
 * Code-behind for a page that edits a user's selections for one hobby's detail options. On each
 * appearance it asks the view model for hobbies and listens for two messages: "defaulthobby"
 * pre-loads an existing hobby, and "setresult" closes the page on success. ShowData rebuilds
 * layoutHB with a label and a multi-select button grid for each detail group, then ShowUserData
 * pre-selects the user's saved options. The send button gathers every selected option id from
 * those grids into a comma-separated string on the view model and runs its update command.
 */
using Plugin.InputKit.Shared.Controls;
using System;
using Voice.Controls;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditSkillSettingPage : ContentPage
    {
        EditSkillSettingViewModel viewModel;
        /// <summary>
        /// A hb_id of 0 means no hobby is preset, so the "defaulthobby" handler does nothing and
        /// the user picks one from prHobbys.
        /// </summary>
        public EditSkillSettingPage(int hb_id = 0)
        {
            this.InitializeComponent();
            this.viewModel = new EditSkillSettingViewModel();
            this.BindingContext = this.viewModel;
            this.viewModel.Hobby_ID = hb_id;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.viewModel.GetHobbyCommand.Execute(false);

            // OnAppearing runs every time the page is shown, so unsubscribing first keeps the
            // handler from being registered more than once.
            MessagingCenter.Unsubscribe<EditSkillSettingPage, string>(this, "setresult");
            // Only messages whose sender is typed as EditSkillSettingPage reach this handler, and
            // only the argument "success" pops the page.
            MessagingCenter.Subscribe<EditSkillSettingPage, string>(this, "setresult", (sender, arg) =>
            {
                if (arg == "success")
                {
                    this.Navigation.PopAsync();
                }
            });

            MessagingCenter.Unsubscribe<EditSkillSettingPage, HobbyData>(this, "defaulthobby");
            MessagingCenter.Subscribe<EditSkillSettingPage, HobbyData>(this, "defaulthobby", (sender, arg) =>
            {
                // This only applies when the page was opened for an existing hobby; the picker is
                // then disabled so that hobby cannot be swapped.
                if (this.viewModel.Hobby_ID > 0)
                {
                    this.prHobbys.IsEnabled = false;
                    ShowData(arg);
                }
            });
        }

        async void ShowData(HobbyData hobby)
        {
            // The layout is cleared first so that choosing another hobby replaces the previous
            // groups rather than appending to them.
            this.layoutHB.Children.Clear();

            if (hobby != null)
            {
                if (await this.viewModel.ExecuteGetHobbyDetailDataCommand(hobby.hb_id))
                {
                    // Each detail group adds a Label followed by its SelectionView, so the
                    // layout's children alternate between the two.
                    foreach (var itemHD in this.viewModel.HobbyDetail)
                    {
                        Label label = new Label();
                        label.Text = itemHD.hp_name;
                        label.TextColor = Color.FromHex("#141418");
                        label.HeightRequest = 20;
                        label.FontSize = 16;
                        label.IsVisible = true;
                        label.Margin = new Thickness(0, 10, 0, 6);
                        this.layoutHB.Children.Add(label);

                        SelectionView picker = new SelectionView();

                        picker.ItemsSource = itemHD.hpd;
                        // Each option button shows its hpd_value, while the item itself, including
                        // hpd_id, stays available for saving.
                        picker.ItemDisplayBinding = new Binding("hpd_value");
                        picker.IsVisible = true;
                        picker.ColumnNumber = 4;
                        picker.ColumnSpacing = 10;
                        picker.RowSpacing = 1;
                        picker.Margin = new Thickness(0, 1, 0, 1);
                        picker.SelectionType = Plugin.InputKit.Shared.Controls.SelectionType.MultipleButton;


                        this.layoutHB.Children.Add(picker);
                    }
                }

                // This runs after the grids are built, because ShowUserData can only mark
                // selections on SelectionViews already in the layout.
                if (await this.viewModel.ExecuteGetUserHobbyDetailDataCommand(hobby.hb_id))
                {
                    this.ShowUserData();
                }
            }
        }

        void ShowUserData()
        {
            var hobby_detils = this.viewModel.UserHobbyDetail;
            var views = this.layoutHB.Children;
            foreach (var view in views)
            {
                // Labels in the layout are skipped; only the option grids are processed.
                if (typeof(SelectionView).IsInstanceOfType(view))
                {
                    SelectionView selectionView = (SelectionView)view;

                    if (selectionView.SelectionType == Plugin.InputKit.Shared.Controls.SelectionType.MultipleButton)
                    {
                        var list = new System.Collections.Generic.List<HobbyDetailDataItem>();
                        foreach (HobbyDetailDataItem item in selectionView.ItemsSource)
                            foreach (var userhbd in hobby_detils)
                            {
                                // String ids are parsed for comparison; for example, an option
                                // with hpd_id "12" is selected when a saved entry has
                                // hobby_detail_id 12.
                                if (int.Parse(item.hpd_id) == userhbd.hobby_detail_id)
                                    list.Add(item);
                            }
                        ((SelectionView)view).SelectedItems = list;
                    }
                }
            }
        }

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            HobbyData selectItem = null;
            // Both "no selection" (-1) and the first entry (index 0) are ignored, so neither loads
            // any details.
            if (selectedIndex != -1 && selectedIndex != 0)
            {
                selectItem = (Voice.Models.HobbyData)picker.ItemsSource[selectedIndex];
                this.viewModel.Hobby_ID = int.Parse(selectItem.hb_id);

                this.ShowData(selectItem);
            }
        }

        private void BtnCancle_Clicked(object sender, EventArgs e)
        {
            this.Navigation.PopAsync();
        }

        private void BtnSendOrder_Clicked(object sender, EventArgs e)
        {
            var views = this.layoutHB.Children;
            var hb_dict_ = new System.Collections.Generic.Dictionary<string, string>();
            var ids = new System.Collections.Generic.List<int>();
            foreach (var view in views)
            {
                if (typeof(SelectionView).IsInstanceOfType(view))
                {
                    SelectionView selectionView = (SelectionView)view;

                    if (selectionView.SelectionType == Plugin.InputKit.Shared.Controls.SelectionType.MultipleButton)
                    {
                        var items = selectionView.SelectedItems;
                        // If any grid reports null SelectedItems, an alert popup is shown and
                        // nothing is saved.
                        if (items == null)
                        {
                            this.Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请您要求的条件"));
                            return;
                        }

                        foreach (var item in items)
                        {
                            if (typeof(HobbyDetailDataItem).IsInstanceOfType(item))
                            {
                                HobbyDetailDataItem item_ = (HobbyDetailDataItem)item;
                                ids.Add(int.Parse(item_.hpd_id));
                            }
                        }
                    }
                }
            }

            hb_dict_.Add("Hbid", this.viewModel.Hobby_ID.ToString());
            // Ids from all grids are merged in layout order; for example, selections 3 and 7 in
            // one group and 12 in another give "3,7,12".
            hb_dict_.Add("Hdps", string.Join(",", ids.ToArray()));
            this.viewModel.hobby_detail_ids = string.Join(",", ids.ToArray());

            // The page closes only if a "success" result later arrives through the "setresult"
            // subscription.
            this.viewModel.UpdateUserHobbyDetailCommand.Execute(null);
        }

        private void PrHobbys_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

        }

        private void PrHobbys_BindingContextChanged(object sender, EventArgs e)
        {

        }

        private void PrHobbys_ChildAdded(object sender, Xamarin.Forms.ElementEventArgs e)
        {

        }
    }
}
