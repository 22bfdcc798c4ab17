/*
 * Shows an incoming audio message in a group chat list and sizes its bubble to match the clip
 * length. The constructor picks a set of controls by platform: names ending in 2 on iOS, in 1 on
 * WPF, and with no suffix on Android. It watches that set's duration label, and on WPF it adds a
 * context-menu item whose parameter follows the cell's binding context. Each change to the label's
 * text resizes the matching background. Taps hand the bound message to the static players on
 * MatchChatPage, or open a user card popup.
 */
using System;
using System.Linq;
using Voice.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Voice.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MatchGroupChatImcomingAudioViewCell : ViewCell
    {
        public MatchGroupChatImcomingAudioViewCell ()
		{
			InitializeComponent ();
            // Only one label gets the handler, so the other platforms' controls never resize.
            // Platforms other than these three get no handler.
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
                MenuItem new_item = new MenuItem
                {
                    Text = "删除",
                    Command = this.MenuItemToChatDeleteCommand,
                    CommandParameter = this.BindingContext,
                };
                // The initializer captured BindingContext at construction time, before the cell is
                // bound. Binding to "." keeps the parameter tracking the current bound item
                // instead.
                new_item.SetBinding(MenuItem.CommandParameterProperty, ".");
                this.ContextActions.Add(new_item);
            }
        }

        /// <summary>
        /// Fires for every property change on the label, not just Text, and recomputes each time.
        /// </summary>
        private void AudioSeconds_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            string time_str = (sender as Label).Text;
            // Text needs at least two characters, because the last one is dropped before parsing,
            // so "15x" parses as 15.
            if (!string.IsNullOrEmpty(time_str) && 1 < time_str.Count())
            {
                time_str = time_str.Substring(0, time_str.Count() - 1);
                try
                {
                    int seconds_int = 0;
                    if (int.TryParse(time_str, out seconds_int))
                    {
                        // Mobile uses a 10-second first segment and a 0.2 minimum width; other
                        // platforms use 20 and 0.08. The width is capped at 0.9.
                        var limit = Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS
                             ? 10 : 20; var least = Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS ? 0.2f : 0.08f; var percent = 0.5f; var max = 0.9f;
                        // The first segment grows linearly to the midpoint of the range. For
                        // example, Android at 5 seconds gives 0.7*0.5*0.5+0.2 = 0.375, and WPF at
                        // 10 seconds gives 0.82*0.5*0.5+0.08 = 0.285.
                        if (seconds_int <= limit)
                        {
                            percent = (max - least) * 0.5f * (1f * seconds_int / limit) + least;
                        }
                        else
                        {
                            // Past the limit, the remaining half of the range is spread up to
                            // MatchChatPage.VOICE_AUDIO_TIMEOUT_SECOND. Android at exactly 10
                            // seconds gives 0.55, and at the timeout it reaches 0.9.
                            percent = (max - least) * 0.5f * (1f * (seconds_int - limit) / (Voice.Views.MatchChatPage.VOICE_AUDIO_TIMEOUT_SECOND - limit)) + least + (max - least) * .5f;
                        }
                        // Clips longer than the timeout would exceed max, so the width is clamped
                        // here.
                        if (percent > max) percent = max;
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            // percent becomes the width in the background's layout bounds,
                            // anchored at x 0 with y 0.5 and height 40.
                            AbsoluteLayout.SetLayoutBounds(this.AudioSecondsBackground2, new Rectangle(0, 0.5, percent, 40));
                        }
                        else if (Device.RuntimePlatform == Device.WPF)
                        {
                            AbsoluteLayout.SetLayoutBounds(this.AudioSecondsBackground1, new Rectangle(0, 0.5, percent, 40));
                        }
                        else if (Device.RuntimePlatform == Device.Android)
                        {
                            AbsoluteLayout.SetLayoutBounds(this.AudioSecondsBackground, new Rectangle(0, 0.5, percent, 40));
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        void Audio_Clicked(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // WPF calls the GIF-based player. iOS and Android share Audio_Player, each passing
                // its own animation view.
                Views.MatchChatPage.Audio_Player((e as TappedEventArgs).Parameter as Models.MessageData, animationView2);
            }
            else if (Device.RuntimePlatform == Device.WPF)
            {
                Views.MatchChatPage.Audio_Player_GIF((e as TappedEventArgs).Parameter as Models.MessageData, animationView1);
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                Views.MatchChatPage.Audio_Player((e as TappedEventArgs).Parameter as Models.MessageData, animationView);
            }
        }
        void User_Tapped(object sender, EventArgs e)
        {
            // Ignores a tap that Helper.IsFastClick(500) reports as too quick, so double taps
            // don't stack popups.
            if (Helper.IsFastClick(500))
            {
                return;
            }
            var parameter = (e as TappedEventArgs).Parameter as Models.MessageData;

            // Passes the binding context from two parents up, which assumes the cell sits two
            // levels below the page's bound container.
            Application.Current.MainPage.Navigation.PushPopupAsync(new Views.MatchCardPopPage(parameter.User_id, this.Parent.Parent.BindingContext),true);
        }

        /// <summary>
        /// Each read of a command property builds a new Command that wraps the async method of the
        /// same name.
        /// </summary>
        public System.Windows.Input.ICommand MenuItemToChatDeleteCommand
        {
            get
            {
                return new Command(async arg =>
                {
                    await MenuItemToChatDelete(arg);
                });
            }
        }
        public async System.Threading.Tasks.Task MenuItemToChatDelete(object arg)
        {
            var viewModel = (arg as MatchGroupChatMessageViewModel);
             
        }
        public System.Windows.Input.ICommand MenuItemToChatCopyCommand
        {
            get
            {
                return new Command(async arg =>
                {
                    await MenuItemToChatCopy(arg);
                });
            }
        }
        public async System.Threading.Tasks.Task MenuItemToChatCopy(object arg)
        {
        }
        public System.Windows.Input.ICommand MenuItemToChatSendAgainCommand
        {
            get
            {
                return new Command(async arg =>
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
