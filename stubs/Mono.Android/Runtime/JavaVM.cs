// Stand-in for the Java VM behind JNI: a table of handles (IntPtr) to the objects on the "Java
// side", which are either Java classes written here in C# (JavaSideObject: the outside Java
// libraries that bindings call, such as the floating-button library) or the managed peers of
// classes written in C# (an Android callable wrapper, such as a listener). Calls by name and JNI
// signature go to the Java-side object, or, for a managed peer, to the managed method that its
// [Register] attribute names, through the binding's own connector, as on a phone.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Android.Runtime
{
    /// <summary>An object of a Java class that the stand-in writes in C#.</summary>
    internal abstract class JavaSideObject
    {
        public abstract string JniClassName { get; }
        public virtual bool IsInstanceOf(string jniClassName) => jniClassName == JniClassName || jniClassName == "java/lang/Object";
        /// <summary>Runs the method id "name.(signature)return" with its decoded arguments.</summary>
        public abstract object Invoke(string id, object[] args);
    }

    /// <summary>A Java class written here: how to make one and how to run its static methods.</summary>
    internal sealed class JavaSideClass
    {
        public string Name;
        public Func<JavaSideObject> Create;
        public Func<string, object[], object> InvokeStatic;
    }

    internal sealed class JavaClassRef
    {
        public string Name;
    }

    /// <summary>Marks a handle made for the Java half of a managed class before its peer is set.</summary>
    internal sealed class CallableWrapper
    {
        public string Name;
    }

    internal static class JavaVM
    {
        sealed class IdentityComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }

        static readonly object gate = new object();
        static long next = 0x1000;
        static readonly Dictionary<IntPtr, object> objects = new Dictionary<IntPtr, object>();
        static readonly Dictionary<object, IntPtr> handles = new Dictionary<object, IntPtr>(new IdentityComparer());
        static readonly Dictionary<IntPtr, Java.Lang.Object> peers = new Dictionary<IntPtr, Java.Lang.Object>();
        static readonly Dictionary<string, JavaClassRef> classRefs = new Dictionary<string, JavaClassRef>();
        static readonly Dictionary<IntPtr, string> methodIds = new Dictionary<IntPtr, string>();
        static readonly Dictionary<string, JavaSideClass> classes = new Dictionary<string, JavaSideClass>();

        static JavaVM()
        {
            // The outside Java libraries that the bindings of this app load.
            Com.Norletia.Floatingview.FloatingViewLibrary.Register();
        }

        public static void DefineClass(JavaSideClass javaClass)
        {
            lock (gate) classes[javaClass.Name] = javaClass;
        }

        static JavaSideClass FindClass(string name)
        {
            lock (gate)
            {
                if (classes.TryGetValue(name, out var c))
                    return c;
            }
            throw new Java.Lang.NoClassDefFoundError(name);
        }

        /// <summary>The handle of a Java-side object, made on first use.</summary>
        public static IntPtr HandleOf(object value)
        {
            if (value == null)
                return IntPtr.Zero;
            if (value is Java.Lang.Object managed)
                return managed.Handle;
            lock (gate)
            {
                if (handles.TryGetValue(value, out var h))
                    return h;
                h = new IntPtr(++next);
                handles[value] = h;
                objects[h] = value;
                return h;
            }
        }

        public static object Resolve(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            lock (gate)
            {
                if (objects.TryGetValue(handle, out var o))
                    return o;
            }
            throw new ArgumentException("Not a live JNI handle: 0x" + handle.ToString("x"));
        }

        public static IntPtr ClassHandle(string name)
        {
            JavaClassRef c;
            lock (gate)
            {
                if (!classRefs.TryGetValue(name, out c))
                    classRefs[name] = c = new JavaClassRef { Name = name };
            }
            return HandleOf(c);
        }

        /// <summary>A new Java object of the class: a Java-side one for a class written here, else the
        /// Java half of a managed class, whose peer comes when the managed object takes the handle.</summary>
        public static IntPtr NewObject(string className, bool javaSide)
        {
            if (javaSide)
                return HandleOf(FindClass(className).Create());
            return HandleOf(new CallableWrapper { Name = className });
        }

        public static void AddPeer(IntPtr handle, Java.Lang.Object peer)
        {
            lock (gate)
            {
                if (!objects.TryGetValue(handle, out var o) || o is CallableWrapper)
                {
                    objects[handle] = peer;
                    handles[peer] = handle;
                }
                if (!peers.ContainsKey(handle))
                    peers[handle] = peer;
            }
        }

        public static bool IsJavaSide(IntPtr handle)
        {
            lock (gate)
                return objects.TryGetValue(handle, out var o) && o is JavaSideObject;
        }

        public static void DeleteRef(IntPtr handle)
        {
            // Only strings are let go: every other object may still be reached through a peer.
            lock (gate)
            {
                if (objects.TryGetValue(handle, out var o) && o is string)
                {
                    objects.Remove(handle);
                    handles.Remove(o);
                }
            }
        }

        public static string ClassNameOf(object o)
        {
            switch (o)
            {
                case null: return null;
                case JavaSideObject j: return j.JniClassName;
                case string _: return "java/lang/String";
                case JavaClassRef _: return "java/lang/Class";
                case CallableWrapper w: return w.Name;
                default: return RegisteredName(o.GetType()) ?? "mono/" + o.GetType().FullName.Replace('.', '/');
            }
        }

        static string RegisteredName(Type t)
        {
            for (; t != null; t = t.BaseType)
            {
                var r = t.GetCustomAttribute<RegisterAttribute>(false);
                if (r != null)
                    return r.Name;
            }
            return null;
        }

        public static bool IsInstanceOf(IntPtr handle, IntPtr classHandle)
        {
            var o = Resolve(handle);
            var name = ((JavaClassRef)Resolve(classHandle)).Name;
            if (o is JavaSideObject j)
                return j.IsInstanceOf(name);
            if (o == null)
                return false;
            var type = o.GetType();
            return ClassNameOf(o) == name || type.GetInterfaces().Concat(Ancestors(type))
                .Any(t => t.GetCustomAttribute<RegisterAttribute>(false)?.Name == name);
        }

        static IEnumerable<Type> Ancestors(Type t)
        {
            for (; t != null; t = t.BaseType)
                yield return t;
        }

        public static IntPtr MethodId(string name, string signature)
        {
            var id = name + "." + signature;
            lock (gate)
            {
                foreach (var kv in methodIds)
                    if (kv.Value == id)
                        return kv.Key;
                var h = new IntPtr(++next);
                methodIds[h] = id;
                return h;
            }
        }

        public static string MethodName(IntPtr methodId)
        {
            lock (gate)
                return methodIds[methodId];
        }

        // ---- arguments -------------------------------------------------------------------------

        /// <summary>The JNI type letters of the parameters and the return of "name.(params)ret".</summary>
        public static (List<char> parameters, char ret) ParseSignature(string id)
        {
            var sig = id.Substring(id.IndexOf('('));
            var list = new List<char>();
            int i = 1;
            while (sig[i] != ')')
            {
                list.Add(sig[i]);
                i = SkipType(sig, i);
            }
            return (list, sig[i + 1]);
        }

        static int SkipType(string sig, int i)
        {
            while (sig[i] == '[')
                i++;
            return sig[i] == 'L' ? sig.IndexOf(';', i) + 1 : i + 1;
        }

        public static unsafe object[] Decode(string id, JniArgumentValue* args)
        {
            var (types, _) = ParseSignature(id);
            var result = new object[types.Count];
            for (int i = 0; i < types.Count; i++)
                result[i] = DecodeOne(types[i], args[i].l, args[i].i);
            return result;
        }

        public static unsafe object[] Decode(string id, JValue* args)
        {
            var (types, _) = ParseSignature(id);
            var result = new object[types.Count];
            for (int i = 0; i < types.Count; i++)
                result[i] = DecodeOne(types[i], args[i].l, args[i].i);
            return result;
        }

        /// <summary>The bindings pass objects and ints only.</summary>
        static object DecodeOne(char type, IntPtr l, int i)
        {
            switch (type)
            {
                case 'L':
                case '[': return Resolve(l);
                case 'I':
                case 'S':
                case 'C':
                case 'B': return i;
                default: throw new NotSupportedException("JNI type " + type);
            }
        }

        // ---- calls -----------------------------------------------------------------------------

        public static object CallStatic(string className, string id, object[] args)
        {
            return FindClass(className).InvokeStatic(id, args);
        }

        /// <summary>Calls a method on a Java object. A Java-side object runs it itself; a managed peer
        /// gets it through the connector of the [Register] attribute that names the method.</summary>
        public static object Call(object target, string id, params object[] args)
        {
            if (target == null)
                throw new Java.Lang.NullPointerException("Attempt to invoke " + id + " on a null object reference");
            if (target is JavaSideObject j)
                return j.Invoke(id, args);
            if (target is Java.Lang.Object managed)
                return CallManaged(managed, id, args);
            throw new Java.Lang.NoSuchMethodError(id);
        }

        static object CallManaged(Java.Lang.Object peer, string id, object[] args)
        {
            int dot = id.IndexOf('.');
            string name = id.Substring(0, dot), signature = id.Substring(dot + 1);
            var type = peer.GetType();
            foreach (var t in Ancestors(type).Concat(type.GetInterfaces()))
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var r = m.GetCustomAttribute<RegisterAttribute>(false);
                    if (r == null || r.Name != name || r.Signature != signature || string.IsNullOrEmpty(r.Connector))
                        continue;
                    var handler = Connector(r.Connector, t);
                    var (types, _) = ParseSignature(id);
                    var raw = new object[args.Length + 2];
                    raw[0] = IntPtr.Zero;
                    raw[1] = peer.Handle;
                    for (int i = 0; i < args.Length; i++)
                        raw[i + 2] = types[i] == 'L' || types[i] == '[' ? HandleOf(args[i]) : args[i];
                    var result = handler.DynamicInvoke(raw);
                    return result is IntPtr h ? Resolve(h) : result;
                }
            }
            throw new Java.Lang.NoSuchMethodError(id);
        }

        /// <summary>"GetXHandler:Namespace.Invoker, Assembly": the static method that gives the native
        /// callback. The invoker is looked for beside the type that declares the method when the
        /// assembly named is not loaded under that name.</summary>
        static Delegate Connector(string connector, Type declaring)
        {
            var parts = connector.Split(new[] { ':' }, 2);
            Type owner = declaring;
            if (parts.Length == 2)
            {
                var typeName = parts[1].Split(',')[0].Trim();
                owner = Type.GetType(parts[1], false) ?? declaring.Assembly.GetType(typeName, false) ?? declaring;
            }
            var method = owner.GetMethod(parts[0], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return (Delegate)method.Invoke(null, null);
        }

        // ---- managed wrappers --------------------------------------------------------------------

        public static T GetObject<T>(IntPtr handle) where T : class
        {
            if (handle == IntPtr.Zero)
                return null;
            lock (gate)
            {
                if (peers.TryGetValue(handle, out var p) && p is T known)
                    return known;
            }
            var o = Resolve(handle);
            if (o is T same)
                return same;
            var type = typeof(T);
            if (type.IsInterface)
            {
                var r = type.GetCustomAttribute<RegisterAttribute>(false);
                type = (r?.Connector == null ? null : type.Assembly.GetType(r.Connector, false)) ?? type;
            }
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
            if (ctor == null)
                throw new InvalidCastException("No wrapper for " + ClassNameOf(o) + " as " + typeof(T));
            return (T)ctor.Invoke(new object[] { handle, JniHandleOwnership.DoNotTransfer });
        }
    }
}
