using Voice.Helpers;
using Voice.Models;

namespace Voice.DataService
{
    /// <summary>
    /// The signed-in user as the leaderboard's avatar tap asks for it: signed in when a session
    /// token and the stored login row exist.
    /// </summary>
    public class UserProfile
    {
        public int user_id { get; set; }
        public bool is_login { get; set; }

        public static UserProfile CurrentUser()
        {
            var login = new SqlDB().GetUserLogin();
            return new UserProfile
            {
                user_id = login?.user_id ?? 0,
                is_login = !string.IsNullOrEmpty(Settings.AccessToken) && login != null && login.user_id > 0
            };
        }
    }
}
