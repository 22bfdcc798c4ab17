/*
 * Contract with parameterless Show and Hide calls for a dialog.
 */
namespace Voice
{
    public interface ITestUserDialog
    {
        void Show();

        void Hide();
    }
}
