/*
 * Maps an integer to a bool. With a nonzero string parameter, zero gives true; otherwise a nonzero
 * value gives true. ConvertBack turns true into 1 and false into 0.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class ExecuteToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return int.Parse((string)parameter)!= 0 ? (int)value == 0 : (int)value != 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? 1 : 0;
        }
    }
}
