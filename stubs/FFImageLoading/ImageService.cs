// Stand-in for the core of the outside package FFImageLoading (ImageService, its cache and the
// transformation contract): only what Voice uses. Nothing is downloaded or cached off the phone,
// so invalidating the cache has nothing to drop.
using System.Threading.Tasks;

namespace FFImageLoading
{
    public interface IImageService
    {
        Task InvalidateCacheAsync(FFImageLoading.Cache.CacheType cacheType);
    }

    public class ImageService : IImageService
    {
        public static IImageService Instance { get; } = new ImageService();

        public Task InvalidateCacheAsync(FFImageLoading.Cache.CacheType cacheType) => Task.CompletedTask;
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType { Memory, Disk, All }
}

namespace FFImageLoading.Work
{
    /// <summary>A transformation applied to a loaded image (circle, corners, grayscale).</summary>
    public interface ITransformation
    {
        /// <summary>Names the transformation (and its settings) in cache keys.</summary>
        string Key { get; }
    }

    /// <summary>What was learnt of an image while loading it.</summary>
    public class ImageInformation
    {
        public int OriginalWidth { get; set; }
        public int OriginalHeight { get; set; }
    }
}
