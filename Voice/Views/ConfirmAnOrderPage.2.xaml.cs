/*
 * Confirms a paid order: the page is built in code, shows the incoming total, loads the user's
 * coupons and, on submit, groups the chosen services, sends the order and starts payment. The
 * constructor stores the order list, total and lottery id, then starts the coupon load. That load
 * keeps only coupons valid for the current total and date and, if the user's default coupon
 * survives, asks the server for the discounted price. Submitting first regroups the saved service
 * and hobby selections from app properties into a stored JSON group list. It then posts the order
 * with the chosen coupon, hands the server reply to the payment services and, on success, clears
 * the shared OrderInfo selection and leaves the page. orderMoney's text is the shared running
 * total: the coupon filter reads it, the discount call overwrites it, the order payload sends it,
 * and the order-total label is bound to it.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Voice.Dal;
using Voice.Dal.Model;
using Voice.Extensions;
using Voice.Helpers;
using Voice.ViewModels;
using Xamarin.Forms;

namespace Voice.Views
{
    public partial class ConfirmAnOrderPage : ContentPage
    {
        /// <summary>
        /// Total passed to the constructor, kept unchanged; RunCoupon sends it as the base price,
        /// so switching coupons is priced from the original total rather than from an already
        /// discounted one.
        /// </summary>
        string predict_price;
        /// <summary>
        /// Rebuilt from scratch by every ArrayAddApp call; holds hobby groups with their selected
        /// service items.
        /// </summary>
        HobbyReturnData _HobbyReturnData;
        /// <summary>
        /// Coupons from the server, pruned in place by SongDan to those usable for this order.
        /// </summary>
        List<Dal.Model.Coupon> _CouponList;
        List<ContextOrderRes> _OrderList;
        /// <summary>
        /// When non-empty the order is a lottery order: the discount row shows a contact-support
        /// notice and ConfirmOrder sends a null coupon.
        /// </summary>
        string active_id;

        /// <summary>
        /// Controls created and laid out by InitializeComponent; they are null until it runs, so
        /// the constructor calls it before touching any of them.
        /// </summary>
        StackLayout Main;
        Grid TopBar;
        ImageButton TopbarBack;
        Label TopBarTitle;
        ListView ContextOrderList;
        Label gamesname;
        Picker picker;
        Button minus;
        MyEntry step_value;
        Button add;
        Label orderNum;
        Label orderMoney;
        Label allsum;
        Label discounttext;
        Picker CouponPicker;
        Label sumMoney;

        /// <summary>
        /// sumPirce must be a numeric string: it seeds orderMoney, which SongDan compares with
        /// coupon limits and ConfirmOrder parses as a decimal.
        /// </summary>
        public ConfirmAnOrderPage(List<ContextOrderRes> OrderList, string sumPirce, string active_id)
        {
            InitializeComponent();
            // Runs after InitializeComponent, so these texts replace the default discount text set
            // there.
            if (active_id != null && active_id != "")
            {
                discounttext.Text = "该订单存在一元抽奖，请联系在线客服操作";
                discounttext.TextColor = Color.Black;
                discounttext.Opacity = 0.4;
            }
            else
            {
                discounttext.Text = "请选择优惠券";
            }
            this.active_id = active_id;
            _OrderList = OrderList;
            // Set before SongDan starts, because the coupon filter reads this label's text as the
            // order total.
            orderMoney.Text = sumPirce;
            predict_price = sumPirce;
            TopBarTitle.Text = "确认订单";
            // SongDan is async void and not awaited, so the constructor returns while coupons are
            // still loading; a submit before it finishes sends an empty coupon id unless one is
            // already selected.
            SongDan();
        }
        /// <summary>
        /// Regroups the saved selections into app properties first, then submits; ArrayAddApp runs
        /// synchronously, so its result is stored before the order request starts.
        /// </summary>
        async void PayClicked(object sender, EventArgs args)
        {
            //判断是否有选择服务
            ArrayAddApp();
            await ConfirmOrder();
        }
        //读取用户优惠券
        async void SongDan()
        {
            // Any exception, including an unparseable coupon date, ends the load with an alert
            // showing its message; the finally block always hides the loading indicator.
            try
            {
                UserDialogs.Instance.ShowLoading("");

                // Request template naming the action; it is passed with the token and the
                // is_examine value to ApiHelper.getPostDataWithParamJson, whose return value is
                // what gets posted.
                string param = "{\"app\":\"Voice\",\"a\":\"auth/coupon/coupon_list\"}";
                var userInfo = DataRepository.Instance.LoginUserInfo();
                string tk = userInfo.token;
                int is_examine = 2;
                param = ApiHelper.getPostDataWithParamJson(param, tk, is_examine);
                string result = await WebHelper.PostJsonString(param);
                if (result != null)
                {
                    dynamic content = Newtonsoft.Json.JsonConvert.DeserializeObject(result);
                    if (content != null)
                    {
                        var code = content.code.ToString();
                        var message = content.message.ToString();
                        // Only code "200" loads coupons; any other code with a non-empty message
                        // other than "1000" shows that message, and everything else, such as code
                        // "1000" or an empty message, logs the user out.
                        if (code == "200")
                        {
                            _CouponList = content.data.ToObject<List<Dal.Model.Coupon>>();
                            CouponPicker.BindingContext = this;
                            if (_CouponList != null && _CouponList.Count > 0)
                            {
                                for (int i = 0; i < _CouponList.Count; i++)
                                {
                                    DateTime startime = Convert.ToDateTime(_CouponList[i].coupon_limitstartime);
                                    DateTime endtime = Convert.ToDateTime(_CouponList[i].coupon_limitendtime);
                                    // A coupon is dropped when the current total does not exceed
                                    // its limit price or today falls outside its validity window.
                                    // Only coupons usable for this order stay in the list.
                                    if (orderMoney.Text.ToFloat() <= _CouponList[i].coupon_limitprice || DateTime.Now < startime || DateTime.Now >= endtime)
                                    {
                                        _CouponList.Remove(_CouponList[i]);
                                        // Decrementing i after a removal makes the loop re-check
                                        // the index the next coupon has just shifted into. For
                                        // example, with [A, B, C], removing A at i=0 moves B to 0;
                                        // i becomes -1, then 0, and B is checked instead of
                                        // skipped.
                                        i--;
                                    }
                                }

                                CouponPicker.BindingContext = this;
                                CouponPicker.Title = "未选择优惠券";
                                // The saved default coupon id is selected only if it survived the
                                // filter; the first match sets the picker and starts RunCoupon
                                // without awaiting it, then the search stops.
                                if (userInfo.UserDefaultCoupon != null && userInfo.UserDefaultCoupon != "")
                                {
                                    for (int j = 0; j < _CouponList.Count; j++)
                                    {
                                        if (userInfo.UserDefaultCoupon == _CouponList[j].coupon_id)
                                        {
                                            CouponPicker.SelectedItem = _CouponList[j];
                                            RunCoupon();
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if (message != null && message != "" && code != "1000")
                        {
                            await this.ShowAlert(message);
                        }
                        else
                        {
                            Utils.LoginOut();
                        }
                    }
                    else
                    {
                        if (result != null)
                            await this.ShowAlert(result);
                    }
                }
                else
                {
                    if (result != null)
                        await this.ShowAlert(result);
                }
            }
            catch (Exception ex)
            {
                await this.ShowAlert(ex.Message);
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }
        #region 方法
        //通过用户创建订单
        public async Task ConfirmOrder()
        {
            // Every exit hides the loading indicator shown here: the success branch, the end of
            // the try block and the catch.
            try
            {
                UserDialogs.Instance.ShowLoading("确认订单中..");

                string param = "{\"app\":\"Voice\",\"a\":\"order/confirm_order_service\"}";
                //接口参数   coupon_id  优惠券coupon_user_id  订单service_id  体验课程game_level_id 游戏级别id
                string tk = ((App)Application.Current).UserInfo.token;
                // Parsing throws if the total label is not a decimal string; the catch then shows
                // the exception message and no request is sent.
                decimal money = decimal.Parse(orderMoney.Text);
                var userInfo = DataRepository.Instance.LoginUserInfo();
                string coupon_id = "";//优惠券编号
                // Coupon field rule: null for a lottery order, an empty string when no coupon is
                // picked, otherwise the picked coupon's id.
                if (this.active_id != null && this.active_id != "")
                {
                    coupon_id = null;
                }
                else
                {
                    if (CouponPicker.SelectedIndex == -1 || CouponPicker.SelectedItem == null)
                        coupon_id = "";
                    else
                    {
                        var coupon = CouponPicker.SelectedItem as Dal.Model.Coupon;
                        coupon_id = coupon.coupon_id;//优惠券编号
                    }
                }
                //获取发布者的编号
                string content_user_id = "";
                // The publisher id comes from the topic content when present, falls back to the
                // plain content, and stays empty when neither is set.
                if (OrderInfo.VoiceContentTopic != null)
                    content_user_id = OrderInfo.VoiceContentTopic.user_id;
                else if (OrderInfo.VoiceContent != null)
                    content_user_id = OrderInfo.VoiceContent.user_id;

                // total_money sends the label text, so a discount already applied by RunCoupon is
                // included; orders is the list given to the constructor.
                var paramaaaa = new
                {
                    orders = _OrderList,
                    services_count = OrderInfo.Count,
                    total_money = orderMoney.Text,
                    payc_type = "alipay",
                    remarks = "备注",
                    source = "GANG_VOICE",
                    user_default_hobby_id = userInfo.UserDefaultHobbyID,
                    coupon = coupon_id,
                    game_level_id = OrderInfo.GameLevelId,
                    service_id = OrderInfo.ServiceId,
                    content_user_id = content_user_id,
                    active_id = this.active_id,
                    wechat_applet_appid = Config.WeChatThird.AppId,
                    is_anonymous = OrderInfo.IsAnonymous
                };

                // Unlike the coupon requests, which pass 2, this call passes 1 for the is_examine
                // argument.
                param = ApiHelper.getPostDataWithParamJson(param, tk, 1, paramaaaa);
                string result = await WebHelper.PostJsonString(param);
                if (result != null)
                {
                    dynamic content = Newtonsoft.Json.JsonConvert.DeserializeObject(result);
                    if (content != null)
                    {
                        var code = content.code.ToString();
                        var message = content.message.ToString();
                        // On success the reply data goes to AliPayService.Pay, and its JSON text
                        // goes to WxPayHelper.JumpToPayPage. Both calls are awaited before
                        // PaySussecc runs. PaySussecc gets false so it does not start payment a
                        // second time, and it is not awaited.
                        if (code == "200")
                        {
                            var data = content.data;
                            var userSignParam = new
                            {
                                timestamp = data.timestamp.ToString(),
                                noncestr = data.nonce_str.ToString()
                            };
                            string userSign = ApiHelper.getSign(userSignParam);
                            string jsonStr = JsonConvert.SerializeObject(data);
                            var payResult = await App.servicesManager.AliPayService.Pay(userInfo.token, 1, data);
                            await WxPayHelper.JumpToPayPage(payResult, jsonStr);
                            UserDialogs.Instance.HideLoading();
                            PaySussecc(data, false);
                            // Returning here skips the HideLoading below. The indicator has
                            // already been dismissed just above.
                            return;
                        }
                        else
                        {
                            // A non-200 reply shows the server message, or a generic
                            // create-order-failed text when the message is empty; a reply that
                            // deserializes to null shows nothing.
                            if (message != "")
                                await this.ShowAlert(message);
                            else
                                await this.ShowAlert("创建订单失败");
                        }
                    }
                }
                else
                {
                    if (result != null)
                        await this.ShowAlert(result);
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                // An exception whose message is exactly "9000" is reported as a payment success,
                // but this path only shows the alert: PaySussecc does not run, so the shared
                // selection is kept and the page stays open.
                if (ex.Message == "9000")
                {
                    await this.ShowAlert("支付成功");
                }
                else
                    await this.ShowAlert(ex.Message);
            }
        }
        /// <summary>
        /// Finishes a successful payment. When isAliPay is true it first runs the payment call and
        /// page jump itself from data. It then shows the success alert, resets the shared order
        /// selection and closes the page.
        /// </summary>
        public async void PaySussecc(dynamic data, bool isAliPay)
        {
            //isAliPay 是否是支付宝支付
            if (isAliPay)
            {
                var userSignParam = new
                {
                    timestamp = data.timestamp.ToString(),
                    noncestr = data.nonce_str.ToString()
                };
                string userSign = ApiHelper.getSign(userSignParam);
                string jsonStr = JsonConvert.SerializeObject(data);
                var payResult = await App.servicesManager.AliPayService.Pay(OrderInfo.UserInfo.token, 1, data);
                await WxPayHelper.JumpToPayPage(payResult, jsonStr);
            }
            await this.ShowAlert("支付成功");
            //刷新
            OrderInfo.count = 0;
            lock (OrderInfo.lockList)
                OrderInfo.list.Clear();
            // The page is popped without animation before CommonAction.AfterPaySuccess runs, so
            // that call happens after this page has been removed.
            await Navigation.PopAsync(false);
            CommonAction.AfterPaySuccess();
        }
        /// <summary>
        /// Asks the server to price the order with the selected coupon and shows the result. A
        /// coupon must be selected: a null SelectedItem throws inside the try and surfaces as an
        /// alert.
        /// </summary>
        public async Task RunCoupon()
        {
            //根据所选的优惠券，计算出来的优惠后订单计算（带支付按钮的页面）
            try
            {
                UserDialogs.Instance.ShowLoading("优惠计算..");

                string param = "{\"app\":\"Voice\",\"a\":\"order/order_coupon_calc\"}";
                var userInfo = DataRepository.Instance.LoginUserInfo();
                string tk = userInfo.token;
                int is_examine = 2;
                // service_count is 1 here whatever the quantity entry holds, and the base price is
                // the untouched constructor total.
                var paramaaaa = new
                {
                    service_id = OrderInfo.ServiceId,
                    game_level_id = OrderInfo.GameLevelId,
                    service_count = 1,
                    predict_price = this.predict_price,
                    coupon_id = (CouponPicker.SelectedItem as Dal.Model.Coupon).coupon_id
                };
                param = ApiHelper.getPostDataWithParamJson(param, tk, is_examine, paramaaaa);

                string result = await WebHelper.PostJsonString(param);
                if (result != null)
                {
                    dynamic content = Newtonsoft.Json.JsonConvert.DeserializeObject(result);
                    if (content != null)
                    {
                        var code = content.code.ToString();
                        var message = content.message.ToString();
                        if (code == "200")
                        {
                            // The first data element supplies both the new total and the discount
                            // text; the new total replaces orderMoney and, through the binding,
                            // the order-total label.
                            string money = content.data[0].order_money;
                            this.orderMoney.Text = money;
                            string str = content.data[0].discount;//优惠
                            string discountss = str;
                            // The discount is cut, not rounded, to one decimal digit: "12.345"
                            // becomes "12.3", and "8" stays "8". A value ending in a bare point
                            // such as "5." has an empty fraction, so indexing its first character
                            // throws and the catch shows the error.
                            if (str.Split('.').Length > 1)
                            {
                                discountss = str.Split('.')[0] + "." + str.Split('.')[1][0];
                            }
                            this.discounttext.Text = "(优惠 " + discountss + " 元)";
                        }
                        else if (message != null && message != "")
                        {
                            await this.ShowAlert(message);
                        }
                        // Returns after any parsed reply; the finally block still hides the
                        // loading indicator.
                        return;
                    }
                    else
                    {
                        if (result != null)
                            await this.ShowAlert(result);
                    }
                }
                else
                {
                    if (result != null)
                        await this.ShowAlert(result);
                }
            }
            catch (Exception ex)
            {
                await this.ShowAlert(ex.Message);
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }
        //数量处理
        private void minusClick(object sender, EventArgs e)
        {
            // The lower bound is checked against the exact text "1", so only that text stops the
            // decrement; a number typed into the entry is stepped from its current value.
            if (step_value.Text != "1")
            {
                step_value.Text = (step_value.Text.ToInt() - 1).ToString();
            }
        }
        private void addClick(object sender, EventArgs e)
        {
            // Mirror of minusClick with 99 as the upper bound, also compared as text.
            if (step_value.Text != "99")
            {
                step_value.Text = (step_value.Text.ToInt() + 1).ToString();
            }
        }
        #endregion

        /// <summary>
        /// Keys into App.Current.Properties: ArrayAddApp reads the flat service list and the hobby
        /// list from the first two keys and writes the grouped result to the third. Both read keys
        /// must be present when it runs.
        /// </summary>
        private string key = "service_items";
        private string hbkey = "hb_items";
        private string groupkey = "service_groups";
        //列表展示
        private void ArrayAddApp()
        {
            string savebyte = App.Current.Properties[key] as string;
            string hbsavebyte = App.Current.Properties[hbkey] as string;
            var hbSelectList = JsonConvert.DeserializeObject<ObservableCollection<HobbysList>>(hbsavebyte);
            _HobbyReturnData = new HobbyReturnData();
            ObservableCollection<ServiceListModel> ServiceList = JsonConvert.DeserializeObject<ObservableCollection<ServiceListModel>>(savebyte);
            // haveChild is true when a positive snum appears before the first empty snum. It only
            // decides how a category count is parsed: ToInt when true, int.Parse when false. A
            // failed int.Parse is swallowed by the catch, so that item is skipped.
            bool haveChild = false;
            for (int i = 0; i < ServiceList.Count; i++)
            {
                if (ServiceList[i].snum == null || ServiceList[i].snum == "") break;
                if (ServiceList[i].snum.ToInt() > 0)
                {
                    haveChild = true;
                    break;
                }
            }
            // For each hobby the whole service list is walked, and items are collected into a
            // fresh collection. The message field acts as a mark shared across hobbies, because
            // the same item objects are met again on every outer pass.
            foreach (var item in hbSelectList)
            {
                bool isfind = false;
                ObservableCollection<ServiceListModel> _ObservableCollection = new ObservableCollection<ServiceListModel>();
                foreach (var item2 in ServiceList)
                {
                    try
                    {
                        if (item2.ServiceType == "category")
                        {
                            if (haveChild)
                            {
                                // A category item with a positive count and message "0" is marked
                                // "1" even when it is not added, so the first hobby pass that
                                // reaches it claims it. It is added only if its Pid matches this
                                // hobby, or this hobby's own single item came earlier in the list.
                                if (item2.message == "0" && item2.snum.ToInt() > 0)
                                {
                                    item2.message = "1";
                                    if (item.hb_id != item2.Pid && isfind == false) continue;
                                    _ObservableCollection.Add(item2);
                                }
                            }
                            else
                            {
                                if (item2.message == "0" && int.Parse(item2.snum) > 0)
                                {
                                    item2.message = "1";
                                    if (item.hb_id != item2.Pid && isfind == false) continue;
                                    _ObservableCollection.Add(item2);
                                }
                            }
                            continue;
                        }
                        // Hobby items of type "k_r" are skipped, and an empty count ends the walk
                        // for this hobby. With a positive count, an unmarked item is only marked,
                        // while an item already marked "1" is added and unmarked. Across
                        // successive hobby passes an item thus alternates between being marked and
                        // being added.
                        if (item2.ServiceType == "hobbys")
                        {
                            if (item2.hb_type == "k_r") continue;
                            if (item2.snum == null || item2.snum == "") break;
                            if (item2.snum != null && item2.snum.ToInt() > 0)
                            {
                                if (item2.message != "1")
                                    item2.message = "1";
                                else
                                {
                                    _ObservableCollection.Add(item2);
                                    item2.message = "0";
                                }
                                continue;
                            }
                        }
                        if (item2.ServiceType == "single")
                        {
                            // A single item with the hobby's id sets isfind for the rest of this
                            // pass. While the collection is non-empty, each single item reached
                            // appends another group for this hobby, and those groups share the
                            // same collection object, which later adds keep growing.
                            if (item2.Id == item.hb_id) isfind = true;
                            if (_ObservableCollection.Count != 0)
                            {
                                ArrayService Service = new ArrayService()
                                {
                                    hb_id = item.hb_id,
                                    hb_name = item.hb_name,
                                    service_items = _ObservableCollection
                                };
                                _HobbyReturnData.service_item.Add(Service);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // An exception for one item, such as int.Parse on a non-numeric count, is
                        // swallowed, and the walk moves on to the next item.
                        ;
                    }
                }

            }

            // Items whose service_items string is not empty get it copied to child with the
            // product-type label; an item shared by several groups is simply updated more than
            // once.
            for (int i = 0; i < _HobbyReturnData.service_item.Count; i++)
            {
                for (int s = 0; s < _HobbyReturnData.service_item[i].service_items.Count; s++)
                {
                    if (_HobbyReturnData.service_item[i].service_items[s].service_items == "") continue;
                    _HobbyReturnData.service_item[i].service_items[s].child = _HobbyReturnData.service_item[i].service_items[s].service_items;
                    _HobbyReturnData.service_item[i].service_items[s].modelname = "商品类型：";
                }
            }

            // The grouped result is stored under its own key, so the flat list stays for a later
            // submit. The loop that follows runs after serialization, so its changes are not saved
            // to that key.
            string can = JsonConvert.SerializeObject(_HobbyReturnData.service_item);
            App.Current.Properties[groupkey] = can;
            for (int i = 0; i < _HobbyReturnData.service_item.Count; i++)
            {
                for (int s = 0; s < _HobbyReturnData.service_item[i].service_items.Count; s++)
                {
                    // Only items with a non-empty Id and standard_level 2 get the child and label
                    // assignment in this pass.
                    if (_HobbyReturnData.service_item[i].service_items[s].Id == ""
                        || _HobbyReturnData.service_item[i].service_items[s].standard_level != 2) continue;
                    _HobbyReturnData.service_item[i].service_items[s].child = _HobbyReturnData.service_item[i].service_items[s].service_items;
                    _HobbyReturnData.service_item[i].service_items[s].modelname = "商品类型：";
                }

            }
        }

        //页面布局
        private void InitializeComponent()
        {
            Main = new StackLayout();
            TopBar = new Grid();
            TopbarBack = new ImageButton();
            TopBarTitle = new Label();
            ContextOrderList = new ListView();
            gamesname = new Label();
            picker = new Picker();
            minus = new Button();
            step_value = new MyEntry();
            add = new Button();
            orderNum = new Label();
            orderMoney = new Label();
            allsum = new Label();
            discounttext = new Label();
            CouponPicker = new Picker();
            sumMoney = new Label();

            Color labelColor = Color.FromRgb(121, 121, 127);
            Color valueColor = Color.FromRgb(20, 20, 24);
            Color lineColor = Color.FromRgb(231, 234, 240);
            Color summaryColor = Color.FromRgb(95, 95, 107);
            Color priceColor = Color.FromRgb(226, 68, 43);
            Color hiddenColor = Color.FromRgba(121, 121, 127, 0);

            Resources = new ResourceDictionary();
            Resources.Add("AgeConverter", new CutoffConverter { Cutoff = 0 });
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Shell.SetTabBarIsVisible(this, false);
            Title = "确认订单";

            Main.Orientation = StackOrientation.Vertical;
            Main.BackgroundColor = Color.FromRgb(244, 246, 250);
            Main.Spacing = 0;

            //顶部栏
            TopBar.BackgroundColor = Color.White;
            TopBar.IsVisible = false;
            TopBar.RowDefinitions.Add(new RowDefinition { Height = 60 });
            TopBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            TopBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) });
            TopBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            TopbarBack.Clicked += this.TopBarBack;
            TopbarBack.Margin = new Thickness(6, 0, 0, 0);
            TopbarBack.Source = "backIcon2.png";
            TopbarBack.HeightRequest = 30;
            TopbarBack.WidthRequest = 30;
            TopbarBack.BackgroundColor = Color.FromRgba(0, 0, 0, 0);
            TopbarBack.VerticalOptions = LayoutOptions.Center;
            TopbarBack.HorizontalOptions = LayoutOptions.Center;
            TopBar.Children.Add(TopbarBack, 0, 0);
            TopBarTitle.Text = "确认订单";
            TopBarTitle.FontSize = 16;
            TopBarTitle.FontAttributes = FontAttributes.Bold;
            TopBarTitle.VerticalOptions = LayoutOptions.Center;
            TopBarTitle.TextColor = Color.Black;
            TopBarTitle.HorizontalOptions = LayoutOptions.Center;
            TopBar.Children.Add(TopBarTitle, 1, 0);
            Main.Children.Add(TopBar);

            var body = new StackLayout { Spacing = 0 };
            ContextOrderList.RowHeight = 80;
            body.Children.Add(ContextOrderList);

            //服务信息
            var serviceCard = new StackLayout
            {
                Margin = new Thickness(0, 6, 0, 0),
                Padding = new Thickness(10, 10, 10, 0),
                BackgroundColor = Color.White
            };
            var categorySection = new StackLayout { Spacing = 0 };
            var categoryRow = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 50
            };
            var categoryTap = new TapGestureRecognizer();
            categoryTap.Tapped += TapGestureRecognizer_Tapped;
            categoryRow.GestureRecognizers.Add(categoryTap);
            categoryRow.Children.Add(new Label
            {
                Text = "品类",
                WidthRequest = 90,
                FontSize = 14,
                TextColor = labelColor,
                VerticalOptions = LayoutOptions.Center
            });
            gamesname.Text = "";
            gamesname.TextColor = valueColor;
            gamesname.VerticalOptions = LayoutOptions.Center;
            gamesname.VerticalTextAlignment = TextAlignment.Center;
            gamesname.HorizontalOptions = LayoutOptions.EndAndExpand;
            categoryRow.Children.Add(gamesname);
            categoryRow.Children.Add(new Image
            {
                Source = "backIcon4.png",
                HeightRequest = 24,
                WidthRequest = 24,
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            });
            picker.IsEnabled = false;
            picker.SelectedIndexChanged += picker_SelectedIndexChanged_1;
            picker.HeightRequest = 0.1;
            picker.WidthRequest = 0.1;
            picker.Title = "服务名称";
            picker.BackgroundColor = Color.Transparent;
            picker.SetBinding(Picker.SelectedItemProperty, "DefaultHobby", BindingMode.TwoWay);
            picker.SetBinding(Picker.ItemsSourceProperty, "Hobbys");
            picker.ItemDisplayBinding = new Binding("hb_name");
            picker.FontSize = 14;
            picker.TextColor = hiddenColor;
            picker.TitleColor = hiddenColor;
            picker.VerticalOptions = LayoutOptions.Center;
            categoryRow.Children.Add(picker);
            categorySection.Children.Add(categoryRow);
            categorySection.Children.Add(new BoxView { HeightRequest = 1, BackgroundColor = lineColor, IsVisible = false });
            serviceCard.Children.Add(categorySection);

            //单数
            var countSection = new StackLayout();
            var countRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 40
            };
            countRow.Children.Add(new Label
            {
                Text = "单数",
                FontSize = 16,
                TextColor = labelColor,
                VerticalOptions = LayoutOptions.Center
            });
            var stepperHolder = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            var stepper = new StackLayout { Orientation = StackOrientation.Horizontal };
            minus.Text = "-";
            minus.Clicked += minusClick;
            minus.Padding = new Thickness(0);
            minus.CornerRadius = 0;
            minus.BackgroundColor = lineColor;
            minus.TextColor = labelColor;
            minus.WidthRequest = 24;
            minus.HeightRequest = 24;
            stepper.Children.Add(minus);
            var stepValueBox = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = lineColor,
                HeightRequest = 24,
                WidthRequest = 50
            };
            step_value.BackgroundColor = Color.Transparent;
            step_value.TextChanged += step_TextChanged;
            step_value.Keyboard = Keyboard.Numeric;
            step_value.MaxLength = 99;
            step_value.HeightRequest = 40;
            step_value.WidthRequest = 24;
            step_value.Margin = new Thickness(6, 0, 0, 0);
            step_value.Text = "1";
            step_value.HorizontalOptions = LayoutOptions.CenterAndExpand;
            step_value.FontSize = 16;
            step_value.TextColor = labelColor;
            step_value.VerticalOptions = LayoutOptions.Center;
            stepValueBox.Children.Add(step_value);
            stepper.Children.Add(stepValueBox);
            add.Text = "+";
            add.Clicked += addClick;
            add.Padding = new Thickness(0);
            add.CornerRadius = 0;
            add.BackgroundColor = lineColor;
            add.TextColor = labelColor;
            add.WidthRequest = 24;
            add.HeightRequest = 24;
            stepper.Children.Add(add);
            stepperHolder.Children.Add(stepper);
            countRow.Children.Add(stepperHolder);
            countSection.Children.Add(countRow);
            countSection.Children.Add(new BoxView { HeightRequest = 1, BackgroundColor = lineColor, IsVisible = false });
            serviceCard.Children.Add(countSection);

            //小计
            var subtotalRow = new StackLayout { HeightRequest = 40, IsVisible = false };
            var subtotalContent = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            subtotalContent.Children.Add(new Label
            {
                Text = "数量：",
                VerticalOptions = LayoutOptions.Center,
                TextColor = summaryColor,
                FontSize = 16
            });
            orderNum.Text = "1";
            orderNum.VerticalOptions = LayoutOptions.Center;
            orderNum.TextColor = summaryColor;
            orderNum.FontSize = 16;
            subtotalContent.Children.Add(orderNum);
            subtotalContent.Children.Add(new Label
            {
                Text = "小计：",
                Margin = new Thickness(10, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                TextColor = summaryColor,
                FontSize = 16
            });
            orderMoney.Text = "0";
            orderMoney.FontAttributes = FontAttributes.Bold;
            orderMoney.TextColor = priceColor;
            orderMoney.FontSize = 22;
            orderMoney.VerticalOptions = LayoutOptions.Center;
            subtotalContent.Children.Add(orderMoney);
            subtotalRow.Children.Add(subtotalContent);
            serviceCard.Children.Add(subtotalRow);
            body.Children.Add(serviceCard);

            //订单汇总
            var summaryCard = new StackLayout
            {
                Margin = new Thickness(0, 6, 0, 0),
                Padding = new Thickness(10, 10, 10, 0),
                BackgroundColor = Color.White
            };
            var remarkRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 40,
                IsVisible = false
            };
            remarkRow.Children.Add(new Label
            {
                Text = "备注",
                FontSize = 16,
                TextColor = labelColor,
                VerticalOptions = LayoutOptions.Center
            });
            remarkRow.Children.Add(new MyEditor
            {
                Keyboard = Keyboard.Default,
                WidthRequest = 160,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                MaxLength = 11,
                FontSize = 16,
                TextColor = summaryColor,
                PlaceholderColor = Color.FromRgb(201, 201, 206),
                Placeholder = "简单描述你的要求吧"
            });
            summaryCard.Children.Add(remarkRow);

            var totalRow = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 50
            };
            totalRow.Children.Add(new Label
            {
                Text = "订单总价",
                WidthRequest = 90,
                FontSize = 14,
                TextColor = labelColor,
                VerticalOptions = LayoutOptions.Center
            });
            allsum.SetBinding(Label.TextProperty, new Binding("Text", source: orderMoney, stringFormat: "{0}"));
            allsum.TextColor = valueColor;
            allsum.VerticalOptions = LayoutOptions.Center;
            allsum.VerticalTextAlignment = TextAlignment.Center;
            allsum.HorizontalOptions = LayoutOptions.EndAndExpand;
            totalRow.Children.Add(allsum);
            summaryCard.Children.Add(totalRow);

            //优惠券
            var couponRow = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 50,
                IsVisible = false
            };
            var couponTrigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("CouponCount", converter: (IValueConverter)Resources["AgeConverter"]),
                Value = "True"
            };
            couponTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            couponRow.Triggers.Add(couponTrigger);
            var couponTap = new TapGestureRecognizer();
            couponTap.Tapped += TapGestureRecognizer_Tapped_2;
            couponRow.GestureRecognizers.Add(couponTap);
            couponRow.Children.Add(new Label
            {
                Text = "优惠",
                WidthRequest = 90,
                FontSize = 14,
                TextColor = labelColor,
                VerticalOptions = LayoutOptions.Center
            });
            discounttext.Text = "请选择优惠券";
            discounttext.WidthRequest = 120;
            discounttext.TextColor = priceColor;
            discounttext.VerticalOptions = LayoutOptions.Center;
            discounttext.VerticalTextAlignment = TextAlignment.Center;
            discounttext.HorizontalTextAlignment = TextAlignment.End;
            discounttext.HorizontalOptions = LayoutOptions.EndAndExpand;
            couponRow.Children.Add(discounttext);
            couponRow.Children.Add(new Image
            {
                Source = "backIcon4.png",
                HeightRequest = 24,
                WidthRequest = 24,
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            });
            CouponPicker.HeightRequest = 0.1;
            CouponPicker.WidthRequest = 0.1;
            CouponPicker.SelectedIndexChanged += CouponPicker_SelectedIndexChanged;
            CouponPicker.Title = "请选择优惠券";
            CouponPicker.BackgroundColor = Color.Transparent;
            CouponPicker.SetBinding(Picker.SelectedItemProperty, "UserDefaultCoupon", BindingMode.TwoWay);
            CouponPicker.SetBinding(Picker.ItemsSourceProperty, "MyCoupons");
            CouponPicker.ItemDisplayBinding = new Binding("coupon_name");
            CouponPicker.FontSize = 14;
            CouponPicker.TextColor = hiddenColor;
            CouponPicker.TitleColor = hiddenColor;
            CouponPicker.VerticalOptions = LayoutOptions.Center;
            couponRow.Children.Add(CouponPicker);
            summaryCard.Children.Add(couponRow);

            //合计
            var sumRow = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 50
            };
            sumRow.Children.Add(new Label
            {
                Text = "合计:",
                WidthRequest = 90,
                FontSize = 14,
                TextColor = labelColor,
                VerticalOptions = LayoutOptions.Center
            });
            sumMoney.Text = "";
            sumMoney.FontAttributes = FontAttributes.Bold;
            sumMoney.TextColor = priceColor;
            sumMoney.VerticalOptions = LayoutOptions.Center;
            sumMoney.VerticalTextAlignment = TextAlignment.Center;
            sumMoney.HorizontalOptions = LayoutOptions.EndAndExpand;
            sumRow.Children.Add(sumMoney);
            summaryCard.Children.Add(sumRow);
            body.Children.Add(summaryCard);

            Main.Children.Add(new ScrollView { Content = body });

            //提交按钮
            var footer = new StackLayout
            {
                BackgroundColor = Color.White,
                Spacing = 0,
                Padding = new Thickness(10),
                VerticalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            var submitButton = new Button
            {
                BackgroundColor = Color.FromRgb(44, 158, 255),
                Text = "提交",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                TextColor = Color.White,
                Padding = new Thickness(0),
                WidthRequest = 100,
                HeightRequest = 40,
                CornerRadius = 20,
                VerticalOptions = LayoutOptions.Center
            };
            submitButton.Clicked += PayClicked;
            footer.Children.Add(submitButton);
            Main.Children.Add(footer);

            Content = Main;
        }
    }
}
