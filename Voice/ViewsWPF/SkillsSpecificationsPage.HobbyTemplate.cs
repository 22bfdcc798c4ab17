/*
 * Builds the item template for a list of hobbies. Each item is a fixed-size rounded frame holding
 * a centered label bound to the item's hobby_name. Two data triggers on the item's rownum mark it
 * as selected: one changes the frame background and the other the label text color. A tap
 * recognizer on the frame calls TapGestureRecognizer_Tapped with the tapped item as its command
 * parameter.
 */
using Voice.Helpers;
using Rg.Plugins.Popup.Services;
using Plugins.Toast;
using System.Runtime;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static System.Net.WebRequestMethods;
using Plugin.Media;

namespace Voice.ViewsWPF
{
    public partial class SkillsSpecificationsPage : ContentPage
    {
        public class SkillsSpecificationsModel
        {
            public string Image { get; set; }
        }

        private DataTemplate CreateHobbyItemTemplate()
        {
            // The factory lambda runs once for each realized item, so every item gets its own
            // frame, triggers and tap recognizer.
            return new DataTemplate(() =>
            {
                var info = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Margin = new Thickness(0, 0, 14, 0),
                    VerticalOptions = LayoutOptions.Center,
                    IsVisible = true,
                    Padding = new Thickness(0),
                    WidthRequest = 100,
                    HeightRequest = 40,
                    CornerRadius = 6,
                    BackgroundColor = Color.FromHex("#E7EAF0")
                };

                // When rownum matches "1", the background changes to #2C9EFF. For any other value,
                // the #E7EAF0 set above applies again.
                var selectedFrame = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("rownum"),
                    Value = "1"
                };
                selectedFrame.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = Color.FromHex("#2C9EFF")
                });
                info.Triggers.Add(selectedFrame);

                var tap = new TapGestureRecognizer();
                tap.Tapped += TapGestureRecognizer_Tapped;
                // Binding "." passes the whole bound item, so the handler can tell which hobby was
                // tapped.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                info.GestureRecognizers.Add(tap);

                var lbName = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.FromHex("#5F5F6B"),
                    FontSize = 14,
                    HeightRequest = 20,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                lbName.SetBinding(Label.TextProperty, "hobby_name");

                // Uses the same rownum condition as the frame trigger, so the text turns white
                // exactly when the background turns blue.
                var selectedLabel = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("rownum"),
                    Value = "1"
                };
                selectedLabel.Setters.Add(new Setter
                {
                    Property = Label.TextColorProperty,
                    Value = Color.FromHex("#ffffff")
                });
                lbName.Triggers.Add(selectedLabel);

                // With zero padding and a fixed 100 by 40 size, a long hobby_name is clipped
                // rather than widening the frame.
                info.Content = lbName;
                return info;
            });
        }
    }
}
