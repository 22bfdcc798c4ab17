using System.Windows.Input;
using Xamarin.Forms;

namespace Voice
{
    /// <summary>
    /// Long-tap attached properties that OrderCenterPage's order rows set (a command and its
    /// parameter), missing from the first commit. They only hold the values: a long press is a
    /// platform gesture, and no renderer or effect in the app reads them.
    /// </summary>
    public static class CustomBehavior
    {
        public static readonly BindableProperty LongTapCommandProperty =
            BindableProperty.CreateAttached("LongTapCommand", typeof(ICommand), typeof(CustomBehavior), null);

        public static readonly BindableProperty LongTapCommandParameterProperty =
            BindableProperty.CreateAttached("LongTapCommandParameter", typeof(object), typeof(CustomBehavior), null);

        public static ICommand GetLongTapCommand(BindableObject view) => (ICommand)view.GetValue(LongTapCommandProperty);

        public static void SetLongTapCommand(BindableObject view, ICommand value) => view.SetValue(LongTapCommandProperty, value);

        public static object GetLongTapCommandParameter(BindableObject view) => view.GetValue(LongTapCommandParameterProperty);

        public static void SetLongTapCommandParameter(BindableObject view, object value) => view.SetValue(LongTapCommandParameterProperty, value);
    }
}
