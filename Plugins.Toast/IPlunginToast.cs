/*
 * Platform toast contract; colours are passed as hex strings.
 */
namespace Plugins.Toast
{
    public interface IPlunginToast
    {
        void ShowToastMessage(string strMessage, string BackGroundColor, string TestColor, bool bLong = false);
    }
}
