/*
 * Chat cell for incoming messages that relays a measured text height to an owner-assigned callback
 * and, when the avatar is tapped, opens a user card popup for the sender, except for gift messages
 * or sender ids of 1000 or below.
 */
using Newtonsoft.Json;
using System;
using Voice.Models;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderChatMyImcomingViewCell : Controls.ViewCellWithSelectItemBackgroundColor
    {
        /// <summary>
        /// Left null until the owner assigns it; heights reported meanwhile are dropped.
        /// </summary>
        public Action<double> GetViewCellTextBoxHeight;

        public OrderChatMyImcomingViewCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 获取 ViewCell TetBox 高度
        /// </summary>
        /// <param name="ActualHeight"></param>
        public void GetTextBoxHeight(double ActualHeight)
        {
            if (GetViewCellTextBoxHeight != null)
                GetViewCellTextBoxHeight(ActualHeight);
        }

        /// <summary>
        /// 用户头像手势触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tap parameter must be a MessageData, otherwise this cast throws.
            MessageData mMessageData = (MessageData)((TappedEventArgs)e).Parameter;

            if (!mMessageData.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
            {
                var userid = mMessageData.User_id;
                if (userid > 1000)
                {
                    // The cell itself is handed to the popup with the sender id.
                    var user_info = new CardPopPage(int.Parse(mMessageData.User_id.ToString()), this);

                    user_info.PopUserCard();

                }
            }


        }
    }
}
