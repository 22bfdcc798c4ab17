using Xamarin.Forms;

namespace Voice.Controls
{
    /// <summary>A frame filled with a left-to-right gradient from StartColor to EndColor.</summary>
    public class GradientColorStack : Frame
    {
        public static readonly BindableProperty StartColorProperty = BindableProperty.Create(
            nameof(StartColor), typeof(Color), typeof(GradientColorStack), Color.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((GradientColorStack)bindable).UpdateBackground());

        public static readonly BindableProperty EndColorProperty = BindableProperty.Create(
            nameof(EndColor), typeof(Color), typeof(GradientColorStack), Color.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((GradientColorStack)bindable).UpdateBackground());

        public Color StartColor
        {
            get => (Color)GetValue(StartColorProperty);
            set => SetValue(StartColorProperty, value);
        }

        public Color EndColor
        {
            get => (Color)GetValue(EndColorProperty);
            set => SetValue(EndColorProperty, value);
        }

        void UpdateBackground()
        {
            Background = new LinearGradientBrush(new GradientStopCollection
            {
                new GradientStop(StartColor, 0),
                new GradientStop(EndColor, 1),
            }, new Point(0, 0.5), new Point(1, 0.5));
        }
    }
}
