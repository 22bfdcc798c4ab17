/*
 * Lets each bound item pick its own Xamarin.Forms template: both selectors cast the item to
 * TemplateSelectorViewModel and return that item's getTemplateSelector result.
 */
using Voice.ViewModels;
using Xamarin.Forms;

namespace Voice
{
    public class MessageTemplateSelector : DataTemplateSelector
    {
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var BodyTemplate = item as TemplateSelectorViewModel;
            // A null item or one of any other type gets no template.
            if (BodyTemplate == null)
                return null;

            return BodyTemplate.getTemplateSelector();
           
        }
    }

    /// <summary>
    /// Same logic as MessageTemplateSelector.
    /// </summary>
    public class LobbyMessageTemplateSelector : DataTemplateSelector
    {
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var BodyTemplate = item as TemplateSelectorViewModel;
            if (BodyTemplate == null)
                return null;

            return BodyTemplate.getTemplateSelector();

        }
    }
}
