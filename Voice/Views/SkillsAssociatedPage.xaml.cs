/*
 * A Xamarin.Forms page where the user picks a skill and the choice goes back to whoever opened it
 * through the Value event, after which the page pops itself. Appearing reloads the list through
 * the view model's command and reports page start; disappearing reports page end.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using Voice.Models;
using Voice.ViewModels;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkillsAssociatedPage : ContentPage
    {
        /// <summary>
        /// Subscribers get the chosen item just before the page pops; backing out through
        /// TopBarBack raises nothing.
        /// </summary>
        public EventHandler<UserHobbyInfoData> Value;
        SkillsAssociatedViewModel viewModel;

        public SkillsAssociatedPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new SkillsAssociatedViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, not only the first.
            viewModel.LoadSkillCommand.Execute(null);
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        void NoSelect_Tapped(object sender, EventArgs e)
        {
            // A new item carrying only a fixed placeholder name stands for "no skill chosen".
            UserHobbyInfoData userHobbyInfoData = new UserHobbyInfoData();
            userHobbyInfoData.hobby_name = "选择技能";
            Value?.Invoke(this, userHobbyInfoData);
            Navigation.PopAsync();
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // A tap whose parameter is null is ignored and leaves the page open.
            if (((TappedEventArgs)e).Parameter!=null)
            {
                Value?.Invoke(this, (UserHobbyInfoData)((TappedEventArgs)e).Parameter);
                Navigation.PopAsync();
            }
        }
    }
}
