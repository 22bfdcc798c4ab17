using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ResolutionGroupName("Voice")]
namespace Voice.Droid.ControlRenderers
{
    public partial class TouchEffectRenderer
    {
        /// <summary>
        /// Listens to the touches of the native view (the control, or the container when there is
        /// none) once the element carries a TouchEffect.
        /// </summary>
        protected override void OnAttached()
        {
            view = Control == null ? Container : Control;
            formsElement = Element;
            libTouchEffect = (Controls.Touch.TouchEffect)Element.Effects.FirstOrDefault(e => e is Controls.Touch.TouchEffect);
            if (libTouchEffect != null && view != null)
            {
                fromPixels = view.Context.FromPixels;
                view.Touch += OnTouch;
                _attached = true;
            }
        }
    }
}
