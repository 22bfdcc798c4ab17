/*
 * Declares an abstract view model base whose subclasses must supply a DataTemplate through
 * getTemplateSelector.
 */
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public abstract class TemplateSelectorViewModel : BaseViewModel
    {
        public abstract DataTemplate getTemplateSelector();
        protected TemplateSelectorViewModel()
        {
        }
    }
}
