/*
 * Shows a floating button through the FloatingView singleton and raises ViewClick(true) when it is
 * tapped. Show adds and pins the view, trims ViewClick to its newest handler, and attaches a
 * MagnetViewListener. That listener is the Java-side bridge that forwards the view's click and
 * remove callbacks to C# delegates.
 */
using System;
using Android.Widget;
using Android.Views;
using Com.Norletia.Floatingview;
using Voice.Interface;
using Android.Provider;
using Android.Content;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(Voice.Droid.ShareInterfaceRealize.FloatActionViewRealize))]
namespace Voice.Droid.ShareInterfaceRealize
{
    class FloatActionViewRealize : IFloatActionView
    {
        public event Action<bool> ViewClick;

        public void Show()
        {
            FloatingView.Get().Add();
            // Sizes are in pixels: the button is 150×150, sits 5 from the right edge and 900 above
            // the bottom, and keeps the existing left and top margins.
            var layoutPara = new FrameLayout.LayoutParams(150, 150);
            layoutPara.Gravity = GravityFlags.Bottom | GravityFlags.Right;
            layoutPara.SetMargins(layoutPara.LeftMargin, layoutPara.TopMargin, 5, 900);
            FloatingView.Get().LayoutParams(layoutPara);
            // All handlers but the last are removed, so with A, B and C subscribed only C still
            // receives clicks.
            var invocationList = ViewClick.GetInvocationList();
            for (int i = 0; i < invocationList.Length; i++)
            {
                if (i != invocationList.Length - 1)
                {
                    var action = invocationList[i];
                    ViewClick -= action as Action<bool>;
                }
            }
            MagnetViewListener magnetViewListener = new MagnetViewListener();
            magnetViewListener.Click += FloatActionClick;
            magnetViewListener.Remove += FLoatActionRemove;
            FloatingView.Get().Listener(magnetViewListener);
        }
        public void SetIcon(int picType, string icon)
        {
            // An empty icon leaves the image as it is, and Java exceptions from the view are
            // logged instead of rethrown.
            if (icon != "")
            {
                try
                {
                    FloatingView.Get().SetButtonImageUrl(picType,icon);
                }
                catch (Java.Lang.Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            }
        }
        public void Remove()
        {
            FloatingView.Get().Remove();
        }

        void FLoatActionRemove(FloatingMagnetView obj)
        {
            
        }

        void FloatActionClick(FloatingMagnetView obj)
        {
            if (ViewClick != null)
            {
                ViewClick(true);
            }
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so Java code can call it as IMagnetViewListener.
    /// </summary>
    public class MagnetViewListener : Java.Lang.Object, IMagnetViewListener
    {
        public Action<FloatingMagnetView> Click;
        public Action<FloatingMagnetView> Remove;
        public void OnClick(FloatingMagnetView p0)
        {
            Click?.Invoke(p0);
        }

        public void OnRemove(FloatingMagnetView p0)
        {
            Remove?.Invoke(p0);
        }
    }
}
