/*
 * Builds the item template for a hobby list: each item is a padded stack holding the hobby name
 * with a small blue bar under it. The item whose rownum is "1" gets a blue name and a visible bar,
 * while every other item shows a grey name and no bar. Taps on any item go to the page's shared
 * tap handler.
 */
using FFImageLoading.Forms;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Voice.Views
{
    public partial class SkillsSpecificationsPage : ContentPage
    {
        #region class SkillsSpecificationsModel
        /// <summary>
        /// Holds a single Image string; nothing in this template binds to it.
        /// </summary>
        public class SkillsSpecificationsModel
        {
            public string Image { get; set; }
        }
        #endregion

        #region hobby item template
        private DataTemplate CreateHobbyItemTemplate()
        {
            // The factory runs once per realized item, so each item gets its own views, recognizer
            // and triggers.
            return new DataTemplate(() =>
            {
                var info = new StackLayout
                {
                    StyleId = "info",
                    Margin = new Thickness(0, 6, 20, 0),
                    Padding = new Thickness(10)
                };
                var tap = new TapGestureRecognizer();
                tap.Tapped += TapGestureRecognizer_Tapped;
                // Binding to "." passes the item's whole binding context as the command parameter,
                // so the shared handler can tell which hobby was tapped.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                info.GestureRecognizers.Add(tap);

                var lbName = new Label
                {
                    StyleId = "lbName",
                    TextColor = Color.FromHex("#97979F"),
                    FontSize = 16,
                    HeightRequest = 20,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                lbName.SetBinding(Label.TextProperty, "hobby_name");
                // DataTrigger setters are undone when rownum stops matching, so the label returns
                // to grey without extra code.
                var nameTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("rownum"),
                    Value = "1"
                };
                nameTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#2C9EFF") });
                lbName.Triggers.Add(nameTrigger);
                info.Children.Add(lbName);

                // Hidden by default, so only the trigger below can show it.
                var underline = new BoxView
                {
                    HeightRequest = 4,
                    CornerRadius = 4,
                    WidthRequest = 30,
                    HorizontalOptions = LayoutOptions.Center,
                    IsVisible = false,
                    BackgroundColor = Color.FromHex("#2C9EFF")
                };
                var underlineTrigger = new DataTrigger(typeof(BoxView))
                {
                    Binding = new Binding("rownum"),
                    Value = "1"
                };
                underlineTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                underline.Triggers.Add(underlineTrigger);
                info.Children.Add(underline);

                return info;
            });
        }
        #endregion
    }
}
