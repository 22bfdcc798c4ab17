  /*
   * Acts as a chat list cell for appointment messages, turning refuse and agree taps into calls on
   * the hosting ChatPage. Each handler drops rapid repeat taps and null messages, then climbs the
   * parent chain to reach the page and passes it the message.
   */
  using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Voice.Helpers;
using Voice.Models;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateChatAppointCSViewCell : ViewCell
    {
        public PrivateChatAppointCSViewCell()
        {
            InitializeComponent();
        }

        #region 拒绝申请
        /// <summary>
        /// The getter builds a new Command on every read, and the bound MessageData arrives as the
        /// command parameter.
        /// </summary>
        public System.Windows.Input.ICommand CsRefuseAppointOrderClickCommand => new Command<MessageData>(async (arg) => await CsRefuseAppointOrderClick(arg));
        private async Task CsRefuseAppointOrderClick(MessageData message)
        {
            // Returns early when Helper.IsFastClick(400) reports a tap too soon after the previous
            // one.
            if (Helper.IsFastClick(400))
            {
                return;
            }

            if (message == null)
            {
                return;
            }
            // Requires the cell to sit in a ListView exactly three parents below a ChatPage; any
            // other layout makes these casts throw.
            var ParentPage = (Views.ChatPage)((ListView)this.Parent).Parent.Parent.Parent;
            ParentPage.CsRefuseAppointOrderClick(message);
        }
        #endregion

        #region 同意申请
        public System.Windows.Input.ICommand CsAgreeAppointOrderClickCommand => new Command<MessageData>(async (arg) => await CsAgreeAppointOrderClick(arg));
        private async Task CsAgreeAppointOrderClick(MessageData message)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            if (message == null)
            {
                return;
            }
            // Uses the same parent chain as the refuse handler, so a layout change must update
            // both.
            var ParentPage = (Views.ChatPage)((ListView)this.Parent).Parent.Parent.Parent;
            ParentPage.CsAgreeAppointOrderClick(message);
        }
        #endregion

    }
}
