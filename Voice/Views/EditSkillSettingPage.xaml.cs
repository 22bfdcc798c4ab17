/*
 * Lets the user pick a hobby category, shows each of its detail groups as a caption plus a
 * four-column multi-select, preselects the user's saved choices and submits the selected detail
 * ids through the view model. The constructor stores the starting hobby id. OnAppearing loads
 * hobbies and subscribes to two messages: "defaulthobby" builds the starting category's rows, and
 * "setresult" reports the save outcome. Choosing from the picker rebuilds the rows. The send
 * button gathers ids from every multi-select and runs the update command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using System.Collections.ObjectModel;
using Voice.Models;
using Plugin.InputKit.Shared.Controls;
using Plugins.Toast;

namespace Voice.Views 
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditSkillSettingPage : ContentPage
    {
		EditSkillSettingViewModel viewModel;
        /// <summary>
        /// Set to true once the picker chooses a category, after which "defaulthobby" messages no
        /// longer rebuild the rows or lock the picker.
        /// </summary>
        public bool isFromSetting;
        /// <summary>
        /// The default of 0 means no starting category; the "defaulthobby" handler acts only when
        /// Hobby_ID is above 0.
        /// </summary>
        public EditSkillSettingPage(int hb_id=0)
		{
			InitializeComponent();

            BindingContext=viewModel = new EditSkillSettingViewModel();
            viewModel.Hobby_ID = hb_id;


		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.GetHobbyCommand.Execute(false);

            // Unsubscribing first keeps repeated appearances from stacking handlers, which would
            // otherwise show the toast and pop the page more than once per message.
            MessagingCenter.Unsubscribe<EditSkillSettingPage, string>(this, "setresult");
            // Only messages sent with an EditSkillSettingPage as the sender type reach this
            // handler; any argument other than "success" shows the failure toast.
            MessagingCenter.Subscribe<EditSkillSettingPage, string>(this, "setresult", (sender, arg) =>
            {
                if (arg== "success"){


                    CrossToastPopUp.Current.ShowToastMessage("设置成功");
                    Navigation.PopAsync();

                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("设置失败");
                }
            });

            MessagingCenter.Unsubscribe<EditSkillSettingViewModel,HobbyData>(this, "defaulthobby");
            MessagingCenter.Subscribe<EditSkillSettingViewModel, HobbyData>(this, "defaulthobby", (sender, arg) =>
            {
                //默认显示
                if (viewModel.Hobby_ID > 0 && !isFromSetting)
                {
                    // Locks the picker so the starting category cannot be swapped for another.
                    this.prHobbys.IsEnabled = false;
                    ShowData(arg);
                    return;
                }

            });
            // Starts page tracking, which OnDisappearing pairs with UmengOnPageEnd.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The page ignores both messages while hidden; OnAppearing subscribes again.
            MessagingCenter.Unsubscribe<EditSkillSettingViewModel, HobbyData>(this, "defaulthobby");
            MessagingCenter.Unsubscribe<EditSkillSettingPage, string>(this, "setresult");
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        /// <summary>
        /// Not awaited by callers. A null hobby leaves the layout empty. Otherwise rows are built
        /// only if the detail fetch returns true, and saved choices are applied only if the user
        /// fetch also returns true.
        /// </summary>
        private async void ShowData(HobbyData hobby)
        {


            // Clearing first makes switching categories replace the old rows instead of appending
            // to them.
            layoutHB.Children.Clear();
            if (hobby != null)
            {

                //每一个服务分类的下面都有是个选项
                if (await viewModel.ExecuteGetHobbyDetailDataCommand(hobby.hb_id))
                {

                    foreach (var detail in viewModel.HobbyDetail)
                    {
                        //每一个service标题
                        Label label = new Label();
                        label.Text = detail.hp_name;
                        label.TextColor = Color.FromHex("#141418");
                        label.HeightRequest = 20;
                        label.FontSize = 16;
                        label.IsVisible = true;
                        label.Margin = new Thickness(0, 10, 0, 6);

                        layoutHB.Children.Add(label);

                        SelectionView selectionView = new SelectionView();

                        selectionView.ItemsSource = detail.hpd;
                        selectionView.ItemDisplayBinding = new Binding("hpd_value");
                        selectionView.IsVisible = true;
                        // With 10 options, the buttons form rows of 4, 4 and 2.
                        selectionView.ColumnNumber = 4;
                        selectionView.ColumnSpacing = 10;
                        selectionView.RowSpacing = 1;
                        selectionView.Margin = new Thickness(0, 1, 0, 1);

                        // MultipleButton is the marker that ShowUserData and BtnSendOrder_Clicked
                        // use to tell these views apart from the caption labels.
                        selectionView.SelectionType = SelectionType.MultipleButton;
                        layoutHB.Children.Add(selectionView);

                    }




                }

                //查看用户的设置
                if (await viewModel.ExecuteGetUserHobbyDetailDataCommand(hobby.hb_id))
                {
                    // Runs after the views exist, because it matches saved ids against their
                    // ItemsSource.
                    ShowUserData();
                }

            }

        }


        /// <summary>
        /// For each multi-select, selects every item whose hpd_id, parsed as an int, equals some
        /// saved hobby_detail_id. For example, items "3" and "7" with saved ids {7} select only
        /// "7". A duplicate saved id adds the same item twice.
        /// </summary>
        private void ShowUserData()
        {



            ObservableCollection<UserHobbyValueData> hobyDetail = viewModel.UserHobbyDetail;


            IList<View> all = layoutHB.Children;
            //遍历所有复选器
            foreach (View view in all)
            {
                if (view is SelectionView && ((SelectionView)view).SelectionType == SelectionType.MultipleButton)
                {

                    var selectedList = new List<HobbyDetailDataItem>();
                    //选中的ids
                    SelectionView mSelectionView = ((SelectionView)view);
                    foreach (HobbyDetailDataItem item in mSelectionView.ItemsSource)
                    {

                        foreach (UserHobbyValueData userHobby in hobyDetail)
                        {
                            if (int.Parse(item.hpd_id) == userHobby.hobby_detail_id)
                            {

                                selectedList.Add(item);

                            }
                        }

                    }
                    // Replaces any earlier selection with a new list.
                    mSelectionView.SelectedItems = selectedList;
                }
            }
        }


        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            HobbyData hobby = null;
            // Index 0 is skipped along with -1 (no selection), and the current rows are left
            // untouched in both cases.
            if (selectedIndex != -1 && selectedIndex!=0)
            {
                //选择了服务类型

                hobby = (HobbyData)picker.ItemsSource[selectedIndex];

                // int.Parse throws if hb_id is not numeric.
                viewModel.Hobby_ID = int.Parse(hobby.hb_id);

                isFromSetting = true;

                ShowData(hobby);


            }


        }

        private void BtnCancle_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void BtnSendOrder_Clicked(object sender, EventArgs e) 
        {
            //遍历所有的自组件多选的
            IList<View> all = layoutHB.Children;

            IList<int> itemsIds = new ObservableCollection<int>();
            // Becomes true if at least one multi-select exists, so the empty-selection check
            // applies only then.
            bool hasGrid = false;
            //遍历所有复选器
            foreach (View view in all)
            {
                if (view is SelectionView && ((SelectionView)view).SelectionType==SelectionType.MultipleButton)
                {


                    System.Collections.IList selectedItems = ((SelectionView)view).SelectedItems;

                    if (selectedItems != null)
                    {
                        //选中的ids
                        foreach(Object item in selectedItems)
                        {
                            if (item is HobbyDetailDataItem)
                            {
                                var box = (HobbyDetailDataItem)item;
                                itemsIds.Add(int.Parse(box.hpd_id));
                        
                            }

                        }

                    }

                    hasGrid = true;
                }
            }

            //没有选中
            if (hasGrid && itemsIds.Count == 0)
            {

                // With no multi-selects at all, the code instead submits an empty id string.
                CrossToastPopUp.Current.ShowToastMessage("请您选择您感兴趣的");

                return;
            }

            //选中的值
            viewModel.hobby_detail_ids = String.Join(",", itemsIds.ToArray());
            // Ids are comma-joined, so [3,7,12] becomes "3,7,12"; the outcome arrives later
            // through the "setresult" message.
            viewModel.UpdateUserHobbyDetailCommand.Execute(null);

        }

        /// <summary>
        /// This handler and the two below are empty, so these events have no effect.
        /// </summary>
        private void PrHobbys_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            
        }

        private void PrHobbys_BindingContextChanged(object sender, EventArgs e)
        {
           
        }

        private void PrHobbys_ChildAdded(object sender, ElementEventArgs e)
        {
            
        }
    }
}
