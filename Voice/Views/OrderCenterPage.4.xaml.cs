/*
 * Lists orders for one state, using the server item template and showing the header only when the
 * state is 2. The first load, the refresh button, the list's load-more and "CallServerEvent"
 * messages all pass an order-list request to HandleResponse. HandleResponse waits behind a loading
 * dialog, clears the view model's items only when PageIndex is 0, appends the returned orders and
 * advances PageIndex. The per-order actions ask for confirmation where they need it and call
 * OrderManager behind a loading dialog. On success they change the Order object or the items
 * collection in place, and each request reads the current member's token from GlobalSetting.
 */
using OpenUtils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Voice.Controllers;
using Voice.Models;
using Voice.Resources;
using Voice.Utils;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    /// <summary>
    /// 订单页面
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterPage : ContentPage
    {
        readonly OrderCenterViewModel viewModel;

        public OrderCenterPage(int state)
        {
            InitializeComponent();

            // The view model holds State, PageIndex and Items, which the load, refresh, load-more
            // and message handlers all read and change.
            BindingContext = viewModel = new OrderCenterViewModel(state);

            HeaderStackLayout.IsVisible = state == 2;

            BtnRefresh.Command = new Command(OnRefresh);

            ListOrder.LoadMore = OnLoadMore;

            if (state == 2)
                ListOrder.ItemTemplate = templateOrderServer;
            else
                ListOrder.ItemTemplate = templateOrder;

            LoadData();

            MessagingCenter.Subscribe<IHttpProgress<JsonModel<List<Order>>>>(this, "CallServerEvent", OnCallServerEvent);
        }

        /// <summary>
        /// A request started elsewhere is handled like a local load, so the current PageIndex
        /// decides whether the list is replaced or appended to.
        /// </summary>
        void OnCallServerEvent(IHttpProgress<JsonModel<List<Order>>> obj)
        {
            HandleResponse(obj);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The constructor has already subscribed, so unsubscribing first keeps a single
            // subscription on the first appearance.
            MessagingCenter.Unsubscribe<IHttpProgress<JsonModel<List<Order>>>>(this, "CallServerEvent");
            MessagingCenter.Subscribe<IHttpProgress<JsonModel<List<Order>>>>(this, "CallServerEvent", OnCallServerEvent);
        }

        protected override void OnDisappearing()
        {
            // The subscription is dropped on every disappearance and restored when the page
            // appears again.
            MessagingCenter.Unsubscribe<IHttpProgress<JsonModel<List<Order>>>>(this, "CallServerEvent");
            base.OnDisappearing();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        protected async void LoadData()
        {
            // Asks for offset 0 but leaves PageIndex as the view model set it, and HandleResponse
            // clears the list only when PageIndex is 0.
            var task = OrderManager.GetOrders(0, viewModel.State, GlobalSetting.Instance.Member.token);
            await HandleResponse(task);
        }

        async void OnRefresh()
        {
            // Resetting PageIndex before the request makes HandleResponse replace the list instead
            // of appending a duplicate first page.
            viewModel.PageIndex = 0;
            var task = OrderManager.GetOrders(0, viewModel.State, GlobalSetting.Instance.Member.token);
            await HandleResponse(task);
        }

        private async Task OnLoadMore()
        {
            // The offset is PageIndex times 10, so with PageIndex 3 the request skips 30 orders.
            var task = OrderManager.GetOrders(viewModel.PageIndex * 10, viewModel.State, GlobalSetting.Instance.Member.token);

            await HandleResponse(task);
        }

        async Task HandleResponse(IHttpProgress<JsonModel<List<Order>>> progress)
        {
            // If the response is an error, Items and PageIndex stay unchanged, so the next
            // load-more asks for the same offset again.
            var rep = await DialogManager.LoadingIgnoreErrorAsync(progress);

            if (rep.IsError == false)
            {
                if (viewModel.PageIndex == 0)
                    viewModel.Items.Clear();

                viewModel.Items.AddRange(rep.Data);

                // PageIndex counts pages received, not requested. After the first load it is 1, so
                // load-more asks for offset 1*10 = 10, assuming pages of 10 items.
                viewModel.PageIndex += 1;
            }
        }

        async void OnOrderTaking(Order order)
        {
            var rep = await DialogManager.LoadingIgnoreErrorAsync(OrderManager.OrderTaking(order.id));

            if (!rep.IsError)
            {
                // Only the local order's instatus changes, and the order stays in the list.
                order.instatus = (int)OrderInStatus.InUse;
                await DialogManager.SuccessAsync("接单成功");
            }
        }

        async void OnUndo(Order order)
        {
            if (await DialogManager.ConfirmAsync(Resource.Confirm, $"单号：{order.orderid}") == true)
            {
                var rep = await DialogManager.LoadingIgnoreErrorAsync(OrderManager.OrderCancel(order.id, GlobalSetting.Instance.Member.token));

                if (!rep.IsError)
                {
                    // A cancelled order is removed from the list, while a cancelled carry-out
                    // stays in it with its fields reset.
                    viewModel.Items.Remove(order);
                    await DialogManager.SuccessAsync();
                }
            }
        }

        async void OnCarryCancel(Order order)
        {
            if (await DialogManager.ConfirmAsync(Resource.Confirm, $"单号：{order.orderid}") == true)
            {
                var rep = await DialogManager.LoadingIgnoreErrorAsync(OrderManager.CarryOutOrderCancel(order.id, GlobalSetting.Instance.Member.token));

                if (!rep.IsError)
                {
                    // The order goes back to WaitTaking, and its driver and car fields are cleared
                    // so it no longer shows an assignment.
                    order.status = (int)OrderStatus.WaitTaking;
                    order.indricarid = null;
                    order.carid = null;
                    order.drivername = null;
                    order.car = null;

                    await DialogManager.SuccessAsync();
                }
            }
        }

        async void OnConitnue(Order order)
        {
            switch (order.instatus)
            {
                case (int)OrderInStatus.WaitTaking:
                    if (await DialogManager.ConfirmAsync(Resource.Confirm, Resource.ConfirmStart) == true)
                    {
                        // The start request is sent only when the map's current country code is
                        // not "ZW", and otherwise a pickup-range message is shown.
                        if (map.CurrentPosition.CountryCode != "ZW")
                        {
                            var r = await DialogManager.LoadingIgnoreErrorAsync(OrderManager.UpdateOrderStarting(order.id, GlobalSetting.Instance.Member.token));
                            if (!r.IsError)
                            {
                                // The start time is set locally from the device clock rather than
                                // read from the response.
                                order.chargestarttime = DateTime.Now;
                                order.instatus = (int)OrderInStatus.InUse;

                                await DialogManager.SuccessAsync(Resource.StartSuccess);
                            }
                        }
                        else
                            await DialogManager.ConfirmAsync(Resource.NotInPickupRange);
                    }
                    break;
                case (int)OrderInStatus.InUse:
                    App.Instance.ShowOrderCalcPage(order);
                    break;
                case (int)OrderInStatus.WaitPay:
                    // A WaitPay order opens the same calculation page as InUse, but with false as
                    // the second argument.
                    App.Instance.ShowOrderCalcPage(order, false);
                    break;
            }
        }

        async void OnBecomeWaitTaking(Order order)
        {
            if (await DialogManager.ConfirmAsync(Resource.Confirm, $"订单:{order.orderid} 转为待接单") == true)
            {
                var rep = await DialogManager.LoadingIgnoreErrorAsync(OrderManager.BecomeWaitTaking(order.id, GlobalSetting.Instance.Member.token));

                if (!rep.IsError)
                {
                    order.instatus = (int)OrderInStatus.WaitTaking;
                    await DialogManager.SuccessAsync();
                }
                else
                    await DialogManager.AlertAsync(rep.Message);
            }
        }
    }
}
