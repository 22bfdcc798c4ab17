/*
 * Button subclass that adds no members, giving a distinct type.
 */
using Xamarin.Forms;

namespace Voice.Controls
{
    public class WPFButton : Button
    {

    }
}
