/*
 * Defines the row type for the local user-profile cache, which SQLite-net maps to the UserInfoDB
 * table with user_id as its primary key and every other public property as a column.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using Voice.Models;
using System.Net.Http;
using Xamarin.Essentials;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Aliyun.OSS;
using Aliyun.OSS.Common;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Voice.Helpers;
using System.ComponentModel;
using Plugins.Toast;
using Acr.UserDialogs;
using SQLite;

namespace Voice.Models
{
    /// <summary>
    /// Database row schema definition (used as the local cache).
    /// </summary>
    [Table("UserInfoDB")]
    public class UserInfoDB:INotifyPropertyChanged
    {
        //Define required properties, constructors, etc. If using view bindings...
        //              INotifyPropertyChanged  https://stackoverflow.com/questions/43961395/cant-update-i-listview-in-xamarin-forms

        /// <summary>
        /// Column definition with user_id as the primary key.
        /// </summary>
        [PrimaryKey,Column("user_id")]
        
        public int user_id { get; set; }
        /// <summary>
        /// These properties have no Column attribute, so SQLite-net names each column after the
        /// property itself; renaming a property changes the column it reads and writes.
        /// </summary>
        public string nick_name { get; set; }
        public string user_name { get; set; }
        public string avatar_url { get; set; }
        public string head_frame { get; set; }
        public string card_frame { get; set; }
        /// <summary>
        /// Flags such as isgod, iscs and isset_hobby_like are stored as int rather than bool, so
        /// they keep whatever integer is assigned.
        /// </summary>
        public int isgod { get; set; }
        public int iscs { get; set; }
        public string voice_url { get; set; }
        public string online_status { get; set; }
        public string last_online_time { get; set; }
        public int sexuality { get; set; }
        /// <summary>
        /// birthdate is kept here as a raw int, and this class applies no conversion to it.
        /// </summary>
        public int birthdate { get; set; }
        public string autograph { get; set; }
        public string naming { get; set; }
        public string naming_icon { get; set; }
        public int naming_type { get; set; }
        public string hobby_like { get; set; }
        public int isset_hobby_like { get; set; }
        public int vip_level { get; set; }
        public string enter_frame { get; set; }
        public string pop_frame { get; set; }
        public string pop_border_color { get; set; }
        public string pop_back_color { get; set; }

        //Implement the property change notification
        public event PropertyChangedEventHandler PropertyChanged;


    }


}
