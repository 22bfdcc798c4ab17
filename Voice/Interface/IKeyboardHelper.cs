namespace Voice.Interface
{
    /// <summary>
    /// No member reports whether the keyboard is currently shown.
    /// </summary>
    public interface IKeyboardHelper
    {
        /// <summary>
        /// Shows or hides keyboard according to current state.
        /// </summary>
        void ToggleSoftInput();

        /// <summary>
        /// Hiddens the keyboard.
        /// </summary>
        void HideKeyboard();
    }
}
