/*
 * Code-behind for a Xamarin.Forms page that lists interaction messages held by an
 * InteractViewModel, which receives this page in its constructor and is driven through its
 * commands. One button cycles through three states: it enters multi-select mode, then checks every
 * row, then deletes the checked rows once any is checked. CheckedReference counts the checked
 * boxes and sets CanDelete, and SwitchButton relabels the buttons whenever either flag changes.
 * Scrolling to the last row loads older messages, and pull-to-refresh loads the newest ones at
 * most once per ten seconds. Subscriptions to MessagingCenter are made in OnAppearing and removed
 * in OnDisappearing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

using Voice.ViewModels;
using Voice.Models;
using Voice.Services;
using Voice.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Services;
using System.Runtime.CompilerServices;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InteractPage : ContentPage
    {
        private readonly InteractViewModel ViewModel;

        /// <summary>
        /// Setting this also resets CheckedReference to 0, so a caller that must keep the count has
        /// to save it first and restore it afterwards, as OnCheckBoxSelected does.
        /// </summary>
        private bool _CheckBoxVisibility;
        public bool CheckBoxVisibility
        {
            get => _CheckBoxVisibility;
            set
            {
                CheckedReference = 0;
                _CheckBoxVisibility = value;
                ViewModel.SetCheckBoxVisibilityCommand.Execute(value);
                SwitchButton();
            }
        }

        private bool _CanDelete;
        public bool CanDelete
        {
            get => _CanDelete;
            set
            {
                _CanDelete = value;
                SwitchButton();
            }
        }

        private bool EndLoaded = false;
        private bool CanRefreshing;
        /// <summary>
        /// Running count of checked boxes: +1 or -1 for each CheckedChanged event. CanDelete is
        /// true whenever it is above zero.
        /// </summary>
        private int CheckedReference;

        public InteractPage()
        {
            // Set before InitializeComponent so the first pull-to-refresh is accepted.
            CanRefreshing = true;
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            // ViewModel must be assigned before anything sets CheckBoxVisibility, because that
            // setter calls into it.
            BindingContext = ViewModel = new InteractViewModel(this);
        }
     
        public void TopBarBack(object sender, EventArgs e)
        {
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
            if (string.IsNullOrEmpty(page))
                return;

            Device.BeginInvokeOnMainThread(() =>
            {
            });
        }

        /// <summary>
        /// Three-way action. Outside select mode it turns on the check boxes. In select mode with a
        /// checked row it deletes the checked rows and clears CanDelete. In select mode with
        /// nothing checked it checks every row.
        /// </summary>
        private void MoreButton_Clicked(object sender, EventArgs e)
        {
            if (CheckBoxVisibility)
            {
                if (CanDelete)
                {
                    ViewModel.DeleteCheckBoxSelectedCommand.Execute(null);
                    CanDelete = !CanDelete;
                    return;
                }
                else
                {
                    ViewModel.SetCheckBoxSelectAllCommand.Execute(null);
                    return;
                }
            }
            
            CheckBoxVisibility = !CheckBoxVisibility;

        }

        /// <summary>
        /// Labels follow the state: multi-select outside select mode, select-all with nothing
        /// checked, delete with at least one row checked. The cancel button is shown exactly when
        /// the back button is hidden.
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

        private void InteractListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ViewModel.InteractionMessageSelectedCommand.Execute(e.ItemIndex);
        }

        public void EndLoading()
        {
            // Once set, the ItemAppearing handler stops requesting older messages. Nothing on this
            // page sets it back to false.
            EndLoaded = true;
        }

        private void InteractListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var source = ((ListView)sender).ItemsSource as IList;
            // Loads more only when the row that appears is the last one in ItemsSource, e.g. index
            // 19 of 20 rows.
            if (!EndLoaded && e.ItemIndex == source.Count - 1)
            {
                ViewModel.LoadMessageCommand.Execute(null);
            }
        } 

        private void InteractListView_Refreshing(object sender, EventArgs e)
        {
            // Throttle: the first refresh asks for the latest messages and blocks further requests
            // for 10 seconds. A pull inside that window only stops the spinner. The flag is set
            // back on a thread-pool continuation, not the UI thread.
            if (CanRefreshing)
            {
                CanRefreshing = false;
                ViewModel.LoadLatestMessageCommand.Execute(null);
                Task.Delay(10000).ContinueWith(t =>
                {
                    CanRefreshing = true;
                });
                return;
            }

            EndRefreshing();
        }

        public void EndRefreshing()
        {
            InteractListView?.EndRefresh();
        }

        private void ICheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Relies on each box raising one event per real change. Any mismatch would leave the
            // count off and CanDelete wrong.
            CheckedReference += e.Value ? +1 : -1;
            CanDelete = (CheckedReference > 0);
        }

        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            CancelCheckBoxSelected();
        }

        public void CancelCheckBoxSelected()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                SetTopBarVisible(false);
                // Chained assignment sets CanDelete first, then CheckBoxVisibility, which also
                // zeroes CheckedReference.
                CheckBoxVisibility = CanDelete = false;
            });
        }

        private void OnCheckBoxSelected(object sender, EventArgs e)
        {
            var LView = ((Xamarin.Forms.MenuItem)sender).Parent.Parent.FindByName("");
            InteractionMessageViewModel Model = (InteractionMessageViewModel)((Xamarin.Forms.MenuItem)sender).CommandParameter;
            if (Model != null)
            {
                Model.IsChecked = true;
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The count is saved because setting CheckBoxVisibility zeroes it. With 3
                    // checked rows, the count goes to 0 and is then set back to 3. CanDelete is
                    // set before CheckBoxVisibility, so SwitchButton runs twice and ends in the
                    // delete label.
                    var checkedCount = CheckedReference;
                    CheckBoxVisibility = CanDelete = true;
                    CheckedReference = checkedCount;
                });
            }
        }

        
        /// <summary>
        /// With no argument, scrolls to the first item. The 100 ms delay gives the list time to
        /// take in the new items, and the scroll then runs on the UI thread, aligned to the end,
        /// without animation. Does nothing when the list is empty or has no IList source.
        /// </summary>
        public void ScrollTo(object Model = null)
        {
            var source = InteractListView.ItemsSource as IList;
            if (source != null && source.Count > 0)
            {
                if (Model == null)
                    Model = source[0];

                Task.Delay(100).ContinueWith(t =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        InteractListView.ScrollTo(Model, ScrollToPosition.End, false);
                    });
                });

            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Asks for older and for newest messages each time the page appears.
            ViewModel.LoadMessageCommand.Execute(null);
            ViewModel.LoadLatestMessageCommand.Execute(null);

            // New interaction messages are passed on to the view model. The update message goes to
            // the hidden-message handling.
            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_INTERACTION, (MessageService sender, MessageData arg) =>
            {
                ViewModel.ReceiveLatestMessageCommand.Execute(arg);
            });

            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_UPDATE_INTERACTION_LATEST, (MessageService sender, MessageData arg) =>
            {
                ViewModel.HandleHiddenMessageCommand.Execute(arg);
            } );
            // Returning false makes this a one-shot timer that runs once, 100 ms after appearing.
            Device.StartTimer( TimeSpan.FromMilliseconds(100), ()=>{
                ViewModel.ClearInteractionMessageStatusCommand.Execute(null);
                PrivateChatRtnSummaryList.getIntance().RemovePrivateChatInfo(2);
                MessagingCenter.Send(new MessageService(), "WPFChatPageToUserListChange", 2);
                return false;
            });
            
        }

        protected override void OnDisappearing()
        {
            // Unsubscribes both topics so a hidden page no longer receives messages. It then sends
            // -2, where OnAppearing sent 2.
            ViewModel.ClearInteractionMessageStatusCommand.Execute(null);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_INTERACTION);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_UPDATE_INTERACTION_LATEST);
            MessagingCenter.Send(new MessageService(), "WPFChatPageToUserListChange", -2);
            base.OnDisappearing();
        }

        private  void BtnClose(object sender, EventArgs e)
        {
            // Closes the window through the platform's IWPF service, identified by this page's
            // Title. Minimising below does the same.
            DependencyService.Get<IWPF>(DependencyFetchTarget.GlobalInstance).Close(this.Title, this, true, false);
        }

        private void BtnMin(object sender, EventArgs e)
        {           
           DependencyService.Get<IWPF>(DependencyFetchTarget.GlobalInstance).Mini(this.Title, this, true, false);           
        }

        private async void User_Tapped(object sender, EventArgs e)
        {
            MessageData Model = (MessageData)((TappedEventArgs)e).Parameter;
            
            // Pushes onto the application's main page navigation, not this page's own stack, using
            // the tapped MessageData's user id.
            Application.Current.MainPage.Navigation.PushAsync(new AboutMePage(Model.User_id));
          
        }


        /// <summary>
        /// Each read of these properties builds a new Command instance.
        /// </summary>
        // Context menu of a row: 删除 checks the row and deletes the checked rows, 多选 shows the
        // check boxes, 全选 shows them with every row checked.
        private Task MenuItemDelete(InteractionMessageViewModel Model)
        {
            if (Model != null)
            {
                Model.IsChecked = true;
                ViewModel.DeleteCheckBoxSelectedCommand.Execute(null);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// CanDelete is cleared before CheckBoxVisibility is set. The setter then zeroes the count,
        /// so the button shows select-all.
        /// </summary>
        private Task MenuItemSelectValid(InteractionMessageViewModel Model)
        {
            CanDelete = false;
            CheckBoxVisibility = true;
            return Task.CompletedTask;
        }

        private Task MenuItemSelectedAll(InteractionMessageViewModel Model)
        {
            MenuItemSelectValid(Model);
            // Enters select mode first, then marks each row in the view model's list as checked.
            foreach (InteractionMessageViewModel item in ViewModel.InteractListViewSource)
                item.IsChecked = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each command wraps its Task-returning method. Those methods finish synchronously, so the
        /// await adds no real wait.
        /// </summary>
        public Command MenuItemDeleteCommand
        {
            get
            {
                return new Command<InteractionMessageViewModel>(async (arg) =>
                {
                    await MenuItemDelete(arg);
                });
            }
        }

        public Command MenuItemSelectValidCommand
        {
            get
            {
                return new Command<InteractionMessageViewModel>(async (arg) =>
                {
                    await MenuItemSelectValid(arg);
                });
            }
        }

        public Command MenuItemSelectedAllCommand
        {
            get
            {
                return new Command<InteractionMessageViewModel>(async (arg) =>
                {
                    await MenuItemSelectedAll(arg);
                });
            }
        }

        public void SetTopBarVisible(bool isVisible)
        {
            if (isVisible)
            {
                TopBar.IsVisible = true;

                // With the top bar shown, the list is capped at 570. Hiding the bar gives it 630,
                // but only when it is exactly 570. For example, 630 becomes 570 on show and 570 on
                // hide, while 500 stays 500 both times.
                if (InteractListView.HeightRequest > 570)
                {
                    InteractListView.HeightRequest = 570;
                }
            }
            else
            {
                if (InteractListView.HeightRequest == 570)
                {
                    InteractListView.HeightRequest = 630;
                }
                TopBar.IsVisible = false;

            }
        }


        // 看资料
        private void btnSeeDetail_Clicked(object sender, EventArgs e)
        {
            // Same navigation as User_Tapped, except the MessageData comes from the button's
            // CommandParameter.
            MessageData Model = (MessageData)((Button)sender).CommandParameter;
            Application.Current.MainPage.Navigation.PushAsync(new AboutMePage(Model.User_id));
        }
    }
}
