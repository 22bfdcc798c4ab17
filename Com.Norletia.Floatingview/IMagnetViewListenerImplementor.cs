/*
 * Turns the Java MagnetViewListener callbacks into .NET event calls. A Java peer implements the
 * interface and forwards each onClick or onRemove to a delegate field, passing the sender stored
 * at construction and the view wrapped in event args.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Com.Norletia.Floatingview.Utils;
using System;

namespace Com.Norletia.Floatingview
{
    [global::Android.Runtime.Register("mono/com/norletia/floatingview/MagnetViewListenerImplementor")]
    internal sealed class IMagnetViewListenerImplementor
        : global::Java.Lang.Object,
            global::Com.Norletia.Floatingview.IMagnetViewListener
    {

        object sender;

        public EventHandler<ClickEventArgs> OnClickHandler;
        public EventHandler<RemoveEventArgs> OnRemoveHandler;

        /// <summary>
        /// StartCreateInstance allocates the Java object and hands its local reference to this
        /// wrapper. FinishCreateInstance then runs the no-argument ()V constructor on that handle.
        /// </summary>
        public IMagnetViewListenerImplementor(object sender)
            : base(
                global::Android.Runtime.JNIEnv.StartCreateInstance("mono/com/norletia/floatingview/MagnetViewListenerImplementor", "()V"),
                global::Android.Runtime.JniHandleOwnership.TransferLocalRef)
        {
            global::Android.Runtime.JNIEnv.FinishCreateInstance(((global::Java.Lang.Object)this).Handle, "()V");
            this.sender = sender;
        }

        public void OnClick(global::Com.Norletia.Floatingview.FloatingMagnetView p0)
        {
            // Reading the field once means the null check and the call use the same delegate, even
            // if another thread clears the field in between.
            var __h = this.OnClickHandler;
            if (__h != null)
                __h(this.sender, new ClickEventArgs(p0));
        }

        public void OnRemove(global::Com.Norletia.Floatingview.FloatingMagnetView p0)
        {
            var __h = this.OnRemoveHandler;
            if (__h != null)
                __h(this.sender, new RemoveEventArgs(p0));
        }

        /// <summary>
        /// Returns true only when neither handler is set, so this listener would forward nothing.
        /// </summary>
        internal static bool __IsEmpty(IMagnetViewListenerImplementor value)
        {
            return value.OnClickHandler == null && value.OnRemoveHandler == null;
        }
    }
}
