/*
 * Image-picking contract exposing an image-source utility and an asynchronous pick that returns an
 * ImageSource.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.ImagePicker;

namespace Voice
{
    public interface IImagePickerService
    {
        IImageSourceUtility ImageSourceUtility { get; }

        Task<ImageSource> PickImageAsync();
    }
}
