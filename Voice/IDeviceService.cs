/*
 * Contract returning one boolean about the application's notification settings.
 */
namespace Voice
{
    public interface IDeviceService
    {
        bool GetApplicationNotificationSettings();
    }
}
