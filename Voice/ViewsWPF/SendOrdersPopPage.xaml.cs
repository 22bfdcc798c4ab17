/*
 * Shows a popup form for sending an order: the user picks a hobby, a sex preference and a
 * description. For the chosen hobby, the page builds one selection row per detail item plus a
 * final price-range row. The constructor wires the view model, presets the sex picker and waits
 * for a "HobbysComplete" message to preselect the hobby passed in. Picker changes call ShowData,
 * which fetches detail data and rebuilds layoutHB. BtnSendOrder_Clicked walks those built rows,
 * gathers the selections into a string dictionary and hands it to one of two view model commands
 * chosen by IsEnjoyment, then waits for a "SENDORDER_SUCCESS" message to show the outcome.
 */
namespace Voice.ViewsWPF
{
    using Plugin.InputKit.Shared.Controls;
    using Rg.Plugins.Popup.Pages;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Net.NetworkInformation;
    using Voice.Controls;
    using Voice.Models;
    using Voice.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendOrdersPopPage : PopupPage
    {
        /// <summary>
        /// Created once in the constructor and used as BindingContext; every handler reads
        /// Hobby_ID, Hobbys or HobbyDetail from this one instance, so they share its state.
        /// </summary>
        private SendOrdersPageViewModel viewModel;
        /// <summary>
        /// Incremented on each ShowData call; a fetch that finishes after a newer call has started
        /// sees a different value and builds nothing. For example, if calls 1 and 2 overlap, only
        /// version 2 adds rows.
        /// </summary>
        private int showDataVersion;
        public RoomData Room;
        /// <summary>
        /// Decides which send command runs and which success path follows: true uses
        /// sendOrderCommand, false uses sendSystemOrderCommand.
        /// </summary>
        public Boolean IsEnjoyment;
        public int ROOM_ID;
        public SendOrdersPopPage(int hb_id = 0, Boolean isEnjoymen = true, int room_id = 0)
        {
            // Overwritten below with the isEnjoymen argument, so the argument decides the final
            // value.
            IsEnjoyment = true;
            this.InitializeComponent();

            BindingContext = viewModel = new SendOrdersPageViewModel();

            this.ROOM_ID = room_id;
            this.IsEnjoyment = isEnjoymen;

            // Room_ID and Hobby_ID are set before GetHobbyCommand runs, and the HobbysComplete
            // handler reads Hobby_ID back to find the hobby to preselect.
            viewModel.Room_ID = this.ROOM_ID;

            viewModel.Hobby_ID = hb_id;

            // Ids are what is sent as "Sex" on submit: 2 for the first, unrestricted option, and 1
            // and 0 for the other two.
            swSex.ItemsSource = new SexClass[]
            {
                new SexClass() {Name="性别不限",Id=2 },
                new SexClass() {Name="男神",Id=1 },
                new SexClass() {Name="女神",Id=0 }
            };

            swSex.ItemDisplayBinding = new Binding(nameof(SexClass.Name));
            // Index 2 and ItemsSource[2] both point at the third entry, so the form starts with Id
            // 0 selected, not the unrestricted Id 2.
            swSex.SelectedIndex = 2;

            swSex.SelectedItem = (SexClass)swSex.ItemsSource[2];

            // Subscribed before the command runs so the handler is registered when the message
            // comes; it unsubscribes itself, so only the first HobbysComplete message moves the
            // picker.
            MessagingCenter.Subscribe<SendOrdersPageViewModel>(this, "HobbysComplete", (SendOrdersPageViewModel sender) =>
            {
                // Hobby ids are strings, so Hobby_ID is turned to text for the match; with no
                // matching hobby, FirstOrDefault gives null.
                var defaylt = viewModel.Hobbys.FirstOrDefault(n => n.hb_id == viewModel.Hobby_ID.ToString());
                prHobbys.SelectedIndex = viewModel.Hobbys.IndexOf(defaylt);
                MessagingCenter.Unsubscribe<SendOrdersPageViewModel>(this, "HobbysComplete");
            }, null);

            // Runs after the subscription exists; the handler above expects viewModel.Hobbys to be
            // filled when the message arrives.
            viewModel.GetHobbyCommand.Execute(false);
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        private void CloseBtn(object sender,EventArgs e)
        {
            // Not awaited, so the handler returns at once while the modal page is popped.
            Navigation.PopModalAsync();
        }

        private void InviteOne_Clicked(object sender, EventArgs e)
        {
        }
        private void PopupPage_BackgroundClicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// An index of -1 means nothing is selected and is ignored, leaving Hobby_ID and the built
        /// rows as they were. Otherwise hb_id is parsed with int.Parse, which throws
        /// FormatException for non-numeric text, before the rows are rebuilt.
        /// </summary>
        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            HobbyData category = null;
            if (selectedIndex != -1)
            {
                category = (HobbyData)picker.ItemsSource[selectedIndex];
                viewModel.Hobby_ID = int.Parse(category.hb_id);
                ShowData(category);
            }
        }


        /// <summary>
        /// Builds into layoutHB one row per HobbyDetailData, then a price row. Each row is a
        /// StackLayout whose child 0 holds the label and whose child 1 is a FlexLayout with the
        /// SelectionView as its child 0. BtnSendOrder_Clicked indexes into exactly this shape. The
        /// method is async void, so nothing awaits it.
        /// </summary>
        private async void ShowData(HobbyData hobby)
        {
            var version = ++showDataVersion;
            // Cleared before the fetch, so the old rows vanish at once and stay gone if the fetch
            // returns false.
            layoutHB.Children.Clear();
            if (hobby != null)
            {
                // The version check drops the results of a call that a newer ShowData call has
                // overtaken, so rows from two hobbies never pile up.
                if (await viewModel.ExecuteGetHobbyDetailDataCommand(hobby.hb_id) && version == showDataVersion)
                {
                    foreach (HobbyDetailData item in viewModel.HobbyDetail)
                    {
                        Label lbl = new Label()
                        {
                            Text = item.hp_name,
                            TextColor = Color.FromHex("#97979f"),
                            FontAttributes = FontAttributes.Bold,
                            FontSize = 14,
                            IsVisible = true,
                            VerticalOptions = LayoutOptions.Center,
                            VerticalTextAlignment = TextAlignment.Center
                        };

                        // A fixed 72-by-26 box gives every label the same width, so the button
                        // grids of all rows start at the same offset.
                        Xamarin.Forms.StackLayout sl2 = new StackLayout()
                        {
                            WidthRequest = 72,
                            HeightRequest = 26,
                            Orientation = StackOrientation.Horizontal,
                            Spacing = 0,
                            VerticalOptions = LayoutOptions.Center
                        };
                        sl2.Children.Add(lbl);


                        Xamarin.Forms.StackLayout sl = new StackLayout()
                        {
                            Margin = new Thickness(24, 20, 0, 0),
                            Orientation = StackOrientation.Horizontal,
                            Spacing = 0,
                        };
                        sl.Children.Add(sl2);

                        // Five buttons per line; the options are item.hpd and each button shows
                        // its hpd_value.
                        SelectionView sv = new SelectionView()
                        {
                            ItemsSource = item.hpd,
                            ItemDisplayBinding = new Binding(nameof(HobbyDetailDataItem.hpd_value)),
                            IsVisible = true,
                            ColumnNumber = 5,
                            ButtonHeight = 26,
                            ButtonCornerRadius = 4,
                            ButtonUnSelectedColor = Color.FromHex("#e7eaf0"),
                            ButtonUnSelectedTextColor = Color.FromHex("#141418"),
                            ButtonSelectedColor = Color.FromHex("#9f87fc"),
                            ButtonSelectedTextColor = Color.FromHex("#ffffff"),
                            Padding = 0,
                            ColumnSpacing = 8, //水平间距
                            RowSpacing = 10, //垂直间距
                            ButtonFontSize=11
                        };

                        // selection_type 1 gives single choice; any other value allows several
                        // choices. In the submit handler, single-choice rows are read like the
                        // price row, and a single-choice detail row's value is added to "Hdps".
                        if (item.selection_type == 1)
                        {
                            sv.SelectionType = SelectionType.RadioButton;
                        }
                        else
                        {
                            sv.SelectionType = SelectionType.MultipleButton;
                        }

                        // Wraps the SelectionView so the submit handler finds it as child 0 of the
                        // row's child 1.
                        Xamarin.Forms.FlexLayout flexLayout = new FlexLayout() {
                            Direction = FlexDirection.Column,
                            WidthRequest=380,
                            Wrap = FlexWrap.Wrap,
                            VerticalOptions = LayoutOptions.Center
                        };
                        flexLayout.Children.Add(sv);
                         
                        sl.Children.Add(flexLayout);

                        layoutHB.Children.Add(sl);
                    }

                    // The price row is appended after all detail rows, so it is always the last
                    // child built here; its options come from the hobby's hb_search_range rather
                    // than from the fetched details.
                    Label lbl2 = new Label()
                    {
                        Text = "价位要求",
                        TextColor = Color.FromHex("#97979f"),
                        HeightRequest=26,
                        FontSize = 14,
                        IsVisible = true,
                        FontAttributes = FontAttributes.Bold,
                        VerticalOptions = LayoutOptions.Center,
                        VerticalTextAlignment = TextAlignment.Center
                    };

                    Xamarin.Forms.StackLayout sl4 = new StackLayout()
                    {
                        WidthRequest = 72,
                        HeightRequest = 26,
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 0,
                        VerticalOptions = LayoutOptions.Center
                    };
                    sl4.Children.Add(lbl2);

                    Xamarin.Forms.StackLayout sl3 = new StackLayout()
                    {
                        Margin = new Thickness(24, 20, 0, 0),
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 0,
                    };
                    sl3.Children.Add(sl4);
                    SelectionView sv2 = new SelectionView()
                    {
                        ItemsSource = hobby.hb_search_range,
                        ItemDisplayBinding = new Binding(nameof(HbSearchRange.range_name)),
                        IsVisible = true,
                        ColumnNumber = 5,
                        ButtonHeight = 26,
                        ButtonCornerRadius = 4,
                        ButtonUnSelectedColor = Color.FromHex("#e7eaf0"),
                        ButtonUnSelectedTextColor = Color.FromHex("#141418"),
                        ButtonSelectedColor = Color.FromHex("#9f87fc"),
                        ButtonSelectedTextColor = Color.FromHex("#ffffff"),
                        Padding = 0,
                        ColumnSpacing = 8, //水平间距
                        RowSpacing = 10, //垂直间距
                        ButtonFontSize=11
                    };

                    // Radio, so the submit handler reads a single HbSearchRange from it and adds
                    // its max and min.
                    sv2.SelectionType = SelectionType.RadioButton;

                    Xamarin.Forms.FlexLayout flexLayout2 = new FlexLayout()
                    {
                        Direction = FlexDirection.Column,
                        WidthRequest=380,
                        Wrap = FlexWrap.Wrap,
                        VerticalOptions = LayoutOptions.Center
                    };
                    flexLayout2.Children.Add(sv2);

                    sl3.Children.Add(flexLayout2);

                    layoutHB.Children.Add(sl3);

                }
            }
        }

        private void PrHobbys_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }
        /// <summary>
        /// Reads selections back from the controls, not from bound data, so it depends on the row
        /// shape built by ShowData; a layoutHB child of another shape would make the casts give
        /// null and throw NullReferenceException.
        /// </summary>
        private void BtnSendOrder_Clicked(object sender, EventArgs e)
        {
            var pool = layoutHB.Children;


            Dictionary<string, string> orderPara = new Dictionary<string, string>();
            // Collects hpd_id values from both multi-choice rows and single-choice detail rows;
            // they are joined with commas later as Hdps.
            var hbdps = new System.Collections.ObjectModel.ObservableCollection<int>();

            foreach (var item in pool)
            {
                var indexOne = (item as StackLayout);
                var indexTwo = (indexOne.Children[1] as FlexLayout);
                var indexthr = indexTwo.Children[0];
                if (indexthr != null && indexthr is SelectionView)
                {
                    var sview = (indexthr as SelectionView);
                    if (sview.SelectionType == SelectionType.MultipleButton)
                    {
                        var selecteditems = sview.SelectedItems;
                        // A null SelectedItems stops the whole submit with an alert; a non-null
                        // empty list passes and adds nothing.
                        if (selecteditems == null)
                        {
                            Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请您要求的条件"));
                            return;
                        }
                        else
                        {
                            foreach (var hbdp in selecteditems)
                            {
                                if (hbdp is HobbyDetailDataItem)
                                {
                                    var hobbydetailitem = (hbdp as HobbyDetailDataItem);
                                    // int.Parse throws FormatException if hpd_id is not numeric.
                                    hbdps.Add(int.Parse(hobbydetailitem.hpd_id));
                                }
                            }
                        }
                    }
                    // A plain if rather than else-if; a view has one SelectionType, so at most one
                    // of the two branches runs for it.
                    if (sview.SelectionType == SelectionType.RadioButton)
                    {
                        var searchitem = sview.SelectedItem;
                        if (searchitem == null)
                        {
                            // Shown for an unselected radio row of either kind, price or
                            // single-choice detail, and nothing is sent.
                            Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请您选择报价区间"));
                            return;
                        }
                        if (searchitem is HbSearchRange)
                        {
                            var searchrange = (searchitem as HbSearchRange);
                            // Dictionary.Add throws on a repeated key; only the price row holds
                            // HbSearchRange items, so these keys are added once. The key names go
                            // out spelled as written.
                            orderPara.Add("SerarchRange_Max", searchrange.max.ToString());
                            orderPara.Add("SerarchRange_Min", searchrange.min.ToString());
                        }
                        else if (searchitem is HobbyDetailDataItem)
                        {
                            hbdps.Add(int.Parse((searchitem as HobbyDetailDataItem).hpd_id));
                        }
                    }
                }
            }

            // Sex is checked after the rows, so a missing row choice is reported before a missing
            // sex.
            if (swSex.SelectedItem != null)
            {
                SexClass sexClass = new SexClass();
                sexClass = (SexClass)swSex.SelectedItem;
                orderPara.Add("Sex", sexClass.Id.ToString());
            }
            else
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请您选择性别"));
                return;
            }


            orderPara.Add("Hbid", viewModel.Hobby_ID.ToString());
            // With no detail selections, Hdps is sent as an empty string.
            orderPara.Add("Hdps", string.Join(",", hbdps.ToArray()));
            // The description is not validated; it goes in as the text box holds it.
            orderPara.Add("Desc", txtdesc.Text);



            // Both commands get the same keys, except that only the system path adds
            // Refresh=false.
            if (IsEnjoyment)
            {
                viewModel.sendOrderCommand.Execute(orderPara);
            }
            else
            {
                orderPara.Add("Refresh", "false");

                viewModel.sendSystemOrderCommand.Execute(orderPara);
            }



            // Subscribed on each click, after the command has been executed; the handler
            // unsubscribes itself first, so each subscription handles one message.
            MessagingCenter.Subscribe<SendOrdersPageViewModel, Boolean>(this, "SENDORDER_SUCCESS", async (SendOrdersPageViewModel sender1, bool arg) =>
            {
                MessagingCenter.Unsubscribe<SendOrdersPageViewModel, Boolean>(this, "SENDORDER_SUCCESS");

                // arg true means the order went through; false shows a no-match alert whose OK
                // closes the modal.
                if (arg)
                {
                    if (IsEnjoyment)
                    {

                        AlertPopPage alert = new AlertPopPage("MessageBox_OK", "", "派单消息发送成功");

                        // OK closes the current modal, with the pop marshalled to the main thread
                        // before navigation is touched.
                        alert.Result += (object senderalert, bool answer) =>
                        {
                            if (answer == true)
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    Navigation.PopModalAsync();
                                });
                            }
                        };

                        await Navigation.PushModalAsync(alert);
                    }
                    else
                    {

                        AlertPopPage alert = new AlertPopPage("MessageBox_OK", "", "派单成功");

                        alert.Result += (object senderalert, bool answer) =>
                        {
                            if (answer == true)
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    Navigation.PopModalAsync();
                                });
                            }
                        };
                        // On success, the system path navigates to SystemOrdersPage, passing the
                        // same parameter dictionary and true.
                        await Navigation.PushAsync(new SystemOrdersPage(orderPara, true));
                    }

                }
                else
                {
                    AlertPopPage alert = new AlertPopPage("MessageBox_OK", "", "没有找到相应大神，请重新选择");

                    alert.Result += (object senderalert, bool answer) =>
                    {
                        if (answer == true)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Navigation.PopModalAsync();
                            });
                        }
                    };

                    await Navigation.PushModalAsync(alert);
                }


            }, null);
        }

        /// <summary>
        /// Performs the same steps as the constructor's HobbysComplete lambda, and its signature
        /// fits that Subscribe callback.
        /// </summary>
        private void jdl(SendOrdersPageViewModel sender)
        {
            var defaylt = viewModel.Hobbys.FirstOrDefault(n => n.hb_id == viewModel.Hobby_ID.ToString());

            prHobbys.SelectedIndex = viewModel.Hobbys.IndexOf(defaylt);

            MessagingCenter.Unsubscribe<SendOrdersPageViewModel>(this, "HobbysComplete");
        }

        /// <summary>
        /// Picker item for the sex choice: Id is what is sent, Name is what is shown.
        /// </summary>
        private class SexClass
        {
            public int Id { get; set; }
            public string Name { get; set; }

            /// <summary>
            /// Returns Name wherever the item is turned into a string.
            /// </summary>
            public override string ToString()
            {
                return this.Name;
            }
        }
    }
}
