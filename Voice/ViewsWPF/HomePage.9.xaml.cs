using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModel;
using Voice.Api;
using Voice.Extensions;
using Xamarin.Essentials;
using PanCardView;
using Voice.Controls;
using Xamarin.Forms.Internals;
using Newtonsoft.Json;
using Voice.Model;
using Voice.Utils;
using static Xamarin.Essentials.Permissions;
using static Voice.Model.RongCloudModel;

namespace Voice.ViewsWPF


{
    [QueryProperty("User_id", "user_id")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
    }
}
