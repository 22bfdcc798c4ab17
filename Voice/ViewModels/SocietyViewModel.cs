/*
 * Handles guild invitations and membership for the current user through UserService. The page sets
 * invite_id, guild_id, code, mobile and accept, then invokes the commands; results are stored in
 * userData and guildData and announced through MessagingCenter as "guildinfo", "hasguild" and
 * "joinres". GetUserIndexCommand stores the user's guild id in guild_id, which GuidCommand then
 * loads. Only GuidCommand and JoinGuildCommand check IsBusy before starting; every command clears
 * it when done.
 */
using System;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class SocietyViewModel : BaseViewModel
    {
        public UserService DataStore;
        private GuildInviteData _userData;
        private GuildData _guildData;
        public int invite_id;
        public int guild_id;
        public string code;
        public string mobile;

        public GuildInviteData userData
        {
            get { return _userData; }
            set { SetProperty(ref _userData, value); }
        }

        public GuildData guildData
        {
            get { return _guildData; }
            set { SetProperty(ref _guildData, value); }
        }

        public Command GuildInviteCommand { get; set; }
        public Command GuidCommand { get; set; }
        public Command UserGuidCommand { get; set; }
        public Command JoinGuildCommand { get; set; }
        public Command UserIndexCommand { get; set; }
        public Command SendCommand { get; set; }
        /// <summary>
        /// Passed to JoinGuildAsync with the invite; it stays 1 unless the page changes it.
        /// </summary>
        public int accept=1;

        public SocietyViewModel()
        {
            DataStore = new UserService();
            GuildInviteCommand = new Command(async () => await GetGuildInviteCommand());
            GuidCommand = new Command(async () => await GetGuidCommand());
            UserGuidCommand = new Command(async () => await GetUserGuidCommand());
            JoinGuildCommand = new Command(async () => await JoinGuildInviteCommand());
            UserIndexCommand = new Command(async()=>await GetUserIndexCommand());
            SendCommand = new Command(async () => await SendCodeCommand());

            // Created up front so GetUserGuidCommand can copy guild fields into it even before any
            // invite is loaded.
            userData = new GuildInviteData();
        }

        /// <summary>
        /// Runs without checking IsBusy. It replaces userData with the invite for invite_id, and an
        /// exception keeps the previous value.
        /// </summary>
        private async Task GetGuildInviteCommand()
        {
            IsBusy = true;
            try
            {
                userData = await DataStore.GetGuildInviteAsync(invite_id, true);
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

        /// <summary>
        /// 加入公会后公会成员
        /// </summary>
        /// <returns></returns>
        private async Task GetGuidCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                guildData = await DataStore.GetGuildAsync(guild_id, true);
                // Posted even when the service returns null; an exception posts nothing.
                MessagingCenter.Send(this, "guildinfo", guildData);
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

        /// <summary>
        /// Runs without checking IsBusy. It copies four guild fields into the existing userData
        /// rather than replacing it; a null guildData or userData throws, and the catch ends the
        /// call with no "guildinfo" message.
        /// </summary>
        private async Task GetUserGuidCommand()
        {
            IsBusy = true;
            try
            {
                guildData = await DataStore.GetUserGuildAsync(true);
                userData.guild_id = guildData.guild_id;
                userData.guild_name = guildData.guild_name;
                userData.balance_rate = guildData.balance_rate;
                userData.balance_type = guildData.balance_type;
                MessagingCenter.Send(this, "guildinfo", guildData);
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
        /// <summary>
        /// 未知是否有公会进行判断
        /// </summary>
        /// <returns></returns>
        private async Task GetUserIndexCommand()
        {
            IsBusy = true;
            try
            {
                var index = await DataStore.GetUserIndexAsync(true);
                // Example: an index with guild_id 5 sets guild_id to 5 and posts true, so a
                // following GuidCommand loads guild 5. A null index or guild_id 0 posts false and
                // leaves guild_id unchanged, and an exception posts neither.
                if (index != null && index.guild_id > 0)
                {
                    guild_id = index.guild_id;
                    MessagingCenter.Send(this, "hasguild", true);
                    return;
                }

                MessagingCenter.Send(this, "hasguild", false);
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

        //加入公会
        private async Task JoinGuildInviteCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Sends invite_id, accept and code. The service result is posted as "joinres"; an
                // exception posts false instead.
                var result = await DataStore.JoinGuildAsync(invite_id, accept, code,true);
                MessagingCenter.Send(this, "joinres", result);

                return;
            }
            catch (Exception)
            {
                MessagingCenter.Send(this, "joinres", false);
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// 发送代码
        /// </summary>
        /// <returns></returns>
        private async Task SendCodeCommand()
        {
            IsBusy = true;
            try
            {
                // The 8 is passed as-is and the result is ignored; errors are swallowed without
                // any message.
                await DataStore.SendCodeAsync(mobile, 8, true);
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
