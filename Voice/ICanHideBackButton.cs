/*
 * Back-button flag contract, plus media kinds numbered 0 to 3.
 */
namespace Voice
{
    public interface ICanHideBackButton
    {
        bool HideBackButton { get; set; }
    }

    public enum MediaFileType
    {
        Image = 0,
        Video = 1,
        Audio = 2,
        CustomEmoji = 3
    }
}
