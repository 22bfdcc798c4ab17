using Xamarin.Forms;

namespace Voice.Controls.Touch
{
    /// <summary>
    /// Reports the presses and releases on the view it is attached to. Each platform's
    /// "Voice.TouchEffect" calls OnTouchAction; Capture asks that releases be reported too.
    /// </summary>
    public class TouchEffect : RoutingEffect
    {
        public delegate void TouchActionEventHandler(object sender, TouchActionEventArgs args);

        public event TouchActionEventHandler TouchAction;

        public TouchEffect() : base("Voice.TouchEffect")
        {
        }

        public bool Capture { get; set; }

        public string Tooltip { get; set; }

        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            TouchAction?.Invoke(element, args);
        }
    }
}
