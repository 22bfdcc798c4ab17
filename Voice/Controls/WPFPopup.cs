/*
 * StackLayout subclass with bindable IsOpen and PlacementTarget properties, registered under those
 * names but held in lowercase static fields.
 */
using System;
using Xamarin.Forms;

namespace Voice.Controls
{
    public class WPFPopup : StackLayout
    {
        /// <summary>
        /// Default false, so IsOpen reads false until it is set.
        /// </summary>
        public static readonly BindableProperty isOpen = BindableProperty.Create("IsOpen", typeof(Boolean), typeof(WPFPopup), false);
        public bool IsOpen
        {
            get { return (Boolean)GetValue(isOpen); }
            set { SetValue(isOpen, value); }
        }

        /// <summary>
        /// No default is given, so PlacementTarget reads null until it is set.
        /// </summary>
        public static readonly BindableProperty placementTarget = BindableProperty.Create("PlacementTarget", typeof(string), typeof(WPFPopup));
        public string PlacementTarget
        {
            get { return (string)GetValue(placementTarget); }
            set { SetValue(placementTarget, value); }
        }
    }
}
