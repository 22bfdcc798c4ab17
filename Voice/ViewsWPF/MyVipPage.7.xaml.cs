/*
 * Shows a membership subscription page bound to a new UserDetailViewModel. Tapping a plan card
 * toggles which of its inner labels are visible. When a collapsed card opens, the card's period
 * text is read and passed to SubscribeAsync, which turns it into a month and year count for the
 * view model.
 */
using System;

using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Voice.ViewModelsWPF;
using Voice.Services;
using System.Collections.ObjectModel;
using System.Net.Http;
using Newtonsoft.Json;
using Plugins.Toast;
using Acr.UserDialogs;
using Xamarin.Forms.Internals;
using FFImageLoading;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyVipPage : ContentPage
    {
        public ObservableCollection<LogGroup> Icons { get; set; } = new ObservableCollection<LogGroup>();

        public MyVipPage()
        {
            InitializeComponent();
            // The tap handler casts BindingContext to UserDetailViewModel, so any other context
            // type would throw inside its try block.
            BindingContext = new UserDetailViewModel();
        }

        private void CardIconList_Tapped(object sender, EventArgs e)
        {
        }

        private void CardIconList2_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The card must be a Frame whose first child is a StackLayout, whose second child
                // is a StackLayout with at least four children; a hidden third child marks a
                // collapsed card.
                if (((StackLayout)((StackLayout)((Frame)sender).Children[0]).Children[1]).Children[2].IsVisible == false)
                {
                    // The plan text comes from the CommandParameter of the third child's first
                    // gesture recognizer and must be a string or the cast throws.
                    string parameter = (string)((StackLayout)((StackLayout)((Frame)sender).Children[0]).Children[1]).Children[2].GestureRecognizers[0].GetValue(TapGestureRecognizer.CommandParameterProperty);

                    //（((Frame)sender).Children[0]: 这个就是最外层的StackLayout

                    if (BindingContext != null)
                    {
                        // SubscribeAsync is async void and not awaited, so exceptions raised after
                        // its first await escape this try block.
                        SubscribeAsync((UserDetailViewModel)BindingContext, parameter);
                    }

                    //第三个Label是"点击预览"
                    for (int i = 0; i < ((StackLayout)((StackLayout)((Frame)sender).Children[0]).Children[1]).Children.Count; i++)
                    {
                        ((StackLayout)((StackLayout)((Frame)sender).Children[0]).Children[1]).Children[0].IsVisible = false;
                        ((StackLayout)((StackLayout)((Frame)sender).Children[0]).Children[1]).Children[1].IsVisible = false;
                        ((StackLayout)((StackLayout)((Frame)sender).Children[0]).Children[1]).Children[2].IsVisible = true;
                        ((StackLayout)((StackLayout)((Frame)sender).Children[0]).Children[1]).Children[3].IsVisible = true;
                    }
                }
                else
                {
                    // Expanded branch: the first two children reappear and the fourth is hidden,
                    // while the third stays visible.
                    for (int i = 0; i < ((StackLayout)((StackLayout)((Frame)sender).Children[0]).Children[1]).Children.Count; i++)
                    {
                        ((StackLayout)((StackLayout)((Frame)sender).Children[0]).Children[1]).Children[0].IsVisible = true;
                        ((StackLayout)((StackLayout)((Frame)sender).Children[0]).Children[1]).Children[1].IsVisible = true;
                        ((StackLayout)((StackLayout)((Frame)sender).Children[0]).Children[1]).Children[3].IsVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                var toast = CrossToastPopUp.Current;
            }
            
        }

        public async void SubscribeAsync(UserDetailViewModel uv1, string parameter)
        {
            int month = 0;
            int year = 0;
            // For example, "三个月" gives month 3 and year 0, and "两年" gives month 0 and year 2; any
            // other text, or null, leaves both at 0 and the call still runs.
            switch (parameter)
            {
                case "一个月":
                    month = 1;
                    year = 0;
                    break;
                case "三个月":
                    month = 3;
                    year = 0;
                    break;
                case "一年":
                    month = 0;
                    year = 1;
                    break;
                case "两年":
                    month = 0;
                    year = 2;
                    break;
            }
            await uv1.SubscribeAsync(0, month, year);
        }
    }
}
