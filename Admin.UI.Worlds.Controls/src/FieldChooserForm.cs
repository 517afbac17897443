/*
 * Lets a user split a set of fields, each an id paired with a display name, between an available
 * list and an ordered displayed list, then writes the result back into two dictionaries. The
 * caller sets AvailableFields and DisplayedFields before the form loads. The Load handler copies
 * both into the list boxes as IndexField items, and from then on the list boxes hold the working
 * state. Arrow and move buttons shift items between and within the lists, while the two selection
 * handlers keep a selection in one list at a time and enable the matching buttons. OK refuses an
 * empty displayed list and otherwise refills both dictionaries in list order; Restore Default lets
 * the stored delegate replace the dictionaries and then reloads the lists.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Resources;
    using System.Windows.Forms;

    using Caltavex.UI.Common.Controls.Basic;
    using Caltavex.UI.Common.Controls.Layout;
    using Caltavex.UI.Common.Utils;
    using Caltavex.Utils.Resources;

    using Syncfusion.Windows.Forms.Tools;

    using Xceed.Editors;
    using Xceed.UI;

    /// <summary>
    /// Represents a form to choose which fields to display and the order which the should be displayed.
    /// </summary>
    public class FieldChooserForm : Form
    {
        #region Members & Delegates

        /// <summary>
        /// Represents the info to pass when an event is raised.
        /// </summary>
        /// <param name="displayedFields">Displayed fields.</param>
        /// <param name="availableFields">Availble fields.</param>
        public delegate void RestoreDefaultHandlerDelegate(ref IDictionary<string, string> displayedFields, ref IDictionary<string, string> availableFields);

        /// <summary>
        /// Maps field id to display name for fields not shown. It is the caller's own dictionary
        /// object, so the OK handler's Clear and Add change it in place. The restore delegate may
        /// replace it with a new instance through its ref parameter.
        /// </summary>
        private IDictionary<string, string> _availableFields;
        /// <summary>
        /// Maps field id to display name for shown fields; its enumeration order becomes the
        /// initial order of the displayed list. It is shared with the caller and replaceable by the
        /// restore delegate in the same way as the available dictionary.
        /// </summary>
        private IDictionary<string, string> _displayedFields;        
        /// <summary>
        /// Opened once in _Localize and reused later by the OK handler for the empty-selection
        /// error text.
        /// </summary>
        private ResourceManager _resourceMgr;
        /// <summary>
        /// Invoked with no null check when Restore Default is clicked, so a form built with a null
        /// delegate throws on that click.
        /// </summary>
        private RestoreDefaultHandlerDelegate _restoreDefaultMethod;        

        private IContainer components;
        private GridBagLayout gridBagLayout1;
        private LayoutPanel layoutPanel2;
        private LayoutPanel layoutPanel1;
        private AutoSizeLabel _descriptionLabel;
        private LayoutPanel centerButtonsPanel;
        private ListBox _availableFieldsList;
        private ListBox _displayedFieldsList;
        private GridBagLayout centerGridBagLayout;
        private LayoutLabel _displayedLabel;
        private LayoutLabel _availableLabel;
        private GridBagLayout bottomGridBagLayout;
        private GridBagLayout centerButtonsgridBagLayout;
        private LayoutPanel layoutPanel3;
        private LayoutXPButton _okButton;
        private LayoutXPButton _cancelButton;
        private LayoutXPButton _moveDownButton;
        private LayoutXPButton _leftArrowButton;
        private LayoutXPButton _rightArrowButton;
        private LayoutXPButton _moveUpButton;
        private LayoutPanel layoutPanel4;
        private GridBagLayout gridBagLayout2;
        private LayoutPanel layoutPanel5;
        private LayoutXPButton _RestoreDefault;
        private HelpButton _buttonHelp;
        private LayoutPanel layoutPanel6;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets available fields.
        /// </summary>
        public IDictionary<string, string> AvailableFields
        {
            // Returns the stored reference, which after a Restore Default click may differ from
            // the dictionary the caller first assigned.
            get
            {
                return _availableFields;
            }
            set
            {
                // Must be set before the form loads, because the Load handler enumerates it.
                _availableFields = value;
            }
        }

        /// <summary>
        /// Gets or sets displayed fields.
        /// </summary>
        public IDictionary<string, string> DisplayedFields
        {
            // Read this after the dialog closes instead of keeping the dictionary first assigned,
            // since the restore delegate may have swapped in a new instance.
            get
            {
                return _displayedFields;
            }
            set
            {
                // Must be set before the form loads, because the Load handler enumerates it.
                _displayedFields = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldChooserForm"/> class.
        /// </summary>
        /// <param name="restoreDefaultMethod">Method when the user clicks on the restore default button.</param>
        /// <param name="description">Explanatory text to display on the top of the form.</param>
        /// <param name="formName">Form name.</param>
        public FieldChooserForm(RestoreDefaultHandlerDelegate restoreDefaultMethod, string description, string formName)
        {
            _restoreDefaultMethod = restoreDefaultMethod;
            // Must run before _Localize, which writes to the labels and buttons that this call
            // creates.
            InitializeComponent();
            _Localize(description, formName);

            _buttonHelp.HelpTopic = Caltavex.UI.Common.HelpTopics.CommonControls.ChooseQueryFields;
        }

        #endregion

        #region Localization

        /// <summary>
        /// Localizes the control.
        /// </summary>
        private void _Localize(string description, string formName)
        {
            _descriptionLabel.Text = description;
            this.Text = formName;

            this.Font = LocalizationUtils.NormalFont;
            // The resource set name is the running assembly's name plus ".Strings"; the Strings
            // class below supplies the key names looked up in it.
            _resourceMgr = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");

            _cancelButton.Text = LocalizationUtils.GetString(_resourceMgr, Strings.Cancel);
            _okButton.Text = LocalizationUtils.GetString(_resourceMgr, Strings.OK);
            _RestoreDefault.Text = LocalizationUtils.GetString(_resourceMgr, Strings.FieldChooserForm_RestoreDefault);
            _availableLabel.Text = LocalizationUtils.GetString(_resourceMgr, Strings.FieldChooserForm_AvailableFieldsCaption);
            _displayedLabel.Text = LocalizationUtils.GetString(_resourceMgr, Strings.FieldChooserForm_DisplayedFieldsCaption);
            // Button widths are equalized after the localized text is set, so each pair matches
            // whichever translated caption is wider.
            LayoutXPButton.SetButtonsWidthToMax(_okButton, _cancelButton);
            LayoutXPButton.SetButtonsWidthToMax(_leftArrowButton, _rightArrowButton);
            LayoutXPButton.SetButtonsWidthToMax(_moveDownButton, _moveUpButton);
        }

        #endregion
        
        #region Loading & Displaying

        /// <summary>
        /// Handles the Load event of the FieldChooserForm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void FieldChooserForm_Load(object sender, EventArgs e)
        {
            // The list boxes are filled at load time rather than in the constructor, because the
            // dictionaries are assigned through the properties after construction.
            _updateDisplayList();
        }

        /// <summary>
        /// Updates the display list.
        /// </summary>
        private void _updateDisplayList()
        {
            //Available fields
            _availableFieldsList.BeginUpdate();
            // BeginUpdate and EndUpdate are paired through try and finally, so the list resumes
            // painting even if enumerating the dictionary throws, for example when it is null.
            try
            {                
                // Clearing first makes this method usable both at load and after Restore Default
                // without leaving duplicate items.
                _availableFieldsList.Items.Clear();
                foreach (KeyValuePair<string, string> field in _availableFields)
                {
                    IndexField item = new IndexField(field.Key, field.Value);
                    _availableFieldsList.Items.Add(item);
                }
            }
            finally
            {
                _availableFieldsList.EndUpdate();
            }

            _displayedFieldsList.BeginUpdate();
            try
            {
                _displayedFieldsList.Items.Clear();
                foreach (KeyValuePair<string, string> field in _displayedFields)
                {
                    IndexField item = new IndexField(field.Key, field.Value);
                    _displayedFieldsList.Items.Add(item);
                }
            }
            finally
            {
                _displayedFieldsList.EndUpdate();
            } 
            
            // Both lists have just been rebuilt with nothing selected, so every move button starts
            // disabled until a selection handler turns the right ones on.
            _leftArrowButton.Enabled = false;
            _rightArrowButton.Enabled = false;
            _moveUpButton.Enabled = false;
            _moveDownButton.Enabled = false;
        }
        #endregion

        #region Events
        /// <summary>
        /// Handles the Click event of the _moveUpButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void _moveUpButton_Click(object sender, EventArgs e)
        {
            // The SelectedIndexChanged handler disables this button when the first row is
            // selected; the early return covers a click with no selection.
            if (_displayedFieldsList.SelectedIndices.Count == 0)
            {
                return;
            }

            // The indices are copied first because the live SelectedIndices collection changes as
            // items are removed and reinserted. They are walked in ascending order, so with rows 2
            // and 3 selected, row 2 moves to 1 and then row 3 moves to 2, keeping the block
            // together.
            foreach(int index in new ArrayList(_displayedFieldsList.SelectedIndices))
            {
                object itemToMove = _displayedFieldsList.Items[index]; 
                _displayedFieldsList.Items.RemoveAt(index);
                _displayedFieldsList.Items.Insert(index - 1, itemToMove);
                // Marks the moved item as selected at its new position so it stays highlighted for
                // the next click.
                _displayedFieldsList.SelectedIndex = index - 1;
            }
        }

        /// <summary>
        /// Handles the Click event of the _moveDownButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void _moveDownButton_Click(object sender, EventArgs e)
        {
            if (_displayedFieldsList.SelectedIndices.Count == 0)
            {
                return;
            }

            // Walks the selection from the bottom up, the mirror of the move-up order. With rows 2
            // and 3 selected, row 3 moves to 4 first, then row 2 moves to 3, so the upper item
            // never lands on the slot the lower one still occupies.
            for (int index = _displayedFieldsList.SelectedIndices.Count - 1; index >= 0; index--)
            {
                // The selection is reread on each pass instead of copied, so each step uses the
                // positions as they stand after the previous move.
                int selectedIndex = _displayedFieldsList.SelectedIndices[index];   
                object itemToMove = _displayedFieldsList.Items[selectedIndex];
                _displayedFieldsList.Items.RemoveAt(selectedIndex);
                _displayedFieldsList.Items.Insert(selectedIndex + 1, itemToMove);
                _displayedFieldsList.SelectedIndex = selectedIndex + 1;
            }
        }

        /// <summary>
        /// Handles the Click event of the _rightArrowButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void _rightArrowButton_Click(object sender, EventArgs e)
        {
            if (_availableFieldsList.SelectedIndices.Count == 0)
            {
                return;
            }

            IList selectedItems = new ArrayList();
            // Always takes the first selected index. Removing that item drops it from the
            // selection, so the count shrinks and the loop ends once every selected item has
            // moved.
            while (_availableFieldsList.SelectedIndices.Count > 0)
            {
                int index = _availableFieldsList.SelectedIndices[0];
                object itemToMove = _availableFieldsList.Items[index];
                _availableFieldsList.Items.RemoveAt(index);
                // Moved items are appended to the end of the displayed list, so newly shown fields
                // appear last.
                _displayedFieldsList.Items.Add(itemToMove);
                // Records the new position in the displayed list. With three items already
                // displayed, moving two selected fields records 3 and then 4.
                selectedItems.Add(_displayedFieldsList.Items.Count - 1);
            }
            // The selection is applied after the loop so that adding to the displayed list's
            // selection does not run while items are still being moved.
            foreach (int tmp in selectedItems)
            {
                _displayedFieldsList.SelectedIndices.Add(tmp);
            }       
        }

        /// <summary>
        /// Handles the Click event of the _leftArrowButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void _leftArrowButton_Click(object sender, EventArgs e)
        {
            if (_displayedFieldsList.SelectedIndices.Count == 0)
            {
                return;
            }

            // Keeps the position of the last removed row so a neighbouring row can be selected
            // afterwards.
            int index = 0; 
            while (_displayedFieldsList.SelectedIndices.Count > 0)
            {
                index = _displayedFieldsList.SelectedIndices[0];
                object itemToMove = _displayedFieldsList.Items[index]; 
                _displayedFieldsList.Items.RemoveAt(index);
                // Returned fields are appended to the end of the available list, not put back in
                // their earlier place.
                _availableFieldsList.Items.Add(itemToMove);
            }

            // Clamps the remembered position to the shortened list. With five rows and the last
            // one removed, index 4 becomes 3; if the list is now empty the index becomes -1, which
            // clears the selection.
            if (_displayedFieldsList.Items.Count <= index)
            {
                index = _displayedFieldsList.Items.Count - 1;
            }
            _displayedFieldsList.SelectedIndex = index;            
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the _displayedFieldsList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void _displayedFieldsList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index is saved because clearing the other list's selection can raise that list's
            // own handler, which sets this list's index to -1.
            Int32 selectedIndex = _displayedFieldsList.SelectedIndex;

            // Clearing the available list leaves only one list with a selection, so the buttons
            // enabled below match the list the user is working in.
            _availableFieldsList.SelectedIndex = -1;
            _displayedFieldsList.SelectedIndex = selectedIndex;
            _leftArrowButton.Enabled = true;
            _rightArrowButton.Enabled = false;

            // Moving up is blocked when the first row is part of the selection, since it has no
            // row above it.
            if (_displayedFieldsList.SelectedIndices.Contains(0))
            {
                _moveUpButton.Enabled = false;
            }
            else
            {
                _moveUpButton.Enabled = true;
            }

            // Moving down is blocked when the last row is selected. With an empty list this checks
            // for -1, which is never selected, so the button is enabled but the click handler
            // returns early.
            if (_displayedFieldsList.SelectedIndices.Contains(_displayedFieldsList.Items.Count - 1))
            {
                _moveDownButton.Enabled = false;
            }
            else
            {
                _moveDownButton.Enabled = true;
            }
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the _availableFieldsList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void _availableFieldsList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Saved for the same reason as in the displayed list's handler: clearing the other
            // list can reset this one.
            Int32 selectedIndex = _availableFieldsList.SelectedIndex;

            _displayedFieldsList.SelectedIndex = -1;
            _availableFieldsList.SelectedIndex = selectedIndex;                   
            // Only adding to the displayed list applies to a selection in the available list;
            // reordering applies only to displayed fields.
            _leftArrowButton.Enabled = false;
            _rightArrowButton.Enabled = true;
            _moveUpButton.Enabled = false;
            _moveDownButton.Enabled = false;
        }

        /// <summary>
        /// Handles the Click event of the _okButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void _okButton_Click(object sender, EventArgs e)
        {
            // Verify that the seletcted fields are valid
            if (_displayedFieldsList.Items.Count == 0)
            {
                // The dialog stays open with both lists unchanged so the user can add a field and
                // press OK again.
                MessageBoxUtils.ShowError(
                    LocalizationUtils.GetString(_resourceMgr, Strings.FieldChooserForm_ErrorMessageText),
                    LocalizationUtils.GetString(_resourceMgr, Strings.FieldChooserForm_ErrorMessageCaption));
                return;                 
            }

            // Copy the selected fields to the Displayed Fields dictionary
            _displayedFields.Clear(); 
            // Items are copied in list order, so the displayed dictionary is refilled in the order
            // the user arranged, as far as the dictionary keeps insertion order.
            foreach (IndexField fieldIndex in _displayedFieldsList.Items)
            {
                // IndexField rebuilds the original id and name pair, so keys survive even though
                // the list shows only names.
                _displayedFields.Add(fieldIndex.KeyValuePair);
            } 
            _availableFields.Clear();
            foreach (IndexField fieldIndex in _availableFieldsList.Items)
            {
                // The caller's dictionaries are rewritten only after the empty check above passes,
                // so they stay untouched when the error is shown and the dialog stays open.
                // Add throws if two items share an ID.
                _availableFields.Add(fieldIndex.KeyValuePair);
            } 

            // Only this path sets OK. The cancel button closes with Cancel and leaves both
            // dictionaries as they were, unless Restore Default already replaced them.
            DialogResult = DialogResult.OK;
            Close();
        }
        #endregion

        #region Button Events

        /// <summary>
        /// Handles the Click event of the _RestoreDefault control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void _RestoreDefault_Click(object sender, EventArgs e)
        {
            // Passing the fields by ref lets the delegate either refill the existing dictionaries
            // or swap in new ones; either way, the lists are rebuilt from whatever the fields hold
            // afterwards.
            _restoreDefaultMethod(ref _displayedFields, ref _availableFields);            
            // Any moves the user made before clicking are discarded, because the lists are rebuilt
            // only from the dictionaries.
            _updateDisplayList();
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container owns the grid bag layouts created in InitializeComponent,
            // so disposing it releases them along with the form.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FieldChooserForm));
            this.gridBagLayout1 = new GridBagLayout(this.components);
            this.layoutPanel2 = new LayoutPanel();
            this.layoutPanel6 = new LayoutPanel();
            this._buttonHelp = new HelpButton();
            this._RestoreDefault = new LayoutXPButton();
            this.layoutPanel3 = new LayoutPanel();
            this._okButton = new LayoutXPButton();
            this._cancelButton = new LayoutXPButton();
            this.layoutPanel1 = new LayoutPanel();
            this.layoutPanel4 = new LayoutPanel();
            this.layoutPanel5 = new LayoutPanel();
            this._moveDownButton = new LayoutXPButton();
            this._moveUpButton = new LayoutXPButton();
            this._displayedLabel = new LayoutLabel();
            this._availableLabel = new LayoutLabel();
            this.centerButtonsPanel = new LayoutPanel();
            this._leftArrowButton = new LayoutXPButton();
            this._rightArrowButton = new LayoutXPButton();
            this._availableFieldsList = new ListBox();
            this._displayedFieldsList = new ListBox();
            this._descriptionLabel = new AutoSizeLabel();
            this.centerGridBagLayout = new GridBagLayout(this.components);
            this.bottomGridBagLayout = new GridBagLayout(this.components);
            this.centerButtonsgridBagLayout = new GridBagLayout(this.components);
            this.gridBagLayout2 = new GridBagLayout(this.components);
            ((ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            this.layoutPanel2.SuspendLayout();
            this.layoutPanel1.SuspendLayout();
            this.layoutPanel4.SuspendLayout();
            this.centerButtonsPanel.SuspendLayout();
            ((ISupportInitialize)(this.centerGridBagLayout)).BeginInit();
            ((ISupportInitialize)(this.bottomGridBagLayout)).BeginInit();
            ((ISupportInitialize)(this.centerButtonsgridBagLayout)).BeginInit();
            ((ISupportInitialize)(this.gridBagLayout2)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayout1
            // 
            this.gridBagLayout1.BottomMargin = 15;
            this.gridBagLayout1.ContainerControl = this;
            this.gridBagLayout1.HorzFarMargin = 15;
            this.gridBagLayout1.HorzNearMargin = 15;
            this.gridBagLayout1.TopMargin = 15;
            // 
            // layoutPanel2
            // 
            this.gridBagLayout1.SetConstraints(this.layoutPanel2, new GridBagConstraints(0, 2, 1, 1, 0D, 0D, AnchorTypes.Center, FillType.Horizontal, new Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutPanel2.Controls.Add(this.layoutPanel6);
            this.layoutPanel2.Controls.Add(this._buttonHelp);
            this.layoutPanel2.Controls.Add(this._RestoreDefault);
            this.layoutPanel2.Controls.Add(this.layoutPanel3);
            this.layoutPanel2.Controls.Add(this._okButton);
            this.layoutPanel2.Controls.Add(this._cancelButton);
            this.layoutPanel2.Location = new Point(15, 406);
            this.gridBagLayout1.SetMinimumSize(this.layoutPanel2, new Size(381, 23));
            this.layoutPanel2.Name = "layoutPanel2";
            this.layoutPanel2.PreferredSize = new Size(381, 23);
            this.gridBagLayout1.SetPreferredSize(this.layoutPanel2, new Size(381, 23));
            this.layoutPanel2.Size = new Size(381, 23);
            this.layoutPanel2.TabIndex = 2;
            // 
            // layoutPanel6
            // 
            this.bottomGridBagLayout.SetConstraints(this.layoutPanel6, new GridBagConstraints(1, 0, 1, 1, 0D, 0D, AnchorTypes.Center, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutPanel6.Location = new Point(22, -3);
            this.layoutPanel6.Name = "layoutPanel6";
            this.layoutPanel6.PreferredSize = new Size(11, 29);
            this.layoutPanel6.Size = new Size(11, 29);
            this.layoutPanel6.TabIndex = 29;
            // 
            // _buttonHelp
            // 
            this.bottomGridBagLayout.SetConstraints(this._buttonHelp, new GridBagConstraints(0, 0, 1, 1, 0D, 0D, AnchorTypes.Center, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonHelp.Disable = ((Image)(resources.GetObject("_buttonHelp.Disable")));
            this._buttonHelp.Location = new Point(0, 0);
            this._buttonHelp.MouseOver = ((Image)(resources.GetObject("_buttonHelp.MouseOver")));
            this._buttonHelp.Name = "_buttonHelp";
            this._buttonHelp.Normal = ((Image)(resources.GetObject("_buttonHelp.Normal")));
            this._buttonHelp.Pressed = false;
            this._buttonHelp.Selected = ((Image)(resources.GetObject("_buttonHelp.Selected")));
            this._buttonHelp.Size = new Size(22, 22);
            this._buttonHelp.TabIndex = 28;
            // 
            // _RestoreDefault
            // 
            this._RestoreDefault.AutoSize = true;
            this.bottomGridBagLayout.SetConstraints(this._RestoreDefault, new GridBagConstraints(2, 0, 1, 1, 0D, 0D, AnchorTypes.West, FillType.None, new Insets(0, 0, 10, 0), 0, 0, false));
            this._RestoreDefault.HGap = 15;
            this._RestoreDefault.Location = new Point(33, 0);
            this._RestoreDefault.Name = "_RestoreDefault";
            this._RestoreDefault.Size = new Size(120, 23);
            this._RestoreDefault.TabIndex = 9;
            this._RestoreDefault.Text = "_RestoreDefault";
            this._RestoreDefault.UIStyle = UIStyle.WindowsXP;
            this._RestoreDefault.Click += new EventHandler(this._RestoreDefault_Click);
            // 
            // layoutPanel3
            // 
            this.bottomGridBagLayout.SetConstraints(this.layoutPanel3, new GridBagConstraints(3, 0, 1, 1, 1D, 0D, AnchorTypes.Center, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutPanel3.Location = new Point(163, -3);
            this.layoutPanel3.Name = "layoutPanel3";
            this.layoutPanel3.PreferredSize = new Size(10, 29);
            this.layoutPanel3.Size = new Size(10, 29);
            this.layoutPanel3.TabIndex = 2;
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this.bottomGridBagLayout.SetConstraints(this._okButton, new GridBagConstraints(4, 0, 1, 1, 0D, 0D, AnchorTypes.Center, FillType.None, new Insets(0, 0, 10, 0), 0, 0, false));
            this._okButton.HGap = 15;
            this._okButton.Location = new Point(173, 0);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new Size(88, 23);
            this._okButton.TabIndex = 7;
            this._okButton.Text = "_okButton";
            this._okButton.UIStyle = UIStyle.WindowsXP;
            this._okButton.Click += new EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this.bottomGridBagLayout.SetConstraints(this._cancelButton, new GridBagConstraints(5, 0, 1, 1, 0D, 0D, AnchorTypes.Center, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.HGap = 15;
            this._cancelButton.Location = new Point(271, 0);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new Size(110, 23);
            this._cancelButton.TabIndex = 8;
            this._cancelButton.Text = "_cancelButton";
            this._cancelButton.UIStyle = UIStyle.WindowsXP;
            // 
            // layoutPanel1
            // 
            this.gridBagLayout1.SetConstraints(this.layoutPanel1, new GridBagConstraints(0, 1, 1, 1, 1D, 1D, AnchorTypes.Center, FillType.Both, new Insets(0, 0, 0, 10), 0, 0, false));
            this.layoutPanel1.Controls.Add(this.layoutPanel4);
            this.layoutPanel1.Controls.Add(this._displayedLabel);
            this.layoutPanel1.Controls.Add(this._availableLabel);
            this.layoutPanel1.Controls.Add(this.centerButtonsPanel);
            this.layoutPanel1.Controls.Add(this._availableFieldsList);
            this.layoutPanel1.Controls.Add(this._displayedFieldsList);
            this.layoutPanel1.Location = new Point(15, 28);
            this.layoutPanel1.Margin = new Padding(3, 3, 0, 3);
            this.gridBagLayout1.SetMinimumSize(this.layoutPanel1, new Size(381, 368));
            this.layoutPanel1.Name = "layoutPanel1";
            this.layoutPanel1.PreferredSize = new Size(381, 368);
            this.gridBagLayout1.SetPreferredSize(this.layoutPanel1, new Size(381, 368));
            this.layoutPanel1.Size = new Size(381, 368);
            this.layoutPanel1.TabIndex = 1;
            // 
            // layoutPanel4
            // 
            this.centerGridBagLayout.SetConstraints(this.layoutPanel4, new GridBagConstraints(3, 1, 1, 1, 0D, 0D, AnchorTypes.Center, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutPanel4.Controls.Add(this.layoutPanel5);
            this.layoutPanel4.Controls.Add(this._moveDownButton);
            this.layoutPanel4.Controls.Add(this._moveUpButton);
            this.layoutPanel4.Location = new Point(349, 68);
            this.layoutPanel4.Name = "layoutPanel4";
            this.layoutPanel4.PreferredSize = new Size(32, 263);
            this.layoutPanel4.Size = new Size(32, 263);
            this.layoutPanel4.TabIndex = 7;
            // 
            // layoutPanel5
            // 
            this.gridBagLayout2.SetConstraints(this.layoutPanel5, new GridBagConstraints(0, 0, 1, 2, 0D, 0D, AnchorTypes.Center, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutPanel5.Location = new Point(1, 107);
            this.layoutPanel5.Name = "layoutPanel5";
            this.layoutPanel5.PreferredSize = new Size(5, 48);
            this.layoutPanel5.Size = new Size(5, 48);
            this.layoutPanel5.TabIndex = 6;
            // 
            // _moveDownButton
            // 
            this._moveDownButton.AutoSize = true;
            this._moveDownButton.ButtonType = new ButtonType(ButtonBackgroundImageType.Standard, ButtonImageType.ScrollDown);
            this.gridBagLayout2.SetConstraints(this._moveDownButton, new GridBagConstraints(1, 1, 1, 1, 0D, 0D, AnchorTypes.East, FillType.None, new Insets(0, 10, 0, 0), 0, 0, false));
            this._moveDownButton.HGap = 15;
            this._moveDownButton.Location = new Point(6, 136);
            this._moveDownButton.Name = "_moveDownButton";
            this._moveDownButton.Size = new Size(25, 25);
            this._moveDownButton.TabIndex = 5;
            this._moveDownButton.UIStyle = UIStyle.WindowsXP;
            this._moveDownButton.Click += new EventHandler(this._moveDownButton_Click);
            // 
            // _moveUpButton
            // 
            this._moveUpButton.AutoSize = true;
            this._moveUpButton.ButtonType = new ButtonType(ButtonBackgroundImageType.Standard, ButtonImageType.ScrollUp);
            this.gridBagLayout2.SetConstraints(this._moveUpButton, new GridBagConstraints(1, 0, 1, 1, 0D, 0D, AnchorTypes.East, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
            this._moveUpButton.HGap = 15;
            this._moveUpButton.Location = new Point(6, 101);
            this._moveUpButton.Name = "_moveUpButton";
            this._moveUpButton.Size = new Size(25, 25);
            this._moveUpButton.TabIndex = 4;
            this._moveUpButton.UIStyle = UIStyle.WindowsXP;
            this._moveUpButton.Click += new EventHandler(this._moveUpButton_Click);
            // 
            // _displayedLabel
            // 
            this._displayedLabel.AutoSize = true;
            this.centerGridBagLayout.SetConstraints(this._displayedLabel, new GridBagConstraints(2, 0, 1, 1, 0D, 0D, AnchorTypes.West, FillType.None, new Insets(0, 0, 0, 3), 0, 0, false));
            this._displayedLabel.Location = new Point(192, 15);
            this._displayedLabel.Name = "_displayedLabel";
            this._displayedLabel.Size = new Size(83, 13);
            this._displayedLabel.TabIndex = 4;
            this._displayedLabel.Text = "_displayedLabel";
            // 
            // _availableLabel
            // 
            this._availableLabel.AutoSize = true;
            this.centerGridBagLayout.SetConstraints(this._availableLabel, new GridBagConstraints(0, 0, 1, 1, 0D, 0D, AnchorTypes.West, FillType.None, new Insets(0, 0, 0, 3), 0, 0, false));
            this._availableLabel.Location = new Point(0, 15);
            this._availableLabel.Name = "_availableLabel";
            this._availableLabel.Size = new Size(81, 13);
            this._availableLabel.TabIndex = 3;
            this._availableLabel.Text = "_availableLabel";
            // 
            // centerButtonsPanel
            // 
            this.centerGridBagLayout.SetConstraints(this.centerButtonsPanel, new GridBagConstraints(1, 1, 1, 1, 0D, 0D, AnchorTypes.Center, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
            this.centerButtonsPanel.Controls.Add(this._leftArrowButton);
            this.centerButtonsPanel.Controls.Add(this._rightArrowButton);
            this.centerButtonsPanel.Location = new Point(157, 66);
            this.centerButtonsPanel.Name = "centerButtonsPanel";
            this.centerButtonsPanel.PreferredSize = new Size(35, 266);
            this.centerButtonsPanel.Size = new Size(35, 266);
            this.centerButtonsPanel.TabIndex = 2;
            // 
            // _leftArrowButton
            // 
            this._leftArrowButton.AutoSize = true;
            this._leftArrowButton.ButtonType = new ButtonType(ButtonBackgroundImageType.Standard, ButtonImageType.ScrollLeft);
            this.centerButtonsgridBagLayout.SetConstraints(this._leftArrowButton, new GridBagConstraints(0, 0, 1, 1, 0D, 0D, AnchorTypes.Center, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
            this._leftArrowButton.HGap = 15;
            this._leftArrowButton.Location = new Point(5, 103);
            this._leftArrowButton.Name = "_leftArrowButton";
            this._leftArrowButton.Size = new Size(25, 25);
            this._leftArrowButton.TabIndex = 2;
            this._leftArrowButton.UIStyle = UIStyle.WindowsXP;
            this._leftArrowButton.Click += new EventHandler(this._leftArrowButton_Click);
            // 
            // _rightArrowButton
            // 
            this._rightArrowButton.AutoSize = true;
            this._rightArrowButton.ButtonType = new ButtonType(ButtonBackgroundImageType.Standard, ButtonImageType.ScrollRight);
            this.centerButtonsgridBagLayout.SetConstraints(this._rightArrowButton, new GridBagConstraints(0, 1, 1, 1, 0D, 0D, AnchorTypes.Center, FillType.None, new Insets(0, 10, 0, 0), 0, 0, false));
            this._rightArrowButton.HGap = 15;
            this._rightArrowButton.Location = new Point(5, 138);
            this._rightArrowButton.Name = "_rightArrowButton";
            this._rightArrowButton.Size = new Size(25, 25);
            this._rightArrowButton.TabIndex = 3;
            this._rightArrowButton.UIStyle = UIStyle.WindowsXP;
            this._rightArrowButton.Click += new EventHandler(this._rightArrowButton_Click);
            // 
            // _availableFieldsList
            // 
            this.centerGridBagLayout.SetConstraints(this._availableFieldsList, new GridBagConstraints(0, 1, 1, 1, 0.5D, 0.5D, AnchorTypes.Center, FillType.Both, new Insets(0, 0, 0, 0), 0, 0, false));
            this._availableFieldsList.FormattingEnabled = true;
            this._availableFieldsList.HorizontalScrollbar = true;
            this._availableFieldsList.Location = new Point(0, 31);
            this.centerGridBagLayout.SetMinimumSize(this._availableFieldsList, new Size(175, 342));
            this._availableFieldsList.Name = "_availableFieldsList";
            this.centerGridBagLayout.SetPreferredSize(this._availableFieldsList, new Size(175, 342));
            this._availableFieldsList.SelectionMode = SelectionMode.MultiExtended;
            this._availableFieldsList.Size = new Size(157, 329);
            this._availableFieldsList.TabIndex = 1;
            this._availableFieldsList.SelectedIndexChanged += new EventHandler(this._availableFieldsList_SelectedIndexChanged);
            // 
            // _displayedFieldsList
            // 
            this.centerGridBagLayout.SetConstraints(this._displayedFieldsList, new GridBagConstraints(2, 1, 1, 1, 0.5D, 0.5D, AnchorTypes.Center, FillType.Both, new Insets(0, 0, 0, 0), 0, 0, false));
            this._displayedFieldsList.FormattingEnabled = true;
            this._displayedFieldsList.HorizontalScrollbar = true;
            this._displayedFieldsList.Location = new Point(192, 31);
            this.centerGridBagLayout.SetMinimumSize(this._displayedFieldsList, new Size(175, 342));
            this._displayedFieldsList.Name = "_displayedFieldsList";
            this.centerGridBagLayout.SetPreferredSize(this._displayedFieldsList, new Size(175, 342));
            this._displayedFieldsList.SelectionMode = SelectionMode.MultiExtended;
            this._displayedFieldsList.Size = new Size(157, 329);
            this._displayedFieldsList.TabIndex = 6;
            this._displayedFieldsList.SelectedIndexChanged += new EventHandler(this._displayedFieldsList_SelectedIndexChanged);
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this._descriptionLabel, new GridBagConstraints(0, 0, 1, 1, 0D, 0D, AnchorTypes.Center, FillType.Horizontal, new Insets(0, 0, 0, 0), 0, 0, false));
            this._descriptionLabel.Location = new Point(15, 15);
            this._descriptionLabel.MaximumSize = new Size(381, 0);
            this.gridBagLayout1.SetMinimumSize(this._descriptionLabel, new Size(90, 13));
            this._descriptionLabel.Name = "_descriptionLabel";
            this.gridBagLayout1.SetPreferredSize(this._descriptionLabel, new Size(90, 13));
            this._descriptionLabel.Size = new Size(90, 13);
            this._descriptionLabel.TabIndex = 0;
            this._descriptionLabel.Text = "_descriptionLabel";
            // 
            // centerGridBagLayout
            // 
            this.centerGridBagLayout.ContainerControl = this.layoutPanel1;
            this.centerGridBagLayout.TopMargin = 15;
            // 
            // bottomGridBagLayout
            // 
            this.bottomGridBagLayout.ContainerControl = this.layoutPanel2;
            // 
            // centerButtonsgridBagLayout
            // 
            this.centerButtonsgridBagLayout.ContainerControl = this.centerButtonsPanel;
            // 
            // gridBagLayout2
            // 
            this.gridBagLayout2.ContainerControl = this.layoutPanel4;
            // 
            // FieldChooserForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(223, 224, 226);
            this.ClientSize = new Size(431, 444);
            this.Controls.Add(this.layoutPanel2);
            this.Controls.Add(this.layoutPanel1);
            this.Controls.Add(this._descriptionLabel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FieldChooserForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "FieldChooser";
            this.Load += new EventHandler(this.FieldChooserForm_Load);
            ((ISupportInitialize)(this.gridBagLayout1)).EndInit();
            this.layoutPanel2.ResumeLayout(false);
            this.layoutPanel1.ResumeLayout(false);
            this.layoutPanel1.PerformLayout();
            this.layoutPanel4.ResumeLayout(false);
            this.centerButtonsPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.centerGridBagLayout)).EndInit();
            ((ISupportInitialize)(this.bottomGridBagLayout)).EndInit();
            ((ISupportInitialize)(this.centerButtonsgridBagLayout)).EndInit();
            ((ISupportInitialize)(this.gridBagLayout2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Names of resources used by this class.
        /// </summary>
        private abstract class Strings
        {
            /// <summary>
            /// OK.
            /// </summary>
            public const string OK = "OK";

            /// <summary>
            /// Cancel.
            /// </summary>
            public const string Cancel = "Cancel";

            /// <summary>
            /// Restore Default.
            /// </summary>
            public const string FieldChooserForm_RestoreDefault = "FieldChooserForm_RestoreDefault";

            /// <summary>
            /// Available Fields.
            /// </summary>
            public const string FieldChooserForm_AvailableFieldsCaption = "FieldChooserForm_AvailableFieldsCaption";

            /// <summary>
            /// Displayed Fields.
            /// </summary>
            public const string FieldChooserForm_DisplayedFieldsCaption = "FieldChooserForm_DisplayedFieldsCaption";

            /// <summary>
            /// Please Verify.
            /// </summary>
            public const string FieldChooserForm_ErrorMessageCaption = "FieldChooserForm_ErrorMessageCaption";

            /// <summary>
            /// At least one field must be selected.
            /// </summary>
            public const string FieldChooserForm_ErrorMessageText = "FieldChooserForm_ErrorMessageText";

            /// <summary>
            /// Initializes a new instance of the <see cref="Strings"/> class.
            /// </summary>
            protected Strings()
            {
            }
        }

        #region Nested Classes

        /// <summary>
        /// Represents an item in a list.
        /// </summary>
        private class IndexField
        {
            /// <summary>
            /// The dictionary key for the field; it is never shown, but it is written back on OK.
            /// </summary>
            private string _id;
            /// <summary>
            /// The display name the list box shows for this item.
            /// </summary>
            private string _name;

            /// <summary>
            /// Initializes a new instance of the <see cref="IndexField"/> class.
            /// </summary>
            /// <param name="id">The id.</param>
            /// <param name="name">The name.</param>
            public IndexField(string id, string name)
            {
                _id = id;
                _name = name;
            }
            
            /// <summary>
            /// Gets the ID.
            /// </summary>
            /// <value>ID.</value>
            public string ID
            {
                get
                {
                    return _id;
                }
            }

            /// <summary>
            /// Gets the KeyValuePair of the field (id, name).
            /// </summary>
            /// <value>KeyValuePair.</value>
            public KeyValuePair<string, string> KeyValuePair
            {
                get
                {
                    // Builds a new pair on each call from the stored id and name; the OK handler
                    // uses it to write items back into the dictionaries.
                    return new KeyValuePair<string,string>(_id,_name);
                }
            }

            /// <summary>
            /// Gets the name.
            /// </summary>
            /// <value>The name.</value>
            public string Name
            {
                get
                {
                    return _name;
                }
            }
            
            /// <summary>
            /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
            /// </summary>
            /// <returns>
            /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
            /// </returns>
            public override string ToString()
            {
                // ListBox shows each item through ToString, so the list displays the field name
                // while the id stays hidden.
                return _name.ToString();
            }
        }
        #endregion
    }
}
