using System;
using System.Globalization;
using Voice.Helpers;
using Voice.Models;

namespace Voice.ViewModels
{
    /// <summary>
    /// The countdown shown on an order: it ends the given hours, minutes and seconds after
    /// startTime (a date text or Unix seconds), and CountDownTitle shows what is left as mm:ss.
    /// </summary>
    public class CountDownViewModel : BaseViewModel
    {
        readonly CountDown countDown = new CountDown();

        string countDownTitle = string.Empty;
        public string CountDownTitle
        {
            get { return countDownTitle; }
            set { SetProperty(ref countDownTitle, value); }
        }

        public CountDownViewModel(int hours, int minutes, int seconds, string startTime)
        {
            DateTime start;
            if (long.TryParse(startTime, out long unixSeconds))
                start = Helper.GetDateTimeFromUnixTime(unixSeconds);
            else if (!DateTime.TryParse(startTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out start))
                start = DateTime.Now;
            countDown.EndDate = start + new TimeSpan(hours, minutes, seconds);
            countDown.Ticked += ShowRemainTime;
            countDown.Completed += () => CountDownTitle = string.Empty;
            if (countDown.EndDate > DateTime.Now)
            {
                ShowRemainTime();
                countDown.Start();
            }
        }

        void ShowRemainTime()
        {
            TimeSpan remain = countDown.EndDate - DateTime.Now;
            if (remain < TimeSpan.Zero)
                remain = TimeSpan.Zero;
            CountDownTitle = $"{(int)remain.TotalMinutes:00}:{remain.Seconds:00}";
        }
    }
}
