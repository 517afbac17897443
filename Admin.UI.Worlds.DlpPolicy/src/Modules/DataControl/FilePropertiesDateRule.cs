/*
 * Edits a context predicate that matches files by a date property, either within the last N units
 * or between two times. Init either builds a new predicate (when given null) or adopts an existing
 * one, localizes the form, then resets the predicate's compare mode, operator and values. On OK,
 * _ApplyChanges runs _ValidateData, copies the name and description from _basicRuleDetails, raises
 * BeforeSave, commits through the policy manager and replaces _contextPred with the committed
 * item. _contextPred, _policyDef, _originalName and _isNew are set in Init and read on OK, so Init
 * must run before the dialog is shown.
 */
using System;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Utils;
using System.Resources;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    public partial class FilePropertiesDateRule : Form, IPredicateForm
	{
        #region Fields & Properties
        /// <summary>
        /// Raised inside _ApplyChanges after validation and after name and description are copied
        /// into the predicate, but before the item tree is committed.
        /// </summary>
        public event EventHandler BeforeSave;

        /// <summary>
        /// True only when Init received a null predicate; _ApplyChanges then attaches _policyDef as
        /// the predicate's ParameterValuesDefinition.
        /// </summary>
        private bool _isNew = false;
        /// <summary>
        /// An offline definition for new predicates; for existing ones it is loaded from the policy
        /// manager by the predicate's ParameterValuesDefinition Id.
        /// </summary>
        private PolicyDefinition _policyDef;
        private ResourceManager _resourceManager;        
        private ContextPredicate _contextPred;
        private IPolicyManager _policyMgr;
        /// <summary>
        /// The name when the dialog opened, or the localized untitled text for a new predicate;
        /// used in the title and by _IsNewName.
        /// </summary>
        private string _originalName = string.Empty;

        public string HelpTopic
        {
            set { _helpButton.HelpTopic = value; }
        }

        /// <summary>
        /// After a successful OK this returns the new instance built from CommitItemTree's result,
        /// not the object passed to Init.
        /// </summary>
        public BasePredicate Predicate
        {
            get { return _contextPred; }
        }        
        #endregion

        #region Ctor & Init
        public FilePropertiesDateRule()
        {
            InitializeComponent();

        }


        /// <summary>
        /// Localizes and fills the details from the given predicate, but leaves _policyMgr and
        /// _policyDef unset and does not reset mode, operator or values as Init does.
        /// </summary>
        public FilePropertiesDateRule(ResourceManager resourceManager, ContextPredicate contextPred)
        {
            InitializeComponent();

            _contextPred = contextPred;

            _resourceManager = resourceManager;
			
            _Localize();

            _basicRuleDetails.InitDetails(_contextPred.ToDefItem());            
        }


        /// <summary>
        /// A BasePredicate that is not a ContextPredicate becomes null through the as-cast and
        /// triggers the ArgumentException below; additionalInfo is cast to string, so any other
        /// non-null type throws InvalidCastException.
        /// </summary>
        public void Init(IPolicyManager policyMgr, ResourceManager resourceManager, BasePredicate contextPred, object additionalInfo)
        {
            _policyMgr = policyMgr;
            if (contextPred == null)
            {
                _isNew = true;
                const uint ndefinition = (uint)ReservedDefinitions.ContextPredicates;
               
               _contextPred = new ContextPredicate(_policyMgr.GetDefMetadata(ndefinition));
                // Set here because _Localize builds the title key from ContextParameter; a null
                // value there would fail at its ToString call.
                _contextPred.ContextParameter = (string)additionalInfo;
                _contextPred.CompareMode = CompareModes.LastModified | CompareModes.IfNone;
                _policyDef = PolicyDefinition.CreateOfflineDefinition(false);
                _originalName = LocalizationUtils.GetString(resourceManager, Strings.UntitledStr);
             }
             else
             {               
                _contextPred = contextPred as ContextPredicate;
                _originalName = _contextPred.Name;
             }
            if (_contextPred == null)
            {
                throw new ArgumentException("contextPred");
            }
            _resourceManager = resourceManager;
            // For an existing predicate the title uses its stored ContextParameter, since
            // additionalInfo is only assigned a few lines later.
            _Localize();

            // Details are filled before the overwrites below, which force LastModified|IfNone,
            // And, and an empty value list whatever the predicate held before.
            _basicRuleDetails.InitDetails(_contextPred.ToDefItem());            
            _contextPred.ContextParameter = (string)additionalInfo;
            _contextPred.CompareMode = CompareModes.LastModified | CompareModes.IfNone;
            _contextPred.ConditionalOperator = ConditionalOperators.And;
            _contextPred.Values.Clear();

            // Null only on the existing-predicate path; the new path already created an offline
            // definition.
            if (_policyDef == null)
            {
                _policyDef = _policyMgr.GetDefMetadata(_contextPred.ParameterValuesDefinition.Id);
            }
        }
        #endregion
       

        #region Private methods

        private void _Localize()
        {

            // The resource key is the prefix plus the parameter, e.g. a parameter "Created" gives
            // "FilePropertiesRule_Created".
            string postFix = "FilePropertiesRule_" + _contextPred.ContextParameter.ToString();
		    string postFixString = LocalizationUtils.GetString(_resourceManager, postFix);
            this.Text = LocalizationUtils.GetString(_resourceManager, Strings.FileProperties_Title, postFixString, _originalName);
            this._rdLast.Text = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesDateRule_Last);
            this._rdBetween.Text = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesDateRule_Between);
            this._lblAnd.Text = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesDateRule_And);
            _basicRuleDetails.Localize(_resourceManager);

            this.Font = LocalizationUtils.NormalFont;
            this._btnOK.Text = LocalizationUtils.GetString(_resourceManager, Strings.OK);
            this._btnCancel.Text = LocalizationUtils.GetString(_resourceManager, Strings.Cancel);
           
        }

        /// <summary>
        /// True for a never-committed predicate (no Id) or a renamed one; keeping an existing name
        /// "A" returns false, so the duplicate check below does not flag the predicate against
        /// itself.
        /// </summary>
        private bool _IsNewName(string name)
        {
            return ((_contextPred.Id == null) || (name != _originalName));
        }
     
        /// <summary>
        /// Checks run in order: duplicate name among both context predicates and context
        /// conditions, then name syntax, then the details control; the first failure shows a
        /// message and returns false.
        /// </summary>
        private bool _ValidateData()
        {

            if (_IsNewName(_basicRuleDetails.RuleName))
            {
                if (_policyMgr.IsItemNameUsed(ReservedDefinitions.ContextPredicates, _basicRuleDetails.RuleName) ||
                    _policyMgr.IsItemNameUsed(ReservedDefinitions.ContextCondition, _basicRuleDetails.RuleName))
                {
                    string message = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesDateRule_NameAlreadyUsed);
                    string caption = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesDateRule_NameAlreadyUsedCaption);
                    MessageBox.Show(this, message, caption);
                    return false;
                }
            }


            if (!_policyMgr.IsValidDefName(_basicRuleDetails.RuleName))
            {
                string message = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesDateRule_InvalidName);
                string caption = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesDateRule_InvalidNameCaption);
                MessageBox.Show(this, message, caption);
                return false;
            }

            if (!_basicRuleDetails.ValidateChanges())
            {
                MessageBox.Show(LocalizationUtils.GetString(_resourceManager, Strings.BasicRuleDetails_EmptyName), this.Text, MessageBoxButtons.OK);
                return false;
            }

            return true;
        }


        private bool _ApplyChanges()
        {
            if (!_ValidateData())
            {
                return false;
            }


            try
            {
                // Name and description must be in the def item before BeforeSave handlers and the
                // commit see it.
                _basicRuleDetails.CommitChanges(_contextPred.ToDefItem());

                if (_isNew)
                {
                    _contextPred.ParameterValuesDefinition = _policyDef;

                }

                if (BeforeSave != null)
                    BeforeSave(this, EventArgs.Empty);

                // Commit flags are passed as true, true; the returned item is wrapped so Predicate
                // reflects what the policy manager stored.
                _contextPred = new ContextPredicate(_policyMgr.CommitItemTree(_contextPred.ToDefItem(), true, true));

            
            }
            catch (SOperationAbortedException ex)
            {
                // Name errors reported by the commit itself keep the dialog open by returning
                // false; any other abort error is rethrown to the caller.
                if (ex.Error == Errors.DupItemName)
                {
                    MessageBox.Show(LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesDateRule_NameAlreadyUsed), this.Text, MessageBoxButtons.OK);
                    return false;
                }
                else if (ex.Error == Errors.InvalidItemNameFirstChar)
                {
                    MessageBoxUtils.ShowError(_resourceManager, Errors.InvalidItemNameFirstChar);
                    return false;
                }

                throw ex;
            }

            return true;
        }

        #endregion


        private void _btnOK_Click(object sender, System.EventArgs e)
        {

            if (_ApplyChanges())
            {                            
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                // The OK button has already set DialogResult to OK, which would close the dialog.
                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Between has no handler of its own: checking it unchecks Last, which raises this event
        /// and flips both control groups.
        /// </summary>
        private void _rdLast_CheckedChanged(object sender, System.EventArgs e)
        {
            this._timeBetweenStart.Enabled = !this._rdLast.Checked;
            this._timeBetweenEnd.Enabled =!this._rdLast.Checked;
            this._nudLast.Enabled = this._rdLast.Checked;
            this._cmbLast.Enabled = this._rdLast.Checked;
        }

        /// <summary>
        /// Resource keys passed to LocalizationUtils.GetString; the values equal the names.
        /// </summary>
        private abstract class Strings
        {
            public const string FilePropertiesDateRule_And = "FilePropertiesDateRule_And";
            public const string FilePropertiesDateRule_Last = "FilePropertiesDateRule_Last";
            public const string FilePropertiesDateRule_Between = "FilePropertiesDateRule_Between";
            public const string FileProperties_Title = "FileProperties_Title";
            public const string BasicRuleDetails_EmptyName = "BasicRuleDetails_EmptyName";
            public const string FilePropertiesDateRule_InvalidNameCaption = "FilePropertiesDateRule_InvalidNameCaption";
            public const string FilePropertiesDateRule_InvalidName = "FilePropertiesDateRule_InvalidName";
            public const string FilePropertiesDateRule_NameAlreadyUsedCaption = "FilePropertiesDateRule_NameAlreadyUsedCaption";
            public const string FilePropertiesDateRule_NameAlreadyUsed = "FilePropertiesDateRule_NameAlreadyUsed";
            public const string FilePropertiesRulePrefix = "FilePropertiesRule_";
            public const string UntitledStr = "UntitledStr";
            public const string OK = "OK";
            public const string Cancel = "Cancel";
        }

        /// <summary>
        /// The button's DialogResult is Cancel, and the predicate is left uncommitted.
        /// </summary>
        private void _btnCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        #region IPredicateForm Members
        /// <summary>
        /// Explicit implementation so callers holding only IPredicateForm get the modal result.
        /// </summary>
        System.Windows.Forms.DialogResult IPredicateForm.ShowDialog()
        {
            return ShowDialog();
        }
        #endregion
    }
}
