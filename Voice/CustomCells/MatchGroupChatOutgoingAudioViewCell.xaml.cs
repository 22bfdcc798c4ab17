/*
 * Sizes and wires up the chat list cell for an outgoing voice message. On its first appearance
 * with a binding context, it parses the message's content fragment as a duration in seconds. It
 * turns that into a width proportion and applies it to the background element used on the current
 * platform. Tapping the audio hands the tapped MessageData and that platform's animation view to
 * MatchChatPage for playback. Tapping the user opens a MatchCardPopPage popup, and on WPF a delete
 * context menu item is added.
 */
using System;
using System.Windows.Input;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Plugin.Settings;
using Voice.Models;
using Voice.ViewModels;
using Voice.Views;
using Voice.Helpers;
using Rg.Plugins.Popup.Services;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;


namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchGroupChatOutgoingAudioViewCell : ViewCell
    {
        /// <summary>
        /// Set from the binding context the first time the cell appears with one; it stays null
        /// until then.
        /// </summary>
        public MatchGroupChatMessageViewModel messageVM;
        /// <summary>
        /// Guards the sizing so it runs once per cell instance, so a later change of binding
        /// context on the same cell does not resize the bar.
        /// </summary>
        private bool isAppeared = false;
        public MatchGroupChatOutgoingAudioViewCell()
        {
            InitializeComponent();
            if (Device.RuntimePlatform == "WPF")
            {
                MenuItem MenuItemToChatDelete = new MenuItem { Text = "删除", Command = MenuItemToChatDeleteCommand };
                // Binding to "." passes the cell's own binding context to the delete command as
                // its parameter.
                MenuItemToChatDelete.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                this.ContextActions.Add(MenuItemToChatDelete);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (this.BindingContext != null && isAppeared == false)
            {
                isAppeared = true;
                
                messageVM = this.BindingContext as MatchGroupChatMessageViewModel;

                string fragment = messageVM.MessageData.Content.Fragment;

                if (!string.IsNullOrEmpty(fragment))
                {
                    try
                    {
                        int seconds = 0;
                        // A fragment that is not an integer skips sizing and leaves the layout
                        // from XAML.
                        if (int.TryParse(fragment, out seconds))
                        {
                             

                            // Split point in seconds between the two linear ranges of the bar: 10
                            // on Android and iOS, 20 elsewhere.
                            int perSecond = Device.RuntimePlatform == "Android" || Device.RuntimePlatform == "iOS" ? 10 : 20;

                            float minSize = Device.RuntimePlatform == "Android" || Device.RuntimePlatform == "iOS" ? 0.2f : 0.08f;
                            float barMaxSize = 0.5f;
                            float maxSize = 0.9f;

                            float size = 0.5f;

                            if (seconds <= perSecond)
                            {
                                // Up to perSecond, the bar grows over the first half of the span
                                // between minSize and maxSize. On Android with 5 seconds: 0.7 *
                                // 0.5 * 0.5 + 0.2 = 0.375.
                                size = (maxSize - minSize) * barMaxSize * ((1.0f * seconds) / (perSecond)) + minSize;
                            }
                            else
                            {
                                // Past perSecond, the second half of the span is spread over the
                                // seconds up to VOICE_AUDIO_TIMEOUT_SECOND. It starts at minSize
                                // plus half the span, so on Android both branches give 0.55 at 10
                                // seconds.
                                size = (maxSize - minSize) * barMaxSize * ((1.0f * (seconds - perSecond)) / (MatchChatPage.VOICE_AUDIO_TIMEOUT_SECOND - perSecond)) + minSize + (maxSize - minSize) * barMaxSize;
                            }


                            // Durations beyond the timeout would exceed maxSize, so they are
                            // clamped to it.
                            if (size > maxSize)
                            {
                                size = maxSize;
                            }

                            System.Console.WriteLine("Audio cell BackgroundLength:" + size.ToString());

                            if (Device.RuntimePlatform == "iOS")
                            {
                                // Each platform has its own background element. The rectangle's x,
                                // y and width are read according to that element's layout flags,
                                // with a height of 40.
                                AbsoluteLayout.SetLayoutBounds(this.AudioSecondsBackground2, new Rectangle(1.0, 0.5, size, 40));
                            }
                            else if (Device.RuntimePlatform == "WPF")
                            {
                                AbsoluteLayout.SetLayoutBounds(this.AudioSecondsBackground1, new Rectangle(1.0, 0.5, size, 40));
                            }
                            else if (Device.RuntimePlatform == "Android")
                            {
                                AbsoluteLayout.SetLayoutBounds(this.AudioSecondsBackground, new Rectangle(1.0, 0.5, size, 40));
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }


        }

        private void Audio_Clicked(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                // Assumes the tap gesture supplies a MessageData as its command parameter; WPF
                // uses the GIF player variant instead.
                MatchChatPage.Audio_Player((e as TappedEventArgs).Parameter as MessageData, this.animationView2);
            }
            else if (Device.RuntimePlatform == "WPF")
            {
                MatchChatPage.Audio_Player_GIF((e as TappedEventArgs).Parameter as MessageData, this.animationView1);
            }
            else if (Device.RuntimePlatform == "Android")
            {
                MatchChatPage.Audio_Player((e as TappedEventArgs).Parameter as MessageData, this.animationView);
            }
        }

        private void User_Tapped(object sender, EventArgs e)
        {
            // Ignores taps that Helper.IsFastClick reports as too quick in succession.
            if (Helper.IsFastClick())
                return;

            MessageData messageData = (e as TappedEventArgs).Parameter as MessageData;
            // Passes the binding context of the cell's grandparent to the popup; the push is not
            // awaited.
            App.Current.MainPage.Navigation.PushPopupAsync(new MatchCardPopPage(messageData.User_id, this.Parent.Parent.BindingContext));
        }

        public ICommand MenuItemToChatDeleteCommand
        {
            get
            {
                // Each read of the property builds a new Command that awaits MenuItemToChatDelete
                // with the command parameter.
                return new Command(async (arg) =>
                {
                    await MenuItemToChatDelete(arg);
                });
            }
        }

        public async Task MenuItemToChatDelete(object arg)
        {

        }

        public ICommand MenuItemToChatCopyCommand
        {
            get
            {
                // Same wrapper pattern, forwarding the parameter to MenuItemToChatCopy.
                return new Command(async (arg) =>
                {
                    await MenuItemToChatCopy(arg);
                });
            }
        }

        public async Task MenuItemToChatCopy(object arg)
        {

        }

        public ICommand MenuItemToChatSendAgainCommand
        {
            get
            {
                // Same wrapper pattern, forwarding the parameter to MenuItemToChatSendAgain.
                return new Command(async (arg) =>
                {
                    await MenuItemToChatSendAgain(arg);
                });
            }
        }

        public async Task MenuItemToChatSendAgain(object arg)
        {
          
        }
    }
}
