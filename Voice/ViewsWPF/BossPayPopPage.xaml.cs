/*
 * Popup that takes a boss or system order view model as its binding context and keeps that model's
 * room. A list selection handler mirrors the chosen queue entries into a collection. The order
 * button sends them, with the room, to a confirmation page in a new window, or shows an alert when
 * nothing is chosen.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

using Rg.Plugins.Popup.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;

using Voice.ViewModels;
using Voice.Models;



namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BossPayPopPage : Rg.Plugins.Popup.Pages.PopupPage
    {

        public RoomData Room;
        public BossPayPopPage(Object bindingContext)
        {
            InitializeComponent();
            // Any other context type leaves BindingContext unchanged and Room null.
            if(bindingContext is BossOrderViewModel)
            {
                this.BindingContext = (BossOrderViewModel)bindingContext;
                Room = ((BossOrderViewModel)bindingContext).Room;
            }
            else if (bindingContext is SystemOrderViewModel)
            {
                this.BindingContext = (SystemOrderViewModel)bindingContext;
                Room = ((SystemOrderViewModel)bindingContext).Room;
            }
            
        }

        //点击放弃
        private void BtnCancle_Clicked(object sender, EventArgs e)
        {
            //放弃点单
            Navigation.PopPopupAsync(true);
        }

        /// <summary>
        /// The collection is rebuilt on every selection change, so it always matches the list's
        /// current selection.
        /// </summary>
        public ObservableCollection<RoomQueueData> selected = new ObservableCollection<RoomQueueData>();
        private void BtnOneOrder_Clicked(object sender, EventArgs e)
        {
            if(selected == null || selected.Count == 0)
            {
                TranslateExtension translate = new TranslateExtension();
                DisplayAlert("", translate.GetValue("OrderEmpty"), "OK");
                return;
            }
            // The popup closes first, then the confirmation page opens in a 402 by 612 window.
            Navigation.PopPopupAsync(true);
            var window = DependencyService.Get<IWPF>();
            window.OpenWindows(new Views.ConfirmAnOrderPage(selected, 1, Room), 402, 612);
        }


        private void QueueList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing and then re-adding drops entries that were deselected.
            selected?.Clear();
            foreach (var item in e.CurrentSelection)
            {
                selected.Add((RoomQueueData)item);
            }
        }
    }
}
