/*
 * Code-behind for a customer-service page that puts the current user into a service queue and
 * reacts to order and notice messages while it is shown, inside a window controlled through the
 * IWPF dependency service. OnAppearing checks that the user is a service agent, asks the view
 * model to join the queue and subscribes to MessagingCenter messages; OnDisappearing removes most
 * of those subscriptions and leaves the queue. Settings.HasCSRoom is the shared flag for queue
 * membership: it is set to 1 only when the join-success message arrives, and set to 0 whenever the
 * page leaves the queue.
 */
using System;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BossOrdersNullPage : ContentPage
    {
        /// <summary>
        /// Created in the constructor and also used as the BindingContext, so commands run here and
        /// XAML bindings act on the same instance.
        /// </summary>
        private BossOrderNullPageViewModel viewModel;
        private int Room_ID = 0;
        public BossOrdersNullPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = viewModel = new BossOrderNullPageViewModel();
        }
        protected override void OnAppearing()
        {
            // Non-agents get an alert and return early, so nothing is subscribed and the queue is
            // never joined; confirming the alert closes the hosting window.
            if (viewModel.User.iscs != 1)
            {
                var toast = new AlertPopPage("MessageBox_OK", "", "您不是客服人员,无法使用此方法");
                toast.Result += (sender1, answer) =>
                {
                    if (answer)
                        DependencyService.Get<IWPF>().Close(this.Title, this, true, false);
                };
                Navigation.PushModalAsync(toast);
                return;
            }

            // Joining the queue is reported asynchronously: HasCSRoom changes only when the view
            // model sends CSINQUEUESUCCESS back.
            viewModel.csInCSQueueommand.Execute(false);
            MessagingCenter.Subscribe<BossOrderNullPageViewModel>(this, "CSINQUEUESUCCESS", (sender) =>
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "您已成功进入队列"));
                Settings.HasCSRoom = 1;
            });

            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_HIDDEN + ":" + "BODY_TYPE_ORDER_NOTIFICATION", (sender, arg) =>
            {
                // Extra is parsed as an integer, and a popup appears only when it is above zero; a
                // non-numeric Extra makes int.Parse throw inside this handler.
                if (int.Parse(arg.Content.Extra) > 0)
                    Device.BeginInvokeOnMainThread(() =>
                {
                    var toast = new ActionPopPage(ActionPopPage.ActionPopType.NewOrderAlert, int.Parse(arg.Content.Extra));
                    Navigation.PushModalAsync(toast);
                });
            });

            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_NOTICE, (sender, arg) =>
            {
                viewModel.SetMarqueeCommand.Execute(arg);
            });

            // Removing any earlier subscription first means repeated appearances leave one
            // handler. OnDisappearing does not remove this one, so a logout still closes the
            // window after the page is hidden.
            MessagingCenter.Unsubscribe<RoomService>(this, "CS_LOGOUT_QUEUE");
            MessagingCenter.Subscribe<RoomService>(this, "CS_LOGOUT_QUEUE", (sender) =>
            {
                // The handler removes itself before acting, so each subscription handles at most
                // one logout.
                MessagingCenter.Unsubscribe<RoomService>(this, "CS_LOGOUT_QUEUE");
                viewModel.csOutCSQueueommand.Execute(0);
                DependencyService.Get<IWPF>().Close(this.Title, this, true, false);
            });
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<BossOrderNullPageViewModel>(this, "CSINQUEUESUCCESS");
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_HIDDEN + ":" + "BODY_TYPE_ORDER_NOTIFICATION");
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_NOTICE);
            Settings.HasCSRoom = 0;
            // Leaving the page always leaves the queue, even if the user was already out through
            // the toggle button.
            viewModel.csOutCSQueueommand.Execute(null);
        }

        private async void MoreClicked(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// The button's label also records the queue state: one label leaves the queue and shows
        /// the other label, and the other label rejoins.
        /// </summary>
        private void GoOut_Click(object sender, EventArgs e)
        {
            if (goout.Text == "暂离")
            {
                var toast = new AlertPopPage("MSG_CONFIRM", "", "您是否要离开客服队列");
                toast.Result += (sender1, answer) =>
                {
                    if (answer)
                    {
                        Settings.HasCSRoom = 0;
                        viewModel.csOutCSQueueommand.Execute(null);
                        goout.Text = "接单";
                    }
                };
                Navigation.PushModalAsync(toast);
            }
            else
            {
                var toast = new AlertPopPage("MSG_CONFIRM", "", "您准备接单！");
                toast.Result += (sender1, answer) =>
                {
                    if (answer)
                    {
                        viewModel.csInCSQueueommand.Execute(false);
                        goout.Text = "暂离";
                    }
                };
                Navigation.PushModalAsync(toast);
            }

        }

        /// <summary>
        /// Confirmation clears the flag and leaves the queue before closing the window.
        /// </summary>
        private void BtnClose(object sender, EventArgs e)
        {
            var toast = new AlertPopPage("MSG_CONFIRM", "", "是否离开客服队列");
            toast.Result += (sender1, answer) =>
            {
                if (answer)
                {
                    Settings.HasCSRoom = 0;
                    viewModel.csOutCSQueueommand.Execute(null);
                    DependencyService.Get<IWPF>().Close(this.Title, this, true, false);
                }
            };
            Navigation.PushModalAsync(toast);
        }
        private void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini(this.Title, this, true, false);
        }
    }
}
