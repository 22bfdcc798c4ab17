/*
 * Displays an outgoing voice message in a private chat, using one of three copies of each control:
 * the unsuffixed one on Android, suffix 1 on WPF and suffix 2 on iOS. The constructor subscribes
 * to changes on the platform's duration label. Whenever that label changes, the handler widens the
 * bubble background in proportion to the recorded seconds. Taps either play the audio with the
 * platform's animation view or open the sender's profile, and on WPF a context menu item is wired
 * to the delete command.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Voice.Controls;
using Voice.Models;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Voice.Views.ChatPage;

namespace Voice
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateChatOutgoingAudioViewCell : ViewCell
    {
        public PrivateChatOutgoingAudioViewCell()
        {
            InitializeComponent();
            // Only the current platform's label is watched, so the width is updated only for the
            // copy that is shown. On any other platform no handler is attached.
            if (Device.RuntimePlatform == Device.iOS)
            {
                AudioSeconds2.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(AudioSeconds_PropertyChanged);
            }
            else if (Device.RuntimePlatform == Device.WPF)
            {
                AudioSeconds1.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(AudioSeconds_PropertyChanged);
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                AudioSeconds.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(AudioSeconds_PropertyChanged);
            }
            if (Device.RuntimePlatform == Device.WPF)
            {
                // The context action is added only on WPF. Binding "." passes the cell's
                // BindingContext to the command as its parameter.
                var Refer = new MenuItem
                {
                    Text = "删除",
                    Command = MenuItemToChatDeleteCommand,
                };
                Refer.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                ContextActions.Add(Refer);
            }

        }
        /// <summary>
        /// Runs for every property change on the label, not only Text, so the width is recomputed
        /// each time.
        /// </summary>
        private void AudioSeconds_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            string result = ((Label)sender).Text;
            // The last character is treated as a unit suffix and dropped. Text of zero or one
            // character is ignored, and text that is not an integer after stripping leaves the
            // width unchanged.
            if (string.IsNullOrEmpty(result) == false && result.Count() > 1)
            {
                result = result.Substring(0, result.Count() - 1);
                try
                {
                    int second = 0;
                    if (int.TryParse(result, out second))
                    {
                        // The width grows linearly in two halves. Up to splitPoint seconds it
                        // covers min to the midpoint, and from splitPoint to
                        // VOICE_AUDIO_TIMEOUT_SECOND it covers the midpoint to max. On Android, 5
                        // seconds gives 0.7 * 0.5 * 0.5 + 0.2 = 0.375, and 10 seconds gives 0.55.
                        int splitPoint = Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS ? 10 : 20;
                        float minBackgroundWidth = Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS ? 0.2f : 0.08f;
                        float backgroundWidth = 0.5f;
                        float maxBackgroundWidth = 0.9f;
                        if (second <= splitPoint)
                        {
                            backgroundWidth = (maxBackgroundWidth - minBackgroundWidth) * 0.5f * (second * 1f / splitPoint) + minBackgroundWidth;
                        }
                        else
                        {
                            backgroundWidth = (maxBackgroundWidth - minBackgroundWidth) * 0.5f * ((second - splitPoint) * 1f / (VOICE_AUDIO_TIMEOUT_SECOND - splitPoint)) + minBackgroundWidth + (maxBackgroundWidth - minBackgroundWidth) * 0.5f;
                        }
                        // Durations past VOICE_AUDIO_TIMEOUT_SECOND would exceed max, so the width
                        // is clamped here.
                        if (backgroundWidth > maxBackgroundWidth) { backgroundWidth = maxBackgroundWidth; }

                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            AbsoluteLayout.SetLayoutBounds(AudioSecondsBackground2, new Rectangle(1, 0.5, backgroundWidth, 40));
                        }
                        else if (Device.RuntimePlatform == Device.WPF)
                        {
                            AbsoluteLayout.SetLayoutBounds(AudioSecondsBackground1, new Rectangle(1, 0.5, backgroundWidth, 40));
                        }
                        else if (Device.RuntimePlatform == Device.Android)
                        {
                            AbsoluteLayout.SetLayoutBounds(AudioSecondsBackground, new Rectangle(1, 0.5, backgroundWidth, 40));
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// The tap parameter must be a MessageData, otherwise the casts throw. WPF uses the
        /// GIF-based player instead of Audio_Player.
        /// </summary>
        void Audio_Clicked(System.Object sender, System.EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                Audio_Player((MessageData)((TappedEventArgs)e).Parameter, animationView2);
            }
            else if (Device.RuntimePlatform == Device.WPF)
            {
                Audio_Player_GIF((MessageData)((TappedEventArgs)e).Parameter, animationView1);
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                Audio_Player((MessageData)((TappedEventArgs)e).Parameter, animationView);
            }
        }

        void User_Tapped(System.Object sender, System.EventArgs e)
        {
            MessageData messageData = (MessageData)((TappedEventArgs)e).Parameter;
            // The navigation is started but not awaited.
            App.Current.MainPage.Navigation.PushAsync(new AboutMePage(messageData.User_id));
        }

        public ICommand MenuItemToChatDeleteCommand
        {
            get
            {
                // Each read of the property builds a new Command that wraps the async method.
                return new Command(async (arg) =>
                {
                    await MenuItemToChatDelete(arg);
                });
            }
        }


        public async System.Threading.Tasks.Task MenuItemToChatDelete(object arg)
        {
            // Yields null when the parameter is not a PrivateChatMessageViewModel.
            PrivateChatMessageViewModel sinceId = arg as PrivateChatMessageViewModel;
        }

        public ICommand MenuItemToChatCopyCommand
        {
            get
            {
                // Like the delete command, each get returns a fresh Command around the matching
                // async method.
                return new Command(async (arg) =>
                {
                    await MenuItemToChatCopy(arg);
                });
            }
        }

        public async System.Threading.Tasks.Task MenuItemToChatCopy(object arg)
        {
        }
        public ICommand MenuItemToChatSendAgainCommand
        {
            get
            {
                // Same pattern: a new Command is returned on every get and forwards its parameter
                // to MenuItemToChatSendAgain.
                return new Command(async (arg) =>
                {
                    await MenuItemToChatSendAgain(arg);
                });
            }
        }

        public async System.Threading.Tasks.Task MenuItemToChatSendAgain(object arg)
        {
        }
    }
}
