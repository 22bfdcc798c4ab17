// Rg.Plugins.Popup draws its popups over the Forms pages with a platform part of its own; here that
// part is this lookup of its stack (PopupNavigation.Instance.PopupStack of the package's stand-in),
// when the app holds that package.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms.Platform.Android
{
    public static class Popups
    {
        static readonly System.Reflection.PropertyInfo Instance =
            System.Type.GetType("Rg.Plugins.Popup.Services.PopupNavigation, Rg.Plugins.Popup")?.GetProperty("Instance");

        static object Navigation() => Instance?.GetValue(null);

        /// <summary>The popups on screen, the top one last.</summary>
        public static List<Page> OnScreen()
        {
            var navigation = Navigation();
            return (navigation?.GetType().GetProperty("PopupStack")?.GetValue(navigation) as IEnumerable)?.OfType<Page>().ToList() ?? new List<Page>();
        }

        /// <summary>A new start of the app: no popup of the one that ran before stays on screen.</summary>
        public static void Clear()
        {
            var navigation = Navigation();
            if (navigation != null)
                Instance.SetValue(null, System.Activator.CreateInstance(navigation.GetType(), true));
        }

        /// <summary>Closes the top popup (PopupNavigation.Instance.PopAsync()).</summary>
        public static void Pop()
        {
            var navigation = Navigation();
            var pop = navigation.GetType().GetMethod("PopAsync");
            pop.Invoke(navigation, pop.GetParameters().Select(p => p.HasDefaultValue ? p.DefaultValue : null).ToArray());
        }
    }
}
