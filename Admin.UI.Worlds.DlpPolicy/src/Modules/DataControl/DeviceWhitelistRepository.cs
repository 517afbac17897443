/*
 * Drives the modal editing of one custom device group that is stored as the single item of a
 * policy definition, plus copy and paste of such groups through the clipboard. Init must run
 * first: it stores the policy manager and definition id and builds the formatter from the reserved
 * device-control policy. ShowDialog either asks for a group type and opens a new-group form, or
 * decodes the existing definition's first item into a CustomGroup and opens the edit form on it.
 * The form's finished handlers save the group and record the outcome in dialogResult_, which
 * ShowDialog then returns. Pasting creates one new definition per clipboard group, renaming
 * clashing names with a suffix.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using Qios.DevSuite.Components;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DeviceControl;
using Caltavex.UI.Common;
using Caltavex.UI.Common.Controls.SecurityPolicy;
using Caltavex.UI.Common.Controls.SecurityPolicy.Utils;
using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Logic;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl.DefinitionItems;
using Caltavex.Utils.Xml;

#endregion

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    public class DeviceWhitelistRepository : IDefintionEditForm, IDisposable
    {
        #region private members

        /// <summary>
        /// Null means ShowDialog creates a new definition; otherwise it is the id of the definition
        /// to load and edit. It is overwritten on every Init call.
        /// </summary>
        private object definitionId_ = null;

        /// <summary>
        /// The definition being built or edited; it is replaced by whatever CreateDef or CommitDef
        /// return, and paste replaces it once per pasted group.
        /// </summary>
        private PolicyDefinition policyDef_;

        private IPolicyManager policyManager_ = null;

        /// <summary>
        /// Appended repeatedly until the name is free, e.g. with "Usb" and "Usb_1" both taken the
        /// pasted group becomes "Usb_1_1".
        /// </summary>
        private const string SUFFIX = "_1";

        private const string WIZARD_POLICY_NAME = "Data Inspection Policy";

        /// <summary>
        /// Value of the Type attribute written on the copied wrapper element and passed as the
        /// filter when reading groups back from the clipboard.
        /// </summary>
        private const string STORAGE_ATTR_TYPE = "StorageControl";

        /// <summary>
        /// Built once in Init from the reserved device-control policy; the edit forms read groups
        /// from it and ShowDialog registers the loaded group in it.
        /// </summary>
        private SecurityPolicyFormatter policyFormatter_ = null;

        private ResourceManager resourceManager_ = null;

        /// <summary>
        /// Owner window for the device-type selection dialog.
        /// </summary>
        private readonly ContainerControl control_;

        /// <summary>
        /// Set by the finished handlers while the edit form is shown modally; ShowDialog returns
        /// this instead of the form's own result.
        /// </summary>
        private DialogResult dialogResult_;

        /// <summary>
        /// Guards the one-time setup in Init and makes Dispose a no-op before Init.
        /// </summary>
        private bool initialized_;

        /// <summary>
        /// Created lazily on the first DisplayContextMenu call and reused afterwards.
        /// </summary>
        private QContextMenu contextMenu_ = null;

        #endregion

        #region Events

        /// <summary>
        /// Raised once per pasted group with the final, possibly suffixed, definition name.
        /// </summary>
        public event NewItemPastedHandler NewItemPasted;

        /// <summary>
        /// Lets the host report its current selection; copy is enabled only when it returns a
        /// group.
        /// </summary>
        public event GetSelectedCustomGroupHandler GetSelectedCustomGroup;

        #endregion

        #region Constructors

        public DeviceWhitelistRepository(ContainerControl control)
        {
            control_ = control;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (!initialized_)
            {
                return;
            }

            if (contextMenu_ != null)
            {
                contextMenu_.Dispose();
            }

            initialized_ = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Manager and id are replaced on every call, but the resources and formatter are loaded
        /// only on the first call, so a later Init with another id keeps the first formatter.
        /// </summary>
        public void Init(IPolicyManager policyManager, object defintionId)
        {
            policyManager_ = policyManager;
            definitionId_ = defintionId;

            if (initialized_)
            {
                return;
            }

            resourceManager_ = LocalizationUtils.OpenResource();

            Caltavex.Common.Policy.DlpPolicy policy = policyManager_.GetReservedPolicy(ReservedPolicyIds.ReservedIds.DeviceControl);

            // The formatter parses the legacy body stored under that body name in the reserved
            // DeviceControl policy.
            policyFormatter_ = new SecurityPolicyFormatter(policy.GetBody("$$$protector").GetLegacyBody());

            initialized_ = true;
        }

        public PolicyDefinition PolicyDef
        {
            get { return policyDef_; }
        }

        /// <summary>
        /// A name clash raised while loading or opening the form is shown as a message and turned
        /// into Cancel; other aborted-operation errors are rethrown.
        /// </summary>
        public DialogResult ShowDialog()
        {
            try
            {
                if (definitionId_ == null)
                {
                    policyDef_ = PolicyDefinition.CreateOfflineDefinition(false);
                    // The return value is ignored here; the result comes from dialogResult_, set
                    // by NewCustomGroupFinished_.
                    NewStorageGroup(WIZARD_POLICY_NAME);
                }
                else
                {
                    policyDef_ = policyManager_.GetDefMetadata(definitionId_);
                    bool done;
                    uint startIndexOfNextChunk;
                    // Only the first chunk is requested and only its first item is used, since the
                    // definition holds the group as its item.
                    IList<DefItem> defItems =
                        policyManager_.GetAllDefItemsFirstChunk(policyDef_, 1, null, out done,
                                                                out startIndexOfNextChunk);
                    DefItem defItem = defItems[0];
                    // The item's public info holds the group XML escaped with XmlEscape when it
                    // was saved, so it is decoded before parsing.
                    var publicInfo = XmlUtils.XmlDecodeValue(defItem.PublicInfo);

                    var doc = new XmlDocument();
                    doc.LoadXml(publicInfo);

                    var selectedGroup = new CustomGroup(doc.DocumentElement);

                    // Registered so EditStorageGroup can find the group by name through the
                    // formatter.
                    policyFormatter_.AddCustomStorageDeviceGroup(selectedGroup);

                    // The old item is dropped; EditCustomGroupFinished_ generates a fresh item
                    // from the edited group before committing.
                    defItem.RemoveFromDefinition();

                    EditStorageGroup(WIZARD_POLICY_NAME, selectedGroup.Name);
                }
            }
            catch (SOperationAbortedException ex)
            {
                if (ex.Error.Equals(Errors.DEFINITION_NAME_ALREADY_USED))
                {
                    MessageBox.Show(LocalizationUtils.GetString(resourceManager_, Strings.DEFINITION_NAME_ALREADY_USED),
                                    LocalizationUtils.GetString(resourceManager_, Strings.DEFINITION_NAME_ALREADY_USED_CAPTION));
                    return DialogResult.Cancel;
                }
                throw;
            }

            return dialogResult_;
        }

        /// <summary>
        /// Validates the name, adds the group as an item of policyDef_, then creates and commits
        /// the definition. Known name and count errors are shown to the user and mapped to Cancel;
        /// other errors propagate.
        /// </summary>
        private DialogResult AddNewCustomGroupAsDefItem_(CustomGroup group, bool checkUniqueName)
        {
            if (policyManager_.IsDefNameUsed(group.Name))
            {
                // Interactive creation passes true and stops on a clash; paste passes false and
                // falls through to renaming with SUFFIX.
                if (checkUniqueName)
                {
                    MessageBox.Show(LocalizationUtils.GetString(resourceManager_, Strings.DEFINITION_NAME_ALREADY_USED, group.Name),
                                    LocalizationUtils.GetString(resourceManager_, Strings.DEFINITION_NAME_ALREADY_USED_CAPTION));
                    return DialogResult.Cancel;
                }
                while (policyManager_.IsDefNameUsed(group.Name))
                    group.Name = group.Name + SUFFIX;
            }

            // Renaming can still produce a name the manager rejects, so validity is checked after
            // uniqueness.
            if (!policyManager_.IsValidDefName(group.Name))
            {
                MessageBox.Show(LocalizationUtils.GetString(resourceManager_, Strings.DEFINITION_NAME_NOT_VALID),
                                LocalizationUtils.GetString(resourceManager_, Strings.DEFINITION_NAME_NOT_VALID_CAPTION));
                return DialogResult.Cancel;
            }

            policyDef_.GenerateDefItem(group.Name, XmlUtils.XmlEscape(group.ToString()), string.Empty);
            policyDef_.Name = group.Name;

            try
            {
                // The created definition returned by the manager is the one committed and kept in
                // policyDef_.
                policyDef_ = policyManager_.CreateDef(policyDef_, false);
                policyManager_.CommitDef(policyDef_, true, true);
            }
            catch (SOperationAbortedException ex)
            {
                switch (ex.Error)
                {
                    case Errors.DEFINITION_NAME_ALREADY_USED:
                        MessageBox.Show(LocalizationUtils.GetString(resourceManager_, Strings.DEFINITION_NAME_ALREADY_USED, policyDef_.Name),
                                        LocalizationUtils.GetString(resourceManager_, Strings.DEFINITION_NAME_ALREADY_USED_CAPTION));
                        return DialogResult.Cancel;
                    case Errors.DEFINITION_NAME_NOT_SPECIFIED:
                    case Errors.DEFINITION_NAME_NOT_VALID:
                        MessageBox.Show(LocalizationUtils.GetString(resourceManager_, Strings.DEFINITION_NAME_NOT_VALID),
                                        LocalizationUtils.GetString(resourceManager_, Strings.DEFINITION_NAME_NOT_VALID_CAPTION));
                        return DialogResult.Cancel;
                    case Errors.TOO_MANY_DEFINITIONS:
                        MessageBoxUtils.ShowError(resourceManager_, Errors.TOO_MANY_DEFINITIONS);
                        return DialogResult.Cancel;
                    default:
                        throw;
                }
            }

            return DialogResult.OK;
        }

        /// <summary>
        /// Returns the form's own result; saving happens in NewCustomGroupFinished_ while the form
        /// is open.
        /// </summary>
        public DialogResult NewStorageGroup(string policyName)
        {
            bool cancelled;
            CustomGroup.GroupTypes groupType = GetNewGroupType_(out cancelled);

            if (cancelled)
            {
                return DialogResult.Cancel;
            }

            // The wizard logic depends on the chosen type, see GetWizardLogic_.
            IAddMembersLogic wizardLogic = GetWizardLogic_(groupType);

            using (var form = new EditCustomGroupForm(SecurityPolicyPanels.DeviceControl, policyManager_, true, wizardLogic, policyName))
            {
                form.Initialize(policyFormatter_, groupType);
                form.BackColor = ControlUtils.CommonBackgroundColor;
                // The finished handler stores the group, and AddDevicesClick_ opens the member
                // wizard when the form asks for it.
                form.EditCustomGroupFinished += NewCustomGroupFinished_;
                form.AddDevicesClick += AddDevicesClick_;

                return form.ShowDialog();
            }
        }

        /// <summary>
        /// cancelled stays true unless the dialog returns OK; on cancel the DeviceClassGroup
        /// default is returned but the caller ignores it.
        /// </summary>
        private CustomGroup.GroupTypes GetNewGroupType_(out bool cancelled)
        {
            cancelled = true;

            var resultType = CustomGroup.GroupTypes.DeviceClassGroup;

            using (var selectDeviceForm = new SelectDeviceType())
            {
                selectDeviceForm.Localize(resourceManager_);
                selectDeviceForm.BackColor = ControlUtils.CommonBackgroundColor;
                selectDeviceForm.ShowMedia = false;
                selectDeviceForm.ShowInTaskbar = false;
                selectDeviceForm.StartPosition = FormStartPosition.CenterScreen;
                if (selectDeviceForm.ShowDialog(control_) == DialogResult.OK)
                {
                    resultType = selectDeviceForm.DeviceType;
                    cancelled = false;
                }
            }

            return resultType;
        }

        /// <summary>
        /// MediaGroup gets AddMediaLogic; every other group type gets AddDeviceLogic for the
        /// DeviceControl panel.
        /// </summary>
        private static IAddMembersLogic GetWizardLogic_(CustomGroup.GroupTypes groupType)
        {
            if (CustomGroup.GroupTypes.MediaGroup != groupType)
            {
                IAddMembersLogic wizardLogic = new AddDeviceLogic(SecurityPolicyPanels.DeviceControl);
                return wizardLogic;
            }
            return new AddMediaLogic();
        }

        /// <summary>
        /// Saves a newly created group with a uniqueness check; a failed save sets e.Cancel so the
        /// form learns the group was not stored.
        /// </summary>
        private void NewCustomGroupFinished_(object sender, EditGroupFormFinishedEventArgs e)
        {
            // Check for cancel
            if (e.IsDialogCanceled)
            {
                dialogResult_ = DialogResult.Cancel;
                return;
            }

            dialogResult_ = AddNewCustomGroupAsDefItem_(e.CustomDeviceGroup, true);

            if (dialogResult_ == DialogResult.Cancel)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Saves an edited group: the definition already exists, so it is only committed, with no
        /// uniqueness check or renaming.
        /// </summary>
        private void EditCustomGroupFinished_(object sender, EditGroupFormFinishedEventArgs e)
        {
            // Check for cancel
            if (e.IsDialogCanceled)
            {
                dialogResult_ = DialogResult.Cancel;
                return;
            }

            dialogResult_ = DialogResult.OK;

            CustomGroup customGroup = e.CustomDeviceGroup;

            // Regenerates the item removed in ShowDialog from the edited group; the definition is
            // renamed to match the group.
            policyDef_.GenerateDefItem(customGroup.Name, XmlUtils.XmlEscape(customGroup.ToString()), string.Empty);
            policyDef_.Name = customGroup.Name;

            try
            {
                // If the commit throws, policyDef_ keeps the uncommitted object, which is why the
                // message below guards against null.
                policyDef_ = policyManager_.CommitDef(policyDef_, true, true);
            }
            catch (SOperationAbortedException ex)
            {
                switch (ex.Error)
                {
                    case Errors.DEFINITION_NAME_ALREADY_USED:
                        MessageBox.Show(LocalizationUtils.GetString(resourceManager_, Strings.DEFINITION_NAME_ALREADY_USED,
                                                                    policyDef_ != null ? policyDef_.Name : ""),
                                        LocalizationUtils.GetString(resourceManager_, Strings.DEFINITION_NAME_ALREADY_USED_CAPTION));
                        dialogResult_ = DialogResult.Cancel;
                        return;
                    case Errors.DEFINITION_NAME_NOT_SPECIFIED:
                    case Errors.DEFINITION_NAME_NOT_VALID:
                        MessageBox.Show(LocalizationUtils.GetString(resourceManager_, Strings.DEFINITION_NAME_NOT_VALID),
                                        LocalizationUtils.GetString(resourceManager_, Strings.DEFINITION_NAME_NOT_VALID_CAPTION));
                        dialogResult_ = DialogResult.Cancel;
                        return;
                    case Errors.TOO_MANY_DEFINITIONS:
                        MessageBoxUtils.ShowError(resourceManager_, Errors.TOO_MANY_DEFINITIONS);
                        return;
                    default:
                        throw;
                }
            }
        }

        /// <summary>
        /// Shows the add-members wizard modally with the form's logic and hands the outcome and the
        /// logic's group back to the form; sender must be an EditCustomGroupForm or the cast
        /// throws.
        /// </summary>
        private static void AddDevicesClick_(object sender, EditGroupFormAddDevicesClickEventArgs e)
        {
            using (var addDevicesForm = new AddMembersWizard())
            {
                addDevicesForm.WizardLogic = e.WizardLogic;

                addDevicesForm.Font = LocalizationUtils.NormalFont;
                addDevicesForm.BackColor = ControlUtils.CommonBackgroundColor;
                addDevicesForm.ShowInTaskbar = false;
                addDevicesForm.StartPosition = FormStartPosition.CenterScreen;

                var formCancelled = addDevicesForm.ShowDialog() == DialogResult.Cancel;

                ((EditCustomGroupForm) sender).WizardFinished(formCancelled, e.WizardLogic.Group);
            }
        }

        /// <summary>
        /// The group must already be registered in the formatter under customGroupName, as
        /// ShowDialog does before calling this.
        /// </summary>
        public void EditStorageGroup(string policyName, string customGroupName)
        {
            var customStorageGroup = policyFormatter_.GetCustomStorageDeviceGroup(customGroupName);
            IAddMembersLogic wizardLogic = GetWizardLogic_(customStorageGroup.Type);
            using (
                var form = new EditCustomGroupForm(
                    SecurityPolicyPanels.DeviceControl, policyManager_, false, wizardLogic, policyName))
            {
                form.Initialize(policyFormatter_, customStorageGroup);
                form.BackColor = ControlUtils.CommonBackgroundColor;
                form.EditCustomGroupFinished += EditCustomGroupFinished_;
                form.AddDevicesClick += AddDevicesClick_;
                form.ShowDialog();
            }
        }

        /// <summary>
        /// The menu is built once, but both items' enabled states are recomputed on every show from
        /// the current selection and clipboard.
        /// </summary>
        public void DisplayContextMenu(Point position)
        {
            if (contextMenu_ == null)
            {
                contextMenu_ = new QContextMenuWrapper();

                contextMenu_.MenuItems.Add(
                    new QMenuItem(LocalizationUtils.GetString(resourceManager_, Strings.COPY_MENU_ITEM),
                                  Strings.COPY_MENU_ITEM));
                contextMenu_.MenuItems.Add(
                    new QMenuItem(LocalizationUtils.GetString(resourceManager_, Strings.PASTE_MENU_ITEM),
                                  Strings.PASTE_MENU_ITEM));

                contextMenu_.MenuItemActivated += MenuItemActivated_;
            }

            contextMenu_.MenuItems[Strings.COPY_MENU_ITEM].Enabled = (GetSelectedCustomGroup_() != null);
            // Paste is enabled when the clipboard holds storage-type groups of either the
            // StorageDeviceGroup or the DeviceClassGroup kind.
            contextMenu_.MenuItems[Strings.PASTE_MENU_ITEM].Enabled =
                WhiteListCommons.IsPasteEnabled("Type", STORAGE_ATTR_TYPE,
                                       CustomGroup.GroupTypes.StorageDeviceGroup) ||
                WhiteListCommons.IsPasteEnabled("Type", STORAGE_ATTR_TYPE,
                                       CustomGroup.GroupTypes.DeviceClassGroup);

            contextMenu_.ShowMenu(position);
        }

        private void MenuItemActivated_(object sender, QMenuEventArgs e)
        {
            switch (e.MenuItem.ItemName)
            {
                case Strings.COPY_MENU_ITEM:
                    {
                        // In order to paste into other policy, we need to wrap the actual
                        // custom group with file version of whitelist.
                        XmlDocument xmlWrapper = new XmlDocument();
                        XmlElement docElement = xmlWrapper.CreateElement("customGroups");
                        XmlUtils.SetAttributeValue(docElement, "Type", STORAGE_ATTR_TYPE, false);
                        
                        xmlWrapper.AppendChild(docElement);

                        try
                        {
                            // Any exception here, e.g. from having no selected group, is swallowed
                            // and the copy does nothing; SetDataObject with true keeps the text on
                            // the clipboard after the application exits.
                            docElement.AppendChild(GetSelectedCustomGroup_().ToXml(xmlWrapper));
                            Clipboard.SetDataObject(xmlWrapper.OuterXml, true);
                        }
                        catch
                        {
                        }

                        break;
                    }
                case Strings.PASTE_MENU_ITEM:
                    {
                        // Pending window messages are processed before switching to the wait
                        // cursor for the paste.
                        Application.DoEvents();
                        Cursor.Current = Cursors.WaitCursor;

                        try
                        {
                            ICollection<CustomGroup> customGroups = WhiteListCommons.ReadGroupsFromClipboard("Type", STORAGE_ATTR_TYPE);
                            if (customGroups.Count > 0)
                            {
                                foreach (var customGroup in customGroups)
                                {
                                    // Each pasted group gets its own new offline definition and is
                                    // renamed on a clash instead of prompting.
                                    policyDef_ = PolicyDefinition.CreateOfflineDefinition(false);
                                    AddNewCustomGroupAsDefItem_(customGroup, false);
                                    if (NewItemPasted != null)
                                    {
                                        NewItemPasted(policyDef_.Name);
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // The cursor is restored even when reading or saving a group throws.
                            Cursor.Current = Cursors.Default;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Returns null when no host has subscribed to GetSelectedCustomGroup.
        /// </summary>
        private CustomGroup GetSelectedCustomGroup_()
        {
            if (GetSelectedCustomGroup != null)
            {
                return GetSelectedCustomGroup();
            }
            return null;
        }

        #endregion

        #region Nested type: GetSelectedCustomGroupHandler

        public delegate CustomGroup GetSelectedCustomGroupHandler();

        #endregion

        #region Nested type: NewItemPastedHandler

        public delegate void NewItemPastedHandler(string newGroupName);

        #endregion

        #region Nested type: Strings

        /// <summary>
        /// Resource keys for the messages, plus the menu item names used both when adding the items
        /// and when looking them up.
        /// </summary>
        private abstract class Strings
        {
            public const string DEFINITION_NAME_NOT_VALID = "QL_InvalidName";
            public const string DEFINITION_NAME_NOT_VALID_CAPTION = "QL_InvalidNameCaption";
            public const string DEFINITION_NAME_ALREADY_USED = "QL_DefinitionNameAlreadyUsed";
            public const string DEFINITION_NAME_ALREADY_USED_CAPTION = "QL_DefinitionNameAlreadyUsedCaption";
            public const string COPY_MENU_ITEM = "COPY";
            public const string PASTE_MENU_ITEM = "PASTE";
        }

        #endregion
    }
}
