/*
 * A settings page that shows per-user message switches (new alert, sound, chat notification,
 * vibration and push) and saves each change. OnAppearing loads the logged-in user and that user's
 * stored setting row from the local database, sets the switches, and shows the push switch only
 * when the device reports app notifications as enabled. After isfirst becomes 1, each toggle
 * handler puts the field name and a 0/1 value on the view model, runs SwitchCommand, and then
 * rewrites the local row with only that field changed. The sound, vibration and chat handlers also
 * copy the switch state into Helpers.Settings.
 */
using System;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetMessagePage : ContentPage
    {
        SetMessageViewModel _viewModel;
        Models.UserLoginDB userLogin = null;
        /// <summary>
        /// Stays 0 until OnAppearing has applied the four stored switch values, so those
        /// programmatic changes do not trigger a save; handlers act only when it is 1.
        /// </summary>
        public int isfirst;
        /// <summary>
        /// Cached in OnAppearing so setLocalSetting knows whose row to rewrite.
        /// </summary>
        int user_id;
        public SetMessagePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // The same instance is the binding source and the object the toggle handlers write
            // user_id, field and val into before running SwitchCommand.
            this.BindingContext = _viewModel = new SetMessageViewModel();

            //加载数据库设置
            _viewModel.SwitchGetCommand.Execute(null);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                Models.SqlDB db = new Models.SqlDB();
                userLogin = db.GetUserLogin();
                // With no logged-in user, the method returns before isfirst is set, so on a first
                // appearance the switches never save.
                if (userLogin == null)
                {
                    return;
                }
                user_id = userLogin.user_id;
                var json = db.GetUserSetting(userLogin.user_id);
                if (json != null)
                {
                    // Flags are stored as ints: only 1 turns a switch on, and any other value
                    // turns it off.
                    swNewAlert.IsToggled = json != null && json.msg_notifiy == 1 ? true : false;
                    swSound.IsToggled = json != null && json.msg_sound == 1 ? true : false;
                    swChatPush.IsToggled = json != null && json.msg_chat_notify == 1 ? true : false;
                    swVibrate.IsToggled = json != null && json.msg_vibration == 1 ? true : false;
                }

                isfirst = 1;
                // When the platform reports notifications as allowed, the push switch is shown;
                // otherwise it is hidden, and labels are shown instead, where tapping lbOpen opens
                // the app settings.
                if (Check())
                {
                    lbOpen.IsVisible = false;
                    lbNotifyText.IsVisible = false;
                    swPush.IsVisible = true;
                    // This runs after isfirst is 1, so if the stored value differs from the
                    // switch, swPush_Toggled fires and saves the same value.
                    swPush.IsToggled = json != null && json.msg_push == 1 ? true : false;
                }
                else
                {
                    lbOpen.IsVisible = true;
                    lbNotifyText.IsVisible = true;
                    swPush.IsVisible = false;
                }

                // Page start and end are reported with the same key, the page's type name, so
                // OnDisappearing pairs with this call.
                DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
            }
            catch (Exception ex)
            {
                // Failures are only logged, and any switches set before the exception keep their
                // values.
                Console.WriteLine("ex:" + ex.Message.ToString());

            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        public static bool Check()
        {
            var app = DependencyService.Get<IDeviceService>();
            bool result = app.GetApplicationNotificationSettings();
            return result;
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// Copies the stored row and replaces only the named field. Example: with sound=1 and
        /// push=1 stored, ("msg_sound", 0) writes sound=0 and push=1. An unrecognised name rewrites
        /// the row unchanged, and a missing row throws when its fields are read.
        /// </summary>
        void setLocalSetting(string fieldname, int val)
        {
            Models.SqlDB db = new Models.SqlDB();
            var s = db.GetUserSetting(user_id);
            int msg_notifiy = fieldname == "msg_notifiy" ? val : s.msg_notifiy;
            int msg_notify_detail = fieldname == "msg_notify_detail" ? val : s.msg_notify_detail;
            int msg_chat_notify = fieldname == "msg_chat_notify" ? val : s.msg_chat_notify;
            int msg_vibration = fieldname == "msg_vibration" ? val : s.msg_vibration;
            int msg_sound = fieldname == "msg_sound" ? val : s.msg_sound;
            int msg_push = fieldname == "msg_push" ? val : s.msg_push;
            Models.UserSettingDB model = new Models.UserSettingDB() {
                user_id=s.user_id,
                msg_notifiy = msg_notifiy,
                msg_notify_detail = msg_notify_detail,
                msg_chat_notify = msg_chat_notify,
                msg_vibration = msg_vibration,
                msg_sound = msg_sound,
                msg_push = msg_push,
            };
            db.SetUserSettingDB(model);
        }
        private void swNewAlert_Toggled(object sender, ToggledEventArgs e)
        {
            
                if (isfirst == 1)
                {
                    // The view model fields must be set before Execute because the command reads
                    // them; the local row is then written with the same val.
                    _viewModel.user_id = userLogin.user_id;
                    _viewModel.field = "msg_notifiy";
                    _viewModel.val = ((Switch)sender).IsToggled == true ? 1 : 0;
                    _viewModel.SwitchCommand.Execute(null);
                    setLocalSetting("msg_notifiy", _viewModel.val);
                }
        }

        private void swSound_Toggled(object sender, ToggledEventArgs e)
        {
            
                if (isfirst == 1)
                {
                    _viewModel.user_id = userLogin.user_id;
                    _viewModel.field = "msg_sound";
                    _viewModel.val = ((Switch)sender).IsToggled == true ? 1 : 0;
                    _viewModel.SwitchCommand.Execute(null);
                    setLocalSetting("msg_sound", _viewModel.val);
                // The bool form of the sound flag is also kept in Helpers.Settings.
                Helpers.Settings.IsPlaySound = ((Switch)sender).IsToggled;
                }
        }

        private void swVibrate_Toggled(object sender, ToggledEventArgs e)
        {
            
                if (isfirst == 1)
                {
                    _viewModel.user_id = userLogin.user_id;
                    _viewModel.field = "msg_vibration";
                    _viewModel.val = ((Switch)sender).IsToggled == true ? 1 : 0;
                    _viewModel.SwitchCommand.Execute(null);
                    setLocalSetting("msg_vibration", _viewModel.val);
                Helpers.Settings.IsPlayVibrate = ((Switch)sender).IsToggled;
            }
        }

        private void swChatPush_Toggled(object sender, ToggledEventArgs e)
        {
            
                if (isfirst == 1)
                {
                    _viewModel.user_id = userLogin.user_id;
                    _viewModel.field = "msg_chat_notify";
                    _viewModel.val = ((Switch)sender).IsToggled == true ? 1 : 0;
                    _viewModel.SwitchCommand.Execute(null);
                    setLocalSetting("msg_chat_notify", _viewModel.val);
                // The chat notification switch drives IsPlayOrderSoundVibrate, not a separate chat
                // setting.
                Helpers.Settings.IsPlayOrderSoundVibrate = ((Switch)sender).IsToggled;
            }
        }

        private void lbOpen_Tapped(object sender, EventArgs e)
        {
            Plugin.Permissions.CrossPermissions.Current.OpenAppSettings();
        }

        private void swPush_Toggled(object sender, ToggledEventArgs e)
        {
            
                if (isfirst == 1)
                {
                    _viewModel.user_id = userLogin.user_id;
                    _viewModel.field = "msg_push";
                    _viewModel.val = ((Switch)sender).IsToggled == true ? 1 : 0;
                    _viewModel.SwitchCommand.Execute(null);
                    setLocalSetting("msg_push", _viewModel.val);
                }
        }
    }
}
