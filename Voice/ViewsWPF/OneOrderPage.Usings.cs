using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Point = Xamarin.Forms.Point;

namespace Voice.ViewsWPF
{
    public partial class OneOrderPage : ContentPage
    {

    }
}
