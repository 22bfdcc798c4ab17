// Stand-in for the outside package FFImageLoading.Transformations: the transformations Voice puts on
// its CachedImages. On the phone the image loader applies them while decoding; here they carry
// their settings only, as nothing is decoded.
using System;
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    [Flags]
    public enum CornerTransformType
    {
        TopLeftRounded = 16,
        TopRightRounded = 32,
        BottomLeftRounded = 64,
        BottomRightRounded = 128,
        AllRounded = TopLeftRounded | TopRightRounded | BottomLeftRounded | BottomRightRounded,
        /// <summary>All four corners cut straight (the cut flags are bits 1, 2, 4 and 8).</summary>
        AllCut = 15,
    }

    public class CircleTransformation : ITransformation
    {
        public string Key => "CircleTransformation";
    }

    public class GrayscaleTransformation : ITransformation
    {
        public string Key => "GrayscaleTransformation";
    }

    public class CornersTransformation : ITransformation
    {
        public double TopLeftCornerSize { get; set; }
        public double TopRightCornerSize { get; set; }
        public double BottomLeftCornerSize { get; set; }
        public double BottomRightCornerSize { get; set; }
        public CornerTransformType CornersTransformType { get; set; }

        public string Key => string.Format("CornersTransformation,{0},{1},{2},{3},{4}",
            TopLeftCornerSize, TopRightCornerSize, BottomLeftCornerSize, BottomRightCornerSize, CornersTransformType);
    }
}
