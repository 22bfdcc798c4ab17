/*
 * Full-screen page with its navigation bar hidden. It reports its start and end to a platform
 * ICommonTools service, pops itself on back, and pushes ApplyPlanPage once per debounced tap.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Helpers;

namespace Voice.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BigGodAuditPage : ContentPage {
        public BigGodAuditPage() {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            List<Page> pages = new List<Page>();
            foreach (Page page in Navigation.NavigationStack) {
                if (page != null) {
                    pages.Add(page);
                }
            }
        }

        protected override void OnAppearing() {
            base.OnAppearing();

            // The page's full type name labels the tracking session, and the OnDisappearing call
            // reports the same name as its end.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing() {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        public void TopBarBack(object sender, EventArgs e) {
            Navigation.PopAsync();
        }

        private void Button_Clicked(object sender, EventArgs e) {
            // Repeated taps that IsFastClick(400) flags are dropped, so quick double taps push
            // only one ApplyPlanPage.
            if (Helpers.Helper.IsFastClick(400)) {
                return;
            }
            Navigation.PushAsync(new ApplyPlanPage());
        }
    }
}
