/*
 * ContentPage subclass with no members, giving a distinct page type.
 */
using Xamarin.Forms;

namespace Voice.Controls
{
    public class WPFPage : ContentPage
    {
    }
}
