/*
 * Drives a chat-home page: it shows whether the message client is connected, loads the friend list
 * once a connection exists, and handles the side menu and back button. A one-second timer started
 * in OnAppearing keeps calling GetClientStatus. Each timer checks a version number that
 * OnDisappearing and each new OnAppearing bump, so only the newest timer keeps running. The first
 * time the message client is connected and the list is empty, a background task loads the user,
 * groups, friends, notification count and host profile. It then hands every UI change back to the
 * main thread and sets up pull-to-refresh. LoadMessageTemplate builds a swipeable message-row cell
 * in code, using data triggers made by CreateTrigger.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Plugin.AudioRecorder;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Settings;
using Rg.Plugins.Popup.Extensions;
using Voice.Common;
using Voice.Models;
using Voice.Popups;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InteractPage : ContentPage
    {
        public InteractPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised with the selected friend; once loading finishes, AgoraPage.Test is subscribed to
        /// it.
        /// </summary>
        public event EventHandler<Models.FriendItem> SelectChanged;
        /// <summary>
        /// Generation counter for the status timer: a running timer stops as soon as this no longer
        /// equals the value it captured at start.
        /// </summary>
        private int timerVersion;
        /// <summary>
        /// Set while the background load is running, so the one-second timer cannot start a second
        /// load before the first finishes or fails.
        /// </summary>
        private bool isLoading;
        protected override bool OnBackButtonPressed()
        {
            // Pops from the navigation of PageExtends.CurrentPage, not from this page's own
            // Navigation.
            var page = PageExtends.CurrentPage;
            page.Navigation.PopAsync();
            // Returning true marks the press as handled, so the platform's default back action
            // does not also run.
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Passing false keeps errors from this first check silent; the timer's later calls use
            // the default, true, so their errors are shown.
            GetClientStatus(false);
            this.listView.RefreshAsync();
            // The timer repeats every second until the page disappears or appears again.
            var version = ++timerVersion;
            Device.StartTimer(new TimeSpan(0, 0, 1), () =>
            {
                if (version != timerVersion)
                    return false;
                GetClientStatus();
                // Returning true tells Device.StartTimer to schedule the next tick one second
                // later.
                return true;
            });
        }

        protected override void OnDisappearing()
        {
            // Bumping the counter without starting a timer ends the running timer on its next
            // tick.
            timerVersion++;
            base.OnDisappearing();
        }

        /// <summary>
        /// Only forwards to the base implementation; no layout work happens here.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// Runs on the UI thread, either from OnAppearing or from the timer, and updates the
        /// connection indicators. Only the load it may start runs on a background thread.
        /// </summary>
        void GetClientStatus(bool showErrorMessage = true)
        {
            try
            {
                // The loading and connecting groups follow Client.Client.Connected, while the
                // status icon and text box below follow MsgClient instead.
                this.connecting.IsVisible =
                            this.loadingGroup.IsVisible =
                            this.connectingGroup.IsVisible =
                            this.connecting.IsVisible = !App.ViewModel.Client.Client.Connected;
                // 获取服务器连接状态
                var connectStatusLabel = this.connectStatusIcon.Children[0] as Label;
                // Keeps the status icon just larger than its label's text; for a font size of 14
                // the icon is requested at 16 by 16.
                this.connectStatusIcon.HeightRequest = this.connectStatusIcon.WidthRequest = connectStatusLabel.FontSize + 2;
                // A null MsgClient counts as disconnected, so the page works before the message
                // client exists.
                bool status = App.ViewModel.MsgClient == null ? false : App.ViewModel.MsgClient.Client.Connected;
                this.connectStatusIcon.BackgroundColor = status ? Color.Green : (Color)App.Current.Resources["ErrorTextColor"];
                ((BorderlessEntry.BorderlessEntry)this.txtContent).Placeholder = status ? $"@{App.ViewModel.Host.user_name} " : "当前未连接服务器";
                this.txtContent.IsEnabled = status;
                connectStatusLabel.Text = status ? "已连接" : "未连接";
                // The load starts only when connected, not already loading and the list is empty.
                // If the friend list comes back empty, the next tick meets this condition again
                // and reloads.
                if (status && !isLoading && this.listView.ItemsSource.Count == 0)
                {
                    // Set before the task starts, so the next tick, one second later, cannot pass
                    // the check while this load is in flight.
                    isLoading = true;
                    this.initLoading.IsVisible = true;
                    // Task.Factory.StartNew with an async lambda returns a task that nobody
                    // awaits. The try/catch inside the lambda is therefore the only place its
                    // failures are handled.
                    Task.Factory.StartNew(async () =>
                    {
                      try
                      {
                        // 获取用户信息
                        await GetUser();
                        // 更新组信息
                        await this.GetGroupInfo(status, this.connectStatusIcon);
                        // 获取好友列表
                        var items = await this.GetFriend(App.ViewModel.Host.user_id);
                        // This code runs off the UI thread, so every change to a view goes through
                        // BeginInvokeOnMainThread.
                        Device.BeginInvokeOnMainThread(() => this.listView.ItemsSource = items);
                        // 获取通知数量
                        this.NotifyCount();
                        // 获取我的资料
                        string userJson = new GetPartPage((p, pop) => { }).GetMyMessage();
                        // HostInfo comes from the JSON returned by GetMyMessage. It gives the page
                        // title and is handed to AgoraPage below.
                        this.HostInfo = JsonConvert.DeserializeObject<Models.FriendItem>(userJson);
                        // The name is copied into a local before the hop to the main thread, so
                        // the queued action does not read HostInfo later.
                        var hostName = this.HostInfo.user_name;
                        Device.BeginInvokeOnMainThread(() => this.Title = hostName);

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Pull-to-refresh reloads the friends and the notification count, then
                            // clears IsRefreshing so the spinner stops.
                            this.listView.RefreshCommand = new Command((obj) =>
                            {
                                items = this.GetFriend(App.ViewModel.Host.user_id).Result;
                                this.listView.ItemsSource = items;
                                this.NotifyCount();
                                this.listView.IsRefreshing = false;
                            });
                            // Runs after HostInfo is set, because the AgoraPage is built with it
                            // and with recentName and IsTop.
                            this.SelectChanged += new AgoraPage(this.recentName, this.HostInfo, this.IsTop).Test;
                            ((DelegateCommand)this.currentContract.Command).Execute(null);
                            // The flags reset only after every UI step is queued and done. A later
                            // tick then sees a filled list and does not load again.
                            this.initLoading.IsVisible = false;
                            isLoading = false;
                        });
                      }
                      catch (Exception loadEx)
                      {
                        // On failure the flags still reset on the main thread, so a later tick can
                        // retry. The message is shown only when the caller asked for errors.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.initLoading.IsVisible = false;
                            isLoading = false;
                            if (showErrorMessage)
                                UserDialogs.Instance.ShowError(loadEx.Message);
                        });
                      }
                    });
                }
            }
            catch (Exception ex)
            {
                // Catches only errors from the code above that runs at once; errors inside the
                // background load are caught by the inner handler.
                if (showErrorMessage)
                    UserDialogs.Instance.ShowError(ex.Message);
            }
        }


        private void MenuItem_Clicked(object sender, EventArgs e)
        {
            var selectMenu = this.lightMenu.SelectedItem as MenuItem;
            // Chooses the action by the selected item's visible text, so these case labels must
            // match the menu texts exactly. Any other text only closes the pane.
            switch (selectMenu.Text)
            {
                case "切换账号":
                    // Asks for confirmation first; nothing changes unless the user taps OK.
                    UserDialogs.Instance.Confirm(config =>
                    {
                        config.SetMessage("是否切换当前账号?");
                        config.SetOkText("确定");
                        config.SetOnAction(async (confirm) =>
                        {
                            if (confirm)
                            {
                                // Clears the stored token and turns off auto-login, so the app
                                // does not sign in again by itself.
                                CrossSettings.Current.AddOrUpdateValue(Define.TOKEN_KEY, "");
                                CrossSettings.Current.AddOrUpdateValue(Define.IS_AUTO_LOGIN, false);
                                if (App.ViewModel.Host != null)
                                {
                                    App.ViewModel.Host.password = "";
                                    // The saved user object keeps the host's details but now holds
                                    // an empty password.
                                    CrossSettings.Current.AddOrUpdateValue(Define.USER_OBJECT, JsonConvert.SerializeObject(App.ViewModel.Host));
                                }
                                // Both clients are disposed before leaving, so no connection stays
                                // open after the account switch.
                                App.ViewModel.Client.Dispose();
                                if (App.ViewModel.MsgClient != null)
                                    App.ViewModel.MsgClient.Dispose();
                                // Local files are removed before the login page is shown.
                                await this.RemoveFromLocalFiles();
                                await App.Current.MainPage.Navigation.PushAsync(new Login());
                                // After the push the stack ends with Login. Removing the page at
                                // index 0 drops the old root beneath it.
                                var page = App.Current.MainPage.Navigation.NavigationStack[0];
                                App.Current.MainPage.Navigation.RemovePage(page);
                            }
                        });
                    });
                    break;
                case "创建群组":
                    // Both group actions open a popup through the Rg.Plugins.Popup extension and
                    // do not wait for it to close.
                    App.Current.MainPage.Navigation.PushPopupAsync(new PopupWidgets.CreateGroup());
                    break;
                case "加入群组":
                    App.Current.MainPage.Navigation.PushPopupAsync(new PopupWidgets.JoinGroup());
                    break;
            }
            // 关闭菜单
            this.splitView.IsPaneOpen = false;
        }


        #region 发送消息，添加表情
        private void Btn_Smile_Clicked(object sender, EventArgs e)
        {

        }
        #endregion

        #region 波浪线按钮（右边菜单按钮）
        void CloseMenu(object sender, EventArgs e)
        {
            this.splitView.IsPaneOpen = false;
        }

        /// <summary>
        /// Toggles the side pane using its state before the toggle.
        /// </summary>
        void OpenMenu(object sender, EventArgs e)
        {
            bool isOpen = this.splitView.IsPaneOpen;
            this.splitView.IsPaneOpen = !isOpen;
            // Only when the pane is opening is the menu input cleared and focused.
            if (isOpen == false)
            {
                this.txtContent1.Text = "";
                this.txtContent1.Focus();
            }
        }
        #endregion

        /// <summary>
        /// Puts the given text into the message input, replacing what was there.
        /// </summary>
        void messageSender(object s, string content)
        {
            this.txtContent.Text = content;
        }

        private void ICheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
        }

        private void btnSeeDetail_Clicked(object sender, EventArgs e)
        {

        }

        #region 消息列表项模板
        /// <summary>
        /// Builds, in code, the cell for one message row. Bindings are relative to the item, apart
        /// from the delete command, which binds to the page.
        /// </summary>
        private ViewCell LoadMessageTemplate()
        {
            // 左滑删除
            var deleteItem = new SwipeItem
            {
                Text = "删除",
                BackgroundColor = Color.Red
            };
            // Setting source to this makes the command resolve on the page rather than on the
            // row's item.
            deleteItem.SetBinding(MenuItem.CommandProperty, new Binding("MenuItemDeleteCommand", source: this));
            // The "." path passes the whole row item as the delete command's parameter.
            deleteItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

            var swipeView = new SwipeView
            {
                BackgroundColor = Color.Transparent,
                RightItems = new SwipeItems { deleteItem }
            };
            // Drag mode is set for Android and iOS alike, so the swipe items slide in with the row
            // on both.
            swipeView.SetValue(Xamarin.Forms.PlatformConfiguration.AndroidSpecific.SwipeView.SwipeTransitionModeProperty,
                Xamarin.Forms.PlatformConfiguration.AndroidSpecific.SwipeTransitionMode.Drag);
            swipeView.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.SwipeView.SwipeTransitionModeProperty,
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.SwipeTransitionMode.Drag);

            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 10, 10, 4),
                Spacing = 0,
                Margin = new Thickness(0, 0, 0, 0),
                BackgroundColor = Color.White
            };

            // 选择框
            var checkBox = new CheckBox
            {
                StyleId = "ICheckBox",
                Margin = new Thickness(0),
                HeightRequest = 20,
                WidthRequest = 30,
                Color = Color.FromHex("#2C9EFF")
            };
            checkBox.CheckedChanged += ICheckBox_CheckedChanged;
            checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsChecked"));
            // Whether each row shows its check box comes from the item's own IsVisible value.
            checkBox.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible"));
            row.Children.Add(checkBox);

            // 头像
            var avatarFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 8,
                VerticalOptions = LayoutOptions.Center
            };
            var avatar = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                HeightRequest = 60,
                WidthRequest = 60,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            avatar.SetBinding(CachedImage.SourceProperty, new Binding("MessageData.User_avatar_url"));
            var avatarTap = new TapGestureRecognizer();
            avatarTap.Tapped += User_Tapped;
            // The tap handler gets the row's MessageData through the recognizer's
            // CommandParameter, not through a command.
            avatarTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("MessageData"));
            avatar.GestureRecognizers.Add(avatarTap);
            avatarFrame.Content = avatar;
            row.Children.Add(avatarFrame);

            var infoLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(6, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // 名字和称号
            var nameLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 20,
                Spacing = 0
            };
            var nameLabel = new Label
            {
                MaxLines = 1,
                FontSize = 14,
                TextColor = Color.FromHex("#141418"),
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("MessageData.User_name"));
            nameLayout.Children.Add(nameLabel);

            var namingLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                Margin = new Thickness(4, 0, 0, 0)
            };
            // Hides the title area when Naming is an empty string; any other value leaves it
            // visible.
            namingLayout.Triggers.Add(CreateTrigger(typeof(RelativeLayout), "MessageData.Content.Naming", BindingMode.TwoWay, "", VisualElement.IsVisibleProperty, false));

            var namingFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6, 0),
                Margin = new Thickness(4, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8,
                HeightRequest = 16
            };
            // Naming_type values 1 to 4 each pick a badge color; any other value leaves the
            // frame's default background.
            namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Content.Naming_type", BindingMode.TwoWay, "1", VisualElement.BackgroundColorProperty, Color.FromHex("#5BAAFA")));
            namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Content.Naming_type", BindingMode.TwoWay, "2", VisualElement.BackgroundColorProperty, Color.FromHex("#F98FD9")));
            namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Content.Naming_type", BindingMode.TwoWay, "3", VisualElement.BackgroundColorProperty, Color.FromHex("#A791F9")));
            namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Content.Naming_type", BindingMode.TwoWay, "4", VisualElement.BackgroundColorProperty, Color.FromHex("#F8C835")));
            var namingLabel = new Label
            {
                Margin = new Thickness(12, 0, 0, 0),
                FontSize = 10,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            namingLabel.SetBinding(Label.TextProperty, new Binding("MessageData.Content.Naming"));
            namingFrame.Content = namingLabel;
            // The badge frame sits 2 units from the top of the relative layout. The icon added
            // after it draws above it.
            namingLayout.Children.Add(namingFrame, Constraint.Constant(0), Constraint.Constant(2));

            var namingIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit
            };
            // The same Naming_type values 1 to 4 pick the matching icon file, so color and icon
            // always change together.
            namingIcon.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Content.Naming_type", BindingMode.TwoWay, "1", Image.SourceProperty, ImageSource.FromFile("Naming_Day02.png")));
            namingIcon.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Content.Naming_type", BindingMode.TwoWay, "2", Image.SourceProperty, ImageSource.FromFile("Naming_Week02.png")));
            namingIcon.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Content.Naming_type", BindingMode.TwoWay, "3", Image.SourceProperty, ImageSource.FromFile("Naming_Month02.png")));
            namingIcon.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Content.Naming_type", BindingMode.TwoWay, "4", Image.SourceProperty, ImageSource.FromFile("Naming_Year02.png")));
            namingLayout.Children.Add(namingIcon);
            nameLayout.Children.Add(namingLayout);
            infoLayout.Children.Add(nameLayout);

            // 性别、会员等级和详情按钮
            var badgeLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.Center
            };
            var sexFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6, 0),
                Margin = new Thickness(0, 0, 4, 0),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8,
                HeightRequest = 16
            };
            // Sexuality 0 and 1 pick the badge color; other values keep the default background.
            sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Content.Sexuality", BindingMode.Default, "0", VisualElement.BackgroundColorProperty, Color.FromHex("#FF78CB")));
            sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), "MessageData.Content.Sexuality", BindingMode.Default, "1", VisualElement.BackgroundColorProperty, Color.FromHex("#68CFFF")));
            var sexLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            // The default source matches the value-0 trigger, so a row whose Sexuality matches no
            // trigger still shows this icon.
            var sexIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = ImageSource.FromFile("sexWIcon.png"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 10,
                HeightRequest = 10,
                Aspect = Aspect.AspectFit
            };
            sexIcon.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Content.Sexuality", BindingMode.Default, "0", Image.SourceProperty, ImageSource.FromFile("sexWIcon.png")));
            sexIcon.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Content.Sexuality", BindingMode.Default, "1", Image.SourceProperty, ImageSource.FromFile("sexMIcon.png")));
            sexLayout.Children.Add(sexIcon);
            sexFrame.Content = sexLayout;
            badgeLayout.Children.Add(sexFrame);

            var vipIcon = new Image
            {
                HeightRequest = 17,
                WidthRequest = 33,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 4, 0)
            };
            // A Vip of 0 hides the badge entirely.
            vipIcon.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Content.Vip", BindingMode.Default, "0", VisualElement.IsVisibleProperty, false));
            // Each level from 1 to 19 gets its own trigger and image; for example Vip 7 loads
            // V7.png. Any higher level gets no image.
            for (int level = 1; level <= 19; level++)
            {
                vipIcon.Triggers.Add(CreateTrigger(typeof(Image), "MessageData.Content.Vip", BindingMode.Default, level.ToString(), Image.SourceProperty, ImageSource.FromFile($"V{level}.png")));
            }
            badgeLayout.Children.Add(vipIcon);

            var seeDetail = new StackLayout
            {
                StyleId = "SeeDetail",
                Spacing = 0,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            var btnSeeDetail = new Button
            {
                StyleId = "btnSeeDetail",
                Text = "详情",
                HorizontalOptions = LayoutOptions.End,
                FontSize = 12,
                CornerRadius = 4,
                HeightRequest = 20,
                Padding = new Thickness(0),
                WidthRequest = 46,
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#2C9EFF")
            };
            btnSeeDetail.Clicked += btnSeeDetail_Clicked;
            // The button's CommandParameter is bound to the row's MessageData, so a handler can
            // read it from the button.
            btnSeeDetail.SetBinding(Button.CommandParameterProperty, new Binding("MessageData"));
            seeDetail.Children.Add(btnSeeDetail);
            badgeLayout.Children.Add(seeDetail);
            infoLayout.Children.Add(badgeLayout);

            // 内容和时间
            var contentLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 20,
                Spacing = 0
            };
            var contentLabel = new Label
            {
                FontSize = 10,
                TextColor = Color.FromHex("#5F5F5F"),
                Margin = new Thickness(1),
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            contentLabel.SetBinding(Label.TextProperty, new Binding("MessageData.Content.Content"));
            contentLayout.Children.Add(contentLabel);

            var slFocus = new StackLayout
            {
                StyleId = "slFocus",
                Spacing = 0,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            var timeLabel = new Label
            {
                FontSize = 10,
                TextColor = Color.FromHex("#5F5F5F"),
                VerticalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(1)
            };
            // The time is shown from Alias_time as stored on the data; no formatting happens here.
            timeLabel.SetBinding(Label.TextProperty, new Binding("MessageData.Alias_time"));
            slFocus.Children.Add(timeLabel);
            contentLayout.Children.Add(slFocus);
            infoLayout.Children.Add(contentLayout);

            row.Children.Add(infoLayout);
            swipeView.Content = row;

            return new ViewCell { View = swipeView };
        }

        /// <summary>
        /// Makes a trigger that applies one setter while the value at the binding path equals
        /// value, and undoes it when the value stops matching. For example, path
        /// "MessageData.Content.Vip", value "0" and IsVisible false hide the VIP badge only while
        /// Vip is 0.
        /// </summary>
        static DataTrigger CreateTrigger(Type targetType, string path, BindingMode mode, string value, BindableProperty property, object setterValue)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding(path, mode),
                Value = value
            };
            trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
            return trigger;
        }
        #endregion
    }
}
