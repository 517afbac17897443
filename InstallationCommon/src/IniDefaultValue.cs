/*
 * Supplies default install settings. The branded names for the database prefix, IIS web site,
 * virtual directories and application pools are computed once, when the class is first used. Fixed
 * MySQL and IIS port numbers sit beside them.
 */
#region

using Caltavex.Utils.Resources;

#endregion

namespace Caltavex
{
    public static class IniDefaultValue
    {
        public static readonly string DatabasePrefix = BrandingUtils.GetText("PRODUCT_NAME");
        public static readonly string IISWebsiteName = BrandingUtils.BrandText("$$IIS_WEB_PREFIX$$ Web Site");
        public static readonly string IISVDConsoleName = BrandingUtils.BrandText(BrandingUtils.BrandingConstants.IIS_CONSOLE_APPLICATION_NAME);
        public static readonly string IISVDClientName = BrandingUtils.BrandText(BrandingUtils.BrandingConstants.IIS_CLIENT_APPLICATION_NAME);
        /// <summary>
        /// Spaces are stripped from the branded pool names, so the result has none even if the
        /// brand text contains spaces. The two older pool names below are not stripped.
        /// </summary>
        public static readonly string IISAppPoolName = BrandingUtils.BrandText("$$IIS_WEB_PREFIX$$AppPool")
            .Replace(" ", "");
        public static readonly string IISAppPoolNameWS = BrandingUtils.BrandText("$$IIS_WEB_PREFIX$$AppPoolWS")
            .Replace(" ", "");
        public static readonly string OldIISAppPoolName = BrandingUtils.BrandText("CaltavexProtectorAppPool");
        public static readonly string OldIISAppPoolNameWS = BrandingUtils.BrandText("CaltavexProtectorAppPoolWS");

        public const uint MYSQL_DATABASE_PORT = 3306;
        public const int IIS_WEB_SITE_TCP_PORT = 80;
        public const int IIS_WEB_SITE_SSL_PORT = 443;
    }
}
