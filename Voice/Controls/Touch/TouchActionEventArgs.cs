/*
 * Event data for one touch action, set only in the constructor: an id, the action type, a point
 * within the view, a contact flag and the view's screen position.
 */
using System;
using Xamarin.Forms;

namespace Voice.Controls.Touch
{
    public class TouchActionEventArgs : EventArgs
    {
        /// <summary>
        /// Parameters fill properties whose words are reordered, e.g. pressLocationToView sets
        /// PressToViewLocation.
        /// </summary>
        public TouchActionEventArgs(long id, TouchActionType type, Point pressLocationToView, bool isInContact, Point viewLocationToScreen)
        {
            Id = id;
            Type = type;
            PressToViewLocation = pressLocationToView;
            IsInContact = isInContact;
            ViewToScreenLocation = viewLocationToScreen;
        }

        public long Id { get; private set; }
        public TouchActionType Type { get; private set; }
        public Point PressToViewLocation { get; private set; }
        public bool IsInContact { get; private set; }
        public Point ViewToScreenLocation { get; private set; }
    }
}
