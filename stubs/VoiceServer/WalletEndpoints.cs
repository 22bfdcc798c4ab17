// bill/... and the wallet's user/... calls: balances, bills, coupons, top-up orders (which stay
// unpaid: no payment service stands behind this server; only a test may mark one paid in the
// Store), the withdrawer's ID, payout accounts and withdrawals.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace VoiceServer
{
    static class WalletEndpoints
    {
        public static void Map(WebApplication app)
        {
            MapVip(app);
            // UserDataData: the balances and counters of the signed-in user.
            app.MapGet("/user/getuserdata", (HttpRequest request, Store store) => Signed(request, store, me => Store.Reply(Data(me.user_id, store))));

            // UserBill: the user's bills, newest first; type 0 all, else that order_type; a page at a time.
            app.MapGet("/user/getuserbill", (int? type, int? pageindex, int? pagesize, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(Page(store.WalletBills.Where(b => b.user_id == me.user_id && (type.GetValueOrDefault() == 0 || b.order_type == type)).OrderByDescending(b => b.create_time), pageindex, pagesize))));

            // UserMoney: the user's withdrawals, newest first.
            app.MapGet("/user/getuserwithdraw", (int? pageindex, int? pagesize, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(Page(store.Withdrawals.Where(w => w.user_id == me.user_id).OrderByDescending(w => w.create_time)
                    .Select(w => new { w.user_id, withdraw_order_id = w.order_id, w.status, type = w.trade_type, w.amount, create_time = DateTimeOffset.FromUnixTimeSeconds(w.create_time).LocalDateTime, bill_desc = "提现", plus_minus = "-" }), pageindex, pagesize))));

            // BaseString: the order id of the user's withdrawal still in progress (status 0), or "".
            app.MapGet("/bill/getuserwithdarw", (HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.Withdrawals.LastOrDefault(w => w.user_id == me.user_id && w.status == 0)?.order_id ?? "")));

            // WithdrawData of one withdrawal (the progress page).
            app.MapGet("/bill/getwithdarw/orderid/{order_id}", (string order_id, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var withdrawal = store.Withdrawals.FirstOrDefault(w => w.user_id == me.user_id && w.order_id == order_id);
                return withdrawal == null ? Store.Reply(null, 0, "订单不存在") : Store.Reply(withdrawal);
            }));

            // UserCoupon: the user's unused coupons not expired that a payment of min reaches.
            app.MapGet("/bill/getvalidcoupon/type/{type:int}/min/{min}", (int type, decimal min, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.Coupons.Where(c => c.user_id == me.user_id && c.status == 0 && c.end_time > DateTime.Now && c.need_money <= min).ToList())));
            app.MapGet("/bill/getcoupon", (int? type, int? pageindex, int? pagesize, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(Page(store.Coupons.Where(c => c.user_id == me.user_id && (type.GetValueOrDefault() == 0 || c.status == type - 1)), pageindex, pagesize))));

            // A top-up order (Pay: data is what the chosen way of paying opens). It stays unpaid.
            app.MapGet("/bill/charge/product_count/{product_count}/credit_type/{credit_type:int}", (decimal product_count, int credit_type, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                if (product_count <= 0)
                    return Store.Reply(null, 0, "充值金额错误");
                var order = new Charge { order_id = "C" + DateTime.Now.ToString("yyyyMMddHHmmss") + store.Charges.Count.ToString("D4"), user_id = me.user_id, amount = product_count, credit_type = credit_type };
                store.Charges.Add(order);
                var self = $"{request.Scheme}://{request.Host}/";
                // WeChat: the mini program that pays (PayLaunchMini); Alipay: its pay page, here on this server; IAP: the order.
                var data = credit_type == 2 ? System.Text.Json.JsonSerializer.Serialize(new { miniprogramType = 0, appid = "", ghid = "", path = "pay?order_id=" + order.order_id })
                    : credit_type == 3 ? self + "bill/alipay/order_id/" + order.order_id : order.order_id;
                return Store.Reply(data);
            }));
            // The Alipay page the phone's browser would open: nothing here takes a payment.
            app.MapGet("/bill/alipay/order_id/{order_id}", (string order_id) => Results.Text("支付宝不可用: 订单 " + order_id + " 未支付"));
            // BaseInt: 1 once the order is paid.
            app.MapGet("/bill/query/order_id/{order_id}", (string order_id, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.Charges.Any(c => c.order_id == order_id && c.user_id == me.user_id && c.paid) ? 1 : 0)));
            // Apple's receipts cannot be checked here: refused.
            app.MapPost("/bill/verifyiap", () => Results.Json(Store.Reply(null, 0, "支付未完成")));

            // BaseString: the operator's texts (withdraw rules, top-up notes) by type, from Store.Texts (key 100 + type).
            app.MapGet("/user/withdrawdesc", (int type, Store store) =>
            {
                lock (store.Gate)
                    return Results.Json(Store.Reply(store.Texts.TryGetValue(100 + type, out var text) ? text : ""));
            });

            // The withdrawer's ID: UserBaseData (isbindcard) and UserIDData.
            app.MapGet("/user/getuseridcard", (HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var id = store.Identities.FirstOrDefault(i => i.user_id == me.user_id);
                return Store.Reply(new { me.user_id, isbindcard = id == null ? 0 : 1, identitycard = id?.identitycard ?? "", identityname = id?.identityname ?? "" });
            }));
            app.MapGet("/user/getUserIdentitycard", (HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.Identities.FirstOrDefault(i => i.user_id == me.user_id) ?? new Identity { user_id = me.user_id, identitycard = "", identityname = "", identycard_front = "", identycard_back = "" })));
            // BaseInt 1: the name, ID number and the photos' addresses are kept (checked by a person later: status 0).
            app.MapGet("/user/updateidenty", (string front, string back, string idname, string idno, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                if (string.IsNullOrEmpty(idname) || string.IsNullOrEmpty(idno))
                    return Store.Reply(0, 0, "请填写身份证信息");
                store.Identities.RemoveAll(i => i.user_id == me.user_id);
                store.Identities.Add(new Identity { user_id = me.user_id, isbindcard = 1, identityname = idname, identitycard = idno, identycard_front = front ?? "", identycard_back = back ?? "" });
                return Store.Reply(1);
            }));

            // Payout accounts (AccountData): list, add (with or without a phone), remove.
            app.MapGet("/bill/getbank", (Store store) =>
            {
                lock (store.Gate)
                    return Results.Json(store.Banks);
            });
            app.MapGet("/user/getuseraccount", (HttpRequest request, Store store) => Signed(request, store, me => Store.Reply(store.Accounts.Where(a => a.user_id == me.user_id).ToList())));
            app.MapGet("/user/updateuseraccount/pay_type/{pay_type:int}/card_no/{card_no}/card_username/{card_username}/card_bankname/{card_bankname}",
                (int pay_type, string card_no, string card_username, string card_bankname, HttpRequest request, Store store) => Signed(request, store, me => AddAccount(me, store, pay_type, card_no, card_username, card_bankname, "")));
            app.MapGet("/user/updateuseraccountphone/pay_type/{pay_type:int}/card_no/{card_no}/card_username/{card_username}/card_bankname/{card_bankname}/card_phone/{card_phone}",
                (int pay_type, string card_no, string card_username, string card_bankname, string card_phone, HttpRequest request, Store store) => Signed(request, store, me => AddAccount(me, store, pay_type, card_no, card_username, card_bankname, card_phone)));
            app.MapGet("/user/deluseraccount", (int accid, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.Accounts.RemoveAll(a => a.user_id == me.user_id && a.acc_id == accid))));

            // BaseString: the order id of the user's withdrawal of that trade_type still in progress, or "-1"; BaseInt: the withdraw fee in percent.
            app.MapGet("/bill/gettypebill/type/{type:int}", (int type, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.Withdrawals.LastOrDefault(w => w.user_id == me.user_id && w.trade_type == type && w.status == 0)?.order_id ?? "-1")));
            app.MapGet("/bill/getwithdrawfeerate", (Store store) =>
            {
                lock (store.Gate)
                    return Results.Json(Store.Reply(store.WithdrawFeeRate));
            });

            // Withdrawals of income to an account (Pay: data is the new order id), with the SMS code
            // last sent to the user's phone: the wallet's (bill/createrefundbill) and the one the
            // phone's wallet opens (bill/creatematchwithdrawbattlebill, trade_type 9; 6 changes it into coins).
            app.MapGet("/bill/createrefundbill", (int trade_type, decimal amount, int charge_fee, decimal amount_get, string pay_type, string card_no, string card_username, string code, HttpRequest request, Store store) =>
                Signed(request, store, me => Withdraw(me, store, trade_type, amount, charge_fee, amount_get, pay_type, card_no, card_username, code)));
            app.MapGet("/bill/creatematchwithdrawbattlebill", (int trade_type, decimal amount, int charge_fee, decimal amount_get, string pay_type, string card_no, string card_username, string code, HttpRequest request, Store store) =>
                Signed(request, store, me => Withdraw(me, store, trade_type, amount, charge_fee, amount_get, pay_type, card_no, card_username, code)));
        }

        static object Withdraw(User me, Store store, int trade_type, decimal amount, int charge_fee, decimal amount_get, string pay_type, string card_no, string card_username, string code)
        {
            var income = store.Incomes.GetValueOrDefault(me.user_id);
            if (amount <= 0 || amount > income)
                return Store.Reply("", -302, "余额不足");
            if (trade_type != 6 && !store.Accounts.Any(a => a.user_id == me.user_id && a.card_no == card_no))
                return Store.Reply("", -303, "请选择提现账户");
            if (string.IsNullOrEmpty(code) || !store.SmsCodes.TryGetValue(me.user_name ?? "", out var sent) || sent != code)
                return Store.Reply("", -301, "验证码错误");
            store.SmsCodes.Remove(me.user_name);
            store.Incomes[me.user_id] = income - amount;
            var withdrawal = new Withdrawal
            {
                order_id = "W" + DateTime.Now.ToString("yyyyMMddHHmmss") + store.Withdrawals.Count.ToString("D4"), user_id = me.user_id, status = 0,
                create_time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), amount_ori = income, amount = amount, amount_get = amount_get, charge_fee = charge_fee,
                trade_type = trade_type, pay_type = trade_type == 6 ? 6 : store.Accounts.First(a => a.user_id == me.user_id && a.card_no == card_no).pay_type,
                card_no = card_no, card_username = card_username, tradeno = "",
            };
            store.Withdrawals.Add(withdrawal);
            if (trade_type == 6)
                store.Balances[me.user_id] = store.Balances.GetValueOrDefault(me.user_id) + amount;
            return Store.Reply(withdrawal.order_id);
        }

        static void MapVip(WebApplication app)
        {
            // BaseInt: the VIP level; UserVip: the whole VIP state (a user never given one has level 0).
            app.MapGet("/user/getuservip", (HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.Vips.FirstOrDefault(v => v.user_id == me.user_id)?.vip_level ?? 0)));
            app.MapGet("/user/getuservipdata", (HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.Vips.FirstOrDefault(v => v.user_id == me.user_id) ?? new Vip { user_id = me.user_id, next_level = 1 })));
        }

        static object Data(int user_id, Store store) => new
        {
            user_id,
            fans_count = store.Follows.Count(f => f.to_user_id == user_id),
            focus_count = store.Follows.Count(f => f.user_id == user_id),
            balance = store.Balances.GetValueOrDefault(user_id),
            balance_income = store.Incomes.GetValueOrDefault(user_id),
            vip_level = store.Vips.FirstOrDefault(v => v.user_id == user_id)?.vip_level ?? 0,
            bill_count = store.WalletBills.Count(b => b.user_id == user_id),
            refund_count = store.Withdrawals.Count(w => w.user_id == user_id),
            deposit_total = store.Charges.Where(c => c.user_id == user_id && c.paid).Sum(c => c.amount),
        };

        static object AddAccount(User me, Store store, int pay_type, string card_no, string card_username, string card_bankname, string card_phone)
        {
            if (string.IsNullOrEmpty(card_no) || string.IsNullOrEmpty(card_username))
                return Store.Reply(0, 0, "请填写账户信息");
            store.Accounts.Add(new PayAccount
            {
                acc_id = store.Accounts.Select(a => a.acc_id).DefaultIfEmpty(0).Max() + 1, user_id = me.user_id, pay_type = pay_type,
                card_no = card_no, card_username = card_username, card_bankname = card_bankname, card_phone = card_phone,
            });
            return Store.Reply(1);
        }

        static List<T> Page<T>(IEnumerable<T> items, int? pageindex, int? pagesize) =>
            items.Skip(pageindex.GetValueOrDefault() * pagesize.GetValueOrDefault(100)).Take(pagesize.GetValueOrDefault(100)).ToList();

        // Answers for the signed-in user only, under the Store's lock.
        static IResult Signed(HttpRequest request, Store store, Func<User, object> answer)
        {
            lock (store.Gate)
            {
                var me = UserEndpoints.UserOf(request, store);
                return Results.Json(me == null ? Store.Reply(null, -1, "请重新登录") : answer(me));
            }
        }
    }

    // UserBillData: a line of the user's bill (order_type 1 top-up, 2 spending).
    public class WalletBill
    {
        public int user_id { get; set; }
        public string order_id { get; set; }
        public int credit_type { get; set; }
        public int charge_type { get; set; }
        public int order_type { get; set; }
        public decimal amount { get; set; }
        public DateTime create_time { get; set; }
        public string product_name { get; set; }
        public int product_count { get; set; }
        public string bill_desc { get; set; }
        public string plus_minus { get; set; }
    }

    // A top-up order; paid only when a test sets it.
    public class Charge
    {
        public string order_id { get; set; }
        public int user_id { get; set; }
        public decimal amount { get; set; }
        public int credit_type { get; set; }
        public bool paid { get; set; }
    }

    // UserCouponData.
    public class Coupon
    {
        public int id { get; set; }
        public int user_id { get; set; }
        public string coupon_id { get; set; }
        public string coupon_name { get; set; }
        public int status { get; set; }
        public int type { get; set; }
        public decimal money { get; set; }
        public decimal need_money { get; set; }
        public DateTime begin_time { get; set; }
        public DateTime end_time { get; set; }
        public int hobby_id { get; set; }
        public int display_type { get; set; }
        public string desc { get; set; }
    }

    // UserIDData: the withdrawer's ID.
    public class Identity
    {
        public int user_id { get; set; }
        public int isbindcard { get; set; }
        public string identitycard { get; set; }
        public string identityname { get; set; }
        public string identycard_front { get; set; }
        public string identycard_back { get; set; }
        public int identity_status { get; set; }
    }

    // AccountData: a payout account (pay_type 1 bank card, 2 Alipay).
    public class PayAccount
    {
        public int acc_id { get; set; }
        public int user_id { get; set; }
        public int pay_type { get; set; }
        public string card_username { get; set; }
        public string card_no { get; set; }
        public string card_bankname { get; set; }
        public string card_phone { get; set; }
    }

    // WithdrawData: a withdrawal (status 0 in progress).
    public class Withdrawal
    {
        public string order_id { get; set; }
        public int status { get; set; }
        public int user_id { get; set; }
        public int create_time { get; set; }
        public decimal amount_ori { get; set; }
        public decimal amount { get; set; }
        public decimal amount_get { get; set; }
        public int charge_fee { get; set; }
        public int trade_type { get; set; }
        public int pay_type { get; set; }
        public string card_no { get; set; }
        public string card_username { get; set; }
        public string tradeno { get; set; }
    }

    // Bank (bill/getbank): a bank the app lists.
    public class BankName
    {
        public string shortname { get; set; }
        public string bankname { get; set; }
    }

    // UserVipData: a user's VIP level and the spending that reaches the next.
    public class Vip
    {
        public int user_id { get; set; }
        public int vip_level { get; set; }
        public int cur_level { get; set; }
        public decimal cur_level_need { get; set; }
        public int next_level { get; set; }
        public decimal next_level_need { get; set; }
        public decimal consume_total { get; set; }
    }
}
