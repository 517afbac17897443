/*
 * A Windows Forms dialog that edits a file-size policy rule: a lower bound ("bigger than"), an
 * upper bound ("smaller than") or both, each entered as a number plus a unit. Init either creates
 * a new predicate or takes an existing one. It then loads a single definition item whose
 * ComparisonMode says which bounds are set, whose Value holds byte counts and whose PublicInfo
 * holds unit codes, and maps these onto the check boxes, up-down boxes and combos. Clicking OK
 * runs _ApplyChanges, which validates the input, converts it back to bytes, writes it into that
 * item and commits the predicate tree through the policy manager. Init must run before the dialog
 * is shown, because every handler relies on the fields it sets.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Utils;
using System.Resources;


namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
	/// <summary>
	/// Implements IPredicateForm, so a caller can Init the form with a predicate, show it modally
	/// and then read the resulting predicate back through Predicate.
	/// </summary>
	public class FilePropertiesSizeRule : Form, IPredicateForm
	{
		/// <summary>
		/// Unit codes are kept in PublicInfo and in the hidden value column of each combo item, so
		/// they must match what _SelectItem switches on.
		/// </summary>
		private class FileSizeTypes
		{
			public const string Bytes = "b";
			public const string Kilobytes = "kb";
			public const string Megabytes = "mb";
			public const string Gigabytes = "gb";

			/// <summary>
			/// Units are binary multiples: 1 kb is 1024 bytes, 1 mb is 1,048,576 bytes and 1 gb is
			/// 1,073,741,824 bytes.
			/// </summary>
			public const int KiloSize = 1024;
		}

		/// <summary>
		/// When both bounds are set, this character joins the two byte counts in Value and the two
		/// unit codes in PublicInfo, bigger first. For example, bigger 1 kb and smaller 10 mb are
		/// stored as Value "1024x10485760" and PublicInfo "kbxmb".
		/// </summary>
		private const char ITEMS_SEPERATOR = 'x';

		/// <summary>
		/// These are resource keys passed to LocalizationUtils.GetString, not the text that is
		/// displayed.
		/// </summary>
		private abstract class Strings
		{
			public const string FilePropertiesSizeRule_BiggerThan = "FilePropertiesSizeRule_BiggerThan";
			public const string FilePropertiesSizeRule_SmallerThan = "FilePropertiesSizeRule_SmallerThan";
			public const string FileProperties_Title = "FileProperties_Title";
			public const string FilePropertiesSizeRule_CheckOneCheckBox = "FilePropertiesSizeRule_CheckOneCheckBox";
			public const string FilePropertiesSizeRule_ValuesIllegal = "FilePropertiesSizeRule_ValuesIllegal";
			public const string BasicRuleDetails_EmptyName = "BasicRuleDetails_EmptyName";
			public const string FilePropertiesSizeRule_ExplanationFormat = "FilePropertiesSizeRule_ExplanationFormat";
			public const string FilePropertiesSizeRule_InvalidNameCaption = "FilePropertiesSizeRule_InvalidNameCaption";
			public const string FilePropertiesSizeRule_InvalidName = "FilePropertiesSizeRule_InvalidName";
			public const string FilePropertiesSizeRule_NameAlreadyUsedCaption = "FilePropertiesSizeRule_NameAlreadyUsedCaption";
			public const string FilePropertiesSizeRule_NameAlreadyUsed = "FilePropertiesSizeRule_NameAlreadyUsed";
			public const string UntitledStr = "UntitledStr";
			/// <summary>
			/// Joined with ContextParameter in _Localize to build the key for the rule type name,
			/// for example "FilePropertiesRule_FileSize".
			/// </summary>
			public const string FilePropertiesRulePrefix = "FilePropertiesRule_";
			public const string OK = "OK";
			public const string Cancel = "Cancel";
		}

		/// <summary>
		/// Holds the name the rule had when opened, or the localized untitled text for a new rule.
		/// It is used in the title and by _IsNewName.
		/// </summary>
		private string _originalName = string.Empty;
		private CompareModes _initialCompareMode;
		/// <summary>
		/// Set when Init receives a null predicate. It decides whether _policyDef is attached on
		/// save and whether the built-in lock can apply.
		/// </summary>
		private bool _isNew;
		/// <summary>
		/// The single item that carries the thresholds: Value holds bytes, PublicInfo holds units
		/// and ComparisonMode records which bounds are active.
		/// </summary>
		private DefItem _itemDef;
		/// <summary>
		/// For a new rule this is a freshly created offline definition; otherwise it is the
		/// predicate's ParameterValuesDefinition.
		/// </summary>
		private PolicyDefinition _policyDef;
		private ResourceManager _resourceManager;
		private ContextPredicate _contextPred;
		private IPolicyManager _policyMgr;

		private System.ComponentModel.IContainer components;
		private BasicRuleDetails _basicRuleDetails;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout _mainGridBagLayout;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel _explanationLabel;
		private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox _chkSmallerThan;
		private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox _chkBiggerThan;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _pnlBottomHolder;
		private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox _nudSmallerThan;
		private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox _nudBiggerThan;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _pnlRightHolder;
		private Caltavex.UI.Common.Controls.Layout.LayoutComboBox _cmbSmallerThan;
		private Xceed.Editors.WinButton winButton1;
		private Caltavex.UI.Common.Controls.Layout.LayoutComboBox _cmbBiggerThan;
		private Xceed.Editors.WinButton dropDownButton1;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _pnlButtonsPanel;
		private Caltavex.UI.Common.Controls.XP.XpButton _btnCancel;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
		private Caltavex.UI.Common.Controls.XP.XpButton _btnOK;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel layoutPanel1;
		private Caltavex.UI.Common.Controls.Basic.HelpButton _helpButton;

		/// <summary>
		/// Raised in _ApplyChanges after the thresholds and details are written but before
		/// CommitItemTree, so handlers run before anything is persisted.
		/// </summary>
		public event EventHandler BeforeSave;

		public FilePropertiesSizeRule()
		{
			InitializeComponent();
		}

		/// <summary>
		/// After a successful OK, this returns the predicate rebuilt from the item that
		/// CommitItemTree returned, not the instance passed to Init.
		/// </summary>
		public BasePredicate Predicate
		{
			get { return _contextPred; }
		}


		public string HelpTopic
		{
            set { _helpButton.HelpTopic = value; }
		}

		/// <summary>
		/// A null contextPred means a new rule is being created. The call order below matters:
		/// _Localize needs both the predicate and the resource manager, and the combos must be
		/// filled before _SelectItem indexes them.
		/// </summary>
		public void Init(IPolicyManager policyMgr, ResourceManager resourceManager, BasePredicate contextPred, object additionalInfo)
		{
			_policyMgr = policyMgr;

			if (contextPred == null)
			{
				_isNew = true;
				// A new predicate starts on the FileSize parameter with Ignore mode, so the switch
				// below lands in the Ignore case.
				_contextPred = DlpPolicyUtils.CreateNewContextPredicate(_policyMgr);
                _contextPred.ContextParameter = "FileSize";
                _contextPred.CompareMode = CompareModes.Ignore;
				_policyDef = PolicyDefinition.CreateOfflineDefinition(false);
                _originalName = LocalizationUtils.GetString(resourceManager, Strings.UntitledStr);
			}
			else
			{
				_contextPred = contextPred as ContextPredicate;
                _originalName = _contextPred.Name;
			}

			_initialCompareMode = _contextPred.CompareMode;
			if (_contextPred == null)
			{
			    throw new ArgumentException("contextPred");
			}

        	_resourceManager = resourceManager;

			_Localize();

            // The details control receives the predicate's def item before the lines below reset
            // its parameter, operator and values.
            _basicRuleDetails.InitDetails(_contextPred.ToDefItem());
			
			_contextPred.ContextParameter = "FileSize";
			_contextPred.ConditionalOperator = ConditionalOperators.Equals;
			// The size thresholds are kept in _itemDef inside _policyDef, not in the predicate's
			// own Values.
			_contextPred.Values.Clear();
			if (_policyDef == null)
			{
				_policyDef = _contextPred.ParameterValuesDefinition;
			}

			_FillTypesCombos();
			// A definition with no Id gets a blank generated item in Ignore mode; otherwise the
			// first item of the stored definition is loaded.
			if (_policyDef.Id == null)
			{
				_itemDef = _policyDef.GenerateDefItem(string.Empty, string.Empty, string.Empty);
				_itemDef.ComparisonMode = CompareModes.Ignore;
			}
			else
			{
				bool isComplete;
				uint totalItemsRemaining;
				// Only the first item of the first chunk (up to 10000) is used. An empty result
				// makes itemDefs[0] throw.
				IList<DefItem> itemDefs = _policyMgr.GetAllDefItemsFirstChunk(_policyDef, 10000,
				                                                              null, out isComplete, out totalItemsRemaining);
				_itemDef = itemDefs[0];
			}

			// The modes map to the check boxes as follows: Trigger is bigger-than only, NoTrigger
			// is smaller-than only, TriggerAndNoTrigger is both and Ignore is neither.
			// _ApplyChanges writes them with the same mapping.
			switch (_itemDef.ComparisonMode)
			{
				case CompareModes.Trigger:
					// The stored byte count is shown in its saved unit. For example, Value
					// "3145728" with PublicInfo "mb" gives 3145728 / 1048576 = 3 in the up-down
					// box.
					long biggerBytesTrigger = Convert.ToInt64(_itemDef.Value);
					string type = _itemDef.PublicInfo;
					biggerBytesTrigger = _GetTypedSize(biggerBytesTrigger, type);
					_SelectItem(_cmbBiggerThan, type);
					_chkBiggerThan.Checked = true;
					_chkSmallerThan.Checked = false;
					_nudBiggerThan.Value = biggerBytesTrigger;
					break;
				case CompareModes.NoTrigger:
					long smallerBytesTrigger = Convert.ToInt64(_itemDef.Value);
					string smallerType = _itemDef.PublicInfo;
					smallerBytesTrigger = _GetTypedSize(smallerBytesTrigger, smallerType);
					_SelectItem(_cmbSmallerThan, smallerType);
					_chkSmallerThan.Checked = true;
					_chkBiggerThan.Checked = false;
					_nudSmallerThan.Value = smallerBytesTrigger;
					break;
				case CompareModes.TriggerAndNoTrigger:

					// Index 0 of each split array is the bigger-than bound and index 1 is the
					// smaller-than bound, matching the order _ApplyChanges writes.
					string[] comparedValues = _itemDef.Value.Split(ITEMS_SEPERATOR);
					string[] comparedTypes = _itemDef.PublicInfo.Split(ITEMS_SEPERATOR);
					long bTrigger = Convert.ToInt64(comparedValues[0]);
					string bType = comparedTypes[0];
					bTrigger = _GetTypedSize(bTrigger, bType);
					long smallerTrigger = Convert.ToInt64(comparedValues[1]);
					string smallerCompareType = comparedTypes[1];
					smallerTrigger = _GetTypedSize(smallerTrigger, smallerCompareType);

					_SelectItem(_cmbBiggerThan, bType);
					_SelectItem(_cmbSmallerThan, smallerCompareType);
					_chkBiggerThan.Checked = true;
					_chkSmallerThan.Checked = true;
					_nudBiggerThan.Value = bTrigger;
					_nudSmallerThan.Value = smallerTrigger;
					break;
				// With no bound set, both units are reset to bytes, so enabling a check box starts
				// from b.
				case CompareModes.Ignore:
					_chkBiggerThan.Checked = false;
					_chkSmallerThan.Checked = false;
					_SelectItem(_cmbBiggerThan, FileSizeTypes.Bytes);
					_SelectItem(_cmbSmallerThan, FileSizeTypes.Bytes);
					break;
				default:
					throw new ArgumentException(string.Format("The CompareMode held an illigal value '{0}'", _contextPred.CompareMode));
			}

			// Calling the click handlers directly brings the enabled state of each up-down box and
			// combo in line with the check states just set.
			_chkBiggerThen_Click(this, EventArgs.Empty);
			_chkSmallerThen_Click(this, EventArgs.Empty);

			// Hooked after the initial _ResizeCombos call, so later size changes of the
			// bigger-than combo re-fit both drop-downs.
			_cmbBiggerThan.Resize += _cmbBiggerThan_Resize;
			// Existing built-in rules are shown read-only.
			if (!_isNew && _contextPred.BuiltIn)
			{
				_DisableForm();
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Routes the explicit IDisposable member to the Form's Dispose.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose();
		}

		#endregion

		#region IPredicateForm Members

		/// <summary>
		/// Delegates to the Form's modal ShowDialog.
		/// </summary>
		DialogResult IPredicateForm.ShowDialog()
		{
			return ShowDialog();
		}

		#endregion

		/// <summary>
		/// The Cancel button takes the OK caption and OK is hidden, so the dialog can only close
		/// through Cancel and nothing is committed.
		/// </summary>
		private void _DisableForm()
		{
			_basicRuleDetails.Enabled = false;
			_nudBiggerThan.Enabled = false;
			_nudSmallerThan.Enabled = false;
			_cmbBiggerThan.Enabled = false;
			_cmbSmallerThan.Enabled = false;
			_chkBiggerThan.Enabled = false;
			_chkSmallerThan.Enabled = false;
			_btnCancel.Text = _btnOK.Text;
			_btnOK.Visible = false;
		}

		/// <summary>
		/// The indexes must match the order in which _FillTypesCombos adds items: b=0, kb=1, mb=2,
		/// gb=3. An unknown code leaves the current selection unchanged.
		/// </summary>
		private void _SelectItem(Xceed.Editors.WinComboBox comboBox, string newVal)
		{
			switch (newVal)
			{
				case FileSizeTypes.Bytes:
					comboBox.SelectedIndex = 0;
					break;
				case FileSizeTypes.Kilobytes:
					comboBox.SelectedIndex = 1;
					break;
				case FileSizeTypes.Megabytes:
					comboBox.SelectedIndex = 2;

					break;
				case FileSizeTypes.Gigabytes:
					comboBox.SelectedIndex = 3;
					break;
			}
		}

		/// <summary>
		/// Each drop-down is made 4 pixels narrower than its combo and tall enough for exactly the
		/// four unit items.
		/// </summary>
		private void _ResizeCombos()
		{
			_cmbBiggerThan.DropDownControl.Width = _cmbBiggerThan.Width - 4;
			_cmbBiggerThan.Columns[0].Width = _cmbBiggerThan.Width - 4;
			_cmbSmallerThan.DropDownControl.Width = _cmbSmallerThan.Width - 4;
			_cmbSmallerThan.Columns[0].Width = _cmbSmallerThan.Width - 4;
			_cmbBiggerThan.DropDownControl.Height = 4 * _cmbBiggerThan.ItemHeight;
			_cmbSmallerThan.DropDownControl.Height = 4 * _cmbSmallerThan.ItemHeight;
		}

		/// <summary>
		/// Each combo gets a hidden "value" column holding the unit code and a visible "text"
		/// column holding the localized label. SelectedItem.Values[0] later yields the code.
		/// </summary>
		private void _FillTypesCombos()
		{
			_cmbBiggerThan.Columns.Clear();
			_cmbBiggerThan.Columns.Add(new Xceed.Editors.ColumnInfo("value", typeof (string)));
			_cmbBiggerThan.Columns.Add(new Xceed.Editors.ColumnInfo("text", typeof (string)));
			_cmbBiggerThan.Columns[0].Visible = false;
			_cmbSmallerThan.Columns.Clear();
			_cmbSmallerThan.Columns.Add(new Xceed.Editors.ColumnInfo("value", typeof (string)));
			_cmbSmallerThan.Columns.Add(new Xceed.Editors.ColumnInfo("text", typeof (string)));
			_cmbSmallerThan.Columns[0].Visible = false;
			_cmbBiggerThan.DisplayFormat = "%text%";
			_cmbSmallerThan.DisplayFormat = "%text%";

        	Xceed.Editors.ComboBoxItem biggerBytes =
				new Xceed.Editors.ComboBoxItem(new object[] {FileSizeTypes.Bytes, LocalizationUtils.GetString(_resourceManager, "FilePropertiesSizeRule_b")});
        	Xceed.Editors.ComboBoxItem biggerKilos =
				new Xceed.Editors.ComboBoxItem(new object[] {FileSizeTypes.Kilobytes, LocalizationUtils.GetString(_resourceManager, "FilePropertiesSizeRule_kb")});
        	Xceed.Editors.ComboBoxItem biggerMegas =
				new Xceed.Editors.ComboBoxItem(new object[] {FileSizeTypes.Megabytes, LocalizationUtils.GetString(_resourceManager, "FilePropertiesSizeRule_mb")});
        	Xceed.Editors.ComboBoxItem biggerGigas =
				new Xceed.Editors.ComboBoxItem(new object[] {FileSizeTypes.Gigabytes, LocalizationUtils.GetString(_resourceManager, "FilePropertiesSizeRule_gb")});

        	Xceed.Editors.ComboBoxItem smallerBytes =
				new Xceed.Editors.ComboBoxItem(new object[] {FileSizeTypes.Bytes, LocalizationUtils.GetString(_resourceManager, "FilePropertiesSizeRule_b")});
        	Xceed.Editors.ComboBoxItem smallerKilos =
				new Xceed.Editors.ComboBoxItem(new object[] {FileSizeTypes.Kilobytes, LocalizationUtils.GetString(_resourceManager, "FilePropertiesSizeRule_kb")});
        	Xceed.Editors.ComboBoxItem smallerMegas =
				new Xceed.Editors.ComboBoxItem(new object[] {FileSizeTypes.Megabytes, LocalizationUtils.GetString(_resourceManager, "FilePropertiesSizeRule_mb")});
        	Xceed.Editors.ComboBoxItem smallerGigas =
				new Xceed.Editors.ComboBoxItem(new object[] {FileSizeTypes.Gigabytes, LocalizationUtils.GetString(_resourceManager, "FilePropertiesSizeRule_gb")});

            _cmbBiggerThan.Items.Add(biggerBytes);
            _cmbBiggerThan.Items.Add(biggerKilos);
            _cmbBiggerThan.Items.Add(biggerMegas);
            _cmbBiggerThan.Items.Add(biggerGigas);
			// Bytes is selected by default; Init may change this through _SelectItem.
			_cmbBiggerThan.SelectedIndex = 0;

            _cmbSmallerThan.Items.Add(smallerBytes);
            _cmbSmallerThan.Items.Add(smallerKilos);
            _cmbSmallerThan.Items.Add(smallerMegas);
            _cmbSmallerThan.Items.Add(smallerGigas);
			_cmbSmallerThan.SelectedIndex = 0;

			_ResizeCombos();
		}

		/// <summary>
		/// Returns true when the predicate has no Id or the entered name differs from
		/// _originalName. Only in that case is name uniqueness checked, so an unchanged name on an
		/// existing rule is not reported as a duplicate of itself.
		/// </summary>
		private bool _IsNewName(string name)
		{
		    return _contextPred.Id == null || name != _originalName;
		}

		/// <summary>
		/// Runs the checks in order and returns false at the first failure after showing its
		/// message. The dialog stays open in that case.
		/// </summary>
		private bool _ValidateData()
		{
			//Validate name is unique and not empty
			if (_IsNewName(_basicRuleDetails.RuleName))
			{
                // A name is rejected if it is already used in either the data-control or the
                // device-control policy container.
                if (_policyMgr.IsItemNameUsed(ReservedDefinitions.DataControlPoliciesContainerId, _basicRuleDetails.RuleName) ||
                    _policyMgr.IsItemNameUsed(ReservedDefinitions.DeviceControlPoliciesContainerId, _basicRuleDetails.RuleName))
				{
                    string message = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesSizeRule_NameAlreadyUsed);
					string caption = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesSizeRule_NameAlreadyUsedCaption);
					MessageBox.Show(this, message, caption);
					return false;
				}
			}

            if (!_policyMgr.IsValidDefName(_basicRuleDetails.RuleName))
			{
				string message = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesSizeRule_InvalidName);
				string caption = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesSizeRule_InvalidNameCaption);
				MessageBox.Show(this, message, caption);
				return false;
			}

			//Check if the compare settings are valid
			if (_basicRuleDetails.ValidateChanges() == false)
			{
                MessageBox.Show(LocalizationUtils.GetString(_resourceManager, Strings.BasicRuleDetails_EmptyName), Text, MessageBoxButtons.OK);
				return false;
			}
			if (_chkSmallerThan.Checked == false && _chkBiggerThan.Checked == false)
			{
                MessageBox.Show(LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesSizeRule_CheckOneCheckBox), Text, MessageBoxButtons.OK);
				return false;
			}


			// Both values are converted to bytes so the units can differ, and smaller-than must
			// strictly exceed bigger-than. For example, bigger 1 mb (1048576) with smaller 1000 kb
			// (1024000) fails because 1024000 <= 1048576.
			if (_chkSmallerThan.Checked && _chkBiggerThan.Checked)
			{
				string valType =_cmbBiggerThan.SelectedItem.Values[0].ToString();
				long biggerVal = _ConvertToBytes(_nudBiggerThan.Value, valType);
				string smallerValType = _cmbSmallerThan.SelectedItem.Values[0].ToString();
				long smallerVal = _ConvertToBytes(_nudSmallerThan.Value, smallerValType);
				if (smallerVal <= biggerVal)
				{
				    MessageBox.Show(LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesSizeRule_ValuesIllegal), Text, MessageBoxButtons.OK);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Converts bytes to the given unit by integer division, which truncates: 5000 bytes as kb
		/// is 5000 / 1024 = 4. An unknown unit code throws.
		/// </summary>
		private long _GetTypedSize(long bytes, string type)
		{
			if (type == FileSizeTypes.Bytes)
			{
				return bytes;
			}
			if (type == FileSizeTypes.Kilobytes)
			{
				return Convert.ToInt64(bytes / (FileSizeTypes.KiloSize));
			}
			if (type == FileSizeTypes.Megabytes)
			{
				return Convert.ToInt64(bytes / (FileSizeTypes.KiloSize * FileSizeTypes.KiloSize));
			}
			if (type == FileSizeTypes.Gigabytes)
			{
				return Convert.ToInt64(bytes / (((long)FileSizeTypes.KiloSize) * FileSizeTypes.KiloSize * FileSizeTypes.KiloSize));
			}
			throw new ArgumentException(string.Format("The type {0} is not valid", type));
		}

		/// <summary>
		/// This is the reverse of _GetTypedSize and works by multiplication. The largest input,
		/// 9,999,999 gb from the up-down maximum, gives 10,737,417,166,258,176 bytes, which still
		/// fits in a long.
		/// </summary>
		private long _ConvertToBytes(long value, string type)
		{
			if (type == FileSizeTypes.Bytes)
			{
				return value;
			}
			if (type == FileSizeTypes.Kilobytes)
			{
				return Convert.ToInt64(value * FileSizeTypes.KiloSize);
			}
			if (type == FileSizeTypes.Megabytes)
			{
				return Convert.ToInt64(value * FileSizeTypes.KiloSize * FileSizeTypes.KiloSize);
			}
			if (type == FileSizeTypes.Gigabytes)
			{
				return Convert.ToInt64(value * ((long) FileSizeTypes.KiloSize*FileSizeTypes.KiloSize*FileSizeTypes.KiloSize));
			}
			throw new ArgumentException(string.Format("The type {0} is not valid", type));
		}

		#region Private Methods

        /// <summary>
        /// Builds the title from the rule type name and _originalName. For existing rules it runs
        /// before Init resets ContextParameter, so it uses the stored parameter.
        /// </summary>
        private void _Localize()
        {
        	string controlParameter = Strings.FilePropertiesRulePrefix + _contextPred.ContextParameter.ToString();
            string ruleTypeName = LocalizationUtils.GetString(_resourceManager, controlParameter);

            Text = LocalizationUtils.GetString(_resourceManager, Strings.FileProperties_Title, ruleTypeName, _originalName);

            _chkBiggerThan.Text = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesSizeRule_BiggerThan);
            _chkSmallerThan.Text = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesSizeRule_SmallerThan);
			_explanationLabel.Text = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesSizeRule_ExplanationFormat);

			_basicRuleDetails.Localize(_resourceManager);

        	Font = LocalizationUtils.NormalFont;
			_basicRuleDetails.Font = LocalizationUtils.NormalFont;

			_btnOK.Text = LocalizationUtils.GetString(_resourceManager, Strings.OK);
			_btnCancel.Text = LocalizationUtils.GetString(_resourceManager, Strings.Cancel);
        }

		/// <summary>
		/// Returns true only after a successful commit. Validation failures and the handled commit
		/// errors return false, which keeps the dialog open.
		/// </summary>
		private bool _ApplyChanges()
		{
			if (!_ValidateData())
			{
				return false;
			}

			try
			{
				string smallerVal = string.Empty;
				long smallerSize = 0;
				string biggerVal = string.Empty;
				long biggerSize = 0;
				string publicInfo = string.Empty;
				string typeUsed = string.Empty;

				// The bigger-than bound is written first so that index 0 of each split array is
				// always the bigger-than bound, which is what Init expects.
				if (_chkBiggerThan.Checked)
				{
					typeUsed = _cmbBiggerThan.SelectedItem.Values[0].ToString();
					biggerSize = _ConvertToBytes(_nudBiggerThan.Value,
					                             typeUsed);
					biggerVal = biggerSize.ToString();
					if (_chkSmallerThan.Checked)
					{
						//in case the BiggerVal is checked and SmallerVal is checked wee need to combine the values
						typeUsed += ITEMS_SEPERATOR + _cmbSmallerThan.SelectedItem.Values[0].ToString();
						smallerSize = _ConvertToBytes(_nudSmallerThan.Value,
						                              _cmbSmallerThan.SelectedItem.Values[0].ToString());
						biggerVal = biggerVal + ITEMS_SEPERATOR + smallerSize;
						_itemDef.ComparisonMode = CompareModes.TriggerAndNoTrigger;
					}
					else
					{
						_itemDef.ComparisonMode = CompareModes.Trigger;
					}
				}
				else if (_chkSmallerThan.Checked)
				{
					typeUsed = _cmbSmallerThan.SelectedItem.Values[0].ToString();
					smallerSize = _ConvertToBytes(_nudSmallerThan.Value,
					                              typeUsed);
					// When only smaller-than is checked, its byte count goes into the same Value
					// field, and NoTrigger records which bound it is.
					biggerVal = smallerSize.ToString();
					_itemDef.ComparisonMode = CompareModes.NoTrigger;
				}

				_itemDef.Value = biggerVal;
				_itemDef.PublicInfo = typeUsed;


				_basicRuleDetails.CommitChanges(_contextPred.ToDefItem());

				// Only a new rule needs its definition attached; an existing predicate already
				// refers to the one it was loaded from.
				if (_isNew)
				{
					_contextPred.ParameterValuesDefinition = _policyDef;
				}

			    if (BeforeSave != null)
			    {
			        BeforeSave(this, EventArgs.Empty);
			    }

				// _contextPred is replaced with a predicate wrapping the committed item, which is
				// what Predicate then returns.
				_contextPred = new ContextPredicate(_policyMgr.CommitItemTree(_contextPred.ToDefItem(), true, true));
				return true;
			}
			catch (SOperationAbortedException oae)
			{
				// Commit errors for a duplicate or invalid name reuse the validation messages.
				// DataNotLocked is shown as a general error, and any other error is rethrown to
				// the caller.
				if (oae.Error == Errors.DefinitionNameAlreadyInUse)
				{
					MessageBox.Show(LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesSizeRule_NameAlreadyUsed), Text, MessageBoxButtons.OK);
					return false;
				}
				if (oae.Error == Errors.InvalidDefinitionName)
				{
					MessageBox.Show(LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesSizeRule_InvalidName), Text, MessageBoxButtons.OK);
					return false;
				}
				if (oae.Error == Errors.DataNotLocked)
				{
					MessageBoxUtils.ShowError(_resourceManager, oae.Error);
					return false;
				}
				else
				{
					throw;
				}
			}
		}

		#endregion Private Methods

		#region Events

		private void _cmbBiggerThan_Resize(object sender, EventArgs e)
		{
			_ResizeCombos();
		}

		/// <summary>
		/// The dialog closes with OK only if _ApplyChanges succeeded.
		/// </summary>
		private void _btnOK_Click(object sender, EventArgs e)
		{
			if (_ApplyChanges())
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		/// <summary>
		/// Enables this bound's number and unit inputs only while its check box is checked; Init
		/// also calls this directly.
		/// </summary>
		private void _chkBiggerThen_Click(object sender, EventArgs e)
		{
			_nudBiggerThan.Enabled = _chkBiggerThan.Checked;
			_cmbBiggerThan.Enabled = _chkBiggerThan.Checked;
		}

		private void _chkSmallerThen_Click(object sender, EventArgs e)
		{
			_nudSmallerThan.Enabled = _chkSmallerThan.Checked;
			_cmbSmallerThan.Enabled = _chkSmallerThan.Checked;
		}

		private void _btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
		#endregion

		/// <summary>
		/// The components container owns the two grid bag layouts created in InitializeComponent.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// The combos and up-down boxes start disabled, and the up-down boxes are limited to 0
		/// through 9,999,999. Init re-enables them according to the loaded mode.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilePropertiesSizeRule));
			_mainGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(components);
			_pnlButtonsPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			_helpButton = new Caltavex.UI.Common.Controls.Basic.HelpButton();
			_btnOK = new Caltavex.UI.Common.Controls.XP.XpButton();
			layoutPanel1 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			_btnCancel = new Caltavex.UI.Common.Controls.XP.XpButton();
			_pnlRightHolder = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			_cmbSmallerThan = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
			winButton1 = new Xceed.Editors.WinButton();
			_cmbBiggerThan = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
			dropDownButton1 = new Xceed.Editors.WinButton();
			_pnlBottomHolder = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			_nudSmallerThan = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
			_nudBiggerThan = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
			_chkSmallerThan = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
			_chkBiggerThan = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
			_explanationLabel = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			_basicRuleDetails = new BasicRuleDetails();
			gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(components);
			((System.ComponentModel.ISupportInitialize)(_mainGridBagLayout)).BeginInit();
			_pnlButtonsPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_cmbSmallerThan)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_cmbSmallerThan.DropDownControl)).BeginInit();
			_cmbSmallerThan.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_cmbBiggerThan)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_cmbBiggerThan.DropDownControl)).BeginInit();
			_cmbBiggerThan.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(gridBagLayout1)).BeginInit();
			SuspendLayout();
			// 
			// _mainGridBagLayout
			// 
			_mainGridBagLayout.ContainerControl = this;
			// 
			// _pnlButtonsPanel
			// 
			_mainGridBagLayout.SetConstraints(_pnlButtonsPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 4, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			_pnlButtonsPanel.Controls.Add(_helpButton);
			_pnlButtonsPanel.Controls.Add(_btnOK);
			_pnlButtonsPanel.Controls.Add(layoutPanel1);
			_pnlButtonsPanel.Controls.Add(_btnCancel);
			_pnlButtonsPanel.Location = new System.Drawing.Point(0, 192);
			_mainGridBagLayout.SetMinimumSize(_pnlButtonsPanel, new System.Drawing.Size(473, 35));
			_pnlButtonsPanel.Name = "_pnlButtonsPanel";
			_mainGridBagLayout.SetPreferredSize(_pnlButtonsPanel, new System.Drawing.Size(473, 35));
			_pnlButtonsPanel.PreferredSize = new System.Drawing.Size(473, 35);
			_pnlButtonsPanel.Size = new System.Drawing.Size(473, 35);
			_pnlButtonsPanel.TabIndex = 10;
			// 
			// _helpButton
			// 
			gridBagLayout1.SetConstraints(_helpButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(8, 0, 0, 0), 0, 0, false));
			_helpButton.Disable = ((System.Drawing.Image)(resources.GetObject("_helpButton.Disable")));
			_helpButton.Location = new System.Drawing.Point(8, 4);
			_helpButton.MouseOver = ((System.Drawing.Image)(resources.GetObject("_helpButton.MouseOver")));
			_helpButton.Name = "_helpButton";
			_helpButton.Normal = ((System.Drawing.Image)(resources.GetObject("_helpButton.Normal")));
			_helpButton.Pressed = false;
			_helpButton.Selected = ((System.Drawing.Image)(resources.GetObject("_helpButton.Selected")));
			_helpButton.Size = new System.Drawing.Size(26, 26);
			_helpButton.TabIndex = 13;
			// 
			// _btnOK
			// 
			gridBagLayout1.SetConstraints(_btnOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			_btnOK.Location = new System.Drawing.Point(307, 5);
			_btnOK.Name = "_btnOK";
			_btnOK.Size = new System.Drawing.Size(75, 23);
			_btnOK.TabIndex = 12;
			_btnOK.Text = "OK";
			_btnOK.UseVisualStyleBackColor = true;
			_btnOK.Click += new EventHandler(_btnOK_Click);
			// 
			// layoutPanel1
			// 
			gridBagLayout1.SetConstraints(layoutPanel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
			layoutPanel1.Location = new System.Drawing.Point(34, 4);
			gridBagLayout1.SetMinimumSize(layoutPanel1, new System.Drawing.Size(263, 26));
			layoutPanel1.Name = "layoutPanel1";
			layoutPanel1.PreferredSize = new System.Drawing.Size(263, 26);
			gridBagLayout1.SetPreferredSize(layoutPanel1, new System.Drawing.Size(263, 26));
			layoutPanel1.Size = new System.Drawing.Size(263, 26);
			layoutPanel1.TabIndex = 10;
			// 
			// _btnCancel
			// 
			gridBagLayout1.SetConstraints(_btnCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(8, 0, 8, 0), 0, 0, false));
			_btnCancel.DialogResult = DialogResult.Cancel;
			_btnCancel.Location = new System.Drawing.Point(390, 5);
			_btnCancel.Name = "_btnCancel";
			_btnCancel.Size = new System.Drawing.Size(75, 23);
			_btnCancel.TabIndex = 0;
			_btnCancel.Text = "Cancel";
			_btnCancel.UseVisualStyleBackColor = true;
			_btnCancel.Click += new EventHandler(_btnCancel_Click);
			// 
			// _pnlRightHolder
			// 
			_mainGridBagLayout.SetConstraints(_pnlRightHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 2, 1, 2, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 8, 0, 0), 0, 0, false));
			_pnlRightHolder.Location = new System.Drawing.Point(427, 87);
			_mainGridBagLayout.SetMinimumSize(_pnlRightHolder, new System.Drawing.Size(46, 48));
			_pnlRightHolder.Name = "_pnlRightHolder";
			_mainGridBagLayout.SetPreferredSize(_pnlRightHolder, new System.Drawing.Size(46, 48));
			_pnlRightHolder.PreferredSize = new System.Drawing.Size(46, 48);
			_pnlRightHolder.Size = new System.Drawing.Size(46, 48);
			_pnlRightHolder.TabIndex = 9;
			// 
			// _cmbSmallerThan
			// 
			_cmbSmallerThan.AutosizeColumn = 0;
			_cmbSmallerThan.AllowFreeText = false;
			_cmbSmallerThan.UIStyle = Xceed.UI.UIStyle.System;
			_cmbSmallerThan.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
				new Xceed.Editors.ColumnInfo("Column1", typeof(string), 100, -1, Xceed.Editors.ColumnSortDirection.None, true)});
			_mainGridBagLayout.SetConstraints(_cmbSmallerThan, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(6, 8, 0, 0), 0, 0, false));
			_cmbSmallerThan.Controls.Add(winButton1);
			_cmbSmallerThan.DropDownButton = winButton1;
			_cmbSmallerThan.DropDownControl.TabIndex = 0;
			_cmbSmallerThan.DropDownResizable = false;
			_cmbSmallerThan.Enabled = false;
			_cmbSmallerThan.Location = new System.Drawing.Point(275, 115);
			_cmbSmallerThan.Name = "_cmbSmallerThan";
			_cmbSmallerThan.Size = new System.Drawing.Size(152, 20);
			_cmbSmallerThan.TabIndex = 8;
			_cmbSmallerThan.TextBoxArea.Name = "";
			_cmbSmallerThan.TextBoxArea.TabIndex = 0;
			// 
			// winButton1
			// 
			winButton1.BackColor = System.Drawing.SystemColors.Control;
			winButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Combo, Xceed.Editors.ButtonImageType.ScrollDown);
			winButton1.CanSelect = false;
			winButton1.CausesValidation = false;
			winButton1.Dock = DockStyle.Right;
			winButton1.ForeColor = System.Drawing.SystemColors.ControlText;
			winButton1.Location = new System.Drawing.Point(132, 0);
			winButton1.Name = "winButton1";
			winButton1.Size = new System.Drawing.Size(16, 16);
			winButton1.TabIndex = 1;
			// 
			// _cmbBiggerThan
			// 
			_cmbBiggerThan.AutosizeColumn = 0;
			_cmbBiggerThan.AllowFreeText = false;
			_cmbBiggerThan.UIStyle = Xceed.UI.UIStyle.System;
			_cmbBiggerThan.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
				new Xceed.Editors.ColumnInfo("Column1", typeof(string), 100, -1, Xceed.Editors.ColumnSortDirection.None, true)});
			_mainGridBagLayout.SetConstraints(_cmbBiggerThan, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(6, 8, 0, 0), 0, 0, false));
			_cmbBiggerThan.Controls.Add(dropDownButton1);
			_cmbBiggerThan.DropDownButton = dropDownButton1;
			_cmbBiggerThan.DropDownControl.TabIndex = 0;
			_cmbBiggerThan.DropDownResizable = false;
			_cmbBiggerThan.Enabled = false;
			_cmbBiggerThan.Location = new System.Drawing.Point(275, 87);
			_cmbBiggerThan.Name = "_cmbBiggerThan";
			_cmbBiggerThan.Size = new System.Drawing.Size(152, 20);
			_cmbBiggerThan.TabIndex = 7;
			_cmbBiggerThan.TextBoxArea.Name = "";
			_cmbBiggerThan.TextBoxArea.TabIndex = 0;
			// 
			// dropDownButton1
			// 
			dropDownButton1.BackColor = System.Drawing.SystemColors.Control;
			dropDownButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Combo, Xceed.Editors.ButtonImageType.ScrollDown);
			dropDownButton1.CanSelect = false;
			dropDownButton1.CausesValidation = false;
			dropDownButton1.Dock = DockStyle.Right;
			dropDownButton1.ForeColor = System.Drawing.SystemColors.ControlText;
			dropDownButton1.Location = new System.Drawing.Point(132, 0);
			dropDownButton1.Name = "dropDownButton1";
			dropDownButton1.Size = new System.Drawing.Size(16, 16);
			dropDownButton1.TabIndex = 1;
			// 
			// _pnlBottomHolder
			// 
			_mainGridBagLayout.SetConstraints(_pnlBottomHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 4, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			_pnlBottomHolder.Location = new System.Drawing.Point(0, 135);
			_mainGridBagLayout.SetMinimumSize(_pnlBottomHolder, new System.Drawing.Size(473, 57));
			_pnlBottomHolder.Name = "_pnlBottomHolder";
			_mainGridBagLayout.SetPreferredSize(_pnlBottomHolder, new System.Drawing.Size(473, 57));
			_pnlBottomHolder.PreferredSize = new System.Drawing.Size(473, 57);
			_pnlBottomHolder.Size = new System.Drawing.Size(473, 57);
			_pnlBottomHolder.TabIndex = 6;
			// 
			// _nudSmallerThan
			// 
			_nudSmallerThan.BackColor = System.Drawing.Color.White;
			_mainGridBagLayout.SetConstraints(_nudSmallerThan, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 8, 0, 0), 0, 0, false));
			_nudSmallerThan.Enabled = false;
			_nudSmallerThan.EnableUnlimited = false;
			_nudSmallerThan.Location = new System.Drawing.Point(167, 115);
			_nudSmallerThan.Max = 9999999L;
			_nudSmallerThan.Min = 0L;
			_nudSmallerThan.Name = "_nudSmallerThan";
			_nudSmallerThan.Size = new System.Drawing.Size(102, 20);
			_nudSmallerThan.TabIndex = 5;
			_nudSmallerThan.UnlimitedText = "unlimited";
			_nudSmallerThan.Value = 0L;
			// 
			// _nudBiggerThan
			// 
			_nudBiggerThan.BackColor = System.Drawing.Color.White;
			_mainGridBagLayout.SetConstraints(_nudBiggerThan, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 8, 0, 0), 0, 0, false));
			_nudBiggerThan.Enabled = false;
			_nudBiggerThan.EnableUnlimited = false;
			_nudBiggerThan.Location = new System.Drawing.Point(167, 87);
			_nudBiggerThan.Max = 9999999L;
			_nudBiggerThan.Min = 0L;
			_nudBiggerThan.Name = "_nudBiggerThan";
			_nudBiggerThan.Size = new System.Drawing.Size(102, 20);
			_nudBiggerThan.TabIndex = 4;
			_nudBiggerThan.UnlimitedText = "unlimited";
			_nudBiggerThan.Value = 0L;
			// 
			// _chkSmallerThan
			// 
			_chkSmallerThan.AutoSize = true;
			_chkSmallerThan.Checked = false;
			_chkSmallerThan.CheckState = CheckState.Unchecked;
			_mainGridBagLayout.SetConstraints(_chkSmallerThan, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
			_chkSmallerThan.HGap = 6;
			_chkSmallerThan.Location = new System.Drawing.Point(10, 111);
			_chkSmallerThan.Name = "_chkSmallerThan";
			_chkSmallerThan.PreferredSize = new System.Drawing.Size(157, 19);
			_chkSmallerThan.Size = new System.Drawing.Size(157, 19);
			_chkSmallerThan.TabIndex = 3;
			_chkSmallerThan.Text = "File size is smaller then:";
			_chkSmallerThan.Click += new EventHandler(_chkSmallerThen_Click);
			// 
			// _chkBiggerThan
			// 
			_chkBiggerThan.AutoSize = true;
			_chkBiggerThan.Checked = false;
			_chkBiggerThan.CheckState = CheckState.Unchecked;
			_mainGridBagLayout.SetConstraints(_chkBiggerThan, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 6, 0, 0), 0, 0, false));
			_chkBiggerThan.HGap = 6;
			_chkBiggerThan.Location = new System.Drawing.Point(10, 86);
			_chkBiggerThan.Name = "_chkBiggerThan";
			_chkBiggerThan.PreferredSize = new System.Drawing.Size(152, 19);
			_chkBiggerThan.Size = new System.Drawing.Size(152, 19);
			_chkBiggerThan.TabIndex = 2;
			_chkBiggerThan.Text = "File size is bigger then:";
			_chkBiggerThan.Click += new EventHandler(_chkBiggerThen_Click);
			// 
			// _explanationLabel
			// 
			_explanationLabel.AutoSize = true;
			_mainGridBagLayout.SetConstraints(_explanationLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 4, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(8, 5, 0, 0), 0, 0, false));
			_explanationLabel.Location = new System.Drawing.Point(8, 66);
			_explanationLabel.Name = "_explanationLabel";
			_explanationLabel.Size = new System.Drawing.Size(68, 13);
			_explanationLabel.TabIndex = 1;
			_explanationLabel.Text = "[Explanation]";
			_explanationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _basicRuleDetails
			// 
			_basicRuleDetails.AutoSize = true;
			_basicRuleDetails.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_basicRuleDetails.BackColor = System.Drawing.Color.FromArgb(222, 224, 226);
			_mainGridBagLayout.SetConstraints(_basicRuleDetails, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(8, 0, 8, 0), 0, 0, false));
			_basicRuleDetails.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
			_basicRuleDetails.Location = new System.Drawing.Point(8, 0);
			_basicRuleDetails.Margin = new Padding(4, 3, 4, 3);
			_mainGridBagLayout.SetMinimumSize(_basicRuleDetails, new System.Drawing.Size(473, 61));
			_basicRuleDetails.Name = "_basicRuleDetails";
			_mainGridBagLayout.SetPreferredSize(_basicRuleDetails, new System.Drawing.Size(473, 61));
			_basicRuleDetails.RuleDescription = "";
			_basicRuleDetails.RuleName = "";
			_basicRuleDetails.Size = new System.Drawing.Size(465, 70);
			_basicRuleDetails.TabIndex = 0;
			// 
			// gridBagLayout1
			// 
			gridBagLayout1.ContainerControl = _pnlButtonsPanel;
			// 
			// FilePropertiesSizeRule
			// 
			AcceptButton = _btnOK;
			AutoScaleMode = AutoScaleMode.None;
			BackColor = System.Drawing.Color.FromArgb(222, 224, 226);
			CancelButton = _btnCancel;
			ClientSize = new System.Drawing.Size(473, 227);
			Controls.Add(_pnlButtonsPanel);
			Controls.Add(_pnlRightHolder);
			Controls.Add(_cmbSmallerThan);
			Controls.Add(_cmbBiggerThan);
			Controls.Add(_pnlBottomHolder);
			Controls.Add(_nudSmallerThan);
			Controls.Add(_nudBiggerThan);
			Controls.Add(_chkSmallerThan);
			Controls.Add(_chkBiggerThan);
			Controls.Add(_explanationLabel);
			Controls.Add(_basicRuleDetails);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			Name = "FilePropertiesSizeRule";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "New Data Control Policy";
			((System.ComponentModel.ISupportInitialize)(_mainGridBagLayout)).EndInit();
			_pnlButtonsPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(_cmbSmallerThan.DropDownControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_cmbSmallerThan)).EndInit();
			_cmbSmallerThan.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(_cmbBiggerThan.DropDownControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_cmbBiggerThan)).EndInit();
			_cmbBiggerThan.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(gridBagLayout1)).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
