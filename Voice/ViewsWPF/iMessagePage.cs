/*
 * Builds a Xamarin.Forms page whose entire visible content is a stack layout holding one title
 * label.
 */
using Xamarin.Forms;
namespace Voice.ViewsWPF
{
    public class iMessagePage : ContentPage
    {
        public iMessagePage()
        {
            var lblTitle = new Label { Text = "语音" };
            var mainStackLayout = new StackLayout
            {
                Children = { lblTitle },
            };
            Content = mainStackLayout;
        }
    }
}
