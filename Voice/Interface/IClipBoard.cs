/*
 * Clipboard contract with one setter and one getter for text.
 */
namespace Voice.Interface
{
    public interface IClipBoard
    {
        void SetClipBoardText(string sText);

        string GetClipBoardText();
    }
}
