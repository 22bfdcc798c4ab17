/*
 * Shows one UserAuditData record's icon, name, status, time and reason on a page, filling the
 * controls each time the page appears.
 */
using System;

using Voice.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyResultsPage : ContentPage
    {
        /// <summary>
        /// Set by the constructor and read only in OnAppearing, so it must be non-null before the
        /// page is shown.
        /// </summary>
        UserAuditData item;

        public ApplyResultsPage(UserAuditData uad)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            item = uad;
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            imgIcon.Source = item.hb_icon;
            lbName.Text = item.hb_name;
            lbStatus.Text = item.status;
            // The status colour arrives as a hex string and is parsed here.
            lbStatus.TextColor = Color.FromHex(item.status_color);
            lbTime.Text = item.create_time.ToString();
            lbReason.Text = item.audit_reason;
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            // The returned task is not awaited.
            Navigation.PopAsync();
        }



    }
}
