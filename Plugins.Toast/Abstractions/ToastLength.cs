/*
 * Toast duration choice taken by CrossToastPopUp methods, which default to Short.
 */
namespace Plugins.Toast.Abstractions
{
    public enum ToastLength
    {
        Short,
        Long
    }
}
