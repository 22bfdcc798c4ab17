/*
 * Builds the rows of the interaction list in code and handles their events, working against the
 * shared IsBusyViewModel that is also the page's binding context. Each row shows a checkbox, a
 * rounded avatar and an info block. The info block's naming, gender and VIP badges pick their
 * colours and images through DataTriggers on string codes. The avatar tap, the detail button and
 * the checkbox call page methods, which find the row's item again through its bound MessageData or
 * binding context. Those methods then write to the view model: MessageData, RequestPageType and
 * ViewIWPF for navigation, and IndividualList for multi-select. checkPath and checkImage instead
 * read a CircleMessagesModel from the page's own binding context.
 */
using System;
using Voice.Models;
using Plugins.Toast;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using FFImageLoading.Forms;
using Voice.Service;

namespace Voice.ViewsWPF
{
    //更多交互
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InteractPage : ContentPage
    {
        /// <summary>
        /// Set to the same ListView as interactList once InitializeComponent has run.
        /// </summary>
        ListView list;
        /// <summary>
        /// The shared view model. The handlers below write MessageData, RequestPageType, ViewIWPF
        /// and IndividualList on it, and User_Tapped reads IsConnect from it.
        /// </summary>
        IsBusyViewModel svm;
        ObservableCollection<Frame> isonFrame = new ObservableCollection<Frame>();
        ObservableCollection<Image> isonImage = new ObservableCollection<Image>();
        public InteractPage(IsBusyViewModel svm)
        {
            // Must run before interactList is used, because the XAML loader assigns the named
            // ListView field here.
            InitializeComponent ();
            this.svm = svm;
            this.BindingContext = svm;
            list = interactList;

            // The factory runs each time the ListView creates a cell. Every cell gets its own
            // views and its own handler subscriptions. The handlers are shared page methods, so
            // they tell rows apart only by the binding context or the CommandParameter of the view
            // that raised the event.
            interactList.ItemTemplate = new DataTemplate(() =>
            {
                // Looked up in the page's name scope each time a cell is built. The three menu
                // item commands bind to properties of this object, not of the row item, so all
                // rows share one set of commands.
                var localCell = this.FindByName<object>("localCell");

                var deleteMenuItem = new MenuItem { Text = "删除" };
                deleteMenuItem.SetBinding(MenuItem.CommandProperty, new Binding("MenuItemDeleteCommand", source: localCell));
                // The "." path binds to the row's own binding context, so the command receives the
                // whole row item as its parameter.
                deleteMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

                var selectValidMenuItem = new MenuItem { Text = "多选" };
                selectValidMenuItem.SetBinding(MenuItem.CommandProperty, new Binding("MenuItemSelectValidCommand", source: localCell));
                selectValidMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

                var selectedAllMenuItem = new MenuItem { Text = "全选" };
                selectedAllMenuItem.SetBinding(MenuItem.CommandProperty, new Binding("MenuItemSelectedAllCommand", source: localCell));
                selectedAllMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

                CheckBox checkBox = new CheckBox
                {
                    Margin = 0,
                    HeightRequest = 20,
                    WidthRequest = 30,
                    Color = Color.FromHex("#2c9eff")
                };
                // The handler sees every IsChecked change, including ones pushed through the
                // binding on the next line.
                checkBox.CheckedChanged += ICheckBox_CheckedChanged;
                checkBox.SetBinding(CheckBox.IsCheckedProperty, "IsChecked");
                // IsVisibleProperty here is the inherited VisualElement property, so the row
                // item's IsVisible shows or hides only the checkbox.
                checkBox.SetBinding(IsVisibleProperty, "IsVisible");

                var UserImageBGFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = 0,
                    HeightRequest = 75,
                    WidthRequest = 75,
                    CornerRadius = 8,
                    Content = new CachedImage()
                    {
                        Aspect = Aspect.AspectFill,
                        HeightRequest = 75,
                        WidthRequest = 75,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    },
                    VerticalOptions = LayoutOptions.Center
                };
                (UserImageBGFrame.Content as CachedImage).SetBinding(CachedImage.SourceProperty, "MessageData.User_avatar_url");
                (UserImageBGFrame.Content as CachedImage).VerticalOptions = LayoutOptions.Center;
                (UserImageBGFrame.Content as CachedImage).HorizontalOptions = LayoutOptions.Center;

                var tap = new TapGestureRecognizer();
                tap.Tapped += User_Tapped;
                // No Command is set on the recognizer. The bound MessageData rides on
                // CommandParameter only so that User_Tapped can read it back from the tapped
                // image.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "MessageData");
                (UserImageBGFrame.Content as CachedImage).GestureRecognizers.Add(tap);

                var userNameLabel = new Label
                {
                    MaxLines = 1,
                    FontSize = 16,
                    TextColor = Color.FromHex("#141418"),
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold,
                };
                // MaxLines of 1 keeps long names to a single line inside the 20-high name row.
                userNameLabel.SetBinding(Label.TextProperty, "MessageData.User_name");

                var namingLabel = new Label
                {
                    Margin = new Thickness(12, 0, 0, 0),
                    FontSize = 10,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                // The badge text comes from Naming. Its background colour and its icon below both
                // switch on Naming_type.
                namingLabel.SetBinding(Label.TextProperty, "MessageData.Content.Naming");

                // Naming_type values "1" to "4" each pick a background colour. Any other value
                // leaves the frame with its default background.
                var namingFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6, 0, 6, 0),
                    Margin = new Thickness(4, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 8,
                    HeightRequest = 16,
                    Content = namingLabel,
                    Triggers =
                    {
                        new DataTrigger(typeof(Frame)) { Binding = new Binding("MessageData.Content.Naming_type", BindingMode.TwoWay), Value = "1",
                            Setters = { new Setter { Property = BackgroundColorProperty, Value = Color.FromHex("#5BAAFA") } } },
                        new DataTrigger(typeof(Frame)) { Binding = new Binding("MessageData.Content.Naming_type", BindingMode.TwoWay), Value = "2",
                            Setters = { new Setter { Property = BackgroundColorProperty, Value = Color.FromHex("#F98FD9") } } },
                        new DataTrigger(typeof(Frame)) { Binding = new Binding("MessageData.Content.Naming_type", BindingMode.TwoWay), Value = "3",
                            Setters = { new Setter { Property = BackgroundColorProperty, Value = Color.FromHex("#A791F9") } } },
                        new DataTrigger(typeof(Frame)) { Binding = new Binding("MessageData.Content.Naming_type", BindingMode.TwoWay), Value = "4",
                            Setters = { new Setter { Property = BackgroundColorProperty, Value = Color.FromHex("#F8C835") } } },
                    }
                };
                // Multiplying by zero makes both constraints constant, so the frame always sits at
                // x 0, y 2 whatever the parent's position. With a height of 16, this centres it in
                // the 20-high layout.
                RelativeLayout.SetYConstraint(namingFrame, Constraint.RelativeToParent(parent => parent.Y * 0 + 2));
                RelativeLayout.SetXConstraint(namingFrame, Constraint.RelativeToParent(parent => parent.X * 0));

                // The image gets no constraints and is added after the frame, so it is drawn over
                // the frame's left edge. Naming_type values other than "1" to "4" leave it with no
                // source.
                var namingImage = new Image
                {
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 20,
                    WidthRequest = 20,
                    Aspect = Aspect.AspectFit,
                    Triggers =
                    {
                        new DataTrigger(typeof(Image)) { Binding = new Binding("MessageData.Content.Naming_type", BindingMode.TwoWay), Value = "1",
                            Setters = { new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Naming_Day02.png") } } },
                        new DataTrigger(typeof(Image)) { Binding = new Binding("MessageData.Content.Naming_type", BindingMode.TwoWay), Value = "2",
                            Setters = { new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Naming_Week02.png") } } },
                        new DataTrigger(typeof(Image)) { Binding = new Binding("MessageData.Content.Naming_type", BindingMode.TwoWay), Value = "3",
                            Setters = { new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Naming_Month02.png") } } },
                        new DataTrigger(typeof(Image)) { Binding = new Binding("MessageData.Content.Naming_type", BindingMode.TwoWay), Value = "4",
                            Setters = { new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Naming_Year02.png") } } },
                    }
                };

                // Only an exact empty string hides the badge. A null Naming does not match the
                // trigger, so the layout stays visible.
                var namingLayout = new RelativeLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 20,
                    Margin = new Thickness(4, 0, 0, 0),
                    Triggers =
                    {
                        new DataTrigger(typeof(RelativeLayout)) { Binding = new Binding("MessageData.Content.Naming", BindingMode.TwoWay), Value = "",
                            Setters = { new Setter { Property = IsVisibleProperty, Value = false } } },
                    },
                    Children = { namingFrame, namingImage }
                };

                // Puts the bold name and the naming badge side by side, with no spacing between
                // them.
                var userNamelayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 20,
                    Spacing = 0,
                    Children = { userNameLabel, namingLayout }
                };

                // The default Source matters: when Sexuality is neither "0" nor "1", no trigger
                // applies and sexWIcon.png stays. The frame behind it then keeps its default
                // background.
                var sexImage = new Image
                {
                    BackgroundColor = Color.Transparent,
                    Source = ImageSource.FromFile("sexWIcon.png"),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 10,
                    HeightRequest = 10,
                    Aspect = Aspect.AspectFit,
                    Triggers =
                    {
                        new DataTrigger(typeof(Image)) { Binding = new Binding("MessageData.Content.Sexuality"), Value = "0",
                            Setters = { new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("sexWIcon.png") } } },
                        new DataTrigger(typeof(Image)) { Binding = new Binding("MessageData.Content.Sexuality"), Value = "1",
                            Setters = { new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("sexMIcon.png") } } },
                    }
                };

                // Shares the Sexuality codes with sexImage. "0" gives a pink frame and "1" a blue
                // one around the matching icon.
                var sexFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6, 0, 6, 0),
                    Margin = new Thickness(0, 0, 4, 0),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 8,
                    HeightRequest = 16,
                    Triggers =
                    {
                        new DataTrigger(typeof(Frame)) { Binding = new Binding("MessageData.Content.Sexuality"), Value = "0",
                            Setters = { new Setter { Property = BackgroundColorProperty, Value = Color.FromHex("#FF78CB") } } },
                        new DataTrigger(typeof(Frame)) { Binding = new Binding("MessageData.Content.Sexuality"), Value = "1",
                            Setters = { new Setter { Property = BackgroundColorProperty, Value = Color.FromHex("#68CFFF") } } },
                    },
                    Content = new StackLayout()
                    {
                        Spacing = 0, Orientation = StackOrientation.Horizontal,
                        Children = { sexImage }
                    }
                };

                // A Vip of "0" hides the image. Levels 1 to 19 get their sources from the loop
                // below. Any other value leaves the image visible but with no source.
                var md_UserVipImage = new Image
                {
                    HeightRequest = 17,
                    WidthRequest = 33,
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 4, 0),
                    Triggers =
                    {
                        new DataTrigger(typeof(Image)) { Binding = new Binding("MessageData.Content.Vip"), Value = "0",
                            Setters = { new Setter { Property = IsVisibleProperty, Value = false } } },
                    }
                };
                // Adds one trigger per level, which maps the string form of the number to a file
                // name. For example, Vip "7" matches the trigger with Value "7" and loads
                // "V7.png".
                for (int vipLevel = 1; vipLevel <= 19; vipLevel++)
                {
                    md_UserVipImage.Triggers.Add(new DataTrigger(typeof(Image))
                    {
                        Binding = new Binding("MessageData.Content.Vip"),
                        Value = vipLevel.ToString(),
                        Setters = { new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("V" + vipLevel + ".png") } }
                    });
                }

                // Clicked is handled directly, not through a Command. The CommandParameter binding
                // only carries the row's MessageData to btnSeeDetail_Clicked.
                Button MessageInfoButton = new Button
                {
                    Text = "详情",
                    HorizontalOptions = LayoutOptions.End,
                    FontSize = 14,
                    CornerRadius = 6,
                    HeightRequest = 30,
                    Padding = 0,
                    WidthRequest = 100,
                    TextColor = Color.FromRgb(255, 255, 255),
                    BackgroundColor = Color.FromRgb(44, 158, 255),
                };
                MessageInfoButton.Clicked += btnSeeDetail_Clicked;
                MessageInfoButton.SetBinding(Button.CommandParameterProperty, "MessageData");

                // EndAndExpand on the inner layout pushes the detail button to the right edge,
                // past the gender badge and the VIP image.
                var md_UserNamimgimageStackLayout = new StackLayout()
                {
                    Spacing = 0, Orientation = StackOrientation.Horizontal, HeightRequest = 35,
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        sexFrame,
                        md_UserVipImage,
                        new StackLayout()
                        {
                            Spacing = 0, HorizontalOptions = LayoutOptions.EndAndExpand,
                            Children = { MessageInfoButton }
                        }
                    }
                };

                // The message text and the time share one 20-high row, with the time pushed to the
                // right by the EndAndExpand wrapper.
                var contentLabel = new Label { FontSize = 14, TextColor = Color.Black, Margin = 1 };
                contentLabel.SetBinding(Label.TextProperty, "MessageData.Content.Content");

                var timeLabel = new Label { FontSize = 14, TextColor = Color.Black, Margin = 1 };
                timeLabel.SetBinding(Label.TextProperty, "MessageData.Alias_time");

                var md_UserNamimgimageStackLayout1 = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal, HeightRequest = 20, Spacing = 0,
                    Children =
                    {
                        contentLabel,
                        new StackLayout()
                        {
                            Spacing = 0, HorizontalOptions = LayoutOptions.EndAndExpand,
                            Children = { timeLabel }
                        }
                    }
                };

                // Stacks three rows top to bottom: name with badge, badges with detail button, and
                // text with time.
                var infoLayout = new StackLayout()
                {
                    Spacing = 0,
                    Margin = new Thickness(6, 0, 0, 0),
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White,
                    Children = { userNamelayout, md_UserNamimgimageStackLayout, md_UserNamimgimageStackLayout1 }
                };

                // The row is laid out left to right: checkbox, 75 by 75 avatar, then the info
                // block filling the remaining width.
                var viewCell = new ViewCell
                {
                    View = new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = 10,
                        Spacing = 10,
                        Children = { checkBox, UserImageBGFrame, infoLayout }
                    }
                };
                // Context actions appear in the order they are added: delete, multi-select, then
                // select all.
                viewCell.ContextActions.Add(deleteMenuItem);
                viewCell.ContextActions.Add(selectValidMenuItem);
                viewCell.ContextActions.Add(selectedAllMenuItem);
                return viewCell;
            });
        }

        private void ConversationSetInfo_Tapped(object sender, EventArgs e)
        {
        }



        /// <summary>
        /// Searches ItemsSource for the row whose MessageData is the object stored on the clicked
        /// button. The match is by reference, because CommandParameter is typed as object. Every
        /// item must be a MessageViewModel, or the cast throws. If no item matches, nothing
        /// changes.
        /// </summary>
        private void btnSeeDetail_Clicked(object sender, EventArgs e)
        {
            Button tempSender = (Button)sender;
            foreach (var o in this.interactList.ItemsSource)
            {
                var temp = (MessageViewModel)o;
                if (temp.MessageData == tempSender.CommandParameter)
                {
                    temp.IsOpen = false;
                    var item = temp.MessageData;
                    // RecordFrame receives the matched message and the number 10 before any view
                    // model state is changed.
                    RecordFrame(item, 10);
                    svm.MessageData = item;
                    svm.RequestPageType = RequestPageType.Content;
                    // The item must be a CircleMessagesModel. Otherwise the as-cast yields null
                    // and reading Circle_title throws. The loop returns after the first match.
                    svm.ViewIWPF = new ViewIWPF(1, (item as CircleMessagesModel).Circle_title,null);
                    return;
                }
            }
        }
        private void User_Tapped(object sender, EventArgs e)
        {
            // When offline, the handler shows a toast and returns without touching the view model.
            if (this.svm.IsConnect == false)
            {
                CrossToastPopUp.Current.ShowCustomToast("网络错误：您目前处于离线状态！", Color.FromHex("#363636"), Color.White);
                return;
            }
            // The tap acts only while the list's IsClippedToBounds is true. Otherwise it does
            // nothing.
            if (this.interactList.IsClippedToBounds == true)
            {
                // The sender is the tapped avatar image. Its first TapGestureRecognizer holds the
                // row's MessageData as CommandParameter, which was bound in the template.
                svm.MessageData = ((sender as View).GestureRecognizers.Where(tempdd => {
                    if (tempdd is TapGestureRecognizer)
                        return true; else return false;
                }).FirstOrDefault() as TapGestureRecognizer).CommandParameter;
                // The same recognizer lookup runs a second time. Its parameter must be a
                // CircleMessagesModel, or the as-cast gives null and reading User_id throws. Only
                // the user id and a null second argument are passed on.
                svm.User_Tapped((((sender as View).GestureRecognizers.Where(tempdd => {
                    if (tempdd is TapGestureRecognizer)
                        return true; else return false;
                }).FirstOrDefault() as TapGestureRecognizer).CommandParameter as CircleMessagesModel).User_id, null);
            }
        }

        /// <summary>
        /// Runs for every row checkbox whose checked state changes, whether from a tap or from the
        /// IsChecked binding. It finds the row that is the same object as the checkbox's binding
        /// context.
        /// </summary>
        private void ICheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            CheckBox tempSender = (CheckBox)sender;
            foreach (var o in this.interactList.ItemsSource)
            {
                var temp = (MessageViewModel)o;
                // Rows are matched by reference to the checkbox's binding context. Every item in
                // ItemsSource must be a MessageViewModel, or the cast throws.
                if (temp == tempSender.BindingContext)
                {
                    // The new state comes from inverting the row's current flag, not from e.Value.
                    temp.IsChecked = !temp.IsChecked;
                    // IndividualList holds at most one "CommunityP" entry per author that this
                    // handler creates. A matching entry takes the row's new state rather than being
                    // removed, and the counter moves only if that entry's state changes.
                    foreach (var tempIL in this.svm.IndividualList)
                    {
                        if (tempIL.AuthorID == temp.DatumUser.User_id && tempIL.Kind == "CommunityP")
                        {
                            // Counter example: if the entry is checked and the row becomes
                            // unchecked, the count drops by 1. If both are already unchecked, it
                            // stays the same.
                            if (tempIL.IsChecked == true && temp.IsChecked == false) { this.MultipleChoice_Valid_Num -= 1; }
                            if (tempIL.IsChecked == false && temp.IsChecked == true) { this.MultipleChoice_Valid_Num += 1; }
                            tempIL.IsChecked = temp.IsChecked;
                            // Returning here means a second toggle for an author already in the
                            // list never adds a duplicate entry.
                            return;
                        }
                    }
                    // A new entry is stored as checked even when the row's new state is unchecked.
                    // The counter rises only when the row itself ends up checked.
                    if (temp.IsChecked == true) { this.MultipleChoice_Valid_Num += 1; }
                    // The entry is built from DatumUser, and it is added only when no "CommunityP"
                    // entry exists for this author. Its fields map the user's naming, avatar, sex,
                    // membership and constellation onto the author fields.
                    this.svm.IndividualList.Add(new CommunityModel
                    {
                        Author_name = temp.DatumUser.Naming,
                        Author_avatar_url = temp.DatumUser.User_avatar_url,
                        Author_sex = temp.DatumUser.Sex,
                        Author_vip = temp.DatumUser.Member,
                        Author_constellation = temp.DatumUser.Constellation,
                        Kind = "CommunityP",
                        Message_id = long.Parse(temp.DatumUser.User_id), //隐藏
                        AuthorID = temp.DatumUser.User_id, //隐藏
                        IsChecked = true
                    });
                    // Returning stops the scan at the first matching row, so only one entry can be
                    // added per event.
                    return;
                }
            }
        }


        string sourcePath = "";
        /// <summary>
        /// Needs the page's BindingContext to be a CircleMessagesModel at call time. If it is not,
        /// the cast throws InvalidCastException. A null or empty avatar URL returns the default
        /// head picture without calling oSSToPicPath.
        /// </summary>
        public string checkPath()
        {
            CircleMessagesModel tempCircleMessages = (CircleMessagesModel)this.BindingContext;
            if (tempCircleMessages.User_avatar_url == "" || tempCircleMessages.User_avatar_url == null)
                return "icon_profile_headPicDefault.png";
            else {
                // URLs that do not contain "shequfriend" combine "bbbbb.jpg" with
                // Setting.oSSTempPath. URLs that do contain it use Setting.circleUser_avatar_url
                // as the folder instead. Both calls pass the current directory.
                if (tempCircleMessages.User_avatar_url.IndexOf("shequfriend") == -1) return UserImageSource.oSSToPicPath(tempCircleMessages.User_avatar_url, System.IO.Directory.GetCurrentDirectory(), System.IO.Path.Combine(Setting.oSSTempPath, "bbbbb.jpg"));
                else
                    return UserImageSource.oSSToPicPath(tempCircleMessages.User_avatar_url, System.IO.Directory.GetCurrentDirectory(), System.IO.Path.Combine(Setting.circleUser_avatar_url, "bbbbb.jpg"));
            }
        }
        /// <summary>
        /// Like checkPath, this casts the page's BindingContext to CircleMessagesModel, so it needs
        /// that type at call time.
        /// </summary>
        public Grid checkImage()
        {
            CircleMessagesModel tempCircleMessages = (CircleMessagesModel)this.BindingContext;
            // Star sizing splits the space by proportion. For a 100-unit grid, the columns get 13
            // and 87 and the rows get 20 and 80.
            Grid tempGrid = new Grid
            {
                BackgroundColor = Color.Transparent,
                ColumnDefinitions = {
                                        new ColumnDefinition { Width = new GridLength(13, GridUnitType.Star) },
                                        new ColumnDefinition { Width = new GridLength(87, GridUnitType.Star) },
                                    },
                RowDefinitions = {
                                        new RowDefinition { Height = new GridLength(20, GridUnitType.Star) },
                                        new RowDefinition { Height = new GridLength(80, GridUnitType.Star) },
                                    },
                Scale = 1,
                Padding = 0,
                Children = { }
            };
            // The added image sets no row or column, so it lands in row 0, column 0. A Sexuality
            // other than "0" or "1" matches no case, and the grid is returned empty.
            switch (tempCircleMessages.Content.Sexuality)
            {
                case "0":
                    // The two cases differ only in the icon file. Both size the image through
                    // DeviceControl.SetHeight and use a small negative left margin.
                    tempGrid.Children.Add(new Image()
                    {
                        BackgroundColor = Color.Transparent,
                        Source = ImageSource.FromFile("sexWIcon.png"),
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        WidthRequest = DeviceControl.SetHeight(11),
                        HeightRequest = DeviceControl.SetHeight(15),
                        Aspect = Aspect.AspectFit,
                        Margin = new Thickness(-DeviceControl.SetHeight(0.5), 0, 0, 0),
                    });
                    break;
                case "1":
                    tempGrid.Children.Add(new Image()
                    {
                        BackgroundColor = Color.Transparent,
                        Source = ImageSource.FromFile("sexMIcon.png"),
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        WidthRequest = DeviceControl.SetHeight(11),
                        HeightRequest = DeviceControl.SetHeight(15),
                        Aspect = Aspect.AspectFit,
                        Margin = new Thickness(-DeviceControl.SetHeight(0.5), 0, 0, 0),
                    });
                    break;
            }
            return tempGrid;
        }
    }
}
