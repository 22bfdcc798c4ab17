using Xamarin.Forms;

namespace Voice.Controls.Touch
{
}
