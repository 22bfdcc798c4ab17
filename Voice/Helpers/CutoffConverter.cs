/*
 * Three one-way Xamarin.Forms value converters turn a bound value into a display result.
 * CutoffConverter and CutoffStringConverter return a bool from comparing an int, or a string's
 * length, against Cutoff. ReturnStringConverter shortens text to Lenght characters plus "...".
 * Each ConvertBack throws NotSupportedException, so a binding that writes back through one of
 * these fails.
 */
using Xamarin.Forms;
using System;
using System.Globalization;

namespace Voice.Helpers
{
    public class CutoffConverter : IValueConverter
    {
        public int Cutoff { get; set; }


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int or the cast throws; with Cutoff 3, a value of 5 gives
            // true and 3 gives false.
            return (((int)value) > Cutoff);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
    public class CutoffStringConverter : IValueConverter
    {
        public int Cutoff { get; set; }


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
                return value.ToString().Length > Cutoff;
            else
                return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
    public class ReturnStringConverter : IValueConverter
    {
        public int Lenght { get; set; }


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = string.Empty;
            if (value != null)
            {
                // With Lenght 5, "abcdefgh" becomes "abcde..." and "abc" passes through unchanged;
                // a null value returns the empty string.
                if (value.ToString().Length > Lenght)
                    str = value.ToString().Substring(0,Lenght) + "...";
                else
                    str = value.ToString();
            }
            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
