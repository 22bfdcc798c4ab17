/*
 * Loads the current user's skills into Skills through UserService, guarded by the shared IsBusy
 * flag.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class SkillsAssociatedViewModel : BaseViewModel
    {
        public UserService DataStore;

        private ObservableCollection<UserHobbyInfoData> _skill;
        public ObservableCollection<UserHobbyInfoData> Skills
        {
            get { return _skill; }
            set { SetProperty(ref _skill, value); }
        }

        public Command LoadSkillCommand { get; set; }

        public SkillsAssociatedViewModel()
        {
            DataStore = new UserService();
            Title = "Browse";
            // Created once and then only cleared and refilled, so bindings keep the same
            // collection instance.
            Skills = new ObservableCollection<UserHobbyInfoData>();
            LoadSkillCommand = new Command(async () => await ExecuteLoadSkillCommand());
        }

        /// <summary>
        /// Replaces the current list with the loaded skills.
        /// </summary>
        async Task ExecuteLoadSkillCommand()
        {
            // A call made while IsBusy is set returns at once without loading.
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                // The 0 argument is passed as-is. A null result keeps the existing list, because
                // Clear runs only after data arrives, and an exception from the call also leaves
                // the list as it was.
                var datas = await DataStore.GetUserHobbysEditAsync(0, true);
                if (datas != null)
                {
                    Skills.Clear();
                    foreach (var x in datas)
                    {
                        Skills.Add(x);
                    }
                }
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

    }
}
