/*
 * Provides a popup for composing a chat message: the user types text and inserts built-in emoji,
 * or taps a custom or number image emoji, which is sent at once. Messages leave the page only
 * through the public message handler. The opener sets that handler, and most paths close the popup
 * once they have sent. Before typed text is sent, a ContentCheck built from the blocked-word
 * setting masks any sensitive words it finds. Four tab handlers switch which emoji panel shows and
 * highlight the tapped tab, while the emoji and keyboard icons swap the emoji area with the soft
 * keyboard.
 */
using System;
using System.Collections.Generic;
using Voice.Models;
using Voice.Services;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using Voice.Helpers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextEmojiPopPage : PopupPage
    {
        /// <summary>
        /// Receives every outgoing MessageBody. When it is null, taps still close the popup but
        /// nothing is delivered.
        /// </summary>
        public EventHandler<MessageBody> message;
        public bool Is_Emoji;
        public List<EmojiList> EmojiList { get; private set; }

        public List<EmojiCustomList> EmojiListCustom { get; private set; }

        public WordsLibrary library;
        public ContentCheck check;

        /// <summary>
        /// When is_emoji is true, OnAppearing opens the page with the emoji panel showing instead
        /// of focusing the entry.
        /// </summary>
        public TextEmojiPopPage(bool is_emoji = false)
        {
            InitializeComponent();

            Is_Emoji = is_emoji;

            library = new WordsLibrary(Settings.BlockWord);
            check = new ContentCheck(library);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Is_Emoji)
            {
                emojiicon.IsVisible = false;
                keyboardicon.IsVisible = true;

                ChatEntry.Unfocus();
                
                Emoji_detail.IsVisible = true;
            }
            else
            {
                ChatEntry.Focus();
            }

            // The emoji lists are rebuilt on every appearance. Index 0 of the built-in list and
            // indexes 0 and 1 of the custom list are bound, so those lists need at least one and
            // two entries.
            Models.Emoji emojilist = new Models.Emoji();
            EmojiList = emojilist.Emojis;

            EmojiListCustom = emojilist.EmojisCustom;

            BindableLayout.SetItemsSource(DefaultEmojiList, EmojiList[0].Emojis);

            BindableLayout.SetItemsSource(NewEmojiList, EmojiListCustom[0].Emojis);

            BindableLayout.SetItemsSource(NewEmojiList2, EmojiListCustom[1].Emojis);
        }

        void ChatEntry_Click(object sender, EventArgs e)
        {
            // Null or empty text sends nothing, but the popup is still closed below.
            if (message !=null && ChatEntry.Text != null && ChatEntry.Text.Length > 0)
            {
                // Detection runs on the trimmed text but replacement runs on the untrimmed text,
                // so surrounding whitespace stays in what is sent.
                List<string> list = check.FindSensitiveWords(ChatEntry.Text.Trim());

                if (list != null && list.Count > 0)
                {
                    // The masked text is written back into the entry, so the message built next
                    // carries the replaced version.
                    ChatEntry.Text = check.SensitiveWordsReplace(ChatEntry.Text, '*');
                }

                message(this, new MessageBody
                {
                    Content = ChatEntry.Text
                });
            }

            // This call is not awaited, and it runs whether or not a message was sent.
            Navigation.PopPopupAsync();
        }

        void Emoji_Inter(object sender, EventArgs e)
        {
            // The tapped view and each of its siblings are cast to StackLayout. All tabs are reset
            // to white and only the tapped one is highlighted, so the cast fails if the tab row
            // holds any other view type.
            foreach (View emj in ((StackLayout)((Element)sender).Parent).Children)
            {
                ((StackLayout)emj).BackgroundColor = Color.White;
            }

            ((StackLayout)sender).BackgroundColor = Color.FromHex("#f6f6f9");

            emoji_custom_inter.IsVisible = true;

            emoji_apple.IsVisible = false;
            emoji_custom.IsVisible = false;
            emoji_custom_bee.IsVisible = false;
        }

        void Emoji_Custom(object sender, EventArgs e)
        {
            foreach (View emj in ((StackLayout)((Element)sender).Parent).Children)
            {
                ((StackLayout)emj).BackgroundColor = Color.White;
            }

            ((StackLayout)sender).BackgroundColor = Color.FromHex("#f6f6f9");

            emoji_custom_inter.IsVisible = false;

            emoji_apple.IsVisible = false;
            emoji_custom.IsVisible = true;
            emoji_custom_bee.IsVisible = false;
        }

        void Emoji_Custom_Tapped(object sender, EventArgs e)
        {
            // The tap gesture parameter carries the image path, which is stored in both Link and
            // Gift_extra.
            string path = ((TappedEventArgs)e).Parameter.ToString();
            if (path != null)
            {
                MessageBody body = new MessageBody
                {
                    Type = MessageService.BODY_TYPE_CUSTOMEMOJI_MESSAGE,
                    Content = "[图片]",
                    Link = path ?? "",
                    Gift_extra = path ?? ""
                };

                if (message != null)
                {
                    message(this, body);
                }

                // This popup closes only when a path was sent.
                Navigation.PopPopupAsync();
            }
        }

        void Emoji_Apple(object sender, EventArgs e)
        {
            foreach (View emj in ((StackLayout)((Element)sender).Parent).Children)
            {
                ((StackLayout)emj).BackgroundColor = Color.White;
            }

            ((StackLayout)sender).BackgroundColor = Color.FromHex("#f6f6f9");

            emoji_custom_inter.IsVisible = false;

            emoji_apple.IsVisible = true;
            emoji_custom.IsVisible = false;
            emoji_custom_bee.IsVisible = false;
        }
        void Emoji_Custom_Bee(object sender, EventArgs e)
        {
            foreach (View emj in ((StackLayout)((Element)sender).Parent).Children)
            {
                ((StackLayout)emj).BackgroundColor = Color.White;
            }

            ((StackLayout)sender).BackgroundColor = Color.FromHex("#f6f6f9");

            emoji_custom_inter.IsVisible = false;

            emoji_apple.IsVisible = false;
            emoji_custom.IsVisible = false;
            emoji_custom_bee.IsVisible = true;
        }

        void Emoji_Tapped(object sender, EventArgs e)
        {
            // Built-in emoji are appended to the entry rather than sent, so they can be mixed with
            // typed text before ChatEntry_Click sends them.
            ChatEntry.Text += ((TappedEventArgs)e).Parameter.ToString();
        }



        /// <summary>
        /// Unfocusing hides the soft keyboard so the emoji panel takes its place.
        /// </summary>
        private void Emojiselect_Click(object sender, EventArgs e)
        {
            emojiicon.IsVisible = false;
            keyboardicon.IsVisible = true;

            Emoji_detail.IsVisible = true;

            ChatEntry.Unfocus();
        }

        private void KeyBoardSelect_Click(object sender, EventArgs e)
        {
            keyboardicon.IsVisible = false;
            emojiicon.IsVisible = true;

            Emoji_detail.IsVisible = false;
            ChatEntry.Focus();
        }

        /// <summary>
        /// Focusing the entry hides the emoji panel but leaves the icons as they are, so the
        /// keyboard icon can stay visible until one of them is tapped.
        /// </summary>
        private void ChatEntry_Focused(object sender, FocusEventArgs e)
        {
            ChatEntry.Focus();

            Emoji_detail.IsVisible = false;
        }

        void Emoji_Number_Tapped(object sender, EventArgs e)
        {
            // The number emoji parameter goes into Link only. Unlike the custom emoji path,
            // Gift_extra is left unset.
            string perzantage_s = ((TappedEventArgs)e).Parameter.ToString();
            if (perzantage_s != null)
            {
                MessageBody body = new MessageBody
                {
                    Type = MessageService.BODY_TYPE_NUMBEREMOJI_MESSAGE,
                    Content = "[数字图片]",
                    Link = perzantage_s ?? "",
                };

                if (message != null)
                {
                    message(this, body);
                }

                Navigation.PopPopupAsync();
            }
        }
    }
}
