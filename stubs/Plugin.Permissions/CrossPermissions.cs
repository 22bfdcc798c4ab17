// Stand-in for the outside package Plugin.Permissions: only what Voice uses. It answers as an
// Android phone whose user has not been asked yet: a permission not granted checks as Denied (as
// Android reports it) until it is requested; a request is answered by the user with UserAnswer
// (Granted unless a test sets otherwise), and the answer is kept, so later checks return it.
// OpenAppSettings prints a line.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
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
        public static IPermissions Current => Device;

        /// <summary>The phone stand-in's permissions; tests may set its UserAnswer.</summary>
        public static DevicePermissions Device { get; } = new DevicePermissions();
    }

    public class DevicePermissions : IPermissions
    {
        readonly Dictionary<Permission, PermissionStatus> answers = new Dictionary<Permission, PermissionStatus>();

        /// <summary>What the user answers when a permission is requested.</summary>
        public PermissionStatus UserAnswer { get; set; } = PermissionStatus.Granted;

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (answers)
                return Task.FromResult(answers.TryGetValue(permission, out var status) ? status : PermissionStatus.Denied);
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new() =>
            CheckPermissionStatusAsync(new T().Permission);

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var result = new Dictionary<Permission, PermissionStatus>();
            lock (answers)
            {
                foreach (var permission in permissions)
                {
                    if (!answers.TryGetValue(permission, out var status) || status != PermissionStatus.Granted)
                    {
                        status = UserAnswer;
                        answers[permission] = status;
                        Console.WriteLine("[permission] " + permission + ": " + status);
                    }
                    result[permission] = status;
                }
            }
            return Task.FromResult(result);
        }

        public async Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new()
        {
            var permission = new T().Permission;
            var result = await RequestPermissionsAsync(permission);
            return result[permission];
        }

        public bool OpenAppSettings()
        {
            Console.WriteLine("[settings] the app's settings page is opened");
            return true;
        }
    }
}
