/*
 * Shows the system-message list: it loads messages through its view model each time the page
 * appears, listens for MessageService updates through MessagingCenter while visible, and stops
 * listening when hidden. Multi-select is driven by two flags, CheckBoxVisibility and CanDelete.
 * Setting either flag reruns SwitchButton, so MoreButton acts as enter-select, select-all or
 * delete depending on them. Pull-to-refresh is throttled by CanRefreshing, and UI work requested
 * from background continuations is passed to the main thread.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Voice.ViewModels;
using FFImageLoading;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;
using Voice.Models;
using Voice.Services;

namespace Voice.Views
{
    public partial class SystemMsgsPage : ContentPage
    {
        /// <summary>
        /// Built in the constructor with this page passed in and also set as BindingContext, so
        /// XAML bindings and this code use the same instance.
        /// </summary>
        public readonly SystemMsgsViewModel ViewModel;
        private bool EndLoaded = false;
        /// <summary>
        /// Gate for pull-to-refresh: it is cleared when a refresh is accepted and set again by a
        /// background timer ten seconds later.
        /// </summary>
        private bool CanRefreshing = true;
        private bool _CheckBoxVisibility = false;
        private bool _CanDelete = false;
        public SystemMsgsPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);//隐藏标题栏
            BindingContext = ViewModel = new SystemMsgsViewModel(this);
        }

        #region top bar button.
        public void TopBarBack(object sender, EventArgs e)
        {
            //跳转前 把小红点去掉
            ViewModel.ClearSystemMessageStatusCommand.Execute(null);
            // The pop waits 50 ms after the clear command is issued. The continuation runs off the
            // UI thread, so PopAsync is sent back to the main thread.
            Task.Delay(50).ContinueWith(t =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Navigation.PopAsync();
                });
            });
        }
        public void ToLogin()
        {
            Device.BeginInvokeOnMainThread(() => {
                Navigation.PushAsync(new LoginBPage());
            });
        }
        public void ToContentPage(string page)
        {
            if (!string.IsNullOrEmpty(page))
            {
                Device.BeginInvokeOnMainThread(() => {
                });
            }
            return;
        }
        //list view item clicked.
        void SysListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            
        }
        public void EndLoading()
        {
            EndLoaded = true;
        }
        void SysListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            
        }
        void SysListView_Refreshing(object sender, EventArgs e)
        {
            // A pull within ten seconds of the last accepted one only stops the spinner, so the
            // loads are not issued again.
            if (CanRefreshing)
            {
                CanRefreshing = false;
                ViewModel.LoadMessageCommand.Execute(null);//加载系统消息
                ViewModel.LoadLatestMessageCommand.Execute(null);//加载系统消息最后一条
                // Also leaves multi-select mode, which resets both flags and the top-bar buttons.
                CancelCheckBoxSelected();
                Task.Delay(10000).ContinueWith((t) =>
                {
                    // Runs on a thread-pool thread after the delay and writes the flag without a
                    // lock.
                    CanRefreshing = true;
                });
            }
            else
            {
                EndRefreshing();
            }
        }
        public void EndRefreshing()
        {
            // Null-conditional, so the call does nothing while SysListView is null.
            SysListView?.EndRefresh();
        }
        public void ScrollTo(object Model = null)
        {
            // Scrolling happens only when ItemsSource is an IList with at least one item. With no
            // Model given, it scrolls to the first item.
            var sb = SysListView.ItemsSource as System.Collections.IList;
            if (sb != null && sb.Count > 0)
            {
                if (Model == null)
                    Model = sb[0];
                // The 1 ms delay moves the scroll into a later main-thread pass instead of running
                // it inline.
                Task.Delay(1).ContinueWith(t =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SysListView.ScrollTo(Model, ScrollToPosition.End, false);
                    });
                });
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            //加载全部消息列表
            ViewModel.LoadMessageCommand.Execute(null);//加载系统消息
            //加载系统消息列表最后一条消息
            ViewModel.LoadLatestMessageCommand.Execute(null);//加载系统消息最后一条
            //监听系统消息列表
            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_SYSTEM, (sender, arg) => {
                ViewModel.ReceiveLatestMessageCommand.Execute(arg);//收到下一条系统消息
            });
            //监听系统消息 最后一条
            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_UPDATE_SYSTEM_LATEST, (sender, arg) => {
                ViewModel.HandleHiddenMessageCommand.Execute(arg);//收到消息列表里判断要不要删去最后一条消息列表信息
            });
            //把小红点消掉
            Task.Delay(30).ContinueWith(t => { ViewModel.ClearSystemMessageStatusCommand.Execute(null); });
            //友盟
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_SYSTEM);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_UPDATE_SYSTEM_LATEST);

            base.OnDisappearing();
            //友盟
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }
        /// <summary>
        /// Sent to the main thread, so the view model may call it from any thread.
        /// </summary>
        public void SetListViewIsGrouping(bool IsGroupingEnabled)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                SysListView.IsGroupingEnabled = IsGroupingEnabled;
            });
        }
        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            CancelCheckBoxSelected();
        }
        public bool CheckBoxVisibility
        {
            get
            {
                return _CheckBoxVisibility;
            }
            set
            {
                _CheckBoxVisibility = value;
                ViewModel.SetCheckBoxVisibilityCommand.Execute(value);
                SwitchButton();
            }
        }

        public bool CanDelete
        {
            get
            {
                return _CanDelete;
            }
            set
            {
                _CanDelete = value;
                SwitchButton();
            }
        }

        /// <summary>
        /// For example, with CheckBoxVisibility true and CanDelete false, the back button hides,
        /// MoreButton reads 全选 and the cancel button shows in grey. With CheckBoxVisibility false,
        /// MoreButton reads 多选 and the back button returns.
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

            // The cancel button is always the opposite of the back button, and its text colour
            // follows.
            CancelButton.IsVisible = !TopbarBack.IsVisible;
            if (CancelButton.IsVisible)
            {
                CancelButton.TextColor = Color.FromHex("#97979f");
            }
            else
            {
                CancelButton.TextColor = Color.FromHex("#00000000");
            }
        }
        public void CancelCheckBoxSelected()
        {
            // Assigns CanDelete first, then CheckBoxVisibility. Each setter reruns SwitchButton,
            // and the second setter also informs the view model.
            CheckBoxVisibility = CanDelete = false;
        }
        public void MoreButton_Clicked(object sender, EventArgs e)
        {
            if (CheckBoxVisibility)
            {
                // In select mode, the press either deletes the checked items or selects all of
                // them, depending on CanDelete.
                if (CanDelete)
                {
                    ViewModel.DeleteCheckBoxSelectedCommand.Execute(null);
                    // After a delete the page stays in select mode, with the button back to
                    // select-all.
                    CanDelete = !CanDelete;
                }
                else
                {
                    ViewModel.SetCheckBoxSelectAllCommand.Execute(null);
                }
            }
            else
            {
                // The only path into select mode from this button.
                CheckBoxVisibility = !CheckBoxVisibility;
            }
        }

        public void SetTopBarVisible(bool isVisible)
        {
            if (isVisible)
            {
                TopBar.IsVisible = true;
                // With the bar shown, the list height is capped at 570. When the bar hides, only a
                // height of exactly 570 grows to 630, so any other height is left as it is.
                if (SysListView.HeightRequest > 570)
                {
                    SysListView.HeightRequest = 570;
                }
                return;
            }
            if (SysListView.HeightRequest == 570)
            {
                SysListView.HeightRequest = 630;
            }
            TopBar.IsVisible = false;
        }
        #endregion
    }
}
