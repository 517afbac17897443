using System;
using System.Collections.Generic;
using System.Security.Cryptography;

using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;

namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// One piece of inspected data: its bytes and the text extracted from them, held either in
    /// memory (<see cref="Text"/>) or as text files (<see cref="TextBytesList"/>).
    /// </summary>
    public class RawInfo : IDisposable
    {
        private string signature_;

        /// <summary>
        /// Creates an empty piece of data.
        /// </summary>
        public RawInfo()
        {
        }

        /// <summary>Creates the data of an item with its text and context.</summary>
        public RawInfo(RawBytes bytes, string text, Context context)
        {
            Bytes = bytes;
            Text = text;
            Context = context;
        }

        /// <summary>The context of the item the data belongs to.</summary>
        public Context Context { get; set; }

        /// <summary>
        /// A signature of the data (the hex SHA-1 of its bytes), telling equal data apart from
        /// other data; null for an item without data. Set when read from an incident.
        /// </summary>
        public string Signature
        {
            get
            {
                if (signature_ == null && Bytes != null)
                {
                    using (SHA1 sha = SHA1.Create())
                    {
                        signature_ = BitConverter.ToString(sha.ComputeHash(Bytes.GetBytes())).Replace("-", string.Empty);
                    }
                }
                return signature_;
            }
            set { signature_ = value; }
        }

        /// <summary>
        /// The data itself; null for items without data, such as folders.
        /// </summary>
        public RawBytes Bytes { get; set; }

        /// <summary>
        /// The text held in memory; null while none was extracted.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// The extracted text kept in files (UTF-16); null while none was extracted.
        /// </summary>
        public List<RawBytes> TextBytesList { get; set; }

        /// <summary>
        /// True when text is held in memory.
        /// </summary>
        public bool HasText
        {
            get { return Text != null; }
        }

        /// <summary>
        /// Returns the text held in memory.
        /// </summary>
        public string GetText()
        {
            return Text;
        }

        /// <summary>
        /// Sets the text held in memory.
        /// </summary>
        public void SetText(string text)
        {
            Text = text;
        }

        /// <summary>
        /// Returns the size in bytes of all extracted text, in files and in memory (UTF-16).
        /// </summary>
        public long GetTotalTextLength()
        {
            long total = Text == null ? 0 : 2L * Text.Length;
            if (TextBytesList != null)
            {
                foreach (RawBytes bytes in TextBytesList)
                {
                    if (bytes != null)
                    {
                        total += bytes.Length;
                    }
                }
            }
            return total;
        }

        /// <summary>
        /// Releases the data and the text files.
        /// </summary>
        public void Dispose()
        {
            if (TextBytesList != null)
            {
                foreach (RawBytes bytes in TextBytesList)
                {
                    if (bytes != null)
                    {
                        bytes.Dispose();
                    }
                }
                TextBytesList = null;
            }
            if (Bytes != null)
            {
                Bytes.Dispose();
                Bytes = null;
            }
        }
    }
}
