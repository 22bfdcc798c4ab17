/*
 * Checks one runtime permission, asks the user for it only if it is not already granted, and
 * returns whether it ends up granted.
 */
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugins.Toast;
using System;
using System.Threading.Tasks;

namespace Voice.Views
{
    public class HelperCheckPermission
    {
        public static async Task<bool> CheckPermissionsAsync(Permission Permission)
        {
            try
            {
                PermissionStatus status2 = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission);
                if (status2 != PermissionStatus.Granted)
                {
                    // Request results come back keyed by permission, so the one requested
                    // permission is looked up.
                    var status = await CrossPermissions.Current.RequestPermissionsAsync(new Permission[] { Permission });
                    if (status[Permission] != PermissionStatus.Granted)
                    {
                        return false;
                    }
                }
                return true;
            }

            catch(Exception ex)
            {
                // Any exception is logged and counts as not granted.
                System.Console.WriteLine(ex.ToString());
                return false;
            }
        }
    }
}
