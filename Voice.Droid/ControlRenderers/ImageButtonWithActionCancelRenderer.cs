/*
 * Registers an Android image-button renderer for ImageButtonWithActionCancelView. Drawing and
 * event handling are left entirely to the Xamarin.Forms ImageButtonRenderer base.
 */
using Android.Content;
using AndroidX.AppCompat.Widget;
using Voice.Controls;
using Voice.Droid.ControlRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;


[assembly: ExportRenderer(typeof(ImageButtonWithActionCancelView), typeof(ImageButtonWithActionCancelRenderer))]
namespace Voice.Droid.ControlRenderers
{
    /// <summary>
    /// Registered for ImageButtonWithActionCancelView. It adds nothing to the base renderer beyond
    /// keeping a reference to itself.
    /// </summary>
    public class ImageButtonWithActionCancelRenderer : ImageButtonRenderer
    {
        AppCompatImageButton nativeControl;

        /// <summary>
        /// Passes the Android context to the base, which Xamarin.Forms needs to construct the
        /// renderer.
        /// </summary>
        public ImageButtonWithActionCancelRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ImageButton> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                var neButton = e.NewElement;
                // ImageButtonRenderer is itself an AppCompatImageButton, so the renderer can be
                // stored as its own native control.
                nativeControl = this;
            }
        }
    }
}
