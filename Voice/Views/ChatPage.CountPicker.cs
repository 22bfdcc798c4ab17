/*
 * Lets the user pick a count by tapping an option in the slayout picker or by typing into textnum;
 * both paths write the count into numtext, and SendMatch_Clicked runs the view model's send
 * command.
 */
using System;
using System.Threading.Tasks;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    public partial class ChatPage : ContentPage
    {
        void SelectNum(object sender, EventArgs e)
        {
            foreach (var item in (((Frame)sender).Parent as StackLayout).Children)
            {
            }

            var frame = sender as Frame;
            // Expects each option Frame to hold a StackLayout whose first child is the Label; any
            // other layout makes these casts return null, and the next reads throw.
            var image = frame.Children[0] as StackLayout;
            var label = image.Children[0] as Label;

            numtext.Text = label.Text;

            slayout.IsVisible = false;
        }

        void SelectNum_Tapped(object sender, EventArgs e)
        {
            slayout.IsVisible = slayout.IsVisible ? false : true;
        }

        void ChatText_TextChanged(object sender, TextChangedEventArgs e)
        {
            numtext.Text = textnum.Text;
        }

        void SendMatch_Clicked(object sender, EventArgs e)
        {
            if (GetBlackListItem()) return;

            ViewModel.SendMatchCommand.Execute(null);
            if (Device.RuntimePlatform == "iOS")
            {
                // On iOS only, scrolls to the end 30 ms later on a continuation that is not
                // awaited.
                Task.Delay(30).ContinueWith(t => ScrollTo(null, ScrollToPosition.End));
            }

        }
    }
}
