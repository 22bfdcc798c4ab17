using System;
using Voice.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice
{
    /// <summary>
    /// {i18n:Translate Text=Key} in XAML, or GetValue(key) in code: the app's text of that name
    /// from AppResources; the name itself when there is no such text.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return GetValue(Text);
        }

        public string GetValue(string key)
        {
            if (string.IsNullOrEmpty(key))
                return string.Empty;
            return AppResources.ResourceManager.GetString(key, AppResources.Culture) ?? key;
        }
    }
}
