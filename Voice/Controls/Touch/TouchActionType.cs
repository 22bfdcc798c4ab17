/*
 * Lists the kinds of touch and mouse-button actions, implicitly numbered 0 to 7.
 */
namespace Voice.Controls.Touch
{
    public enum TouchActionType
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Exited,
        Cancelled,
        MouseRightButtonDown,
        MouseLeftButtonDown
    }
}
