// Stand-in for Android.Runtime's and Java.Interop's JNI surface that bindings are generated
// against (JNIEnv, JValue, JniPeerMembers, Register ...), working on the stand-in Java VM
// (JavaVM.cs) instead of a real one.
using System;
using System.Runtime.InteropServices;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector)
        {
            Name = name;
            Signature = signature;
            Connector = connector;
        }
        public string Name { get; }
        public string Signature { get; set; }
        public string Connector { get; set; }
        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct JValue
    {
        [FieldOffset(0)] internal int i;
        [FieldOffset(0)] internal IntPtr l;
        public JValue(int value) : this() { i = value; }
        public JValue(IntPtr value) : this() { l = value; }
    }

    public static class JNINativeWrapper
    {
        /// <summary>On a phone this wraps the callback to pass exceptions across JNI; here the
        /// callback is called directly.</summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public static class JNIEnv
    {
        public static IntPtr StartCreateInstance(string jniClassName, string signature, params JValue[] args)
            => JavaVM.NewObject(jniClassName, false);

        public static void FinishCreateInstance(IntPtr instance, string signature, params JValue[] args)
        {
        }

        public static IntPtr GetObjectClass(IntPtr instance)
            => JavaVM.ClassHandle(JavaVM.ClassNameOf(JavaVM.Resolve(instance)));

        public static string GetClassNameFromInstance(IntPtr instance)
            => JavaVM.ClassNameOf(JavaVM.Resolve(instance))?.Replace('/', '.');

        public static bool IsInstanceOf(IntPtr instance, IntPtr jniClass) => JavaVM.IsInstanceOf(instance, jniClass);

        public static IntPtr GetMethodID(IntPtr jniClass, string name, string signature) => JavaVM.MethodId(name, signature);

        public static IntPtr NewGlobalRef(IntPtr handle) => handle;

        public static void DeleteGlobalRef(IntPtr handle) => JavaVM.DeleteRef(handle);

        public static void DeleteLocalRef(IntPtr handle) => JavaVM.DeleteRef(handle);

        public static IntPtr NewString(string text) => text == null ? IntPtr.Zero : JavaVM.HandleOf(text);

        public static string GetString(IntPtr value, JniHandleOwnership transfer) => (string)JavaVM.Resolve(value);

        public static IntPtr ToLocalJniHandle(IJavaObject value) => value == null ? IntPtr.Zero : value.Handle;

        public static unsafe IntPtr CallObjectMethod(IntPtr instance, IntPtr methodId)
            => CallObjectMethod(instance, methodId, null);

        public static unsafe IntPtr CallObjectMethod(IntPtr instance, IntPtr methodId, JValue* args)
        {
            var id = JavaVM.MethodName(methodId);
            return JavaVM.HandleOf(JavaVM.Call(JavaVM.Resolve(instance), id, JavaVM.Decode(id, args)));
        }

        public static unsafe void CallVoidMethod(IntPtr instance, IntPtr methodId, JValue* args)
        {
            var id = JavaVM.MethodName(methodId);
            JavaVM.Call(JavaVM.Resolve(instance), id, JavaVM.Decode(id, args));
        }
    }

    /// <summary>Xamarin.Android's JniPeerMembers for bound classes.</summary>
    public class XAPeerMembers : Java.Interop.JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType)
        {
        }
    }

    /// <summary>Resource.Designer.cs calls this to fix up library resource ids; ids here are final.</summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Java.Interop
{
    using Android.Runtime;

    public interface IJavaPeerable : IDisposable
    {
        JniObjectReference PeerReference { get; }
        JniPeerMembers JniPeerMembers { get; }
    }

    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle) { Handle = handle; }
        public IntPtr Handle { get; }
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct JniArgumentValue
    {
        [FieldOffset(0)] internal int i;
        [FieldOffset(0)] internal IntPtr l;
        public JniArgumentValue(int value) : this() { i = value; }
        public JniArgumentValue(IntPtr value) : this() { l = value; }
    }

    public sealed class JniType
    {
        internal JniType(string name) { Name = name; }
        public string Name { get; }
        public JniObjectReference PeerReference => new JniObjectReference(JavaVM.ClassHandle(Name));
    }

    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            JniPeerType = new JniType(jniPeerTypeName);
            InstanceMethods = new JniInstanceMethods(this);
            StaticMethods = new JniStaticMethods(this);
        }

        public string JniPeerTypeName { get; }
        public Type ManagedPeerType { get; }
        public JniType JniPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticMethods StaticMethods { get; }

        public sealed class JniInstanceMethods
        {
            readonly JniPeerMembers members;
            internal JniInstanceMethods(JniPeerMembers members) { this.members = members; }

            /// <summary>The bound class itself gets a Java-side object; a managed subclass gets the
            /// Java half of its callable wrapper.</summary>
            public unsafe JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
                => new JniObjectReference(JavaVM.NewObject(members.JniPeerTypeName, declaringType == members.ManagedPeerType));

            public unsafe void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters)
            {
            }

            public unsafe JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
                => new JniObjectReference(JavaVM.HandleOf(Invoke(encodedMember, self, parameters)));

            public unsafe void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
                => Invoke(encodedMember, self, parameters);

            unsafe object Invoke(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
                => JavaVM.Call(JavaVM.Resolve(self.PeerReference.Handle), encodedMember, JavaVM.Decode(encodedMember, parameters));
        }

        public sealed class JniStaticMethods
        {
            readonly JniPeerMembers members;
            internal JniStaticMethods(JniPeerMembers members) { this.members = members; }

            public unsafe JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters)
                => new JniObjectReference(JavaVM.HandleOf(JavaVM.CallStatic(members.JniPeerTypeName, encodedMember, JavaVM.Decode(encodedMember, parameters))));

            public unsafe int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters)
                => (int)JavaVM.CallStatic(members.JniPeerTypeName, encodedMember, JavaVM.Decode(encodedMember, parameters));
        }
    }
}

// Marshal delegates of the JNI callbacks; on a phone they are generated into each binding.
public delegate IntPtr _JniMarshal_PP_L(IntPtr jnienv, IntPtr klass);
public delegate IntPtr _JniMarshal_PPL_L(IntPtr jnienv, IntPtr klass, IntPtr p0);
public delegate void _JniMarshal_PPL_V(IntPtr jnienv, IntPtr klass, IntPtr p0);
public delegate IntPtr _JniMarshal_PPI_L(IntPtr jnienv, IntPtr klass, int p0);
public delegate IntPtr _JniMarshal_PPIL_L(IntPtr jnienv, IntPtr klass, int p0, IntPtr p1);
