using System;
using System.Text;

namespace Caltavex.Utils.Crypto
{
    /// <summary>
    /// Converts between bytes and hexadecimal text (two digits per byte).
    /// </summary>
    public static class HexEncoding
    {
        /// <summary>
        /// Parses hexadecimal text; characters that are not hex digits (spaces, dashes) are skipped.
        /// </summary>
        /// <exception cref="FormatException">An odd number of hex digits.</exception>
        public static byte[] GetBytes(string hex)
        {
            StringBuilder digits = new StringBuilder(hex.Length);
            foreach (char c in hex)
            {
                if (Uri.IsHexDigit(c)) digits.Append(c);
            }
            if (digits.Length % 2 != 0) throw new FormatException("The hexadecimal text has an odd number of digits");
            byte[] bytes = new byte[digits.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(digits.ToString(i * 2, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// Writes the bytes as upper-case hexadecimal text.
        /// </summary>
        public static string ToString(byte[] bytes)
        {
            StringBuilder text = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes) text.Append(b.ToString("X2"));
            return text.ToString();
        }
    }
}
