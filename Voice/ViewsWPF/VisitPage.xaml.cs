/*
 * Shows a visitor list bound to a FootprintViewModel created once in the constructor. Each
 * appearance runs GetVisitorCommand, reaching the last visible row runs GetVisitCommand for more,
 * and tapping a user opens that user's AboutMePage.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

using Voice.Views;
using Voice.ViewsWPF;
using Voice.ViewModels;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitPage : ContentPage
    {
        FootprintViewModel _viewModel;

        /// <summary>
        /// Gates the load-more step in LwVisitors_ItemAppearing; it starts true and is public so
        /// other code can stop paging.
        /// </summary>
        public bool HaveMoreList { get; set; } = true;

        public VisitPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            BindingContext = _viewModel = new FootprintViewModel();
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            this.Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including returning from a pushed AboutMePage.
            _viewModel.GetVisitorCommand.Execute(null);
        }

        private void LwVisitors_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var row = lwVisitors.ItemsSource as IList;

            // Only the last row loads more: with 20 items, index 19 triggers it.
            if (HaveMoreList&&(e.ItemIndex == row.Count - 1))
            {
                _viewModel.GetVisitCommand.Execute(null);
            }
        }

        private void AboutMe_Tapped(object sender, EventArgs e)
        {
            // The tap gesture's parameter carries the user id.
            var UserID = Convert.ToInt32(((TappedEventArgs)e).Parameter);
            this.Navigation.PushAsync(new AboutMePage(UserID));
        }

        private void lwVisitors_ItemTapped(object sender, ItemTappedEventArgs e)
        {
        }
    }
}
