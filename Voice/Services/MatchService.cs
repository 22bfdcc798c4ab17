/*
 * Wraps a match and billing web backend for the app: ticket purchase, bill history, three kinds of
 * withdrawal request and an image upload. One HttpClient is built in the constructor with
 * gzip/deflate decompression, a Basic authorization header, the backend base address and a
 * user-agent, and every method sends its request through it. The GET methods first check
 * connectivity; when offline they skip the request and return a new Pay, an empty list or an empty
 * string instead. Responses are JSON read with Newtonsoft into model types. All methods except
 * buyTicketAsync catch their own exceptions and return that same empty value.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Voice.Helpers;
using Voice.Models;

namespace Voice.Services
{
    public class MatchService
    {
        /// <summary>
        /// Shared by every request, so the default headers set in the constructor travel with each
        /// call.
        /// </summary>
        HttpClient client;
        public MatchService()
        {
            var handler = new HttpClientHandler()
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };
            client = new HttpClient(handler);
            // Settings.AccessToken is read once, here, so a token that changes later is not seen
            // by an instance that already exists.
            var authHeader = new AuthenticationHeaderValue("Basic", Settings.AccessToken);
            client.DefaultRequestHeaders.Authorization = authHeader;

            // The trailing slash matters: the relative paths below such as "match/buyticket/..."
            // are resolved against the base address, and without the slash the last segment of
            // App.ApiBackendUrl would be replaced instead of extended.
            client.BaseAddress = new Uri(App.ApiBackendUrl + "/");
            try
            {
                var ua = Helper.GetUA();
                // Commas are turned into spaces before the value goes through the validating
                // DefaultRequestHeaders.Add; if GetUA or Add throws, the error is only printed and
                // the client keeps its other settings without a user-agent.
                ua = ua.Replace(",", " ");
                client.DefaultRequestHeaders.Add("user-agent", ua);
            }
            catch (Exception e)
            {

                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Re-evaluated on every read, so each request checks the current network state.
        /// </summary>
        bool IsConnected
        {
            get
            {
                return IsConnectedNetwork();
            }
        }

        /// <summary>
        /// On WPF the app is treated as always connected; on other platforms only full Internet
        /// access counts, so constrained or local-only access counts as offline.
        /// </summary>
        public bool IsConnectedNetwork()
        {
            bool bConnected = false;
            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.WPF)
            {
                bConnected = true;
            }
            else
            {

                bConnected = Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet;

            }
            return bConnected;
        }

        /// <summary>
        /// 充值房卡 1支付宝 2微信 3钻石
        /// </summary>
        /// <param name="charge_type"></param>
        /// <param name="product_id"></param>
        /// <param name="product_count"></param>
        /// <param name="credit_type"></param>
        /// <returns></returns>
        public async Task<Pay> buyTicketAsync(int charge_type, int product_id, int product_count, int credit_type)
        {
            Pay Buy = new Pay();
            // When offline the caller gets a new Pay without any request. Online, there is no
            // try/catch, so HTTP errors and malformed JSON propagate to the caller.
            if (IsConnected)
            {
                string response = await client.GetStringAsync($"match/buyticket/charge_type/{charge_type}/product_id/{product_id}/product_count/{product_count}/credit_type/{credit_type}");
                // Task.Run moves JSON parsing off the calling thread.
                Buy = await Task.Run(() => JsonConvert.DeserializeObject<Pay>(response));


            }
            return Buy;
        }

        /// <summary>
        /// 获取竞技房交易记录
        /// </summary>
        /// <param name="type">交易类型</param>
        /// <param name="pagenum">页码，从0开始</param>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        public async Task<List<UserBillData>> GetUserBillLogsAsync(int type = -100, int pagenum = 0, int pagesize = 8)
        {
            // Starts empty so that offline, failure and unsuccessful responses all return an empty
            // list rather than null.
            List<UserBillData> items = new List<UserBillData>();
            UserBill _user = new UserBill();

            try
            {
                // With the defaults the request is
                // "match/getuserlogs?type=-100&pageindex=0&pagesize=8"; pagenum 2 asks for
                // pageindex=2. Items are taken only when the parsed code is 1, and any exception,
                // network or JSON, is swallowed.
                if (IsConnected)
                {
                    string response = await client.GetStringAsync($"match/getuserlogs?type={type}&pageindex={pagenum}&pagesize={pagesize}");
                    _user = await Task.Run(() => JsonConvert.DeserializeObject<UserBill>(response));
                }

                //判断是否请求成功 
                if (_user.code == 1)
                {
                    //绑定数据
                    items = _user.data;
                }
            }
            catch (Exception)
            {
            }

            return items;
        }

        /// <summary>
        /// 提现
        /// </summary>
        /// <param name="trade_type">1提现竞技房卡，2提现推广房卡，3微信红包，4炫钻，5 转账到金币，6 转账到积分</param>
        /// <param name="amount_ori">原始收款金额</param>
        /// <param name="amount">实际支付金额</param>
        /// <param name="charge_fee">手续费费率</param>
        /// <param name="amount_get">实际到账</param>
        /// <param name="pay_type">支付类型 1支付宝 2微信 传 wx_pub实际微信公众号支付</param>
        /// <param name="card_no">提现卡号</param>
        /// <param name="card_username">提现姓名</param>
        /// <param name="card_bankname">提现银行</param>
        /// <param name="code">验证码</param>
        /// <returns></returns>
        public async Task<Pay> createMatchWithdrawBillAsync(int trade_type, decimal amount_ori, decimal amount, int charge_fee, decimal charge_fee_amount, decimal amount_get, string pay_type, string card_no, string card_username, string card_bankname, string code,string idFront,string idBack, bool forceRefresh = false)
        {
        // The name, card number, bank name and both id values are URL-encoded before being put
        // into the query, while pay_type, code and the numeric amounts are interpolated as they
        // are. On any exception the empty Pay is returned.
        Pay datas = new Pay();
            if (IsConnected)
            {

                try
                {
                card_username = WebUtility.UrlEncode(card_username);
                card_no = WebUtility.UrlEncode(card_no);
                card_bankname = WebUtility.UrlEncode(card_bankname);
                idFront = WebUtility.UrlEncode(idFront);
                idBack = WebUtility.UrlEncode(idBack);
                // The console line shows only the amount and pay-type part of the query; card and
                // identity fields are not printed.
                Console.WriteLine($"bill/creatematchwithdrawbill?trade_type={trade_type}&amount_ori={amount_ori}&amount={amount}&charge_fee={charge_fee}&amount_get={amount_get}&pay_type={pay_type}");
               // Sent as a GET, so every field travels in the query string of
               // "bill/creatematchwithdrawbill".
               datas = JsonConvert.DeserializeObject<Pay>(await client.GetStringAsync($"bill/creatematchwithdrawbill?trade_type={trade_type}&amount_ori={amount_ori}&amount={amount}&charge_fee={charge_fee}&amount_get={amount_get}&pay_type={pay_type}&card_no={card_no}&card_username={card_username}&card_bankname={card_bankname}&code={code}&idfront={idFront}&idback={idBack}"));
                }
                catch (Exception)
                {
                }
            }
            return datas;
        }

        /// <summary>
        /// 实战派竞技房，提现
        /// </summary>
        /// <param name="trade_type">1提现竞技房卡，2提现推广房卡，3微信红包，4炫钻，5 转账到金币，6 转账到积分</param>
        /// <param name="amount_ori">原始收款金额</param>
        /// <param name="amount">实际支付金额</param>
        /// <param name="charge_fee">手续费费率</param>
        /// <param name="amount_get">实际到账</param>
        /// <param name="pay_type">支付类型 1支付宝 2微信 传 wx_pub实际微信公众号支付</param>
        /// <param name="card_no">提现卡号</param>
        /// <param name="card_username">提现姓名</param>
        /// <param name="card_bankname">提现银行</param>
        /// <param name="code">验证码</param>
        /// <returns></returns>
        public async Task<Pay> createMatchWithdrawBillBattleAsync(int trade_type, decimal amount_ori, decimal amount, int charge_fee, decimal charge_fee_amount, decimal amount_get, string pay_type, string card_no, string card_username, string card_bankname, string code, string idFront, string idBack,string card_phone, bool forceRefresh = false)
        {
            // Builds the same query as createMatchWithdrawBillAsync but sends it to
            // "bill/creatematchwithdrawbattlebill" and appends card_phone as given.
            Pay datas = new Pay();
            if (IsConnected)
            {

                try
                {

                    card_username = WebUtility.UrlEncode(card_username);
                    card_no = WebUtility.UrlEncode(card_no);
                    card_bankname = WebUtility.UrlEncode(card_bankname);
                    idFront = WebUtility.UrlEncode(idFront);
                    idBack = WebUtility.UrlEncode(idBack);

                    Console.WriteLine($"bill/creatematchwithdrawbill?trade_type={trade_type}&amount_ori={amount_ori}&amount={amount}&charge_fee={charge_fee}&amount_get={amount_get}&pay_type={pay_type}");
                    datas = JsonConvert.DeserializeObject<Pay>(await client.GetStringAsync($"bill/creatematchwithdrawbattlebill?trade_type={trade_type}&amount_ori={amount_ori}&amount={amount}&charge_fee={charge_fee}&amount_get={amount_get}&pay_type={pay_type}&card_no={card_no}&card_username={card_username}&card_bankname={card_bankname}&code={code}&idfront={idFront}&idback={idBack}&card_phone={card_phone}"));
                }
                catch (Exception ex)
                {
                    // Only the exception message is printed; the caller still receives the empty
                    // Pay and cannot tell a failure from an offline skip.
                    Console.WriteLine(ex.Message);
                }
            }
            return datas;
        }

        /// <summary>
        /// 推广提现
        /// </summary>
        /// <param name="trade_type">1提现竞技房卡，2提现推广房卡，3微信红包，4炫钻，5 转账到金币，6 转账到积分</param>
        /// <param name="amount_ori">原始收款金额</param>
        /// <param name="amount">实际支付金额</param>
        /// <param name="charge_fee">手续费费率</param>
        /// <param name="amount_get">实际到账</param>
        /// <param name="pay_type">支付类型 1支付宝 2微信 传 wx_pub实际微信公众号支付</param>
        /// <param name="card_no">提现卡号</param>
        /// <param name="card_username">提现姓名</param>
        /// <param name="card_bankname">提现银行</param>
        /// <param name="code">验证码</param>
        /// <returns></returns>
        public async Task<Pay> createMatchPromotionWithdrawBillAsync(int trade_type, decimal amount_ori, decimal amount, int charge_fee, decimal charge_fee_amount, decimal amount_get, string pay_type, string card_no, string card_username, string card_bankname, string code, string idFront, string idBack, bool forceRefresh = false)
        {
            // Same fields and encoding as createMatchWithdrawBillAsync, sent to
            // "bill/creatematchwithdrawpromotion"; failures are swallowed and the empty Pay is
            // returned.
            Pay datas = new Pay();
            if (IsConnected)
            {

                try
                {
                    card_username = WebUtility.UrlEncode(card_username);
                    card_no = WebUtility.UrlEncode(card_no);
                    card_bankname = WebUtility.UrlEncode(card_bankname);
                    idFront = WebUtility.UrlEncode(idFront);
                    idBack = WebUtility.UrlEncode(idBack);
                    
                    Console.WriteLine($"bill/creatematchwithdrawpromotion?trade_type={trade_type}&amount_ori={amount_ori}&amount={amount}&charge_fee={charge_fee}&amount_get={amount_get}&pay_type={pay_type}");
                    datas = JsonConvert.DeserializeObject<Pay>(await client.GetStringAsync($"bill/creatematchwithdrawpromotion?trade_type={trade_type}&amount_ori={amount_ori}&amount={amount}&charge_fee={charge_fee}&amount_get={amount_get}&pay_type={pay_type}&card_no={card_no}&card_username={card_username}&card_bankname={card_bankname}&code={code}&idfront={idFront}&idback={idBack}"));
            }
                catch (Exception)
                {
                }
            }
            return datas;
        }

       
        

        /// <summary>
        /// Unlike the other methods this one does not check IsConnected; when offline the post
        /// fails inside the try and "" is returned.
        /// </summary>
        public async Task<string> PostImageBase64ToServer(string base64)
        {
            string imageUrl = "";

            try
            {
                var Form = new MultipartFormDataContent();
                // The base64 text is URL-encoded with Helper.UrlEncode and sent as the multipart
                // field "img".
                Form.Add(new StringContent(Helper.UrlEncode(base64)), "img");
                var response = await client.PostAsync($"match/uploadimgdata", Form);
                // A non-success status throws here, and the catch below turns it into an empty
                // result.
                response.EnsureSuccessStatusCode();
                var result = await response.Content.ReadAsStringAsync();
                //解析请求数据
                BaseString Result = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(result));
                // The returned string is the data field of the response. If the body parses to
                // null, the NullReferenceException is caught and "" is returned.
                imageUrl = Result.data;
            }
            catch (Exception)
            {
            }

            return imageUrl;
        }
    }
}
