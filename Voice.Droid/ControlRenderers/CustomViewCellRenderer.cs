/*
 * Declares an empty internal class with no base type, members or renderer registration.
 */
namespace Voice.Droid.ControlRenderers
{
    internal class CustomViewCellRenderer
    {
    }
}
