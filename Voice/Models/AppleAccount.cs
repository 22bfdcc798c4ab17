/*
 * Plain holder for an Apple account's email, name, token, real-user status and user id.
 */
namespace Voice.Models
{
    public class AppleAccount
    {
        public string Email { get; set; }
        public string Name { get; set; }
        public string Token { get; set; }
        public string RealUserStatus { get; set; }
        public string UserId { get; set;}
    }
}
