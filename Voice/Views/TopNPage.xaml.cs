/*
 * Shows ranking lists from a TopNViewModel that the page creates and binds to itself. The
 * constructor loads data by running two of that view model's commands. The back handler pops the
 * page off the navigation stack. One tap handler shows or hides a detail section, restyles its tab
 * and swaps a small arrow icon. It records that icon in rankIcon so the next tap can remove it.
 */
using System;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugins.Toast;
using FFImageLoading.Transformations;
using Plugin.Permissions;
using FFImageLoading.Forms;
using Plugin.Geolocator;
using Acr.UserDialogs;
using Refractored.XamForms.PullToRefresh;
using Xamarin.Forms.Internals;
using Plugins.Toast.Abstractions;
using PanCardView;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Plugin.Geolocator.Abstractions;


namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopNPage : ContentPage
    {
        /// <summary>
        /// The icon that Contribution_Tapped added last; it stays null until the first tap, and
        /// both branches replace it.
        /// </summary>
        private ImageButton rankIcon;

        TopNViewModel viewModel;

        public TopNPage()
        { 
            InitializeComponent();
            // The XAML elements exist only after InitializeComponent. The view model is kept in a
            // field so its commands can be run below.
            BindingContext = viewModel = new TopNViewModel();
            // The last-rank command is executed before the current-rank command, each with a null
            // parameter.
            viewModel.GetLastRankCommand.Execute(null);
            viewModel.GetRankCommand.Execute(null);
        }
        #region 返回事件
        private void TopBarBack(object sender, EventArgs e)
        {
            // PopAsync is not awaited, so the handler returns before navigation finishes.
            Navigation.PopAsync();
        }
        #endregion

        #region 魅力榜 
        private void Contribution_Tapped(object sender, EventArgs e)
        {
            // Toggles on the current visibility of contributionDel. The colours and icon set in each branch
            // follow that state.
            if (contributionDel.IsVisible)
            {
                // Tracing from a visible section: the first tap hides it, greys the tab and adds
                // rakingup.png. The second tap shows it, whitens the tab and adds rankingdn.png.
                contributionDel.IsVisible = false;
                contribution.BackgroundColor = Color.FromHex("#F4F5F8");
                contributionText.TextColor = Color.FromHex("#8D94A7");
                // Replaces any icon added on an earlier pass, so the tab holds at most one added icon.
                if (rankIcon != null)
                    contribution.Children.Remove(rankIcon);
                ImageButton imageButton = new ImageButton
                {
                    Source = "rakingup.png",
                    WidthRequest = 16,
                    HeightRequest = 16
                };
                contribution.Children.Add(imageButton);
                // Kept so the next tap can find and remove this icon.
                rankIcon = imageButton;
            }
            else
            {
                contributionDel.IsVisible = true;
                contribution.BackgroundColor = Color.White;
                contributionText.TextColor = Color.FromHex("#141418");
                // Removes the icon added on an earlier pass, leaving the children declared in the XAML.
                if (rankIcon != null)
                    contribution.Children.Remove(rankIcon);
                ImageButton imageButton = new ImageButton
                {
                    Source = "rankingdn.png",
                    WidthRequest = 16,
                    HeightRequest = 16
                };
                contribution.Children.Add(imageButton);
                rankIcon = imageButton;
            }
        }
        #endregion

        #region 贡献榜
        /// <summary>
        /// Has no body, so a tap here changes nothing on the page.
        /// </summary>
        private void Charm_Tapped(object sender, EventArgs e)
        {
        }
        #endregion

        #region 接单榜
        /// <summary>
        /// Also has no body; tapping it leaves the page unchanged.
        /// </summary>
        private void Order_Tapped(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
