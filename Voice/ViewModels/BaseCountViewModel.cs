/*
 * Base view model with overridable load and unload hooks that by default finish at once.
 */
using System.Threading.Tasks;

namespace Voice.ViewModels
{
    public class BaseCountViewModel : Models.ExtendedBindableObject
    {
        public virtual Task LoadAsync()
        {
            return Task.CompletedTask;
        }
        public virtual Task UnloadAsync()
        {
            return Task.CompletedTask;
        }
    }
}
