/*
 * Displays one audit record handed to the constructor, copying its fields into the page's controls
 * each time the page appears. The status text decides whether the failure panel and the reapply
 * button are visible. Matching analytics start and end calls bracket each appearance. Reapplying
 * swaps this page for a new application page on the navigation stack.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Voice.Models;
using ImageCircle.Forms.Plugin.Abstractions;


namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyResultsPage : ContentPage
    {
        UserAuditData item;
        public ApplyResultsPage(UserAuditData uad)
		{
			InitializeComponent ();
            NavigationPage.SetHasNavigationBar(this, true);
            item = uad;

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            imgIcon.Source = item.hb_icon;
            lbName.Text = item.hb_name;
            lbStatus.Text = item.status;
            lbStatus.TextColor = Color.FromHex(item.status_color);
            lbTime.Text = item.create_time.ToString();
            lbReason.Text = item.audit_reason;

            // Only this status makes the panel and button visible; nothing here hides them again,
            // so other statuses keep their XAML defaults.
            if (item.status == "审核未通过")
            {
                stkUnpass.IsVisible = true;
                btnReapply.IsVisible = true;
            }

            if (item.status == "审核通过")
            {
                btnReapply.IsVisible = false;
            }

            // Keyed by the runtime type name, so it pairs with the end call in OnDisappearing.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        protected override void OnDisappearing()
		{
			base.OnDisappearing();

			DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());

		}

		public void TopBarBack(object sender, EventArgs e)
		{
            Navigation.PopAsync();
		}

        void btnReapply_Clicked(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new Views.ApplyBigGodPage());
            // Removing this page after the push means going back from the new page skips this one;
            // neither call is awaited.
            Navigation.RemovePage(this);
        }
    }
}
