/*
 * Reports whether a seat is held by the user matching the page's User_ID.
 */
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Models;
using Voice.ViewModels;
using FFImageLoading.Transformations;
namespace Voice.Views
{
    public partial class CardPopPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        bool IsSeatOfUser(Voice.Models.Seat p) {
            // Empty seats return false before the id is read.
            return (p.user != null && p.user.user_id == User_ID);
        }
    }
}
