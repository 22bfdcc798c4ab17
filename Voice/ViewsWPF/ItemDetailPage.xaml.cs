/*
 * Xamarin.Forms page that builds its XAML layout when constructed and adds no behavior of its own
 * when shown.
 */
using System.ComponentModel;
using Voice.Services;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    [DesignTimeVisible(false)]
    public partial class ItemDetailPage : ContentPage
    {
        ItemDetailViewModel viewModel;

        public ItemDetailPage(int id)
        {
            // Creates the controls declared in the page's XAML file.
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
