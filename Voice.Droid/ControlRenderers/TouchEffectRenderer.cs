/*
 * Android platform effect registered as "TouchEffect" that turns native touch events into
 * TouchActionEventArgs for the shared TouchEffect's OnTouchAction callback. OnTouch finds the
 * pointer that changed, converts its position to screen coordinates and picks an action type.
 * FireEvent then makes the point relative to the view and converts pixels to Forms units through
 * fromPixels. Presses always fire; releases and cancels fire only when capture was set at the last
 * press. OnDetached removes the Touch handler.
 */
using System;
using Android.Views;
using Voice.Controls.Touch;
using Voice.Droid.ControlRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

[assembly: ExportEffect(typeof(TouchEffectRenderer), "TouchEffect")]
namespace Voice.Droid.ControlRenderers
{
    [Obsolete]
    public partial class TouchEffectRenderer : PlatformEffect
    {
        View view;
        Element formsElement;
        Controls.Touch.TouchEffect libTouchEffect;
        /// <summary>
        /// Snapshot of libTouchEffect.Capture taken at the last Down or PointerDown; it decides
        /// whether Released and Cancelled are reported.
        /// </summary>
        bool capture;
        /// <summary>
        /// Converts device pixels to Xamarin.Forms units for every coordinate passed to the
        /// callback.
        /// </summary>
        Func<double, double> fromPixels;
        bool _attached = false;
        MotionEventActions currentMotionAction;
        DateTime downPressTime;

        protected override void OnDetached()
        {
            Console.WriteLine("##### ini OnDetached");
            view.Touch -= OnTouch;
        }

        void OnTouch(object sender, View.TouchEventArgs args)
        {
            View senderView = sender as View;
            currentMotionAction = args.Event.ActionMasked;
            MotionEvent motionEvent = args.Event;

            // ActionIndex selects the pointer this event is about, and its pointer id stays stable
            // across events for the same finger.
            int actionIndex = motionEvent.ActionIndex;
            int id = motionEvent.GetPointerId(actionIndex);

            senderView.GetLocationOnScreen(twoIntArray);
            // Screen position is the view's screen origin plus the local touch offset; with the
            // view at (100,200) and a touch at (10,5) it is (110,205).
            Point screenPointerCoords = new Point(twoIntArray[0] + motionEvent.GetX(actionIndex),
                                                           twoIntArray[1] + motionEvent.GetY(actionIndex));

            switch (args.Event.ActionMasked)
            {
                case MotionEventActions.Down:
                case MotionEventActions.PointerDown:
                    FireEvent(this, id, TouchActionType.Pressed, screenPointerCoords, true);
                    downPressTime = DateTime.Now;
                    capture = libTouchEffect.Capture;
                    break;

                case MotionEventActions.Move:
                    for (actionIndex = 0; actionIndex < motionEvent.PointerCount; actionIndex++)
                    {
                    }
                    break;

                case MotionEventActions.Up:
                case MotionEventActions.PointerUp:
                    // Released is reported only while capture is true; otherwise lifting the
                    // finger fires nothing.
                    if (capture)
                    {
                        FireEvent(this, id, TouchActionType.Released, screenPointerCoords, false);
                    }
                    break;


                case MotionEventActions.Cancel:
                    if (capture)
                    {
                        FireEvent(this, id, TouchActionType.Cancelled, screenPointerCoords, false);

                    }

                    break;
            }
        }

        void FireEvent(TouchEffectRenderer touchEffect, int id, TouchActionType actionType, Point screenPointerCoords, bool isInContact)
        {
            Action<Element, TouchActionEventArgs> onTouchAction = touchEffect.libTouchEffect.OnTouchAction;

            touchEffect.view.GetLocationOnScreen(twoIntArray);
            // Subtracts the view's current screen origin so the point is relative to the view:
            // (110,205) minus (100,200) gives (10,5) before fromPixels.
            double x = screenPointerCoords.X - twoIntArray[0];
            double y = screenPointerCoords.Y - twoIntArray[1];
            Point point = new Xamarin.Forms.Point(fromPixels(x), fromPixels(y));
            onTouchAction(touchEffect.formsElement,
                              new TouchActionEventArgs(id, actionType, point, isInContact,
                                        new Point(fromPixels(twoIntArray[0]), fromPixels(twoIntArray[1]))));

        }

        /// <summary>
        /// Reusable two-element buffer that GetLocationOnScreen fills with x and y; OnTouch and
        /// FireEvent both overwrite it.
        /// </summary>
        int[] twoIntArray = new int[2];
    }
}
