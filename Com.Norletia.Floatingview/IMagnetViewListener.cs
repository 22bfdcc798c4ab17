/*
 * Event-argument classes that each carry one FloatingMagnetView for a click or remove handler.
 * Each stores the view given to its constructor and exposes it read-only through P0.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Interop;

namespace Com.Norletia.Floatingview
{
    public class ClickEventArgs : EventArgs
    {

        private FloatingMagnetView p0;
        public ClickEventArgs(FloatingMagnetView p0)
        {
            this.p0 = p0;
        }

        public FloatingMagnetView P0
        {
            get { return p0; }
        }
    }

    public class RemoveEventArgs : EventArgs
    {

        private FloatingMagnetView p0;
        public RemoveEventArgs(FloatingMagnetView p0)
        {
            this.p0 = p0;
        }

        public FloatingMagnetView P0
        {
            get { return p0; }
        }
    }
}
