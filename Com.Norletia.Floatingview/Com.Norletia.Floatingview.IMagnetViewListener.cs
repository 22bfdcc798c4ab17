using Android.Runtime;
using Java.Interop;
using System;

namespace Com.Norletia.Floatingview
{

	/// <summary>
	/// The named invoker wraps a Java-side implementation coming into C#. A C# implementation goes
	/// the other way and must be a Java peer, which IMagnetViewListenerImplementor provides.
	/// </summary>
	[global::Android.Runtime.Register ("com/norletia/floatingview/MagnetViewListener", "", "Com.Norletia.Floatingview.IMagnetViewListenerInvoker")]
	public interface IMagnetViewListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
	{
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norletia.floatingview']/interface[@name='MagnetViewListener']/method[@name='onClick' and count(parameter)=1 and parameter[1][@type='com.norletia.floatingview.FloatingMagnetView']]"
		[global::Android.Runtime.Register ("onClick", "(Lcom/norletia/floatingview/FloatingMagnetView;)V", "GetOnClick_Lcom_norletia_floatingview_FloatingMagnetView_Handler:Com.Norletia.Floatingview.IMagnetViewListenerInvoker, EnFloatingView")]
		void OnClick (global::Com.Norletia.Floatingview.FloatingMagnetView p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norletia.floatingview']/interface[@name='MagnetViewListener']/method[@name='onRemove' and count(parameter)=1 and parameter[1][@type='com.norletia.floatingview.FloatingMagnetView']]"
		[global::Android.Runtime.Register ("onRemove", "(Lcom/norletia/floatingview/FloatingMagnetView;)V", "GetOnRemove_Lcom_norletia_floatingview_FloatingMagnetView_Handler:Com.Norletia.Floatingview.IMagnetViewListenerInvoker, EnFloatingView")]
		void OnRemove (global::Com.Norletia.Floatingview.FloatingMagnetView p0);

	}

}
