// Stand-in for the outside package Plugin.Permissions: only what Voice uses. As on Android, it
// asks the phone's own permission store (the Android stand-in's ContextCompat/ActivityCompat): a
// permission is Granted once each Android permission behind it is, else Denied; a request is put
// to the phone's user, who grants it. OpenAppSettings prints a line.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Plugin.CurrentActivity;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Unknown, Calendar, Camera, Location, LocationWhenInUse, Microphone, Phone, Photos, Storage }

    public enum PermissionStatus { Denied, Disabled, Granted, Restricted, Unknown }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new();
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
        Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new();
        bool OpenAppSettings();
    }

    /// <summary>A permission named by type, as the generic calls take it.</summary>
    public abstract class BasePermission
    {
        protected BasePermission(Permission permission) { Permission = permission; }
        public Permission Permission { get; }
    }
}

namespace Plugin.Permissions
{
    public class MicrophonePermission : BasePermission
    {
        public MicrophonePermission() : base(Permission.Microphone) { }
    }

    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new DevicePermissions();
    }

    class DevicePermissions : IPermissions
    {
        const string ReadStorage = Android.Manifest.Permission.ReadExternalStorage;

        /// <summary>The Android permissions behind each permission the app asks for.</summary>
        static readonly Dictionary<Permission, string[]> manifestNames = new Dictionary<Permission, string[]>
        {
            [Permission.Calendar] = new[] { "android.permission.READ_CALENDAR", "android.permission.WRITE_CALENDAR" },
            [Permission.Camera] = new[] { Android.Manifest.Permission.Camera },
            [Permission.Location] = new[] { "android.permission.ACCESS_FINE_LOCATION" },
            [Permission.LocationWhenInUse] = new[] { "android.permission.ACCESS_FINE_LOCATION" },
            [Permission.Microphone] = new[] { "android.permission.RECORD_AUDIO" },
            [Permission.Phone] = new[] { "android.permission.READ_PHONE_STATE" },
            [Permission.Photos] = new[] { ReadStorage },
            [Permission.Storage] = new[] { ReadStorage, Android.Manifest.Permission.WriteExternalStorage },
        };

        static string[] ManifestNames(Permission permission) =>
            manifestNames.TryGetValue(permission, out var names) ? names : new string[0];

        static PermissionStatus Status(Permission permission) =>
            ManifestNames(permission).All(name => ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.AppContext, name) == Android.Content.PM.Permission.Granted)
                ? PermissionStatus.Granted : PermissionStatus.Denied;

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(Status(permission));

        public Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new() =>
            CheckPermissionStatusAsync(new T().Permission);

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var asked = permissions.Where(p => Status(p) != PermissionStatus.Granted).SelectMany(ManifestNames).Distinct().ToArray();
            if (asked.Length > 0)
                ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, asked, 0);
            return Task.FromResult(permissions.Distinct().ToDictionary(p => p, Status));
        }

        public async Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new()
        {
            var permission = new T().Permission;
            var result = await RequestPermissionsAsync(permission);
            return result[permission];
        }

        public bool OpenAppSettings()
        {
            System.Console.WriteLine("[settings] the app's settings page is opened");
            return true;
        }
    }
}
