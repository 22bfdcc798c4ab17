/*
 * Popup page for picking queue entries from a list and passing them on to an order confirmation
 * page. The constructor accepts either of two order view models, binds to it and copies its Room.
 * The order button rebuilds the shared selected collection from the list's selection. It alerts
 * when the selection is empty; otherwise it closes the popup and pushes the confirmation page with
 * the selection, 1 and Room.
 */
using System;
using System.Collections.ObjectModel;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BossPayPopPage : PopupPage
    {
        public RoomData Room;

        public ObservableCollection<RoomQueueData> selected = new ObservableCollection<RoomQueueData>();

        public BossPayPopPage(object bindingContext)
        {
            InitializeComponent();

            // Any other argument type leaves BindingContext unset and Room null.
            if (bindingContext is BossOrderViewModel)
            {
                this.BindingContext = (BossOrderViewModel)bindingContext;
                Room = ((BossOrderViewModel)bindingContext).Room;
            }
            else if(bindingContext is SystemOrderViewModel)
            {
                this.BindingContext = (SystemOrderViewModel)bindingContext;
                Room = ((SystemOrderViewModel)bindingContext).Room;
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ICommonTools commonTools = DependencyService.Get<ICommonTools>();
            // The full type name is the page key here and must match the one sent on disappearing.
            commonTools.UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ICommonTools commonTools = DependencyService.Get<ICommonTools>();
            commonTools.UmengOnPageEnd(this.GetType().ToString());
        }
        private void BtnCancle_Clicked(object sender, EventArgs e)
        {
            Navigation.PopPopupAsync(true);
        }

        private void BtnOneOrder_Clicked(object sender, EventArgs e)
        {
            // Clearing first keeps earlier taps from piling up duplicate entries.
            selected.Clear();
            foreach (var s in QueueList.SelectedItems)
            {
                // Every selected item must be a RoomQueueData, or this cast throws.
                selected.Add((RoomQueueData)s);
            }

            if (selected == null || selected.Count == 0)
            {
                TranslateExtension translateExtension = new TranslateExtension();
                DisplayAlert("", translateExtension.GetValue("OrderEmpty"), "OK");
                return;
            }
            // Neither navigation call is awaited, so the push starts while the popup is still
            // closing.
            Navigation.PopPopupAsync(true);
            Navigation.PushAsync(new ConfirmAnOrderPage(selected, 1, Room));
        }

        private void QueueList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
