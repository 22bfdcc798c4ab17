/*
 * Shows a skill list from its view model, reloading it each time the page appears, and reports the
 * user's pick to whoever subscribed to Value before popping itself. A tapped row sends its item;
 * the no-selection row sends a new item holding only a label.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Models;
using Voice.ViewModels;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkillsAssociatedPage : ContentPage
    {
        /// <summary>
        /// Set by the page that pushed this one; it may be null, so each raise uses ?.Invoke.
        /// </summary>
        public EventHandler<UserHobbyInfoData> Value;

        SkillsAssociatedViewModel viewModel;
        public SkillsAssociatedPage ()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new SkillsAssociatedViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.LoadSkillCommand.Execute(null);
        }

        
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void NoSelect_Tapped(object sender, EventArgs e)
        {
            UserHobbyInfoData skill = new UserHobbyInfoData();
            skill.hobby_name = "选择技能";
            Value?.Invoke(this, skill);
            Navigation.PopAsync();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            
            // Taps without a bound parameter are ignored and leave the page open.
            if (((Xamarin.Forms.TappedEventArgs)e).Parameter != null)
            {
                Value?.Invoke(this, (UserHobbyInfoData)(((Xamarin.Forms.TappedEventArgs)e).Parameter));
                Navigation.PopAsync();
            }
        }
    }
}
