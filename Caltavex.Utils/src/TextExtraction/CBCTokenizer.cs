using System;
using System.IO;
using System.Text;

namespace Caltavex.Utils.TextExtraction
{
    /// <summary>
    /// A pattern searched for in text.
    /// </summary>
    public interface IPattern
    {
        /// <summary>The pattern's text.</summary>
        string Pattern { get; }
    }

    /// <summary>
    /// Splits a text or a text file into tokens, character by character class: runs of letters
    /// and digits are words; with TokenTypes.All every other non-space character is a token too.
    /// </summary>
    public class CBCTokenizer : IDisposable
    {
        /// <summary>Which tokens the tokenizer gives.</summary>
        public enum TokenTypes
        {
            /// <summary>Words, and each punctuation character as a token.</summary>
            All,
            /// <summary>Words only.</summary>
            Word,
            /// <summary>Words only (exact word delimiting).</summary>
            EWD,
            /// <summary>Words only, as dictionary entries are compared.</summary>
            LettersFromDictionary
        }

        private readonly TokenTypes types_;
        private readonly int bufferSize_;
        private string text_ = string.Empty;
        private int position_;

        /// <summary>
        /// Creates a tokenizer reading files with the given buffer size.
        /// </summary>
        public CBCTokenizer(TokenTypes types, int bufferSize)
        {
            types_ = types;
            bufferSize_ = Math.Max(1024, bufferSize);
        }

        /// <summary>Which tokens the tokenizer gives.</summary>
        internal TokenTypes Types { get { return types_; } }

        /// <summary>The text being tokenized.</summary>
        internal string Text { get { return text_; } }

        /// <summary>Counts the texts set, so matchers notice a new one.</summary>
        internal int Generation { get; private set; }

        /// <summary>
        /// Tokenizes the text of a file, in the given encoding (by its byte order mark, or UTF-8,
        /// when null).
        /// </summary>
        public void SetFileToTokenize(string path, Encoding encoding)
        {
            using (StreamReader reader = new StreamReader(path, encoding ?? Encoding.UTF8, encoding == null, bufferSize_))
            {
                SetTextToTokenize(reader.ReadToEnd());
            }
        }

        /// <summary>Tokenizes the given text.</summary>
        public void SetTextToTokenize(string text)
        {
            text_ = text ?? string.Empty;
            position_ = 0;
            Generation++;
        }

        /// <summary>
        /// Gives the next token, its length and its character offset; false at the end of the text.
        /// </summary>
        public bool GetNextToken(out string word, out int length, out int location)
        {
            while (position_ < text_.Length && !IsTokenStart_(text_[position_])) position_++;
            location = position_;
            if (position_ < text_.Length && !char.IsLetterOrDigit(text_[position_]))
            {
                position_++;
            }
            else
            {
                while (position_ < text_.Length && char.IsLetterOrDigit(text_[position_])) position_++;
            }
            length = position_ - location;
            word = text_.Substring(location, length);
            return length > 0;
        }

        /// <summary>Starts again at the beginning of the text.</summary>
        internal void Rewind()
        {
            position_ = 0;
        }

        /// <summary>Releases the text.</summary>
        public void Dispose()
        {
            text_ = string.Empty;
        }

        private bool IsTokenStart_(char c)
        {
            return char.IsLetterOrDigit(c) || (types_ == TokenTypes.All && !char.IsWhiteSpace(c));
        }
    }
}
