using System;
using Xamarin.Forms;

namespace Voice.Controls
{
    /// <summary>
    /// A chat text that may hold emoji; RowWordCount is how many characters fit on one row.
    /// </summary>
    public class EmojiView : Label
    {
        public static readonly BindableProperty RowWordCountProperty = BindableProperty.Create(
            nameof(RowWordCount), typeof(int), typeof(EmojiView), 32);

        public int RowWordCount
        {
            get => (int)GetValue(RowWordCountProperty);
            set => SetValue(RowWordCountProperty, value);
        }

        /// <summary>Called with the text's measured height (the desktop chat cells size their row by it).</summary>
        public Action<double> GetTextBoxHeight;
    }
}
