using System;

namespace Caltavex
{
    public static class IniUtils
    {
        // Config file is in ini format - with special ini characters we keep: [] and \n
        // this is because we write the configuration as XML in a single string encapsulated inside a ini file
        // since .net ini support with section seems like its charset is limited and ',' is a legit charset - and ',' is used to separate sections in out ini files
        // we replace this ini file characters with special string BEFORE we do the actual save - on read we replace back - so the parse will work as expected
        // OPEN_SQUARE_PARENTHESES_REPLACER will replace '['
        // CLOSE_SQUARE_PARENTHESES_REPLACER will replace ']'
        // NEW_LINE_REPLACER will replace '\n'
        // those characters may appear in the actual configuration and should not be used to store configuration parameters (in general their may exist configuration
        // parameters that even the static configuration want be able to store - those values may be - small paths/ags in registration 
        const string OPEN_SQUARE_PARENTHESES_REPLACER = "**(";
        const string CLOSE_SQUARE_PARENTHESES_REPLACER = ")**";
        const string NEW_LINE_REPLACER = "%%n";

        /// <summary>
        /// Example: "a[b]" becomes "a**(b)**". The two-character text \n becomes "%%n", and real
        /// line breaks are removed. Line breaks are not restored on read.
        /// </summary>
        public static string NormalizeXmlToIni(string xmlStr)
        {
            xmlStr = xmlStr.Replace("[", OPEN_SQUARE_PARENTHESES_REPLACER);
            xmlStr = xmlStr.Replace("]", CLOSE_SQUARE_PARENTHESES_REPLACER);
            xmlStr = xmlStr.Replace("\\n", NEW_LINE_REPLACER);
            xmlStr = xmlStr.Replace(Environment.NewLine, String.Empty); // No Enters
            return xmlStr;
        }

        /// <summary>
        /// This reverses only the three placeholders. Text that already contained "**(", ")**" or
        /// "%%n" before normalizing will also be converted back.
        /// </summary>
        public static string NormalizeIniStrToXml(string iniStr)
        {
            iniStr = iniStr.Replace(OPEN_SQUARE_PARENTHESES_REPLACER, "[");
            iniStr = iniStr.Replace(CLOSE_SQUARE_PARENTHESES_REPLACER, "]");
            iniStr = iniStr.Replace(NEW_LINE_REPLACER, "\\n");
            return iniStr;
        }
    }
}
