/*
 * Exposes the Java class com/norletia/floatingview/FloatingView to C# and lets Java calls reach
 * managed overrides. Each public member turns its managed arguments into JNI values and calls the
 * Java method through the shared _members table, keyed by the method's name and JNI signature.
 * Most instance methods return a FloatingView wrapper, so calls can be chained. When a managed
 * subclass overrides a member, the Register attribute names a static Get…Handler. That handler
 * builds and caches a delegate to an n_… callback, which turns raw JNI handles back into managed
 * objects before calling the virtual member.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Norletia.Floatingview {
	/// <summary>
	/// DoNotGenerateAcw=true stops the build from creating a Java wrapper class for this type,
	/// because the Java class named here already exists and is bound as it stands.
	/// </summary>
	[global::Android.Runtime.Register ("com/norletia/floatingview/FloatingView", DoNotGenerateAcw=true)]
	public class FloatingView : global::Java.Lang.Object, global::Com.Norletia.Floatingview.IFloatingView {
		/// <summary>
		/// Returns the JNI class reference that _members resolved from the Java class name, for
		/// code that needs the raw jclass handle.
		/// </summary>
		internal new static nint class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Points the Java.Lang.Object base at this class's member table, so the shared invocation
		/// machinery looks up methods against com/norletia/floatingview/FloatingView.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the runtime where this binding's own type sits in
		/// the hierarchy. That lets it tell an instance of exactly this type from a managed
		/// subclass.
		/// </summary>
		protected override nint ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java instance that already exists; transfer says whether
		/// this wrapper takes ownership of javaReference or only borrows it.
		/// </summary>
		protected FloatingView (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Holds the delegate that Java-side getView dispatch uses; it stays null until the runtime
		/// first asks for the handler.
		/// </summary>
		static Delegate? cb_getView;
#pragma warning disable 0169
		/// <summary>
		/// Named as the connector in the View getter's Register attribute. The delegate is created
		/// once and reused, and JNINativeWrapper.CreateDelegate wraps n_GetView so managed
		/// exceptions are passed back across the JNI boundary.
		/// </summary>
		static Delegate GetGetViewHandler ()
		{
			if (cb_getView == null)
				cb_getView = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetView);
			return cb_getView;
		}

		/// <summary>
		/// Entry point from Java when getView is called on an object whose managed type overrides
		/// View. The this reference belongs to the Java caller, hence DoNotTransfer.
		/// </summary>
		static IntPtr n_GetView (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Norletia.Floatingview.FloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle hands Java a new local reference to the result, or a zero handle
			// when View is null.
			return JNIEnv.ToLocalJniHandle (__this.View);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		public virtual unsafe global::Com.Norletia.Floatingview.FloatingMagnetView View {
			[Register ("getView", "()Lcom/norletia/floatingview/FloatingMagnetView;", "GetGetViewHandler")]
			get {
				// The id joins the Java method name and its JNI signature after a dot; _members
				// uses it to find and cache the JNI method ID.
				const string __id = "getView.()Lcom/norletia/floatingview/FloatingMagnetView;";
			
				// The argument pointer is null because getView takes no parameters.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// TransferLocalRef lets the returned wrapper take over the local reference from
				// the call; a zero handle becomes null.
				return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingMagnetView> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
#pragma warning restore 0169

		static Delegate? cb_SetBitmapByURL_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetBitmapByURL_Ljava_lang_String_Handler ()
		{
			if (cb_SetBitmapByURL_Ljava_lang_String_ == null)
				cb_SetBitmapByURL_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetBitmapByURL_Ljava_lang_String_);
			return cb_SetBitmapByURL_Ljava_lang_String_;
		}

		/// <summary>
		/// Called from Java when SetBitmapByURL reaches a managed override. The Java string is
		/// copied into a managed string, and a null jstring arrives as a null url despite the
		/// non-nullable parameter.
		/// </summary>
		static void n_SetBitmapByURL_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_url)
		{
			global::Com.Norletia.Floatingview.FloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string? url = JNIEnv.GetString (native_url, JniHandleOwnership.DoNotTransfer);
			__this.SetBitmapByURL (url!);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		[Register ("SetBitmapByURL", "(Ljava/lang/String;)V", "GetSetBitmapByURL_Ljava_lang_String_Handler")]
		public virtual unsafe void SetBitmapByURL (string url)
		{
			const string __id = "SetBitmapByURL.(Ljava/lang/String;)V";
			// NewString creates a JNI local reference to a Java copy of url. The finally block
			// deletes it even if the Java method throws, so repeated calls don't fill the local
			// reference table.
			IntPtr native_url = JNIEnv.NewString (url);
			try {
				// One stack slot per Java parameter, filled in the order of the JNI signature
				// (Ljava/lang/String;).
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_url);
				// The result is discarded because the Java method returns void.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_url);
			}
		}
#pragma warning restore 0169

		static Delegate? cb_SetButtonImageUrl_ILjava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetButtonImageUrl_ILjava_lang_String_Handler ()
		{
			if (cb_SetButtonImageUrl_ILjava_lang_String_ == null)
				cb_SetButtonImageUrl_ILjava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_L) n_SetButtonImageUrl_ILjava_lang_String_);
			return cb_SetButtonImageUrl_ILjava_lang_String_;
		}

		/// <summary>
		/// Bridges Java calls of SetButtonImageUrl to a managed override. picType arrives as a
		/// plain int; tempUrl is converted like the url in n_SetBitmapByURL, and the returned
		/// FloatingView goes back as a new local reference.
		/// </summary>
		static IntPtr n_SetButtonImageUrl_ILjava_lang_String_ (IntPtr jnienv, IntPtr native__this, int picType, IntPtr native_tempUrl)
		{
			global::Com.Norletia.Floatingview.FloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string? tempUrl = JNIEnv.GetString (native_tempUrl, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.SetButtonImageUrl (picType, tempUrl));
		}
#pragma warning restore 0169

#pragma warning disable 0169
		[Register ("SetButtonImageUrl", "(ILjava/lang/String;)Lcom/norletia/floatingview/FloatingView;", "GetSetButtonImageUrl_ILjava_lang_String_Handler")]
		public virtual unsafe global::Com.Norletia.Floatingview.FloatingView? SetButtonImageUrl (int picType, string? tempUrl)
		{
			const string __id = "SetButtonImageUrl.(ILjava/lang/String;)Lcom/norletia/floatingview/FloatingView;";
			// tempUrl may be null here, and the resulting zero handle reaches Java as a null
			// String.
			IntPtr native_tempUrl = JNIEnv.NewString (tempUrl);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// Slot order must match (ILjava/lang/String;): the int first, then the string
				// reference; swapping them would pass a reference where Java expects an int.
				__args [0] = new JniArgumentValue (picType);
				__args [1] = new JniArgumentValue (native_tempUrl);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_tempUrl);
			}
		}
#pragma warning restore 0169

		static Delegate? cb_add;
#pragma warning disable 0169
		static Delegate GetAddHandler ()
		{
			if (cb_add == null)
				cb_add = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Add);
			return cb_add;
		}

		static IntPtr n_Add (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Norletia.Floatingview.FloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Calls the managed Add, which may be a subclass override, and returns its result to
			// Java as a fresh local reference.
			return JNIEnv.ToLocalJniHandle (__this.Add ());
		}
#pragma warning restore 0169

#pragma warning disable 0169
		[Register ("add", "()Lcom/norletia/floatingview/FloatingView;", "GetAddHandler")]
		public virtual unsafe global::Com.Norletia.Floatingview.FloatingView? Add ()
		{
			const string __id = "add.()Lcom/norletia/floatingview/FloatingView;";
		
			// No arguments are sent, and the FloatingView returned by Java is wrapped the same way
			// as in the other fluent methods.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}
#pragma warning restore 0169

		/// <summary>
		/// Each overload has its own cached delegate and handler, because Java tells the attach
		/// overloads apart by their JNI signatures.
		/// </summary>
		static Delegate? cb_attach_Landroid_app_Activity_;
#pragma warning disable 0169
		static Delegate GetAttach_Landroid_app_Activity_Handler ()
		{
			if (cb_attach_Landroid_app_Activity_ == null)
				cb_attach_Landroid_app_Activity_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_Attach_Landroid_app_Activity_);
			return cb_attach_Landroid_app_Activity_;
		}

		static IntPtr n_Attach_Landroid_app_Activity_ (IntPtr jnienv, IntPtr native__this, IntPtr native_activity)
		{
			global::Com.Norletia.Floatingview.FloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Activity argument is borrowed from the Java caller, so the wrapper takes no
			// ownership of native_activity.
			global::Android.App.Activity? activity = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_activity, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Attach (activity));
		}
#pragma warning restore 0169

#pragma warning disable 0169
		[Register ("attach", "(Landroid/app/Activity;)Lcom/norletia/floatingview/FloatingView;", "GetAttach_Landroid_app_Activity_Handler")]
		public virtual unsafe global::Com.Norletia.Floatingview.FloatingView? Attach (global::Android.App.Activity? activity)
		{
			const string __id = "attach.(Landroid/app/Activity;)Lcom/norletia/floatingview/FloatingView;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null activity is sent as a zero handle, which Java receives as null; otherwise
				// the wrapper's existing handle is passed without creating a new reference.
				__args [0] = new JniArgumentValue ((activity == null) ? IntPtr.Zero : ((global::Java.Lang.Object) activity).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// GC.KeepAlive keeps the managed activity wrapper reachable until the Java call
				// returns, so its handle cannot be released while Java is still using it.
				GC.KeepAlive (activity);
			}
		}
#pragma warning restore 0169

		static Delegate? cb_attach_Landroid_widget_FrameLayout_;
#pragma warning disable 0169
		static Delegate GetAttach_Landroid_widget_FrameLayout_Handler ()
		{
			if (cb_attach_Landroid_widget_FrameLayout_ == null)
				cb_attach_Landroid_widget_FrameLayout_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_Attach_Landroid_widget_FrameLayout_);
			return cb_attach_Landroid_widget_FrameLayout_;
		}

		static IntPtr n_Attach_Landroid_widget_FrameLayout_ (IntPtr jnienv, IntPtr native__this, IntPtr native_container)
		{
			global::Com.Norletia.Floatingview.FloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Widget.FrameLayout? container = global::Java.Lang.Object.GetObject<global::Android.Widget.FrameLayout> (native_container, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Attach (container));
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Same Java method name as the Activity overload but a different signature,
		/// (Landroid/widget/FrameLayout;), so the id string and the Register entry keep the two
		/// apart.
		/// </summary>
		[Register ("attach", "(Landroid/widget/FrameLayout;)Lcom/norletia/floatingview/FloatingView;", "GetAttach_Landroid_widget_FrameLayout_Handler")]
		public virtual unsafe global::Com.Norletia.Floatingview.FloatingView? Attach (global::Android.Widget.FrameLayout? container)
		{
			const string __id = "attach.(Landroid/widget/FrameLayout;)Lcom/norletia/floatingview/FloatingView;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null container goes to Java as a zero handle; otherwise the wrapper's handle
				// is passed without a new reference.
				__args [0] = new JniArgumentValue ((container == null) ? IntPtr.Zero : ((global::Java.Lang.Object) container).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (container);
			}
		}
#pragma warning restore 0169

		static Delegate? cb_customView_Lcom_norletia_floatingview_FloatingMagnetView_;
#pragma warning disable 0169
		static Delegate GetCustomView_Lcom_norletia_floatingview_FloatingMagnetView_Handler ()
		{
			if (cb_customView_Lcom_norletia_floatingview_FloatingMagnetView_ == null)
				cb_customView_Lcom_norletia_floatingview_FloatingMagnetView_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_CustomView_Lcom_norletia_floatingview_FloatingMagnetView_);
			return cb_customView_Lcom_norletia_floatingview_FloatingMagnetView_;
		}

		static IntPtr n_CustomView_Lcom_norletia_floatingview_FloatingMagnetView_ (IntPtr jnienv, IntPtr native__this, IntPtr native_viewGroup)
		{
			global::Com.Norletia.Floatingview.FloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Wraps the incoming FloatingMagnetView handle without taking ownership before handing
			// it to the managed CustomView overload.
			global::Com.Norletia.Floatingview.FloatingMagnetView? viewGroup = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingMagnetView> (native_viewGroup, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.CustomView (viewGroup));
		}
#pragma warning restore 0169

#pragma warning disable 0169
		[Register ("customView", "(Lcom/norletia/floatingview/FloatingMagnetView;)Lcom/norletia/floatingview/FloatingView;", "GetCustomView_Lcom_norletia_floatingview_FloatingMagnetView_Handler")]
		public virtual unsafe global::Com.Norletia.Floatingview.FloatingView? CustomView (global::Com.Norletia.Floatingview.FloatingMagnetView viewGroup)
		{
			const string __id = "customView.(Lcom/norletia/floatingview/FloatingMagnetView;)Lcom/norletia/floatingview/FloatingView;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// viewGroup is declared non-nullable, but a null still reaches Java as a zero
				// handle through this check.
				__args [0] = new JniArgumentValue ((viewGroup == null) ? IntPtr.Zero : ((global::Java.Lang.Object) viewGroup).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (viewGroup);
			}
		}
#pragma warning restore 0169

		/// <summary>
		/// Kept apart from the FloatingMagnetView overload's delegate because this overload's Java
		/// signature is (I).
		/// </summary>
		static Delegate? cb_customView_I;
#pragma warning disable 0169
		static Delegate GetCustomView_IHandler ()
		{
			if (cb_customView_I == null)
				cb_customView_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_CustomView_I);
			return cb_customView_I;
		}

		static IntPtr n_CustomView_I (IntPtr jnienv, IntPtr native__this, int resource)
		{
			global::Com.Norletia.Floatingview.FloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.CustomView (resource));
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// No try/finally here: an int needs no local reference freed and no wrapper kept alive
		/// during the call.
		/// </summary>
		[Register ("customView", "(I)Lcom/norletia/floatingview/FloatingView;", "GetCustomView_IHandler")]
		public virtual unsafe global::Com.Norletia.Floatingview.FloatingView CustomView (int resource)
		{
			const string __id = "customView.(I)Lcom/norletia/floatingview/FloatingView;";
			
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// resource is passed to Java by value as a jint.
			__args [0] = new JniArgumentValue (resource);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}
#pragma warning restore 0169

		static Delegate? cb_detach_Landroid_app_Activity_;
#pragma warning disable 0169
		static Delegate GetDetach_Landroid_app_Activity_Handler ()
		{
			if (cb_detach_Landroid_app_Activity_ == null)
				cb_detach_Landroid_app_Activity_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_Detach_Landroid_app_Activity_);
			return cb_detach_Landroid_app_Activity_;
		}

		/// <summary>
		/// Mirrors n_Attach_Landroid_app_Activity_ for detach: the borrowed Activity handle is
		/// wrapped, and the managed Detach result goes back as a local reference.
		/// </summary>
		static IntPtr n_Detach_Landroid_app_Activity_ (IntPtr jnienv, IntPtr native__this, IntPtr native_activity)
		{
			global::Com.Norletia.Floatingview.FloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.App.Activity? activity = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_activity, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Detach (activity));
		}
#pragma warning restore 0169

#pragma warning disable 0169
		[Register ("detach", "(Landroid/app/Activity;)Lcom/norletia/floatingview/FloatingView;", "GetDetach_Landroid_app_Activity_Handler")]
		public virtual unsafe global::Com.Norletia.Floatingview.FloatingView? Detach (global::Android.App.Activity? activity)
		{
			const string __id = "detach.(Landroid/app/Activity;)Lcom/norletia/floatingview/FloatingView;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null activity is sent as a zero handle, as in Attach(Activity).
				__args [0] = new JniArgumentValue ((activity == null) ? IntPtr.Zero : ((global::Java.Lang.Object) activity).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps the activity wrapper alive until detach returns.
				GC.KeepAlive (activity);
			}
		}
#pragma warning restore 0169

		static Delegate? cb_detach_Landroid_widget_FrameLayout_;
#pragma warning disable 0169
		static Delegate GetDetach_Landroid_widget_FrameLayout_Handler ()
		{
			if (cb_detach_Landroid_widget_FrameLayout_ == null)
				cb_detach_Landroid_widget_FrameLayout_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_Detach_Landroid_widget_FrameLayout_);
			return cb_detach_Landroid_widget_FrameLayout_;
		}

		static IntPtr n_Detach_Landroid_widget_FrameLayout_ (IntPtr jnienv, IntPtr native__this, IntPtr native_container)
		{
			// Bridges Java detach(FrameLayout) calls to a managed override, borrowing both the
			// this and container references.
			global::Com.Norletia.Floatingview.FloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Widget.FrameLayout? container = global::Java.Lang.Object.GetObject<global::Android.Widget.FrameLayout> (native_container, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Detach (container));
		}
#pragma warning restore 0169

#pragma warning disable 0169
		[Register ("detach", "(Landroid/widget/FrameLayout;)Lcom/norletia/floatingview/FloatingView;", "GetDetach_Landroid_widget_FrameLayout_Handler")]
		public virtual unsafe global::Com.Norletia.Floatingview.FloatingView? Detach (global::Android.Widget.FrameLayout? container)
		{
			const string __id = "detach.(Landroid/widget/FrameLayout;)Lcom/norletia/floatingview/FloatingView;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Same null-to-zero conversion as Attach(FrameLayout), so Java receives null for a
				// null container.
				__args [0] = new JniArgumentValue ((container == null) ? IntPtr.Zero : ((global::Java.Lang.Object) container).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (container);
			}
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// The connector is an empty string, so this static method has no handler or callback;
		/// static members cannot be overridden, and every call goes straight to Java.
		/// </summary>
		[Register ("get", "()Lcom/norletia/floatingview/FloatingView;", "")]
		public static unsafe global::Com.Norletia.Floatingview.FloatingView? Get ()
		{
			const string __id = "get.()Lcom/norletia/floatingview/FloatingView;";
		
			// StaticMethods calls on the class itself, so no instance is passed and the arguments
			// are null.
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			// The result is wrapped with TransferLocalRef, and a zero handle gives null.
			return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}
#pragma warning restore 0169

		static Delegate? cb_layoutParams_Landroid_view_ViewGroup_LayoutParams_;
#pragma warning disable 0169
		static Delegate GetLayoutParams_Landroid_view_ViewGroup_LayoutParams_Handler ()
		{
			if (cb_layoutParams_Landroid_view_ViewGroup_LayoutParams_ == null)
				cb_layoutParams_Landroid_view_ViewGroup_LayoutParams_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_LayoutParams_Landroid_view_ViewGroup_LayoutParams_);
			return cb_layoutParams_Landroid_view_ViewGroup_LayoutParams_;
		}

		static IntPtr n_LayoutParams_Landroid_view_ViewGroup_LayoutParams_ (IntPtr jnienv, IntPtr native__this, IntPtr native__params)
		{
			global::Com.Norletia.Floatingview.FloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The incoming ViewGroup.LayoutParams is wrapped without ownership; @params is written
			// that way because params is a C# keyword.
			global::Android.Views.ViewGroup.LayoutParams? @params = global::Java.Lang.Object.GetObject<global::Android.Views.ViewGroup.LayoutParams> (native__params, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.LayoutParams (@params));
		}
#pragma warning restore 0169

#pragma warning disable 0169
		[Register ("layoutParams", "(Landroid/view/ViewGroup$LayoutParams;)Lcom/norletia/floatingview/FloatingView;", "GetLayoutParams_Landroid_view_ViewGroup_LayoutParams_Handler")]
		public virtual unsafe global::Com.Norletia.Floatingview.FloatingView? LayoutParams (global::Android.Views.ViewGroup.LayoutParams? @params)
		{
			const string __id = "layoutParams.(Landroid/view/ViewGroup$LayoutParams;)Lcom/norletia/floatingview/FloatingView;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null @params becomes a zero handle for Java; otherwise the existing wrapper's
				// handle is sent.
				__args [0] = new JniArgumentValue ((@params == null) ? IntPtr.Zero : ((global::Java.Lang.Object) @params).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Holds the LayoutParams wrapper alive until the Java call has finished with its
				// handle.
				GC.KeepAlive (@params);
			}
		}
#pragma warning restore 0169

		static Delegate? cb_listener_Lcom_norletia_floatingview_MagnetViewListener_;
#pragma warning disable 0169
		static Delegate GetListener_Lcom_norletia_floatingview_MagnetViewListener_Handler ()
		{
			if (cb_listener_Lcom_norletia_floatingview_MagnetViewListener_ == null)
				cb_listener_Lcom_norletia_floatingview_MagnetViewListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_Listener_Lcom_norletia_floatingview_MagnetViewListener_);
			return cb_listener_Lcom_norletia_floatingview_MagnetViewListener_;
		}

		static IntPtr n_Listener_Lcom_norletia_floatingview_MagnetViewListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_magnetViewListener)
		{
			global::Com.Norletia.Floatingview.FloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The listener is looked up through the IMagnetViewListener interface, so the runtime
			// can return an existing managed implementation or a wrapper for a Java one.
			global::Com.Norletia.Floatingview.IMagnetViewListener? magnetViewListener = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.IMagnetViewListener> (native_magnetViewListener, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Listener (magnetViewListener));
		}
#pragma warning restore 0169

#pragma warning disable 0169
		[Register ("listener", "(Lcom/norletia/floatingview/MagnetViewListener;)Lcom/norletia/floatingview/FloatingView;", "GetListener_Lcom_norletia_floatingview_MagnetViewListener_Handler")]
		public virtual unsafe global::Com.Norletia.Floatingview.FloatingView? Listener (global::Com.Norletia.Floatingview.IMagnetViewListener? magnetViewListener)
		{
			const string __id = "listener.(Lcom/norletia/floatingview/MagnetViewListener;)Lcom/norletia/floatingview/FloatingView;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The cast to Java.Lang.Object assumes the listener implementation derives from
				// it; a plain managed class implementing only the interface would throw
				// InvalidCastException here before Java is called.
				__args [0] = new JniArgumentValue ((magnetViewListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) magnetViewListener).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps the listener wrapper reachable until the Java call returns.
				GC.KeepAlive (magnetViewListener);
			}
		}
#pragma warning restore 0169

		static Delegate? cb_remove;
#pragma warning disable 0169
		static Delegate GetRemoveHandler ()
		{
			if (cb_remove == null)
				cb_remove = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Remove);
			return cb_remove;
		}

		/// <summary>
		/// Bridges Java remove() calls to a managed Remove override and returns its result as a new
		/// local reference.
		/// </summary>
		static IntPtr n_Remove (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Norletia.Floatingview.FloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Remove ());
		}
#pragma warning restore 0169

#pragma warning disable 0169
		[Register ("remove", "()Lcom/norletia/floatingview/FloatingView;", "GetRemoveHandler")]
		public virtual unsafe global::Com.Norletia.Floatingview.FloatingView? Remove ()
		{
			const string __id = "remove.()Lcom/norletia/floatingview/FloatingView;";
		
			// No arguments; the returned Java object is wrapped, and null is returned for a zero
			// handle.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}
#pragma warning restore 0169

		static Delegate? cb_removeAndAdd;
#pragma warning disable 0169
		static Delegate GetRemoveAndAddHandler ()
		{
			if (cb_removeAndAdd == null)
				cb_removeAndAdd = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_RemoveAndAdd);
			return cb_removeAndAdd;
		}

		/// <summary>
		/// Bridges Java removeAndAdd() calls to a managed override, following the same pattern as
		/// n_Remove.
		/// </summary>
		static IntPtr n_RemoveAndAdd (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Norletia.Floatingview.FloatingView __this = global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.RemoveAndAdd ());
		}
#pragma warning restore 0169

#pragma warning disable 0169
		[Register ("removeAndAdd", "()Lcom/norletia/floatingview/FloatingView;", "GetRemoveAndAddHandler")]
		public virtual unsafe global::Com.Norletia.Floatingview.FloatingView? RemoveAndAdd ()
		{
			const string __id = "removeAndAdd.()Lcom/norletia/floatingview/FloatingView;";
		
			// Calls the Java removeAndAdd with no arguments and wraps the FloatingView it returns.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Com.Norletia.Floatingview.FloatingView> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}
#pragma warning restore 0169

		/// <summary>
		/// The one member table shared by every property and method here. It binds the JNI class
		/// name to the managed type and caches the method IDs found through each __id string. Every
		/// invocation and the threshold properties read it, so the class name must match the Java
		/// class exactly or each lookup fails.
		/// </summary>
		private static readonly Java.Interop.JniPeerMembers _members =
			new global::Android.Runtime.XAPeerMembers ("com/norletia/floatingview/FloatingView", typeof (FloatingView));
	}
}
