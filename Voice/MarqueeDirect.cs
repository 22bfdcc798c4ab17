/*
 * Four marquee scroll directions, implicitly numbered 0 to 3.
 */
namespace Voice
{
    public enum MarqueeDirect
    {
        LeftToRight,
        RightToLeft,
        DownToUp,
        UpToDown
    }
}
