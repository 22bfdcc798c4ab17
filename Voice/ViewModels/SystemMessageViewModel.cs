/*
 * Wraps one system message for display. When the list asks for a cell template, it reads the
 * message's content type to fill MessageTitle, MessageContent and IsShowLink, then returns one of
 * two shared cell templates. Every type named in the switch maps to the coupon-style cell, and any
 * other type falls back to the plain cell. MessageData must be set before getTemplateSelector is
 * called, because the title and link state are derived only there.
 */
using Voice.CustomCells;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using System;
using Xamarin.Forms;
using static Voice.ViewModels.SystemMsgsViewModel;

namespace Voice.ViewModels
{
    /*
     * 系统消息.
     */
    public class SystemMessageViewModel : AbstractCheckedMessageViewModel
    {
        public int _Id { get; set; } = -1;
        /// <summary>
        /// Both templates are static, so every instance hands the list the same two DataTemplate
        /// objects.
        /// </summary>
        static readonly DataTemplate SystemCouponDataMessageTemplate = new DataTemplate(typeof(SystemCouponMessageViewCell));
        static readonly DataTemplate SystemPlainMessageDataTemplate = new DataTemplate(typeof(SystemPlainMessageViewCell));

        /// <summary>
        /// The id goes straight to the base class and nothing else is set here, so MessageData must
        /// be assigned afterwards, as the list view model does with an object initializer.
        /// </summary>
        public SystemMessageViewModel(int MyId) : base(MyId){}

        public string MessageTitle { get; set; }
        public string MessageContent { get; set; }
        /// <summary>
        /// Starts true, so any type that the switch does not turn off keeps the link visible.
        /// </summary>
        private bool _isShowLink = true;
        public bool IsShowLink
        {
            get { return this._isShowLink; }
            set { this.SetProperty(ref this._isShowLink, value); }
        }

        /// <summary>
        /// Besides choosing a template, this overwrites MessageContent and, for most types,
        /// MessageTitle. It writes the link flag through its backing field, which raises no
        /// property-change notification for IsShowLink. Returns null when there is no MessageData.
        /// </summary>
        public override DataTemplate getTemplateSelector()
        {
            if (this.MessageData == null) return null;

            // Content is copied for every type, including the default branch.
            this.MessageContent = this.MessageData.Content.Content;
            switch (this.MessageData.Content.Type)
            {
                case "BODY_TYPE_COUPON":
                    return SystemCouponDataMessageTemplate;
                case "BODY_TYPE_COUPON_SEND":
                    MessageTitle = "收到新的优惠券";
                    return SystemCouponDataMessageTemplate;
                case "BODY_TYPE_REQUEST_GOD_SUCCESS":
                    MessageTitle = "申请大神成功！";
                    return SystemCouponDataMessageTemplate;
                case "BODY_TYPE_REQUEST_GOD_FAIL":
                    MessageTitle = "申请大神失败！";
                    return SystemCouponDataMessageTemplate;
                case "BODY_TYPE_REQUEST_WITHDRAWAL_BEGIN":
                    MessageTitle = "提现申请已提交";
                    return SystemCouponDataMessageTemplate;
                case "BODY_TYPE_REQUEST_WITHDRAWAL_SUCCESS":
                    MessageTitle = "提现成功！";
                    // The success and failure results for withdrawal, refund and recharge hide the
                    // link; the begin cases and the other types leave it as it was.
                    this._isShowLink = false;
                    return SystemCouponDataMessageTemplate;
                case "BODY_TYPE_REQUEST_WITHDRAWAL_FAIL":
                    MessageTitle = "提现失败！";
                    this._isShowLink = false;
                    return SystemCouponDataMessageTemplate;
                case "BODY_TYPE_VIP_UPGRADE":
                    MessageTitle = "VIP等级提升！";
                    return SystemCouponDataMessageTemplate;
                case "BODY_TYPE_NAMING_BIDDING_REMIND":
                    MessageTitle = "冠名竞价提醒";
                    return SystemCouponDataMessageTemplate;
                case "BODY_TYPE_NAMING_BIDDING_SUCCESS":
                    MessageTitle = "冠名成功！";
                    return SystemCouponDataMessageTemplate;
                case "BODY_TYPE_NAMED_SUCCESS":
                    MessageTitle = "获得冠名！";
                    return SystemCouponDataMessageTemplate;
                case "BODY_TYPE_REFUND_BEGIN":
                    MessageTitle = "退款申请已提交";
                    return SystemCouponDataMessageTemplate;
                case "BODY_TYPE_REFUND_SUCCESS":
                    MessageTitle = "退款成功！";
                    this._isShowLink = false;
                    return SystemCouponDataMessageTemplate;
                case "BODY_TYPE_REFUND_FAIL":
                    MessageTitle = "退款失败！";
                    this._isShowLink = false;
                    return SystemCouponDataMessageTemplate;
                case "BODY_TYPE_RECHARGE_SUCCESS":
                    MessageTitle = "充值成功！";
                    this._isShowLink = false;
                    return SystemCouponDataMessageTemplate;
                case "BODY_TYPE_GUILD_INVITE":
                    MessageTitle = "公会邀请！";
                    return SystemCouponDataMessageTemplate;
                case "BODY_TYPE_NOTICE_MESSAGE":
                    // An empty or null Title gives the fixed fallback title, otherwise the
                    // server's Title is used; the link shows only when Link is non-empty.
                    MessageTitle = string.IsNullOrEmpty(MessageData.Content.Title) ? "系统公告" : MessageData.Content.Title;
                    this._isShowLink = !String.IsNullOrEmpty(MessageData.Content.Link);
                    return SystemCouponDataMessageTemplate;
                // The picture and match types take the title verbatim from the content, which may
                // be null; only the match type forces the link back on.
                case "BODY_TYPE_PICTURE_AVATOR_MESSAGE":
                    MessageTitle = MessageData.Content.Title;
                    this._isShowLink = false;
                    return SystemCouponDataMessageTemplate;
                case "BODY_TYPE_PICTURE_PHOTOS_MESSAGE":
                    MessageTitle = MessageData.Content.Title;
                    this._isShowLink = false;
                    return SystemCouponDataMessageTemplate;
                case "BODY_TYPE_MATCH_MESSAGE_INTOGAME":
                    MessageTitle = MessageData.Content.Title;
                    this._isShowLink = true;
                    return SystemCouponDataMessageTemplate;
                // Unknown types get the plain cell and leave MessageTitle and IsShowLink
                // untouched.
                default:
                    return SystemPlainMessageDataTemplate;
            }
        }
    }
}
