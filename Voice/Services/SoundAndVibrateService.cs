/*
 * Plays the configured feedback for incoming messages. PlaySoundAndVibrate gates the feedback on
 * how long it has been since app start or resume, and on whether the message is an order message.
 * It then calls PlaySound and PlayVibrate according to the user's Settings flags. A shared lock
 * serialises calls so the play-count check and increment happen together.
 */
using System;
using System.Timers;
using Voice.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Voice.Services
{
    public class SoundAndVibrateService
    {
        /// <summary>
        /// Lock object that serialises PlaySoundAndVibrate calls across threads.
        /// </summary>
        private static object playSoundAndVibrateObj = new object();

        /// <summary>
        /// 播放系统提示音
        /// </summary>
        public static void PlaySound()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                string sysSound = string.Empty;
            }
            else
            {
                string soundFilePath = string.Empty;
            }

        }

        /// <summary>
        /// 震动声音
        /// </summary>
        public static void PlayVibrate()
        {
            try
            {
                // Any failure, including an unsupported feature, is caught and leaves the device
                // silent.
                Vibration.Vibrate();
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Feature not supported on device
            }
            catch (Exception ex)
            {
                // Other error has occurred.
            }
        }

        /// <summary>
        /// 播放声音和震动
        /// </summary>
        /// <param name="isCheckPlayCount">是否进行焦点事件检查</param>
        public static void PlaySoundAndVibrate(bool isCheckPlayCount = false, bool isOrderMessage = false)
        {

            //----------------------进入应用时长取判断-----------------------
            string appStartTime = Settings.AppStartAndResumeTimeTicket;


            // Holding the lock keeps concurrent callers from both seeing a count of 0 during the
            // startup window.
            lock (playSoundAndVibrateObj)
            {
                System.Console.WriteLine("--------PlaySoundAndVibrate----begin--" + appStartTime + "----");
                if (isCheckPlayCount)
                {
                    // Measures elapsed time from the stored start or resume ticks. For example,
                    // the first call 4 s after resume plays and sets the count to 1. Another call
                    // at 6 s returns, and one at 12 s plays.
                    var spanTime = TimeSpan.FromTicks(DateTime.Now.Ticks - Convert.ToInt64(appStartTime));
                    if (spanTime.TotalSeconds < 10 && Settings.AppStartAndResumePlaySoundAndVibrateCount == 0)
                    {
                        Settings.AppStartAndResumePlaySoundAndVibrateCount++;
                    }
                    else if (spanTime.TotalSeconds <= 10 && Settings.AppStartAndResumePlaySoundAndVibrateCount > 0)
                    {
                        return;
                    }
                }
                System.Console.WriteLine("--------PlaySoundAndVibrate----end------");

                // An order message is silenced unless order feedback is enabled. Other messages
                // ignore this flag.
                if (!Settings.IsPlayOrderSoundVibrate && isOrderMessage) return;

                if (Settings.IsPlaySound)
                {
                    PlaySound();
                }

                if (Settings.IsPlayVibrate)
                {
                    PlayVibrate();
                }

            }
        }

        public static void WPFPlayFile(int fileType = 1)
        {
        }

    }
}
