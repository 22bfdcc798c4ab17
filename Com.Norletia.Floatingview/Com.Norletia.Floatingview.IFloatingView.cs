/*
 * Declares the C# side of a Java interface for a floating, magnet-style view, so C# code can hold
 * and call Java objects of that type through JNI. Every method except the View getter returns a
 * FloatingView. Attach and Detach each come in two overloads, one taking an Activity and one a
 * FrameLayout, and CustomView accepts either a FloatingMagnetView or an int. Each Register
 * attribute carries the Java member name and JNI signature that the runtime uses to match the C#
 * member to its Java counterpart. A listener for click and remove callbacks is supplied through
 * Listener as an IMagnetViewListener.
 */
using Android.Runtime;
using Java.Interop;
using System;

namespace Com.Norletia.Floatingview
{

    /// <summary>
    /// The first argument is the Java interface name in slash form. The empty second argument means
    /// no signature applies at type level. The third names the invoker type the runtime uses to
    /// wrap a Java object that implements this interface when it reaches managed code. Because the
    /// interface extends IJavaObject and IJavaPeerable, any C# implementation must itself be a Java
    /// peer, which in practice means deriving from Java.Lang.Object.
    /// </summary>
    [global::Android.Runtime.Register("com/norletia/floatingview/IFloatingView", "", "Com.Norletia.Floatingview.IFloatingViewInvoker")]
    public interface IFloatingView : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
    {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.norletia.floatingview']/interface[@name='IFloatingView']/method[@name='getView' and count(parameter)=0]"
        global::Com.Norletia.Floatingview.FloatingMagnetView View
        {
            // The getter is registered under the Java name getView with signature
            // ()Lcom/norletia/floatingview/FloatingMagnetView;, meaning no arguments and a
            // FloatingMagnetView result. The connector string names a static handler method on
            // IFloatingViewInvoker in the EnFloatingView assembly, which the runtime uses to route
            // a Java call of getView to a C# class implementing this interface. Every method below
            // follows the same pattern, so renaming a member without updating its attribute and
            // connector breaks that routing.
            [global::Android.Runtime.Register("getView", "()Lcom/norletia/floatingview/FloatingMagnetView;", "GetGetViewHandler:Com.Norletia.Floatingview.IFloatingViewInvoker, EnFloatingView")]
            get;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.norletia.floatingview']/interface[@name='IFloatingView']/method[@name='SetButtonImageUrl' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.lang.String']]"
        [global::Android.Runtime.Register("SetButtonImageUrl", "(ILjava/lang/String;)Lcom/norletia/floatingview/FloatingView;", "GetSetButtonImageUrl_ILjava_lang_String_Handler:Com.Norletia.Floatingview.IFloatingViewInvoker, EnFloatingView")]
        global::Com.Norletia.Floatingview.FloatingView SetButtonImageUrl(int p0, string p1);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.norletia.floatingview']/interface[@name='IFloatingView']/method[@name='add' and count(parameter)=0]"
        [global::Android.Runtime.Register("add", "()Lcom/norletia/floatingview/FloatingView;", "GetAddHandler:Com.Norletia.Floatingview.IFloatingViewInvoker, EnFloatingView")]
        global::Com.Norletia.Floatingview.FloatingView Add();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.norletia.floatingview']/interface[@name='IFloatingView']/method[@name='attach' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
        [global::Android.Runtime.Register("attach", "(Landroid/app/Activity;)Lcom/norletia/floatingview/FloatingView;", "GetAttach_Landroid_app_Activity_Handler:Com.Norletia.Floatingview.IFloatingViewInvoker, EnFloatingView")]
        global::Com.Norletia.Floatingview.FloatingView Attach(global::Android.App.Activity p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.norletia.floatingview']/interface[@name='IFloatingView']/method[@name='attach' and count(parameter)=1 and parameter[1][@type='android.widget.FrameLayout']]"
        [global::Android.Runtime.Register("attach", "(Landroid/widget/FrameLayout;)Lcom/norletia/floatingview/FloatingView;", "GetAttach_Landroid_widget_FrameLayout_Handler:Com.Norletia.Floatingview.IFloatingViewInvoker, EnFloatingView")]
        global::Com.Norletia.Floatingview.FloatingView Attach(global::Android.Widget.FrameLayout p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.norletia.floatingview']/interface[@name='IFloatingView']/method[@name='customView' and count(parameter)=1 and parameter[1][@type='com.norletia.floatingview.FloatingMagnetView']]"
        [global::Android.Runtime.Register("customView", "(Lcom/norletia/floatingview/FloatingMagnetView;)Lcom/norletia/floatingview/FloatingView;", "GetCustomView_Lcom_norletia_floatingview_FloatingMagnetView_Handler:Com.Norletia.Floatingview.IFloatingViewInvoker, EnFloatingView")]
        global::Com.Norletia.Floatingview.FloatingView CustomView(global::Com.Norletia.Floatingview.FloatingMagnetView p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.norletia.floatingview']/interface[@name='IFloatingView']/method[@name='customView' and count(parameter)=1 and parameter[1][@type='int']]"
        [global::Android.Runtime.Register("customView", "(I)Lcom/norletia/floatingview/FloatingView;", "GetCustomView_IHandler:Com.Norletia.Floatingview.IFloatingViewInvoker, EnFloatingView")]
        global::Com.Norletia.Floatingview.FloatingView CustomView(int p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.norletia.floatingview']/interface[@name='IFloatingView']/method[@name='detach' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
        [global::Android.Runtime.Register("detach", "(Landroid/app/Activity;)Lcom/norletia/floatingview/FloatingView;", "GetDetach_Landroid_app_Activity_Handler:Com.Norletia.Floatingview.IFloatingViewInvoker, EnFloatingView")]
        global::Com.Norletia.Floatingview.FloatingView Detach(global::Android.App.Activity p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.norletia.floatingview']/interface[@name='IFloatingView']/method[@name='detach' and count(parameter)=1 and parameter[1][@type='android.widget.FrameLayout']]"
        [global::Android.Runtime.Register("detach", "(Landroid/widget/FrameLayout;)Lcom/norletia/floatingview/FloatingView;", "GetDetach_Landroid_widget_FrameLayout_Handler:Com.Norletia.Floatingview.IFloatingViewInvoker, EnFloatingView")]
        global::Com.Norletia.Floatingview.FloatingView Detach(global::Android.Widget.FrameLayout p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.norletia.floatingview']/interface[@name='IFloatingView']/method[@name='layoutParams' and count(parameter)=1 and parameter[1][@type='android.view.ViewGroup.LayoutParams']]"
        [global::Android.Runtime.Register("layoutParams", "(Landroid/view/ViewGroup$LayoutParams;)Lcom/norletia/floatingview/FloatingView;", "GetLayoutParams_Landroid_view_ViewGroup_LayoutParams_Handler:Com.Norletia.Floatingview.IFloatingViewInvoker, EnFloatingView")]
        global::Com.Norletia.Floatingview.FloatingView LayoutParams(global::Android.Views.ViewGroup.LayoutParams p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.norletia.floatingview']/interface[@name='IFloatingView']/method[@name='listener' and count(parameter)=1 and parameter[1][@type='com.norletia.floatingview.MagnetViewListener']]"
        [global::Android.Runtime.Register("listener", "(Lcom/norletia/floatingview/MagnetViewListener;)Lcom/norletia/floatingview/FloatingView;", "GetListener_Lcom_norletia_floatingview_MagnetViewListener_Handler:Com.Norletia.Floatingview.IFloatingViewInvoker, EnFloatingView")]
        global::Com.Norletia.Floatingview.FloatingView Listener(global::Com.Norletia.Floatingview.IMagnetViewListener p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.norletia.floatingview']/interface[@name='IFloatingView']/method[@name='remove' and count(parameter)=0]"
        [global::Android.Runtime.Register("remove", "()Lcom/norletia/floatingview/FloatingView;", "GetRemoveHandler:Com.Norletia.Floatingview.IFloatingViewInvoker, EnFloatingView")]
        global::Com.Norletia.Floatingview.FloatingView Remove();
    }

}
