/*
 * Acts as a format provider that hands back itself as the custom formatter, so composite
 * formatting with this provider routes every argument through LdapUtils.FormatForDisplay, while
 * other format types come from the current thread's culture.
 */
using System;
using Caltavex.Utils;

namespace Caltavex.Protector.Admin.UI.Controls.Domain
{
    /// <summary>
    /// Formats a given Distinguished Name for displaying on the control
    /// </summary>
    public class DistinguishedNameFormatter : IFormatProvider, ICustomFormatter, Caltavex.UI.Common.Controls.Basic.IDomainFormatter
    {
        #region IFormatProvider members

        public object GetFormat(Type formatType)
        {
            // Only a request for ICustomFormatter returns this instance; that is what makes
            // String.Format call Format below.
            if (typeof(ICustomFormatter) == formatType)
            {
                return this;
            }
            else
            {
                return System.Threading.Thread.CurrentThread.CurrentCulture.GetFormat(formatType);
            }
        }

        #endregion

        #region ICustomFormatter members

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            // The format string and provider are ignored, and a null argument becomes an empty
            // string before the LDAP display formatting.
            string strToFormat = Convert.ToString(arg);
            return LdapUtils.FormatForDisplay(strToFormat);
        }

        #endregion
    }
}
