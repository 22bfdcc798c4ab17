// Stand-in for Android.Views, Android.Widget, Android.Util and Android.Database: views keep their
// state (focus, padding, flags, listeners) in memory; touches and editor actions are delivered to
// the listeners as a phone delivers them; nothing is drawn. Each call to the status bar's colour
// and to the keyboard prints a line.
using System;
using Android.Runtime;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        Right = 5,
        Bottom = 80,
    }

    [Flags]
    public enum StatusBarVisibility
    {
    }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0,
        LayoutFullscreen = 1024,
        LightStatusBar = 8192,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        TranslucentStatus = 67108864,
        DrawsSystemBarBackgrounds = unchecked((int)0x80000000),
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        PointerDown = 5,
        PointerUp = 6,
        Mask = 255,
        PointerIndexMask = 65280,
        PointerIndexShift = 8,
    }

    /// <summary>A touch: its action and the pointers' ids and positions in the view's pixels.</summary>
    public sealed class MotionEvent : Java.Lang.Object
    {
        readonly int action;
        readonly int[] ids;
        readonly float[] xs, ys;

        MotionEvent(int action, int[] ids, float[] xs, float[] ys)
        {
            this.action = action;
            this.ids = ids;
            this.xs = xs;
            this.ys = ys;
        }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
            => new MotionEvent((int)action, new[] { 0 }, new[] { x }, new[] { y });

        public MotionEventActions ActionMasked => (MotionEventActions)(action & (int)MotionEventActions.Mask);
        public int ActionIndex => (action & (int)MotionEventActions.PointerIndexMask) >> (int)MotionEventActions.PointerIndexShift;
        public int PointerCount => ids.Length;
        public int GetPointerId(int pointerIndex) => ids[pointerIndex];
        public float GetX(int pointerIndex) => xs[pointerIndex];
        public float GetY(int pointerIndex) => ys[pointerIndex];
    }

    internal sealed class WindowToken : Java.Lang.Object, Android.OS.IBinder
    {
    }

    public class View : Java.Lang.Object
    {
        internal static View Focused;
        static readonly WindowToken token = new WindowToken();

        public View(Android.Content.Context context) { Context = context; }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Android.Content.Context Context { get; }

        /// <summary>No view is laid out here: each sits at the screen's top left.</summary>
        public void GetLocationOnScreen(int[] location)
        {
            location[0] = 0;
            location[1] = 0;
        }

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public virtual void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public Android.Graphics.Drawables.Drawable Background { get; set; }

        public virtual void SetBackgroundColor(Android.Graphics.Color color)
        {
            Background = new Android.Graphics.Drawables.ColorDrawable(color);
        }

        public StatusBarVisibility SystemUiVisibility { get; set; }

        public Android.OS.IBinder WindowToken => token;

        public bool IsFocused => Focused == this;

        public bool RequestFocus()
        {
            Focused = this;
            return true;
        }

        public View FindFocus() => IsFocused ? this : null;

        public virtual void ClearFocus()
        {
            if (Focused == this || Focused?.IsChildOf(this) == true)
                Focused = null;
        }

        internal ViewGroup ParentGroup;

        bool IsChildOf(View parent)
        {
            for (var p = ParentGroup; p != null; p = p.ParentGroup)
                if (p == parent)
                    return true;
            return false;
        }

        /// <summary>No layout is inflated here, so no view carries an id: none is found.</summary>
        public View FindViewById(int id) => null;

        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }

        public event EventHandler<TouchEventArgs> Touch;

        /// <summary>A tap: on a view of a Java library the library handles it; no other view here has a click listener.</summary>
        public virtual bool PerformClick()
        {
            if (IsJavaSideWrapper)
                return (bool)JavaVM.Call(JavaVM.Resolve(Handle), "performClick.()Z");
            return false;
        }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            var handler = Touch;
            if (handler == null)
                return false;
            handler(this, new TouchEventArgs(e));
            return true;
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(MotionEvent e)
            {
                Event = e;
            }
            public MotionEvent Event { get; }
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Android.Content.Context context) : base(context) { }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual void AddView(View child)
        {
            child.ParentGroup = this;
        }

        public virtual void RemoveView(View child)
        {
            child.ParentGroup = null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;

            /// <summary>Nothing is laid out here: the size is not kept.</summary>
            public LayoutParams(int width, int height)
            {
            }

            protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
            }
        }
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
        public WindowManagerFlags Flags { get; set; }
    }

    /// <summary>An activity's window: its flags, status bar colour and the view at its root.</summary>
    public class Window : Java.Lang.Object
    {
        public Window()
        {
            DecorView = new Android.Widget.FrameLayout(Android.App.Application.Context);
            // A new window draws a translucent status bar until the app says otherwise.
            Attributes.Flags = WindowManagerFlags.TranslucentStatus;
        }

        public View DecorView { get; }

        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();

        public Android.Graphics.Color StatusBarColor { get; private set; } = Android.Graphics.Color.Black;

        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Attributes.Flags &= ~flags;

        public void SetStatusBarColor(Android.Graphics.Color color)
        {
            StatusBarColor = color;
            Console.WriteLine("[device] status bar " + color);
        }
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    internal sealed class WindowManager : Java.Lang.Object, IWindowManager
    {
        internal static readonly WindowManager Instance = new WindowManager();
        public Display DefaultDisplay { get; } = new Display();
    }

    public class Display : Java.Lang.Object
    {
        /// <summary>The size apps may use; the stand-in phone has no navigation bar, so it equals the real size.</summary>
        public void GetMetrics(Android.Util.DisplayMetrics outMetrics) => Copy(outMetrics);

        public void GetRealMetrics(Android.Util.DisplayMetrics outMetrics) => Copy(outMetrics);

        static void Copy(Android.Util.DisplayMetrics to)
        {
            var from = Android.Content.Res.Resources.Shared.DisplayMetrics;
            to.WidthPixels = from.WidthPixels;
            to.HeightPixels = from.HeightPixels;
            to.Density = from.Density;
        }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
    }

    [Flags]
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2,
    }

    public enum ImeAction
    {
        Send = 4,
        Done = 6,
    }

    /// <summary>The soft keyboard: shown or hidden.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        internal static readonly InputMethodManager Instance = new InputMethodManager();

        /// <summary>Whether the keyboard is up: hiding and toggling go by it, and the tests read it.</summary>
        public bool IsSoftInputShown { get; private set; }

        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            // No view has the focus (no window's token): Android hides nothing.
            if (windowToken == null)
            {
                Console.WriteLine("[device] keyboard not hidden: no window token");
                return false;
            }
            bool wasShown = IsSoftInputShown;
            Set(false);
            return wasShown;
        }

        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            Set(true);
            return true;
        }

        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => Set(!IsSoftInputShown);

        void Set(bool shown)
        {
            IsSoftInputShown = shown;
            Console.WriteLine("[device] keyboard " + (shown ? "shown" : "hidden"));
        }
    }
}

namespace Android.Widget
{
    using Android.Views;
    using Android.Views.InputMethods;

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Android.Content.Context context) : base(context) { }

        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }
    }

    public class TextView : View
    {
        public TextView(Android.Content.Context context) : base(context) { }

        public Android.Graphics.Drawables.Drawable TextCursorDrawable { get; set; }

        public void SetTextCursorDrawable(int drawable)
        {
            TextCursorDrawable = Context.GetDrawable(drawable);
        }

        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>The keyboard's action key (Send, Done ...) on this field.</summary>
        public void OnEditorAction(ImeAction actionCode)
        {
            EditorAction?.Invoke(this, new EditorActionEventArgs(false, actionCode));
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId)
            {
                Handled = handled;
                ActionId = actionId;
            }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Android.Content.Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Android.Content.Context context) : base(context) { }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Android.Content.Context context) : base(context) { }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class AppCompatImageButton : Android.Widget.ImageButton
    {
        public AppCompatImageButton(Android.Content.Context context) : base(context) { }
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
    }

    [Flags]
    public enum Base64Flags
    {
        Default = 0,
    }

    public static class Base64
    {
        public static byte[] Decode(string str, Base64Flags flags) => Convert.FromBase64String(str);
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        bool MoveToFirst();
        int GetColumnIndexOrThrow(string columnName);
        string GetString(int columnIndex);
        long GetLong(int columnIndex);
        void Close();
    }
}
