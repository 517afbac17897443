namespace Caltavex
{
    using System.Text;

    ///<summary>                    
    /// The class represent the pattern verification methods
    ///</summary>  
    public static class PatternVerificationUtils
    {
        #region Fields

        /// <summary>
        /// These characters are stripped from matched values, so values written with any of these
        /// separators compare as the same.
        /// </summary>
        private static readonly char[] DELIMITERS_ARR = new char[] { '-', ' ', ':', '_' };

        #endregion Fields

        #region Methods
        #region Static Public Methods

        ///<summary>
        ///  Removes all delimiter charachrters from the given string
        ///</summary> 
        ///<param name="str">The string that its delimiters will be removed </param>     
        ///<returns> The refreshed string </returns>        
        public static string RemoveDeilimiters(string str)
        {
            // Trims outer whitespace first; then every delimiter is removed, so "1234-5678 9012"
            // becomes "123456789012". A null string throws here.
            str = str.Trim();
            string[] splitStr = str.Split(DELIMITERS_ARR);
            // A single piece means no delimiter was found, so the trimmed string is returned as
            // is.
            if (splitStr.Length == 1)
            {
                return splitStr[0];
            }

            // if got here there where delimeters found, start building the new string
            StringBuilder sb = new StringBuilder();
            foreach (string s in splitStr)
            {
                sb.Append(s);
            }
            return sb.ToString();
        }
        #endregion Static Public Methods
        #endregion Methods
    }
}
