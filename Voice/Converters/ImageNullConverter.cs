using System;
using System.Globalization;
using Xamarin.Forms;

namespace Voice.Converters
{
    /// <summary>
    /// Whether there is an image to show (TopNPage's level badge): false for no value or an empty
    /// name, true for anything else.
    /// </summary>
    public class ImageNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value == null || (value is string text && string.IsNullOrWhiteSpace(text)));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
