using System;
using Xamarin.Forms;

namespace FormsVideoLibrary
{
    /// <summary>
    /// A view that plays the video of Source. The phone's renderer plays it and reports Status and
    /// Duration back through IVideoPlayerController; Play and Pause ask the renderer through
    /// PlayRequested and PauseRequested, and the renderer raises FinishRequested at the end.
    /// </summary>
    public class VideoPlayer : View, IVideoPlayerController
    {
        public event EventHandler PlayRequested;
        public event EventHandler PauseRequested;
        public event EventHandler FinishRequested;

        public static readonly BindableProperty AreTransportControlsEnabledProperty =
            BindableProperty.Create(nameof(AreTransportControlsEnabled), typeof(bool), typeof(VideoPlayer), true);
        public bool AreTransportControlsEnabled
        {
            get => (bool)GetValue(AreTransportControlsEnabledProperty);
            set => SetValue(AreTransportControlsEnabledProperty, value);
        }

        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(VideoSource), typeof(VideoPlayer), null);
        public VideoSource Source
        {
            get => (VideoSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(VideoPlayer), true);
        public bool AutoPlay
        {
            get => (bool)GetValue(AutoPlayProperty);
            set => SetValue(AutoPlayProperty, value);
        }

        /// <summary>Starts the video again when it reaches its end.</summary>
        public static readonly BindableProperty RePlayProperty =
            BindableProperty.Create(nameof(RePlay), typeof(bool), typeof(VideoPlayer), false);
        public bool RePlay
        {
            get => (bool)GetValue(RePlayProperty);
            set => SetValue(RePlayProperty, value);
        }

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(TimeSpan), typeof(VideoPlayer), TimeSpan.Zero);
        public TimeSpan Position
        {
            get => (TimeSpan)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        static readonly BindablePropertyKey StatusPropertyKey =
            BindableProperty.CreateReadOnly(nameof(Status), typeof(VideoStatus), typeof(VideoPlayer), VideoStatus.NotReady);
        public static readonly BindableProperty StatusProperty = StatusPropertyKey.BindableProperty;
        public VideoStatus Status => (VideoStatus)GetValue(StatusProperty);
        VideoStatus IVideoPlayerController.Status
        {
            get => Status;
            set => SetValue(StatusPropertyKey, value);
        }

        static readonly BindablePropertyKey DurationPropertyKey =
            BindableProperty.CreateReadOnly(nameof(Duration), typeof(TimeSpan), typeof(VideoPlayer), TimeSpan.Zero);
        public static readonly BindableProperty DurationProperty = DurationPropertyKey.BindableProperty;
        public TimeSpan Duration => (TimeSpan)GetValue(DurationProperty);
        TimeSpan IVideoPlayerController.Duration
        {
            get => Duration;
            set => SetValue(DurationPropertyKey, value);
        }

        public void Play()
        {
            ((IVideoPlayerController)this).Status = VideoStatus.Playing;
            PlayRequested?.Invoke(this, EventArgs.Empty);
        }

        public void Pause()
        {
            ((IVideoPlayerController)this).Status = VideoStatus.Paused;
            PauseRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Called by the renderer when the video has played to its end.</summary>
        public void OnFinished()
        {
            if (RePlay)
            {
                Position = TimeSpan.Zero;
                Play();
                return;
            }
            ((IVideoPlayerController)this).Status = VideoStatus.Paused;
            FinishRequested?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Where the video of a VideoPlayer comes from.</summary>
    public abstract class VideoSource : Element
    {
        public static VideoSource FromUri(string uri) => new UriVideoSource { Uri = uri };
    }

    public class UriVideoSource : VideoSource
    {
        public string Uri { get; set; }
    }
}
