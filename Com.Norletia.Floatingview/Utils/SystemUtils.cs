/*
 * Wraps three static Java methods that report screen height, screen width and status bar height as
 * ints for a given Context. Each wrapper packs the context handle into a one-slot JNI argument
 * array and calls the static method through the shared _members table. It then returns the int
 * unchanged, so units and meaning are whatever the Java side computes.
 */
using Android.Content;
using Android.Runtime;
using Com.Norletia.Floatingview.Utils;
using Java.Interop;
using System;

namespace Com.Norletia.Floatingview.Utils
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.norletia.floatingview.utils']/class[@name='SystemUtils']"
    [global::Android.Runtime.Register("com/norletia/floatingview/utils/SystemUtils", DoNotGenerateAcw = true)]
    public class SystemUtils : global::Java.Lang.Object
    {
        /// <summary>
        /// Holds the JNI class for SystemUtils and resolves static methods by keys such as
        /// getScreenHeight.(Landroid/content/Context;)I.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/norletia/floatingview/utils/SystemUtils", typeof(SystemUtils));

        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        protected SystemUtils(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.norletia.floatingview.utils']/class[@name='SystemUtils']/constructor[@name='SystemUtils' and count(parameter)=0]"
        [global::Android.Runtime.Register(".ctor", "()V", "")]
        public unsafe SystemUtils() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            var __r = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
            SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.norletia.floatingview.utils']/class[@name='SystemUtils']/method[@name='getScreenHeight' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
        [global::Android.Runtime.Register("getScreenHeight", "(Landroid/content/Context;)I", "")]
        public static unsafe int GetScreenHeight(global::Android.Content.Context context)
        {
            const string __id = "getScreenHeight.(Landroid/content/Context;)I";

            try
            {
                // stackalloc puts the single argument on the stack, which requires the unsafe
                // modifier and avoids a heap allocation on each call.
                var __args = stackalloc JniArgumentValue[1];
                // A null context is sent as a null Java reference rather than failing here, so how
                // null is handled is left to the Java method.
                __args[0] = new JniArgumentValue((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object)context).Handle);
                int __rm = _members.StaticMethods.InvokeInt32Method(__id, __args);
                return __rm;
            }
            finally
            {
                // KeepAlive holds the managed context until the Java call has returned. Without
                // it, the garbage collector could finalize the context and release its handle
                // while Java is still using the raw pointer taken above.
                global::System.GC.KeepAlive(context);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.norletia.floatingview.utils']/class[@name='SystemUtils']/method[@name='getScreenWidth' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
        [global::Android.Runtime.Register("getScreenWidth", "(Landroid/content/Context;)I", "")]
        public static unsafe int GetScreenWidth(global::Android.Content.Context context)
        {
            // Same pattern as GetScreenHeight; only the Java method name in the key differs.
            const string __id = "getScreenWidth.(Landroid/content/Context;)I";

            try
            {
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object)context).Handle);
                int __rm = _members.StaticMethods.InvokeInt32Method(__id, __args);
                return __rm;
            }
            finally
            {
                global::System.GC.KeepAlive(context);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.norletia.floatingview.utils']/class[@name='SystemUtils']/method[@name='getStatusBarHeight' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
        [global::Android.Runtime.Register("getStatusBarHeight", "(Landroid/content/Context;)I", "")]
        public static unsafe int GetStatusBarHeight(global::Android.Content.Context context)
        {
            // Same pattern again with getStatusBarHeight, and the returned int is passed through
            // without conversion.
            const string __id = "getStatusBarHeight.(Landroid/content/Context;)I";

            try
            {
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object)context).Handle);
                int __rm = _members.StaticMethods.InvokeInt32Method(__id, __args);
                return __rm;
            }
            finally
            {
                // Keeping this in finally means the context stays alive on every path, including
                // when the Java call throws.
                global::System.GC.KeepAlive(context);
            }
        }
    }
}
