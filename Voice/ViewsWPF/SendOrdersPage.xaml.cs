/*
 * Builds an order request from a chosen hobby's requirement options, a price range, a gender
 * choice and a free-text description, then hands it to the view model's send commands. When the
 * page appears, the hobby list is loaded through GetHobbyCommand, and a one-shot "HobbysComplete"
 * message picks the hobby to show. ShowData then rebuilds layoutHB as one row per requirement plus
 * a final price row. BtnSendOrder_Clicked reads those rows back by position, so the layout
 * ShowData produces and the way the click handler walks it must stay in step. Order results arrive
 * through a one-shot "SENDORDER_SUCCESS" message carrying a bool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.InputKit.Shared.Controls;
using Rg.Plugins.Popup.Extensions;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendOrdersPage : ContentPage
    {
        /// <summary>
        /// Bumped by each ShowData call so that a detail load which finishes after a newer call can
        /// tell that its result is stale.
        /// </summary>
        private SendOrdersPageViewModel viewModel;
        private int showDataVersion;
        public RoomData Room;
        public bool IsEnjoyment;
        public int ROOM_ID;

        /// <summary>
        /// Gender option for the swSex picker. ToString and ItemDisplayBinding both show Name, and
        /// Id is the value sent as "Sex".
        /// </summary>
        class SexClass
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public override string ToString()
            {
                return Name;
            }
        };

        #region 构造函数及必须重载的事件
        /// <summary>
        /// hb_id picks which hobby is shown first (default 1). A value of 0 or less falls back to
        /// the first loaded hobby in OnAppearing. isEnjoymen decides which send command is used and
        /// how the page closes.
        /// </summary>
        public SendOrdersPage(int hb_id = 1,bool isEnjoymen=false,int room_id = 0)
        {
            InitializeComponent();
            BindingContext = viewModel = new SendOrdersPageViewModel();

            ROOM_ID = room_id;
            IsEnjoyment = isEnjoymen;

            viewModel.Room_ID = ROOM_ID;
            viewModel.Hobby_ID = hb_id;

            swSex.ItemsSource = new SexClass[]
            {
                new SexClass { Name="男神",Id=1},
                new SexClass { Name="女神",Id=0},
                new SexClass { Name="性别不限",Id=2},
            };

            swSex.ItemDisplayBinding = new Binding { Path = "Name" };

            // Index 2 is the unrestricted-gender entry (Id 2), so the gender check in
            // BtnSendOrder_Clicked passes unless the user clears the picker.
            swSex.SelectedIndex = 2;
            swSex.SelectedItem = (SexClass)swSex.ItemsSource[2];
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribes after starting the load and removes the handler inside it, so the handler
            // runs at most once per "HobbysComplete" message. The Hobby_ID match compares strings,
            // for example Hobby_ID 3 matches hb_id "3". If nothing matches or the list is empty,
            // FirstOrDefault gives null and ShowData only clears the layout.
            viewModel.GetHobbyCommand.Execute(false);
            MessagingCenter.Subscribe<SendOrdersPageViewModel>(this, "HobbysComplete", (sender) =>
            {
                MessagingCenter.Unsubscribe<SendOrdersPageViewModel>(this, "HobbysComplete");

                var focus_hobby = (viewModel.Hobby_ID > 0) ? viewModel.Hobbys.FirstOrDefault(n => n.hb_id == viewModel.Hobby_ID.ToString()) : viewModel.Hobbys.FirstOrDefault();
                ShowData(focus_hobby);

                BindableLayout.SetItemsSource(layList, viewModel.Hobbys);
            });
        }
        #endregion

        #region 各类事件

        //展示内容
        private async void ShowData(HobbyData hobby)
        {
            //先清空
            var version = ++showDataVersion;
            // Rows are cleared before the await, so the old rows vanish even if the new load fails
            // or returns false.
            layoutHB.Children.Clear();

            if (hobby != null)
            {
                //取得游戏细节数据
                var res = await viewModel.ExecuteGetHobbyDetailDataCommand(hobby.hb_id);
                // Example: the user taps hobby A (version 1), then hobby B (version 2) before A's
                // details return. A's continuation sees 1 != 2 and adds nothing, so only B's rows
                // appear. Note that HobbyDetail on the view model is shared and is read after the
                // await.
                if (res && version == showDataVersion)
                {
                    foreach (var data in viewModel.HobbyDetail)
                    {
                        //要求标题
                        Label desc = new Label
                        {
                            Text = data.hp_name,
                            TextColor = Color.FromHex("#97979f"),
                            FontAttributes = FontAttributes.Bold,
                            FontSize = 14,
                            IsVisible = true,
                            HorizontalOptions = LayoutOptions.Center,
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalOptions = LayoutOptions.Start,
                            VerticalTextAlignment = TextAlignment.Start
                        };

                        //要求容器
                        StackLayout innerStacklayout = new StackLayout
                        {
                            Margin = new Thickness(0, 0, 0, 0),
                            WidthRequest = 72,
                            Orientation = StackOrientation.Horizontal,
                            Spacing = 0,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Start,
                            Children =
                            {
                                desc,
                            }
                        };

                        //要求封装还行
                        StackLayout stacklayout = new StackLayout
                        {
                            Margin = new Thickness(0, 0, 0, 18),
                            Orientation = StackOrientation.Horizontal,
                            Spacing = 0,
                            Children =
                            {
                                innerStacklayout,
                            }
                        };

                        //要求数据
                        SelectionView sv_wpf = new SelectionView
                        {
                            ItemsSource = data.hpd,
                            ItemDisplayBinding = new Binding { Path = "hpd_value" },
                            IsVisible = true,
                            ColumnNumber = 5,
                            ButtonHeight = 26,
                            ButtonWidth = 70,
                            ButtonCornerRadius = 4,
                            ButtonUnSelectedColor = Color.FromHex("#e7eaf0"),
                            ButtonUnSelectedTextColor = Color.FromHex("#141418"),
                            ButtonSelectedColor = Color.FromHex("#9f87fc"),
                            ButtonSelectedTextColor = Color.FromHex("#ffffff"),
                            Padding = 0,
                            ColumnSpacing = 8,
                            RowSpacing = 10,
                            ButtonFontSize = 12
                        };

                        //是否多选
                        if (data.selection_type == 1)
                        {
                            // selection_type 1 gives a single-choice row. Every other value gives
                            // a multi-choice row. BtnSendOrder_Clicked reads each kind
                            // differently.
                            sv_wpf.SelectionType = SelectionType.RadioButton;
                        }
                        else
                        {
                            sv_wpf.SelectionType = SelectionType.MultipleButton;
                        }

                        FlexLayout innerFlexLayout_WPF = new FlexLayout
                        {
                            Direction = FlexDirection.Row,
                            WidthRequest = 380,
                            Wrap = FlexWrap.Wrap,
                            VerticalOptions = LayoutOptions.Center
                        };
                        innerFlexLayout_WPF.Children.Add(sv_wpf);

                        // Each row's children end up as [title StackLayout, FlexLayout holding one
                        // SelectionView]. BtnSendOrder_Clicked depends on index 1 and index 0 of
                        // that shape.
                        stacklayout.Children.Add(innerFlexLayout_WPF);

                        //加入布局
                        layoutHB.Children.Add(stacklayout);

                    }


                    // The price row is always added last, after all requirement rows, and is built
                    // from the hobby's hb_search_range rather than from HobbyDetail.
                    Label pricedesc = new Label
                    {
                        Text = "价位",
                        TextColor = Color.FromHex("#97979f"),
                        HeightRequest = 26,
                        FontSize = 14,
                        IsVisible = true,
                        FontAttributes = FontAttributes.Bold,
                        VerticalOptions = LayoutOptions.Center,
                        VerticalTextAlignment = TextAlignment.Center
                    };

                    //要求容器
                    StackLayout innerRangeStacklayout = new StackLayout
                    {
                        Margin = new Thickness(0, 0, 0, 0),
                        WidthRequest = 72,
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 0,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Start,
                        Children =
                        {
                            pricedesc,
                        }
                    };

                    //要求封装还行
                    StackLayout rangeStacklayout = new StackLayout
                    {
                        Margin = new Thickness(0, 0, 0, 18),
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 0,
                        Children =
                        {
                            innerRangeStacklayout,
                        }
                    };

                    //价位数据
                    SelectionView range_sv_wpf = new SelectionView
                    {
                        ItemsSource = hobby.hb_search_range,
                        ItemDisplayBinding = new Binding { Path = "range_name" },
                        IsVisible = true,
                        ColumnNumber = 5,
                        ButtonHeight = 26,
                        ButtonWidth = 70,
                        ButtonCornerRadius = 4,
                        ButtonUnSelectedColor = Color.FromHex("#e7eaf0"),
                        ButtonUnSelectedTextColor = Color.FromHex("#141418"),
                        ButtonSelectedColor = Color.FromHex("#9f87fc"),
                        ButtonSelectedTextColor = Color.FromHex("#ffffff"),
                        Padding = 0,
                        ColumnSpacing = 8,
                        RowSpacing = 10,
                        ButtonFontSize = 12
                    };

                    // Single choice, so the click handler reads SelectedItem and gets an
                    // HbSearchRange whose min and max become the range parameters.
                    range_sv_wpf.SelectionType = SelectionType.RadioButton;

                    FlexLayout innerFlexLayout = new FlexLayout
                    {
                        Direction = FlexDirection.Row,
                        WidthRequest = 380,
                        Wrap = FlexWrap.Wrap,
                        VerticalOptions = LayoutOptions.Center
                    };
                    innerFlexLayout.Children.Add(range_sv_wpf);

                    rangeStacklayout.Children.Add(innerFlexLayout);
                    //加入布局
                    layoutHB.Children.Add(rangeStacklayout);
                }
            }
        }

        //点击邀约好友
        private void InviteFriendClick(object sender, EventArgs e)
        {
            Navigation.PushAsync(new InviteOnePage());
        }

        //选择服务类型
        private async void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when the picker has no selection, and then nothing changes.
            // Otherwise the hobby id string is parsed with int.Parse, so a non-numeric hb_id
            // throws here.
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            HobbyData selecteditem = null;
            if (selectedIndex != -1)
            {
                selecteditem = (HobbyData)picker.ItemsSource[selectedIndex];
                viewModel.Hobby_ID = int.Parse(selecteditem.hb_id);

                ShowData(selecteditem);
            }
        }

        private void BtnCancle_Clicked(object sender, EventArgs e)
        {
            if(IsEnjoyment)
            {
                // With IsEnjoyment set, the page is closed through popup navigation. Otherwise it
                // is popped from the normal navigation stack.
                Navigation.PopPopupAsync();
            }
            else
            {
                Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Every child of layoutHB is cast to StackLayout with a FlexLayout at index 1. Any other
        /// child shape would throw an InvalidCastException. Rows are checked in layout order, and
        /// the first row with no selection shows an alert and returns, so nothing is sent.
        /// Requirement choices are gathered as hpd_id integers in except_choices. The price row
        /// adds the range minimum and maximum.
        /// </summary>
        private void BtnSendOrder_Clicked(object sender, EventArgs e)
        {
            //取布局容器子项
            var uiCollection = layoutHB.Children;
            //创建发单参数容器
            Dictionary<string, string> orderPara = new Dictionary<string, string>();

            //创建多选装载容器
            var except_choices = new System.Collections.ObjectModel.ObservableCollection<int>();

            //遍历子项
            foreach (var ui in uiCollection)
            {
                //主UI类型是StackLayout，可直接转换，里面要求UI容器的布局是FlexLayout
                //展开后，第0项是标题布局，第1项是数据布局
                //然后，在数据布局是SelectionView，可直接转换
                var controls = ((FlexLayout)((StackLayout)ui).Children[1]).Children[0];

                //取得的确定是UI容器并且这个UI容器里是SelectionView类型
                if (controls != null)
                {
                    if (controls is SelectionView)
                    {
                        //判断是否为多选
                        if (((SelectionView)controls).SelectionType == SelectionType.MultipleButton)
                        {
                            //是的话，直接取多选项的列表
                            var selectedvalues = ((SelectionView)controls).SelectedItems;
                            // A multi-choice row with a null SelectedItems stops the send with an
                            // alert. Items that are not HobbyDetailDataItem are skipped.
                            if (selectedvalues == null)
                            {
                                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请您要求的条件"));
                                return;
                            }

                            foreach (var child in selectedvalues)//遍历，并取得参数，准备payload中
                            {
                                if (child is HobbyDetailDataItem)
                                {
                                    HobbyDetailDataItem item = (HobbyDetailDataItem)child;

                                    // int.Parse throws if hpd_id is not numeric, which would end
                                    // the handler before anything is sent.
                                    except_choices.Add(int.Parse(item.hpd_id));
                                }
                            }
                        }
                        //不是的话
                        else if (((SelectionView)controls).SelectionType == SelectionType.RadioButton)
                        {
                            //取单选项，准备payload中
                            var selectedvalue = ((SelectionView)controls).SelectedItem;
                            // Every single-choice row with no selection stops the send with the
                            // price-range message, including requirement rows built with
                            // selection_type 1. A selected HobbyDetailDataItem is added to
                            // Hdps.
                            if (selectedvalue == null)
                            {
                                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请您选择报价区间"));
                                return;
                            }
                            if (selectedvalue is HbSearchRange)
                            {
                                HbSearchRange item = (HbSearchRange)selectedvalue;

                                // Dictionary.Add throws on a duplicate key. Only one HbSearchRange
                                // row is built by ShowData, so these keys are added once.
                                orderPara.Add("SerarchRange_Max", item.max.ToString());
                                orderPara.Add("SerarchRange_Min", item.min.ToString());
                            }
                            else if (selectedvalue is HobbyDetailDataItem)
                            {
                                except_choices.Add(int.Parse(((HobbyDetailDataItem)selectedvalue).hpd_id));
                            }
                        }
                    }
                }
            }

            // Gender is checked only after all option rows pass. The picker's selection is cast
            // back to SexClass, and its Id (1, 0 or 2) is sent.
            if (swSex.SelectedItem != null)
            {
                SexClass item = new SexClass();
                item = (SexClass)swSex.SelectedItem;

                orderPara.Add("Sex", item.Id.ToString());
            }
            else
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请您选择性别"));
                return;
            }

            orderPara.Add("Hbid", viewModel.Hobby_ID.ToString());
            // Example: choices 4 and 9 give "4,9". With no choices the value is an empty string.
            orderPara.Add("Hdps", String.Join(",", except_choices.ToArray()));
            orderPara.Add("Desc",txtdesc.Text);

            // The enjoyment path uses sendOrderCommand. The other path adds "Refresh" = "false"
            // and uses sendSystemOrderCommand, and the same dictionary is later passed to
            // SystemOrdersPage.
            if(IsEnjoyment)
            {
                viewModel.sendOrderCommand.Execute(orderPara);
            }
            else
            {
                orderPara.Add("Refresh", "false");
                viewModel.sendSystemOrderCommand.Execute(orderPara);
            }
            

            // The handler unsubscribes itself on the first "SENDORDER_SUCCESS", so each click
            // handles one result. A true argument means success. False shows an alert whose OK
            // answer pops the modal on the main thread.
            MessagingCenter.Subscribe<SendOrdersPageViewModel, bool>(this, "SENDORDER_SUCCESS", (sender1, arg) =>
            {
                MessagingCenter.Unsubscribe<SendOrdersPageViewModel, bool>(this, "SENDORDER_SUCCESS");

                if (arg)
                {
                    if(IsEnjoyment)
                    {
                        AlertPopPage alertpage = new AlertPopPage("MessageBox_OK", "", "派单消息发送成功");
                        alertpage.Result += (senderalert, answer) =>
                        {
                            if (answer)
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    Navigation.PopModalAsync();
                                });
                            }
                        };
                        Navigation.PushModalAsync(alertpage);
                    }
                    else
                    {
                        AlertPopPage alertpage = new AlertPopPage("MessageBox_OK", "", "派单成功");
                        alertpage.Result += (senderalert, answer) =>
                        {
                            if (answer)
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    Navigation.PopModalAsync();
                                });
                            }
                        };
                        // On success outside the enjoyment flow, the page navigates to
                        // SystemOrdersPage with the same order parameters.
                        Navigation.PushAsync(new SystemOrdersPage(orderPara,true));
                    }

                    return;
                }
                else
                {
                    AlertPopPage alert = new AlertPopPage("MessageBox_OK", "", "没有找到相应大神，请重新选择");
                    alert.Result += (senderalert, answer) =>
                    {
                        if (answer)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Navigation.PopModalAsync();
                            });
                        }
                    };
                    Navigation.PushModalAsync(alert);
                }
            });
        }
        
        #endregion

        private void PrHobbys_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

        }

        private void PrHobbys_BindingContextChanged(object sender, EventArgs e)
        {

        }

        private void PrHobbys_ChildAdded(object sender, ElementEventArgs e)
        {

        }

        //点击关闭
        private void BtnClose(object sender, EventArgs e)
        {
            // Both window buttons go through the platform's IWPF service from DependencyService,
            // passing the page title and the page itself.
            DependencyService.Get<IWPF>().Close(this.Title, this, true, false);
        }

        //点击最小化
        private void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini(this.Title, this, true, false);
        }

        /// <summary>
        /// Every sibling of the tapped Frame must be a Frame whose first child is a Label, or the
        /// casts throw. All siblings are reset to the unselected colours before the tapped one is
        /// highlighted. The tap parameter "全部" shows every hobby. Any other key picks the Games
        /// group with an equal Key, and the last match wins because the loop does not break. If no
        /// group matches, data stays null and the list is bound to null.
        /// </summary>
        private void Type_Tapped(object sender, EventArgs e)
        {
            //清空样版
            foreach (Frame child in ((StackLayout)((Frame)sender).Parent).Children)
            {
                child.BackgroundColor = Color.FromHex("#2f3035");
                ((Label)child.Children[0]).TextColor = Color.FromHex("#97979f");
            }

            //设置Type信息
            Frame fm_type = ((Frame)sender);
            fm_type.BackgroundColor = Color.FromHex("#2C9EFF");
            ((Label)fm_type.Children[0]).TextColor = Color.White;
            string key = ((TappedEventArgs)e).Parameter.ToString();

            IEnumerable<HobbyData> data = null;
            if (key.Equals("全部"))
            {
                data = viewModel.Hobbys;
            }
            else
            {
                foreach (var group in viewModel.Games)
                {
                    if (group.Key.Equals(key))
                    {
                        data = group;
                    }
                }
            }
            BindableLayout.SetItemsSource(layList, data);
        }

        private void Game_Tapped(object sender, EventArgs e)
        {
            // Each sibling is expected to be a StackLayout with a Frame at index 0 and a Label at
            // index 1. Unselected games are dimmed to opacity 0.4, and the tapped one goes back to
            // 1.
            foreach (View child in ((StackLayout)((StackLayout)sender).Parent).Children)
            {
                ((Frame)((StackLayout)child).Children[0]).Opacity = 0.4;
                ((Label)((StackLayout)child).Children[1]).TextColor = Color.FromHex("#97979f");
            }
            StackLayout tmp_sl = (StackLayout)sender;
            ((Frame)tmp_sl.Children[0]).Opacity = 1;
            ((Label)tmp_sl.Children[1]).TextColor = Color.FromHex("#2C9EFF");

            HobbyData hobby = (HobbyData)((TappedEventArgs)e).Parameter;
            // Hobby_ID is set before ShowData so that a later send uses the tapped hobby even
            // while its details are still loading.
            viewModel.Hobby_ID = int.Parse(hobby.hb_id);
            ShowData(hobby);

        }

        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {

        }
    }
}
