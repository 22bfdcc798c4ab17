/*
 * Command codes for muting, kicking, site, chat, queue and notice actions, each pinned to an
 * explicit number from 0 to 14.
 */
namespace Voice.Models
{
    public enum MessageCommandType
    {
        Mute = 0,
        UnMute = 1,
        Kick = 2,
        InSite_CS = 3,
        InSite_God = 4,
        InSite_Boss = 5,
        Chat_Enable = 6,
        Chat_Disable = 7,
        OutSite = 8,
        InQueue = 9,
        Notice = 10,
        Selected = 11,
        OutQueue = 12,
        Chat_Clear=13,
        Chat_Revoke=14
    }
}
