using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
namespace Voice.Controls.Touch
{
    public class ViewEffects : BindableObject
    {
        public static readonly BindableProperty TooltipProperty = BindableProperty.CreateAttached("Tooltip", typeof(string), typeof(ViewEffects), null, propertyChanged: OnTooltipChanged);

        public ViewEffects()
        {
        }

        /// <summary>
        /// Any value except the empty string, null included, adds a TouchEffect carrying it, in
        /// place of the one that carried the previous text. Only the empty string removes one, the
        /// first found. Bindables that are not a View are ignored.
        /// </summary>
        private static void OnTooltipChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as View;
            if (view == null) return;

            var tooltipValue = (string)newValue;

            if (tooltipValue != "")
            {
                var oldEffect = view.Effects.FirstOrDefault(e => e is TouchEffect touch && touch.Tooltip == (string)oldValue);
                if (oldEffect != null && !string.IsNullOrEmpty((string)oldValue))
                {
                    view.Effects.Remove(oldEffect);
                }
                var effect = new TouchEffect();
                effect.Tooltip = tooltipValue;
                view.Effects.Add(effect);
            }
            else
            {
                var tooltipEffect = view.Effects.FirstOrDefault(e => e is TouchEffect);
                if (tooltipEffect != null)
                {
                    view.Effects.Remove(tooltipEffect);
                }
            }

        }

        public string Tooltip
        {
            get { return (string)GetValue(TooltipProperty); }
            set { SetValue(TooltipProperty, value); }
        }
    }
}
