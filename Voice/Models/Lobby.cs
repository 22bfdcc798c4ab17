/*
 * Models for a lobby and its member lists as received from the server: the lobby itself with its
 * boss and queue seats, a paged queue of users, and a ranking list. Several classes turn raw
 * integers into display values on read, using Helper to convert Unix birthdates into ages and
 * creation times into elapsed-time text, so those values are recomputed from the current clock on
 * every read.
 */
using System;
using System.Collections.Generic;

using Voice.Helpers;

namespace Voice.Models
{
    public class Lobby
    {
        public int timestamp { get; set; }

        public int code { get; set; }

        public string msg { get; set; }

        public LobbyData data { get; set; }
    }

    public class LobbyData
    {
        public int lobby_id { get; set; }

        public int chat_enable { get; set; }

        public int guild_id { get; set; }

        public string lobby_name { get; set; }

        public int lobby_admin_user_id { get; set; }

        public string lobby_owner { get; set; }

        public string lobby_bg_image { get; set; }

        public string lobby_bg_image_pc { get; set; }

        /// <summary>
        /// boss and queue are ObservableCollections, so views bound to them see items added or
        /// removed without the collection being replaced.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<LobbyQueueData> boss { get; set; }

        public Cs cs { get; set; }

        public System.Collections.ObjectModel.ObservableCollection<LobbyQueueData> queue { get; set; }

        public string notice { get; set; }

        public int user_chat_enable { get; set; }

        public string user_chat_enable_desc { get; set; }

        public int voice_id { get; set; }
    }

    /// <summary>
    /// One occupant of a lobby position; unlike the plain reply shapes it supplies defaults and
    /// derived values.
    /// </summary>
    public class LobbyQueueData
    {
        /// <summary>
        /// Until avatar_url is assigned it reads as nullIcon.png; assigning null replaces that
        /// default with null.
        /// </summary>
        private string _avatar_url = "nullIcon.png";
        public int index { get; set; }

        public int position { get; set; }

        public int voice_uid { get; set; }

        public int user_id { get; set; }

        public string nick_name { get; set; }

        public string avatar_url { 
            get
            {
                return _avatar_url;
            }
            set
            {
                _avatar_url = value;
            }
        }

        public int selected_position { get; set; }

        public int hobby_id { get; set; }

        public string hobby_name { get; set; }

        public string hobby_price { get; set; }

        public string hobby_unit { get; set; }
        public string hobby_voice { get; set; }

        public int sexuality { get; set; }

        public int vip_level { get; set; }

        public string head_frame { get; set; }

        public string card_frame { get; set; }

        private int _birthdate;
        /// <summary>
        /// Writes store a Unix time, but reads return Helper.GetAgeByBirthdate applied to it, so
        /// reading birthdate gives the computed age rather than the value written.
        /// </summary>
        public int birthdate
        {
            get { return Helper.GetAgeByBirthdate(Helper.GetDateTimeFromUnixTime(_birthdate)); }
            set
            {
                _birthdate = value;
            }
        }

        public int is_lobby_god { get; set; }

        /// <summary>
        /// create_time is a public field, not a property, holding a Unix time that difftime
        /// compares against the current time.
        /// </summary>
        public int create_time;

        public string difftime
        {
            get
            {
                // Converts now to Unix seconds: 621355968000000000 is the tick count at the Unix
                // epoch and a tick is 100 ns, so dividing by 10,000,000 gives seconds; e.g.
                // 621355968000000000 + 10^16 ticks becomes 1,000,000,000 s. That value and
                // create_time go to Helper.CalculateDiffTime.
                DateTime dt1 = System.DateTime.Now;
                dt1 = dt1.ToUniversalTime();
                return Helper.CalculateDiffTime(Convert.ToInt32((dt1.Ticks - Convert.ToInt64(621355968000000000L)) / 10000000), create_time);
            }
        }

        /// <summary>
        /// Starts at 1 when never assigned.
        /// </summary>
        private int _audiomute_globa = 1;
        public int audiomute_globa
        {
            get
            {
                return _audiomute_globa;
            }
            set
            {
                _audiomute_globa = value;
            }
        }

        public int role { get; set; }

        public string naming { get; set; }

        public string naming_icon { get; set; }
        public int naming_type { get; set; }

        public string enter_frame { get; set; }
        public string pop_frame { get; set; }
        public string pop_border_color { get; set; }
        public string pop_back_color { get; set; }

    }

    /// <summary>
    /// Pairs a seat index with the user in it.
    /// </summary>
    public class SeatLobby
    {
        public int index { get; set; }
        public LobbyQueueData user { get; set; }
    }

    public class LobbyQueue
    {
        public int timestamp { get; set; }

        public int code { get; set; }

        public string msg { get; set; }

        public int count { get; set; }

        public IEnumerable<LobbyQueueList> data { get; set; }
    }

    /// <summary>
    /// A user in the paged queue reply; age, difftime and HasfocusBool are derived from stored
    /// fields on every read.
    /// </summary>
    public class LobbyQueueList
    {
        public int index { get; set; }

        public int user_id { get; set; }

        public string nick_name { get; set; }

        public int is_lobby_god { get; set; }

        public string avatar_url { get; set; }

        public string sexuality { get; set; }

        public string head_frame { get; set; }

        public int create_time;

        public string difftime
        {
            get
            {
                DateTime dt1 = System.DateTime.Now;
                dt1 = dt1.ToUniversalTime();
                // Same conversion as LobbyQueueData.difftime: now in Unix seconds, passed with
                // create_time to Helper.CalculateDiffTime.
                return Helper.CalculateDiffTime(Convert.ToInt32((dt1.Ticks - Convert.ToInt64(621355968000000000L)) / 10000000), create_time);
            }
        }

        public int vip_level { get; set; }

        public int birthdate { get; set; }

        /// <summary>
        /// Unlike LobbyQueueData, birthdate here keeps the raw value and age is the separate
        /// read-only result.
        /// </summary>
        public int age
        {
            get
            {
                return Helper.GetAgeByBirthdate(Helper.GetDateTimeFromUnixTime(birthdate));
            }
        }

        public int hasfocus { get; set; }
        public int isme { get; set; }

        /// <summary>
        /// Any positive hasfocus reads true, zero or negative reads false; setting writes back
        /// exactly 1 or 0, so a value of 2 becomes 1 after a round trip.
        /// </summary>
        public bool HasfocusBool
        {
            get
            {
                return hasfocus > 0 ? true : false;
            }
            set
            {
                hasfocus = value ? 1 : 0;
            }
        }

        /// <summary>
        /// Ignores the instance it is called on and returns a new object built from the argument; a
        /// null argument throws NullReferenceException. isme is not copied, so the copy's isme is
        /// 0, while age, difftime and HasfocusBool follow from the copied fields.
        /// </summary>
        public LobbyQueueList Copy(LobbyQueueList lobbyQueueList)
        {
            LobbyQueueList item = new LobbyQueueList
            {
                index = lobbyQueueList.index,
                user_id = lobbyQueueList.user_id,
                nick_name = lobbyQueueList.nick_name,
                is_lobby_god = lobbyQueueList.is_lobby_god,

                avatar_url = lobbyQueueList.avatar_url,
                create_time = lobbyQueueList.create_time,
                sexuality = lobbyQueueList.sexuality,
                head_frame = lobbyQueueList.head_frame,
                vip_level = lobbyQueueList.vip_level,
                birthdate = lobbyQueueList.birthdate,
                hasfocus = lobbyQueueList.hasfocus,
            };
            return item;
        }
    }



    public class LobbyTop
    {
        public int timestamp { get; set; }

        public int code { get; set; }

        public string msg { get; set; }

        public int count { get; set; }

        public List<LobbyTopData> data { get; set; }
    }

    /// <summary>
    /// user_id and amount arrive as strings; age is derived from birthdate on each read, as in the
    /// other lists.
    /// </summary>
    public class LobbyTopData
    {
        public int index { get; set; }

        public string user_id { get; set; }

        public string amount { get; set; }

        public string nick_name { get; set; }
        public string avatar_url { get; set; }

        public string sexuality { get; set; }

        public int birthdate { get; set; }

        public int age
        {
            get
            {
                return Helper.GetAgeByBirthdate(Helper.GetDateTimeFromUnixTime(birthdate));
            }
        }
    }
}
