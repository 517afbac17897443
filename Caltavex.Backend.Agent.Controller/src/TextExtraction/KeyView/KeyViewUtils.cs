/*
 * Helpers for the native filter library. One turns a failing result code into an exception with a
 * formatted message, and two translate between the library's character-set values and .NET
 * Encoding objects by code page. The two translations are not exact inverses: several code pages
 * map to one charset, and unmatched values fall back differently in each direction, to UTF-8 one
 * way and to KVCS_UNKNOWN the other.
 */
using System;
using System.Text;

namespace Caltavex.Backend.Agent.Controller.TextExtraction.KeyView
{
    public static class KeyViewUtils
    {
        /// <summary>
        /// Does nothing on KVErr_NO_ERROR. Otherwise it formats messageFormat with args and appends
        /// the code. For example, "Failed for file {0}" with "a.doc" gives "Failed for file a.doc.
        /// Error " followed by the enum name of the code, or its number if the value has no name.
        /// </summary>
        public static void ThrowOnError(KVErrorCode error, string messageFormat, params object[] args)
        {
            if (error != KVErrorCode.KVErr_NO_ERROR)
            {
                // A format string with more placeholders than args throws FormatException here
                // instead of the exception below.
                var userMessage = string.Format(messageFormat, args);
                var message = string.Format("{0}. Error {1}", userMessage, error);
                // Throws a plain Exception, so callers can only catch it as a general exception.
                throw new Exception(message);
            }
        }

        /// <summary>
        /// Maps each listed charset to a code-page encoding. KVCS_UNICODE and KVCS_UTF16 both give
        /// Encoding.Unicode (UTF-16 little-endian), and any charset not listed, including
        /// KVCS_UNKNOWN, falls back to UTF-8. Encoding.GetEncoding throws if the running platform
        /// does not provide the requested code page.
        /// </summary>
        public static Encoding GetEncoding(KVCharSet charSet)
        {
            switch (charSet)
            {
                case KVCharSet.KVCS_8859_6: return Encoding.GetEncoding(28596);
                case KVCharSet.KVCS_1256: return Encoding.GetEncoding(1256);
                case KVCharSet.KVCS_8859_4: return Encoding.GetEncoding(28594);
                case KVCharSet.KVCS_1257: return Encoding.GetEncoding(1257);
                case KVCharSet.KVCS_8859_2: return Encoding.GetEncoding(28592);
                case KVCharSet.KVCS_1250: return Encoding.GetEncoding(1250);
                case KVCharSet.KVCS_GB2312: return Encoding.GetEncoding(936);
                case KVCharSet.KVCS_BIG5: return Encoding.GetEncoding(950);
                case KVCharSet.KVCS_8859_5: return Encoding.GetEncoding(28595);
                case KVCharSet.KVCS_KOI8R: return Encoding.GetEncoding(20866);
                case KVCharSet.KVCS_KOI8U: return Encoding.GetEncoding(21866);
                case KVCharSet.KVCS_1251: return Encoding.GetEncoding(1251);
                case KVCharSet.KVCS_8859_7: return Encoding.GetEncoding(28597);
                case KVCharSet.KVCS_1253: return Encoding.GetEncoding(1253);
                case KVCharSet.KVCS_8859_8: return Encoding.GetEncoding(38598);
                case KVCharSet.KVCS_1255: return Encoding.GetEncoding(1255);
                case KVCharSet.KVCS_EUC_JP: return Encoding.GetEncoding(51932);
                case KVCharSet.KVCS_2022_JP: return Encoding.GetEncoding(50220);
                case KVCharSet.KVCS_KSC5601: return Encoding.GetEncoding(949);
                case KVCharSet.KVCS_EUC_KSC: return Encoding.GetEncoding(51949);
                case KVCharSet.KVCS_8859_3: return Encoding.GetEncoding(28593);
                case KVCharSet.KVCS_8859_15: return Encoding.GetEncoding(28605);
                case KVCharSet.KVCS_874: return Encoding.GetEncoding(874);
                case KVCharSet.KVCS_8859_9: return Encoding.GetEncoding(28599);
                case KVCharSet.KVCS_1254: return Encoding.GetEncoding(1254);
                case KVCharSet.KVCS_UTF7: return Encoding.GetEncoding(65000);
                case KVCharSet.KVCS_UTF8: return Encoding.GetEncoding(65001);
                case KVCharSet.KVCS_UNICODE: return Encoding.Unicode;
                case KVCharSet.KVCS_UTF16: return Encoding.Unicode;
                case KVCharSet.KVCS_1258: return Encoding.GetEncoding(1258);
                case KVCharSet.KVCS_8859_1: return Encoding.GetEncoding(28591);
                case KVCharSet.KVCS_1252: return Encoding.GetEncoding(1252);
                default: return Encoding.UTF8;
            }
        }

        /// <summary>
        /// Switches on the encoding's code page, so encoding must not be null. Several pages share
        /// one charset: 50220, 50221 and 932 give KVCS_2022_JP; 936 and 52936 give KVCS_GB2312;
        /// 1200 and 1201 give KVCS_UNICODE; 1252 and 20127 give KVCS_1252.
        /// </summary>
        public static KVCharSet GetCharSet(Encoding encoding)
        {
            switch (encoding.CodePage)
            {
                case 28596: return KVCharSet.KVCS_8859_6;
                case 1256: return KVCharSet.KVCS_1256;
                case 28594: return KVCharSet.KVCS_8859_4;
                case 1257: return KVCharSet.KVCS_1257;
                case 28592: return KVCharSet.KVCS_8859_2;
                case 1250: return KVCharSet.KVCS_1250;
                case 936: return KVCharSet.KVCS_GB2312;
                case 950: return KVCharSet.KVCS_BIG5;
                case 28595: return KVCharSet.KVCS_8859_5;
                case 20866: return KVCharSet.KVCS_KOI8R;
                case 21866: return KVCharSet.KVCS_KOI8U;
                case 1251: return KVCharSet.KVCS_1251;
                case 28597: return KVCharSet.KVCS_8859_7;
                case 1253: return KVCharSet.KVCS_1253;
                case 38598: return KVCharSet.KVCS_8859_8;
                case 1255: return KVCharSet.KVCS_1255;
                case 51932: return KVCharSet.KVCS_EUC_JP;
                case 50220: return KVCharSet.KVCS_2022_JP;
                case 50221: return KVCharSet.KVCS_2022_JP;
                case 932: return KVCharSet.KVCS_2022_JP;
                case 949: return KVCharSet.KVCS_KSC5601;
                case 51949: return KVCharSet.KVCS_EUC_KSC;
                case 28593: return KVCharSet.KVCS_8859_3;
                case 28605: return KVCharSet.KVCS_8859_15;
                case 874: return KVCharSet.KVCS_874;
                case 28599: return KVCharSet.KVCS_8859_9;
                case 1254: return KVCharSet.KVCS_1254;
                case 52936: return KVCharSet.KVCS_GB2312;
                case 65000: return KVCharSet.KVCS_UTF7;
                case 65001: return KVCharSet.KVCS_UTF8;
                // Round-trip example: big-endian UTF-16 (1201) becomes KVCS_UNICODE, which
                // GetEncoding turns back into little-endian Encoding.Unicode (1200).
                case 1200: return KVCharSet.KVCS_UNICODE;
                case 1201: return KVCharSet.KVCS_UNICODE;
                case 1258: return KVCharSet.KVCS_1258;
                case 28591: return KVCharSet.KVCS_8859_1;
                case 20127: return KVCharSet.KVCS_1252;
                case 1252: return KVCharSet.KVCS_1252;
                // GetEncoding sends KVCS_UNKNOWN to its default branch, so an encoding missing
                // from this list comes back as UTF-8 after a round trip.
                default: return KVCharSet.KVCS_UNKNOWN;
            }
        }
    }
}
