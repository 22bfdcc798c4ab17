/*
 * Shows a page with a navigation bar whose back handler pops it. Its button pushes ApplyPlanPage,
 * then trims the navigation stack so that only the root page and the new page remain.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BigGodAuditPage : ContentPage
    {
        public BigGodAuditPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            var applyPlanPage = new ApplyPlanPage();
            Navigation.PushAsync(applyPlanPage);
            // Pages are gathered first and removed in a second loop, because removing them while
            // enumerating NavigationStack would change the collection being iterated.
            var remove_list = new List<Page>();
            foreach (var page in Navigation.NavigationStack)
            {
                // The root at index 0 and the newly pushed page are kept; every other page, this
                // one too unless it is the root, is removed, so going back from ApplyPlanPage
                // reaches the root.
                if (page != null && page != Navigation.NavigationStack[0] && page != applyPlanPage)
                {
                    remove_list.Add(page);
                }
            }

            foreach (var page in remove_list)
            {
                Navigation.RemovePage(page);
            }
        }
    }
}
