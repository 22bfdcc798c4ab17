/*
 * A chat cell that, when bound to a number-emoji message, waits three seconds and then shows the
 * content's Gift_extra in one of two image views chosen by platform. Tapping opens a user card for
 * non-gift messages whose user id is above 1000.
 */
using System;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using Voice.Controls;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderChatMyImcoingEmojiViewCell : ViewCellWithSelectItemBackgroundColor
    {
        public OrderChatMyImcoingEmojiViewCell()
        {
            InitializeComponent();
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext != null)
            {
                var viewModel = (OrderChatMessageViewModel)this.BindingContext;
                var messageData = viewModel.MessageData;
                if (messageData.Content.Type.Equals("BODY_TYPE_NUMBEREMOJI_MESSAGE"))
                {
                    // The delay finishes off the UI thread, so the image assignment is sent back
                    // to the main thread.
                    Task.Delay(3000).ContinueWith(t => Device.BeginInvokeOnMainThread(() =>
                    {
                        // The cell may be recycled and rebound during the wait; this check keeps
                        // an old message from setting the new message's image.
                        if (!ReferenceEquals(BindingContext, viewModel))
                            return;
                        if (Device.RuntimePlatform == "WPF")
                        {
                            gif_wpf.Source = messageData.Content.Gift_extra;
                        }
                        else
                        {
                            gif_m.Source = messageData.Content.Gift_extra;
                        }
                    }));
                }
            }
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The gesture parameter must be a MessageData, or this cast throws.
            var messageData = (MessageData)((TappedEventArgs)e).Parameter;
            if (!messageData.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
            {
                var user_id = messageData.User_id;
                // An id of exactly 1000 opens no card.
                if (user_id > 1000)
                {
                    new Views.CardPopPage(int.Parse(messageData.User_id.ToString()), this).PopUserCard();
                }
            }
        }
    }
}
