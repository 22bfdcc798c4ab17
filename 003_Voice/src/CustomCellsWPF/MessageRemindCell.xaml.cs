using Xamarin.Forms;
using Voice.Entity;
using Voice.ControlModels;

namespace Voice.CustomCellsWPF
{	
	/// <summary>
	/// 消息cell模板
	/// </summary>
	public partial class MessageRemindCell : ViewCell
	{	
		public MessageRemindCell ()
		{
			InitializeComponent ();
		}
	}
}
