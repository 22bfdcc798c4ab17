using System;
using Xamarin.Forms;

namespace Voice.Controls
{
    /// <summary>
    /// The chat input. The Android renderer draws it without border and calls
    /// KeyBoardReturnKeyAction when the keyboard's action key is pressed. KeepOpen asks that the
    /// keyboard stay up while it is true.
    /// </summary>
    public class ChatEntryView : Entry
    {
        public Action<int> KeyBoardReturnKeyAction { get; set; }

        public bool KeepOpen { get; set; }

        /// <summary>The text typed so far (the desktop chat pages read the message through it).</summary>
        public string GetTextBefore() => Text ?? string.Empty;

        /// <summary>Empties the input (desktop chat pages, after sending).</summary>
        public void ClearContent() => Text = string.Empty;
    }
}
