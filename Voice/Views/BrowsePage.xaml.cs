/*
 * Code-behind for a page that shows a large image chosen from a row of thumbnail buttons and marks
 * the chosen thumbnail with a blue border. It reports page start and end to an ICommonTools
 * service from DependencyService.
 */
using System;
using Plugins.Toast;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BrowsePage : ContentPage

    {
        public BrowsePage()
        {
            InitializeComponent();
        }
        private void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            
            var btn = (ImageButton)sender;
            ImgBro.Source = btn.Source;
            var byg = broImg.Children;
            // The cast requires every child of broImg to be an ImageButton. Any child with border
            // width 2 loses its highlight.
            for (int i = 0; i < byg.Count; i++)
            {
                if (((ImageButton)byg[i]).BorderWidth == 2)
                {
                    ((ImageButton)byg[i]).BorderWidth = 0;
                }
            }
            // This runs after the loop, so re-clicking the selected thumbnail keeps it
            // highlighted.
            btn.BorderWidth = 2;
            btn.BorderColor = Color.FromHex("#009cff");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // This uses the same type-name key as OnAppearing, so start and end calls pair up.
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
    }
}
