/*
 * Stores and broadcasts a system reminder addressed to the current user. The constructor loads
 * that user once. Each send builds a system-type message from sender 0, saves it as the latest
 * system message, and publishes it on MESSAGE_SYSTEM.
 */
using System;
using Voice.Helpers;
using Voice.Models;
using Xamarin.Forms;

namespace Voice.Services
{
    public class SystemRemindMessage
    {
        //系统提醒消息
        private UserInfoDB UserInfo;

        public SystemRemindMessage()
        {
            // The user is read once here, so later sends use this snapshot.
            UserInfo = new SqlDB().GetUserInfo();
        }

        public bool SendSystemRemindMessageToME(string title, string Content, string contentType, string Extra = "", string Fragment = "")
        {
            // Content time is in Unix milliseconds, while Create_time is in Unix seconds. The room
            // is derived from sender 0 and the user's id.
            var model = new MessageData(new Message()
            {
                User_id = 0,
                To_user_id = UserInfo.user_id,
                Content = new MessageBody()
                {
                    Title = title,
                    Content = Content,
                    Type = contentType,
                    TotalMilliseconds = long.Parse(Helper.GetUnixTimeFromDateTimeMilliseconds(DateTime.Now).ToString()),
                    Extra = Extra,
                    Fragment = Fragment,
                    Link = ""
                },
                Msg_type = MessageService.MESSAGE_TYPE_SYSTEM,
                Room = MessageService.GetMessageRoom(Convert.ToInt32(0), UserInfo.user_id),
                Create_time = int.Parse(Helper.GetUnixTimeFromDateTime(DateTime.Now).ToString())
            });

            model.User_name = "";
            model.User_avatar_url = "";
            model.To_user_name = UserInfo.nick_name;
            model.To_user_avatar_url = UserInfo.avatar_url;

            if (model != null)
            {
                // Failures while saving or publishing are ignored. The method returns true in
                // every case.
                try
                {
                    new SqlDB().InsertSystemTypeLatestMessage(model);
                    MessagingCenter.Send(new MessageService(), MessageService.MESSAGE_SYSTEM, model);
                }
                catch (Exception ex)
                {

                }
            }

            return true;
        }
    }
}
