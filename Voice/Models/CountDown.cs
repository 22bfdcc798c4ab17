/*
 * Bindable countdown that, once started, polls the clock on a repeating timer and publishes the
 * time left until EndDate, raising Ticked while time remains and Completed when it runs out.
 */
using System;
using Xamarin.Forms;

namespace Voice.Models
{
    public class CountDown : BindableObject
    {
        public DateTime EndDate { get; set; }
        private TimeSpan _remainTime;
        public TimeSpan RemainTime
        {
            get => _remainTime;

            private set
            {
                _remainTime = value;
                OnPropertyChanged(nameof(RemainTime));
            }
        }

        public event Action Completed;

        public event Action Ticked;

        public void Start(int seconds = 1)
        {
            // The timer repeats while the callback returns true; the first check comes one
            // interval after Start, EndDate is compared with local time, and calling Start again
            // runs a second timer.
            Device.StartTimer(TimeSpan.FromSeconds(seconds), () =>
            {
                RemainTime = EndDate - DateTime.Now;
                var isActive = RemainTime.TotalSeconds > 1;
                if (isActive)
                {
                    Ticked?.Invoke();
                }
                else
                {
                    Completed?.Invoke();
                }

                return isActive;
            });
        }
    }
}
