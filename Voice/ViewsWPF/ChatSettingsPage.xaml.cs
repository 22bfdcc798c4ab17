/*
 * Shows chat settings for one user: the caller sets user_id after constructing the page, and each
 * handler copies that id into the shared view model or into the next page before acting. Appearing
 * loads the user's info through the view model, toggling the switch sends a 0 or 1 value through
 * the view model's edit command, and two handlers open detail and report pages for the same user.
 */
using System;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatSettingsPage : ContentPage
    {
        ChatSettingViewModel _viewModel;
        public int user_id;
        public ChatSettingsPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = _viewModel = new ChatSettingViewModel(this);
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Copied here and not in the constructor, because user_id is only assigned after
            // construction.
            _viewModel.user_id = user_id;
            _viewModel.GetUserInfoCommand.Execute(null);
            // The handler removes its own subscription on the first "setisonresult" message, so
            // each appearance handles at most one such message.
            MessagingCenter.Subscribe<ChatSettingsPage, string>(this, "setisonresult", (sender, arg) => {
                MessagingCenter.Unsubscribe<ChatSettingsPage, string>(this, "setisonresult");
            });
        }

        public void ShowAppointCSLayout()
        {

        }
        private void BtnToInfo_Clicked(object sender, EventArgs e)
        {
            SkillsSpecificationsPage skillsSpecificationsPage = new SkillsSpecificationsPage();
            skillsSpecificationsPage.user_id = user_id;
            Navigation.PushAsync(skillsSpecificationsPage);
        }

        private void SwIson_Toggled(object sender, ToggledEventArgs e)
        {
            Switch switchcontrol = (Switch)sender;
            // Off maps to 0 and on maps to 1.
            int ison = 0;
            if (switchcontrol.IsToggled)
            {
                ison = 1;
            }
            _viewModel.user_id = user_id;
            _viewModel.ison = ison;
            _viewModel.EditBlackSwitchCommand.Execute(null);
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            ChatReportPage chatReportPage = new ChatReportPage();
            chatReportPage.user_id = user_id;
            Navigation.PushAsync(chatReportPage);
        }
    }
}
