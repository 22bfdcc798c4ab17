// Stand-in for the outside package Plugin.FilePicker: only what Voice uses. The user of the phone
// stand-in picks a small blank image (1x1 white PNG), written into the app's data folder
// ($VOICE_DATA_DIR, else LocalApplicationData/Voice).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData
    {
        public FileData(string filePath, byte[] dataArray) { FilePath = filePath; DataArray = dataArray; }
        public string FilePath { get; }
        public byte[] DataArray { get; }
    }

    public interface IFilePicker
    {
        Task<FileData> PickFile(string[] allowedTypes = null);
    }
}

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static IFilePicker Current { get; } = new DeviceFilePicker();
    }

    class DeviceFilePicker : IFilePicker
    {
        const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC";

        public Task<FileData> PickFile(string[] allowedTypes = null)
        {
            var dir = Environment.GetEnvironmentVariable("VOICE_DATA_DIR");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Voice");
            dir = Path.Combine(dir, "media");
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, "file-" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png");
            var bytes = Convert.FromBase64String(BlankPng);
            File.WriteAllBytes(path, bytes);
            return Task.FromResult(new FileData(path, bytes));
        }
    }
}
