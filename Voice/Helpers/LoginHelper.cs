/*
 * Process-wide static login settings: remember-password and auto-login flags, a password string
 * and a password-login flag, with no logic.
 */
namespace Voice.Helpers
{
    public class LoginHelper
    {
        public static bool IsRememberPwd
        {
            get;set;
        }
        public static bool IsAutoLoginApp
        {
            get; set;
        }
        public static string pwd
        {
            get; set;
        }
        public static bool IsPwdLogin
        {
            get; set;
        }
    }
}
