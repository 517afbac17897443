using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
    /// <summary>
    /// Lists the domain partitions (the DomainPartitionsManager of the configuration,
    /// "domainPartitionsManager") and lets the user create partitions and change the containers
    /// of those that are not built in, through DomainPartitionPropertiesDialog. The edits are made
    /// on a copy of the manager, which replaces the configured one when the dialog closes with OK.
    /// </summary>
    public class DefineDomainPartitionsDialog : Form
    {
        private readonly ISettingsManager settingsManager_;
        private readonly IConfiguration configuration_;
        private readonly IDomainManager domainManager_;
        private readonly DomainTreeLogic treeLogic_;
        private readonly ResourceManager resourceManager_;
        private readonly DomainPartitionsManager manager_;
        private readonly ListBox partitionsList_ = new ListBox();
        private readonly List<string> guids_ = new List<string>();

        public DefineDomainPartitionsDialog(ISettingsManager settingsManager, IConfiguration configuration,
            IDomainManager domainManager, DomainTreeLogic treeLogic)
        {
            settingsManager_ = settingsManager;
            configuration_ = configuration;
            domainManager_ = domainManager;
            treeLogic_ = treeLogic;
            resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
            manager_ = new DomainPartitionsManager(((DomainPartitionsManager)configuration_["domainPartitionsManager"]).ToString());

            Text = LocalizationUtils.GetString(resourceManager_, "DefineDomainPartitionsDialog_Title");
            Icon = ControlUtils.CompanyIcon;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 280);
            partitionsList_.SetBounds(10, 10, 290, 225);
            partitionsList_.DoubleClick += delegate { EditPartition_(); };
            Controls.Add(partitionsList_);
            AddButton_("New", 310, 10, DialogResult.None).Click += delegate { NewPartition_(); };
            AddButton_("Edit", 310, 42, DialogResult.None).Click += delegate { EditPartition_(); };
            AcceptButton = AddButton_("OK", 230, 245, DialogResult.OK);
            CancelButton = AddButton_("Cancel", 310, 245, DialogResult.Cancel);
            FillList_();
        }

        /// <summary>Whether a partition was changed and the configuration holds the new ones.</summary>
        public bool Dirty { get; private set; }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (DialogResult == DialogResult.OK && Dirty)
            {
                try
                {
                    configuration_.AcquireModificationLock();
                    configuration_["domainPartitionsManager"] = manager_;
                }
                finally
                {
                    configuration_.ReleaseModificationLock();
                }
            }
        }

        private void NewPartition_()
        {
            List<uint> containers = new List<uint>();
            List<uint> parents = new List<uint>();
            using (DomainPartitionPropertiesDialog dialog = CreatePartitionDialog_(containers, parents, true))
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    string guid = manager_.AddDomainPartition(dialog.DomainPartitionName);
                    manager_.ResetContainers(guid, containers.ToArray(), parents.ToArray());
                    Dirty = true;
                    FillList_();
                }
            }
        }

        /// <summary>
        /// Built-in partitions are not edited: the user is told so instead.
        /// </summary>
        private void EditPartition_()
        {
            if (partitionsList_.SelectedIndex < 0)
            {
                return;
            }
            string guid = guids_[partitionsList_.SelectedIndex];
            string name = manager_.GetDomainPartitionProperty(guid, "name");
            if (manager_.IsBuiltin(guid))
            {
                MessageBoxUtils.ShowInformation(LocalizationUtils.GetString(resourceManager_, "DefineDomainPartitionsDialog_EditBuiltin", name), Text);
                return;
            }
            using (DomainPartitionPropertiesDialog dialog = CreatePartitionDialog_(manager_.AllowedContainers(guid), new List<uint>(), false))
            {
                dialog.ReadOnlyName = true;
                dialog.DomainPartitionName = name;
                dialog.DomainPartitionGuid = guid;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    manager_.ResetContainers(guid, dialog.AllowedContainers, dialog.AllowedContainersParents);
                    Dirty = true;
                }
            }
        }

        private DomainPartitionPropertiesDialog CreatePartitionDialog_(List<uint> containers, List<uint> parents, bool newPartition)
        {
            DomainPartitionPropertiesDialog dialog = new DomainPartitionPropertiesDialog(settingsManager_, configuration_,
                containers, parents, newPartition, domainManager_, treeLogic_);
            dialog.BackColor = BackColor;
            dialog.Font = Font;
            return dialog;
        }

        private void FillList_()
        {
            partitionsList_.Items.Clear();
            guids_.Clear();
            foreach (string guid in manager_.DomainPartitionsGuids)
            {
                guids_.Add(guid);
                partitionsList_.Items.Add(manager_.GetDomainPartitionProperty(guid, "name"));
            }
        }

        private Button AddButton_(string key, int x, int y, DialogResult result)
        {
            Button button = new Button();
            button.Text = LocalizationUtils.GetString(resourceManager_, "DefineDomainPartitionsDialog_" + key);
            button.DialogResult = result;
            button.SetBounds(x, y, 80, 26);
            Controls.Add(button);
            return button;
        }
    }
}
