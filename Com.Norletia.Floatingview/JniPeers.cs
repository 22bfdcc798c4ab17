/*
 * Lets managed code call Java objects that implement IFloatingView or MagnetViewListener, and
 * gives Java static entry points into managed implementations of both. Each wrapper checks its
 * handle before the base constructor runs, holds a global reference to the object's runtime class,
 * and looks up each method ID on first use, caching it per instance. Outgoing calls pack arguments
 * into a stack-allocated JValue array, and those returning an object take ownership of the
 * returned local reference. Incoming calls are handled by n_ methods, each wrapped once into a
 * delegate that its Get...Handler method caches in a static field. Dispose frees the class
 * reference before base disposal.
 */
using System;
using Android.Runtime;

namespace Com.Norletia.Floatingview {
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.norletia.floatingview']/interface[@name='IFloatingView']"
    [global::Android.Runtime.Register ("com/norletia/floatingview/IFloatingView", DoNotGenerateAcw=true)]
    internal class IFloatingViewInvoker : global::Java.Lang.Object, global::Com.Norletia.Floatingview.IFloatingView {
		/// <summary>
		/// Per-type JNI peer data for the Java interface; java_class_ref and ThresholdType below
		/// are read from it, not from the wrapped instance.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/norletia/floatingview/IFloatingView", typeof (IFloatingViewInvoker));

		/// <summary>
		/// Handle of the interface class itself, used only by Validate for the instance check;
		/// method lookups use class_ref instead.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports the wrapped object's concrete class, not the interface, as the threshold class
		/// to the Java.Lang.Object base.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Comes from the shared peer data, so it is the managed type that was given to _members.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference to the wrapped object's runtime class, created in the constructor and
		/// freed in Dispose; every GetMethodID call in this class resolves against it, so methods
		/// are found on the implementing class.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed wrapper for a Java handle; transfer tells the runtime whether it
		/// takes over the caller's reference or leaves it with the caller.
		/// </summary>
		public static global::Com.Norletia.Floatingview.IFloatingView GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.IFloatingView> (handle, transfer);
		}

		/// <summary>
		/// Runs as the base-constructor argument, so a handle whose object does not implement the
		/// Java interface is rejected with InvalidCastException before the wrapper is built; the
		/// message names the object's actual Java class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.norletia.floatingview.IFloatingView"));
			return handle;
		}

		/// <summary>
		/// Deletes the class reference only if one is held and then zeroes it, so a second Dispose
		/// does not delete it twice; base disposal runs last.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IFloatingViewInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass yields a local reference valid only for the current JNI frame;
			// promoting it to a global one lets class_ref outlive the constructor, and the local
			// one is deleted at once so it does not hold a local-reference slot.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed calls of getView, created on first request and
		/// shared by all instances.
		/// </summary>
		static Delegate cb_getView;

		/// <summary>
		/// Builds the delegate through JNINativeWrapper.CreateDelegate only when the cache is
		/// empty; later calls return the same instance.
		/// </summary>
		static Delegate GetGetViewHandler ()
		{
			if (cb_getView == null)
				cb_getView = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetView);
			return cb_getView;
		}

		/// <summary>
		/// Entry point when Java calls getView on a managed implementation: finds the managed
		/// object behind native__this without taking ownership of its handle, reads View, and
		/// returns it as a new local reference for Java.
		/// </summary>
		static IntPtr n_GetView (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Norletia.Floatingview.IFloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.IFloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.View);
		}

		/// <summary>
		/// Method ID for getView, zero until first use; looked up per instance because it depends
		/// on class_ref.
		/// </summary>
		IntPtr id_getView;

		// from IFloatingView
		public global::Com.Norletia.Floatingview.FloatingMagnetView View {
			get {
				// Zero means not yet looked up; the first read pays for GetMethodID and later
				// reads reuse the ID.
				if (id_getView == IntPtr.Zero)
					id_getView = JNIEnv.GetMethodID (class_ref, "getView", "()Lcom/norletia/floatingview/FloatingMagnetView;");
				// The Java call returns a local reference that TransferLocalRef hands to the
				// wrapper, which takes it over, so no DeleteLocalRef is needed here.
				return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingMagnetView> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getView), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_SetButtonImageUrl_ILjava_lang_String_;

		static Delegate GetSetButtonImageUrl_ILjava_lang_String_Handler ()
		{
			if (cb_SetButtonImageUrl_ILjava_lang_String_ == null)
				cb_SetButtonImageUrl_ILjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr, IntPtr>) n_SetButtonImageUrl_ILjava_lang_String_);
			return cb_SetButtonImageUrl_ILjava_lang_String_;
		}

		/// <summary>
		/// Incoming setter: p1 arrives as a Java string handle and is copied into a managed string
		/// without taking ownership, so Java still owns native_p1.
		/// </summary>
		static IntPtr n_SetButtonImageUrl_ILjava_lang_String_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::Com.Norletia.Floatingview.IFloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.IFloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.SetButtonImageUrl (p0, p1));
		}

		IntPtr id_SetButtonImageUrl_ILjava_lang_String_;

        public unsafe global::Com.Norletia.Floatingview.FloatingView SetButtonImageUrl (int p0, string p1)
		{
			// The lookup uses the exact name SetButtonImageUrl with an int and a String in and a
			// FloatingView out; JNI names are case-sensitive, so the Java class must declare it
			// with this capitalisation.
			if (id_SetButtonImageUrl_ILjava_lang_String_ == IntPtr.Zero)
				id_SetButtonImageUrl_ILjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "SetButtonImageUrl", "(ILjava/lang/String;)Lcom/norletia/floatingview/FloatingView;");
			// The managed string is copied into a new Java string whose local reference this
			// method owns and must free.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// Two JValue slots on the stack, in Java parameter order: the int first, then the
			// string handle.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			try {
				return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_SetButtonImageUrl_ILjava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				// Runs even when the Java call throws, so a failing call does not leave the
				// string's local reference behind.
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		static Delegate cb_add;

		static Delegate GetAddHandler ()
		{
			if (cb_add == null)
				cb_add = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Add);
			return cb_add;
		}

		/// <summary>
		/// Entry point when Java calls add on a managed implementation; the returned FloatingView
		/// goes back to Java as a fresh local reference.
		/// </summary>
		static IntPtr n_Add (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Norletia.Floatingview.IFloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.IFloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Add ());
		}

		IntPtr id_add;

		/// <summary>
		/// No arguments, so CallObjectMethod is called without a JValue array.
		/// </summary>
		public global::Com.Norletia.Floatingview.FloatingView Add ()
		{
			if (id_add == IntPtr.Zero)
				id_add = JNIEnv.GetMethodID (class_ref, "add", "()Lcom/norletia/floatingview/FloatingView;");
			return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_add), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_attach_Landroid_app_Activity_;

		static Delegate GetAttach_Landroid_app_Activity_Handler ()
		{
			if (cb_attach_Landroid_app_Activity_ == null)
				cb_attach_Landroid_app_Activity_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_Attach_Landroid_app_Activity_);
			return cb_attach_Landroid_app_Activity_;
		}

		/// <summary>
		/// Incoming attach with an Activity; the receiver and the argument are both looked up
		/// without taking ownership, since Java still owns those references.
		/// </summary>
		static IntPtr n_Attach_Landroid_app_Activity_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Norletia.Floatingview.IFloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.IFloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.App.Activity p0 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p0, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Attach (p0));
		}

		IntPtr id_attach_Landroid_app_Activity_;

		/// <summary>
		/// One of two attach overloads; JNI tells them apart only by the parameter type in the
		/// signature, Activity here and FrameLayout below, so each keeps its own method-ID field.
		/// </summary>
		public unsafe global::Com.Norletia.Floatingview.FloatingView Attach (global::Android.App.Activity p0)
		{
			if (id_attach_Landroid_app_Activity_ == IntPtr.Zero)
				id_attach_Landroid_app_Activity_ = JNIEnv.GetMethodID (class_ref, "attach", "(Landroid/app/Activity;)Lcom/norletia/floatingview/FloatingView;");
			JValue* __args = stackalloc JValue [1];
			// A null activity is sent as a zero handle, which Java receives as null; otherwise the
			// wrapper's existing handle is passed with no new reference created.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_attach_Landroid_app_Activity_, __args), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_attach_Landroid_widget_FrameLayout_;

		static Delegate GetAttach_Landroid_widget_FrameLayout_Handler ()
		{
			if (cb_attach_Landroid_widget_FrameLayout_ == null)
				cb_attach_Landroid_widget_FrameLayout_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_Attach_Landroid_widget_FrameLayout_);
			return cb_attach_Landroid_widget_FrameLayout_;
		}

		/// <summary>
		/// Same as the Activity handler, but the argument is wrapped as a FrameLayout to match the
		/// second attach signature.
		/// </summary>
		static IntPtr n_Attach_Landroid_widget_FrameLayout_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Norletia.Floatingview.IFloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.IFloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Widget.FrameLayout p0 = global::Java.Lang.Object.GetObject<global::Android.Widget.FrameLayout> (native_p0, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Attach (p0));
		}

		IntPtr id_attach_Landroid_widget_FrameLayout_;

		/// <summary>
		/// FrameLayout overload; otherwise identical to the Activity version above, including the
		/// null-to-zero-handle rule.
		/// </summary>
		public unsafe global::Com.Norletia.Floatingview.FloatingView Attach (global::Android.Widget.FrameLayout p0)
		{
			if (id_attach_Landroid_widget_FrameLayout_ == IntPtr.Zero)
				id_attach_Landroid_widget_FrameLayout_ = JNIEnv.GetMethodID (class_ref, "attach", "(Landroid/widget/FrameLayout;)Lcom/norletia/floatingview/FloatingView;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_attach_Landroid_widget_FrameLayout_, __args), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_customView_Lcom_norletia_floatingview_FloatingMagnetView_;

		static Delegate GetCustomView_Lcom_norletia_floatingview_FloatingMagnetView_Handler ()
		{
			if (cb_customView_Lcom_norletia_floatingview_FloatingMagnetView_ == null)
				cb_customView_Lcom_norletia_floatingview_FloatingMagnetView_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_CustomView_Lcom_norletia_floatingview_FloatingMagnetView_);
			return cb_customView_Lcom_norletia_floatingview_FloatingMagnetView_;
		}

		/// <summary>
		/// Incoming customView with a view argument; the int overload has its own handler below,
		/// whose delegate takes an int instead of a third IntPtr.
		/// </summary>
		static IntPtr n_CustomView_Lcom_norletia_floatingview_FloatingMagnetView_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Norletia.Floatingview.IFloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.IFloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Norletia.Floatingview.FloatingMagnetView p0 = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingMagnetView> (native_p0, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.CustomView (p0));
		}

		IntPtr id_customView_Lcom_norletia_floatingview_FloatingMagnetView_;

		/// <summary>
		/// Hands a FloatingMagnetView to Java's customView(FloatingMagnetView); null goes through
		/// as a Java null.
		/// </summary>
		public unsafe global::Com.Norletia.Floatingview.FloatingView CustomView (global::Com.Norletia.Floatingview.FloatingMagnetView p0)
		{
			if (id_customView_Lcom_norletia_floatingview_FloatingMagnetView_ == IntPtr.Zero)
				id_customView_Lcom_norletia_floatingview_FloatingMagnetView_ = JNIEnv.GetMethodID (class_ref, "customView", "(Lcom/norletia/floatingview/FloatingMagnetView;)Lcom/norletia/floatingview/FloatingView;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_customView_Lcom_norletia_floatingview_FloatingMagnetView_, __args), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_customView_I;

		static Delegate GetCustomView_IHandler ()
		{
			if (cb_customView_I == null)
				cb_customView_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_CustomView_I);
			return cb_customView_I;
		}

		/// <summary>
		/// Incoming customView with an int; the value is passed through unchanged since primitives
		/// need no reference handling.
		/// </summary>
		static IntPtr n_CustomView_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Norletia.Floatingview.IFloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.IFloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.CustomView (p0));
		}

		IntPtr id_customView_I;

		/// <summary>
		/// Int overload of customView: the value goes straight into the JValue, with no reference
		/// to create or release, unlike the string in SetButtonImageUrl.
		/// </summary>
		public unsafe global::Com.Norletia.Floatingview.FloatingView CustomView (int p0)
		{
			if (id_customView_I == IntPtr.Zero)
				id_customView_I = JNIEnv.GetMethodID (class_ref, "customView", "(I)Lcom/norletia/floatingview/FloatingView;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_customView_I, __args), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_detach_Landroid_app_Activity_;

		static Delegate GetDetach_Landroid_app_Activity_Handler ()
		{
			if (cb_detach_Landroid_app_Activity_ == null)
				cb_detach_Landroid_app_Activity_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_Detach_Landroid_app_Activity_);
			return cb_detach_Landroid_app_Activity_;
		}

		/// <summary>
		/// Incoming detach with an Activity, built the same way as the attach handler.
		/// </summary>
		static IntPtr n_Detach_Landroid_app_Activity_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Norletia.Floatingview.IFloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.IFloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.App.Activity p0 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p0, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Detach (p0));
		}

		IntPtr id_detach_Landroid_app_Activity_;

		/// <summary>
		/// Detach overloads mirror attach: the same Activity/FrameLayout split, separate cached
		/// IDs, and null passed as a zero handle.
		/// </summary>
		public unsafe global::Com.Norletia.Floatingview.FloatingView Detach (global::Android.App.Activity p0)
		{
			if (id_detach_Landroid_app_Activity_ == IntPtr.Zero)
				id_detach_Landroid_app_Activity_ = JNIEnv.GetMethodID (class_ref, "detach", "(Landroid/app/Activity;)Lcom/norletia/floatingview/FloatingView;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_detach_Landroid_app_Activity_, __args), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_detach_Landroid_widget_FrameLayout_;

		static Delegate GetDetach_Landroid_widget_FrameLayout_Handler ()
		{
			if (cb_detach_Landroid_widget_FrameLayout_ == null)
				cb_detach_Landroid_widget_FrameLayout_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_Detach_Landroid_widget_FrameLayout_);
			return cb_detach_Landroid_widget_FrameLayout_;
		}

		static IntPtr n_Detach_Landroid_widget_FrameLayout_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Norletia.Floatingview.IFloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.IFloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Widget.FrameLayout p0 = global::Java.Lang.Object.GetObject<global::Android.Widget.FrameLayout> (native_p0, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Detach (p0));
		}

		IntPtr id_detach_Landroid_widget_FrameLayout_;

		public unsafe global::Com.Norletia.Floatingview.FloatingView Detach (global::Android.Widget.FrameLayout p0)
		{
			if (id_detach_Landroid_widget_FrameLayout_ == IntPtr.Zero)
				id_detach_Landroid_widget_FrameLayout_ = JNIEnv.GetMethodID (class_ref, "detach", "(Landroid/widget/FrameLayout;)Lcom/norletia/floatingview/FloatingView;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_detach_Landroid_widget_FrameLayout_, __args), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_layoutParams_Landroid_view_ViewGroup_LayoutParams_;

		static Delegate GetLayoutParams_Landroid_view_ViewGroup_LayoutParams_Handler ()
		{
			if (cb_layoutParams_Landroid_view_ViewGroup_LayoutParams_ == null)
				cb_layoutParams_Landroid_view_ViewGroup_LayoutParams_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_LayoutParams_Landroid_view_ViewGroup_LayoutParams_);
			return cb_layoutParams_Landroid_view_ViewGroup_LayoutParams_;
		}

		/// <summary>
		/// Incoming layoutParams; the argument is wrapped as the nested ViewGroup.LayoutParams
		/// type.
		/// </summary>
		static IntPtr n_LayoutParams_Landroid_view_ViewGroup_LayoutParams_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Norletia.Floatingview.IFloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.IFloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Views.ViewGroup.LayoutParams p0 = global::Java.Lang.Object.GetObject<global::Android.Views.ViewGroup.LayoutParams> (native_p0, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.LayoutParams (p0));
		}

		IntPtr id_layoutParams_Landroid_view_ViewGroup_LayoutParams_;

		public unsafe global::Com.Norletia.Floatingview.FloatingView LayoutParams (global::Android.Views.ViewGroup.LayoutParams p0)
		{
			// The descriptor writes the nested class as ViewGroup$LayoutParams, the binary name
			// Java uses for a nested type; any other spelling would make GetMethodID fail to find
			// the method.
			if (id_layoutParams_Landroid_view_ViewGroup_LayoutParams_ == IntPtr.Zero)
				id_layoutParams_Landroid_view_ViewGroup_LayoutParams_ = JNIEnv.GetMethodID (class_ref, "layoutParams", "(Landroid/view/ViewGroup$LayoutParams;)Lcom/norletia/floatingview/FloatingView;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_layoutParams_Landroid_view_ViewGroup_LayoutParams_, __args), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_listener_Lcom_norletia_floatingview_MagnetViewListener_;

		static Delegate GetListener_Lcom_norletia_floatingview_MagnetViewListener_Handler ()
		{
			if (cb_listener_Lcom_norletia_floatingview_MagnetViewListener_ == null)
				cb_listener_Lcom_norletia_floatingview_MagnetViewListener_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_Listener_Lcom_norletia_floatingview_MagnetViewListener_);
			return cb_listener_Lcom_norletia_floatingview_MagnetViewListener_;
		}

		/// <summary>
		/// Incoming listener call; the listener handle is resolved to a managed IMagnetViewListener
		/// without taking ownership.
		/// </summary>
		static IntPtr n_Listener_Lcom_norletia_floatingview_MagnetViewListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Norletia.Floatingview.IFloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.IFloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Norletia.Floatingview.IMagnetViewListener p0 = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.IMagnetViewListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Listener (p0));
		}

		IntPtr id_listener_Lcom_norletia_floatingview_MagnetViewListener_;

		/// <summary>
		/// A non-null p0 must be a Java.Lang.Object, or the cast below throws InvalidCastException,
		/// since its Handle is what Java receives.
		/// </summary>
		public unsafe global::Com.Norletia.Floatingview.FloatingView Listener (global::Com.Norletia.Floatingview.IMagnetViewListener p0)
		{
			if (id_listener_Lcom_norletia_floatingview_MagnetViewListener_ == IntPtr.Zero)
				id_listener_Lcom_norletia_floatingview_MagnetViewListener_ = JNIEnv.GetMethodID (class_ref, "listener", "(Lcom/norletia/floatingview/MagnetViewListener;)Lcom/norletia/floatingview/FloatingView;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_listener_Lcom_norletia_floatingview_MagnetViewListener_, __args), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_remove;

		static Delegate GetRemoveHandler ()
		{
			if (cb_remove == null)
				cb_remove = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Remove);
			return cb_remove;
		}

		/// <summary>
		/// Incoming remove, with no arguments besides the receiver.
		/// </summary>
		static IntPtr n_Remove (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Norletia.Floatingview.IFloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.IFloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Remove ());
		}

		IntPtr id_remove;

		/// <summary>
		/// Calls Java's remove() and wraps the FloatingView it returns, taking over the returned
		/// local reference.
		/// </summary>
		public global::Com.Norletia.Floatingview.FloatingView Remove ()
		{
			if (id_remove == IntPtr.Zero)
				id_remove = JNIEnv.GetMethodID (class_ref, "remove", "()Lcom/norletia/floatingview/FloatingView;");
			return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_remove), JniHandleOwnership.TransferLocalRef);
		}
	}
	
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norletia.floatingview']/interface[@name='MagnetViewListener']"
	[Register ("com/norletia/floatingview/MagnetViewListener", DoNotGenerateAcw=true)]
	internal class IMagnetViewListenerInvoker : global::Java.Lang.Object, global::Com.Norletia.Floatingview.IMagnetViewListener {
		/// <summary>
		/// Peer data for MagnetViewListener; the same handle, class-reference and method-ID pattern
		/// as IFloatingViewInvoker applies to every member below.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/norletia/floatingview/MagnetViewListener", typeof (IMagnetViewListenerInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		IntPtr class_ref;

		public static global::Com.Norletia.Floatingview.IMagnetViewListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.IMagnetViewListener> (handle, transfer);
		}

		/// <summary>
		/// Rejects handles whose object is not a MagnetViewListener, naming the actual class in the
		/// InvalidCastException.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.norletia.floatingview.MagnetViewListener"));
			return handle;
		}

		/// <summary>
		/// Frees the class reference once and zeroes it before base disposal, as in
		/// IFloatingViewInvoker.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validates first, then keeps the object's runtime class as a global reference and drops
		/// the temporary local one.
		/// </summary>
		public IMagnetViewListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

#pragma warning disable 0169
		static Delegate cb_onClick_Lcom_norletia_floatingview_FloatingMagnetView_;
#pragma warning restore 0169

		/// <summary>
		/// Listener callbacks return nothing, so the delegate is an Action rather than a Func and
		/// Java gets no handle back.
		/// </summary>
		static Delegate GetOnClick_Lcom_norletia_floatingview_FloatingMagnetView_Handler ()
		{
			if (cb_onClick_Lcom_norletia_floatingview_FloatingMagnetView_ == null)
				cb_onClick_Lcom_norletia_floatingview_FloatingMagnetView_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnClick_Lcom_norletia_floatingview_FloatingMagnetView_);
			return cb_onClick_Lcom_norletia_floatingview_FloatingMagnetView_;
		}

		/// <summary>
		/// Incoming onClick: resolves the managed listener and the clicked view, neither owned by
		/// this method, and forwards the view to OnClick.
		/// </summary>
		static void n_OnClick_Lcom_norletia_floatingview_FloatingMagnetView_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Norletia.Floatingview.IMagnetViewListener __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.IMagnetViewListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Norletia.Floatingview.FloatingMagnetView p0 = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingMagnetView> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnClick (p0);
		}

		IntPtr id_onClick_Lcom_norletia_floatingview_FloatingMagnetView_;

		/// <summary>
		/// Forwards a click to a listener implemented in Java; the view is passed by its existing
		/// handle, or as null.
		/// </summary>
		public unsafe void OnClick (global::Com.Norletia.Floatingview.FloatingMagnetView p0)
		{
			if (id_onClick_Lcom_norletia_floatingview_FloatingMagnetView_ == IntPtr.Zero)
				id_onClick_Lcom_norletia_floatingview_FloatingMagnetView_ = JNIEnv.GetMethodID (class_ref, "onClick", "(Lcom/norletia/floatingview/FloatingMagnetView;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			// CallVoidMethod matches the void return in the signature; there is no result to wrap
			// or release.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onClick_Lcom_norletia_floatingview_FloatingMagnetView_, __args);
		}

#pragma warning disable 0169
		static Delegate cb_onRemove_Lcom_norletia_floatingview_FloatingMagnetView_;
#pragma warning restore 0169

		static Delegate GetOnRemove_Lcom_norletia_floatingview_FloatingMagnetView_Handler ()
		{
			if (cb_onRemove_Lcom_norletia_floatingview_FloatingMagnetView_ == null)
				cb_onRemove_Lcom_norletia_floatingview_FloatingMagnetView_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnRemove_Lcom_norletia_floatingview_FloatingMagnetView_);
			return cb_onRemove_Lcom_norletia_floatingview_FloatingMagnetView_;
		}

		/// <summary>
		/// Incoming onRemove, built like the onClick handler but forwarding to OnRemove.
		/// </summary>
		static void n_OnRemove_Lcom_norletia_floatingview_FloatingMagnetView_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Norletia.Floatingview.IMagnetViewListener __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.IMagnetViewListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Norletia.Floatingview.FloatingMagnetView p0 = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingMagnetView> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnRemove (p0);
		}

		IntPtr id_onRemove_Lcom_norletia_floatingview_FloatingMagnetView_;

		/// <summary>
		/// Forwards a removal to the Java listener, following the same null and handle rules as
		/// OnClick.
		/// </summary>
		public unsafe void OnRemove (global::Com.Norletia.Floatingview.FloatingMagnetView p0)
		{
			if (id_onRemove_Lcom_norletia_floatingview_FloatingMagnetView_ == IntPtr.Zero)
				id_onRemove_Lcom_norletia_floatingview_FloatingMagnetView_ = JNIEnv.GetMethodID (class_ref, "onRemove", "(Lcom/norletia/floatingview/FloatingMagnetView;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onRemove_Lcom_norletia_floatingview_FloatingMagnetView_, __args);
		}

	}

}
