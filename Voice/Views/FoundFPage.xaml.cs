/*
 * Code-behind for a page whose state lives in a FoundViewModel that is also the binding context.
 * Appearing runs FoundCommand and reports a page start through ICommonTools, and disappearing
 * reports the matching end. Two tappable headers switch a selected style between the follower and
 * fans sections. Scrolling near the bottom advances viewModel.pageindex and runs FoundCommand
 * again, and other handlers push the publish, video and reward pages.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DLToolkit.Forms.Controls;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FoundFPage : ContentPage
	{
		ViewModels.FoundViewModel viewModel;
		/// <summary>
		/// Only Page_Scrolled sets or clears this flag, and it starts false.
		/// </summary>
		bool inLoadBand;

		public FoundFPage ()
		{
			InitializeComponent ();

			Xamarin.Forms.NavigationPage.SetHasNavigationBar (this, true);

			// viewModel is assigned here before any handler can run, and every handler uses this
			// one instance.
			this.BindingContext = viewModel = new ViewModels.FoundViewModel ();
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, including a return from a pushed page, and pageindex
            // is not reset here.
            viewModel.FoundCommand.Execute(null);

            DependencyService.Get<Voice.ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            DependencyService.Get<Voice.ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        private void Follower_Tapped(object sender, EventArgs e)
        {
            followerDel.IsVisible = true;
            followerText.TextColor = Color.FromHex("#2C9EFF");
            // Children[1] of each header is shown only for the selected header, so each header
            // needs at least two children.
            follower.Children[1].IsVisible = true;

            FansText.TextColor = Color.FromHex("#97979f");
            fans.Children[1].IsVisible = false;
            fansDel.IsVisible = false;
        }

        private void Fans_Tapped(object sender, EventArgs e)
        {
            fansDel.IsVisible = true;
            FansText.TextColor = Color.FromHex("#2C9EFF");
            fans.Children[1].IsVisible = true;

            followerText.TextColor = Color.FromHex("#97979f");
            follower.Children[1].IsVisible = false;
            followerDel.IsVisible = false;
            // Only the fans header loads data itself: SubFoundCommand runs first, then
            // LoadDynamic.
            viewModel.SubFoundCommand.Execute(null);

            viewModel.LoadDynamic();
        }


        private void Publish(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Views.PublishPage ());
        }
        private void avtive(object sender, EventArgs e)
        {
        }

        private void RewardPop(object sender, EventArgs e)
        {
            Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, new Views.RewardPopPage());
        }

		private void CommentPop(object sender, EventArgs e)
		{
		}

        private void FoundVideo_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Views.FoundVideoPage());
        }

        private void Page_Scrolled(object sender, ScrolledEventArgs e)
        {
            var scrollview = (ScrollView)sender;

            // Threshold is 600 units above the bottom, measured against the content height. Only
            // the first Scrolled event after entering that band increments pageindex and runs
            // FoundCommand; leaving the band allows the next request.
            if (scrollview.ScrollY > scrollview.ContentSize.Height - 600)
            {
                if (!inLoadBand)
                {
                    inLoadBand = true;
                    // For example, with content height 2000 the band starts above 1400, so ScrollY
                    // 1450 loads one more page.
                    viewModel.pageindex++;
                    viewModel.FoundCommand.Execute(null);
                }
            }
            else
            {
                inLoadBand = false;
            }
        }

        private void LwFounds_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {

        }
    }
}
