/*
 * Code-behind for a list cell whose layout comes from XAML.
 */
using Xamarin.Forms;

namespace Voice.CustomCellsWPF
{	
	/// <summary>
	/// 消息cell模板
	/// </summary>
	public partial class MessageRemindCell : ViewCell
	{	
		public MessageRemindCell ()
		{
			// Loads the XAML layout; named elements stay unset until this runs.
			InitializeComponent ();
		}
	}
}
