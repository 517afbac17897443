using System;
using System.Text.RegularExpressions;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// A label written into data a rule lets through (e.g. into an e-mail's subject, header or
    /// footer): whether it is written, and its text (plain or rich text).
    /// </summary>
    [Serializable]
    public class DataLabel
    {
        /// <summary>Where the label is written.</summary>
        public enum Types
        {
            Email,
            EmailSubject,
            EmailHeader,
            EmailFooter
        }

        /// <summary>The forms the label's text is given in.</summary>
        public enum Formats
        {
            /// <summary>The text as stored.</summary>
            Original,
            /// <summary>The plain text, without the rich-text markup.</summary>
            RTFWithouNameAndProperties
        }

        /// <summary>Creates an empty, disabled label of the type.</summary>
        public DataLabel(Types type)
        {
            Type = type;
            Text = string.Empty;
        }

        /// <summary>Where the label is written.</summary>
        public Types Type { get; private set; }

        /// <summary>Whether the label is written.</summary>
        public bool Enabled { get; set; }

        /// <summary>The label's text as stored (plain or rich text).</summary>
        public string Text { get; set; }

        /// <summary>The label's text in the format.</summary>
        public string GetFormat(Formats format)
        {
            if (format == Formats.Original || !Text.StartsWith(@"{\rtf", StringComparison.Ordinal))
            {
                return Text;
            }
            // Drops the header groups (font and colour tables...), the control words and the braces.
            string text = Regex.Replace(Text, @"\{\\(\*|fonttbl|colortbl|stylesheet|info)[^{}]*(\{[^{}]*\}[^{}]*)*\}", string.Empty);
            text = Regex.Replace(text, @"\\par[d]?\b ?", Environment.NewLine);
            text = Regex.Replace(text, @"\\'([0-9a-fA-F]{2})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
            text = Regex.Replace(text, @"\\[a-zA-Z]+-?\d* ?|[{}]", string.Empty);
            return text.Trim();
        }
    }
}
