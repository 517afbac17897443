/*
 * Edits a group of destination values for one channel through a dialog, with a nested subclass per
 * channel deciding how typed text is classified, stored and displayed. Create picks the subclass.
 * Init must then run before the dialog is shown: it binds a four-column table to the grid and
 * loads an existing definition when given an ID. Each value gets a type number from
 * IdentifyDefinitionType_ and a localized type name, and SetTextToStore_ and GetTextToDisplay_
 * convert between shown and stored text. Cell edits are reclassified after a half-second pause or
 * on leaving the cell, and OK validates the name, then creates and commits the definition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Xceed.Grid;
using Xceed.Grid.Editors;
using Xceed.Editors;

using Syncfusion.Windows.Forms.Tools;

using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Controls;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;

using Destinations = Caltavex.Common.InspectorEntities;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl.DefinitionItems;
using DataRow = Xceed.Grid.DataRow;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    /// <summary>
    /// Base of the per-channel dialogs. Subclasses supply type detection, the type enum, compare
    /// modes and the text conversions, while this class owns the grid, the buttons and the commit
    /// sequence.
    /// </summary>
    public abstract class DestinationGroupPropsForm : Form, IDefintionEditForm
    {
        #region Constants

        /// <summary>
        /// Patterns for classifying entered values. When IsMatch finds REGEX in a value, the value
        /// is a raw regular expression; subclasses drop its first six characters before storing and
        /// put them back for display, so "REGEX:a.*" is stored as "a.*".
        /// </summary>
        protected static class RegEx
        {
            public const string REGEX = "REGEX:";
            public const string CONTAINS_AT = "@";
            public const string IP_ADRESS_REGEX = @"\b(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\b";
            /// <summary>
            /// Matches a leading backslash, then any number of segments that each start with a
            /// backslash and hold letters, digits, underscores, spaces or dots, then an optional
            /// trailing backslash. "\\srv\q" matches; a value holding a colon or a forward slash
            /// does not.
            /// </summary>
            public const string UNCPath = @"^\\(\\[\w \.\d]+)*(\\)?$";
        }

        /// <summary>
        /// Resource keys read through resourceManager_. The entries holding {0} are formatted with
        /// the runtime subclass name, so each channel form reads its own keys, e.g.
        /// MailDestinationGroupForm_MessageBoxText.
        /// </summary>
        private static class Strings
        {
            public const string WINDOWS_TITLE = "QL_WindowTitle";
            public const string SECOND_COLUMN = "QL_TypeColumnText";
            public const string NAME_ALREADY_USED = "QL_DefinitionNameAlreadyUsed";
            public const string NAME_ALREADY_USED_CAPTION = "QL_DefinitionNameAlreadyUsedCaption";
            public const string NAME_NOT_VALID = "QL_InvalidName";
            public const string NAME_NOT_VALID_CAPTION = "QL_InvalidNameCaption";
            public const string ADD_BUTTON = "QL_AddButtonText";
            public const string EDIT_BUTTON = "QL_EditButtonText";
            public const string DELETE_BUTTON = "QL_DeleteButtonText";
            public const string VALIDATE_BUTTON = "QL_ValidateButtonText";
            public const string GROUP_NAME = "QL_DefinitionName";
            public const string MEMBERS_TITLE = "QL_MembersTitle";
            public const string DESCRIPTION = "QL_DefinitionDesc";
            public const string MODIFICATION_TIME = "QL_DefinitionModificationTime";
            public const string NOT_SAVED = "QL_NotSaved";
            public const string OK = "OK";
            public const string CANCEL = "Cancel";
            public const string UNTITLED = "UntitledStr";
            public const string VALIDATION_ERROR_TITLE = "QL_ValidationErrorTitle";
            public const string VALIDATION_ERROR_TEXT = "QL_ValidationErrorText";
            public const string MESSAGE_BOX_HEADER = "{0}_MessageBoxHeader";
            public const string MESSAGE_BOX_TEXT = "{0}_MessageBoxText";
            public const string MORE_INFO_LINK = "{0}_MoreInfoLink";
            public const string DEFINITION_EXPLANATION = "{0}_DefinitionExplanation";
        }

        /// <summary>
        /// Positions of the columns in dataTable_ and the grid, matching the order in which
        /// Localize_ adds them. Only DEFINITION_VALUE stays editable: Init makes PUBLIC_INFO_STRING
        /// read-only and hides the last two.
        /// </summary>
        private static class Columns
        {
            public const int DEFINITION_VALUE = 0;
            public const int PUBLIC_INFO_STRING = 1;
            public const int PUBLIC_INFO_VALUE = 2;
            public const int DEF_ITEM = 3;
        }

        #endregion Constants

        /// <summary>
        /// Result of CommitDefinitionChanges_. buttonOK_Click_ turns it into either closing the
        /// dialog or a message that leaves the dialog open.
        /// </summary>
        private enum CommitReturnCode
        {
            CommitSucces,
            NotValidName,
            NameAlreadyUsed,
            AccessDenied,
        }

        #region Ctor

        #region Timer
        /// <summary>
        /// Pause after the last change in a grid cell before the type columns are refreshed. Each
        /// change restarts the timer, so a burst of typing causes one refresh.
        /// </summary>
        const int SELECTION_TIMER_INTERVAL_MILLISECOND = 500;
        System.Windows.Forms.Timer timerSelection_;
        #endregion

        /// <summary>
        /// Create the proper instance of domain form
        /// </summary>
        public static DestinationGroupPropsForm Create(Channels channel)
        {
            // Null comes back for File, Clipboard, Screenshot and any unlisted channel, so callers
            // must check the result. Mail and Webmail share one form, which passes Channels.Mail
            // to the base, so a Webmail dialog uses the Mail title and help topics.
            switch(channel)
            {
                case Channels.File:
                case Channels.Clipboard:
                case Channels.Screenshot:
                    return null;

                case Channels.Mail:
                case Channels.Webmail:
                    return new MailDestinationGroupForm();

                case Channels.Web:
                    return new WebDestinationGroupForm();

                case Channels.FTP:
                    return new FtpDestinationGroupForm();

                case Channels.Printer:
                    return new NetworkPrinterDestinationGroupForm();

                case Channels.NetworkShare:
                    return new NetworkShareDestinationGroupForm();

                default:
                    return null;
            }
        }
        
        // definition manager
        private IPolicyManager policyManager_;
        // definition including metadata
        private PolicyDefinition policyDefinition_;

        private ResourceManager resourceManager_;
        /// <summary>
        /// Backing table of the grid. It has no columns until Localize_ adds them during Init.
        /// </summary>
        private readonly DataTable dataTable_;
        /// <summary>
        /// Latest text of the cell being edited. The editor callback, LeavingEdit and Escape write
        /// it, and updateGridValues_ reads it to re-derive the row's type.
        /// </summary>
        private string currentText_;
        private Channels channel_;

        /// <summary>
        /// C'tor
        /// </summary>
        protected DestinationGroupPropsForm(Channels channel)
        {
            // dataTable_ is readonly, so it is created here; channel_ is kept for Init, which
            // builds the help topics and the title from it.
            dataTable_ = new DataTable();

            InitializeComponent();
            channel_ = channel;
        }

        /// <summary>
        /// Initializes the form
        /// </summary>
        public void Init(IPolicyManager pm, Object definitionID)
        {
            // Save the policy manager
            policyManager_ = pm;

            // Localize the strings
            Localize_();

            // attach the grid to the data table
            grid_.DataSource = dataTable_;

            // The grid columns indexed here come from the table columns Localize_ added, through
            // the DataSource binding just above, so these lines must stay after both calls.
            grid_.Columns[Columns.PUBLIC_INFO_STRING].ReadOnly = true;

            // set data column visibility to false
            grid_.Columns[Columns.PUBLIC_INFO_VALUE].Visible = false;
            grid_.Columns[Columns.DEF_ITEM].Visible = false;

            // update the columns' width
            ResizeGridColumns_(grid_, null);

            // the add button is enabled only when text is entered to the definition value box
            UpdateAddButton_(null, EventArgs.Empty);

            // set the grid's style
            ControlUtils.SetGridStyle(grid_);
            // Lets the user move between cells, which is how the first cell's editor is reached
            // besides the Edit button.
            grid_.AllowCellNavigation = true;

            // The default state of the edit & delete buttons is disabled - because we don't have a selected item
            buttonEdit_.Enabled = false;
            buttonDelete_.Enabled = false;
            // Edit and Delete stay off until grid_CurrentRowChanged_ reports a current row.
            buttonOK_.Enabled = true;

            // set help topic for the help buttons
            buttonHelp_.HelpTopic = HelpTopics.PolicyWorld.InspectorPolicy.EditChannelPrefix + channel_.ToString();
            lnkHelp_.HelpTopic = HelpTopics.PolicyWorld.InspectorPolicy.DestinationListMoreInfo + channel_.ToString();

            //
            // verify button
            //
            buttonValidate.Enabled = false;
            // Only subclasses overriding CanExecuteItems_ show this button; of the forms here,
            // that is the network share form.
            buttonValidate.Visible = CanExecuteItems_;

            //
            // Make the buttons have the same width
            //
            LayoutXPButton.SetButtonsWidthToMax(new LayoutXPButton[] { buttonOK_, buttonCancel_ });
            LayoutXPButton.SetButtonsWidthToMax(new LayoutXPButton[] { buttonAdd_, buttonEdit_, buttonDelete_, buttonValidate });

            // associate the form with the 'new' virgin definition - or an existing one
            AttachDefinition_(definitionID);

            // form title
            string actualName = definitionID == null ? LocalizationUtils.GetString(resourceManager_, Strings.UNTITLED) : policyDefinition_.Name;
            // The title template takes the localized channel name and either the loaded
            // definition's name or the untitled string when no ID was given.
            Text = string.Format(LocalizationUtils.GetString(resourceManager_, Strings.WINDOWS_TITLE),
                LocalizationUtils.GetString<Channels>(resourceManager_, channel_),
                actualName);

            // The timer is added to components, so Dispose releases it with them. The cell
            // handlers that stop and start timerSelection_ depend on this assignment, so cells
            // must not be edited before Init completes.
            timerSelection_ = new System.Windows.Forms.Timer(components);
            timerSelection_.Interval = SELECTION_TIMER_INTERVAL_MILLISECOND;
            timerSelection_.Tick += new EventHandler(timerSelectionValidate_);
        }

        /// <summary>
        /// Holds whatever the policy manager last returned. After a successful OK it is the
        /// committed definition; before that it is the offline or loaded one.
        /// </summary>
        public PolicyDefinition PolicyDef
        {
            get { return policyDefinition_; }
        }

        #endregion Ctor


        #region Dsetrutcors

        /// <summary>
        /// Releases the designer components, including the selection timer that Init added to them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Descrutcors


        #region Policy-specific Abstracts

        /// <summary>
        /// Attempts to identify the definition value type, either domain or ip address
        /// </summary>
        /// <param name="definitionVal">Definition value</param>
        /// <param name="enumVal">Value from the correlated type enum</param>
        /// <returns>True if identified the type, false otherwise</returns>
        protected abstract bool IdentifyDefinitionType_(string definitionVal, out int enumVal);

        /// <summary>
        /// Enum whose member names form the resource keys "QL_TYPE_" plus the name; a type number
        /// naming RegularExpression, for example, is shown through QL_TYPE_RegularExpression.
        /// </summary>
        protected abstract Type EnumType_ { get; }

        /// <summary>
        /// Maps a type number to the comparison mode set on each generated or updated DefItem.
        /// </summary>
        protected abstract CompareModes GetCompareMode_(int value);

        #endregion Abstracts


        #region NonPolicy-specific methods

        /// <summary>
        /// False by default, which hides the Validate button in Init.
        /// </summary>
        protected virtual bool CanExecuteItems_
        {
            get { return false; }
        }

        /// <summary>
        /// Decides per row whether Validate is enabled; the default never enables it.
        /// </summary>
        protected virtual bool CanExecuteItem_(string itemValue)
        {
            return false;
        }

        /// <summary>
        /// Runs the Validate action on a displayed value; the default does nothing.
        /// </summary>
        protected virtual void ExecuteItem_(string itemValue)
        {
        }

        /// <summary>
        /// Turns a stored item value back into the text shown in the grid; called for items loaded
        /// from an existing definition. The default returns the value unchanged.
        /// </summary>
        protected virtual string GetTextToDisplay_(string itemValue, int enumVal)
        {
            return itemValue;
        }

        /// <summary>
        /// Inverse of GetTextToDisplay_, applied whenever a DefItem is generated or updated. The
        /// table keeps the displayed text and the item keeps the stored text.
        /// </summary>
        protected virtual string SetTextToStore_(string itemValue, int enumVal)
        {
            return itemValue;
        }

        /// <summary>
        /// Resource key for the first column header; the network share form replaces it.
        /// </summary>
        protected virtual string FirstColumnText_
        { get { return "QL_AddressColumnText"; } }

        #endregion NonPolicy-specific methods

        /// <summary>
        /// Initializes the strings of the window.
        /// </summary>
        private void Localize_()
        {
            // Strings come from the resource set named after this assembly plus ".Strings".
            resourceManager_ = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");

            Font = LocalizationUtils.NormalFont;

            // main table
            dataTable_.Columns.Add(LocalizationUtils.GetString(resourceManager_, FirstColumnText_));
            // The first two headers are localized. The last two columns have fixed names and
            // types: int for the type number and DefItem for the linked definition item.
            dataTable_.Columns.Add(LocalizationUtils.GetString(resourceManager_, Strings.SECOND_COLUMN));
            // data from quick lists, not visible
            dataTable_.Columns.Add("TypeId", typeof(int));
            // save hidden def item for manual mode
            dataTable_.Columns.Add("DefItem", typeof(DefItem));

            // edit text boxes

            labelDestinationName_.Text = LocalizationUtils.GetString(resourceManager_, Strings.GROUP_NAME);
            labelDestinationDesc_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DESCRIPTION);
            labelModTime_.Text = LocalizationUtils.GetString(resourceManager_, Strings.MODIFICATION_TIME);
            // The key is built from the runtime type name, so the FTP form reads
            // FtpDestinationGroupForm_DefinitionExplanation even though it inherits all of the web
            // form's behavior.
            labelDestinationExplain_.Text = LocalizationUtils.GetString(resourceManager_, string.Format(Strings.DEFINITION_EXPLANATION, GetType().Name));

            // buttons
            buttonAdd_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ADD_BUTTON);
            buttonEdit_.Text = LocalizationUtils.GetString(resourceManager_, Strings.EDIT_BUTTON);
            buttonDelete_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DELETE_BUTTON);
            buttonValidate.Text = LocalizationUtils.GetString(resourceManager_, Strings.VALIDATE_BUTTON);

            // Grid title
            gridTitle_.Caption = LocalizationUtils.GetString(resourceManager_, Strings.MEMBERS_TITLE);

            // bottom buttons
            buttonCancel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.CANCEL);
            buttonOK_.Text = LocalizationUtils.GetString(resourceManager_, Strings.OK);

            // help link
            lnkHelp_.Text = LocalizationUtils.GetString(resourceManager_, string.Format(Strings.MORE_INFO_LINK, GetType().Name));

            Icon = ControlUtils.CompanyIcon;
        }

        /// <summary>
        /// Gets a custom dialog result
        /// </summary>
        DialogResult IDefintionEditForm.ShowDialog()
        {
            // Explicit implementation that forwards to Form.ShowDialog, so callers holding the
            // interface get the same modal dialog.
            return ShowDialog();
        }

        #region Event Handlers

        /// <summary>
        /// Occurs when the "OK" button gets clicked. Try committing the definition
        /// </summary>
        private void buttonOK_Click_(object sender, EventArgs e)
        {
            // Only success closes the dialog with OK. Every other result shows its message and
            // returns, leaving the user's entries in place for another try. Errors that
            // CommitDefinitionChanges_ rethrows leave this handler uncaught.
            switch (CommitDefinitionChanges_())
            {
                case CommitReturnCode.CommitSucces:
                    DialogResult = DialogResult.OK;
                    Close();
                    break;

                case CommitReturnCode.NameAlreadyUsed:
                    MessageBox.Show(LocalizationUtils.GetString(resourceManager_, Strings.NAME_ALREADY_USED),
                        LocalizationUtils.GetString(resourceManager_, Strings.NAME_ALREADY_USED_CAPTION));

                    break;

                case CommitReturnCode.NotValidName:
                    MessageBox.Show(LocalizationUtils.GetString(resourceManager_, Strings.NAME_NOT_VALID),
                        LocalizationUtils.GetString(resourceManager_, Strings.NAME_NOT_VALID_CAPTION));

                    break;

                case CommitReturnCode.AccessDenied:
                    MessageBoxUtils.ShowError(resourceManager_, Errors.AccessDenied);
                    break;
            }
        }

        /// <summary>
        /// Updates the 'Add' button state
        /// </summary>
        private void UpdateAddButton_(object sender, EventArgs e)
        {
            // Wired to RawTextChanged and also called once from Init to set the starting state.
            buttonAdd_.Enabled = (textBoxNewValue_.TextBoxArea.Text != string.Empty);
        }

        /// <summary>
        /// Resize the grid's columns' width to fit the size
        /// </summary>
        private void ResizeGridColumns_(Object sender, EventArgs e)
        {
            // Init passes grid_ as the sender, so the cast holds there as well as for the Resize
            // event.
            GridControl grid = (GridControl)sender;

            int width = grid.DisplayRectangle.Width;
            // The Resize handler is wired in InitializeComponent, before Init binds the data
            // source, so it can run while the grid has no columns.
            if (grid_.Columns.Count <= 0)
                return;

            // With a 544-pixel display width, the value column gets 544 * 2 / 3 = 362 and the type
            // column gets the remaining 182; the hidden columns are not sized.
            grid.Columns[Columns.DEFINITION_VALUE].Width = width * 2 / 3;
            grid.Columns[Columns.PUBLIC_INFO_STRING].Width = width - grid.Columns[Columns.DEFINITION_VALUE].Width;
        }

        /// <summary>
        /// Occurs when a key is pressed in the new value box; Enter adds the value
        /// </summary>
        private void textBoxNewValue__TextBoxArea_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter adds the value only when the Add button is enabled, that is, when the box is
            // not empty.
            if (e.KeyChar == '\r' && buttonAdd_.Enabled)
            {
                buttonAdd_Click_(null, null);
            }
        }


        #endregion Event Handlers

        #region Methods concerning rows and cells

        /// <summary>
        /// Fill the cells with the given values
        /// </summary>
        /// <param name="cells">The cells to fill</param>
        /// <param name="vals">The values to fill the "cells" with</param>
        static private void FillCellValue_(Xceed.Grid.Collections.CellList cells, IList<object> vals)
        {
            // Copies by position, so vals[i] lands in column i; vals must not hold more entries
            // than the row has cells.
            for (int i = 0; i < vals.Count; i++)
                cells[i].Value = vals[i];
        }

        private void AddRowToDataTable_(IList<object> vals)
        {
            // The row is added through the grid, which is bound to dataTable_. Between BeginEdit
            // and EndEdit the values are filled in and the first cell gets an expanding text
            // editor that reports changes to OnCellTextChanged_, plus LeavingEdit and KeyUp
            // handlers. Only that cell takes part in the edit checks.
            DataRow dataRow = grid_.DataRows.AddNew();
            dataRow.Height = 20;
            dataRow.BeginEdit();
            //fill first (editable) cell with 'value'
            FillCellValue_(dataRow.Cells, vals);
            WinTextBox editor = new WinTextBox();
            dataRow.Cells[0].CellEditorManager = new ExpansionTextEditor(editor, OnCellTextChanged_);
            dataRow.Cells[0].LeavingEdit += new LeavingEditEventHandler(DestinationGroupPropsForm_LeavingEdit_);
            dataRow.Cells[0].KeyUp += new KeyEventHandler(DestinationGroupPropsForm_KeyUp_);
            dataRow.EndEdit();
        }

        private void DestinationGroupPropsForm_KeyUp_(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Escape takes the cell's stored value back into currentText_ and refreshes the
                // type columns from it, so a type shown for abandoned text is undone.
                currentText_ = grid_.CurrentCell.Value.ToString();
                updateGridValues_();
            }
        }

        private void DestinationGroupPropsForm_LeavingEdit_(object sender, EventArgs e)
        {
            // Stopping the pending countdown first keeps a later tick from refreshing after this
            // check. For an invalid value, CheckValidity_ has already shown its message;
            // cancelling keeps the user in the cell, and resetting currentText_ to the stored
            // value makes the refresh below keep the old type. A valid value leaves currentText_
            // as last typed.
            timerSelection_.Stop();
            int valInEnum;
            LeavingEditEventArgs evnt = (LeavingEditEventArgs)e;
            if (!CheckValidity_(Convert.ToString(evnt.NewValue), out valInEnum))
            {
                // block the exit from edit mode
                evnt.Cancel = true;

                // restore old value in currentText_ (which will be used in OnCellTextChanged_)
                currentText_ = Convert.ToString(grid_.CurrentCell.ParentRow.Cells[0].Value);
            }

            updateGridValues_();
        }

        private void OnCellTextChanged_(object sender, EventArgs e)
        {
            // Stop followed by Start restarts the countdown, so the tick comes 500 ms after the
            // last change rather than the first.
            timerSelection_.Stop();
            currentText_ = ((Xceed.Editors.TextBoxArea)sender).Text;
            timerSelection_.Start();
        }

        private void timerSelectionValidate_(object sender, EventArgs e)
        {
            // Stopping makes the timer fire once per burst of typing.
            timerSelection_.Stop();
            updateGridValues_();
        }

        private void updateGridValues_()
        {
            // Works on the current cell's row and re-derives the type name and number from
            // currentText_. The result of IdentifyDefinitionType_ is not checked here, so a value
            // the subclass rejects still shows the type left in enumVal, e.g. Name for a bare
            // printer name.
            Cell current = grid_.CurrentCell;

            int valInEnum;
            IdentifyDefinitionType_(currentText_, out valInEnum);
            string val = LocalizationUtils.GetString(resourceManager_, "QL_TYPE_" + Enum.GetName(EnumType_, valInEnum));

            current.ParentRow.Cells[1].Value = val; // update string version
            current.ParentRow.Cells[2].Value = valInEnum; // update enum

            // A loaded definition's rows already hold their DefItems, which are updated in place
            // with the stored text, the type number as a string and the compare mode. Rows of a
            // new definition hold no item yet; FillPolicyDefinition_ generates them at commit.
            if (newDefinionMode_ == false)
            {
                DefItem di = (DefItem)current.ParentRow.Cells[3].Value;
                di.Value = SetTextToStore_(currentText_, valInEnum);
                di.PublicInfo = valInEnum.ToString();
                di.ComparisonMode = GetCompareMode_(valInEnum);
            }

            // validate
            buttonValidate.Enabled = CanExecuteItem_(currentText_);
        }

        /// <summary>
        /// Returns the subclass result and, on failure, shows that subclass's error, whose keys are
        /// built from the runtime type name; callers decide what to block. The mail and web forms
        /// always succeed, while the printer and share forms fail for values that stay Name.
        /// </summary>
        private bool CheckValidity_(string text, out int valInEnum)
        {
            bool retVal = IdentifyDefinitionType_(text, out valInEnum);

            if (retVal == false)
            {
                MessageBoxUtils.ShowError(LocalizationUtils.GetString(resourceManager_,
                    String.Format(Strings.MESSAGE_BOX_TEXT, GetType().Name)),
                    LocalizationUtils.GetString(resourceManager_, String.Format(Strings.MESSAGE_BOX_HEADER, GetType().Name)));
            }
            return retVal;
        }

        #endregion Methods concerning rows and cells

        /// <summary>
        /// Occurs when the 'Add' button is clicked
        /// </summary>
        private void buttonAdd_Click_(object sender, EventArgs e)
        {
            // The four slots follow the Columns order. Invalid text returns early and stays in the
            // box so it can be corrected.
            object[] val = new object[4];

            // Save the typed value
            val[Columns.DEFINITION_VALUE] = textBoxNewValue_.TextBoxArea.Text;

            int valInEnum;
            if (!CheckValidity_(textBoxNewValue_.TextBoxArea.Text, out valInEnum))
                return;

            // The localized type name is looked up with the same "QL_TYPE_" key scheme as
            // updateGridValues_.
            String valueType = LocalizationUtils.GetString(resourceManager_, "QL_TYPE_" + Enum.GetName(EnumType_, valInEnum));

            val[Columns.PUBLIC_INFO_STRING] = valueType;
            val[Columns.PUBLIC_INFO_VALUE] = valInEnum;

            //save the definition-item only in edit mode, when definition is not new
            if (newDefinionMode_ == false)
            {
                // For a loaded definition the item is generated at once, with the stored text, the
                // type number as its public info string and an empty third argument. In the web
                // form, "REGEX:a.*" gives stored text "a.*" and the RegularExpression number.
                DefItem newDefItem = policyDefinition_.GenerateDefItem(SetTextToStore_((string)val[Columns.DEFINITION_VALUE], valInEnum), val[Columns.PUBLIC_INFO_VALUE].ToString(), string.Empty);
                newDefItem.ComparisonMode = GetCompareMode_(valInEnum);
                // save the definition item
                val[Columns.DEF_ITEM] = newDefItem;
            }

            AddRowToDataTable_(val);

            // clear the new value
            textBoxNewValue_.TextBoxArea.Text = string.Empty;
        }

        private void buttonEdit_Click_(object sender, EventArgs e)
        {
            // With no current row there is nothing to edit.
            if (grid_.CurrentRow == null)
            {
                return;
            }

            DataRow row = (DataRow)grid_.CurrentRow;
            // Entering edit on the first cell starts the same editor, timer and LeavingEdit checks
            // as clicking into it.
            row.Cells[0].EnterEdit();
        }

        private void buttonDelete_Click_(object sender, EventArgs e)
        {
            // Rows are collected first and removed in a second loop, so SelectedRows is not
            // changed while it is being enumerated. For a loaded definition each row's DefItem is
            // removed from the definition as well.
            if (grid_.SelectedRows == null)
            {
                return;
            }

            List<Row> rowsToDelete = new List<Row>();

            foreach (DataRow row in grid_.SelectedRows)
            {
                if (newDefinionMode_ == false)
                {
                    DefItem di = (DefItem)row.Cells[Columns.DEF_ITEM].Value;
                    di.RemoveFromDefinition();
                }
                rowsToDelete.Add(row);
            }
            foreach (Row row in rowsToDelete)
            {
                row.Remove();
            }
        }

        private void buttonValidate_Click(object sender, EventArgs e)
        {
            // Runs the subclass action on the current row's displayed value.
            if (grid_.CurrentRow == null)
            {
                return;
            }

            DataRow row = (DataRow)grid_.CurrentRow;
            ExecuteItem_(row.Cells[0].Value.ToString());
        }

        /// <summary>
        /// Occurs when changing the current row
        /// </summary>
        private void grid_CurrentRowChanged_(object sender, EventArgs e)
        {
            // Edit and Delete follow whether a row is current; Validate also needs CanExecuteItem_
            // to accept that row's value.
            if (grid_.CurrentRow != null)
            {
                buttonEdit_.Enabled = true;
                buttonDelete_.Enabled = true;

                DataRow row = (DataRow)grid_.CurrentRow;
                buttonValidate.Enabled = CanExecuteItem_(row.Cells[0].Value.ToString());
            }
            else
            {
                buttonEdit_.Enabled = false;
                buttonDelete_.Enabled = false;
                buttonValidate.Enabled = false;
            }
        }

        #region Definition Manager

        private void AttachDefinition_(Object definitionID)
        {
            // create a newly minted definition
            if (definitionID == null)
            {
                // The offline definition becomes known to the policy manager only when
                // CommitDefinitionChanges_ calls CreateDef; until then the modification label
                // shows the not-saved text and newDefinionMode_ stays true.
                policyDefinition_ = PolicyDefinition.CreateOfflineDefinition(false);
                labelModTimeValue_.Text = LocalizationUtils.GetString(resourceManager_, Strings.NOT_SAVED);
            }
            // load an existing definition
            else
            {
                // From here on, each row carries its DefItem, and adds, edits and deletes change
                // those items directly.
                newDefinionMode_ = false;
                dataTable_.Clear();

                policyDefinition_ = policyManager_.GetDefMetadata(definitionID, null);
                textboxDestinationName_.TextBoxArea.Text = policyDefinition_.Name;
                textBoxDestinationDesc_.TextBoxArea.Text = policyDefinition_.Description;
                // A read-only definition locks its name and description boxes; the member grid
                // stays editable.
                if (policyDefinition_.ReadOnly)
                {
                    textboxDestinationName_.Enabled = false;
                    textBoxDestinationDesc_.Enabled = false;
                }
                // LastSaved is converted to local time and formatted for the current culture.
                labelModTimeValue_.Text = policyDefinition_.LastSaved.ToLocalTime().ToString(CultureInfo.CurrentCulture);


                // fill in the datatable
                bool cutoff;
                uint cursor;
                uint INITIAL_GET_SIZE = 50000;
                // Loads the items with a single first-chunk request sized 50000 and adds one row
                // per returned item.
                ICollection<DefItem> col = policyManager_.GetAllDefItemsFirstChunk(policyDefinition_, INITIAL_GET_SIZE, null, out cutoff, out cursor);
                foreach (DefItem item in col)
                {
                    // PublicInfo holds the type number as text; Convert.ToInt32 turns it back into
                    // the enum value used for the type name and by GetTextToDisplay_.
                    String valueType = LocalizationUtils.GetString(resourceManager_, "QL_TYPE_" + Enum.GetName(EnumType_, Convert.ToInt32(item.PublicInfo)));

                    object[] val = new object[4];
                    // In the web form, the stored "^([\w]+\:\/\/[^\/]*)?abc(.*)$" is displayed as
                    // "abc".
                    val[Columns.DEFINITION_VALUE] = GetTextToDisplay_(item.Value, Convert.ToInt32(item.PublicInfo));
                    val[Columns.PUBLIC_INFO_STRING] = valueType;
                    val[Columns.PUBLIC_INFO_VALUE] = item.PublicInfo;
                    val[Columns.DEF_ITEM] = item;

                    AddRowToDataTable_(val);
                }
            }
        }

        /// <summary>
        /// True while the definition exists only offline. AttachDefinition_ clears it for loaded
        /// definitions, and the commit clears it after CreateDef. It decides whether rows carry
        /// DefItems and whether a commit must create the definition first.
        /// </summary>
        private bool newDefinionMode_ = true;

        /// <summary>
        /// Checks run in order: empty name, IsValidDefName, then IsDefNameUsed, and the policy
        /// manager is called only after all of them pass. A new definition may not reuse any used
        /// name.
        /// </summary>
        private CommitReturnCode CommitDefinitionChanges_()
        {
            // first preliminarily check the definition has a valid name
            if (textboxDestinationName_.TextBoxArea.Text.Length == 0)
            {
                return CommitReturnCode.NotValidName;
            }

            // check that the name doesn't contain illegal characters
            if (policyManager_.IsValidDefName(textboxDestinationName_.TextBoxArea.Text) == false)
            {
                return CommitReturnCode.NotValidName;
            }
            if (policyManager_.IsDefNameUsed(textboxDestinationName_.TextBoxArea.Text))
            {
                if (newDefinionMode_)
                {
                    return CommitReturnCode.NameAlreadyUsed;
                }
                else
                {
                    // A loaded definition passes when the used name is its own unchanged name, as
                    // when a group is saved without renaming.
                    if (textboxDestinationName_.TextBoxArea.Text != policyDefinition_.Name)
                    {
                        return CommitReturnCode.NameAlreadyUsed;
                    }
                }
            }

            // fill in the correct fields
            FillPolicyDefinition_();

            // the method may throw a name-related error!
            try
            {
                // create the definition
                if (newDefinionMode_)
                {
                    // The definition CreateDef returns replaces the offline one. The flag is
                    // cleared at once, so CommitDef below and any later OK treat it as existing
                    // and do not create it again.
                    policyDefinition_ = policyManager_.CreateDef(policyDefinition_, false);
                    newDefinionMode_ = false;
                }

                // commit on all - whether this is an existing definition or a new one
                policyDefinition_ = policyManager_.CommitDef(policyDefinition_, true, true);
            }

            catch (SOperationAbortedException ex)
            {
                // The flag is still set only when CreateDef failed. The items
                // FillPolicyDefinition_ generated are then removed, so the next OK generates a
                // fresh set instead of adding to them.
                if (newDefinionMode_)
                {
                    // the definition was not created, so the items generated for it are dropped
                    foreach (System.Data.DataRow row in dataTable_.Rows)
                    {
                        ((DefItem)row[Columns.DEF_ITEM]).RemoveFromDefinition();
                    }
                }

                // Name-format, InvalidUINC and name-in-use errors become name results, and access
                // denied gets its own result; any other error is rethrown to the OK handler.
                switch (ex.Error)
                {
                    // name errors
                    case Errors.DAL_DefinitionDisplayNameIncorrectFormat:
                        return CommitReturnCode.NotValidName;
                    case Errors.DAL_DefinitionDisplayNameAlreadyInUse:
                        return CommitReturnCode.NameAlreadyUsed;
                    case Errors.InvalidUINC:
                        return CommitReturnCode.NotValidName;
                    case Errors.AccessDenied:
                        return CommitReturnCode.AccessDenied;
                    default:
                        throw;
                }
            }

            newDefinionMode_ = false;
            return CommitReturnCode.CommitSucces;
        }

        /// <summary>
        /// Fills the policy definition information with the data in the dialog
        /// </summary>
        private void FillPolicyDefinition_()
        {
            // Name and description are copied on every commit, including retries.
            policyDefinition_.Name = textboxDestinationName_.TextBoxArea.Text;
            policyDefinition_.Description = textBoxDestinationDesc_.TextBoxArea.Text;

            // Only a new definition needs items here, one per row; a loaded definition got them as
            // rows were added. Each item is written back into its row so the commit's error path
            // can remove it. The cast to int relies on the type column being typed int.
            if (newDefinionMode_)
            {
                // generate and fill the def-items
                foreach (System.Data.DataRow row in dataTable_.Rows)
                {
                    DefItem newDefItem = policyDefinition_.GenerateDefItem(SetTextToStore_((string)row[Columns.DEFINITION_VALUE], (int)row[Columns.PUBLIC_INFO_VALUE]), row[Columns.PUBLIC_INFO_VALUE].ToString(), String.Empty);
                    newDefItem.ComparisonMode = GetCompareMode_(Convert.ToInt32(row[Columns.PUBLIC_INFO_VALUE]));
                    row[Columns.DEF_ITEM] = newDefItem;
                }
            }
        }

        #endregion Definition Manager


        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>

        private IContainer components = null;

        private GridBagLayout formLayout_;
        private LayoutPanel formButtonsPanel_;
        private HelpButton buttonHelp_;
        private LayoutXPButton buttonOK_;
        private LayoutXPButton buttonCancel_;
        private GridBagLayout formButtonsLayout_;
        private LayoutPanel centerPanel_;
        private GridBagLayout centerPanelLayout_;
        private LayoutLabel layoutDummyLabel_;
        private LayoutPanel layoutBottomPanel_;
        private LayoutLabel labelDummy1_;
        private LayoutXPButton buttonDelete_;
        private LayoutXPButton buttonEdit_;
        private LayoutPanel layoutTopPanel;
        private LayoutLabel labelModTime_;
        private LayoutLabel labelModTimeValue_;
        private WinTextBox textBoxDestinationDesc_;
        private LayoutLabel labelDestinationDesc_;
        private LayoutLabel labelDestinationName_;
        private AutoHeightLabel labelDestinationExplain_;
        private WinTextBox textboxDestinationName_;
        private LayoutPanel layoutGridPanel;
        /// <summary>
        /// Bound to dataTable_ in Init; its CurrentRowChanged and Resize events drive the button
        /// states and the column widths.
        /// </summary>
        private GridControl grid_;
        private DataRow dataRowTemplate1;
        private GroupByRow groupByRow1;
        private ColumnManagerRow columnManagerRow1;
        private WinTextBox textBoxNewValue_;
        private LayoutXPButton buttonAdd_;
        private GridBagLayout actionButtonsLayout_;
        private GridBagLayout topPanelLayout_;
        private GridBagLayout gridPanelLayout_;
        private BorderedLayoutLabel gridTitle_;
        private LayoutXPButton buttonValidate;
        private HelpLink lnkHelp_;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DestinationGroupPropsForm));
            this.formLayout_ = new GridBagLayout(this.components);
            this.formButtonsPanel_ = new LayoutPanel();
            this.layoutDummyLabel_ = new LayoutLabel();
            this.buttonHelp_ = new HelpButton();
            this.buttonOK_ = new LayoutXPButton();
            this.buttonCancel_ = new LayoutXPButton();
            this.centerPanel_ = new LayoutPanel();
            this.layoutGridPanel = new LayoutPanel();
            this.gridTitle_ = new BorderedLayoutLabel();
            this.grid_ = new GridControl();
            this.dataRowTemplate1 = new DataRow();
            this.groupByRow1 = new GroupByRow();
            this.columnManagerRow1 = new ColumnManagerRow();
            this.textBoxNewValue_ = new WinTextBox();
            this.buttonAdd_ = new LayoutXPButton();
            this.layoutTopPanel = new LayoutPanel();
            this.textboxDestinationName_ = new WinTextBox();
            this.labelModTime_ = new LayoutLabel();
            this.labelModTimeValue_ = new LayoutLabel();
            this.textBoxDestinationDesc_ = new WinTextBox();
            this.labelDestinationDesc_ = new LayoutLabel();
            this.labelDestinationName_ = new LayoutLabel();
            this.labelDestinationExplain_ = new AutoHeightLabel();
            this.layoutBottomPanel_ = new LayoutPanel();
            this.lnkHelp_ = new HelpLink();
            this.buttonValidate = new LayoutXPButton();
            this.labelDummy1_ = new LayoutLabel();
            this.buttonDelete_ = new LayoutXPButton();
            this.buttonEdit_ = new LayoutXPButton();
            this.formButtonsLayout_ = new GridBagLayout(this.components);
            this.centerPanelLayout_ = new GridBagLayout(this.components);
            this.actionButtonsLayout_ = new GridBagLayout(this.components);
            this.topPanelLayout_ = new GridBagLayout(this.components);
            this.gridPanelLayout_ = new GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.formLayout_)).BeginInit();
            this.formButtonsPanel_.SuspendLayout();
            this.centerPanel_.SuspendLayout();
            this.layoutGridPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxNewValue_)).BeginInit();
            this.layoutTopPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textboxDestinationName_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxDestinationDesc_)).BeginInit();
            this.layoutBottomPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.formButtonsLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.centerPanelLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.actionButtonsLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.topPanelLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridPanelLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // formLayout_
            // 
            this.formLayout_.BottomMargin = 5;
            this.formLayout_.ContainerControl = this;
            this.formLayout_.HorzFarMargin = 5;
            this.formLayout_.HorzNearMargin = 5;
            this.formLayout_.TopMargin = 5;
            this.formLayout_.SetConstraints(this.formButtonsPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            // 
            // formButtonsPanel_
            // 
            this.formButtonsPanel_.Controls.Add(this.layoutDummyLabel_);
            this.formButtonsPanel_.Controls.Add(this.buttonHelp_);
            this.formButtonsPanel_.Controls.Add(this.buttonOK_);
            this.formButtonsPanel_.Controls.Add(this.buttonCancel_);
            this.formButtonsPanel_.Location = new System.Drawing.Point(5, 360);
            this.formLayout_.SetMinimumSize(this.formButtonsPanel_, new System.Drawing.Size(544, 32));
            this.formButtonsPanel_.Name = "formButtonsPanel_";
            this.formButtonsPanel_.PreferredSize = new System.Drawing.Size(544, 32);
            this.formLayout_.SetPreferredSize(this.formButtonsPanel_, new System.Drawing.Size(544, 32));
            this.formButtonsPanel_.Size = new System.Drawing.Size(544, 32);
            this.formButtonsPanel_.TabIndex = 0;
            this.formButtonsPanel_.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // layoutDummyLabel_
            // 
            this.layoutDummyLabel_.AutoSize = true;
            this.formButtonsLayout_.SetConstraints(this.layoutDummyLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutDummyLabel_.Location = new System.Drawing.Point(26, 9);
            this.formButtonsLayout_.SetMinimumSize(this.layoutDummyLabel_, new System.Drawing.Size(0, 13));
            this.layoutDummyLabel_.Name = "layoutDummyLabel_";
            this.formButtonsLayout_.SetPreferredSize(this.layoutDummyLabel_, new System.Drawing.Size(0, 13));
            this.layoutDummyLabel_.Size = new System.Drawing.Size(0, 13);
            this.layoutDummyLabel_.TabIndex = 1;
            // 
            // buttonHelp_
            // 
            this.formButtonsLayout_.SetConstraints(this.buttonHelp_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.buttonHelp_.Disable = null;
            this.buttonHelp_.HelpTopic = "HelpTopics_General_Base";
            this.buttonHelp_.Location = new System.Drawing.Point(0, 3);
            this.buttonHelp_.MouseOver = ((System.Drawing.Image)(resources.GetObject("buttonHelp_.MouseOver")));
            this.buttonHelp_.Name = "buttonHelp_";
            this.buttonHelp_.Normal = ((System.Drawing.Image)(resources.GetObject("buttonHelp_.Normal")));
            this.buttonHelp_.Pressed = false;
            this.buttonHelp_.Selected = ((System.Drawing.Image)(resources.GetObject("buttonHelp_.Selected")));
            this.buttonHelp_.Size = new System.Drawing.Size(26, 26);
            this.buttonHelp_.TabIndex = 0;
            // 
            // buttonOK_
            // 
            this.buttonOK_.AutoSize = true;
            this.formButtonsLayout_.SetConstraints(this.buttonOK_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.buttonOK_.HGap = 15;
            this.buttonOK_.Location = new System.Drawing.Point(421, 4);
            this.buttonOK_.Name = "buttonOK_";
            this.buttonOK_.Size = new System.Drawing.Size(51, 24);
            this.buttonOK_.TabIndex = 2;
            this.buttonOK_.Text = "OK";
            this.buttonOK_.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.buttonOK_.Click += new EventHandler(this.buttonOK_Click_);
            // 
            // buttonCancel_
            // 
            this.buttonCancel_.AutoSize = true;
            this.formButtonsLayout_.SetConstraints(this.buttonCancel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.buttonCancel_.DialogResult = DialogResult.Cancel;
            this.buttonCancel_.HGap = 15;
            this.buttonCancel_.Location = new System.Drawing.Point(472, 4);
            this.buttonCancel_.Name = "buttonCancel_";
            this.buttonCancel_.Size = new System.Drawing.Size(72, 24);
            this.buttonCancel_.TabIndex = 3;
            this.buttonCancel_.Text = "Cancel";
            this.buttonCancel_.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // centerPanel_
            // 
            this.formLayout_.SetConstraints(this.centerPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.centerPanel_.Controls.Add(this.layoutGridPanel);
            this.centerPanel_.Controls.Add(this.layoutTopPanel);
            this.centerPanel_.Controls.Add(this.layoutBottomPanel_);
            this.centerPanel_.Location = new System.Drawing.Point(5, 5);
            this.formLayout_.SetMinimumSize(this.centerPanel_, new System.Drawing.Size(544, 355));
            this.centerPanel_.Name = "centerPanel_";
            this.centerPanel_.PreferredSize = new System.Drawing.Size(544, 355);
            this.formLayout_.SetPreferredSize(this.centerPanel_, new System.Drawing.Size(544, 355));
            this.centerPanel_.Size = new System.Drawing.Size(544, 355);
            this.centerPanel_.TabIndex = 3;
            // 
            // layoutGridPanel
            // 
            this.centerPanelLayout_.SetConstraints(this.layoutGridPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutGridPanel.Controls.Add(this.gridTitle_);
            this.layoutGridPanel.Controls.Add(this.grid_);
            this.layoutGridPanel.Controls.Add(this.textBoxNewValue_);
            this.layoutGridPanel.Controls.Add(this.buttonAdd_);
            this.layoutGridPanel.Location = new System.Drawing.Point(0, 135);
            this.centerPanelLayout_.SetMinimumSize(this.layoutGridPanel, new System.Drawing.Size(544, 190));
            this.layoutGridPanel.Name = "layoutGridPanel";
            this.layoutGridPanel.PreferredSize = new System.Drawing.Size(544, 190);
            this.centerPanelLayout_.SetPreferredSize(this.layoutGridPanel, new System.Drawing.Size(544, 190));
            this.layoutGridPanel.Size = new System.Drawing.Size(544, 190);
            this.layoutGridPanel.TabIndex = 5;
            // 
            // gridTitle_
            // 
            this.gridTitle_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
            this.gridTitle_.Caption = "Group Members";
            this.gridPanelLayout_.SetConstraints(this.gridTitle_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.gridTitle_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gridTitle_.ForeColor = System.Drawing.Color.White;
            this.gridTitle_.IsMostLeftLabel = true;
            this.gridTitle_.Location = new System.Drawing.Point(0, 28);
            this.gridTitle_.ManualModeMinSize = new System.Drawing.Size(50, 20);
            this.gridTitle_.ManualModePrefSize = new System.Drawing.Size(50, 20);
            this.gridPanelLayout_.SetMinimumSize(this.gridTitle_, new System.Drawing.Size(50, 20));
            this.gridTitle_.Name = "gridTitle_";
            this.gridTitle_.NorthLineVisible = true;
            this.gridPanelLayout_.SetPreferredSize(this.gridTitle_, new System.Drawing.Size(50, 20));
            this.gridTitle_.Size = new System.Drawing.Size(544, 20);
            this.gridTitle_.SouthLineVisible = true;
            this.gridTitle_.TabIndex = 2;
            this.gridTitle_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // grid_
            // 
            this.gridPanelLayout_.SetConstraints(this.grid_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.grid_.DataRowTemplate = this.dataRowTemplate1;
            this.grid_.FixedHeaderRows.Add(this.groupByRow1);
            this.grid_.FixedHeaderRows.Add(this.columnManagerRow1);
            this.grid_.Location = new System.Drawing.Point(0, 48);
            this.gridPanelLayout_.SetMinimumSize(this.grid_, new System.Drawing.Size(300, 164));
            this.grid_.MinimumSize = new System.Drawing.Size(300, 50);
            this.grid_.Name = "grid_";
            this.gridPanelLayout_.SetPreferredSize(this.grid_, new System.Drawing.Size(300, 164));
            this.grid_.RowSelectorPane.Visible = false;
            this.grid_.ScrollBars = Xceed.Grid.GridScrollBars.Vertical;
            this.grid_.Size = new System.Drawing.Size(544, 137);
            this.grid_.TabIndex = 3;
            this.grid_.CurrentRowChanged += new EventHandler(this.grid_CurrentRowChanged_);
            this.grid_.Resize += new EventHandler(this.ResizeGridColumns_);
            // 
            // groupByRow1
            // 
            this.groupByRow1.Visible = false;
            // 
            // textBoxNewValue_
            // 
            this.gridPanelLayout_.SetConstraints(this.textBoxNewValue_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.textBoxNewValue_.DropDownButton = null;
            this.textBoxNewValue_.Location = new System.Drawing.Point(0, 0);
            this.gridPanelLayout_.SetMinimumSize(this.textBoxNewValue_, new System.Drawing.Size(270, 23));
            this.textBoxNewValue_.Name = "textBoxNewValue_";
            this.gridPanelLayout_.SetPreferredSize(this.textBoxNewValue_, new System.Drawing.Size(270, 23));
            this.textBoxNewValue_.Size = new System.Drawing.Size(484, 23);
            this.textBoxNewValue_.TabIndex = 0;
            this.textBoxNewValue_.TextBoxArea.Name = "";
            this.textBoxNewValue_.TextBoxArea.SelectOnFocus = true;
            this.textBoxNewValue_.TextBoxArea.TabIndex = 0;
            this.textBoxNewValue_.TextBoxArea.RawTextChanged += new EventHandler(this.UpdateAddButton_);
            this.textBoxNewValue_.TextBoxArea.KeyPress += new KeyPressEventHandler(this.textBoxNewValue__TextBoxArea_KeyPress);
            this.textBoxNewValue_.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // buttonAdd_
            // 
            this.buttonAdd_.AutoSize = true;
            this.gridPanelLayout_.SetConstraints(this.buttonAdd_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this.buttonAdd_.HGap = 15;
            this.buttonAdd_.Location = new System.Drawing.Point(489, 2);
            this.buttonAdd_.Name = "buttonAdd_";
            this.buttonAdd_.Size = new System.Drawing.Size(55, 23);
            this.buttonAdd_.TabIndex = 1;
            this.buttonAdd_.Text = "Add";
            this.buttonAdd_.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.buttonAdd_.Click += new EventHandler(this.buttonAdd_Click_);
            // 
            // layoutTopPanel
            // 
            this.centerPanelLayout_.SetConstraints(this.layoutTopPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutTopPanel.Controls.Add(this.textboxDestinationName_);
            this.layoutTopPanel.Controls.Add(this.labelModTime_);
            this.layoutTopPanel.Controls.Add(this.labelModTimeValue_);
            this.layoutTopPanel.Controls.Add(this.textBoxDestinationDesc_);
            this.layoutTopPanel.Controls.Add(this.labelDestinationDesc_);
            this.layoutTopPanel.Controls.Add(this.labelDestinationName_);
            this.layoutTopPanel.Controls.Add(this.labelDestinationExplain_);
            this.layoutTopPanel.Location = new System.Drawing.Point(0, 0);
            this.centerPanelLayout_.SetMinimumSize(this.layoutTopPanel, new System.Drawing.Size(544, 135));
            this.layoutTopPanel.Name = "layoutTopPanel";
            this.layoutTopPanel.PreferredSize = new System.Drawing.Size(544, 135);
            this.centerPanelLayout_.SetPreferredSize(this.layoutTopPanel, new System.Drawing.Size(544, 135));
            this.layoutTopPanel.Size = new System.Drawing.Size(544, 135);
            this.layoutTopPanel.TabIndex = 4;
            // 
            // textboxDestinationName_
            // 
            this.topPanelLayout_.SetConstraints(this.textboxDestinationName_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this.textboxDestinationName_.DropDownButton = null;
            this.textboxDestinationName_.Location = new System.Drawing.Point(80, 0);
            this.textboxDestinationName_.MinimumSize = new System.Drawing.Size(200, 21);
            this.topPanelLayout_.SetMinimumSize(this.textboxDestinationName_, new System.Drawing.Size(200, 21));
            this.textboxDestinationName_.Name = "textboxDestinationName_";
            this.topPanelLayout_.SetPreferredSize(this.textboxDestinationName_, new System.Drawing.Size(200, 0));
            this.textboxDestinationName_.Size = new System.Drawing.Size(464, 21);
            this.textboxDestinationName_.TabIndex = 1;
            this.textboxDestinationName_.TextBoxArea.Name = "";
            this.textboxDestinationName_.TextBoxArea.SelectOnFocus = true;
            this.textboxDestinationName_.TextBoxArea.TabIndex = 0;
            this.textboxDestinationName_.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // labelModTime_
            // 
            this.labelModTime_.AutoSize = true;
            this.topPanelLayout_.SetConstraints(this.labelModTime_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 3, 5, 5), 0, 0, false));
            this.labelModTime_.Location = new System.Drawing.Point(0, 78);
            this.labelModTime_.Name = "labelModTime_";
            this.labelModTime_.Size = new System.Drawing.Size(50, 13);
            this.labelModTime_.TabIndex = 4;
            this.labelModTime_.Text = "Modified:";
            // 
            // labelModTimeValue_
            // 
            this.labelModTimeValue_.AutoSize = true;
            this.topPanelLayout_.SetConstraints(this.labelModTimeValue_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 3, 0, 5), 0, 0, false));
            this.labelModTimeValue_.Location = new System.Drawing.Point(80, 78);
            this.topPanelLayout_.SetMinimumSize(this.labelModTimeValue_, new System.Drawing.Size(114, 13));
            this.labelModTimeValue_.Name = "labelModTimeValue_";
            this.topPanelLayout_.SetPreferredSize(this.labelModTimeValue_, new System.Drawing.Size(114, 13));
            this.labelModTimeValue_.Size = new System.Drawing.Size(114, 13);
            this.labelModTimeValue_.TabIndex = 5;
            this.labelModTimeValue_.Text = "01/01/1900 12:00 AM";
            // 
            // textBoxDestinationDesc_
            // 
            this.topPanelLayout_.SetConstraints(this.textBoxDestinationDesc_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 2, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 3, 0, 0), 0, 0, false));
            this.textBoxDestinationDesc_.DropDownButton = null;
            this.textBoxDestinationDesc_.Location = new System.Drawing.Point(80, 26);
            this.textBoxDestinationDesc_.MinimumSize = new System.Drawing.Size(200, 21);
            this.topPanelLayout_.SetMinimumSize(this.textBoxDestinationDesc_, new System.Drawing.Size(200, 42));
            this.textBoxDestinationDesc_.Name = "textBoxDestinationDesc_";
            this.topPanelLayout_.SetPreferredSize(this.textBoxDestinationDesc_, new System.Drawing.Size(200, 42));
            this.textBoxDestinationDesc_.Size = new System.Drawing.Size(464, 42);
            this.textBoxDestinationDesc_.TabIndex = 3;
            this.textBoxDestinationDesc_.TextBoxArea.Multiline = true;
            this.textBoxDestinationDesc_.TextBoxArea.Name = "";
            this.textBoxDestinationDesc_.TextBoxArea.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxDestinationDesc_.TextBoxArea.SelectOnFocus = true;
            this.textBoxDestinationDesc_.TextBoxArea.TabIndex = 0;
            this.textBoxDestinationDesc_.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // labelDestinationDesc_
            // 
            this.labelDestinationDesc_.AutoSize = true;
            this.topPanelLayout_.SetConstraints(this.labelDestinationDesc_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 2, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 5, 0), 0, 0, false));
            this.labelDestinationDesc_.Location = new System.Drawing.Point(0, 21);
            this.labelDestinationDesc_.Name = "labelDestinationDesc_";
            this.labelDestinationDesc_.Size = new System.Drawing.Size(63, 13);
            this.labelDestinationDesc_.TabIndex = 2;
            this.labelDestinationDesc_.Text = "Description:";
            // 
            // labelDestinationName_
            // 
            this.labelDestinationName_.AutoSize = true;
            this.topPanelLayout_.SetConstraints(this.labelDestinationName_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 3), 0, 0, false));
            this.labelDestinationName_.Location = new System.Drawing.Point(0, 0);
            this.labelDestinationName_.Name = "labelDestinationName_";
            this.labelDestinationName_.Size = new System.Drawing.Size(70, 13);
            this.labelDestinationName_.TabIndex = 0;
            this.labelDestinationName_.Text = "Group Name:";
            // 
            // labelDestinationExplain_
            // 
            this.topPanelLayout_.SetConstraints(this.labelDestinationExplain_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 2, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.labelDestinationExplain_.Location = new System.Drawing.Point(0, 101);
            this.topPanelLayout_.SetMinimumSize(this.labelDestinationExplain_, new System.Drawing.Size(256, 14));
            this.labelDestinationExplain_.Name = "labelDestinationExplain_";
            this.topPanelLayout_.SetPreferredSize(this.labelDestinationExplain_, new System.Drawing.Size(256, 14));
            this.labelDestinationExplain_.Size = new System.Drawing.Size(544, 14);
            this.labelDestinationExplain_.TabIndex = 6;
            // 
            // layoutBottomPanel_
            // 
            this.centerPanelLayout_.SetConstraints(this.layoutBottomPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutBottomPanel_.Controls.Add(this.lnkHelp_);
            this.layoutBottomPanel_.Controls.Add(this.buttonValidate);
            this.layoutBottomPanel_.Controls.Add(this.labelDummy1_);
            this.layoutBottomPanel_.Controls.Add(this.buttonDelete_);
            this.layoutBottomPanel_.Controls.Add(this.buttonEdit_);
            this.layoutBottomPanel_.Location = new System.Drawing.Point(0, 325);
            this.centerPanelLayout_.SetMinimumSize(this.layoutBottomPanel_, new System.Drawing.Size(544, 30));
            this.layoutBottomPanel_.Name = "layoutBottomPanel_";
            this.layoutBottomPanel_.PreferredSize = new System.Drawing.Size(544, 30);
            this.centerPanelLayout_.SetPreferredSize(this.layoutBottomPanel_, new System.Drawing.Size(544, 30));
            this.layoutBottomPanel_.Size = new System.Drawing.Size(544, 30);
            this.layoutBottomPanel_.TabIndex = 0;
            // 
            // lnkHelp_
            // 
            this.lnkHelp_.AutoSize = true;
            this.actionButtonsLayout_.SetConstraints(this.lnkHelp_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this.lnkHelp_.HelpTopic = "HelpTopics_General_Base";
            this.lnkHelp_.Location = new System.Drawing.Point(491, 8);
            this.lnkHelp_.Name = "lnkHelp_";
            this.lnkHelp_.Size = new System.Drawing.Size(53, 13);
            this.lnkHelp_.TabIndex = 4;
            this.lnkHelp_.TabStop = true;
            this.lnkHelp_.Text = "helpLink1";
            // 
            // buttonValidate
            // 
            this.buttonValidate.AutoSize = true;
            this.actionButtonsLayout_.SetConstraints(this.buttonValidate, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.buttonValidate.HGap = 15;
            this.buttonValidate.Location = new System.Drawing.Point(0, 3);
            this.buttonValidate.Name = "buttonValidate";
            this.buttonValidate.Size = new System.Drawing.Size(78, 23);
            this.buttonValidate.TabIndex = 0;
            this.buttonValidate.Text = "Validate";
            this.buttonValidate.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.buttonValidate.Click += new EventHandler(this.buttonValidate_Click);
            // 
            // labelDummy1_
            // 
            this.labelDummy1_.AutoSize = true;
            this.actionButtonsLayout_.SetConstraints(this.labelDummy1_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.labelDummy1_.Location = new System.Drawing.Point(203, 9);
            this.labelDummy1_.MaximumSize = new System.Drawing.Size(10, 10);
            this.actionButtonsLayout_.SetMinimumSize(this.labelDummy1_, new System.Drawing.Size(0, 10));
            this.labelDummy1_.Name = "labelDummy1_";
            this.actionButtonsLayout_.SetPreferredSize(this.labelDummy1_, new System.Drawing.Size(0, 10));
            this.labelDummy1_.Size = new System.Drawing.Size(0, 10);
            this.labelDummy1_.TabIndex = 3;
            // 
            // buttonDelete_
            // 
            this.buttonDelete_.AutoSize = true;
            this.actionButtonsLayout_.SetConstraints(this.buttonDelete_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.buttonDelete_.HGap = 15;
            this.buttonDelete_.Location = new System.Drawing.Point(134, 3);
            this.buttonDelete_.Name = "buttonDelete_";
            this.buttonDelete_.Size = new System.Drawing.Size(69, 23);
            this.buttonDelete_.TabIndex = 2;
            this.buttonDelete_.Text = "Delete";
            this.buttonDelete_.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.buttonDelete_.Click += new EventHandler(this.buttonDelete_Click_);
            // 
            // buttonEdit_
            // 
            this.buttonEdit_.AutoSize = true;
            this.actionButtonsLayout_.SetConstraints(this.buttonEdit_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.buttonEdit_.HGap = 15;
            this.buttonEdit_.Location = new System.Drawing.Point(78, 3);
            this.buttonEdit_.Name = "buttonEdit_";
            this.buttonEdit_.Size = new System.Drawing.Size(56, 23);
            this.buttonEdit_.TabIndex = 1;
            this.buttonEdit_.Text = "Edit";
            this.buttonEdit_.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.buttonEdit_.Click += new EventHandler(this.buttonEdit_Click_);
            // 
            // formButtonsLayout_
            // 
            this.formButtonsLayout_.ContainerControl = this.formButtonsPanel_;
            // 
            // centerPanelLayout_
            // 
            this.centerPanelLayout_.ContainerControl = this.centerPanel_;
            // 
            // actionButtonsLayout_
            // 
            this.actionButtonsLayout_.ContainerControl = this.layoutBottomPanel_;
            // 
            // topPanelLayout_
            // 
            this.topPanelLayout_.ContainerControl = this.layoutTopPanel;
            // 
            // gridPanelLayout_
            // 
            this.gridPanelLayout_.ContainerControl = this.layoutGridPanel;
            // 
            // DestinationGroupPropsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(223)))), ((int)(((byte)(226)))));
            this.CancelButton = this.buttonCancel_;
            this.ClientSize = new System.Drawing.Size(554, 397);
            this.Controls.Add(this.centerPanel_);
            this.Controls.Add(this.formButtonsPanel_);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(560, 350);
            this.Name = "DestinationGroupPropsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "New Generic Repository";
            ((System.ComponentModel.ISupportInitialize)(this.formLayout_)).EndInit();
            this.formButtonsPanel_.ResumeLayout(false);
            this.formButtonsPanel_.PerformLayout();
            this.centerPanel_.ResumeLayout(false);
            this.layoutGridPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxNewValue_)).EndInit();
            this.layoutTopPanel.ResumeLayout(false);
            this.layoutTopPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textboxDestinationName_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxDestinationDesc_)).EndInit();
            this.layoutBottomPanel_.ResumeLayout(false);
            this.layoutBottomPanel_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.formButtonsLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.centerPanelLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.actionButtonsLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.topPanelLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridPanelLayout_)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code

        #region Private Domain-Deicated Classes

        /// <summary>
        /// Derived class to handle the different data types in this form
        /// </summary>
        class MailDestinationGroupForm : DestinationGroupPropsForm
        {
            /// <summary>
            /// Create uses this form for both Mail and Webmail, and it always passes Channels.Mail
            /// to the base.
            /// </summary>
            public MailDestinationGroupForm()
                : base(Channels.Mail)
            {
            }

            const String DOMAIN_OR_NON_SMTP_ADDRESS = "(^{0}[^@]*$)|(@{0})"; // Domain name, no prefix or suffix matches, since the "$" sign in the end of the regex dictate a whole string match.
            /// <summary>
            /// Text that follows the first copy of the value in the stored pattern;
            /// GetTextToDisplay_ uses its position to find where the value ends.
            /// </summary>
            const string NON_SMTP_IDENTIFIER = "[^@]*$)";

            #region Policy_Specific Methods

            /// <summary>
            /// Checked in order: text in which REGEX: is found is a regular expression, otherwise
            /// text holding @ is an email address, otherwise NonSMTP. Every input is accepted, so
            /// the Mail form never shows its error box.
            /// </summary>
            protected override bool IdentifyDefinitionType_(string definitionVal, out int enumVal)
            {
                enumVal = (int)Destinations.MailDestinationTypes.SupportedDomains;
                if (Regex.IsMatch(definitionVal, RegEx.REGEX))
                {
                    enumVal = (int)Destinations.MailDestinationTypes.RegularExpression;
                }
                else if (Regex.IsMatch(definitionVal, RegEx.CONTAINS_AT))
                {
                    enumVal = (int)Destinations.MailDestinationTypes.EmailAddress;
                }
                else
                {
                    enumVal = (int)Destinations.MailDestinationTypes.NonSMTP;
                }

                return true;
            }

            protected override Type EnumType_
            {
                get { return typeof(Destinations.MailDestinationTypes); }
            }

            /// <summary>
            /// Email addresses compare as destinations, regular expressions and NonSMTP patterns as
            /// matches; any other number falls back to destination.
            /// </summary>
            protected override CompareModes GetCompareMode_(int value)
            {
                Destinations.MailDestinationTypes enumVal = (Destinations.MailDestinationTypes)value;
                switch (enumVal)
                {
                    case Destinations.MailDestinationTypes.EmailAddress:
                        return CompareModes.Destination;
                    case Destinations.MailDestinationTypes.RegularExpression:
                        return CompareModes.Matching;
                    case Destinations.MailDestinationTypes.NonSMTP:
                        return CompareModes.Matching;
                    default:
                        return CompareModes.Destination;
                }
            }

            protected override string GetTextToDisplay_(string itemValue, int enumVal)
            {
                Destinations.MailDestinationTypes type = (Destinations.MailDestinationTypes)enumVal;
                if (type == Destinations.MailDestinationTypes.RegularExpression)
                {
                    return RegEx.REGEX + itemValue;
                }
                else if (type == Destinations.MailDestinationTypes.NonSMTP)
                {
                    // Cuts the value out of the stored pattern. For "(^corp[^@]*$)|(@corp)" the
                    // marker is at index 6, so Substring(2, 4) returns "corp"; the 2 skips "(^".
                    return itemValue.Substring(2, itemValue.IndexOf(NON_SMTP_IDENTIFIER) - 2);
                }
                return itemValue;
            }

            protected override string SetTextToStore_(string itemValue, int enumVal)
            {
                Destinations.MailDestinationTypes type = (Destinations.MailDestinationTypes)enumVal;
                if (type == Destinations.MailDestinationTypes.RegularExpression)
                {
                    return itemValue.Substring(RegEx.REGEX.Length);
                }
                else if (type == Destinations.MailDestinationTypes.NonSMTP)
                {
                    // Both placeholders receive the same typed value.
                    return String.Format(DOMAIN_OR_NON_SMTP_ADDRESS, itemValue);
                }
                return itemValue;
            }

            #endregion Policy_Specific Methods
        };

        /// <summary>
        /// Derived class to handle the different data types in this form
        /// </summary>
        class WebDestinationGroupForm : DestinationGroupPropsForm
        {
            /// <summary>
            /// Chains through the protected constructor, which lets the FTP form reuse all of this
            /// behavior under its own channel.
            /// </summary>
            public WebDestinationGroupForm()
                : this(Channels.Web)
            {
            }

            /// <summary>
            /// TEMPLATE is PREFIX, then the value, then SUFFIX. A domain is therefore stored as a
            /// pattern allowing an optional run of word characters, "://" and non-slash text before
            /// it, and anything after it.
            /// </summary>
            const string PREFIX = @"^([\w]+\:\/\/[^\/]*)?";
            const string SUFFIX = @"(.*)$";
            const string TEMPLATE = @"^([\w]+\:\/\/[^\/]*)?{0}(.*)$";

            protected WebDestinationGroupForm(Channels channel) : base(channel)
            {
            }

            #region Policy_Specific Methods

            /// <summary>
            /// Text in which REGEX: is found is a regular expression, and every other value is a
            /// domain name; all input is accepted.
            /// </summary>
            protected override bool IdentifyDefinitionType_(string definitionVal, out int enumVal)
            {
                enumVal = (int)Destinations.WebDestinationTypes.DomainName;

                if (Regex.IsMatch(definitionVal, RegEx.REGEX))
                {
                    enumVal = (int)Destinations.WebDestinationTypes.RegularExpression;
                } 

                return true;
            }

            protected override Type EnumType_
            {
                get { return typeof(Destinations.WebDestinationTypes); }
            }

            /// <summary>
            /// Both web types compare by matching, since both are stored as regular expressions.
            /// </summary>
            protected override CompareModes GetCompareMode_(int value)
            {
                Destinations.WebDestinationTypes enumVal = (Destinations.WebDestinationTypes)value;
                switch (enumVal)
                {
                    case Destinations.WebDestinationTypes.RegularExpression:
                    case Destinations.WebDestinationTypes.DomainName:
                        return CompareModes.Matching;
                    default:
                        return CompareModes.Destination;
                }
            }

            protected override string GetTextToDisplay_(string itemValue, int enumVal)
            {
                Destinations.WebDestinationTypes type = (Destinations.WebDestinationTypes)enumVal;
                if (type == Destinations.WebDestinationTypes.RegularExpression)
                {
                    return RegEx.REGEX + itemValue;
                }
                if (type == Destinations.WebDestinationTypes.DomainName)
                {
                    // Removes the fixed prefix and suffix lengths. "abc" is stored as 21 prefix
                    // characters, "abc" and 5 suffix characters, 29 in all, so Substring(21, 29 -
                    // 21 - 5) returns "abc".
                    return itemValue.Substring(PREFIX.Length, itemValue.Length - PREFIX.Length - SUFFIX.Length);
                }
                return itemValue;
            }

            protected override string SetTextToStore_(string itemValue, int enumVal)
            {
                Destinations.WebDestinationTypes type = (Destinations.WebDestinationTypes)enumVal;
                if (type == Destinations.WebDestinationTypes.RegularExpression)
                {
                    return itemValue.Substring(RegEx.REGEX.Length);
                }
                if (type == Destinations.WebDestinationTypes.DomainName)
                {
                    return string.Format(TEMPLATE, itemValue);
                }
                return itemValue;
            }

            #endregion Policy_Specific Methods
        };

        /// <summary>
        /// Derived class to handle the different data types in this form
        /// </summary>
        class FtpDestinationGroupForm : WebDestinationGroupForm
        {
            /// <summary>
            /// Same classification, storage and display as the web form; only the channel, and so
            /// the title and help topics, and the resource keys built from its own type name
            /// differ.
            /// </summary>
            public FtpDestinationGroupForm()
                : base(Channels.FTP)
            {
            }
        };

        /// <summary>
        /// Derived class to handle the different data types in this form
        /// </summary>
        class NetworkPrinterDestinationGroupForm : DestinationGroupPropsForm
        {
            public NetworkPrinterDestinationGroupForm()
                : base(Channels.Printer)
            {
            }

            #region Policy_Specific Methods

            protected override bool IdentifyDefinitionType_(string definitionVal, out int enumVal)
            {
                enumVal = (int)Destinations.PrinterTypes.Name;

                if (Regex.IsMatch(definitionVal, RegEx.REGEX))
                {
                    enumVal = (int)Destinations.PrinterTypes.RegularExpression;
                }
                if (Regex.IsMatch(definitionVal, RegEx.IP_ADRESS_REGEX))
                {
                    enumVal = (int)Destinations.PrinterTypes.IP;
                }
                if (Regex.IsMatch(definitionVal, RegEx.UNCPath))
                {
                    enumVal = (int)Destinations.PrinterTypes.UNC;
                }

                return enumVal != (int)Destinations.PrinterTypes.Name;
            }

            protected override Type EnumType_
            {
                get { return typeof(Destinations.PrinterTypes); }
            }

            /// <summary>
            /// Regular expressions compare by matching; IP, UNC and any other type use printer
            /// comparison.
            /// </summary>
            protected override CompareModes GetCompareMode_(int value)
            {
                Destinations.PrinterTypes enumVal = (Destinations.PrinterTypes)value;
                switch (enumVal)
                {
                    case Destinations.PrinterTypes.RegularExpression:
                        return CompareModes.Matching;
                    default:
                        return CompareModes.Printer;
                }
            }

            protected override string GetTextToDisplay_(string itemValue, int enumVal)
            {
                Destinations.PrinterTypes type = (Destinations.PrinterTypes)enumVal;
                if (type == Destinations.PrinterTypes.RegularExpression)
                {
                    return RegEx.REGEX + itemValue;
                }
                return itemValue;
            }

            protected override string SetTextToStore_(string itemValue, int enumVal)
            {
                Destinations.PrinterTypes type = (Destinations.PrinterTypes)enumVal;
                if (type == Destinations.PrinterTypes.RegularExpression)
                {
                    return itemValue.Substring(RegEx.REGEX.Length);
                }
                return itemValue;
            }

            #endregion Policy_Specific Methods
        };

        /// <summary>
        /// Derived class to handle the different data types in this form
        /// </summary>
        class NetworkShareDestinationGroupForm : DestinationGroupPropsForm
        {
            public NetworkShareDestinationGroupForm()
                : base(Channels.NetworkShare)
            {
            }

            #region Policy_Specific Methods

            /// <summary>
            /// The first column holds paths here, so it gets its own header key.
            /// </summary>
            protected override string FirstColumnText_
            {
                get { return "QL_PathNameColumnText"; }
            }

            /// <summary>
            /// REGEX: is tested first and a UNC match overrides it. A value matching neither stays
            /// Name and is rejected, so "\\srv\share" is accepted while "share" is not.
            /// </summary>
            protected override bool IdentifyDefinitionType_(string definitionVal, out int enumVal)
            {
                enumVal = (int)Destinations.FileShareTypes.Name;

                if (Regex.IsMatch(definitionVal, RegEx.REGEX))
                {
                    enumVal = (int)Destinations.FileShareTypes.RegularExpression;
                }
                if (Regex.IsMatch(definitionVal, RegEx.UNCPath))
                {
                    enumVal = (int)Destinations.FileShareTypes.UNC;
                }

                return enumVal != (int)Destinations.FileShareTypes.Name;
            }

            protected override Type EnumType_
            {
                get { return typeof(Destinations.FileShareTypes); }
            }

            protected override bool CanExecuteItems_
            {
                get { return true; }
            }

            /// <summary>
            /// Reclassifies the value and allows Validate only for UNC paths, never for regular
            /// expressions.
            /// </summary>
            protected override bool CanExecuteItem_(string itemValue)
            {
                int enumVal;
                IdentifyDefinitionType_(itemValue, out enumVal);

                Destinations.FileShareTypes type = (Destinations.FileShareTypes)enumVal;

                return type == Destinations.FileShareTypes.UNC;
            }

            protected override void ExecuteItem_(string itemValue)
            {
                try
                {
                    // instead of start(), starting "\n, itemValue", so even if there is another copy 
                    // of explorer exe, it will be ok.
                    Process.Start("explorer.exe", string.Format("/n,\"{0}\"", itemValue));
                }
                catch
                {
                    // Any exception from starting the process shows the localized validation error
                    // instead of leaving the Validate click handler.
                    MessageBox.Show(LocalizationUtils.GetString(resourceManager_ , Strings.VALIDATION_ERROR_TEXT), LocalizationUtils.GetString(resourceManager_ , Strings.VALIDATION_ERROR_TITLE), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            /// <summary>
            /// Regular expressions compare by matching and UNC paths use edge comparison; anything
            /// else compares as a destination.
            /// </summary>
            protected override CompareModes GetCompareMode_(int value)
            {
                Destinations.FileShareTypes enumVal = (Destinations.FileShareTypes)value;
                switch (enumVal)
                {
                    case Destinations.FileShareTypes.RegularExpression:   
                        return CompareModes.Matching;
                    case Destinations.FileShareTypes.UNC:
                        return CompareModes.Edge;
                    default:
                        return CompareModes.Destination;
                }
            }

            protected override string GetTextToDisplay_(string itemValue, int enumVal)
            {
                Destinations.FileShareTypes type = (Destinations.FileShareTypes)enumVal;
                if (type == Destinations.FileShareTypes.RegularExpression)
                {
                    return RegEx.REGEX + itemValue;
                }
                return itemValue;
            }

            protected override string SetTextToStore_(string itemValue, int enumVal)
            {
                Destinations.FileShareTypes type = (Destinations.FileShareTypes)enumVal;
                if (type == Destinations.FileShareTypes.RegularExpression)
                {
                    // Drops the first six characters, the length of REGEX, before storing, so
                    // "REGEX:a.*" is stored as "a.*".
                    return itemValue.Substring(RegEx.REGEX.Length);
                }
                return itemValue;
            }

            #endregion Policy_Specific Methods
        };
        #endregion Private Domain-Deicated Classes
    }
}
