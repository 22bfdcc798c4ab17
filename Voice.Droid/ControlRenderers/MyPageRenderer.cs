/*
 * Replaces the default renderer for every Xamarin.Forms Page on Android. Element and property
 * changes go to the base PageRenderer. Attaching to and detaching from the window call
 * SetPageTitle, which uses getActivity to fetch the current activity from the CurrentActivity
 * plugin.
 */
using System.ComponentModel;
using Android.App;
using Plugin.CurrentActivity;
using Voice.Droid.ControlRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;


[assembly: ExportRenderer(typeof(Page), typeof(MyPageRenderer))]
namespace Voice.Droid.ControlRenderers
{
    public class MyPageRenderer:PageRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // The lookup result is discarded.
            this.FindViewById(Resource.Id.itemTitle);
        }

        /// <summary>
        /// Compares full type names, so only an activity whose exact type is MainActivity is
        /// returned; any other activity, subclasses included, gives null.
        /// </summary>
        public Activity getActivity()
        {
            var activity = CrossCurrentActivity.Current.Activity;
            var activityName = activity.GetType().FullName;
            if(activityName == typeof(MainActivity).FullName)
            {
                return activity;
            } else
            {
                return null;
            }
        }

        public void SetPageTitle()
        {
            var activity = getActivity();
        }

        #region overview Virtual
        protected override void OnAttachedToWindow()
        {

            base.OnAttachedToWindow();
            // Runs after the base attach, so the page view is already in the window.
            SetPageTitle();
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            SetPageTitle();
        }
        #endregion
    }
}
