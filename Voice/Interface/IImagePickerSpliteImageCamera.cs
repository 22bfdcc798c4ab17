/*
 * Image-picking contract whose single method takes an integer action type.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Voice.Interface
{
    public interface IImagePickerSpliteImageCamera
    {
        Task<ImageSource> PickImageAsync(int actionType);
    }
}
