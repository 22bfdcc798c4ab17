using System;

namespace Voice.Helpers
{
    /// <summary>
    /// Passes the soft keyboard's height, as the phone reports it, to the pages that move their
    /// input above it (chat, sign-in).
    /// </summary>
    public class KeyBoardHelperAction
    {
        static KeyBoardHelperAction instance;

        public static KeyBoardHelperAction getIntance()
        {
            return instance ?? (instance = new KeyBoardHelperAction());
        }

        /// <summary>Raised with the keyboard's height in pixels (0 when it closes).</summary>
        public event Action<int> KeyboardHeight;

        /// <summary>Called by the platform when the keyboard's height changes.</summary>
        public void OnKeyboardHeightChanged(int height)
        {
            KeyboardHeight?.Invoke(height);
        }
    }
}
