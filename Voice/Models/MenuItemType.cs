/*
 * Names the two menu item kinds, Browse and About.
 */
namespace Voice.Models
{
    public enum MenuItemType
    {
        Browse,
        About
    }
}
