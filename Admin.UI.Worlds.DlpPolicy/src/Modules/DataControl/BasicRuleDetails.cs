/*
 * A user control that edits a rule's name and description. It loads its strings from the executing
 * assembly's ".Strings" resource and can be localized again with another manager. InitDetails
 * copies a DefItem into the controls, ValidateChanges checks the name, and CommitChanges writes
 * the edits back to the item. Edits are reported through OnRuleNameChanged and
 * OnDescriptionChanged. Its layout size is derived from the description label and the text box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;

using Caltavex.Common.Policy.Inspector;

using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.Basic;

using Caltavex.Utils.Resources;

using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
	public partial class BasicRuleDetails : UserControl, IProvideLayoutInformation
	{
		#region UI containigs resources.

		/// <summary>
		/// Resource keys for the description label's texts and its dialog buttons.
		/// </summary>
		private abstract class Strings
		{
			public const String DescAdd = "ADD_DESC";
			public const String DescEdit = "EDIT_DESC";
			public const String DescTitle = "DESC_TITLE";
			public const String DescOK = "OK";
			public const String DescCancel = "Cancel";
		}

		#endregion

		/// <summary>
		/// Event occurs when the Rule Name changes.
		/// </summary>
		public delegate void RuleNameChangedHandler(String ruleName);
		public delegate void DescriptionChangedHandler();

		#region Members

		private ResourceManager _resourceManager;

		#endregion //Members

		public BasicRuleDetails()
		{
			InitializeComponent();
			
			// The resource base name is the assembly's simple name followed by ".Strings".
			_resourceManager = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");

			Localize();
		}

		/// <summary>
		/// Handles the reloading of resource strings.
		/// </summary>
		public void Localize(ResourceManager resourceManager)
		{
			_resourceManager = resourceManager;
			Localize();
		}

		public void Localize()
		{
			// Without a resource manager, the labels keep their designer texts and only the font
			// is set.
			if (null != _resourceManager)
			{
				_lblRuleName.Text = LocalizationUtils.GetString(_resourceManager, "BasicRuleDetails_RuleName");
				String descAdd = LocalizationUtils.GetString(_resourceManager, Strings.DescAdd); ;
				String descEdit = LocalizationUtils.GetString(_resourceManager, Strings.DescEdit);
				String descTitle = LocalizationUtils.GetString(_resourceManager, Strings.DescTitle);
				String buttonOK = LocalizationUtils.GetString(_resourceManager, Strings.DescOK);
				String buttonCancel = LocalizationUtils.GetString(_resourceManager, Strings.DescCancel);
				// The current description is passed back in so that localizing again does not
				// clear it.
				_descriptionLabel.Init(_descriptionLabel.Description, descAdd, descEdit, descTitle, buttonOK, buttonCancel);
			}
			Font = LocalizationUtils.NormalFont;
		}

		public void InitDetails(DefItem item)
		{
			RuleName = item.Name;
			RuleDescription = item.Description;
		}

		/// <summary>
		/// Whitespace-only names count as empty and fail.
		/// </summary>
		public bool ValidateChanges()
		{
			if (_textboxRuleName.TextBoxArea.Text.Trim() == string.Empty)
				return false;
			return true;
		}

		/// <summary>
		/// Each value is assigned only when it differs. The name is stored exactly as typed,
		/// untrimmed, while ValidateChanges and the change event use the trimmed text.
		/// </summary>
		public void CommitChanges(Caltavex.Common.Policy.Inspector.DefItem item)
		{
			if (item.Name != _textboxRuleName.TextBoxArea.Text)
				item.Name = _textboxRuleName.TextBoxArea.Text;
			if (item.Description != _descriptionLabel.Description)
				item.Description = _descriptionLabel.Description;
		}

		/// <summary>
		/// Gets or set the object enabled/disabled state.
		/// </summary>
		public new Boolean Enabled
		{
			// `new` hides the inherited property, so the control itself and its name label keep
			// their state. Through a plain Control reference the base Enabled is used instead. The
			// getter reports only the text box.
			get { return _textboxRuleName.Enabled; }
			set
			{
				_textboxRuleName.Enabled = value;
				_descriptionLabel.Enabled = value;
			}
		}


		/// <summary>
		/// Setting this changes the text box, so the wired TextChanged handler raises
		/// OnRuleNameChanged when the value differs.
		/// </summary>
		public String RuleName
		{ 
			get { return _textboxRuleName.TextBoxArea.Text; } 
			set { _textboxRuleName.TextBoxArea.Text = value;} 
		}

		public String RuleDescription
		{
			get { return _descriptionLabel.Description; }
			set { _descriptionLabel.Description = value; }
		}

		public event RuleNameChangedHandler OnRuleNameChanged = null;

		public event DescriptionChangedHandler OnDescriptionChanged = null;

		/// <summary>
		/// Despite its name, this handler is wired to TextChanged and fires on every text change,
		/// passing the trimmed text. With no subscribers it does nothing.
		/// </summary>
		private void _textboxRuleName_KeyPress(object sender, System.EventArgs e)
		{
			if (OnRuleNameChanged !=  null)
				OnRuleNameChanged(_textboxRuleName.TextBoxArea.Text.Trim());
		}

		/// <summary>
		/// Minimum and preferred sizes are the same computed value.
		/// </summary>
		Size IProvideLayoutInformation.MinimumSize
		{
			get { return _CalcSize(); }
		}

		Size IProvideLayoutInformation.PreferredSize
		{
			get { return _CalcSize(); }
		}

		/// <summary>
		/// Width comes from the description label alone. Example: a preferred height of 36 plus a
		/// text box height of 24 plus 2 gives 62.
		/// </summary>
		private Size _CalcSize()
		{
			Size sz = _descriptionLabel.PreferredSize;
			sz.Height += this._textboxRuleName.Height + 2;
			return sz;
		}

		/// <summary>
		/// Relays the label's change to subscribers, if any.
		/// </summary>
		private void _descriptionLabel_DescriptionChanged(object sender, EventArgs e)
		{
			if (OnDescriptionChanged != null)
				OnDescriptionChanged();
		}
	}
}
