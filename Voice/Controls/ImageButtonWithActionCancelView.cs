using System;
using Xamarin.Forms;

namespace Voice.Controls
{
    /// <summary>
    /// The hold-to-record button: an ImageButton that also tells when the held touch is
    /// cancelled, moves, or leaves the button.
    /// </summary>
    public class ImageButtonWithActionCancelView : ImageButton
    {
        public event EventHandler ActionCanceled;
        public event EventHandler ActionMoved;
        public event EventHandler ActionOutsided;
    }
}
