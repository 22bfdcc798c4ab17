using FFImageLoading.Forms;
using Voice.Controls;
using Voice.CustomClass;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells {
    /// <summary>
    /// 公聊分享动图消息
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderChatToPublicEmojiViewCell : ViewCellWithSelectItemBackgroundColor {
    }
}
