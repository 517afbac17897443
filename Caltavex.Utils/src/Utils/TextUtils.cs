using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Caltavex.Utils
{
    /// <summary>String helpers.</summary>
    public static partial class TextUtils
    {
        /// <summary>The strings joined by <paramref name="delimiter"/>.</summary>
        public static string ConcatStrings(string delimiter, params string[] strings)
        {
            return string.Join(delimiter, strings);
        }

        /// <summary>The items joined by <paramref name="delimiter"/>, each in its string form.</summary>
        public static string ConcatStrings(string delimiter, IEnumerable items)
        {
            List<string> texts = new List<string>();
            foreach (object item in items)
            {
                texts.Add(Convert.ToString(item, CultureInfo.InvariantCulture));
            }
            return string.Join(delimiter, texts.ToArray());
        }

        /// <summary>
        /// The pairs of keys and values, key and value joined by <paramref name="fieldDelimiter"/>,
        /// the pairs by <paramref name="recordDelimiter"/> (as <see cref="SplitString"/> reads them).
        /// </summary>
        public static string ConcatStrings(string fieldDelimiter, string recordDelimiter, IEnumerator keys, IEnumerator values)
        {
            StringBuilder text = new StringBuilder();
            while (keys.MoveNext() && values.MoveNext())
            {
                if (text.Length > 0) text.Append(recordDelimiter);
                text.Append(Convert.ToString(keys.Current, CultureInfo.InvariantCulture)).Append(fieldDelimiter)
                    .Append(Convert.ToString(values.Current, CultureInfo.InvariantCulture));
            }
            return text.ToString();
        }

        /// <summary>The parts of <paramref name="text"/> between the delimiters.</summary>
        public static ArrayList SplitByDelimiter(string text, string delimiter)
        {
            return new ArrayList(text.Split(new[] { delimiter }, StringSplitOptions.None));
        }

        /// <summary>
        /// The parts of <paramref name="text"/> between the delimiters, trimmed when asked; parts
        /// shorter than <paramref name="minLength"/> are left out.
        /// </summary>
        public static ArrayList SplitByDelimiter(string text, string delimiter, int minLength, bool trim)
        {
            ArrayList parts = new ArrayList();
            foreach (string part in text.Split(new[] { delimiter }, StringSplitOptions.None))
            {
                string value = trim ? part.Trim() : part;
                if (value.Length >= minLength) parts.Add(value);
            }
            return parts;
        }

        /// <summary>
        /// Splits <paramref name="text"/> into records by <paramref name="recordDelimiter"/> and each
        /// record into fields by <paramref name="fieldDelimiter"/>; empty records are left out.
        /// </summary>
        public static IList<string[]> SplitString(string text, string fieldDelimiter, string recordDelimiter)
        {
            List<string[]> records = new List<string[]>();
            foreach (string record in text.Split(new[] { recordDelimiter }, StringSplitOptions.RemoveEmptyEntries))
            {
                records.Add(record.Split(new[] { fieldDelimiter }, StringSplitOptions.None));
            }
            return records;
        }

        /// <summary>
        /// The strings to search for in a search box text: with <paramref name="multipleValues"/>
        /// the text split at ',' and ';', each trimmed, empty ones left out; else the trimmed text.
        /// </summary>
        public static string[] GetSearchStrings(string text, bool multipleValues)
        {
            if (!multipleValues)
            {
                return new[] { text.Trim() };
            }
            List<string> strings = new List<string>();
            foreach (string part in text.Split(',', ';'))
            {
                if (part.Trim().Length > 0)
                {
                    strings.Add(part.Trim());
                }
            }
            return strings.ToArray();
        }

        /// <summary>Form-encoded HTTP text decoded ('+' and %XX escapes).</summary>
        public static string ParseHttpText(string text)
        {
            return HttpUtility.UrlDecode(text);
        }

        /// <summary>The text cut to at most <paramref name="maxLength"/> characters.</summary>
        public static string TrimText(string text, int maxLength)
        {
            return text == null || text.Length <= maxLength ? text : text.Substring(0, maxLength);
        }

        /// <summary>The text without white space.</summary>
        public static string RemoveWhiteSpaces(string text)
        {
            return Regex.Replace(text, @"\s+", string.Empty);
        }

        /// <summary>The text without '-' characters.</summary>
        public static string RemoveHyphens(string text)
        {
            return text.Replace("-", string.Empty);
        }

        /// <summary>The text without the control characters XML does not allow (tab, CR and LF stay).</summary>
        public static string RemoveControlChars(this string text)
        {
            return Regex.Replace(text, @"[\x00-\x08\x0B\x0C\x0E-\x1F]", string.Empty);
        }

        /// <summary>Whether <paramref name="text"/> is a whole number; <paramref name="value"/> gets it.</summary>
        public static bool ParseToInt(string text, out int value)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>Whether a value can be passed safely as one command-line argument (no quotes, no shell metacharacters).</summary>
        public static bool ValidateCommandLineParam(string value)
        {
            return value != null && value.IndexOfAny(new[] { '"', '&', '|', '<', '>', '^', '%' }) < 0;
        }

        /// <summary>
        /// Whether the UTF-16 text file holds a word of at least <paramref name="minWordLength"/>
        /// letters all within the code points <paramref name="first"/> to <paramref name="last"/>.
        /// </summary>
        public static bool ContainsWordsInUnicodeRange(string fileName, int first, int last, int minWordLength)
        {
            int run = 0;
            foreach (char c in File.ReadAllText(fileName, Encoding.Unicode))
            {
                run = c >= first && c <= last ? run + 1 : 0;
                if (run >= minWordLength)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
