using System;

namespace Voice.Interface
{
    /// <summary>
    /// SMS短信、微信好友，朋友圈，微博，QQ，QQ空间，邮箱的分享
    /// </summary>
    public interface IShareToFriends
    {
        /// <summary>
        /// 微博分享和QQ分享 目前必须打开图片 图片一定要是http的
        /// </summary>
        /// <param name="Title">主题</param>
        /// <param name="TitleUrl">标题链接</param>
        /// <param name="ShareText">分享的内容</param>
        /// <param name="imageUrl">图片地址</param>
        /// <param name="imageClickUrl">分享点击后的链接地址</param>
        /// <param name="showContentEdit">是否显示编辑框</param>
        void ShowShareUI(string Title, string TitleUrl, string ShareText, string imageUrl, string imageClickUrl, string platformToShare, bool showContentEdit);
        /// <summary>
        /// Reports a success flag and a text for each share. platformToShare selects the target
        /// among those listed above.
        /// </summary>
        event Action<bool, string> ShareBackEvent;
    }
}
