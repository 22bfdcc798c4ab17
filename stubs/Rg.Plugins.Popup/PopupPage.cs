// Stand-in for PopupPage of the outside package Rg.Plugins.Popup: only what Voice uses.
// A popup is a ContentPage shown above the current page; see PopupNavigation for how it is kept.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://rotorgames.com/", "Rg.Plugins.Popup.Pages")]

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create(
            nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public static readonly BindableProperty BackgroundInputTransparentProperty = BindableProperty.Create(
            nameof(BackgroundInputTransparent), typeof(bool), typeof(PopupPage), false);

        // Position of the pointer over the popup, set by the desktop pages (ViewsWPF).
        public static readonly BindableProperty MouseXProperty = BindableProperty.Create(
            nameof(MouseX), typeof(double), typeof(PopupPage), 0d);

        public static readonly BindableProperty MouseYProperty = BindableProperty.Create(
            nameof(MouseY), typeof(double), typeof(PopupPage), 0d);

        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        public bool BackgroundInputTransparent
        {
            get => (bool)GetValue(BackgroundInputTransparentProperty);
            set => SetValue(BackgroundInputTransparentProperty, value);
        }

        public double MouseX
        {
            get => (double)GetValue(MouseXProperty);
            set => SetValue(MouseXProperty, value);
        }

        public double MouseY
        {
            get => (double)GetValue(MouseYProperty);
            set => SetValue(MouseYProperty, value);
        }

        /// <summary>A tap outside the popup's content; true lets the popup close.</summary>
        protected virtual bool OnBackgroundClicked() => true;
    }
}
