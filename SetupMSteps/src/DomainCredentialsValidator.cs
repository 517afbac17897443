/*
 * Checks that the domain account held in the stored configuration is a local administrator. It
 * passes the stored name, domain and password to Win32PrincipalUtils.IsAdminUser. The answer is
 * traced and returned directly, and on failure a localized message is set for MessageString.
 */
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Resources;
using System.Resources;


namespace Caltavex
{
    public class DomainCredentialsValidator : BaseUpgradeValidator
    {
        #region Ctors
        /// <summary>
        /// Constructor
        /// </summary>
        public DomainCredentialsValidator(ResourceManager resourceManager, Tracer tracer)
            : base(resourceManager, tracer)
        {
        }
        #endregion

        #region Internal members


        protected override bool Validate_(IConfiguration dbConfig)
        {
            // All three values are cast to string straight from the configuration, with no
            // presence check first.
            string domainUserName = (string)dbConfig["domainUserName"];
            string domainUserDomain = (string)dbConfig["domainUserDomain"];
            string domainUserPassword = (string)dbConfig["domainUserPassword"];
            bool is_admin = Win32PrincipalUtils.IsAdminUser(domainUserName, domainUserDomain, domainUserPassword);
            // The account is written as domain\name, since the doubled backslash in the literal
            // prints one. The password is left out of the trace.
            tracer_.Info("Check if {0}\\{1} is local administrator: {2}", domainUserDomain, domainUserName, is_admin.ToString());

            if (!is_admin)
            {
                messageString_ = LocalizationUtils.GetString(resourceManager_, Strings.DomainCredentialsValidator_NotLocalAdministrator);
            }

            return is_admin;
        }

        #endregion

        #region Strings
        private abstract class Strings
        {
            public const string DomainCredentialsValidator_NotLocalAdministrator = "DomainCredentialsValidator_NotLocalAdministrator";
        }
        #endregion
    }
}
