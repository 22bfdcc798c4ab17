/*
 * Event data carrying one settable integer, the selected tab index.
 */
using System;
using Xamarin.Forms;
namespace Voice.Controls
{
    public class SelectedTabIndexEventArgs : EventArgs
    {

        public int SelectedTabIndex { get; set; }
    }
}
