// Stand-in for the outside package Plugin.Screenshot: only what Voice uses. Nothing is drawn on the
// phone stand-in's screen, so a capture is a blank picture: a 1x1 white PNG.
using System;
using System.Threading.Tasks;
using Plugin.Screenshot.Abstractions;

namespace Plugin.Screenshot.Abstractions
{
    public interface IScreenshot
    {
        /// <summary>The screen as PNG bytes.</summary>
        Task<byte[]> CaptureAsync();
    }
}

namespace Plugin.Screenshot
{
    public static class CrossScreenshot
    {
        public static IScreenshot Current { get; } = new BlankScreenshot();
    }

    class BlankScreenshot : IScreenshot
    {
        const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC";

        public Task<byte[]> CaptureAsync() => Task.FromResult(Convert.FromBase64String(BlankPng));
    }
}
