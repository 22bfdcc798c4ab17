/*
 * Code-behind for a compiled-XAML cell whose tap handler opens a card popup for the tapped number.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{	
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class OrderPushPlainMessageViewCell : ViewCell
	{	
		public OrderPushPlainMessageViewCell ()
		{
			InitializeComponent ();
		}
		void TapGestureRecognizer_Tapped (object sender, System.EventArgs e)
		{
			// The tap parameter is turned to text and parsed, so a null or non-numeric value
			// throws.
			new Views.CardPopPage (int.Parse (((TappedEventArgs)e).Parameter.ToString ()), this).PopUserCard ();
		}
	}
}
