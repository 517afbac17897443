using System.Resources;
using System.Windows.Forms;
using System.Xml;

using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;

namespace Caltavex.UI.Common.Licensing
{
    /// <summary>
    /// License helpers of the console.
    /// </summary>
    public static class LicenseUiUtils
    {
        /// <summary>
        /// Saves the license's details (console version, machine fingerprint, trial flag and every
        /// supported feature with its seats and expiry) to an XML file the user chooses, e.g. to
        /// send to support.
        /// </summary>
        public static void ExportLicenseInformation(ILicensingInfo licensingInfo, string assemblyVersion, string machineFingerprint)
        {
            ResourceManager resourceManager = LocalizationUtils.OpenResource("UI.Common.Strings");
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = LocalizationUtils.GetString(resourceManager, "LicenseUiUtils_ExportTitle");
                dialog.Filter = LocalizationUtils.GetString(resourceManager, "LicenseUiUtils_ExportFilter");
                dialog.FileName = "LicenseInformation.xml";
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                using (XmlWriter writer = XmlWriter.Create(dialog.FileName, settings))
                {
                    writer.WriteStartElement("licenseInformation");
                    writer.WriteAttributeString("consoleVersion", assemblyVersion);
                    writer.WriteAttributeString("machineFingerprint", machineFingerprint);
                    writer.WriteAttributeString("trial", licensingInfo.IsTrialLicense.ToString());
                    foreach (string feature in licensingInfo.GetSupportedFeatures())
                    {
                        writer.WriteStartElement("feature");
                        writer.WriteAttributeString("name", feature);
                        writer.WriteAttributeString("enabled", licensingInfo.IsFeatureEnabled(feature).ToString());
                        if (licensingInfo.IsFeatureWithSeats(feature))
                        {
                            writer.WriteAttributeString("seats", licensingInfo.GetFeatureSeatsCount(feature).ToString());
                            writer.WriteAttributeString("activeSeats", licensingInfo.GetFeatureActiveSeatsCount(feature).ToString());
                        }
                        writer.WriteAttributeString("permanent", licensingInfo.IsFeaturePermanent(feature).ToString());
                        if (!licensingInfo.IsFeaturePermanent(feature))
                        {
                            writer.WriteAttributeString("expired", licensingInfo.IsFeatureExpired(feature).ToString());
                            writer.WriteAttributeString("daysLeft", licensingInfo.GetFeatureDaysLeft(feature).ToString());
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
        }
    }
}
