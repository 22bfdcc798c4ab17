/*
 * Presents an incoming private-chat message as a list cell. Height measurements from the emoji
 * label pass through GetTextBoxHeight to whatever callback the owner assigns to
 * GetViewCellTextBoxHeight. Tapping the sender's avatar opens that user's AboutMePage, and the
 * copy menu command puts the message text on the clipboard.
 */
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Views;
using Voice.ViewModels;

namespace Voice.CustomCellsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateChatImcomingViewCell : ViewCell
    {
        #region 初始化
        public PrivateChatImcomingViewCell()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because Label_Emoji is created there; after
            // it, the label's height reports reach this cell.
            Label_Emoji.GetTextBoxHeight = GetTextBoxHeight;
        }

        #endregion

        #region 自适应大小
        public System.Action<double> GetViewCellTextBoxHeight;
        public int RowWordCount = 32;//一行32个字

        /// <summary>
        /// 告诉Emoji获得行的高度
        /// </summary>
        /// <param name="ActualHeight"></param>
        public void GetTextBoxHeight(double ActualHeight)
        {
            // With no listener assigned, the height is simply dropped instead of throwing.
            if (GetViewCellTextBoxHeight != null)
            {
                GetViewCellTextBoxHeight(ActualHeight);//触发事件回调
            }
        }


        //对方头像点击跳转
        private void User_Tapped(object sender, System.EventArgs e)
        {
            // The tap parameter must be a MessageData; any other type makes this cast throw.
            var tapped = (Models.MessageData)((TappedEventArgs)e).Parameter;
            _ = App.Current.MainPage.Navigation.PushAsync(new AboutMePage(tapped.User_id));
        }




        #endregion

        #region 文字菜单 删除 复制 重新发送

        public ICommand MenuItemToChatDeleteCommand => new Command(async (arg) => await MenuItemToChatDelete(arg));
        public async System.Threading.Tasks.Task MenuItemToChatDelete(object arg)
        {
            var obj = arg as PrivateChatMessageViewModel;
        }

        /// <summary>
        /// Each read of this property builds a new Command.
        /// </summary>
        public ICommand MenuItemToChatCopyCommand => new Command(async (arg) => await MenuItemToChatCopy(arg));
        public async System.Threading.Tasks.Task MenuItemToChatCopy(object arg)
        {
            var obj = arg as PrivateChatMessageViewModel;
            // A null argument or one that is not a PrivateChatMessageViewModel is ignored.
            if (obj == null)
            {
                return;
            }
            await Clipboard.SetTextAsync(obj.MessageData.Content.Content);
        }

        public ICommand MenuItemToChatSendAgainCommand => new Command(async (arg) => await MenuItemToChatSendAgain(arg));

        /// <summary>
        /// 重新发送
        /// </summary>
        public async System.Threading.Tasks.Task MenuItemToChatSendAgain(object arg)
        {
        }
        #endregion



    }






}
