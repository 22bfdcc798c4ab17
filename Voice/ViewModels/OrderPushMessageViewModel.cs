/*
 * Shows a user system message as an order push item. MessageData reads the base field cast to
 * UserSystemMessageData and writes through the base property. The template selector returns one
 * shared plain cell template whenever data is present, and null otherwise.
 */
using Voice.Models;
using Voice.CustomCells;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace Voice.ViewModels
{
    public class OrderPushMessageViewModel : AbstractCheckedMessageViewModel
    {
        public int _Id { get; set; } = -1;
        public new UserSystemMessageData MessageData
        {
            get
            {
                // The explicit cast throws if the base field holds a message of another type.
                return (UserSystemMessageData)_MessageData;
            }
            set
            {
                base.MessageData = value;
            }
        }
        private static readonly DataTemplate OrderPushPlainDataMessageTemplate = new DataTemplate(typeof(OrderPushPlainMessageViewCell));

        public OrderPushMessageViewModel(int MyId) : base(MyId)
        {

        }

        public override DataTemplate getTemplateSelector()
        {
            if (MessageData == null)
            {
                return null;
            }
            else
            {
                return OrderPushPlainDataMessageTemplate;
            }
        }
    }
}
