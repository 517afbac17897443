using System;
using System.IO;
using System.Text;

namespace Caltavex.Utils.WinOS
{
    /// <summary>
    /// Writes INI text: "[section]" headers followed by "name=value" lines.
    /// </summary>
    public abstract class IniWriter : IDisposable
    {
        private readonly TextWriter writer_;

        /// <summary>
        /// A writer writing to <paramref name="writer"/>.
        /// </summary>
        protected IniWriter(TextWriter writer)
        {
            if (writer == null) throw new ArgumentNullException("writer");
            writer_ = writer;
        }

        /// <summary>
        /// Starts a section.
        /// </summary>
        public void WriteSection(string sectionName)
        {
            writer_.WriteLine("[{0}]", sectionName);
        }

        /// <summary>
        /// Writes a text value.
        /// </summary>
        public void WriteValue(string name, string value)
        {
            writer_.WriteLine("{0}={1}", name, value);
        }

        /// <summary>
        /// Writes a number.
        /// </summary>
        public void WriteValue(string name, int value)
        {
            WriteValue(name, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes bytes as Base64.
        /// </summary>
        public void WriteValue(string name, byte[] value)
        {
            WriteValue(name, Convert.ToBase64String(value));
        }

        /// <summary>
        /// Writes a long value in numbered parts of at most <paramref name="chunkSize"/>
        /// characters: name1, name2 and so on.
        /// </summary>
        public void WriteMultiEntriesValue(string name, string value, int chunkSize)
        {
            for (int i = 0; i * chunkSize < value.Length; i++)
            {
                WriteValue(name + (i + 1), value.Substring(i * chunkSize, Math.Min(chunkSize, value.Length - i * chunkSize)));
            }
        }

        /// <summary>
        /// Flushes and closes the text.
        /// </summary>
        public virtual void Dispose()
        {
            writer_.Dispose();
        }
    }

    /// <summary>
    /// Writes INI text to a file (replacing it).
    /// </summary>
    public class IniFileWriter : IniWriter
    {
        /// <summary>
        /// A writer of the given file.
        /// </summary>
        public IniFileWriter(string fileName)
            : base(new StreamWriter(fileName, false, Encoding.Unicode))
        {
        }
    }

    /// <summary>
    /// Writes INI text into a string builder.
    /// </summary>
    public class StringIniWriter : IniWriter
    {
        /// <summary>
        /// A writer appending to <paramref name="builder"/>.
        /// </summary>
        public StringIniWriter(StringBuilder builder)
            : base(new StringWriter(builder))
        {
        }
    }
}
