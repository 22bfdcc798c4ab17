// Stand-in for the Java side of the floating-button library com.norletia.floatingview (the jar
// that the Com.Norletia.Floatingview binding wraps), written as Java-side classes of the stand-in VM: the FloatingView
// singleton keeps what it is told (container, layout, listener, icon) and shows or removes its
// FloatingMagnetView; a tap on that view (performClick) calls the listener's onClick. Also the
// managed wrapper of FloatingMagnetView, which the binding generator would have made.
using System;
using Android.Runtime;

namespace Com.Norletia.Floatingview
{
    /// <summary>The draggable round button (com.norletia.floatingview.FloatingMagnetView).</summary>
    [Register("com/norletia/floatingview/FloatingMagnetView", DoNotGenerateAcw = true)]
    public class FloatingMagnetView : Android.Widget.FrameLayout
    {
        protected FloatingMagnetView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    internal static class FloatingViewLibrary
    {
        const string Listener = "com/norletia/floatingview/MagnetViewListener";

        public static void Register()
        {
            JavaVM.DefineClass(new JavaSideClass
            {
                Name = "com/norletia/floatingview/FloatingView",
                Create = () => new FloatingViewJava(),
                InvokeStatic = (id, args) => id.StartsWith("get.") ? FloatingViewJava.Instance : throw new Java.Lang.NoSuchMethodError(id),
            });
        }

        sealed class MagnetViewJava : JavaSideObject
        {
            readonly FloatingViewJava owner;
            public MagnetViewJava(FloatingViewJava owner) { this.owner = owner; }
            public override string JniClassName => "com/norletia/floatingview/FloatingMagnetView";
            public override bool IsInstanceOf(string name)
                => base.IsInstanceOf(name) || name == "android/widget/FrameLayout" || name == "android/view/ViewGroup" || name == "android/view/View";

            public override object Invoke(string id, object[] args)
            {
                if (id == "performClick.()Z")
                {
                    if (owner.listener == null)
                        return false;
                    JavaVM.Call(owner.listener, "onClick.(L" + JniClassName + ";)V", this);
                    return true;
                }
                throw new Java.Lang.NoSuchMethodError(id);
            }
        }

        sealed class FloatingViewJava : JavaSideObject
        {
            public static readonly FloatingViewJava Instance = new FloatingViewJava();

            internal object listener;
            object container, layoutParams;
            MagnetViewJava view;
            int picType;
            string imageUrl;

            public override string JniClassName => "com/norletia/floatingview/FloatingView";
            public override bool IsInstanceOf(string name) => base.IsInstanceOf(name) || name == "com/norletia/floatingview/IFloatingView";

            public override object Invoke(string id, object[] args)
            {
                switch (id.Substring(0, id.IndexOf('.')))
                {
                    case "add":
                        if (view == null)
                            view = new MagnetViewJava(this);
                        return this;
                    case "remove":
                        view = null;
                        return this;
                    case "removeAndAdd":
                        view = new MagnetViewJava(this);
                        return this;
                    case "getView":
                        return view;
                    case "attach":
                        container = args[0];
                        return this;
                    case "detach":
                        if (container == args[0])
                            container = null;
                        return this;
                    case "layoutParams":
                        layoutParams = args[0];
                        return this;
                    case "listener":
                        listener = args[0];
                        return this;
                    case "customView":
                        return this;
                    case "SetButtonImageUrl":
                        // The image is not fetched: no run reaches other hosts.
                        picType = (int)args[0];
                        imageUrl = (string)args[1];
                        return this;
                    case "SetBitmapByURL":
                        imageUrl = (string)args[0];
                        return null;
                }
                throw new Java.Lang.NoSuchMethodError(id);
            }
        }
    }
}
