/*
 * Declares a one-method contract that shows a given string of text.
 */
using Xamarin.Forms;
namespace Voice.Controls
{
    public interface MyTosat
    {
        void Show(string content);
    }
}
