using System;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Voice.Controls;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// Report of a user or room: the page fills the report fields and runs SetReportCommand; the
    /// service answers with "setresult_report". A screenshot picked or taken here is uploaded and
    /// its address goes out as "reportimg".
    /// </summary>
    public class ChatReportViewModel : BaseViewModel
    {
        public UserService DataStore;
        public int report_type;
        public int report_room_id;
        public int report_user_id;
        public string report_img = "";
        public string reason_type = "";
        public string reason_desc = "";

        public Command SetReportCommand { get; set; }
        public Command LoadImageCommand { get; set; }
        public Command TaskPhotoCommand { get; set; }

        public ChatReportViewModel()
        {
            DataStore = new UserService();
            SetReportCommand = new Command(async () => await SetReport());
            LoadImageCommand = new Command(async () => await AddImage(false));
            TaskPhotoCommand = new Command(async () => await AddImage(true));
        }

        async Task SetReport()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                await DataStore.SaveUserReportAsync(report_type, report_room_id, report_user_id, report_img, reason_type, reason_desc, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task AddImage(bool camera)
        {
            try
            {
                await CrossMedia.Current.Initialize();
                var file = camera
                    ? await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions { SaveToAlbum = true })
                    : await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions { PhotoSize = PhotoSize.Small, CompressionQuality = 92 });
                if (file == null)
                    return;
                var url = await Upload.PutFile(file.Path);
                if (!string.IsNullOrEmpty(url))
                    MessagingCenter.Send(this, "reportimg", url);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}
