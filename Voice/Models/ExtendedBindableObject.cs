/*
 * Base for bindable models whose setters assign through SetProperty, which raises PropertyChanged
 * only when the value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Voice.Models
{
    public class ExtendedBindableObject : BindableObject
    {
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "")
        {
            // Equal values return false with no notification; CallerMemberName fills in the
            // calling property's name.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
            {
                return false;
            }

            backingStore = value;
            OnPropertyChanged(propertyName);            
            return true;
        }
    }
}
