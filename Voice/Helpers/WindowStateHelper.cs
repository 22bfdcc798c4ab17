/*
 * Plain holder of two settable flags, IsMinimized and IsActive.
 */
using Xamarin;
using Xamarin.Forms;
using Voice.Services;
namespace Voice.Helpers
{
    public class WindowStateHelper
    {

        public bool IsMinimized { get; set; }
        public bool IsActive { get; set; }

    }
}
