/*
 * Defines video status values, a controller contract with settable status and duration, and an
 * asynchronous picker returning a string.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsVideoLibrary
{
    public enum VideoStatus
    {
        NotReady,
        Playing,
        Paused,
    }

    public interface IVideoPlayerController
    {
        VideoStatus Status { get; set; }

        TimeSpan Duration { get; set; }

    }

    public interface IVideoPicker
    {
        Task<string> GetVideoFileAsync();
    }
}
