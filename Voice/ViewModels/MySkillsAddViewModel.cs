/*
 * Supports adding a skill: it loads the hobby catalogue from BaseService and groups it by hb_type
 * into Games, looks up the example image for hb_id, checks upload status for hb_id through
 * CheckAuditAsync, submits applyData for from_user_id, and checks whether the user has bound a
 * card. Callers set hb_id, from_user_id and applyData before running the commands that read them.
 * Results come back through Games, EgPicLink, Settings.HasIdenty and MessagingCenter messages sent
 * from this instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Voice.Helpers;
using System.Linq;

namespace Voice.ViewModels
{
    public class MySkillsAddViewModel : BaseViewModel
    {
        private string egPicLink;
        /// <summary>
        /// Hobbies grouped by hb_type; each group's Key is the type, and the group enumerates the
        /// matching HobbyData.
        /// </summary>
        private IGrouping<string, HobbyData>[] games;
        public BaseService BaseStore;
        public ObservableCollection<HobbyData> Hobbys { get; set; } = new ObservableCollection<HobbyData>();
        public int hb_id;
        public int from_user_id;
        public UserApplyAuditData applyData;
        public UserService DataStore;
        public string EgPicLink
        {
            get => egPicLink;
            set => SetProperty(ref egPicLink, value);
        }
        public IGrouping<string, HobbyData>[] Games
        {
            get => games;
            set => SetProperty(ref games, value);
        }
        public Command GetHobbyCommand { get; set; }
        public Command CheckHobbyCommand { get; set; }
        public Command EditGodDescAllCommand { get; set; }
        public Command GetCurrentHobbyCommand { get; set; }
        public Command LoadIdentityCommand { get; set; }

        public MySkillsAddViewModel()
        {
            DataStore = new UserService();
            BaseStore = new BaseService();
            CheckHobbyCommand = new Command(async () => await ExecuteCheckHobbyDataCommand());
            GetHobbyCommand = new Command(async () => await ExecuteGetHobbyDataCommand());
            EditGodDescAllCommand = new Command(async () => await EditGodDescUserAllCommand());
            LoadIdentityCommand = new Command(async () => await ExecuteGetIsIdentityCommand());
            GetCurrentHobbyCommand = new Command(async () => await GetCurHobbyCommand());
        }
        /// <summary>
        /// Submits applyData and from_user_id in one call; the boolean reply stays local and
        /// nothing is sent back to the view.
        /// </summary>
        async Task EditGodDescUserAllCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                bool result = await this.DataStore.SaveGodDescAllAsync(this.applyData, this.from_user_id, true);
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
        /// Finds the catalogue entry whose hb_id text equals this.hb_id and publishes its example
        /// image as "hbegpic". It sets IsBusy without checking it first, so it runs even while a
        /// guarded command is busy. Every match sends a message, and with duplicates EgPicLink ends
        /// as the last one.
        /// </summary>
        async Task GetCurHobbyCommand()
        {
            IsBusy = true;
            try
            {
                IEnumerable<HobbyData> Hobbys1 = await this.BaseStore.GetHobbyAsync(200, true);
                if (Hobbys1 != null)
                {
                    foreach (var item in Hobbys1)
                    {
                        // hb_id is an int here and a string on HobbyData, so the comparison is
                        // textual: 12 matches "12" but not "012".
                        if (this.hb_id.ToString() == item.hb_id)
                        {
                            this.EgPicLink = item.hb_eg_image;
                            MessagingCenter.Send<MySkillsAddViewModel, string>(this, "hbegpic", this.EgPicLink);
                        }
                    }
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
        async Task ExecuteGetHobbyDataCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                IEnumerable<HobbyData> Hobbys1 = await new BaseService().GetHobbyAsync(200, true);
                if (Hobbys1 != null)
                {
                    // GroupBy keeps groups in the order in which their hb_type first appears in
                    // the reply; the Select is an identity projection.
                    IEnumerable<IGrouping<string, HobbyData>> result = Hobbys1.GroupBy(m => m.hb_type).Select(g => g);
                    this.Games = result.ToArray();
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
        async Task ExecuteCheckHobbyDataCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                // Sends "checkhobbyauditres" with the service's boolean; on an exception no
                // message is sent.
                bool isUploaded = await new UserService().CheckAuditAsync(this.hb_id, true);
                MessagingCenter.Send<MySkillsAddViewModel, bool>(this, "checkhobbyauditres", isUploaded);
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
        /// Reports card binding as "getidbase". An isbindcard of 1 sets Settings.HasIdenty to true
        /// and sends 1; any other value sends 0 without touching the setting. A null reply throws,
        /// is logged, and sends nothing.
        /// </summary>
        async Task ExecuteGetIsIdentityCommand()
        {
            IsBusy = true;
            try
            {
                UserBaseData item = await this.DataStore.GetUserIdWeixinAsync(true);
                if (item.isbindcard == 1)
                {
                    Settings.HasIdenty = true;
                    MessagingCenter.Send<MySkillsAddViewModel, int>(this, "getidbase", 1);
                }
                else
                {
                    MessagingCenter.Send<MySkillsAddViewModel, int>(this, "getidbase", 0);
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

        /// <summary>
        /// A type name with the hobbies under it, the same shape as one group of Games.
        /// </summary>
        public class HobbyGame
        {
            public string Type { get; set; }
            public List<HobbyData> Games { get; set; }
        }
    }
}
