// Stand-in for Android.Views, Android.Widget, Android.Util and Android.Database: views keep their
// state (position, focus, padding, flags, listeners) in memory; touches and editor actions are
// delivered to the listeners as a phone delivers them; nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        Left = 3,
        Right = 5,
        Top = 48,
        Bottom = 80,
        CenterVertical = 16,
        CenterHorizontal = 1,
        Center = 17,
    }

    [Flags]
    public enum StatusBarVisibility
    {
        Visible = 0,
        Hidden = 1,
    }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0,
        LowProfile = 1,
        HideNavigation = 2,
        Fullscreen = 4,
        LayoutStable = 256,
        LayoutHideNavigation = 512,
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
        Outside = 4,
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

        public MotionEventActions Action => (MotionEventActions)action;
        public MotionEventActions ActionMasked => (MotionEventActions)(action & (int)MotionEventActions.Mask);
        public int ActionIndex => (action & (int)MotionEventActions.PointerIndexMask) >> (int)MotionEventActions.PointerIndexShift;
        public int PointerCount => ids.Length;
        public int GetPointerId(int pointerIndex) => ids[pointerIndex];
        public float GetX() => xs[0];
        public float GetY() => ys[0];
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

        public int Id { get; set; }

        /// <summary>The view's place on the screen, in pixels.</summary>
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        public void Layout(int l, int t, int r, int b)
        {
            Left = l;
            Top = t;
            Width = r - l;
            Height = b - t;
        }

        public void GetLocationOnScreen(int[] location)
        {
            location[0] = Left;
            location[1] = Top;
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

        public View FindViewById(int id)
        {
            if (Id == id && id != 0)
                return this;
            if (this is ViewGroup g)
                foreach (var child in g.Children)
                {
                    var found = child.FindViewById(id);
                    if (found != null)
                        return found;
                }
            return null;
        }

        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }

        public event EventHandler Click;

        public event EventHandler<TouchEventArgs> Touch;

        /// <summary>A tap: on a view of a Java library the library handles it, else the Click listeners.</summary>
        public virtual bool PerformClick()
        {
            if (IsJavaSideWrapper)
                return (bool)JavaVM.Call(JavaVM.Resolve(Handle), "performClick.()Z");
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            var args = new TouchEventArgs(true, e);
            var handler = Touch;
            if (handler == null)
                return false;
            handler(this, args);
            return args.Handled;
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Android.Content.Context context) : base(context) { }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual void AddView(View child)
        {
            Children.Add(child);
            child.ParentGroup = this;
        }

        public virtual void RemoveView(View child)
        {
            Children.Remove(child);
            child.ParentGroup = null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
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
        NotAlways = 2,
    }

    [Flags]
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2,
    }

    public enum ImeAction
    {
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
    }

    /// <summary>The soft keyboard: shown or hidden.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        internal static readonly InputMethodManager Instance = new InputMethodManager();

        /// <summary>Whether the keyboard is up (the phone stand-in reads it).</summary>
        public bool IsSoftInputShown { get; private set; }

        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            if (windowToken == null)
                return false;
            bool wasShown = IsSoftInputShown;
            IsSoftInputShown = false;
            return wasShown;
        }

        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            IsSoftInputShown = true;
            return true;
        }

        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags)
        {
            IsSoftInputShown = !IsSoftInputShown;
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

        public string Text { get; set; } = "";

        public string Hint { get; set; }

        public ImeAction ImeOptions { get; set; }

        public Android.Graphics.Drawables.Drawable TextCursorDrawable { get; set; }

        public void SetTextCursorDrawable(int drawable)
        {
            TextCursorDrawable = Context.GetDrawable(drawable);
        }

        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>The keyboard's action key (Send, Done ...) on this field.</summary>
        public void OnEditorAction(ImeAction actionCode)
        {
            EditorAction?.Invoke(this, new EditorActionEventArgs(false, actionCode, null));
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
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

namespace Android.Views
{
    public class KeyEvent : Java.Lang.Object
    {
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
        NoPadding = 1,
        NoWrap = 2,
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
