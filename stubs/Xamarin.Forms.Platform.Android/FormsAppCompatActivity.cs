// Stand-in for Xamarin.Forms' FormsAppCompatActivity: LoadApplication makes the app current, the
// activity's start sends the app's start (after a restart its resume), its stop the app's sleep, and from its resume on the pages on screen (popups
// included) are marked as drawn (IsPlatformEnabled, which DisplayAlert waits for, on each of their views too), get their
// Appearing/Disappearing as the page renderers of a phone send them and are laid out at the screen's size;
// a navigation page's pop takes a turn of the UI thread, as its animation does.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;
        bool started, restarted;
        List<Page> shown = new List<Page>();

        static FormsAppCompatActivity last;

        protected void LoadApplication(Application application)
        {
            // A new start replaces the app on screen (one app at a time): the pages of the one
            // before leave the screen, as when Android closes its activity.
            if (last != null && last != this)
                last.LeaveScreen();
            last = this;
            this.application = application;
            Application.Current = application;
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (restarted && application != null)
                application.SendResume();
            restarted = false;
            if (started || application == null)
                return;
            started = true;
            application.SendStart();
        }

        protected override void OnResume()
        {
            base.OnResume();
            UiThread.ActionDone -= ShowPages;
            UiThread.ActionDone += ShowPages;
            ShowPages();
        }

        protected override void OnStop()
        {
            base.OnStop();
            application?.SendSleep();
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            restarted = true;
        }

        // Sends Disappearing to the pages that left the screen and Appearing to those that came on.
        void ShowPages()
        {
            for (int round = 0; round < 5 && Application.Current == application; round++)
            {
                var now = OnScreen();
                if (now.SequenceEqual(shown))
                    return;
                var before = shown;
                shown = now;
                foreach (var page in Enumerable.Reverse(before).Except(now))
                    page.SendDisappearing();
                foreach (var page in now.Except(before))
                {
                    Rendered(page);
                    page.DescendantAdded -= Rendered;
                    page.DescendantAdded += Rendered;
                    if (page is NavigationPage navigation)
                    {
                        ((INavigationPageController)navigation).PopRequested -= Animate;
                        ((INavigationPageController)navigation).PopRequested += Animate;
                    }
                    page.SendAppearing();
                    page.Layout(new Rectangle(Point.Zero, Device.Info.ScaledScreenSize));
                }
            }
        }

        // Each view of a page on screen has its renderer, and so does each view added to it later (Forms tells
        // of each descendant): Forms lays out only what is drawn.
        static void Rendered(object sender, ElementEventArgs e)
        {
            if (e.Element is VisualElement visual)
                visual.IsPlatformEnabled = true;
        }

        static void Rendered(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            foreach (var child in ((IElementController)element).LogicalChildren)
                Rendered(child);
        }

        // The pop's animation: the page leaves the stack a turn later, and a second pop asked meanwhile
        // (through the page still on top) waits behind the first, as NavigationPage queues it.
        static void Animate(object sender, NavigationRequestedEventArgs e)
        {
            var animation = new TaskCompletionSource<bool>();
            UiThread.Post(() => animation.SetResult(true));
            e.Task = animation.Task;
        }

        void LeaveScreen()
        {
            UiThread.ActionDone -= ShowPages;
            foreach (var page in Enumerable.Reverse(shown))
                page.SendDisappearing();
            shown = new List<Page>();
        }

        List<Page> OnScreen()
        {
            var pages = new List<Page>();
            var page = application.NavigationProxy.ModalStack.LastOrDefault() ?? application.MainPage;
            while (page != null)
            {
                pages.Add(page);
                page = (page as IPageContainer<Page>)?.CurrentPage ?? (page as FlyoutPage)?.Detail;
            }
            pages.AddRange(Popups.OnScreen());
            return pages;
        }
    }
}
