// bill/... and the wallet's user/... calls: balances, bills, coupons, top-up orders (which stay
// unpaid: no payment service stands behind this server; only a test may mark one paid in the
// Store), the withdrawer's ID, payout accounts and withdrawals.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static VoiceServer.UserEndpoints;

namespace VoiceServer
{
    static class WalletEndpoints
    {
        public static void Map(WebApplication app)
        {
            MapVip(app);
            MapDressUp(app);
            MapNaming(app);
            // UserDataData: the balances and counters of the signed-in user.
            app.MapGet("/user/getuserdata", (HttpRequest request, Store store) => Signed(request, store, me => Store.Reply(Data(me.user_id, store))));

            // UserBill: the user's bills, newest first; type 0 all, else that order_type; a page at a time.
            app.MapGet("/user/getuserbill", (int? type, int? pageindex, int? pagesize, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(Page(store.WalletBills.Where(b => b.user_id == me.user_id && (type.GetValueOrDefault() == 0 || b.order_type == type)).OrderByDescending(b => b.create_time), pageindex, pagesize))));

            // UserBill: the user's income lines (EarningsPage), newest first; type 0 all, 1 orders completed, 2 gifts received.
            app.MapGet("/user/getuserbillearn", (int? type, int? pageindex, int? pagesize, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(Page(store.Earnings.Where(b => b.user_id == me.user_id && (type.GetValueOrDefault() == 0 || b.order_type == type)).OrderByDescending(b => b.create_time), pageindex, pagesize))));

            // UserMoney: the user's withdrawals, newest first; a row names a refund (trade_type 2) 退款 and shows the amount taken (plus_minus).
            app.MapGet("/user/getuserwithdraw", (int? pageindex, int? pagesize, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(Page(store.Withdrawals.Where(w => w.user_id == me.user_id).OrderByDescending(w => w.create_time)
                    .Select(w => new { w.user_id, withdraw_order_id = w.order_id, w.status, type = w.trade_type, w.amount, create_time = DateTimeOffset.FromUnixTimeSeconds(w.create_time).LocalDateTime,
                        bill_desc = w.trade_type == 2 ? "退款" : "提现", plus_minus = "-" + w.amount }), pageindex, pagesize))));

            // BaseString: the order id of the user's withdrawal still in progress (status -3 submitted, 0 audited), or "".
            app.MapGet("/bill/getuserwithdarw", (HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.Withdrawals.LastOrDefault(w => w.user_id == me.user_id && w.status <= 0)?.order_id ?? "")));

            // WithdrawData of one withdrawal (the progress page).
            app.MapGet("/bill/getwithdarw/orderid/{order_id}", (string order_id, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var withdrawal = store.Withdrawals.FirstOrDefault(w => w.user_id == me.user_id && w.order_id == order_id);
                return withdrawal == null ? Store.Reply(null, 0, "订单不存在") : Store.Reply(withdrawal);
            }));

            // UserCoupon: the user's unused coupons not expired that a payment of min reaches.
            app.MapGet("/bill/getvalidcoupon/type/{type:int}/min/{min}", (int type, decimal min, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.Coupons.Where(c => c.ValidFor(me.user_id, min)).ToList())));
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
            // BaseInt: 0 while the user may still take the activity's offer (102: the first top-up, until one is paid), else 1.
            app.MapGet("/user/checkactivity", (int actid, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(actid == 102 && store.Charges.Any(c => c.user_id == me.user_id && c.paid) ? 1 : 0)));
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
                    return Results.Json(store.Banks.Select(b => new { b.shortname, b.bankname }).ToList());
            });
            // The bank-card lookup (App.BankCardInfoUrl points here; BankInfo): the bank whose card numbers begin with
            // the card's prefix (the operator's banks' bins); validated "false" when no bank has it.
            app.MapGet("/", (string cardNo, Store store) =>
            {
                lock (store.Gate)
                {
                    var bank = store.Banks.FirstOrDefault(b => b.bins.Any(bin => (cardNo ?? "").StartsWith(bin)));
                    return Results.Json(bank == null
                        ? new { bank = "", cardType = "", key = cardNo ?? "", messages = new[] { "CARD_BIN_NOT_MATCH" }, stat = "ok", validated = "false" }
                        : new { bank = bank.shortname, cardType = "DC", key = cardNo, messages = new string[0], stat = "ok", validated = "true" });
                }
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
                Store.Reply(store.Withdrawals.LastOrDefault(w => w.user_id == me.user_id && w.trade_type == type && w.status <= 0)?.order_id ?? "-1")));
            app.MapGet("/bill/getwithdrawfeerate", (Store store) =>
            {
                lock (store.Gate)
                    return Results.Json(Store.Reply(store.WithdrawFeeRate));
            });

            // Withdrawals of income (a refund: of the balance) to an account (Pay: data is the new order id), with the SMS code
            // last sent to the user's phone: the wallet's (bill/createrefundbill), the tournament
            // promotion's (bill/creatematchwithdrawbill) and the one the phone's wallet opens
            // (bill/creatematchwithdrawbattlebill, trade_type 9; 6 changes it into coins).
            foreach (var path in new[] { "/bill/createrefundbill", "/bill/creatematchwithdrawbill", "/bill/creatematchwithdrawbattlebill" })
                app.MapGet(path, (int trade_type, decimal amount, int charge_fee, decimal amount_get, string pay_type, string card_no, string card_username, string code, HttpRequest request, Store store) =>
                    Signed(request, store, me => Withdraw(me, store, trade_type, amount, charge_fee, amount_get, pay_type, card_no, card_username, code)));
        }

        static object Withdraw(User me, Store store, int trade_type, decimal amount, int charge_fee, decimal amount_get, string pay_type, string card_no, string card_username, string code)
        {
            // trade_type 2: the refund form's (TextAccountPage) refund of the coin balance to the account it
            // types; its SMS code was checked before the form (PhoneVerifyPage, user/checkpaycode).
            var refund = trade_type == 2;
            var wallet = refund ? store.Balances : store.Incomes;
            var held = wallet.GetValueOrDefault(me.user_id);
            if (amount <= 0 || amount > held)
                return Store.Reply("", -302, "余额不足");
            if (trade_type != 6 && !refund && !store.Accounts.Any(a => a.user_id == me.user_id && a.card_no == card_no))
                return Store.Reply("", -303, "请选择提现账户");
            if (!refund && (string.IsNullOrEmpty(code) || !store.SmsCodes.TryGetValue(me.user_name ?? "", out var sent) || sent != code))
                return Store.Reply("", -301, "验证码错误");
            store.SmsCodes.Remove(me.user_name);
            wallet[me.user_id] = held - amount;
            var withdrawal = new Withdrawal
            {
                order_id = "W" + DateTime.Now.ToString("yyyyMMddHHmmss") + store.Withdrawals.Count.ToString("D4"), user_id = me.user_id, status = -3,
                create_time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), amount_ori = held, amount = amount, amount_get = amount_get, charge_fee = charge_fee,
                trade_type = trade_type, pay_type = trade_type == 6 ? 6 : refund ? (pay_type == "支付宝" ? 1 : 2) : store.Accounts.First(a => a.user_id == me.user_id && a.card_no == card_no).pay_type,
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
            app.MapGet("/user/getuservip", (HttpRequest request, Store store) => Signed(request, store, me => Store.Reply(VipOf(me.user_id, store).vip_level)));
            app.MapGet("/user/getuservipdata", (HttpRequest request, Store store) => Signed(request, store, me => Store.Reply(VipOf(me.user_id, store))));
        }

        static void MapDressUp(WebApplication app)
        {
            // UserFrameType: the frames on offer, by group (every group present, empty when it has none).
            app.MapGet("/user/getframes", (HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(new[] { "headgod", "headvip", "headchip", "cardgod", "cardvip", "cardchip", "popvip", "popgod", "entervip", "entergod" }
                    .ToDictionary(g => g, g => store.Frames.Where(f => f.group == g).ToList()))));
            // Base: the frame put in use, kept on the user (user/getuserinfo returns it).
            app.MapGet("/user/setheadframe", (string frameurl, HttpRequest request, Store store) => Signed(request, store, me => SetFrame(frameurl, url => me.head_frame = url)));
            app.MapGet("/user/setcardframe", (string frameurl, HttpRequest request, Store store) => Signed(request, store, me => SetFrame(frameurl, url => me.card_frame = url)));
            app.MapGet("/user/setenterframe", (string frameurl, HttpRequest request, Store store) => Signed(request, store, me => SetFrame(frameurl, url => me.enter_frame = url)));
            app.MapGet("/user/setpopframe", (string frameurl, HttpRequest request, Store store) => Signed(request, store, me => SetFrame(frameurl, url => me.pop_frame = url)));
        }

        static void MapNaming(WebApplication app)
        {
            // UserInfo of another user (the named user on the naming pages).
            app.MapGet("/user/getuserinfo/userid/{userid:int}", (int userid, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var user = store.Users.FirstOrDefault(u => u.user_id == userid);
                return user == null ? Store.Reply(null, 0, "用户不存在") : Store.Reply(user);
            }));
            // Product: the naming packages (5) or the markups (6) on offer.
            app.MapGet("/naming/getsetting/product_type/{product_type:int}", (int product_type, Store store) =>
            {
                lock (store.Gate)
                    return Results.Json(Store.Reply(store.NamingProducts.Where(p => p.product_type == product_type).OrderBy(p => p.product_owntype).ThenBy(p => p.product_cost).ToList()));
            });
            // Naming: the running naming of a user (0: the signed-in user), if any.
            app.MapGet("/naming/benaming/user_id/{user_id:int}", (int user_id, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.Namings.Where(n => n.naming_user_id == (user_id == 0 ? me.user_id : user_id) && n.naming_status == 0).Select(n => NamingItem(n, store)).ToList())));
            // Naming: the running namings the user has bid on (of one named user when naming_user_id is given).
            app.MapGet("/naming/naming/type/{type:int}/naming_user_id/{naming_user_id:int}/naming_status/{naming_status:int}/pageindex/{pageindex:int}/pagesize/{pagesize:int}",
                (int type, int naming_user_id, int naming_status, int pageindex, int pagesize, HttpRequest request, Store store) => Signed(request, store, me =>
                    Store.Reply(Page(store.Namings.Where(n => n.naming_status == naming_status && (naming_user_id == 0 || n.naming_user_id == naming_user_id)
                        && store.NamingBids.Any(b => b.naming_id == n.naming_id && b.user_id == me.user_id && b.paid)).Select(n => NamingItem(n, store)), pageindex, pagesize))));
            // Naming with count: the ended namings the user held (mynaminghistory) or was named by (benaminghistory).
            app.MapGet("/naming/mynaminghistory/type/{type:int}/pageindex/{pageindex:int}/pagesize/{pagesize:int}", (int type, int pageindex, int pagesize, HttpRequest request, Store store) => Signed(request, store, me =>
                History(store, n => n.lead_user_id == me.user_id, pageindex, pagesize)));
            app.MapGet("/naming/benaminghistory/type/{type:int}/pageindex/{pageindex:int}/pagesize/{pagesize:int}", (int type, int pageindex, int pagesize, HttpRequest request, Store store) => Signed(request, store, me =>
                History(store, n => n.naming_user_id == me.user_id, pageindex, pagesize)));
            // NamingList: a naming and its paid bids, highest first.
            app.MapGet("/naming/naminglist/naming_id/{naming_id:int}/naming_status/{naming_status:int}/pageindex/{pageindex:int}/pagesize/{pagesize:int}",
                (int naming_id, int naming_status, int pageindex, int pagesize, HttpRequest request, Store store) => Signed(request, store, me =>
                {
                    var naming = store.Namings.FirstOrDefault(n => n.naming_id == naming_id);
                    if (naming == null)
                        return Store.Reply(null, 0, "冠名不存在");
                    var bids = store.NamingBids.Where(b => b.naming_id == naming_id && b.paid).OrderByDescending(b => b.money);
                    return Store.Reply(new { naming_info = NamingItem(naming, store), naming_list = Page(bids.Select(b => BidItem(b, naming)), pageindex, pagesize) });
                }));
            // Pay: a bid on a user's naming. It must beat the lead bid (else code -32). Paid from the
            // balance (credit_type 1) it takes the lead at once; any other way makes an order that
            // stays unpaid (data: this server's Alipay page, or the order id) and no naming.
            app.MapGet("/naming/namingbill/nick_name/{nick_name}/naming_user_id/{naming_user_id:int}/naming_nick_name/{naming_nick_name}/naming_type/{naming_type:int}/money/{money}/credit_type/{credit_type:int}/anonymous/{anonymous:int}",
                (int naming_user_id, int naming_type, decimal money, int credit_type, int anonymous, HttpRequest request, Store store) => Signed(request, store, me =>
                {
                    var named = store.Users.FirstOrDefault(u => u.user_id == naming_user_id);
                    if (named == null || money <= 0)
                        return Store.Reply("", 0, "冠名信息错误");
                    var naming = store.Namings.FirstOrDefault(n => n.naming_user_id == naming_user_id && n.naming_status == 0);
                    if (naming != null && money <= naming.lead_money)
                        return Store.Reply("", -32, "已有更高出价");
                    if (credit_type == 1 && store.Balances.GetValueOrDefault(me.user_id) < money)
                        return Store.Reply("", -302, "余额不足");
                    var bid = new NamingBid
                    {
                        naming_bill_no = "N" + DateTime.Now.ToString("yyyyMMddHHmmss") + store.NamingBids.Count.ToString("D4"), naming_id = naming?.naming_id ?? 0, user_id = me.user_id, user_nick_name = me.nick_name,
                        naming_type = naming_type, money = money, credit_type = credit_type, anonymous = anonymous, create_time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                    };
                    store.NamingBids.Add(bid);
                    if (credit_type != 1)
                        return Store.Reply(credit_type == 3 ? $"{request.Scheme}://{request.Host}/bill/alipay/order_id/{bid.naming_bill_no}" : bid.naming_bill_no);
                    // A user's naming exists from the first paid bid on.
                    if (naming == null)
                    {
                        naming = new NamingState { naming_id = store.Namings.Count + 1, naming_user_id = naming_user_id, create_time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
                        store.Namings.Add(naming);
                    }
                    bid.naming_id = naming.naming_id;
                    store.Balances[me.user_id] -= money;
                    store.WalletBills.Add(new WalletBill { user_id = me.user_id, order_id = bid.naming_bill_no, order_type = 2, credit_type = 1, amount = money, create_time = DateTime.Now, bill_desc = "冠名" + named.nick_name, plus_minus = "-" + money });
                    bid.paid = true;
                    (naming.lead_user_id, naming.lead_money, naming.naming_type, naming.anonymous) = (me.user_id, money, naming_type, anonymous);
                    return Store.Reply(bid.naming_bill_no);
                }));
        }

        static object History(Store store, Func<NamingState, bool> whose, int pageindex, int pagesize)
        {
            var ended = store.Namings.Where(n => n.naming_status == 1 && whose(n)).ToList();
            return new { timestamp = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), code = 1, msg = "", count = ended.Count, data = Page(ended.Select(n => NamingItem(n, store)), pageindex, pagesize) };
        }

        // NamingDataItem of a naming: the named user and the lead bid.
        static object NamingItem(NamingState n, Store store)
        {
            var named = store.Users.FirstOrDefault(u => u.user_id == n.naming_user_id);
            var lead = store.Users.FirstOrDefault(u => u.user_id == n.lead_user_id);
            return new
            {
                n.naming_id, naming_user_id = n.naming_user_id.ToString(), naming_nick_name = named?.nick_name, named?.avatar_url, birthdate = named?.birthdate ?? 0, sexuality = named?.sexuality ?? 0,
                n.naming_type, naming_status = n.naming_status.ToString(), anonymous = n.anonymous.ToString(), money = n.lead_money.ToString(), n.create_time,
                n.lead_user_id, lead_user_nick_name = lead?.nick_name, n.lead_money,
                user_id = n.lead_user_id.ToString(), user_nick_name = lead?.nick_name,
            };
        }

        static object BidItem(NamingBid b, NamingState n) => new
        {
            b.naming_id, user_id = b.user_id.ToString(), b.user_nick_name, naming_user_id = n.naming_user_id.ToString(),
            b.naming_type, b.naming_bill_no, anonymous = b.anonymous.ToString(), money = b.money.ToString("F2"), b.create_time,
        };

        /// <summary>The user's VIP state: the one set for them, else worked out from what they spent (paid orders not cancelled,
        /// whose bill lines count no more; gifts, namings) against the operator's levels (the amount each needs).</summary>
        public static Vip VipOf(int user_id, Store store)
        {
            var set = store.Vips.FirstOrDefault(v => v.user_id == user_id);
            if (set != null)
                return set;
            var spent = store.Bills.Where(b => b.user_id == user_id && b.status_name != "PayNoPay" && b.status_name != "PayCancle").Sum(b => b.amount_real)
                + store.WalletBills.Where(b => b.user_id == user_id && b.order_type == 2 && !store.Bills.Any(o => o.order_id == b.order_id)).Sum(b => b.amount);
            var levels = store.VipLevels.OrderBy(l => l.need).ToList();
            var cur = levels.LastOrDefault(l => l.need <= spent) ?? new VipLevel();
            var next = levels.FirstOrDefault(l => l.need > spent) ?? cur;
            return new Vip
            {
                user_id = user_id, vip_level = cur.level, cur_level = cur.level, cur_level_need = cur.need, next_level = next.level, next_level_need = next.need, consume_total = spent,
                progress_bar = next.need > cur.need ? Math.Round((spent - cur.need) / (next.need - cur.need), 2) : 1,
            };
        }

        /// <summary>A gift's bills: the sender's spending line and each receiver's income line (EarningsPage 礼物收入).</summary>
        public static void GiftBills(Store store, User from, IEnumerable<int> to, Gift gift, int count)
        {
            var each = gift.product_cost * count;
            var now = DateTime.Now;
            foreach (var id in to)
            {
                store.WalletBills.Add(new WalletBill { user_id = from.user_id, order_type = 2, credit_type = 1, amount = each, create_time = now, product_name = gift.product_name, product_count = count, bill_desc = "赠送礼物：" + gift.product_name, plus_minus = "-" + each });
                store.Earnings.Add(new WalletBill { user_id = id, order_type = 2, credit_type = 1, amount = each, create_time = now, product_name = gift.product_name, product_count = count, bill_desc = "礼物收入：" + gift.product_name, plus_minus = "+" + each });
            }
        }

        static object SetFrame(string frameurl, Action<string> keep)
        {
            if (string.IsNullOrEmpty(frameurl))
                return Store.Reply(null, 0, "请选择装扮");
            keep(frameurl);
            return Store.Reply(null);
        }

        static object Data(int user_id, Store store) => new
        {
            user_id,
            fans_count = store.Follows.Count(f => f.to_user_id == user_id),
            focus_count = store.Follows.Count(f => f.user_id == user_id),
            balance = store.Balances.GetValueOrDefault(user_id),
            balance_income = store.Incomes.GetValueOrDefault(user_id),
            vip_level = VipOf(user_id, store).vip_level,
            bill_count = store.WalletBills.Count(b => b.user_id == user_id),
            refund_count = store.Withdrawals.Count(w => w.user_id == user_id),
            deposit_total = store.Charges.Where(c => c.user_id == user_id && c.paid).Sum(c => c.amount),
            // In yuan with two decimals (the promotion withdraw page reads the whole part before the '.').
            match_promotion_balance = store.MatchPromotionBalances.GetValueOrDefault(user_id) + 0.00m,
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

    // UserCouponData: status 0 unused, 1 used (an order paid with it).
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

        /// <summary>The user's own coupon, unused and not expired, that a payment of min reaches.</summary>
        public bool ValidFor(int user_id, decimal min) => this.user_id == user_id && status == 0 && end_time > DateTime.Now && need_money <= min;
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

    // WithdrawData: a withdrawal (status -3 submitted, 0 audited, 1 paid: WithdrawDepositSliderPage's steps).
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
        /// <summary>How its card numbers begin (the card lookup), not listed.</summary>
        public List<string> bins { get; set; } = new List<string>();
    }

    // UserFrameData: a dress-up frame on offer; group is the list of UserFrameType that holds it.
    public class DressUpFrame
    {
        [System.Text.Json.Serialization.JsonIgnore]
        public string group { get; set; }
        /// <summary>Read from the operator's file, never sent.</summary>
        [System.Text.Json.Serialization.JsonInclude, System.Text.Json.Serialization.JsonPropertyName("group"),
         System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
        string GroupRead { get => null; set => group = value; }
        public int product_id { get; set; }
        public string product_name { get; set; }
        public int product_type { get; set; }
        public string product_img { get; set; }
        public string product_swf { get; set; }
        public decimal product_cost { get; set; }
        public int product_usetype { get; set; }
        public int product_vip { get; set; }
        public int product_owntype { get; set; }
        public string product_desc { get; set; }
        public string product_count { get; set; }
    }

    // ProductData: a naming package (product_type 5, product_owntype the naming type) or markup (6, product_cost a rate).
    public class NamingProduct
    {
        public int product_id { get; set; }
        public string product_name { get; set; }
        public int product_type { get; set; }
        public string product_img { get; set; }
        public decimal product_cost { get; set; }
        public int product_owntype { get; set; }
        public string product_desc { get; set; }
    }

    // A named user's naming: status 0 running, 1 ended; the lead bid.
    public class NamingState
    {
        public int naming_id { get; set; }
        public int naming_user_id { get; set; }
        public int naming_type { get; set; }
        public int naming_status { get; set; }
        public int create_time { get; set; }
        public int lead_user_id { get; set; }
        public decimal lead_money { get; set; }
        public int anonymous { get; set; }
    }

    // A bid on a naming; paid once taken from the balance.
    public class NamingBid
    {
        public string naming_bill_no { get; set; }
        public int naming_id { get; set; }
        public int user_id { get; set; }
        public string user_nick_name { get; set; }
        public int naming_type { get; set; }
        public decimal money { get; set; }
        public int credit_type { get; set; }
        public int anonymous { get; set; }
        public int create_time { get; set; }
        public bool paid { get; set; }
    }

    // A VIP level of the operator's and the spending that reaches it.
    public class VipLevel
    {
        public int level { get; set; }
        public decimal need { get; set; }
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
        public decimal progress_bar { get; set; }
    }
}
