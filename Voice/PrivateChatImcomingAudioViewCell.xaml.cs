/*
 * Sizes and wires one incoming voice-message bubble in a chat list, using a separate set of named
 * XAML elements per platform (suffix 2 on iOS, 1 on WPF, none on Android). The constructor
 * subscribes to the duration label's property changes, and each change recomputes the width of the
 * bubble's background from the number of seconds shown. Taps on the bubble hand the bound
 * MessageData and that platform's animation view to ChatPage for playback, and taps on the sender
 * open that user's profile page. On WPF a context menu item bound to the delete command is also
 * attached.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Voice.Models;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateChatImcomingAudioViewCell : ViewCell
    {
        public PrivateChatImcomingAudioViewCell()
        {
            InitializeComponent();

            // On any platform other than these three no handler is attached, so the background
            // keeps the width set in XAML.
            if (Device.RuntimePlatform == Device.iOS)
            {
                AudioSeconds2.PropertyChanged += AudioSeconds_PropertyChanged;
            }
            else if (Device.RuntimePlatform == Device.WPF)
            {
                AudioSeconds1.PropertyChanged += AudioSeconds_PropertyChanged;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                AudioSeconds.PropertyChanged += AudioSeconds_PropertyChanged;
            }

            if (Device.RuntimePlatform == Device.WPF)
            {
                // The delete menu is added only on WPF. The parameter follows the cell's
                // BindingContext once the list assigns it.
                MenuItem c_delete = new MenuItem
                {
                    Text = "删除",
                    Command = MenuItemToChatDeleteCommand
                };
                c_delete.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                this.ContextActions.Add(c_delete);
            }
        }

        /// <summary>
        /// Fires for every property change of the label, not only Text, so the width is recomputed
        /// each time any property changes.
        /// </summary>
        private void AudioSeconds_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string seconds = (sender as Label).Text;

            // Text must have at least two characters; the last character is dropped before
            // parsing, so a text such as "5s" parses as 5.
            if (!string.IsNullOrEmpty(seconds) && seconds.Count() > 1)
            {
                seconds = seconds.Substring(0, seconds.Count() - 1);

                try
                {
                    int vint = 0;
                    if (int.TryParse(seconds, out vint))
                    {
                        //计算语言条的显示比率
                        int maxv = Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS ? 10 : 20;//声音大的的时间
                        float minrate = Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS ? .2f : .08f;//声音最小的比率

                        float rate = 0.5f;//显示比率

                        float maxrate = .9f;//最大值

                        //大声显示宽度
                        if (vint <= maxv)
                        {
                            // Up to maxv seconds the rate grows linearly over the lower half of
                            // the range from minrate to maxrate; on Android with 5 seconds, (0.9 -
                            // 0.2) * 0.5 * (5 / 10) + 0.2 = 0.375, and at 10 seconds it reaches
                            // 0.55.
                            rate = (maxrate - minrate) * .5f * ((1.0f * vint) / maxv) + minrate;
                        }
                        else
                        {
                            // Beyond maxv the upper half of the range is filled in proportion to
                            // where the length lies between maxv and
                            // ChatPage.VOICE_AUDIO_TIMEOUT_SECOND, reaching exactly maxrate at
                            // that timeout, so both branches meet at the midpoint.
                            rate = (maxrate - minrate) * .5f * ((1.0f * (vint - maxv)) / (ChatPage.VOICE_AUDIO_TIMEOUT_SECOND - maxv)) + minrate + (maxrate - minrate) * .5f;
                        }

                        // Lengths past the timeout would push the rate above maxrate, so it is
                        // capped at 0.9.
                        if (rate > maxrate)
                        {
                            rate = maxrate;
                        }

                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            // The rate is passed as the width of the background's layout bounds,
                            // with x 0, y 0.5 and height 40.
                            AbsoluteLayout.SetLayoutBounds(AudioSecondsBackground2, new Rectangle(0, .5, rate, 40));
                        }
                        else if (Device.RuntimePlatform == Device.WPF)
                        {
                            AbsoluteLayout.SetLayoutBounds(AudioSecondsBackground1, new Rectangle(0, .5, rate, 40));
                        }
                        else if (Device.RuntimePlatform == Device.Android)
                        {
                            AbsoluteLayout.SetLayoutBounds(AudioSecondsBackground, new Rectangle(0, .5, rate, 40));
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// The tap's parameter must be the cell's MessageData, or the cast throws; iOS and Android
        /// play through Audio_Player, WPF through Audio_Player_GIF.
        /// </summary>
        private void Audio_Clicked(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                MessageData amessagedata = (MessageData)((TappedEventArgs)e).Parameter;

                ChatPage.Audio_Player(amessagedata, animationView2);
            }
            else if (Device.RuntimePlatform == Device.WPF)
            {
                MessageData amessagedata = (MessageData)((TappedEventArgs)e).Parameter;

                ChatPage.Audio_Player_GIF(amessagedata, animationView1);
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                MessageData amessagedata = (MessageData)((TappedEventArgs)e).Parameter;

                ChatPage.Audio_Player(amessagedata, animationView);
            }
        }

        private void User_Tapped(object sender, EventArgs e)
        {
            MessageData aMessageData = (MessageData)(e as TappedEventArgs).Parameter;

            // Navigation is started without awaiting it, so the handler returns before the profile
            // page is shown.
            Application.Current.MainPage.Navigation.PushAsync(new Views.AboutMePage(aMessageData.User_id));
        }

        #region 删除
        public System.Windows.Input.ICommand MenuItemToChatDeleteCommand
        {
            get
            {
                // Each read of this property builds a new Command wrapping MenuItemToChatDelete;
                // the WPF menu item keeps the instance read in the constructor.
                return new Command(async (arg) => { await this.MenuItemToChatDelete(arg); });
            }
        }
        public async Task MenuItemToChatDelete(object arg)
        {
            var manageModel = arg as PrivateChatMessageViewModel;
        }
        #endregion

        #region 复制
        public System.Windows.Input.ICommand MenuItemToChatCopyCommand
        {
            get
            {
                return new Command(async (arg) => { await this.MenuItemToChatCopy(arg); });
            }
        }
        public async Task MenuItemToChatCopy(object arg)
        {
        }
        #endregion

        #region 重发
        public System.Windows.Input.ICommand MenuItemToChatSendAgainCommand
        {
            get
            {
                // Like the other two commands, a fresh Command is created on every get.
                return new Command(async (arg) => { await this.MenuItemToChatSendAgain(arg); });
            }
        }
        public async Task MenuItemToChatSendAgain(object arg)
        {
        }
        #endregion
    }
}
