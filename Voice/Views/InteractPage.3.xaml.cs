/*
 * Binds the page's named XAML elements to fields and handles three context-menu actions on the
 * interaction message list. __InitComponentRuntime loads the page's XAML and resolves each named
 * element, so it must run before any of those fields are read. The menu handlers share the page's
 * ViewModel, CanDelete and CheckBoxVisibility state: delete checks the tapped message and then
 * runs the view model's delete-selected command, while multi-select and select-all switch the page
 * into checkbox mode, and select-all also checks every list item. Exceptions thrown directly in a
 * handler's body are swallowed.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Voice.MessageCentor;
using Voice.Models.InteractModel;
using Voice.MyControls;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InteractPage : ContentPage
    {
        private void __InitComponentRuntime ()
        {
            // The XAML must be loaded first, since the FindByName lookups search the name scope
            // that loading creates; each string must match an x:Name in the XAML.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(global::Voice.Views.InteractPage));
            localPage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentPage> (this, "localPage");
            Main = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout> (this, "Main");
            TopBar = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> (this, "TopBar");
            CancelButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button> (this, "CancelButton");
            TopbarBack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton> (this, "TopbarBack");
            TopBarTitle = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "TopBarTitle");
            MoreButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button> (this, "MoreButton");
            oneSelect = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout> (this, "oneSelect");
            InteractListView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView> (this, "InteractListView");
        }

        private async Task MenuItemDelete (object arg)
        {
            try
            {
                var infoPage = this;
                // A non-null argument of another type throws InvalidCastException, and a null one
                // fails at the next property set; the catch absorbs both.
                var message = (InteractionMessageViewModel)arg;
                if (infoPage != null)
                {
                    // The item is checked before the command is queued, so the check is already in
                    // place when the command runs on a thread-pool thread.
                    message.IsChecked = true;
                    Task.Run (async () =>
                    {
                        infoPage.ViewModel.DeleteCheckBoxSelectedCommand.Execute (null);
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        private async Task MenuItemMultiSelect (object arg)
        {
            try
            {
                var infoPage = this;
                // The cast is kept only as a type check, so a wrong argument throws before
                // checkbox mode is switched on.
                _ = (InteractionMessageViewModel)arg;
                if (infoPage != null)
                {
                    infoPage.CanDelete = false;
                    infoPage.CheckBoxVisibility = true;
                    infoPage.ViewModel.SetCheckBoxVisibilityCommand.Execute (null);
                }
            }
            catch (Exception)
            {
            }
        }

        private async Task MenuItemSelectedAll (object arg)
        {
            try
            {
                var infoPage = this;
                _ = (InteractionMessageViewModel)arg;
                if (infoPage != null)
                {
                    infoPage.CanDelete = false;
                    infoPage.CheckBoxVisibility = true;
                    // The loop runs on a continuation about 100 ms later, after checkbox mode is
                    // set, and the handler returns without awaiting it.
                    Task.Delay (100).ContinueWith (t =>
                    {
                        foreach (InteractionMessageViewModel item in infoPage.ViewModel.InteractListViewSource)
                        {
                            item.IsChecked = true;
                            Console.WriteLine ("-----MenuItemSelectedAll:" + item.MessageData.Content.Content + "-------");
                        }
                    });
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
