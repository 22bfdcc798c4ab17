/*
 * Reads the stored user record from the local SqlDB once, in the constructor, and exposes it as
 * the bindable UserInfo property.
 */
using Voice.Models;

namespace Voice.ViewModels
{
    public class HelpChatModel:BaseViewModel
    {
        private UserInfoDB _UserInfo;
        public UserInfoDB UserInfo { get { return _UserInfo; } set { SetProperty(ref _UserInfo, value); } }


        public HelpChatModel()
        {
            var db = new SqlDB();
            UserInfo = db.GetUserInfo();
                       
        }
    }
}
