/*
 * Two converters return the string "Yes" or "No" by matching a bound value against the Text of a
 * Label passed as the converter parameter. StringToYesConverter tests whether a List<string>
 * contains that text, and ConverterYesNo tests whether the value's string form equals it. Both
 * return "No" when any input is missing, and their ConvertBack always returns "No".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Voice.Helpers
{
    public class StringToYesConverter : BindableObject, IValueConverter
    {
        public static BindableProperty YourValueProperty =
                BindableProperty.Create("YourValue", typeof(int), typeof(StringToYesConverter), default(object),
                                        BindingMode.OneWay);

        public int YourValue
        {
            set { SetValue(YourValueProperty, value); }
            get { return (int)GetValue(YourValueProperty); }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (((Label)parameter) != null && value != null && ((List<string>)value).Count > 0)
            {
                string ParValue = ((Label)parameter).Text;
                // The Label text must be an integer string or int.Parse throws. With text "3" and
                // the list {"1","3"} the result is "Yes"; text "0" gives "No" even if the list
                // contains it.
                if (ParValue != null && int.Parse(ParValue) > 0 && ((List<string>)value).Contains(ParValue))
                {
                    return "Yes";
                }
                return "No";
            }
            return "No";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return "No";
        }
    }


    public class ConverterYesNo : BindableObject, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (((Label)parameter) != null && value != null)
            {
                string ParValue = ((Label)parameter).Text;
                // With text "7", a bound 7 or "7" gives "Yes".
                if (ParValue != null && int.Parse(ParValue) > 0 && value.ToString().Equals(ParValue))
                {
                    return "Yes";
                }
                return "No";
            }
            return "No";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return "No";
        }
    }

}
