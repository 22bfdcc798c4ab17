/*
 * Contract for setting the status bar colour from hex or themes.
 */
namespace Voice
{
    public interface IStatusBarStyleManager
    {
		void SetColoredStatusBar(string hexColor);
		void SetWhiteStatusBar();
		void SetLightTheme();
		void SetDarkTheme();

    }
}
