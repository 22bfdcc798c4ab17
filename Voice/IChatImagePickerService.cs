/*
 * Image-picking contract taking an IsCamera flag, plus a ReleaseEvent call.
 */
using Plugin.Media;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Voice
{
    public interface IChatImagePickerService
    {
        Task<ImageSource> PickImageAsync(bool IsCamera);

        void ReleaseEvent();
    }

}
