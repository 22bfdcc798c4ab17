// Stand-in for java.lang (Object, Class, reflection, exceptions) as Xamarin.Android binds it.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    /// <summary>Base of every Java object. A managed object gets the handle of its Java half on first
    /// use; a wrapper of a Java-side object gets it from the binding's constructor.</summary>
    public class Object : IJavaObject, IJavaPeerable
    {
        IntPtr handle;
        readonly bool callableWrapper;

        public Object()
        {
            callableWrapper = true;
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle != IntPtr.Zero)
                SetHandle(handle, transfer);
        }

        public IntPtr Handle
        {
            get
            {
                if (handle == IntPtr.Zero && callableWrapper)
                {
                    handle = JavaVM.NewObject(JavaVM.ClassNameOf(this), false);
                    JavaVM.AddPeer(handle, this);
                }
                return handle;
            }
        }

        /// <summary>True for a wrapper whose state lives in a Java-side object.</summary>
        internal bool IsJavaSideWrapper => !callableWrapper && handle != IntPtr.Zero && JavaVM.IsJavaSide(handle);

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            handle = value;
            if (value != IntPtr.Zero)
                JavaVM.AddPeer(value, this);
        }

        public JniObjectReference PeerReference => new JniObjectReference(Handle);

        public virtual JniPeerMembers JniPeerMembers => null;

        protected virtual IntPtr ThresholdClass => IntPtr.Zero;

        protected virtual Type ThresholdType => GetType();

        public Class Class => Class.FromType(GetType());

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
            => JavaVM.GetObject<T>(handle);

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
            => JavaVM.GetObject<T>(handle);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public sealed class Class : Object
    {
        readonly Type type;
        Class(Type type) { this.type = type; }

        public static Class FromType(Type type) => new Class(type);

        /// <summary>The stand-in's views keep no private Java fields to reach by reflection.</summary>
        public Reflect.Field GetDeclaredField(string name) => throw new NoSuchFieldException(name);
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public void PrintStackTrace() => Console.Error.WriteLine(ToString());
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class Error : Throwable
    {
        public Error(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class NumberFormatException : IllegalArgumentException
    {
        public NumberFormatException(string message) : base(message) { }
    }

    public class NullPointerException : RuntimeException
    {
        public NullPointerException(string message) : base(message) { }
    }

    public class NoSuchFieldException : Exception
    {
        public NoSuchFieldException(string message) : base(message) { }
    }

    public class NoClassDefFoundError : Error
    {
        public NoClassDefFoundError(string message) : base(message) { }
    }

    public class NoSuchMethodError : Error
    {
        public NoSuchMethodError(string message) : base(message) { }
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Field : Java.Lang.Object
    {
        public bool Accessible { get; set; }
        public Java.Lang.Object Get(Java.Lang.Object obj) => throw new Java.Lang.IllegalArgumentException("no such field");
        public int GetInt(Java.Lang.Object obj) => throw new Java.Lang.IllegalArgumentException("no such field");
        public void Set(Java.Lang.Object obj, object value) => throw new Java.Lang.IllegalArgumentException("no such field");
    }
}
