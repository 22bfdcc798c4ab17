/*
 * Wraps one backend HTTP client for billing, payments, withdrawals, bank accounts and coupons,
 * giving each server endpoint an async method that returns a typed result. The constructor sets up
 * the shared client once (compression, Basic authorization from the stored token, base address,
 * user-agent), and every method after that sends relative paths through it. The one exception is
 * the card lookup, which uses its own client. Most methods first check connectivity, and many also
 * need forceRefresh to be true. They then fetch JSON with a GET (one uses a multipart POST),
 * deserialize it on a worker thread, and fall back to an empty or default value when the response
 * code is not 1 or no request was made.
 */
using System.Threading.Tasks;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Voice.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Voice.Helpers;
using System.Collections.Generic;
using System.Net;
using System.Collections;
using Xamarin.Essentials;

namespace Voice.Services
{
    public class BillService
    {
        /// <summary>
        /// Shared by every request method except GetBank. Its default headers are fixed in the
        /// constructor, so a token changed in Settings later does not reach an existing BillService
        /// instance.
        /// </summary>
        HttpClient client;

        public BillService()
        {
            // Lets the handler accept gzip- or deflate-encoded responses and decompress them
            // before the JSON is read.
            var infoStore = new HttpClientHandler
            {
                AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate
            };
            client = new HttpClient(infoStore);

            // Settings.AccessToken is used as-is for the credentials part of a Basic header.
            AuthenticationHeaderValue header = new AuthenticationHeaderValue("Basic",Settings.AccessToken);
            client.DefaultRequestHeaders.Authorization = header;

            // The trailing slash makes relative paths such as "bill/..." append to the backend
            // path. Without it, the last segment of a base path would be replaced when URIs are
            // combined.
            client.BaseAddress = new Uri($"{App.ApiBackendUrl}/");

            try
            {
                // Commas are turned into spaces before the value is parsed into user-agent product
                // tokens. Add can throw on a value it cannot parse, and any failure here is only
                // logged, so the service still works without the custom user-agent.
                string ua = Helper.GetUA();
                ua = ua.Replace(",", " ");
                client.DefaultRequestHeaders.Add("user-agent", ua);
            }catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        bool IsConnected
        {
            get
            {
                return IsConnectedNetwork();
            }
        }

        /// <summary>
        /// On WPF the check goes through Helper.CheckNetWorkStatus with the shared client. On other
        /// platforms it is true only when Xamarin.Essentials reports NetworkAccess.Internet, so
        /// Local, ConstrainedInternet or None all count as offline.
        /// </summary>
        public bool IsConnectedNetwork()
        {
            bool isConnected = false;

            if(Device.RuntimePlatform == Device.WPF)
            {
                isConnected = Helper.CheckNetWorkStatus(client);
            }
            else
            {
                isConnected = Connectivity.NetworkAccess == NetworkAccess.Internet;
            }
            return isConnected;
        }
        /// 生成订单
        public async Task<Pay> createBillAsync(int room_id, string gods_users,int cs_user_id,int product_id,int product_count,string start_time,int credit_type,string order_id, string coupon_id,bool forceRefresh = false)
        {
            // Returned unchanged when offline. forceRefresh is not consulted here, so connectivity
            // alone decides whether the request is sent.
            Pay items = new Pay();

            if (IsConnected)
            {
                Console.WriteLine($"bill/createbill/room_id/{room_id}/gods_users/{gods_users}/cs_user_id/{cs_user_id}/product_id/{product_id}/product_count/{product_count}/start_time/{start_time}/credit_type/{credit_type}/order_id/{order_id}/coupon_id/{coupon_id}");
                Console.WriteLine("==============================");

                // String arguments are put into path segments without encoding, so callers must
                // pass values that are valid in a URL path. A non-success status makes
                // GetStringAsync throw, and the exception is not caught here.
                var json = await client.GetStringAsync($"bill/createbill/room_id/{room_id}/gods_users/{gods_users}/cs_user_id/{cs_user_id}/product_id/{product_id}/product_count/{product_count}/start_time/{start_time}/credit_type/{credit_type}/order_id/{order_id}/coupon_id/{coupon_id}");
                items = await Task.Run(() => JsonConvert.DeserializeObject<Pay>(json));
            }
            return items;
        }
        /// 我的账单
        public async Task<IEnumerable<PayBillsItem>> getBossBills(int pageindex, int pagesize, bool forceRefresh = false)
        {

            IEnumerable<PayBillsItem> items = new List<PayBillsItem>();
            PayBills itemResult = new PayBills();

            // The non-short-circuit & runs the connectivity check even when forceRefresh is false.
            // With the default forceRefresh of false, no request is sent and the empty list is
            // returned.
            if (IsConnected & forceRefresh)
            {
                Console.WriteLine($"bill/mybossbills/pageindex/{pageindex}/pagesize/{pagesize}");
                var json = await client.GetStringAsync($"bill/mybossbills/pageindex/{pageindex}/pagesize/{pagesize}");
                itemResult = await Task.Run(() => JsonConvert.DeserializeObject<PayBills>(json));
            }

            // Only code 1 exposes the server data. Any other code, or a request that was skipped,
            // yields the empty list from above. For example, an offline call with forceRefresh
            // true returns an empty list.
            if (itemResult.code == 1)
            {
                items = itemResult.data;
            }

            return items;
        }
        /// 我的账单筛选
        public async Task<IEnumerable<PayBillsItem>> getBossBillsSept(string status,string type, string duration,string ppltype, int pageindex, int pagesize, bool forceRefresh = false)
        {

            IEnumerable<PayBillsItem> items = new List<PayBillsItem>();
            PayBills itemResult = new PayBills();

            if (IsConnected & forceRefresh)
            {
                var json = await client.GetStringAsync($"bill/mybossbillssept/status/{status}/type/{type}/duration/{duration}/ppltype/{ppltype}/pageindex/{pageindex}/pagesize/{pagesize}");
                // Logged after the request completes, so a failed request leaves no log line.
                Console.WriteLine($"bill/mybossbillssept/status/{status}/type/{type}/duration/{duration}/ppltype/{ppltype}/pageindex/{pageindex}/pagesize/{pagesize}");
                    
                itemResult = await Task.Run(() => JsonConvert.DeserializeObject<PayBills>(json));
            }

            if (itemResult.code == 1)
            {
                items = itemResult.data;
            }

            return items;
        }
        /// 神的账单
        public async Task<IEnumerable<PayBillsItem>> getGodsBills(int pageindex, int pagesize, bool forceRefresh = false)
        {

            IEnumerable<PayBillsItem> items = new List<PayBillsItem>();
            PayBills itemResult = new PayBills();

            if (IsConnected & forceRefresh)
            {
                var json = await client.GetStringAsync($"bill/mygodbills/pageindex/{pageindex}/pagesize/{pagesize}");
                itemResult = await Task.Run(() => JsonConvert.DeserializeObject<PayBills>(json));
            }
            if (itemResult.code == 1)
            {
                items = itemResult.data;
            }

            return items;
        }
        /// 已完成的最后一个订单
        public async Task<IEnumerable<PayBillsItem>> GetLastBill(int hb_id = 0, bool forceRefresh = true)
        {
            IEnumerable<PayBillsItem> items = new List<PayBillsItem>();
            PayBills itemResult = new PayBills();

            if (IsConnected & forceRefresh)
            {
                var json = await client.GetStringAsync($"bill/getlastbill?hb_id=" + hb_id);
                itemResult = await Task.Run(() => JsonConvert.DeserializeObject<PayBills>(json));
            }
            if (itemResult.code == 1)
            {
                items = itemResult.data;
            }

            return items;
        }
        /// <summary>
        /// Returns the server data on code 1. On any other outcome, including offline or
        /// forceRefresh false, it first broadcasts "billchangestatus" with the order id.
        /// </summary>
        public async Task<BillStatsData> updateBillState(string order_id, string type, string operation, bool forceRefresh = false)
        {
            BillStats itemResult = new BillStats();
            if (forceRefresh && IsConnected)
            {
                Console.WriteLine("bill/update/type/" + type + "/operation/" + operation + "/order_id/" + order_id);
                var json = await client.GetStringAsync("bill/update/type/" + type + "/operation/" + operation + "/order_id/" + order_id);
                itemResult = await Task.Run(() => JsonConvert.DeserializeObject<BillStats>(json));
            }
            if (itemResult.code == 1)
            {
                return itemResult.data;
            }
            // Reached only when code is not 1. Subscribers to "billchangestatus" on BillService
            // therefore hear about failed or skipped updates, not successful ones.
            MessagingCenter.Send(this, "billchangestatus", order_id);
            return itemResult.data;
        }
        /// 用户充值
        public async Task<Pay> createChargeAsync(decimal product_count, int credit_type, bool forceRefresh = false)
        {
            Pay items = new Pay();
            if (IsConnected)
            {
                // The decimal is formatted with the current culture, so 12.5 is sent as 12.5 or
                // 12,5 depending on the device setting.
                var json = await client.GetStringAsync($"bill/charge/product_count/{product_count}/credit_type/{credit_type}");
                items = await Task.Run(() => JsonConvert.DeserializeObject<Pay>(json));
            }
            return items;
        }
        // apple 内购验证
        public async Task<Pay> verifyIAPAsync(string batch_order_id, string product_key, string receipt_data, bool forceRefresh = false)
        {
            Pay items = new Pay();

            if (IsConnected)
            {
                // The three fields are sent as multipart form parts. StringContent does not accept
                // null, so all three arguments must be non-null.
                var values = new MultipartFormDataContent();
                values.Add(new StringContent(batch_order_id), "batch_order_id");
                values.Add(new StringContent(product_key), "product_key");
                values.Add(new StringContent(receipt_data), "receipt_data");

                var response = await client.PostAsync($"bill/verifyiap", values);
                // Throws HttpRequestException for a non-2xx status, so the body is only parsed for
                // successful responses.
                response.EnsureSuccessStatusCode();
                var responseString = await response.Content.ReadAsStringAsync();
                            

                var json = responseString;
                items = await Task.Run(() => JsonConvert.DeserializeObject<Pay>(json));
            }
            return items;
        }
        /// 用户转账
        public async Task<Pay> createRefundBillAsync(int trade_type, decimal amount_ori,decimal amount, int charge_fee, decimal charge_fee_amount,decimal amount_get, string pay_type,string card_no,string card_username,string card_bankname,string code, string idFront, string idBack, bool forceRefresh = false)
        {
            Pay items = new Pay();
            if (IsConnected)
            {
                // The card and ID-image values are URL-encoded because they go into the query
                // string. trade_type, the amounts, pay_type and code are inserted as they are.
                card_username = WebUtility.UrlEncode(card_username);
                card_no  = WebUtility.UrlEncode(card_no);
                card_bankname = WebUtility.UrlEncode(card_bankname);
                idFront = WebUtility.UrlEncode(idFront);
                idBack = WebUtility.UrlEncode(idBack);

                // The logged URL covers only the trade and amount fields. The card details, code
                // and ID values are left out of the console output.
                Console.WriteLine($"bill/createrefundbill?trade_type={trade_type}&amount_ori={amount_ori}&amount={amount}&charge_fee={charge_fee}&amount_get={amount_get}&pay_type={pay_type}");
                var json = await client.GetStringAsync($"bill/createrefundbill?trade_type={trade_type}&amount_ori={amount_ori}&amount={amount}&charge_fee={charge_fee}&amount_get={amount_get}&pay_type={pay_type}&card_no={card_no}&card_username={card_username}&card_bankname={card_bankname}&code={code}&idfront={idFront}&idback={idBack}");
                items = await Task.Run(() => JsonConvert.DeserializeObject<Pay>(json));
            }

            return items;
        }
        /// 获取提现账单
        public async Task<WithdrawData> GetWithDrawAsync(string order_id, bool forceRefresh = false)
        {
            Withdraw data = new Withdraw();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"bill/getwithdarw/orderid/"+order_id);
                data = await Task.Run(() => JsonConvert.DeserializeObject<Withdraw>(json));
            }
            // Callers must handle null, which is returned whenever the code is not 1 or no request
            // was made.
            if (data.code == 1)
            {
                return data.data;
            }
            return null;
        }
        /// 获取我的账号
        public async Task<IEnumerable<AccountData>> GetUserAccount(bool forceRefresh = false)
        {
            IEnumerable<AccountData> items = new List<AccountData>();
            Account data = new Account();
            if (IsConnected & forceRefresh)
            {
                var json = await client.GetStringAsync($"user/getuseraccount");
                data = await Task.Run(() => JsonConvert.DeserializeObject<Account>(json));
            }
            if (data.code == 1)
            {
                items = data.data;
            }
            return items;
        }
        /// 删除我的账号
        public async Task<bool> DeleteUserAccountAsync(int accid, bool forceRefresh = false)
        {
            // Default Base result. Offline or without forceRefresh the code is not 1, so the
            // method reports false.
            Base data = new Base();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"user/deluseraccount?accid={accid}");
                data = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
            }
            if (data.code == 1)
            {
                return true;
            }
            return false;
        }
        /// 银行卡名称
        public async Task<IEnumerable<Bank>> GetBankName(bool forceRefresh=false)
        {
            IEnumerable<Bank> items = new List<Bank>();
            if (IsConnected & forceRefresh)
            {
                var json = await client.GetStringAsync("bill/getbank");
                // This endpoint is deserialized straight into a collection, without the code/data
                // wrapper the other methods check.
                items = await Task.Run(() => JsonConvert.DeserializeObject<IEnumerable<Bank>>(json));
            }
            return items;
        }
        /// 通过银行卡号获取
        public async Task<BankInfo> GetBank(string car_no, bool forceRefresh=false)
        {
            BankInfo items = new BankInfo();
            if (IsConnected & forceRefresh)
            {
                // A separate local client hides the shared field, so this request carries no base
                // address, authorization, user-agent or decompression settings. The URL is built
                // absolute from App.BankCardInfoUrl, and car_no is appended unencoded.
                HttpClient client = new HttpClient();
                var json = await client.GetStringAsync($"{App.BankCardInfoUrl}?_input_charset=utf-8&cardNo=" + car_no + "&cardBinCheck=true");
                // Three outcomes are possible. Unparseable JSON returns null, a skipped request
                // returns an empty BankInfo, and a network error propagates because GetStringAsync
                // sits outside this try.
                try
                {
                    items = await Task.Run(() => JsonConvert.DeserializeObject<BankInfo>(json));
                }
                catch(Exception)
                {
                    return null;
                }
            }
            return items;
        }
        /// 更新我的账户
        public async Task<bool> updatebankAsync(int pay_type,string card_no,string card_username,string card_bankname, bool forceRefresh = false)
        {
            BaseInt items = new BaseInt();

            if (IsConnected)
            {
                card_username = WebUtility.UrlEncode(card_username);
                card_no = WebUtility.UrlEncode(card_no);
                card_bankname = WebUtility.UrlEncode(card_bankname);

                var json = await client.GetStringAsync($"user/updateuseraccount/pay_type/{pay_type}/card_no/{card_no}/card_username/{card_username}/card_bankname/{card_bankname}");
                items = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
            }

            // Data values 1, 2 and 3 all count as success. Any other value, including the default
            // when offline, gives false.
            if (items.data == 1 || items.data == 2 || items.data == 3)
            {
                return true;
            }

            return false;
        }
        /// 更新我的账户 新加手机号
        public async Task<bool> updatebankphoneAsync(int pay_type, string card_no, string card_username, string card_bankname, string card_phone,bool forceRefresh = false)
        {
            BaseInt items = new BaseInt();

            if (IsConnected)
            {
                card_username = WebUtility.UrlEncode(card_username);
                card_no = WebUtility.UrlEncode(card_no);
                card_bankname = WebUtility.UrlEncode(card_bankname);

                // card_phone is inserted without the URL encoding applied to the other card
                // fields.
                var json = await client.GetStringAsync($"user/updateuseraccountphone/pay_type/{pay_type}/card_no/{card_no}/card_username/{card_username}/card_bankname/{card_bankname}/card_phone/{card_phone}");
                items = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
            }

            if (items.data == 1 || items.data == 2 || items.data == 3)
            {
                return true;
            }

            return false;
        }
        /// 获取大类账单总额
        public async Task<string> getTypeBillAsync(int bill_type, bool forceRefresh = false)
        {
            BaseString items = new BaseString();

            if (IsConnected)
            {
                var json = await client.GetStringAsync($"bill/gettypebill/type/{bill_type}");
                items = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
            }

            if (items.code == 1)
            {
                return items.data;
            }

            // A string zero is returned whenever the code is not 1, so callers always receive a
            // numeric-looking total.
            return "0";
        }
        /// 获取当前用户账户详情是否存在
        public async Task<string> getUserWithdrawAsync(bool forceRefresh = false)
        {
            BaseString items = new BaseString();

            if (IsConnected)
            {
                var json = await client.GetStringAsync($"bill/getuserwithdarw");
                items = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
            }

            if (items.code == 1)
            {
                return items.data;
            }
            // An empty string signals that no data came back, whether from a skipped request or a
            // code other than 1.
            return "";
        }
        /// 获取zfb支付的状态
        public async Task<bool> getPayStatus(string order_id)
        {
            // There is no forceRefresh parameter, so the server is queried whenever the device is
            // connected.
            BaseInt items = new BaseInt();

            if (IsConnected)
            {
                var json = await client.GetStringAsync($"bill/query/order_id/" + order_id);
                items = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
            }

            // Only a data value of exactly 1 means paid. Any other value, or no request, gives
            // false.
            if (items.data == 1)
            {
                return true;
            }

            return false;
        }
        /// 获取优惠劵
        public async Task<List<UserCouponData>> getUserCoupon(int type, int pageindex, int pagesize, bool forceRefresh = false)
        {
            List<UserCouponData> items = new List<UserCouponData>();
            UserCoupon itemResult = new UserCoupon();

            if (IsConnected & forceRefresh)
            {
                var json = await client.GetStringAsync($"bill/getcoupon/type/{type}/pageindex/{pageindex}/pagesize/{pagesize}");
                itemResult = await Task.Run(() => JsonConvert.DeserializeObject<UserCoupon>(json));
            }

            // Returns the server list on code 1, otherwise the empty list created above.
            if (itemResult.code == 1)
            {
                items = itemResult.data;
            }

            return items;
        }
        /// 获取可用优惠劵
        public async Task<List<UserCouponData>> getValidCoupon(int type, int min, bool forceRefresh = false)
        {
            List<UserCouponData> items = new List<UserCouponData>();
            UserCoupon itemResult = new UserCoupon();

            // min is passed as a path segment alongside the coupon type.
            if (IsConnected & forceRefresh)
            {
                var json = await client.GetStringAsync($"bill/getvalidcoupon/type/{type}/min/{min}");
                itemResult = await Task.Run(() => JsonConvert.DeserializeObject<UserCoupon>(json));
            }

            if (itemResult.code == 1)
            {
                items = itemResult.data;
            }

            return items;
        }
        /// 提现费率
        public async Task<int> getWidrawRateAsync( bool forceRefresh = false)
        {
            BaseInt items = new BaseInt();

            if (IsConnected )
            {
                var json = await client.GetStringAsync($"bill/getwithdrawfeerate");
                items = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
            }

            // Any non-negative data value, including 0, is returned as the rate. Only a negative
            // value falls back to 10. When offline, the result is whatever BaseInt.data holds by
            // default, if that is non-negative.
            if(items.data >= 0)
            {
                return items.data;
            }
            return 10;
        }
    }
}
