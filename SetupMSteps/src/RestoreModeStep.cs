/*
 * A wizard step that asks whether to restore from a file or from the internal database, and keeps
 * the answer as an InstallationMode cast to int in the result_ it inherits from BaseStep. The
 * constructor builds the controls and then fills them with localized text. Checking a radio button
 * rewrites result_, and Activate sets the buttons back from result_ each time the step is shown.
 * When the user moves on, or when SetType is called, UpdateDatabaseType_ reads result_ and may
 * switch the shared DatabaseTypeStep to external SQL Server.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;

using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex {
	public class RestoreModeStep : BaseStep{

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private GridBagLayout mainGridBagLayout_;
		
		#region Diaplay instances

		/// <summary>
		/// Both buttons use RadioButton_CheckedChanged_, which looks only at the file button, so
		/// the database button's own state is never read.
		/// </summary>
		private LayoutRadioButton _fromFileRadioButton ;
        private LayoutRadioButton _fromDBRadioButton;

		
		#endregion 

		/// <summary>
		/// These are empty panels. vPH_ sits in row 6 and is the only control with vertical weight
		/// 1, so it takes up spare height and keeps the rows above it at the top. hPH_ sits in
		/// column 1 with horizontal weight 1.
		/// </summary>
		private System.Windows.Forms.Panel vPH_;
		private System.Windows.Forms.Panel hPH_;
		
		private AutoSizeLabel descriptionLbl_;
		private AutoSizeLabel secondDescriptionLbl_;
		private LayoutLabel fileDescription_;
		private System.ComponentModel.IContainer components;
        private AutoSizeLabel dbDescription_;
		
        /// <summary>
        /// This step only ever writes to the other step through its SetType and never reads from
        /// it.
        /// </summary>
        private DatabaseTypeStep databaseTypeStep_;

        /// <summary>
        /// The database type step is kept so this step can switch it to external SQL Server when
        /// restoring from the internal database.
        /// </summary>
        public RestoreModeStep(DatabaseTypeStep databaseTypeStep) {
            databaseTypeStep_ = databaseTypeStep;
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // This must run after InitializeComponent because it writes text into the controls
            // created there.
            Initialize();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.mainGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.descriptionLbl_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this._fromFileRadioButton = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this._fromDBRadioButton = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.secondDescriptionLbl_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.vPH_ = new System.Windows.Forms.Panel();
            this.hPH_ = new System.Windows.Forms.Panel();
            this.fileDescription_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.dbDescription_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            ((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // mainGridBagLayout_
            // 
            this.mainGridBagLayout_.BottomMargin = 20;
            this.mainGridBagLayout_.ContainerControl = this;
            this.mainGridBagLayout_.HorzFarMargin = 20;
            this.mainGridBagLayout_.HorzNearMargin = 20;
            this.mainGridBagLayout_.TopMargin = 20;
            // 
            // descriptionLbl_
            // 
            this.descriptionLbl_.BackColor = System.Drawing.SystemColors.Control;
            this.mainGridBagLayout_.SetConstraints(this.descriptionLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                0,
                0,
                1,
                1,
                1,
                0,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.West,
                Syncfusion.Windows.Forms.Tools.FillType.Both,
                new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 20),
                0,
                0,
                false));
            this.descriptionLbl_.Cursor = System.Windows.Forms.Cursors.Default;
            this.descriptionLbl_.Location = new System.Drawing.Point(20, 20);
            this.mainGridBagLayout_.SetMinimumSize(this.descriptionLbl_, new System.Drawing.Size(413, 14));
            this.descriptionLbl_.Name = "_descriptionLbl";
            this.mainGridBagLayout_.SetPreferredSize(this.descriptionLbl_, new System.Drawing.Size(413, 14));
            this.descriptionLbl_.Size = new System.Drawing.Size(413, 14);
            this.descriptionLbl_.TabIndex = 0;
            this.descriptionLbl_.TabStop = false;
            this.descriptionLbl_.Text = "_descriptionLbl";
            // 
            // _fromFileRadioButton
            // 
            this._fromFileRadioButton.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this._fromFileRadioButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                0,
                2,
                1,
                1,
                0,
                0,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.West,
                Syncfusion.Windows.Forms.Tools.FillType.None,
                new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0),
                0,
                0,
                false));
            this._fromFileRadioButton.Location = new System.Drawing.Point(30, 78);
            this._fromFileRadioButton.Name = "_fromFileRadioButton";
            this._fromFileRadioButton.Size = new System.Drawing.Size(147, 25);
            this._fromFileRadioButton.TabIndex = 0;
            this._fromFileRadioButton.TabStop = true;
            this._fromFileRadioButton.Text = "_fromFileRadioButton";
            this._fromFileRadioButton.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged_);
            // 
            // _fromDBRadioButton
            // 
            this._fromDBRadioButton.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this._fromDBRadioButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                0,
                4,
                1,
                1,
                0,
                0,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.West,
                Syncfusion.Windows.Forms.Tools.FillType.None,
                new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0),
                0,
                0,
                false));
            this._fromDBRadioButton.Location = new System.Drawing.Point(30, 126);
            this._fromDBRadioButton.Name = "_fromDBRadioButton";
            this._fromDBRadioButton.Size = new System.Drawing.Size(144, 25);
            this._fromDBRadioButton.TabIndex = 1;
            this._fromDBRadioButton.TabStop = true;
            this._fromDBRadioButton.Text = "_fromDBRadioButton";
            this._fromDBRadioButton.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged_);
            // 
            // secondDescriptionLbl_
            // 
            this.secondDescriptionLbl_.BackColor = System.Drawing.SystemColors.Control;
            this.secondDescriptionLbl_.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mainGridBagLayout_.SetConstraints(this.secondDescriptionLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                0,
                1,
                1,
                1,
                0,
                0,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.West,
                Syncfusion.Windows.Forms.Tools.FillType.Both,
                new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10),
                0,
                0,
                false));
            this.secondDescriptionLbl_.Cursor = System.Windows.Forms.Cursors.Default;
            this.secondDescriptionLbl_.Location = new System.Drawing.Point(20, 54);
            this.mainGridBagLayout_.SetMinimumSize(this.secondDescriptionLbl_, new System.Drawing.Size(413, 14));
            this.secondDescriptionLbl_.Name = "_secondDescriptionLbl";
            this.mainGridBagLayout_.SetPreferredSize(this.secondDescriptionLbl_, new System.Drawing.Size(413, 14));
            this.secondDescriptionLbl_.Size = new System.Drawing.Size(413, 14);
            this.secondDescriptionLbl_.TabIndex = 0;
            this.secondDescriptionLbl_.TabStop = false;
            this.secondDescriptionLbl_.Text = "_secondDescriptionLbl";
            // 
            // vPH_
            // 
            this.mainGridBagLayout_.SetConstraints(this.vPH_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                0,
                6,
                1,
                1,
                0,
                1,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.Center,
                Syncfusion.Windows.Forms.Tools.FillType.None,
                new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0),
                0,
                0,
                false));
            this.vPH_.Location = new System.Drawing.Point(206, 224);
            this.vPH_.Name = "_vPH";
            this.vPH_.Size = new System.Drawing.Size(40, 8);
            this.vPH_.TabIndex = 2;
            // 
            // hPH_
            // 
            this.mainGridBagLayout_.SetConstraints(this.hPH_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                1,
                1,
                1,
                1,
                1,
                0,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.South,
                Syncfusion.Windows.Forms.Tools.FillType.None,
                new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0),
                0,
                0,
                false));
            this.hPH_.Location = new System.Drawing.Point(433, 58);
            this.hPH_.Name = "_hPH";
            this.hPH_.Size = new System.Drawing.Size(2, 16);
            this.hPH_.TabIndex = 3;
            // 
            // fileDescription_
            // 
            this.fileDescription_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.fileDescription_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                0,
                3,
                1,
                1,
                0,
                0,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest,
                Syncfusion.Windows.Forms.Tools.FillType.None,
                new Syncfusion.Windows.Forms.Tools.Insets(28, 0, 0, 10),
                0,
                0,
                false));
            this.fileDescription_.Location = new System.Drawing.Point(48, 103);
            this.fileDescription_.Name = "_fileDescription";
            this.fileDescription_.Size = new System.Drawing.Size(79, 13);
            this.fileDescription_.TabIndex = 4;
            this.fileDescription_.Text = "_fileDescription";
            // 
            // dbDescription_
            // 
            this.dbDescription_.BackColor = System.Drawing.SystemColors.Control;
            this.dbDescription_.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mainGridBagLayout_.SetConstraints(this.dbDescription_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                0,
                5,
                1,
                1,
                0,
                0,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest,
                Syncfusion.Windows.Forms.Tools.FillType.Both,
                new Syncfusion.Windows.Forms.Tools.Insets(28, 0, 0, 0),
                0,
                0,
                false));
            this.dbDescription_.Cursor = System.Windows.Forms.Cursors.Default;
            this.dbDescription_.Location = new System.Drawing.Point(48, 151);
            this.mainGridBagLayout_.SetMinimumSize(this.dbDescription_, new System.Drawing.Size(385, 14));
            this.dbDescription_.Name = "_dbDescription";
            this.mainGridBagLayout_.SetPreferredSize(this.dbDescription_, new System.Drawing.Size(385, 14));
            this.dbDescription_.Size = new System.Drawing.Size(385, 14);
            this.dbDescription_.TabIndex = 5;
            this.dbDescription_.TabStop = false;
            this.dbDescription_.Text = "_dbDescription";
            // 
            // RestoreModeStep
            // 
            this.Controls.Add(this.dbDescription_);
            this.Controls.Add(this.fileDescription_);
            this.Controls.Add(this.hPH_);
            this.Controls.Add(this.vPH_);
            this.Controls.Add(this._fromFileRadioButton);
            this.Controls.Add(this.descriptionLbl_);
            this.Controls.Add(this._fromDBRadioButton);
            this.Controls.Add(this.secondDescriptionLbl_);
            this.Name = "RestoreModeStep";
            this.Size = new System.Drawing.Size(456, 312);
            ((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        void Initialize() {
            // Each key's value is the same as its constant's name, so the resource entries must
            // use exactly those names.
            title_ = LocalizationUtils.GetString(resourceManager_, Strings.RestoreModeStep_title);
            descriptionLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.RestoreModeStep_description);
            _fromFileRadioButton.Text = LocalizationUtils.GetString(resourceManager_, Strings.RestoreModeStep_fromFileRadioButton);
            _fromDBRadioButton.Text = LocalizationUtils.GetString(resourceManager_, Strings.RestoreModeStep_fromDBRadioButton);
            secondDescriptionLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.RestoreModeStep_secondDescriptionLbl);

            fileDescription_.Text = LocalizationUtils.GetString(resourceManager_, Strings.RestoreModeStep_fileDescription);
            dbDescription_.Text = LocalizationUtils.GetString(resourceManager_, Strings.RestoreModeStep_dbDescription);

            // Checking this button fires CheckedChanged, which already sets result_; the next line
            // sets the same default explicitly.
            _fromFileRadioButton.Checked = true;

            result_ = (int)InstallationMode.RestoreFromFile;
        }

        void UpdateDatabaseType_() {
            // Both internal-database modes force the database type to external SQL Server; other
            // modes leave the database type step unchanged.
            if ((InstallationMode)result_ == InstallationMode.RestoreFromInternalDB
                || (InstallationMode)result_ == InstallationMode.UpgradeOldVersionInternalDB) 
            {
                databaseTypeStep_.SetType(DatabaseTypeStep.DatabaseType.External_MSSQL);
            }
        }

        void RadioButton_CheckedChanged_( object sender,EventArgs e ) {
            // Only two modes come from the buttons, so any other mode set through SetType is
            // replaced as soon as either button's check state changes.
            result_ = ( int )( _fromFileRadioButton.Checked?InstallationMode.RestoreFromFile:InstallationMode.RestoreFromInternalDB );
		}
		
		public override bool ValidateBeforeMovingNext() {
            // The database type is pushed to the other step here, on leaving this step, so
            // toggling the buttons back and forth has no effect until the user moves on.
            UpdateDatabaseType_();

			// UpdateDatabaseType_ has already run at this point, so the database type changes even
			// when the base check returns false and the step does not advance.
			return base.ValidateBeforeMovingNext();
		}

        /// <summary>
        /// Sets the mode from outside, which may be a mode the buttons cannot show, and applies the
        /// database type rule at once.
        /// </summary>
        public void SetType(InstallationMode mode) {
            // Any InstallationMode value is accepted without a check, and only the two
            // internal-database modes have an effect in UpdateDatabaseType_.
            result_ = (int)mode;
            UpdateDatabaseType_();
        }

        public override void Activate() {
            base.Activate();
            // Re-syncs the buttons from result_ each time the step is shown; any mode other than
            // RestoreFromFile shows as the database option.
            _fromFileRadioButton.Checked = ((InstallationMode)result_) == InstallationMode.RestoreFromFile;
            // Worked case: after SetType(UpgradeOldVersionInternalDB), the file button is set to
            // false. If it was checked, CheckedChanged fires and result_ becomes
            // RestoreFromInternalDB.
            _fromDBRadioButton.Checked = !_fromFileRadioButton.Checked;
        }

        /// <summary>
        /// The class is abstract so it is never instantiated. It only groups the resource key
        /// constants used by Initialize.
        /// </summary>
        abstract class Strings {
            public const string RestoreModeStep_title = "RestoreModeStep_title";
            public const string RestoreModeStep_description = "RestoreModeStep_description";
            public const string RestoreModeStep_secondDescriptionLbl = "RestoreModeStep_secondDescriptionLbl";
            public const string RestoreModeStep_fromFileRadioButton = "RestoreModeStep_fromFileRadioButton";
            public const string RestoreModeStep_fromDBRadioButton = "RestoreModeStep_fromDBRadioButton";
            public const string RestoreModeStep_fileDescription = "RestoreModeStep_fileDescription";
            public const string RestoreModeStep_dbDescription = "RestoreModeStep_dbDescription";
        }
    }
}
