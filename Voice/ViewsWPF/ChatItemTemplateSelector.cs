/*
 * Chooses a data template for chat items, returning the same DefaultTemplate for every item and
 * container.
 */
using Xamarin.Forms;
using Voice;

namespace Voice.ViewsWPF
{
    public class ChatItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }

        double height = 10;

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return DefaultTemplate;
        }
    }
}
