/*
 * Part of a compiled-XAML Xamarin.Forms page that takes a "user_id" navigation query value into
 * User_id and holds per-page state.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;

using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using Sv = Voice.Services;
using Voice.ViewsWPF;
using Plugin.Calendars.Abstractions;
using Voice.ViewsWPF.ViewCell;
using Voice.ViewsWPF.HomeBaby;
using Voice.ViewsWPF.BabyCenter;
using Voice.ShopWPF;
using Voice.ViewsWPF.SchoolPages;

namespace Voice.ViewsWPF
{
    [QueryProperty("User_id", "user_id")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Runs as a field initializer, so it is fetched once per page instance, before the
        /// constructor body, from the platform implementation registered with DependencyService.
        /// </summary>
        public string openid = DependencyService.Get<Abstraction.IAppVersion>().getOpenId();
        public string thisurl;

        /// <summary>
        /// These four fields have no initializers, so each stays null until assigned.
        /// </summary>
        List<number_plugin> number_plugin_left;
        List<number_plugin> number_plugin_right;
        List<number_plugin> number_plugin_left2;
        List<number_plugin> number_plugin_right2;

    }
}
