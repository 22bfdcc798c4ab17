using System;
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// The desktop pages' message box: shows the title and message it is given, with an OK button,
    /// and a cancel button for the *_CONFIRM kinds. Result is raised with true for OK and false
    /// for cancel, then the box closes. A Dictionary message (Balance_Alert) is kept in PayPara and
    /// shows its "money" value.
    /// </summary>
    public class AlertPopPage : PopupPage
    {
        public Dictionary<string, string> PayPara;
        public EventHandler<bool> Result;

        /// <summary>The kinds that callers name through the enum rather than a string.</summary>
        public enum AlertPopType
        {
            MessageBox_OK
        }

        public AlertPopPage(AlertPopType type, object title, object message) : this(type.ToString(), title, message)
        {
        }

        public AlertPopPage(string type, object message) : this(type, "", message)
        {
        }

        public AlertPopPage(string type, object title, object message)
        {
            PayPara = message as Dictionary<string, string>;
            string text = message as string;
            if (PayPara != null)
                PayPara.TryGetValue("money", out text);

            var buttons = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center };
            if (type != null && type.EndsWith("CONFIRM"))
                buttons.Children.Add(CreateButton("取消", false));
            buttons.Children.Add(CreateButton("确定", true));

            var layout = new StackLayout { Padding = 20, BackgroundColor = Color.White, VerticalOptions = LayoutOptions.Center };
            if (title is string titleText && titleText.Length > 0)
                layout.Children.Add(new Label { Text = titleText, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center });
            layout.Children.Add(new Label { Text = text ?? "", HorizontalTextAlignment = TextAlignment.Center });
            layout.Children.Add(buttons);
            Content = layout;
        }

        Button CreateButton(string text, bool answer)
        {
            var button = new Button { Text = text };
            button.Clicked += async (sender, e) =>
            {
                Result?.Invoke(this, answer);
                if (PopupNavigation.Instance.PopupStack.Contains(this))
                    await PopupNavigation.Instance.RemovePageAsync(this);
                else if (Navigation.ModalStack.Contains(this))
                    await Navigation.PopModalAsync();
            };
            return button;
        }
    }
}
