/*
 * Handles a submit tap by reading the reason text from an entry found relative to the tapped
 * label.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class OrderCenterCSPage : ContentPage
    {
        private void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            // Goes up to the label's grandparent stack, then to its first child layout, then to
            // that layout's first entry.
            string strReason = ((Entry)((AbsoluteLayout)((StackLayout)((Label)sender).Parent.Parent).Children[0]).Children[0]).Text;
        }
    }
}
