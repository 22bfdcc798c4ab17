/*
 * Two selectors choose a seat's data template by whether its user is null, empty or occupied.
 */
using Xamarin.Forms;
using Voice.Models;
using Voice.Helpers;
namespace Voice.Views
{
	public class GodUserTemplateSelector: DataTemplateSelector
	{
		public DataTemplate GodUserEmptyTemplate { get; set; }
		public DataTemplate GodUserOnTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			// Every item must be a Seat, or the cast throws.
			var seat = (Seat)item;
            if (seat.user == null)
            {
                return GodUserEmptyTemplate;
            }
			else
			{
				return GodUserOnTemplate;
			}
		}
	}
	/// <summary>
	/// Applies the same null-user rule with its own template pair, so another list can show empty
	/// and occupied seats differently.
	/// </summary>
	public class GodSelectedUserTemplateSelector : DataTemplateSelector
	{
		public DataTemplate GodSelectedUserEmptyTemplate { get; set; }
		public DataTemplate GodSelectedUserOnTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			var seat = (Seat)item;
			if (seat.user == null)
			{
				return GodSelectedUserEmptyTemplate;
			}
			else
			{
				return GodSelectedUserOnTemplate;
			}
		}
	}

}
