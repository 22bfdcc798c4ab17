/*
 * A list cell that loads its XAML layout and, when the user element is tapped, opens an
 * AboutMePage for the sender of the bound message.
 */
using System;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCellsWPF
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class PrivateChatImcomingEmojiViewCell : global::Xamarin.Forms.ViewCell
    {
        public PrivateChatImcomingEmojiViewCell()
        {
            InitializeComponent();
        }
        private void User_Tapped(object sender, EventArgs e)
        {
            // The tap gesture's CommandParameter must be a MessageData; any other value throws
            // InvalidCastException here.
            MessageData messageArgs = (MessageData)((TappedEventArgs)e).Parameter;
            // PushAsync is not awaited, so the handler returns before navigation finishes.
            Application.Current.MainPage.Navigation.PushAsync(new Views.AboutMePage(messageArgs.User_id));
        }
    }
}
