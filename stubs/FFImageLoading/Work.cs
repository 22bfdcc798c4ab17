// Stand-in for the core of the outside package FFImageLoading (the transformation contract and
// what a load learns of an image): only what Voice uses.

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
