/*
 * Masks listed words in text with asterisks, using a character trie built by calling AddNode with
 * Root and each entry. Filter lowercases the input and tries a match from each position. CheckWord
 * extends that match to the longest entry, and the matched span is overwritten in a copy of the
 * original text. A match starting with an ASCII letter must begin and end on word boundaries; one
 * starting with any other character is taken anywhere. Progress is kept in the checkNode,
 * backupNode and duplicateChar fields and in each node's WordEndAt, all rewritten during Filter.
 */
using System.Collections.Generic;

namespace Voice.Models
{
    
    /// <summary>
    /// WordEndAt is never set while building; Filter writes into it the text index where a match
    /// through this node ended. AddNode returns an existing child, so entries share common
    /// prefixes.
    /// </summary>
    public class TreeNode
    {
        public char Char;
        public bool IsEnd;
        public int WordEndAt;
        private Dictionary<char, TreeNode> NodeDict;
        public TreeNode(char c)
        {
            Char = c;
            IsEnd = false;
            NodeDict = new Dictionary<char, TreeNode>();
        }

        public bool ContainChar(char ch)
        {
            return NodeDict.ContainsKey(ch);
        }

        public TreeNode GetChild(char c)
        {
            TreeNode node = null;
            NodeDict.TryGetValue(c, out node);
            return node;
        }

        public TreeNode AddNode(char ch)
        {
            TreeNode childNode = null;
            if (!NodeDict.TryGetValue(ch, out childNode))
            {
                childNode = new TreeNode(ch);
                NodeDict.Add(ch, childNode);
            }
            return childNode;
        }
    }

    public class Trie
    {
        /// <summary>
        /// Every character here goes into both SkipCharSet and SeparateCharSet: it is passed over
        /// inside a match and counts as a word separator.
        /// </summary>
        string skipCharList = " `-=[]\\',.·/~!@#$%^&*()_+{}|:\"<>?*\r\n";
        private HashSet<char> SkipCharSet;
        private HashSet<char> SeparateCharSet;
        private TreeNode checkNode;
        private TreeNode backupNode;
        public TreeNode Root { get; private set; }
        private char duplicateChar;
        public Trie()
        {
            Root = new TreeNode(' ');
            SkipCharSet = new HashSet<char>();
            SeparateCharSet = new HashSet<char>();
            var temp = skipCharList;
            for (var i = 0; i < temp.Length; i++)
            {
                char c = temp[i];
                SkipCharSet.Add(c);
                SeparateCharSet.Add(c);
            }
        }

        /// <summary>
        /// Adds one character per level below node and flags the last character's node as an entry
        /// end; an empty word adds nothing. Entries must be lowercase to match, because Filter
        /// compares against lowercased text.
        /// </summary>
        public void AddNode(TreeNode node, string word)
        {
            if (word.Length > 0)
            {
                char ch = word[0];
                TreeNode childNode = node.AddNode(ch);
                if (word.Length == 1)
                    childNode.IsEnd = true;
                word = word.Remove(0, 1);
                AddNode(childNode, word);
            }
        }

        bool IsSkipChar(char c)
        {
            return SkipCharSet.Contains(c);
        }

        bool IsEnglishChar(char ch)
        {
            var word = new string(ch, 1);
            var regex = new System.Text.RegularExpressions.Regex("^[a-zA-Z]");
            return regex.IsMatch(word);
        }

        bool Separator(char ch)
        {
            return SeparateCharSet.Contains(ch);
        }

        /// <summary>
        /// Position pos starts a word at 0, after a separator followed by a non-separator, or where
        /// a non-letter precedes an ASCII letter; in class, position 2 is no word start, so an
        /// entry ass never matches there.
        /// </summary>
        bool IsWordBegin(string word, int pos)
        {
            if (pos == 0)
                return true;
            else if (pos < word.Length)
            {
                char c1 = word[pos - 1];
                char c2 = word[pos];
                return ((Separator(c1) && (!Separator(c2))) || (!IsEnglishChar(c1) && IsEnglishChar(c2)));
            }
            else
                return false;
        }

        bool IsWordEnd(string word, int pos)
        {
            if (pos == (word.Length - 1))
                return true;
            else if (pos < word.Length)
            {
                char c1 = word[pos];
                char c2 = word[pos + 1];
                return ((!Separator(c1) && Separator(c2)) || (IsEnglishChar(c1) && !IsEnglishChar(c2)));
            }
            else
                return false;
        }

        /// <summary>
        /// Walks on from begin + 1. At each entry end it records WordEndAt, makes that node
        /// backupNode and recurses, so the longest entry wins. Skip characters are followed only
        /// when the trie has them and are otherwise passed over, so entry ab matches a b.
        /// </summary>
        void CheckWord(string checkWord, int begin)
        {
            int i = begin;
            while (i + 1 < checkWord.Length)
            {
                i++;
                char c = checkWord[i];
                if (IsSkipChar(c))
                {
                    if (checkNode.ContainChar(c))
                    {
                        checkNode = checkNode.GetChild(c);
                    }
                }
                else if (checkNode.ContainChar(c))
                {
                    checkNode = checkNode.GetChild(c);
                    if (checkNode.IsEnd)
                    {
                        checkNode.WordEndAt = i;
                        backupNode = checkNode;
                        duplicateChar = c;
                        CheckWord(checkWord, i);
                        break;
                    }
                }
                else
                {
                    // A missing character stops the walk unless it repeats the previous one; then
                    // the match end moves onto it, so with entry ab the text abbb is masked up to
                    // index 3.
                    if (duplicateChar != c)
                        break;
                    backupNode.WordEndAt = i;
                }
                duplicateChar = c;
            }
        }



        public string Filter(string filterWord)
        {
            var index = 0;
            
            checkNode = null;
            backupNode = null;
            duplicateChar = ' ';
            string word = filterWord.ToLower();
            var builder = new System.Text.StringBuilder(filterWord);
            for (; index < word.Length; index++)
            {
                checkNode = Root;
                backupNode = Root;
                char c = word[index];
                duplicateChar = c;
                // isEnglishChar holds true when c is not an ASCII letter; in that case both
                // word-boundary checks are skipped.
                var isEnglishChar = !IsEnglishChar(c);
                if ((isEnglishChar || IsWordBegin(word, index)) && checkNode.ContainChar(c))
                {
                    checkNode = checkNode.GetChild(c);
                    if (IsSkipChar(c))
                        continue;
                    if (checkNode.IsEnd)
                    {
                        checkNode.WordEndAt = index;
                        backupNode = checkNode;
                    }
                    CheckWord(word, index);

                    // When no entry ended, backupNode is still Root, which AddNode never flags as
                    // an end, so nothing is masked; otherwise index jumps to the span's end and
                    // matches never overlap.
                    if (backupNode.IsEnd && backupNode.WordEndAt >= 0 && (isEnglishChar || IsWordEnd(word, backupNode.WordEndAt)))
                    {
                        for (int j = index; j <= backupNode.WordEndAt; j++)
                        {
                            builder[j] = '*';
                        }
                        index = backupNode.WordEndAt;
                    }
                }
            }
            return builder.ToString();
        }
    }
}
