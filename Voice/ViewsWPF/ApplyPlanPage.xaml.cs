/*
 * Page that hides the shell tab bar, shows the navigation bar and binds to an ApplyBigGodViewModel
 * whose load command runs at construction. Tapping an item pushes a results page for that item,
 * and the back handler pops this page off the navigation stack.
 */
using System;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyPlanPage : ContentPage
    {
        ApplyBigGodViewModel _viewModel;
        public ApplyPlanPage()
        {
            InitializeComponent();
            Shell.SetTabBarIsVisible(this, false);
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = _viewModel = new ApplyBigGodViewModel();
            // Runs after BindingContext is set, so the loaded items reach the bindings.
            _viewModel.LoadItemsCommand.Execute(null);
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            var stack = Navigation.ModalStack;
            Navigation.PopAsync();
        }
        void Apply_Tapped(object sender, EventArgs e)
        {
            // The tap gesture's parameter must be a UserAuditData, or this cast throws
            // InvalidCastException.
            Models.UserAuditData deatail = (Models.UserAuditData)(((TappedEventArgs)e).Parameter);
            Navigation.PushAsync(new ApplyResultsPage(deatail));
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        public void BackCommand(object sender, EventArgs e)
        {
            var stack = Navigation.NavigationStack;
        }
    }
}
