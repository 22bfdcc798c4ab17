// Stand-in for the Android head's chat image picker: the gallery and the camera hand back the
// small blank picture kept in this folder.
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Dependency(typeof(Voice.Droid.Services.ChatImagePickerService))]
namespace Voice.Droid.Services
{
    public class ChatImagePickerService : IChatImagePickerService
    {
        public Task<ImageSource> PickImageAsync(bool IsCamera)
        {
            DeviceLog.Record(IsCamera ? "camera picture" : "gallery picture");
            return Task.FromResult(ImageSource.FromFile(DeviceLog.BlankImagePath()));
        }

        public void ReleaseEvent() { }
    }
}
