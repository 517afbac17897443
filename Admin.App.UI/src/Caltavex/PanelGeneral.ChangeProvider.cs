using System;
using System.Windows.Forms;
using Caltavex.Common.Domain;
using Caltavex.Protector.Admin.App.UI.Administration;

namespace Caltavex.Protector.Admin.App.UI
{
    public partial class PanelGeneral
    {
        /// <summary>
        /// Opens the directory provider dialog on the stored provider; the server validates the
        /// new provider before the dialog closes. An accepted change is written to the
        /// configuration and marks the page dirty and the provider changed.
        /// </summary>
        private void OnChangeProviderClick_(object sender, EventArgs e)
        {
            using (ChangeDomainDialog dialog = new ChangeDomainDialog())
            {
                dialog.Localize();
                dialog.Font = Font;
                dialog.BackColor = BackColor;
                dialog.Config = new DirectoryProviderConfig((string)configuration_["directoryProviderXml"], tracer_);
                dialog.ValidationFunction = settingsManager_.ValidateDirectoryProvider;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                DirectoryProviderConfig config = dialog.Config;
                try
                {
                    configuration_.AcquireModificationLock();
                    configuration_["directoryProviderXml"] = config.ToString();
                }
                finally
                {
                    configuration_.ReleaseModificationLock();
                }
                SetDomainTypeAndName_(config);
                DomainProviderChanged = true;
                Dirty = true;
            }
        }
    }
}
