/*
 * Chooses a Xamarin.Forms data template for each Models.Seat item, with two selectors that apply
 * the same rule: a seat whose user is null gets the empty template, and any other seat gets the on
 * template.
 */
using Xamarin.Forms;

namespace Voice.Views
{
    public class SystemUserTemplateSelector:DataTemplateSelector
    {
        public DataTemplate SystemUserEmptyTemplate { get; set; }
        public DataTemplate SystemUserOnTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The hard cast throws InvalidCastException for any item that isn't a Seat, and a null
            // item passes the cast but then fails when user is read.
            var seat = (Models.Seat)item;
            if (seat.user == null)
            {
                return SystemUserEmptyTemplate;
            }
            else
            {
                return SystemUserOnTemplate;
            }
        }
    }

    public class SystemSelectedUserTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SystemSelectedUserEmptyTemplate { get; set; }
        public DataTemplate SystemSelectedUserOnTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Same null-user rule as the selector above, applied to the selected-seat templates.
            var seat = (Models.Seat)item;
            if (seat.user == null)
            {
                return SystemSelectedUserEmptyTemplate;
            }
            else
            {
                return SystemSelectedUserOnTemplate;
            }
        }
    }
}
