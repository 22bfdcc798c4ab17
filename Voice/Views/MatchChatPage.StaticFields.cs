/*
 * Static members shared by every MatchChatPage instance: a voice audio limit set to 60, keyboard
 * and content size measurements, an animation view, and one audio player.
 */
using FFImageLoading.Forms;
using Plugin.AudioRecorder;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Voice.Controls;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json.Linq;
using DLToolkit.Forms.Controls;

namespace Voice.Views
{
    public partial class MatchChatPage : ContentPage
    {
        /// <summary>
        /// Public and not readonly, so any code can change the 60 at run time, and every page sees
        /// the new value.
        /// </summary>
        public static int VOICE_AUDIO_TIMEOUT_SECOND = 60;
        private static int chaHeight; // 控件尺寸
        private static int nowKeyboardHight; //系统键盘高度
        private static int nowKeyboardHightOffset; //需要修正的系统键盘高度
        private static int nowContentHeight;//内容控件高度
        
        /// <summary>
        /// Starts null.
        /// </summary>
        static AnimationView Animation = null;

        // 语音播放对象
        static Plugin.AudioRecorder.AudioPlayer player = new Plugin.AudioRecorder.AudioPlayer();
    }
}
