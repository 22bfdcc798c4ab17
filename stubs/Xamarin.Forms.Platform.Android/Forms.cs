// Stand-in for Xamarin.Forms.Forms of the Android platform: Init installs the headless platform
// (platform services, device info, system resources, dialogs) and registers the renderers
// ([assembly: ExportRenderer]) and [assembly: Dependency] implementations of the app's assemblies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        // The assemblies an Android build of Voice packs beside the activity's own.
        static readonly string[] AppAssemblies = { "Voice", "Voice.Droid", "Voice.Droid.Services" };

        static bool IsInitialized;

        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            if (IsInitialized)
                return;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Dialogs.Listen();

            var assemblies = AppAssemblies.Select(Load).Where(a => a != null).ToList();
            assemblies.Add(activity.GetType().Assembly);
            // The renderers and effects that the app's assemblies export (Renderers/).
            Registrar.ExtraAssemblies = assemblies.ToArray();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            foreach (var dependency in assemblies.Distinct().SelectMany(a => a.GetCustomAttributesData()).Where(d => d.AttributeType == typeof(DependencyAttribute)))
                typeof(DependencyService).GetMethods().Single(m => m.Name == nameof(DependencyService.Register) && m.GetGenericArguments().Length == 1 && m.GetParameters().Length == 0)
                    .MakeGenericMethod((Type)dependency.ConstructorArguments[0].Value).Invoke(null, null);
            IsInitialized = true;
        }

        static Assembly Load(string name)
        {
            try { return Assembly.Load(new AssemblyName(name)); }
            catch (FileNotFoundException) { return null; }
        }
    }
}
