/*
 * Returns HomeUserOnTemplate for every item, so all bound items share one template whatever their
 * data.
 */
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    public class HomeUserTemplateSelector : DataTemplateSelector
    {
        public DataTemplate HomeUserOnTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return HomeUserOnTemplate;
        }
    }
}
