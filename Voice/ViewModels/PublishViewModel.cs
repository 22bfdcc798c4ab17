using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Voice.Controls;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// 发布动态: the text, up to nine pictures or one video (Media_Type 1/2, 0 while none is
    /// picked), the place and the skill of a new post. Publishing uploads the media, posts
    /// found/create and sends "PUBLISH_SUCCESS" with 1 on success.
    /// </summary>
    public class PublishViewModel : BaseViewModel
    {
        public FoundService DataStore;
        public IMultiMediaPickerService multiMediaPickerService;
        /// <summary>
        /// The "+" tile of the media grid (its Path is "Plus").
        /// </summary>
        public MediaFile defaultMediaFile = new MediaFile { Path = "Plus", Type = MediaFileType.Image };
        public ObservableCollection<MediaFile> Media { get; set; } = new ObservableCollection<MediaFile>();
        public int Media_Type = 0;
        private string cdn_host;

        private ResultsItem _Local_Info = new ResultsItem { name = "所在位置" };
        public ResultsItem Local_Info { get { return _Local_Info; } set { SetProperty(ref _Local_Info, value); } }
        private UserHobbyInfoData _Skill_Info = new UserHobbyInfoData { hobby_name = "关联技能" };
        public UserHobbyInfoData Skill_Info { get { return _Skill_Info; } set { SetProperty(ref _Skill_Info, value); } }

        public Command LoadCDNSttingCommand { get; set; }
        public Command SelectImagesCommand { get; set; }
        public Command SelectVideosCommand { get; set; }
        public Command PublishCommand { get; set; }

        public PublishViewModel()
        {
            Title = "发布状态";
            DataStore = new FoundService();
            multiMediaPickerService = MultiMediaPickerService.Current;
            Media.Add(defaultMediaFile);
            LoadCDNSttingCommand = new Command(async () => await LoadCDNSetting());
            SelectImagesCommand = new Command(async () => await SelectMedia(1));
            SelectVideosCommand = new Command(async () => await SelectMedia(2));
            PublishCommand = new Command<string>(async text => await Publish(text));
        }

        async Task LoadCDNSetting()
        {
            try
            {
                var setting = await DataStore.GetCDNSettingAsync(true);
                if (setting != null && !string.IsNullOrEmpty(setting.AccessKeyId))
                {
                    Upload.CDNSettingDataInfo = setting;
                    cdn_host = setting.Host;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        async Task SelectMedia(int type)
        {
            if (multiMediaPickerService == null)
                return;
            try
            {
                var files = type == 1 ? await multiMediaPickerService.PickPhotosAsync() : await multiMediaPickerService.PickVideosAsync();
                if (files == null || files.Count == 0)
                    return;
                Media_Type = type;
                Device.BeginInvokeOnMainThread(() =>
                {
                    Media.Remove(defaultMediaFile);
                    foreach (var file in files)
                        Media.Add(file);
                    // Pictures may be added up to nine; a video stands alone.
                    if (type == 1 && Media.Count < 9)
                        Media.Add(defaultMediaFile);
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Each file is uploaded; found/create takes the object names under the CDN host.
        /// </summary>
        async Task Publish(string text)
        {
            var code = 0;
            try
            {
                var host = cdn_host ?? Upload.CDNSettingDataInfo?.Host ?? "";
                var files = new ObservableCollection<MediaFile>();
                foreach (var file in Media.Where(m => m != defaultMediaFile).ToList())
                {
                    var url = await Upload.PutFile(file.Path);
                    if (string.IsNullOrEmpty(url))
                        throw new Exception("upload failed: " + file.Path);
                    files.Add(new MediaFile { Path = url.StartsWith(host) ? url.Substring(host.Length) : url, PreviewPath = file.PreviewPath, Type = file.Type, Width = file.Width, Height = file.Height });
                }
                var result = await DataStore.CreateAsync(Media_Type == 2 ? 2 : 1, files, text, Local_Info, Skill_Info, host);
                code = result?.code ?? 0;
                if (code == 1)
                {
                    multiMediaPickerService?.Clean();
                    Device.BeginInvokeOnMainThread(() => Media.Clear());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            Device.BeginInvokeOnMainThread(() => MessagingCenter.Send(this, "PUBLISH_SUCCESS", code));
        }
    }
}
