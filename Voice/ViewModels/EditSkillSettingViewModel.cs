/*
 * Loads hobby categories, the details of one category and the current user's chosen values, and
 * saves the user's selected detail ids for a category. Each loader appends service results to an
 * observable collection the view binds to. All of them share the IsBusy flag, and most return at
 * once when it is set, so a call made during another load is dropped rather than queued. Hobby_ID
 * picks which category is announced as the default and which category the save applies to.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class EditSkillSettingViewModel : BaseViewModel
    {
        UserInfoDB user;

        public RoomService DataStore;
        /// <summary>
        /// Starts at 1; compared with each hobby's parsed hb_id to pick DefaultHobby, and sent as
        /// the category when saving.
        /// </summary>
        public int Hobby_ID =1;
        public ObservableCollection<HobbyData> Hobbys { get; set; } = new ObservableCollection<HobbyData>();
        public ObservableCollection<HobbyDetailData> HobbyDetail { get; set; } = new ObservableCollection<HobbyDetailData>();
        public ObservableCollection<UserHobbyValueData> UserHobbyDetail { get; set; } = new ObservableCollection<UserHobbyValueData>();
        public UserInfoDB User
        {
            get
            {
                return user;
            }
            set
            {
                SetProperty(ref user, value);
            }
        }
        public Command GetHobbyCommand { get; set; }
        public Command GetHobbyDetailCommand { get; set; }
        public Command GetUserHobbyDetailCommand { get; set; }
        public Command UpdateUserHobbyDetailCommand { get; set; }
        /// <summary>
        /// Starts empty and is sent unchanged as the selected detail ids when saving.
        /// </summary>
        public string hobby_detail_ids = "";

        HobbyData defaultHobby;
        public HobbyData DefaultHobby
        {
            get
            {
                return defaultHobby;
            }
            set
            {
                SetProperty(ref defaultHobby, value);
            }
        }
        /// <summary>
        /// GetHobbyDetailCommand and GetUserHobbyDetailCommand pass their command parameter on as
        /// the hobby id, so it must give an integer string through ToString.
        /// </summary>
        public EditSkillSettingViewModel()
        {
            User = new SqlDB().GetUserInfo();
            DataStore = new RoomService();
            GetHobbyCommand = new Command(async () => await ExecuteGetHobbyDataCommandAsync());
            GetHobbyDetailCommand = new Command(async (arg) => await ExecuteGetHobbyDetailDataCommand(arg));
            GetUserHobbyDetailCommand = new Command(async (arg) => await ExecuteGetUserHobbyDetailDataCommand(arg));
            UpdateUserHobbyDetailCommand = new Command(async () => await UpdateGetUserHobbyDetailDataCommand());
        }

        /// <summary>
        /// Returns true when the settings are saved; false when skipped because busy or when the
        /// save fails.
        /// </summary>
        public async Task<bool> UpdateGetUserHobbyDetailDataCommand()
        {
            if (IsBusy)
                return false;
            IsBusy = true;
            try
            {
              // An exception from the save falls into the empty catch, and the method then reaches
              // the final return false.
              return await  new UserService().UpdateUserHobbyDetailAsync( Hobby_ID, hobby_detail_ids, true);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                IsBusy = false;
            }
            return false;
        }

        /// <summary>
        /// Returns true whenever the load runs, even when the service returns null or the id fails
        /// to parse; it returns false only when skipped because busy. Rows are appended without
        /// clearing, so two calls with the same id add the entries twice.
        /// </summary>
        public async Task<bool> ExecuteGetUserHobbyDetailDataCommand(object hb_id)
        {
            if (IsBusy)
                return false;
            IsBusy = true;
            try
            {
                var userhobdetail = await new UserService().GetUserHobbyDetailValueAsync(int.Parse(hb_id.ToString()), true);
                if (userhobdetail != null)
                {
                    foreach (var HD in userhobdetail)
                    {
                        UserHobbyDetail.Add(HD);
                    }
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
            return true;

        }

        /// <summary>
        /// Every hobby whose hb_id parses to Hobby_ID becomes DefaultHobby and is published as a
        /// defaulthobby message, so duplicate ids send several messages and the last one wins. A
        /// non-numeric hb_id throws inside the loop and stops the remaining appends.
        /// </summary>
        public async Task ExecuteGetHobbyDataCommandAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {

                var hobby = await new BaseService().GetHobbyAsync(200, true);
                if (hobby != null)
                {
                    foreach (var HD in hobby)
                    {
                        Hobbys.Add(HD);
                        if (int.Parse(HD.hb_id) == Hobby_ID)
                        {
                            DefaultHobby = HD;
                            MessagingCenter.Send(this, "defaulthobby", DefaultHobby);
                        }
                    }

                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Replaces rather than appends: HobbyDetail is cleared only after a non-null result
        /// arrives, so a failed or null fetch leaves the earlier details in place. It does not
        /// check IsBusy first and always returns true.
        /// </summary>
        public async Task<bool> ExecuteGetHobbyDetailDataCommand(object hb_id)
        {
            IsBusy = true;

            try
            {

                var hobby = await new BaseService().GetHobbyDetailAsyn(int.Parse(hb_id.ToString()), true);
                if (hobby != null)
                {
                    HobbyDetail.Clear();
                    foreach (var HD in hobby)
                    {
                        HobbyDetail.Add(HD);
                    }
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
            return true;
        }

    }
}
