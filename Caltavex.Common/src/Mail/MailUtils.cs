using System.Text.RegularExpressions;

namespace Caltavex.Common.Mail
{
    /// <summary>
    /// Mail address helpers.
    /// </summary>
    public static class MailUtils
    {
        private static readonly Regex STRICT_ADDRESS_ = new Regex(
            @"^[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@([A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z]{2,}$");

        /// <summary>
        /// Returns true when <paramref name="address"/> is a plain address "local@domain.tld",
        /// without display name or comments.
        /// </summary>
        public static bool ValidateEmailAddressStrict(string address)
        {
            return address != null && STRICT_ADDRESS_.IsMatch(address);
        }
    }
}
