/*
 * A chat-message list cell that passes a measured text height on to an optional callback and, when
 * tapped, opens a user card popup for non-gift messages whose user id exceeds 1000.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Voice.Controls;

namespace Voice.CustomCells
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OrderChatFromPublicViewCell : ViewCellWithSelectItemBackgroundColor
	{
		public int RowWordCount = 34;

		public Action<double> GetViewCellTextBoxHeight;

		public OrderChatFromPublicViewCell()
		{
			InitializeComponent();
		}

		public void GetTextBoxHeight(double ActualHeight)
		{
            // Without a subscriber the height is simply dropped.
            if (this.GetViewCellTextBoxHeight != null)
            {
				this.GetViewCellTextBoxHeight(ActualHeight);
            }
		}

		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// The tap parameter must be a MessageData, or the cast throws.
			var content = (MessageData)((TappedEventArgs)e).Parameter;
			if (!content.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
			{
				if (content.User_id > 1000)
				{
					var CardPage = new CardPopPage(int.Parse(content.User_id.ToString()), this);
					CardPage.PopUserCard();
				}
			}
		}
	}
}
