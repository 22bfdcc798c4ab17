/*
 * Loads the LobbyPage layout from its XAML at runtime and stores each named element in a field, so
 * the page's other code can reach those controls. It also declares two static lock objects for
 * that code.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#pragma warning disable CS0618,CS4014

namespace Voice.Views
{
    public partial class LobbyPage : ContentPage
    {
        /// <summary>
        /// Static, so a single lock object is shared by every LobbyPage instance rather than one
        /// per page.
        /// </summary>
        static object objScrollToLock = new object();
        /// <summary>
        /// Also static and shared across all instances, separate from objScrollToLock.
        /// </summary>
        static object GiftShoingFinishLock = new object();

        void __InitComponentRuntime()
        {
            // Must run before the lookups below, because FindByName can only find names that
            // loading the XAML has registered.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(LobbyPage));
            // Each string must match an x:Name in the XAML, so renaming an element there means
            // changing its string here too.
            thisPage = this.FindByName<global::Xamarin.Forms.ContentPage>("thisPage");
            lobbynotice = this.FindByName<global::Xamarin.Forms.Frame>("lobbynotice");
            labUserIDCS = this.FindByName<global::Xamarin.Forms.Label>("labUserIDCS");
            boss = this.FindByName<global::Xamarin.Forms.StackLayout>("boss");
            control = this.FindByName<global::Xamarin.Forms.Button>("control");
            Nobtn = this.FindByName<global::Xamarin.Forms.Button>("Nobtn");
            play = this.FindByName<global::Xamarin.Forms.FlexLayout>("play");
            MessagesListView = this.FindByName<global::Xamarin.Forms.ListView>("MessagesListView");
            OrderBottom = this.FindByName<global::Xamarin.Forms.StackLayout>("OrderBottom");
            volume = this.FindByName<global::Xamarin.Forms.Frame>("volume");
            firstpay = this.FindByName<global::Xamarin.Forms.Image>("firstpay");
            giftClicked = this.FindByName<global::Xamarin.Forms.ImageButton>("giftClicked");
            layoutgiftsBubbleFrame = this.FindByName<global::Xamarin.Forms.StackLayout>("layoutgiftsBubbleFrame");
            giftBubbleListView = this.FindByName<global::Xamarin.Forms.ListView>("giftBubbleListView");
            layoutFloat = this.FindByName<global::Xamarin.Forms.StackLayout>("layoutFloat");
            layoutEnterFrame = this.FindByName<global::Xamarin.Forms.StackLayout>("layoutEnterFrame");
            playgift = this.FindByName<global::Xamarin.Forms.ContentView>("playgift");
            layoutshow = this.FindByName<global::Xamarin.Forms.StackLayout>("layoutshow");
            EnterEffectContent = this.FindByName<global::Xamarin.Forms.ContentView>("EnterEffectContent");
            // The generic type in each lookup must match the element's type declared in the XAML.
            EnterEffectLayout = this.FindByName<global::Xamarin.Forms.StackLayout>("EnterEffectLayout");
        }
    }
}
