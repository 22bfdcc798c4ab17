using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Voice.Controls;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// What the private chat (ChatPageViewModel) and the lobby chats (LobbyViewModel,
    /// MatchChatViewModel) share: the signed-in user, the line being typed, the names and avatars
    /// of the users met in the chat, new messages stamped with the server's time, and pictures,
    /// recordings, videos and custom emoji sent as messages.
    /// </summary>
    public abstract class ChatBaseViewModel : BaseViewModel
    {
        public SqlDB sqlDB = new SqlDB();
        protected long ClientTimeSubtractServerTime;

        private UserInfoDB _UserData;
        public UserInfoDB UserData { get { return _UserData; } set { SetProperty(ref _UserData, value); } }
        private string _OutGoingText = string.Empty;
        public string OutGoingText { get { return _OutGoingText; } set { SetProperty(ref _OutGoingText, value); } }
        public Dictionary<int, UserNameAvatar> UserNameAvatarDictionary = new Dictionary<int, UserNameAvatar>();

        /// <summary>
        /// The signed-in user's own name and avatar, else those looked up for UserId.
        /// </summary>
        protected UserNameAvatar GetUserNameAvatar(int UserId)
        {
            if (UserData != null && UserId == UserData.user_id)
                return new UserNameAvatar { id = UserId, name = UserData.nick_name, avatar = UserData.avatar_url };
            return GetUserNameAvatar(sqlDB, UserNameAvatarDictionary, UserId);
        }

        /// <summary>
        /// The name and avatar of UserId from the cache, else from SQLite (then kept in the
        /// cache); an unknown user gets the blank avatar.
        /// </summary>
        public static UserNameAvatar GetUserNameAvatar(SqlDB sqlDB, Dictionary<int, UserNameAvatar> Cache, int UserId)
        {
            if (Cache.ContainsKey(UserId))
                return Cache[UserId];
            try
            {
                var NameAvatar = sqlDB.GetUserNameAvatar(UserId);
                if (NameAvatar != null)
                {
                    Cache[UserId] = NameAvatar;
                    return NameAvatar;
                }
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
            return new UserNameAvatar { id = UserId, avatar = "NoneAvatar.png" };
        }

        /// <summary>
        /// Fills Message, which says where it goes, with the body (its empty parts blank) and the
        /// sender's name and avatar, stamped with the server's time.
        /// </summary>
        protected MessageData NewMessage(MessageBody Content, MessageData Message)
        {
            Content.Title = Content.Title ?? string.Empty;
            Content.Content = Content.Content ?? string.Empty;
            Content.Type = Content.Type ?? string.Empty;
            Content.Link = Content.Link ?? string.Empty;
            Content.Fragment = Content.Fragment ?? string.Empty;
            Content.Extra = Content.Extra ?? string.Empty;
            Content.TotalMilliseconds = Helper.GetUnixTimeFromDateTimeMilliseconds(DateTime.Now) - ClientTimeSubtractServerTime;
            Message.User_name = UserData?.nick_name;
            Message.User_avatar_url = UserData?.avatar_url;
            Message.Content = Content;
            Message.Create_time = (int)Helper.GetUnixTimeFromDateTime(DateTime.Now) - (int)(ClientTimeSubtractServerTime / 1000);
            return Message;
        }

        /// <summary>
        /// Images, videos and recordings are uploaded first and sent with their address in
        /// Link; a custom emoji is sent with its own path. A recording carries its length in
        /// seconds, as the recorder gave it (durationWAV), in Fragment. Each body goes to Send;
        /// UploadFailed hears of a file that could not be uploaded.
        /// </summary>
        protected async Task SendMedia(IEnumerable<MediaFile> Files, Func<MessageBody, Task> Send, Action UploadFailed = null)
        {
            if (Files == null)
                return;
            foreach (var File in Files)
            {
                try
                {
                    var Content = new MessageBody();
                    switch (File.Type)
                    {
                        case MediaFileType.CustomEmoji:
                            Content.Type = MessageService.BODY_TYPE_CUSTOMEMOJI_MESSAGE;
                            Content.Link = File.Path;
                            break;
                        case MediaFileType.Audio:
                            Content.Type = MessageService.BODY_TYPE_AUDIO_MESSAGE;
                            Content.Fragment = File.durationWAV.ToString();
                            Content.Link = await Upload.PutFile(File.Path);
                            break;
                        case MediaFileType.Video:
                            Content.Type = MessageService.BODY_TYPE_VIDEO_MESSAGE;
                            Content.Link = await Upload.PutFile(File.Path);
                            break;
                        default:
                            Content.Type = MessageService.BODY_TYPE_IMAGE_MESSAGE;
                            Content.Link = await Upload.PutFile(File.Path);
                            break;
                    }
                    if (string.IsNullOrEmpty(Content.Link))
                    {
                        UploadFailed?.Invoke();
                        continue;
                    }
                    await Send(Content);
                }
                catch (Exception E) { Console.WriteLine(E.Message); }
            }
        }

        /// <summary>
        /// A picture from the gallery (or the camera), as the file to send; none when nothing
        /// was picked.
        /// </summary>
        protected static async Task<MediaFile[]> PickImage(bool IsCamera = false)
        {
            try
            {
                var Picker = DependencyService.Get<IChatImagePickerService>();
                if (Picker == null)
                    return null;
                // The picker hands back a file image source; its file is the one sent.
                var Source = await Picker.PickImageAsync(IsCamera) as FileImageSource;
                Picker.ReleaseEvent();
                if (Source == null || string.IsNullOrEmpty(Source.File))
                    return null;
                return new[] { new MediaFile { Path = Source.File, PreviewPath = Source.File, Type = MediaFileType.Image } };
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
            return null;
        }
    }
}
