using Xamarin.Forms;

namespace Voice
{
}
