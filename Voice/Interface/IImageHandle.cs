 
 
/*
 * Contract to resize image bytes given a path and a target size.
 */
namespace Voice.Interface
{
    public interface IImageHandle
    {
        byte[]  ResizeImage(byte[] imageData, string ImagePath, int tagSize);
    }
}
