/*
 * Builds a content view that holds one custom VoiceButton, added in code to the TheContent
 * container from the XAML. The button turns red while pressed and blue once released.
 */
using Voice.ViewModels;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Voice.App;
using static Voice.ViewModels.CommonViewModel;
using Voice.Services;
using MessagingCenter = Xamarin.Forms.MessagingCenter;


namespace Voice.ViewsWPF
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VoiceButtonControl : ContentView
    {
        public VoiceButtonControl()
        {
            InitializeComponent();

            VoiceButton myButton = new VoiceButton
            {
                Text = "自定义按钮",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // InitializeComponent must run first, so that TheContent exists before the button is
            // added to it.
            TheContent.Children.Add(myButton);

            myButton.Pressed += (sender, args) =>
            {
                myButton.BackgroundColor = Color.Red;
            };

            myButton.Released += (sender, args) =>
            {
                myButton.BackgroundColor = Color.Blue;
            };
        }
    }
}
