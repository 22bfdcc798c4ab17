/*
 * Handles a skill's voice clip and picture. One command uploads the clip at voicepath, another
 * links voicepath and voicelength to hobby_id, and a third saves img_path. The caller fills these
 * properties before running a command. coderes is shared by both voice commands and holds the
 * result of whichever ran last. All three commands share IsBusy, so a command returns at once
 * while another one is running.
 */
using System;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class EditSkillsVoiceViewModel : BaseViewModel
    {
        public UserService DataStore;
        public Command EditGodVoiceUploadCommand { get; set; }
        public Command EditGodVoicePathCommand { get; set; }
        public Command SaveUserHobbyUploadCommand { get; set; }
        /// <summary>
        /// Written by both voice commands, so read it right after the command whose result is
        /// needed.
        /// </summary>
        public bool coderes;
        public string voicepath { get; set; }
        public int voicelength { get; set; }
        public int hobby_id;
        public string hobby_desc;
        public string code;
        /// <summary>
        /// Sent by SaveUserHobbyUploadCommand; the caller sets it first.
        /// </summary>
        public string img_path { get; set; }
        public EditSkillsVoiceViewModel()
        {
            DataStore = new UserService();
            EditGodVoiceUploadCommand = new Command(async () => await EditGodVoiceUserUploadCommand());
            EditGodVoicePathCommand = new Command(async () => await EditGodVoicePathUploadCommand());
            SaveUserHobbyUploadCommand = new Command(async () => await SaveUserHobbyImgUploadCommand());
        }

        async Task SaveUserHobbyImgUploadCommand()
        {
            // Exceptions from the image save are caught and ignored, and no result is kept, so the
            // caller cannot tell success from failure.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                await DataStore.SaveUserEditHobbyImgAsync(img_path);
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
        /// Links the uploaded voice path and length to hobby_id. coderes holds the service result,
        /// and false if the call throws.
        /// </summary>
        async Task EditGodVoicePathUploadCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                coderes = await DataStore.SaveEditVoicePathUploadAsync(hobby_id, voicepath, voicelength, true);
            }
            catch (Exception ex)
            {
                coderes = false;
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// coderes holds the upload's result; an exception sets it to false.
        /// </summary>
        async Task EditGodVoiceUserUploadCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                coderes = await DataStore.SaveEditVoiceUploadAsync(voicepath);
            }
            catch (Exception ex)
            {
                coderes = false;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
