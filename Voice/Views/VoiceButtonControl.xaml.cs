/*
 * Builds a content view that adds one VoiceButton to its layout in code, filling the row; the
 * button turns red while held and blue once let go.
 */
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VoiceButtonControl : ContentView
    {
        public VoiceButtonControl()
        {
            InitializeComponent();

            var myButton = new Models.VoiceButton { Text = "自定义按钮", HorizontalOptions = LayoutOptions.FillAndExpand };
            TheContent.Children.Add(myButton);

            // Both handlers close over myButton, so each colour change affects only this button.
            myButton.Pressed += (sender, args) => myButton.BackgroundColor = Color.Red;
            myButton.Released += (sender, args) => myButton.BackgroundColor = Color.Blue;
        }
    }
}
