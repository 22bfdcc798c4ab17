/*
 * Room categories with explicit integer values: Enjoy, System and Lobby.
 */
namespace Voice.Models
{
    public enum RoomType
    {
        Enjoy = 0,
        System = 1,
        Lobby = 2
    }
}
