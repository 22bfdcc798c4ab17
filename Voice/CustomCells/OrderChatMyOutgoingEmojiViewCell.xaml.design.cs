/*
 * Builds the cell's visual tree from its XAML at runtime, then stores each named element in a
 * field for the cell's other code.
 */
namespace Voice.CustomCells {
    
    
    /// <summary>
    /// OrderChatMyOutgoingEmojiViewCell
    /// </summary>
    public partial class OrderChatMyOutgoingEmojiViewCell : global::Voice.Controls.ViewCellWithSelectItemBackgroundColor {
        
        private void __InitComponentRuntime() {
            // Must run before the lookups below, because FindByName searches the tree this call
            // creates.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(OrderChatMyOutgoingEmojiViewCell));
            // A name missing from the XAML leaves its field null, and an element of another type
            // makes the cast throw.
            this.RoleName = ((global::Xamarin.Forms.Label)(this.FindByName("RoleName")));
            this.username = ((global::Xamarin.Forms.Label)(this.FindByName("username")));
            this.username2 = ((global::Xamarin.Forms.Label)(this.FindByName("username2")));
            this.chattext = ((global::Xamarin.Forms.Frame)(this.FindByName("chattext")));
            this.gif_m = ((global::FFImageLoading.Forms.CachedImage)(this.FindByName("gif_m")));
            this.gif_wpf = ((global::Voice.Controls.MyGifImage)(this.FindByName("gif_wpf")));
        }
    }
}
