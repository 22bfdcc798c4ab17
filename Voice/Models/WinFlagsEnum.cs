/*
 * Two window flags, with LobbyPage as zero and Nil as one.
 */
namespace Voice.Models
{
    public enum WinFlagsEnum
    {
        LobbyPage = 0,
        Nil = 1
    };
}
