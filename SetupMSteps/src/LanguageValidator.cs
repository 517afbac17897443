/*
 * Checks that the installer's language matches the existing data. It takes the super-admin role
 * group name from the current resources and looks for it in the role XML stored in the
 * configuration. If the name is absent, the check fails with a localized not-supported message.
 */
using System;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Resources;
using System.Resources;
using Caltavex.Utils.Config;

namespace Caltavex
{
    public class LanguageValidator : BaseUpgradeValidator
    {
        #region Ctors
        /// <summary>
        /// Constructor
        /// </summary>
        public LanguageValidator(ResourceManager resourceManager, Tracer tracer)
            : base(resourceManager, tracer)
        {
        }
        #endregion

        #region Internal members

        protected override bool Validate_(IConfiguration dbConfig)
        {
            string SuperAdminRoleGroupName = LocalizationUtils.GetString(resourceManager_, Strings.LanguageValidator_RoleGroup_SuperAdmin);
            tracer_.Info("Super Admin is- '{0}'", SuperAdminRoleGroupName);

            string roleXml = (string)dbConfig["userRoleManagerXml"];
            tracer_.Info("role Xml is -{0}{1}", System.Environment.NewLine, roleXml);

            // This is a plain case-sensitive substring test on the whole XML, with no parsing. For
            // example, a localized name of "Super Admin" passes if that text appears anywhere in
            // roleXml. A null stored value would make Contains throw.
            bool localeOk = roleXml.Contains(SuperAdminRoleGroupName);
            if (!localeOk)
            {
                messageString_ = LocalizationUtils.GetString(resourceManager_, Strings.LanguageValidator_LanguageNotSupported);
            }
            return localeOk;
        }

        #endregion

        #region Strings
        private abstract class Strings
        {
            public const string LanguageValidator_RoleGroup_SuperAdmin = "BaseVersionHandler_RoleGroup_SuperAdmin";

            public const string LanguageValidator_LanguageNotSupported = "LanguageValidator_LanguageNotSupported";
        }
        #endregion
    }
}
