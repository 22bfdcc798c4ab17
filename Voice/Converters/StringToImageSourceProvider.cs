using System;
using System.Globalization;
using Xamarin.Forms;

namespace Voice.Converters
{
    /// <summary>
    /// An image address or file name as an ImageSource (CardPopPage's avatar): a web address becomes
    /// a UriImageSource, any other name a file; an empty value gives no source, so the binding's
    /// TargetNullValue shows.
    /// </summary>
    public class StringToImageSourceProvider : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            if (string.IsNullOrWhiteSpace(text))
                return null;
            if (Uri.TryCreate(text, UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                return ImageSource.FromUri(uri);
            return ImageSource.FromFile(text);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
