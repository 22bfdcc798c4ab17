using System;
using Xamarin.Forms;

namespace Voice.Controls
{
    /// <summary>
    /// A web view that opens Uri and passes the page's messages (sent through its script bridge)
    /// to the action registered with RegisterAction.
    /// </summary>
    public class HybridWebView : WebView
    {
        Action<string> action;

        public static readonly BindableProperty UriProperty = BindableProperty.Create(
            nameof(Uri), typeof(string), typeof(HybridWebView), default(string),
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                if (!string.IsNullOrEmpty((string)newValue))
                    ((HybridWebView)bindable).Source = new UrlWebViewSource { Url = (string)newValue };
            });

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        /// <summary>The signed-in user's token, for pages that ask for it.</summary>
        public string Token { get; set; }

        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }

        /// <summary>Called with a message the page sent.</summary>
        public void InvokeAction(string data)
        {
            if (action == null || data == null)
                return;
            action.Invoke(data);
        }

        /// <summary>Opens url in place of the current page.</summary>
        public void OnReloadUri(string url)
        {
            Uri = url;
        }
    }
}
