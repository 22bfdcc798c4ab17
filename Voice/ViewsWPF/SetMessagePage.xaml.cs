/*
 * A settings page with four switches for message notifications, sound, chat push and vibration. On
 * appearing it runs the view model's get command, then reads the stored login and that user's
 * settings from the local database and turns each switch on only when its stored value is 1. Later
 * toggles copy the user id, a settings column name and 0 or 1 into the view model and run its save
 * command.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using Voice.Models;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetMessagePage : ContentPage
    {
        SetMessageViewModel _viewModel;

        /// <summary>
        /// Starts as an empty instance and is replaced in OnAppearing; the toggle handlers read its
        /// user_id.
        /// </summary>
        UserLoginDB userLogin = new UserLoginDB();

        /// <summary>
        /// Stays 0 until the first OnAppearing has set the switches, so the toggle handlers save
        /// nothing before then.
        /// </summary>
        public int isfirst = 0;

        public SetMessagePage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = _viewModel = new SetMessageViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();


            _viewModel.SwitchGetCommand.Execute(null);

            SqlDB sql = new SqlDB();
            userLogin = sql.GetUserLogin();
            UserInfoDB userInfo = sql.GetUserInfo();
            UserSettingDB userSetting = sql.GetUserSetting(userLogin.user_id);

            // A missing settings row leaves every switch off, and only a stored 1 turns a switch
            // on, so a stored 2 shows as off.
            swNewAlert.IsToggled = userSetting != null && userSetting.msg_notifiy == 1;
            swSound.IsToggled = userSetting != null && userSetting.msg_sound == 1;
            swChatPush.IsToggled = userSetting != null && userSetting.msg_chat_notify == 1;
            swVibrate.IsToggled = userSetting != null && userSetting.msg_vibration == 1;

            // Set only after the switches are assigned, so Toggled events raised by those
            // assignments are not saved back.
            isfirst = 1;

        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void swNewAlert_Toggled(object sender, ToggledEventArgs e)
        {
            if (isfirst == 1)
            {
                // The cast requires this handler to be attached only to Switch controls.
                Switch aSwitch = (Switch)sender;
                _viewModel.user_id = userLogin.user_id;
                _viewModel.field = "msg_notifiy";
                // On becomes 1 and off becomes 0; the other three handlers differ only in the
                // field name.
                _viewModel.val = aSwitch.IsToggled ? 1 : 0;

                _viewModel.SwitchCommand.Execute(null);
            }
        }

        private void swSound_Toggled(object sender, ToggledEventArgs e)
        {
            if (isfirst == 1)
            {
                Switch aSwitch = (Switch)sender;
                _viewModel.user_id = userLogin.user_id;
                _viewModel.field = "msg_sound";
                _viewModel.val = aSwitch.IsToggled ? 1 : 0;

                _viewModel.SwitchCommand.Execute(null);
            }
        }

        private void swVibrate_Toggled(object sender, ToggledEventArgs e)
        {
            if (isfirst == 1)
            {
                Switch aSwitch = (Switch)sender;
                _viewModel.user_id = userLogin.user_id;
                _viewModel.field = "msg_vibration";
                _viewModel.val = aSwitch.IsToggled ? 1 : 0;

                _viewModel.SwitchCommand.Execute(null);
            }
        }

        private void swChatPush_Toggled(object sender, ToggledEventArgs e)
        {
            if (isfirst == 1)
            {
                Switch aSwitch = (Switch)sender;
                _viewModel.user_id = userLogin.user_id;
                _viewModel.field = "msg_chat_notify";
                _viewModel.val = aSwitch.IsToggled ? 1 : 0;

                _viewModel.SwitchCommand.Execute(null);
            }
        }

        
    }
}
