/*
 * Exposes a Java helper class through JNI whose static get() returns the Android Application
 * object, so C# calls EnContext.Get() and receives a managed Application wrapper. All Java access
 * goes through the shared _members table, which resolves the class and looks up methods by name
 * and signature.
 */
using Android.App;
using Android.Runtime;
using Com.Norletia.Floatingview.Utils;
using Java.Interop;
using System;

namespace Com.Norletia.Floatingview.Utils
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.norletia.floatingview.utils']/class[@name='EnContext']"
    [global::Android.Runtime.Register("com/norletia/floatingview/utils/EnContext", DoNotGenerateAcw = true)]
    public class EnContext : global::Java.Lang.Object
    {
        /// <summary>
        /// Created once per type. class_ref, JniPeerMembers and both threshold properties read from
        /// it, so they all refer to the same Java class.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/norletia/floatingview/utils/EnContext", typeof(EnContext));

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

        /// <summary>
        /// ThresholdClass and ThresholdType tell the base class which Java class and managed type
        /// this binding declares. The runtime compares these against an instance's actual type when
        /// deciding how to dispatch calls.
        /// </summary>
        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// The runtime uses this constructor to wrap a Java object that already exists. transfer
        /// says whether the wrapper takes ownership of the reference.
        /// </summary>
        protected EnContext(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.norletia.floatingview.utils']/class[@name='EnContext']/constructor[@name='EnContext' and count(parameter)=0]"
        [global::Android.Runtime.Register(".ctor", "()V", "")]
        public unsafe EnContext() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A handle that is already set means the Java object exists, for example when Java
            // created it and this constructor runs for its managed peer. Creating a second Java
            // object is therefore skipped.
            if (Handle != IntPtr.Zero)
                return;

            var __r = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
            SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.norletia.floatingview.utils']/class[@name='EnContext']/method[@name='get' and count(parameter)=0]"
        [global::Android.Runtime.Register("get", "()Landroid/app/Application;", "")]
        public static unsafe global::Android.App.Application Get()
        {
            // The Java result arrives as a local reference. TransferLocalRef lets GetObject take
            // it over and return an Application wrapper for it.
            return global::Java.Lang.Object.GetObject<global::Android.App.Application>(_members.StaticMethods.InvokeObjectMethod("get.()Landroid/app/Application;", null).Handle, JniHandleOwnership.TransferLocalRef);
        }
    }
}
