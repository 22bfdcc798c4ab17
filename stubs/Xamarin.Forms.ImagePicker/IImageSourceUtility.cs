// Stand-in for the outside package Xamarin.Forms.ImagePicker: only what Voice uses, the contract of
// the platform helper that turns a picked image into JPEG bytes (implemented by the Android head).
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Forms.ImagePicker
{
    public interface IImageSourceUtility
    {
        Task<Stream> ToJpegStreamAsync(ImageSource imageSource);
    }
}
