/*
 * Shows system messages in a grouped list and runs a multi-select mode for them, while the view
 * model receives the page itself and does the loading, selecting and deleting through its
 * commands. On appearing, the page loads messages, subscribes to two MessagingCenter messages that
 * forward their data to view model commands, and after short delays clears message status and
 * sends a change notice with 1. On disappearing, it clears status again, unsubscribes and sends
 * the same notice with -1. The multi-select state lives in two properties whose setters call
 * SwitchButton, so the back button, the cancel button and MoreButton's text follow them.
 */
using System;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Voice.ViewModels.ChatPageViewModel;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SystemMsgsPage : ContentPage
    {
        /// <summary>
        /// Also used as BindingContext, so XAML bindings and the code here share one view model.
        /// </summary>
        public readonly SystemMsgsViewModel ViewModel;
        /// <summary>
        /// Once true, ItemAppearing never requests older messages again; nothing in this page
        /// resets it.
        /// </summary>
        bool EndLoaded;
        /// <summary>
        /// 可以刷新
        /// </summary>
        bool CanRefreshing;
        /// <summary>
        /// Backing fields for CheckBoxVisibility and CanDelete; the page sets them only through
        /// those properties, so the buttons are refreshed on every change.
        /// </summary>
        bool _CheckBoxVisibility;
        bool _CanDelete;
        public SystemMsgsPage()
        {
            // Set before anything else so the first pull-to-refresh goes through.
            CanRefreshing = true;
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            // The view model is handed this page, so it can reach the page's public members.
            BindingContext = ViewModel = new SystemMsgsViewModel(this);
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            // PopAsync is started on the main thread and not awaited.
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PopAsync();
            });
        }
        public void ToLogin()
        {
        }
        public void ToContentPage(string page)
        {
            if (!string.IsNullOrEmpty(page))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                });
            }
        }
        void SysListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
        }
        public void EndLoading()
        {
            EndLoaded = true;
        }
        void SysListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var list = (sender as ListView).ItemsSource as System.Collections.IList;
            if (!EndLoaded)
            {
                // Older messages load only when the last item of the last group of ItemsSource
                // appears, and never after EndLoading has set EndLoaded. ItemsSource holds the
                // groups, and e.ItemIndex counts their headers too, so the item is compared instead.
                var lastGroup = list.Count > 0 ? list[list.Count - 1] as System.Collections.IList : null;
                if (lastGroup != null && lastGroup.Count > 0 && Equals(e.Item, lastGroup[lastGroup.Count - 1]))
                {
                    ViewModel.LoadMessageCommand.Execute(null);
                }
            }
        }
        void SysListView_Refreshing(object sender, EventArgs e)
        {
            // Throttles refreshes to one per 500 ms. With pulls at 0 ms and 300 ms, the second
            // only stops the spinner; a pull at 600 ms loads again. This branch leaves the spinner
            // running until EndRefreshing is called.
            if (CanRefreshing)
            {
                CanRefreshing = false;
                ViewModel.LoadLatestMessageCommand.Execute(null);
                System.Threading.Tasks.Task.Delay(500).ContinueWith(t =>
                {
                    CanRefreshing = true;
                });
            }
            else
            {
                this.EndRefreshing();
            }
        }
        public void EndRefreshing()
        {
            // The null check covers a call made before the list exists.
            SysListView?.EndRefresh();
        }
        public void ScrollTo(object Model = null)
        {
            // With no argument, the first group of ItemsSource is used. Only a
            // SystemMessageGroupViewModel with at least one item scrolls, to its first item. An
            // empty list or any other model does nothing.
            var list = SysListView.ItemsSource as System.Collections.IList;
            if (list != null && list.Count > 0)
            {
                if (Model == null)
                {
                    Model = list[0];
                }
                var modelGroup = Model as SystemMsgsViewModel.SystemMessageGroupViewModel;
                if (modelGroup != null)
                {
                    if (modelGroup?.Count > 0)
                    {
                        // The 1 ms delay plus the main-thread dispatch make the scroll run after
                        // the current call has returned.
                        System.Threading.Tasks.Task.Delay(1).ContinueWith(t =>
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                SysListView.ScrollTo(modelGroup[0], ScrollToPosition.End, false);
                            });
                        });
                    }
                }
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.LoadMessageCommand.Execute(null);
            ViewModel.LoadLatestMessageCommand.Execute(null);
            // Subscriptions are keyed on this page and removed in OnDisappearing, so each
            // appearance adds them once.
            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_SYSTEM, new Action<MessageService, MessageData>((sender, arg) =>
            {
                ViewModel.ReceiveLatestMessageCommand.Execute(arg);
            }));
            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_UPDATE_SYSTEM_LATEST, new Action<MessageService, MessageData>((sender, arg) =>
            {
                ViewModel.HandleHiddenMessageCommand.Execute(arg);
            }));
            // Status clearing runs at 50 ms and the chat-list notice at 100 ms, both off the
            // calling thread.
            System.Threading.Tasks.Task.Delay(50).ContinueWith(t =>
            {
                ViewModel.ClearSystemMessageStatusCommand.Execute(null);
            });
            System.Threading.Tasks.Task.Delay(100).ContinueWith(t =>
            {
                PrivateChatRtnSummaryList.getIntance().RemovePrivateChatInfo(1);
                MessagingCenter.Send<MessageService, int>(new MessageService(), "WPFChatPageToUserListChange", 1);
            });
        }

        public void SetListViewIsGrouping(bool IsGroupingEnabled)
        {
            // Dispatched so callers on any thread can switch grouping.
            Device.BeginInvokeOnMainThread(() =>
            {
                SysListView.IsGroupingEnabled = IsGroupingEnabled;
            });
        }

        protected override void OnDisappearing()
        {
            // Status is cleared before unsubscribing. The -1 sent here pairs with the 1 sent in
            // OnAppearing.
            ViewModel.ClearSystemMessageStatusCommand.Execute(null);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_SYSTEM);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_UPDATE_SYSTEM_LATEST);
            MessagingCenter.Send<MessageService, int>(new MessageService(), "WPFChatPageToUserListChange", -1);
            base.OnDisappearing();
        }

        private void BtnClose(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Close(this.Title, this, true, false);
        }

        private void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini(this.Title, this, true, false);
        }

        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            this.CancelCheckBoxSelected();
        }

        public void CancelCheckBoxSelected()
        {
            // CanDelete = false is assigned first and then CheckBoxVisibility = false. Each setter
            // calls SwitchButton, and the second also tells the view model.
            Device.BeginInvokeOnMainThread(() =>
            {
                this.SetTopBarVisible(false);
                CheckBoxVisibility = CanDelete = false;
            });
        }

        public bool CheckBoxVisibility
        {
            get
            {
                return this._CheckBoxVisibility;
            }
            set
            {
                this._CheckBoxVisibility = value;
                // The view model is told on every set, even when the value is unchanged.
                ViewModel.SetCheckBoxVisibilityCommand.Execute(value);
                this.SwitchButton();
            }
        }

        public bool CanDelete
        {
            get
            {
                return this._CanDelete;
            }
            set
            {
                this._CanDelete = value;
                this.SwitchButton();
            }
        }

        /// <summary>
        /// There are three states: outside multi-select the back button shows with "多选"; inside it
        /// the back button hides, with "全选" or, when CanDelete, "删除". The cancel button is always
        /// the opposite of the back button.
        /// </summary>
        private void SwitchButton()
        {
            if (CheckBoxVisibility)
            {
                TopbarBack.IsVisible = false;
                if (CanDelete)
                {
                    MoreButton.Text = "删除";
                }
                else
                {
                    MoreButton.Text = "全选";
                }
            }
            else
            {
                TopbarBack.IsVisible = true;
                MoreButton.Text = "多选";
            }
            CancelButton.IsVisible = !TopbarBack.IsVisible;
        }

        public void MoreButton_Clicked(object sender, EventArgs e)
        {
            // The first click enters multi-select, later clicks select all, and when CanDelete is
            // true a click deletes the checked items.
            if (CheckBoxVisibility)
            {
                if (CanDelete)
                {
                    ViewModel.DeleteCheckBoxSelectedCommand.Execute(null);
                    // CanDelete is true here, so this sets it false and the label returns to "全选".
                    CanDelete = !CanDelete;
                }
                else
                {
                    ViewModel.SetCheckBoxSelectAllCommand.Execute(null);
                }
            }
            else
            {
                // CheckBoxVisibility is false in this branch, so this turns multi-select on.
                CheckBoxVisibility = !CheckBoxVisibility;
            }
        }

        public void SetTopBarVisible(bool isVisible)
        {
            // Showing the bar caps the list height at 570, while hiding raises it to 630 only if
            // it is exactly 570. For example, 630 becomes 570 and returns to 630, but 500 stays
            // 500 both ways.
            if (isVisible)
            {
                TopBar.IsVisible = true;
                if (SysListView.HeightRequest > 570)
                {
                    SysListView.HeightRequest = 570;
                }
            }
            else
            {
                if (SysListView.HeightRequest == 570)
                {
                    SysListView.HeightRequest = 630;
                }
                TopBar.IsVisible = false;
            }
        }
    }
}
