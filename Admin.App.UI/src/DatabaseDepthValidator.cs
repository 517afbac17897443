/*
 * Decides whether the database log or the file-shadow data has been truncated and picks the
 * localized warning to show. Both truncation flags come from the database admin configuration. The
 * constructor parses the database info XML once to learn whether the database is external, which
 * selects the log warning text. Shadow truncation only counts when the file-shadowing
 * configuration in the server configuration has at least one repository.
 */
namespace Caltavex.Protector.Admin.App.UI
{
    using System.Resources;
    using Caltavex.Common.Events;
    using Caltavex.UI.Common;
    using Caltavex.Utils.Config;
    using Caltavex.Utils.DB;
    using Caltavex.Utils.Resources;
    using Caltavex.Utils.Xml;

    public class DatabaseDepthValidator
    {
        public const string RESOURCE_NAME = "Admin.App.UI.Strings";
        private IConfiguration dbAdminConfig_;
        private IConfiguration serverConfig_;
        private ResourceManager resourceManager_;
        private bool externalDB_;

        public DatabaseDepthValidator(IConfiguration dbAdminConfig, IConfiguration serverConfig, string dbInfo)
        {
            dbAdminConfig_ = dbAdminConfig;
            serverConfig_ = serverConfig;
            // The dbInfo string is loaded as XML, and its document element feeds DBInfo.
            externalDB_ = (new DBInfo(XmlUtils.LoadXml(dbInfo, false).DocumentElement).External);
            resourceManager_ = LocalizationUtils.OpenResource(RESOURCE_NAME);
        }

        public bool IsTruncated()
        {
            string tempString;
            return IsTruncated(out tempString);
        }

        /// <summary>
        /// Both config values must hold booleans, or the casts throw. Warning stays empty when the
        /// result is false. For example, a set shadow flag with repositoryCount 0 gives false,
        /// while the same flag with one repository gives the shadow warning.
        /// </summary>
        public bool IsTruncated(out string warning, int repositoryCount)
        {
            warning = string.Empty;

            bool dbTruncated = (bool)dbAdminConfig_["databaseTruncated"];
            bool shadowTruncated = (bool)dbAdminConfig_["shadowTruncated"] && repositoryCount > 0; 
            bool retVal = dbTruncated || shadowTruncated;
            if (retVal)
            {
                // When both are truncated, the combined warning is used whether the database is
                // internal or external.
                if (dbTruncated && shadowTruncated)
                {
                    warning = LocalizationUtils.GetString(resourceManager_, Strings.ExternalDBLogAndShadowWarning);
                }
                else if(dbTruncated)
                {
                    if (externalDB_)
                    {
                        warning = LocalizationUtils.GetString(resourceManager_, Strings.ExternalDBLogWarning);
                    }
                    else
                    {
                        warning = LocalizationUtils.GetString(resourceManager_, Strings.InternalDBLogWarning);
                    }
                }
                else
                {
                    warning = LocalizationUtils.GetString(resourceManager_, Strings.ShadowWarning);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads the server configuration and counts repositories anew on each call.
        /// </summary>
        public bool IsTruncated(out string warning)
        {
            return IsTruncated( out warning, GetRepositoryNumber_());
        }

        /// <summary>
        /// The fileShadowingConfigXml value is cast with "as", so a non-string value is passed on
        /// as null.
        /// </summary>
        private int GetRepositoryNumber_()
        {
            string fileShadowingInfo = serverConfig_["fileShadowingConfigXml"] as string;
            FileShadowingConfiguration fileShadowingConfiguration = new FileShadowingConfiguration(fileShadowingInfo);
            return fileShadowingConfiguration.GetRepositoryCount();
        }

        #region Nested type: Strings

        private abstract class Strings
        {
            public const string InternalDBLogWarning = "InternalDBLogWarning";
            public const string ExternalDBLogWarning = "ExternalDBLogWarning";
            public const string ShadowWarning = "ShadowWarning";
            public const string ExternalDBLogAndShadowWarning = "ExternalDBLogAndShadowWarning";
        }

        #endregion
    }
}
