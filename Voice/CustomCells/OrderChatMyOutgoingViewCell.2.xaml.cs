using Voice.Controls;
using Voice.Helpers;
using Voice.Methods;
using Voice.Model;
using Voice.Orders;
using Voice.RolePartsCode;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderChatMyOutgoingViewCell : ViewCellWithSelectItemBackgroundColor
    {
    }
}
