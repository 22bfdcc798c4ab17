// Stand-in for AnimationView of the outside package Lottie.Forms: only what Voice uses. A
// Xamarin.Forms View naming a Lottie animation; on the phone its renderer draws the animation and
// calls PlaybackFinished at its end. Off the phone nothing is drawn: Play and Pause set IsPlaying,
// and the animation ends only when PlaybackFinished is called.
using System;
using Xamarin.Forms;

namespace Lottie.Forms
{
    public class AnimationView : View
    {
        public static readonly BindableProperty AnimationProperty = BindableProperty.Create(
            nameof(Animation), typeof(string), typeof(AnimationView));
        public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(
            nameof(AutoPlay), typeof(bool), typeof(AnimationView), false);
        public static readonly BindableProperty IsPlayingProperty = BindableProperty.Create(
            nameof(IsPlaying), typeof(bool), typeof(AnimationView), false);
        public static readonly BindableProperty LoopProperty = BindableProperty.Create(
            nameof(Loop), typeof(bool), typeof(AnimationView), false);
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(
            nameof(Progress), typeof(float), typeof(AnimationView), 0f);
        public static readonly BindableProperty SpeedProperty = BindableProperty.Create(
            nameof(Speed), typeof(float), typeof(AnimationView), 1f);

        /// <summary>The animation's file name or URL.</summary>
        public string Animation { get => (string)GetValue(AnimationProperty); set => SetValue(AnimationProperty, value); }
        public bool AutoPlay { get => (bool)GetValue(AutoPlayProperty); set => SetValue(AutoPlayProperty, value); }
        public bool IsPlaying { get => (bool)GetValue(IsPlayingProperty); set => SetValue(IsPlayingProperty, value); }
        public bool Loop { get => (bool)GetValue(LoopProperty); set => SetValue(LoopProperty, value); }
        public float Progress { get => (float)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }
        public float Speed { get => (float)GetValue(SpeedProperty); set => SetValue(SpeedProperty, value); }

        public event EventHandler OnFinish;
        public event EventHandler OnClick;

        public void Play() => IsPlaying = true;

        public void Pause() => IsPlaying = false;

        /// <summary>The animation has come to its end.</summary>
        public void PlaybackFinished()
        {
            if (!Loop)
                IsPlaying = false;
            OnFinish?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The animation was tapped.</summary>
        public void Click() => OnClick?.Invoke(this, EventArgs.Empty);
    }
}
