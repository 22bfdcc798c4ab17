using System;
using System.Collections.Generic;
using System.Linq;

namespace Voice.Models
{
    /// <summary>
    /// The banned words of Settings.BlockWord (separated by '|', ',', or new lines), kept in a Trie.
    /// </summary>
    public class WordsLibrary
    {
        public Trie Library { get; } = new Trie();
        public List<string> Words { get; }

        public WordsLibrary(string words)
        {
            Words = (words ?? string.Empty)
                .Split(new[] { '|', ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(w => w.Trim().ToLower())
                .Where(w => w.Length > 0)
                .Distinct()
                .ToList();
            foreach (string word in Words)
                Library.AddNode(Library.Root, word);
        }
    }

    /// <summary>Finds and masks the banned words of a WordsLibrary in a text.</summary>
    public class ContentCheck
    {
        readonly WordsLibrary library;

        public ContentCheck(WordsLibrary library)
        {
            this.library = library;
        }

        /// <summary>The text with each banned word replaced by '*'.</summary>
        public string SensitiveWordsReplace(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            lock (library)
                return library.Library.Filter(text);
        }

        /// <summary>The text with each banned word's characters replaced by mask (the chat pages pass '*').</summary>
        public string SensitiveWordsReplace(string text, char mask)
        {
            string masked = SensitiveWordsReplace(text);
            if (mask == '*' || string.IsNullOrEmpty(text))
                return masked;
            var chars = masked.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
                if (chars[i] == '*' && text[i] != '*')
                    chars[i] = mask;
            return new string(chars);
        }

        /// <summary>The banned words found in the text, as written there; empty when there are none.</summary>
        public List<string> FindSensitiveWords(string text)
        {
            var found = new List<string>();
            if (string.IsNullOrEmpty(text))
                return found;
            string masked = SensitiveWordsReplace(text);
            int i = 0;
            while (i < text.Length)
            {
                if (masked[i] == '*' && text[i] != '*')
                {
                    int start = i;
                    while (i < text.Length && masked[i] == '*' && text[i] != '*')
                        i++;
                    found.Add(text.Substring(start, i - start));
                }
                else
                {
                    i++;
                }
            }
            return found;
        }
    }
}
