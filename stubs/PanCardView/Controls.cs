// Stand-in for the controls of the outside package PanCardView (IndicatorsControl): only what
// Voice uses.
using Xamarin.Forms;

namespace PanCardView.Controls
{
    /// <summary>The dots under a carousel.</summary>
    public class IndicatorsControl : StackLayout
    {
        public static readonly BindableProperty ToFadeDurationProperty = BindableProperty.Create(
            nameof(ToFadeDuration), typeof(int), typeof(IndicatorsControl), 0);

        /// <summary>Milliseconds after which the dots fade out (0: never).</summary>
        public int ToFadeDuration
        {
            get => (int)GetValue(ToFadeDurationProperty);
            set => SetValue(ToFadeDurationProperty, value);
        }
    }
}
