using System;
using Voice.Helpers;
using Voice.Models;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Controls;

namespace Voice.CustomCells{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyChatWelcomeViewCell : ViewCellWithSelectItemBackgroundColor
    {
		/// <summary>
		/// Cell for a user-joined-room chat message; all styling lives in XAML triggers.
		/// </summary>
		public LobbyChatWelcomeViewCell()
		{
			// Required before any named element such as username or RoleName exists.
			InitializeComponent();
		}

		void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// As in the other lobby cells: every tap keeps the lobby alive; system ids and gift
			// notices open no card.
			LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
			var data = (MessageData)((TappedEventArgs)e).Parameter;
			if (!data.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE") && data.User_id > 1000)
			{
				new CardPopPage(data.User_id, this).PopUserCard();
			}
		}
	}
}
