/*
 * Displays a built-in classification rule in a fixed-size modal dialog where nothing can be
 * edited. Init stores the resource manager and predicate, then Localize_ fills the caption, the
 * close button, the explanation label and the disabled rule-details control from resources and
 * from the predicate's name and description. Callers must call Init before showing the form
 * through IPredicateForm.ShowDialog. Predicate hands back the same predicate unchanged, so the
 * caller gets nothing new from the dialog.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;


using System.Resources;
using System.Drawing;

using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Resources;


namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    /// <summary>
    /// Read-only dialog for a built-in classification rule. It shows the rule's name and
    /// description and a localized explanation, and it has no save path.
    /// </summary>
    public class DescriptiveImmutableClassificationRule : System.Windows.Forms.Form, IPredicateForm
	{
        #region Strings

        /// <summary>
        /// Resource keys looked up through the ResourceManager passed to Init, not display text.
        /// </summary>
        abstract class Strings
        {
            public const string FormCaption = "DescriptiveImmutableClassificationRule_FormCaption";

            public const string Close = "DescriptiveImmutableClassificationRule_Close";
        }

        #endregion

        #region Non-public data members

        /// <summary>
        /// Set by Init and read by Localize_ for every string lookup, including the one made by the
        /// rule-details control.
        /// </summary>
        private System.Resources.ResourceManager resourceManager_;

        private BasePredicate rootPredicate_;

        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblMainForm_;
        private BasicRuleDetails ctrlBasicRuleDetails_;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlBottomButtons_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblBottomButtons_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnClose_;
        private Caltavex.UI.Common.Controls.Basic.HelpButton btnHelp_;
        private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblExplanation_;

        #endregion

        #region Constructor

        /// <summary>
        /// InitializeComponent only builds the layout, so placeholder texts such as "CloseTxt" stay
        /// on the form until Init calls Localize_.
        /// </summary>
        public DescriptiveImmutableClassificationRule()
		{
			InitializeComponent();
		}

        #endregion

        #region Events

        public event System.EventHandler BeforeSave;

        #endregion

        #region IPredicateForm Members

        /// <summary>
        /// Call this before showing the dialog. The predicate must be a BaseDefItemStorable, or the
        /// casts in Localize_ throw. A null additionalInfo throws, because its ToString() result is
        /// the resource key for the explanation text.
        /// </summary>
        public void Init( IPolicyManager policyMgr, System.Resources.ResourceManager resource, BasePredicate pred, object additionalInfo )
        {
            // Both fields must be assigned before Localize_ runs, because it reads them.
            resourceManager_ = resource;            
            rootPredicate_ = pred;

            Localize_( additionalInfo.ToString() );
        }

        public BasePredicate Predicate
        {
            get
            {
                // This is the same instance passed to Init; the dialog never replaces or edits it.
                return rootPredicate_;
            }
        }

        /// <summary>
        /// This property is write-only and goes straight to the help button, replacing the empty
        /// topic set in InitializeComponent.
        /// </summary>
        public string HelpTopic
        {
            set
            {
                btnHelp_.HelpTopic = value;
            }
        }

        #endregion

        #region Non-public methods

        private void Localize_( string explanationKey )
        {
            // The rule's Name is passed as an extra argument with the caption key, so the caption
            // can include the rule name.
            this.Text = LocalizationUtils.GetString( resourceManager_ , "DescriptiveImmutableClassificationRule_FormCaption",( ( BaseDefItemStorable ) Predicate ).Name );
            btnClose_.Text = LocalizationUtils.GetString( resourceManager_ , "DescriptiveImmutableClassificationRule_Close" );
            // The key comes from the caller's additionalInfo rather than a fixed constant, so each
            // built-in rule can show its own explanation from the same resource manager.
            lblExplanation_.Text = LocalizationUtils.GetString( resourceManager_ , explanationKey );

            // The details control localizes its own labels from the same resources before its name
            // and description values are filled in below.
            ctrlBasicRuleDetails_.Localize( resourceManager_ );

            // ctrlBasicRuleDetails_ is disabled in the designer, so these values can be seen but
            // not edited.
            ctrlBasicRuleDetails_.RuleName = ( ( BaseDefItemStorable ) rootPredicate_ ).Name;
            ctrlBasicRuleDetails_.RuleDescription = ( ( BaseDefItemStorable ) rootPredicate_ ).Description;
        }

        private void FireBeforeSave_()
        {
            if( BeforeSave != null )
            {
                BeforeSave( this , EventArgs.Empty );
            }
        }

        #endregion

        #region Disposable members

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Both GridBagLayout managers were created with the components container, so disposing
            // it here releases them as well; on the finalizer path (disposing false) only the base
            // class cleans up.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #endregion		

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DescriptiveImmutableClassificationRule));
            this.gblMainForm_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.pnlBottomButtons_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.btnHelp_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.btnClose_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.ctrlBasicRuleDetails_ = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl.BasicRuleDetails();
            this.lblExplanation_ = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
            this.gblBottomButtons_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gblMainForm_)).BeginInit();
            this.pnlBottomButtons_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gblBottomButtons_)).BeginInit();
            this.SuspendLayout();
            // 
            // gblMainForm_
            // 
            this.gblMainForm_.ContainerControl = this;
            this.gblMainForm_.HorzFarMargin = ((int)(5u));
            this.gblMainForm_.HorzNearMargin = ((int)(5u));
            this.gblMainForm_.TopMargin = ((int)(5u));
            this.gblMainForm_.SetConstraints(this.pnlBottomButtons_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlBottomButtons_.Controls.Add(this.btnHelp_);
            this.pnlBottomButtons_.Controls.Add(this.btnClose_);
            this.pnlBottomButtons_.Location = new System.Drawing.Point(5, 170);
            this.gblMainForm_.SetMinimumSize(this.pnlBottomButtons_, new System.Drawing.Size(424, 38));
            this.pnlBottomButtons_.Name = "_pnlBottomButtons";
            this.pnlBottomButtons_.PreferredSize = new System.Drawing.Size(424, 38);
            this.gblMainForm_.SetPreferredSize(this.pnlBottomButtons_, new System.Drawing.Size(424, 38));
            this.pnlBottomButtons_.Size = new System.Drawing.Size(424, 38);
            this.pnlBottomButtons_.TabIndex = 1;
            // 
            // btnHelp_
            // 
            this.gblBottomButtons_.SetConstraints(this.btnHelp_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnHelp_.Disable = ((System.Drawing.Image)(resources.GetObject("btnHelp_.Disable")));
            this.btnHelp_.HelpTopic = "";
            this.btnHelp_.Location = new System.Drawing.Point(5, 5);
            this.btnHelp_.MouseOver = ((System.Drawing.Image)(resources.GetObject("btnHelp_.MouseOver")));
            this.btnHelp_.Name = "btnHelp_";
            this.btnHelp_.Normal = ((System.Drawing.Image)(resources.GetObject("btnHelp_.Normal")));
            this.btnHelp_.Pressed = false;
            this.btnHelp_.Selected = ((System.Drawing.Image)(resources.GetObject("btnHelp_.Selected")));
            this.btnHelp_.Size = new System.Drawing.Size(26, 27);
            this.btnHelp_.TabIndex = 1;
            // 
            // btnClose_
            // 
            this.btnClose_.AutoSize = true;
            this.gblBottomButtons_.SetConstraints(this.btnClose_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnClose_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose_.HGap = 15;
            this.btnClose_.Location = new System.Drawing.Point(342, 6);
            this.btnClose_.Name = "_btnCancel";
            this.btnClose_.Size = new System.Drawing.Size(82, 25);
            this.btnClose_.TabIndex = 0;
            this.btnClose_.Text = "CloseTxt";
            this.btnClose_.UIStyle = Xceed.UI.UIStyle.VS2005;
            // 
            // ctrlBasicRuleDetails_
            // 
            this.ctrlBasicRuleDetails_.BackColor = System.Drawing.SystemColors.Control;
            this.gblMainForm_.SetConstraints(this.ctrlBasicRuleDetails_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
            this.ctrlBasicRuleDetails_.Enabled = false;
            this.ctrlBasicRuleDetails_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.ctrlBasicRuleDetails_.Location = new System.Drawing.Point(10, 5);
            this.ctrlBasicRuleDetails_.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.gblMainForm_.SetMinimumSize(this.ctrlBasicRuleDetails_, new System.Drawing.Size(422, 61));
            this.ctrlBasicRuleDetails_.Name = "ctrlBasicRuleDetails_";
            this.gblMainForm_.SetPreferredSize(this.ctrlBasicRuleDetails_, new System.Drawing.Size(422, 61));
            this.ctrlBasicRuleDetails_.RuleDescription = "";
            this.ctrlBasicRuleDetails_.RuleName = "";
            this.ctrlBasicRuleDetails_.Size = new System.Drawing.Size(414, 61);
            this.ctrlBasicRuleDetails_.TabIndex = 0;
            // 
            // lblExplanation_
            // 
            this.lblExplanation_.AutoSize = true;
            this.gblMainForm_.SetConstraints(this.lblExplanation_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 20, 0, 0), 0, 0, false));
            this.lblExplanation_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblExplanation_.Location = new System.Drawing.Point(5, 86);
            this.gblMainForm_.SetMinimumSize(this.lblExplanation_, new System.Drawing.Size(256, 14));
            this.lblExplanation_.Name = "lblExplanation_";
            this.gblMainForm_.SetPreferredSize(this.lblExplanation_, new System.Drawing.Size(256, 14));
            this.lblExplanation_.Size = new System.Drawing.Size(424, 15);
            this.lblExplanation_.TabIndex = 9;
            this.lblExplanation_.TabStop = false;
            // 
            // gblBottomButtons_
            // 
            this.gblBottomButtons_.BottomMargin = ((int)(5u));
            this.gblBottomButtons_.ContainerControl = this.pnlBottomButtons_;
            this.gblBottomButtons_.HorzNearMargin = ((int)(5u));
            this.gblBottomButtons_.TopMargin = ((int)(5u));
            // 
            // DescriptiveImmutableClassificationRule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose_;
            this.ClientSize = new System.Drawing.Size(434, 208);
            this.Controls.Add(this.lblExplanation_);
            this.Controls.Add(this.pnlBottomButtons_);
            this.Controls.Add(this.ctrlBasicRuleDetails_);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DescriptiveImmutableClassificationRule";
            this.ShowInTaskbar = false;
            this.Text = "DescriptiveImmutableClassificationRule";
            ((System.ComponentModel.ISupportInitialize)(this.gblMainForm_)).EndInit();
            this.pnlBottomButtons_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gblBottomButtons_)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion


        #region IPredicateForm Members (explicit interface implementation)

        /// <summary>
        /// The explicit implementation lets code that holds only an IPredicateForm open this form
        /// modally through Form.ShowDialog.
        /// </summary>
        DialogResult IPredicateForm.ShowDialog()
        {
            // Closing with the button or Escape returns DialogResult.Cancel, because btnClose_ is
            // the CancelButton and its DialogResult is Cancel.
            return ShowDialog();
        }

        #endregion
    }
}
