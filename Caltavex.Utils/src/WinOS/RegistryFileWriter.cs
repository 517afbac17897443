using System;
using System.IO;
using System.Text;

namespace Caltavex.Utils.WinOS
{
    /// <summary>
    /// Writes a .REG file (registry editor version 5 format): keys, DWORD values and binary
    /// values as hex.
    /// </summary>
    public class RegistryFileWriter : IDisposable
    {
        private const int HEX_BYTES_PER_LINE_ = 25;

        private readonly TextWriter writer_;

        /// <summary>
        /// A writer writing to <paramref name="writer"/>; unless it appends to an existing file, it
        /// starts with the file header.
        /// </summary>
        public RegistryFileWriter(TextWriter writer, bool append)
        {
            if (writer == null) throw new ArgumentNullException("writer");
            writer_ = writer;
            if (!append) writer_.WriteLine("Windows Registry Editor Version 5.00");
        }

        /// <summary>
        /// Starts a key ("-" in front of the path deletes it).
        /// </summary>
        public void WriteKey(string key)
        {
            writer_.WriteLine();
            writer_.WriteLine("[{0}]", key);
        }

        /// <summary>
        /// Writes a DWORD value.
        /// </summary>
        public void WriteDwordValue(string name, int value)
        {
            writer_.WriteLine("\"{0}\"=dword:{1:x8}", name, value);
        }

        /// <summary>
        /// Writes a binary value.
        /// </summary>
        public void WriteHexValue(string name, byte[] value)
        {
            WriteHex_(name, value, 0, value.Length);
        }

        /// <summary>
        /// Writes a long binary value in numbered parts of <paramref name="chunkSize"/> bytes:
        /// name1, name2 and so on, always one more than the full parts (the last one may be empty).
        /// </summary>
        public void WriteMultiEntriesHexValue(string name, byte[] value, int chunkSize)
        {
            for (int i = 0; i <= value.Length / chunkSize; i++)
            {
                int offset = i * chunkSize;
                WriteHex_(name + (i + 1), value, offset, Math.Min(chunkSize, value.Length - offset));
            }
        }

        /// <summary>
        /// Flushes the text.
        /// </summary>
        public void Dispose()
        {
            writer_.Flush();
        }

        private void WriteHex_(string name, byte[] value, int offset, int count)
        {
            StringBuilder line = new StringBuilder();
            line.AppendFormat("\"{0}\"=hex:", name);
            for (int i = 0; i < count; i++)
            {
                if (i > 0)
                {
                    line.Append(',');
                    if (i % HEX_BYTES_PER_LINE_ == 0) line.Append("\\").Append(writer_.NewLine).Append("  ");
                }
                line.Append(value[offset + i].ToString("x2"));
            }
            writer_.WriteLine(line.ToString());
        }
    }
}
