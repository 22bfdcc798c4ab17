/*
 * Menu entry pairing a MenuItemType id with its display title.
 */
namespace Voice.Models
{
    public class HomeMenuItem
    {
        public MenuItemType Id { get; set; }
        public string Title { get; set; }
    }
}
