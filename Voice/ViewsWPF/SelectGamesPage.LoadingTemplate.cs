/*
 * Adds to the page a list cell template that shows one fixed loading label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class SelectGamesPage : ContentPage
    {
        /// <summary>
        /// The factory lambda runs each time the template creates a cell.
        /// </summary>
        private readonly DataTemplate loadingTemplate = new DataTemplate(() => new ViewCell
        {
            View = new Label { Text = "加载中......" }
        });
    }
}
