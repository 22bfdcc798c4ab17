/*
 * Loads and edits one user's skill profile through UserService and hands most results to pages
 * through MessagingCenter instead of return values. The constructor reads the cached local user
 * row once, and the sex and age display properties are built from it. Callers set the public
 * fields such as user_id, hobby_id, switchon and the hobby_* edit values before running a command,
 * because each method reads them only when it runs. Most commands use IsBusy to drop a tap while
 * another command runs, but IsUserFocusedCommand sets and clears the flag without checking it
 * first, and ChangeHobbyCommand does not touch it.
 */
using Voice.Models;
using Voice.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Forms;
using Voice.Helpers;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Voice.ViewModels
{
    /// <summary>
    /// Serves both the user's own skills page and viewing another provider's skills, both keyed by
    /// user_id.
    /// </summary>
    public class MySkillsViewModel : BaseViewModel
    {
        public UserService DataStore;
        public int coderes;
        public int user_id;
        public int hobby_id;
        /// <summary>
        /// Plain auto-property, so a new duration raises no change notice for bindings.
        /// </summary>
        public int wav_length { get; set; }
        /// <summary>
        /// Sent unchanged to ChangeSkillSwitchAsync together with hobby_id.
        /// </summary>
        public int switchon;
        public string hobby_desc;
        public int hobby_price;
        public string hobby_voice;
        public int hobby_voice_length;
        public string hobby_img;
        public string start_hour;
        public string stop_hour;
        /// <summary>
        /// Public backing field of UserInfoHobby; writing it directly skips both the UserInfoHobby
        /// and ViewVip change notices.
        /// </summary>
        public UserInfoHobbyData userInfoHobby;
        /// <summary>
        /// Filled by GetHobbyCommentAllCommand without any notice or message, so a page has to read
        /// it after that command finishes.
        /// </summary>
        public List<UserCommentData> hobbyComments;
        public UserInfoHobbyData UserInfoHobby
        {
            get => userInfoHobby;
            set { SetProperty(ref userInfoHobby, value); OnPropertyChanged(nameof(ViewVip)); }
        }
        /// <summary>
        /// Filled by GetUserVipOnlyCommand. This value is separate from UserInfoHobby.vip_level,
        /// which is the value ViewVip shows.
        /// </summary>
        public int vip_level { get; set; }
        public Command GetUserVipCommand { get; set; }
        public Command GetUserHobbyCommand { get; set; }
        public Command GetHobbyCommentCommand { get; set; }
        public Command SetFocusCommand { get; set; }
        private List<UserHobbyAllData> allHobby;
        /// <summary>
        /// Replaced as a whole from the hobby reply; SetProperty raises a notice only when the new
        /// list is a different reference.
        /// </summary>
        public List<UserHobbyAllData> allHobbys
        {
            get => allHobby;
            set
            {
                SetProperty(ref allHobby, value);
            }
        }
        private UserHobbyAllData _firstHobby;
        /// <summary>
        /// Set either to the first hobby by GetUserHobbyAllCommand or to the item picked through
        /// ChangeHobbyCommand.
        /// </summary>
        public UserHobbyAllData firstHobby
        {
            get { return _firstHobby; }
            set
            {
                SetProperty(ref _firstHobby, value);
            }
        }

        private UserInfoDB item;

        public UserInfoDB Userinfodb
        {
            get => item;
            // Raises the change notice under the name "Item" rather than "Userinfodb".
            set { SetProperty(ref item, value, "Item"); }
        }
        /// <summary>
        /// Auto-property with no change notice; pages learn the value through the "isFocused"
        /// message.
        /// </summary>
        public bool isFocused { get; set; }
        public Command IsFocusedCommand { get; set; }
        public Command ChangeHobbyCommand { get; set; }
        public Command SaveSkillCommand { get; set; }
        public Command ChangeSwitchCommand { get; set; }
        /// <summary>
        /// A caller sets this to false to suppress a single "gethobby" message; it is reset to true
        /// after an empty load.
        /// </summary>
        public bool IsMySkillsPage = true;
        public MySkillsViewModel()
        {
            Voice.Models.SqlDB sqlUser = new SqlDB();
            // Read once here and never reloaded by this class, so later changes to the local row
            // are not seen by this instance.
            this.Userinfodb = sqlUser.GetUserInfo();
            DataStore = new UserService();
            this.GetUserVipCommand = new Command(async () => await GetUserVipOnlyCommand());
            this.GetUserHobbyCommand = new Command(async () => await GetUserHobbyAllCommand());
            this.GetHobbyCommentCommand = new Command(async () => await GetHobbyCommentAllCommand());
            this.SetFocusCommand = new Command(async () => await SetUserFocusCommand());
            this.IsFocusedCommand = new Command(async () => await IsUserFocusedCommand());
            this.SaveSkillCommand = new Command(async () => await SaveUserSkillCommand());
            this.ChangeHobbyCommand = new Command(async (arg) => await ChangeUserHobbyPageCommand(arg));
            this.ChangeSwitchCommand = new Command(async () => await ChangeSkillSwitchCommand());
        }
        async Task ChangeSkillSwitchCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // The returned value is discarded and no message is sent, so the page gets no
                // confirmation of the switch.
                await this.DataStore.ChangeSkillSwitchAsync(this.switchon, this.hobby_id, true);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
        async Task SaveUserSkillCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // This instance exists only to be the sender of "seteditresult", so subscribers
                // must listen on the MessageService type.
                MessageService service = new MessageService();
                // All edit fields are sent in one call, so any field left unset goes out as its
                // default, null for strings and 0 for ints. A result of 1 sends "success", 2 sends
                // "audit", and -1 sends "fail-1".
                int result = await this.DataStore.SaveEditSkillsAsync(this.hobby_id, this.hobby_desc, this.hobby_price, this.hobby_voice, this.hobby_voice_length, this.hobby_img, this.start_hour, this.stop_hour, true);
                if (result == 1)
                {
                    MessagingCenter.Send<MessageService, string>(service, "seteditresult", "success");
                }
                else if (result == 2)
                {
                    MessagingCenter.Send<MessageService, string>(service, "seteditresult", "audit");
                }
                else
                {
                    // The numeric code is appended so the page can tell failure kinds apart, for
                    // example "fail0".
                    MessagingCenter.Send<MessageService, string>(service, "seteditresult", "fail"+result.ToString());
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
        async Task ChangeUserHobbyPageCommand(object arg)
        {
            // Any argument type other than UserHobbyAllData makes the cast throw; a null argument
            // sets firstHobby to null.
            this.firstHobby = (UserHobbyAllData)arg;
        }
        async Task IsUserFocusedCommand()
        {
            // Because IsBusy is not checked, this runs alongside other commands, and its finally
            // block can clear a guard that another running command still holds.
            IsBusy = true;
            try
            {
                // The result is stored before the message is sent, so isFocused already holds the
                // new value when subscribers receive it.
                isFocused = await new UserService().IsFocusedAsync(this.user_id, true);
                // The message is sent with a fresh page instance as its sender, so subscribers
                // must filter on the SkillsSpecificationsPage type and not on a particular
                // instance.
                MessagingCenter.Send<Views.SkillsSpecificationsPage, bool>(new Views.SkillsSpecificationsPage(), "isFocused", this.isFocused);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
        async Task SetUserFocusCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // One call switches between follow and unfollow; the returned int is passed on to
                // the page unchanged.
                int res = await this.DataStore.SaveCancelUserFocusAsync(this.user_id, true);
                MessagingCenter.Send<Views.SkillsSpecificationsPage, int>(new Views.SkillsSpecificationsPage(), "setfocus", res);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// These getters dereference Userinfodb, which comes from local storage in the constructor;
        /// a missing row makes them throw.
        /// </summary>
        public string ViewSexColor
        {
            get
            {
                // Values other than 0 and 1 fall back to the same colour as 0.
                if (Userinfodb.sexuality == 0)
                {
                    return "#ff6fac";
                }
                else if (Userinfodb.sexuality == 1)
                {
                    return "#51b9ff";
                }
                else
                {
                    return "#ff6fac";
                }
            }
        }
        public string ViewVip
        {
            get
            {
                if (UserInfoHobby != null)
                {
                    // Depends on UserInfoHobby; a change notice is raised for ViewVip when
                    // UserInfoHobby is set.
                    return "V " + UserInfoHobby.vip_level;
                }
                else
                {
                    // Shown until GetUserHobbyAllCommand has loaded a profile.
                    return "oo";
                }
            }
        }
        public string ViewSexAge
        {
            get
            {
                if (Userinfodb.sexuality == 0)
                {
                    // The stored birthdate is a Unix time value. It is converted to a DateTime
                    // first, and then to an age in years.
                    return "♀ " + Helpers.Helper.GetAgeByBirthdate(Helpers.Helper.GetDateTimeFromUnixTime(Userinfodb.birthdate)).ToString();
                }
                else if (Userinfodb.sexuality == 1)
                {
                    return "♂ " + Helpers.Helper.GetAgeByBirthdate(Helpers.Helper.GetDateTimeFromUnixTime(Userinfodb.birthdate)).ToString();
                }
                else
                {
                    // Sexuality values other than 0 and 1 show this placeholder and no age.
                    return "^-^";
                }
            }
        }
        async Task GetUserVipOnlyCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Reads the level of user_id, not of the local user, so user_id must be set first.
                this.vip_level = await this.DataStore.GetUserVipAsync(this.user_id, true);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
        async Task GetUserHobbyAllCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Assigned before anything else, so ViewVip updates even if a later step throws.
                this.UserInfoHobby = await this.DataStore.GetUserInfoHobbyAllAsync(this.user_id, true);
                // A null voice_url is not equal to "" and would still reach GetVoiceDuration.
                if (this.UserInfoHobby.voice_url != "")
                {
                    // The duration is computed from the voice URL itself and stored in wav_length.
                    wav_length = Helpers.Helper.GetVoiceDuration(this.UserInfoHobby.voice_url);
                }
                allHobbys = this.UserInfoHobby.user_hobby;
                // A null user_hobby throws here, and the exception is only logged.
                if (allHobbys.Count == 0)
                {
                    if (IsMySkillsPage)
                    {
                        // The message carries a null payload and a fresh MessageService as sender;
                        // only the event name tells subscribers that the list is empty.
                        MessagingCenter.Send<MessageService, string>(new MessageService(), "gethobby", null);
                    }
                    // A false value lasts until the next empty load; non-empty loads leave it
                    // unchanged, so it can suppress a later empty-load message.
                    IsMySkillsPage = true;
                }
                else
                {
                    int i = 0;
                    UserHobbyAllData firstdata = null;
                    // Keeps only the first hobby; the loop walks the whole list just to find it.
                    foreach (UserHobbyAllData item in allHobbys)
                    {
                        if (i == 0)
                        {
                            firstdata = item;
                            this.firstHobby = item;
                        }
                        i++;
                    }
                    // Recorded once any hobby exists and never cleared by this class.
                    Settings.HasHobby = true;
                    // The payload is the same object just stored in firstHobby.
                    MessagingCenter.Send<MySkillsViewModel, UserHobbyAllData>(this, "gethobbydata", firstdata);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
        async Task GetHobbyCommentAllCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Needs both user_id and hobby_id to be set. A null reply is stored as is.
                this.hobbyComments = await this.DataStore.GetUserHobbyCommentAsync(this.user_id, this.hobby_id, true);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
