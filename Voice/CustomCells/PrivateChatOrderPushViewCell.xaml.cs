/*
 * Handles taps on an order-notification chat message by reading the message's link code and
 * pushing the matching order-center view or the wallet page onto the main page's navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Models;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateChatOrderPushViewCell : ViewCell
    {
        

        public PrivateChatOrderPushViewCell()
        {
            InitializeComponent();
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // The tap's parameter must be a MessageData carrying Content; any other type makes the
            // cast throw before navigation.
            var link = ((MessageData)(e as TappedEventArgs).Parameter).Content.Link;
			// Unlisted codes do nothing; codes share views, e.g. "PayNoPay" and "PayServiceDone"
			// both open OrderCenterPage(1).
			switch (link) {
				case "PayNoPay":
                    Application.Current.MainPage.Navigation.PushAsync(new Views.OrderCenterPage(1));
                    break;
                case "PayWaitConfirm":
                    Application.Current.MainPage.Navigation.PushAsync(new Views.OrderCenterPage(2));
                    break;
                case "PayServiceDone":
                    Application.Current.MainPage.Navigation.PushAsync(new Views.OrderCenterPage(1));
                    break;
                case "PayComplete":
                    Application.Current.MainPage.Navigation.PushAsync(new Views.MyWalletPage());
                    break;
                case "PayCancle_boss":
                    Application.Current.MainPage.Navigation.PushAsync(new Views.OrderCenterPage(2));
                    break;
            }
        }

    }
}
