/*
 * Presents a wizard page for choosing between a bundled internal database and an external
 * Microsoft SQL Server. The choice is kept as an int in the inherited result_, and the buttons'
 * shared handler, SetType and Activate each write or read it. DBInfoString, ServerName and
 * DeleteExistDB send each read either to fixed internal values or to the DatabaseCredentialsStep
 * passed to the constructor. Initialize_ must run after InitializeComponent, because it writes
 * text into the controls that InitializeComponent creates.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Data;
using System.Data.SqlClient;

using Caltavex.UI.Common;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Caltavex.Utils.DB;
using Caltavex.Utils.Xml;
using Caltavex.Common;

namespace Caltavex
{
	/// <summary>
	/// Summary description for DatabaseTypeStep.
	/// </summary>
	public class DatabaseTypeStep : BaseStep
	{
        /// <summary>
        /// Values are stored as ints in result_, so Internal is 0 and External_MSSQL is 1;
        /// reordering the members changes what every comparison against result_ means.
        /// </summary>
        public enum DatabaseType
        {
            Internal,
            External_MSSQL,
            /// <summary>
            /// This alias shares the value 0 with Internal, so it passes every Internal comparison.
            /// When the value is traced, ToString may print either name.
            /// </summary>
            INTERNAL_DB = Internal,
        }

		/// <summary>
		/// Resource keys looked up through LocalizationUtils; each constant must match a key in the
		/// resource set exactly.
		/// </summary>
		private abstract class Strings
		{
			public const string DatabaseTypeStep_title = "DatabaseTypeStep_title";
			public const string DatabaseTypeStep_descriptionLbl = "DatabaseTypeStep_descriptionLbl";
			public const string DatabaseTypeStep_secondDescriptionLbl = "DatabaseTypeStep_secondDescriptionLbl";
			public const string DatabaseTypeStep_internalRadioButton = "DatabaseTypeStep_internalRadioButton";
			public const string DatabaseTypeStep_extrenalRadioButton = "DatabaseTypeStep_extrenalRadioButton";
			public const string DatabaseTypeStep_externalDescLbl = "DatabaseTypeStep_externalDescLbl";
			public const string DatabaseTypeStep_Internal = "DatabaseTypeStep_Internal";

			protected Strings()
			{
			}
		}

		private Syncfusion.Windows.Forms.Tools.GridBagLayout mainGridBagLayout_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton internalRadioButton_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton extrenalRadioButton_;
		private System.Windows.Forms.Panel vPH_;
		private System.Windows.Forms.Panel panel1;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel descriptionLbl_;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel secondDescriptionLbl_;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel externalDescLbl_;
		private System.ComponentModel.IContainer components;

		private DatabaseCredentialsStep databaseCredentials_;
		/// <summary>
		/// This label comes from resources in Initialize_. ServerName returns it in place of a host
		/// name when the internal database is chosen.
		/// </summary>
		private string internalStr_ = "";

		/// <summary>
		/// The credentials step is held so the external choice can forward its connection settings,
		/// server name and delete flag.
		/// </summary>
		public DatabaseTypeStep(DatabaseCredentialsStep databaseCredentials)
		{
			databaseCredentials_ = databaseCredentials;
			// The controls must exist before Initialize_ sets their text and checks the internal
			// button.
			InitializeComponent();
			Initialize_();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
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
			this.internalRadioButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.extrenalRadioButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.vPH_ = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.descriptionLbl_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.secondDescriptionLbl_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.externalDescLbl_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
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
			// internalRadioButton_
			// 
			this.internalRadioButton_.AutoSize = true;
			this.mainGridBagLayout_.SetConstraints(this.internalRadioButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 5), 0, 0, false));
			this.internalRadioButton_.Location = new System.Drawing.Point(25, 78);
			this.internalRadioButton_.Name = "_internalRadioButton";
			this.internalRadioButton_.Size = new System.Drawing.Size(143, 25);
			this.internalRadioButton_.TabIndex = 0;
			this.internalRadioButton_.TabStop = true;
			this.internalRadioButton_.Text = "_internalRadioButton";
			this.internalRadioButton_.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged_);
			// 
			// extrenalRadioButton_
			// 
			this.extrenalRadioButton_.AutoSize = true;
			this.mainGridBagLayout_.SetConstraints(this.extrenalRadioButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
			this.extrenalRadioButton_.Location = new System.Drawing.Point(25, 108);
			this.extrenalRadioButton_.Name = "_extrenalRadioButton";
			this.extrenalRadioButton_.Size = new System.Drawing.Size(146, 25);
			this.extrenalRadioButton_.TabIndex = 1;
			this.extrenalRadioButton_.TabStop = true;
			this.extrenalRadioButton_.Text = "_extrenalRadioButton";
			this.extrenalRadioButton_.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged_);
			// 
			// vPH_
			// 
			this.mainGridBagLayout_.SetConstraints(this.vPH_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.vPH_.Location = new System.Drawing.Point(0x00C4, 0x00BF);
			this.vPH_.Name = "_vPH";
			this.vPH_.Size = new System.Drawing.Size(40, 8);
			this.vPH_.TabIndex = 3;
			// 
			// panel1
			// 
			this.mainGridBagLayout_.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, -1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(0, 0);
			this.panel1.TabIndex = 4;
			// 
			// descriptionLbl_
			// 
			this.descriptionLbl_.BackColor = System.Drawing.SystemColors.Control;
			this.descriptionLbl_.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.mainGridBagLayout_.SetConstraints(this.descriptionLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 20), 0, 0, false));
			this.descriptionLbl_.Cursor = System.Windows.Forms.Cursors.Default;
			this.descriptionLbl_.Location = new System.Drawing.Point(15, 20);
			this.mainGridBagLayout_.SetMinimumSize(this.descriptionLbl_, new System.Drawing.Size(402, 14));
			this.descriptionLbl_.Name = "_descriptionLbl";
			this.mainGridBagLayout_.SetPreferredSize(this.descriptionLbl_, new System.Drawing.Size(402, 14));
			this.descriptionLbl_.Size = new System.Drawing.Size(402, 14);
			this.descriptionLbl_.TabIndex = 5;
			this.descriptionLbl_.TabStop = false;
			this.descriptionLbl_.Text = "_descriptionLbl";
			// 
			// secondDescriptionLbl_
			// 
			this.secondDescriptionLbl_.BackColor = System.Drawing.SystemColors.Control;
			this.secondDescriptionLbl_.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.mainGridBagLayout_.SetConstraints(this.secondDescriptionLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this.secondDescriptionLbl_.Cursor = System.Windows.Forms.Cursors.Default;
			this.secondDescriptionLbl_.Location = new System.Drawing.Point(15, 54);
			this.mainGridBagLayout_.SetMinimumSize(this.secondDescriptionLbl_, new System.Drawing.Size(402, 14));
			this.secondDescriptionLbl_.Name = "_secondDescriptionLbl";
			this.mainGridBagLayout_.SetPreferredSize(this.secondDescriptionLbl_, new System.Drawing.Size(402, 14));
			this.secondDescriptionLbl_.Size = new System.Drawing.Size(402, 14);
			this.secondDescriptionLbl_.TabIndex = 5;
			this.secondDescriptionLbl_.TabStop = false;
			this.secondDescriptionLbl_.Text = "_secondDescriptionLbl";
			// 
			// externalDescLbl_
			// 
			this.externalDescLbl_.BackColor = System.Drawing.SystemColors.Control;
			this.externalDescLbl_.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.mainGridBagLayout_.SetConstraints(this.externalDescLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(28, 0, 0, 0), 0, 0, false));
			this.externalDescLbl_.Cursor = System.Windows.Forms.Cursors.Default;
			this.externalDescLbl_.Location = new System.Drawing.Point(43, 133);
			this.mainGridBagLayout_.SetMinimumSize(this.externalDescLbl_, new System.Drawing.Size(374, 14));
			this.externalDescLbl_.Name = "_externalDescLbl";
			this.mainGridBagLayout_.SetPreferredSize(this.externalDescLbl_, new System.Drawing.Size(374, 14));
			this.externalDescLbl_.Size = new System.Drawing.Size(374, 14);
			this.externalDescLbl_.TabIndex = 6;
			this.externalDescLbl_.TabStop = false;
			this.externalDescLbl_.Text = "_externalDescLbl";
			// 
			// DatabaseTypeStep
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.descriptionLbl_);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.vPH_);
			this.Controls.Add(this.internalRadioButton_);
			this.Controls.Add(this.extrenalRadioButton_);
			this.Controls.Add(this.secondDescriptionLbl_);
			this.Controls.Add(this.externalDescLbl_);
			this.Name = "DatabaseTypeStep";
			this.Size = new System.Drawing.Size(432, 264);
			((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion


		private void Initialize_()
		{
			// title_ and resourceManager_ are inherited from BaseStep. Each key must exist in the
			// resource set for its text to appear.
			title_ = LocalizationUtils.GetString(resourceManager_, Strings.DatabaseTypeStep_title);
			descriptionLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DatabaseTypeStep_descriptionLbl);
			internalRadioButton_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DatabaseTypeStep_internalRadioButton);
			extrenalRadioButton_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DatabaseTypeStep_extrenalRadioButton);
			secondDescriptionLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DatabaseTypeStep_secondDescriptionLbl);
			externalDescLbl_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DatabaseTypeStep_externalDescLbl);
			internalStr_ = LocalizationUtils.GetString(resourceManager_, Strings.DatabaseTypeStep_Internal);

			// Internal is the default choice until the user or SetType changes it.
			internalRadioButton_.Checked = true;
			result_ = (int)DatabaseType.Internal;
		}

		/// <summary>
		/// This is public and ignores result_, so callers can get the internal settings whatever is
		/// currently chosen. Each call builds a new DBInfo on localhost at port 3306, the MySQL
		/// default, which matches DBProviders.MySql.
		/// </summary>
		public string GetIntrenalDBInfo()
		{
			// Fixed settings for the bundled database; only the database name and product name
			// come from branding text.
			DBInfo dbInfo = new DBInfo("root",
										String.Empty,
										string.Empty,
										"localhost",
										BrandingUtils.GetText("DatabaseName"),
										3306,
										8000000,
										DBProviders.MySql,
										false,
										BrandingUtils.GetText("PRODUCT_NAME"));
			// The settings are returned as an XML string, in the same form as the credentials
			// step's DBInfoString.
			return XmlUtils.ToString(dbInfo.ToXml(true).DocumentElement, false);
		}



		private void RadioButton_CheckedChanged_(object sender, System.EventArgs e)
		{
			// Both buttons share this handler, so it fires twice per switch; the second call sees
			// the final state and sets the same value.
			result_ = internalRadioButton_.Checked ? (int)DatabaseType.Internal : (int)DatabaseType.External_MSSQL;
		}

		/// <summary>
		/// With the internal choice the bundled settings are built fresh on each read; otherwise
		/// the credentials step supplies them.
		/// </summary>
		public string DBInfoString
		{
			get
			{
				// Any value other than 0 falls to the credentials step. External, by contrast, is
				// true only for exactly 1.
				if (result_ == (int)DatabaseType.Internal)
				{
					return GetIntrenalDBInfo();
				}
				else
				{
					return databaseCredentials_.DBInfoString;
				}
			}
		}

		public string ServerName
		{
			get
			{
				// For the internal choice this returns the localized display text, not
				// "localhost". That text is empty if Initialize_ has not run.
				return result_ == (int)DatabaseType.Internal ? internalStr_ : databaseCredentials_.ServerName;
			}
		}

		public bool DeleteExistDB
		{
			get
			{
				// An existing database is never reported for deletion when the bundled database is
				// chosen.
				return result_ == (int)DatabaseType.Internal ? false : databaseCredentials_.DeleteExistDB;
			}
		}

		/// <summary>
		/// Sets the choice without touching the radio buttons; Activate brings them in line when
		/// the page is shown.
		/// </summary>
		public void SetType(DatabaseType type)
		{
            tracer_.Info("Database type was change to- {0}", type.ToString());
			result_ = (int)type;
		}

		public bool External
		{
			get
			{
				// This holds only for the value 1. An Internal or INTERNAL_DB choice gives false.
				return result_ == (int)DatabaseType.External_MSSQL;
			}
		}

		public override void Activate()
		{
			base.Activate ();
			// Re-syncs the buttons with result_, which SetType may have changed while the page was
			// hidden.
			internalRadioButton_.Checked = result_ == (int)DatabaseType.Internal;
			// Setting Checked can fire RadioButton_CheckedChanged_. That handler recomputes
			// result_ from internalRadioButton_, which already holds the target state, so result_
			// keeps the 0 or 1 that SetType stored.
			extrenalRadioButton_.Checked = ! internalRadioButton_.Checked;
		}
	}
}
