/*
 * A modal WinForms dialog for maintaining the list of shadow file repositories and the compression
 * and encryption options that apply to all of them. The caller supplies the size and unreachable
 * dictionaries, the validation delegate and localization, then assigns FileShadowingConfiguration,
 * which adds one grid row per repository and keeps each repository object in that row's Tag. The
 * New, Edit, Delete and context-menu handlers change only the rows and their Tag objects. Reading
 * FileShadowingConfiguration rebuilds the configuration from the rows, and OnClosing reads it on
 * OK so that duplicate paths keep the dialog open. PublishAllNeeded compares the final state with
 * the state recorded at load, and the nested FileSizeViewer draws the used-space column.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.IO;

using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Common.Events;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Protector.Admin.App.UI.Administration
{

	/// <summary>
	/// The grid is the working copy of the repository list until the configuration getter copies it
	/// back.
	/// </summary>
	public class RepositoriesDialog : Form
	{
		/// <summary>
		/// Holds the resources passed to Localize; every status string, message box text and size
		/// unit is looked up through it, so Localize must run before the configuration is assigned.
		/// </summary>
		private System.Resources.ResourceManager resourceManager_;

		/// <summary>
		/// Assigned by the FileShadowingConfiguration setter, used as the factory for new
		/// repositories, and cleared and refilled by the getter.
		/// </summary>
		FileShadowingConfiguration configuration_;
		/// <summary>
		/// True when the assigned configuration had no repositories; PublishAllNeeded compares it
		/// with the final row count.
		/// </summary>
		bool initialyEmpty_;
		/// <summary>
		/// Not called here; each NetworkShareDialog opened by New or Edit receives it.
		/// </summary>
		NetworkShareDialog.FileRepositoryValidationFunction validationFunction_;
		/// <summary>
		/// Name of the radio button selected when the configuration was loaded, or empty if no
		/// configuration was assigned; PublishAllNeeded compares the final selection against it.
		/// </summary>
		private string initialRadioBtnName_ = string.Empty;

		
		#region Designer Stuff
		private Syncfusion.Windows.Forms.Tools.GridBagLayout mainLayout_;
		private System.Windows.Forms.GroupBox repositoryGroupBox_;
		private System.Windows.Forms.GroupBox optionsGroupBox_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout repositoryLayout_;
		private Xceed.Grid.GroupByRow groupByRow1;
		private Xceed.Grid.ColumnManagerRow columnManagerRow1;
		private Xceed.Grid.DataRow dataRowTemplate1;
		private Xceed.Grid.GridControl repositoryGrid_;
		private System.Windows.Forms.Label repositoryLabel_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton newButton_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton editButton_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton deleteButton_;
		private Caltavex.UI.Common.Utils.QContextMenuWrapper gridContextMenu_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout optionsLayout_;
		private System.Windows.Forms.Label optionsLabel_;
		/// <summary>
		/// The three compression radios sit together in compressionPanel_, apart from the two
		/// endpoint radios, and are enabled only while overrideEndpointRadio_ is checked.
		/// </summary>
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton compressRadio_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton noCompressionRadio_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton compressEncryptRadio_;
		private Caltavex.UI.Common.Controls.Basic.HelpButton helpButton_;
		private System.Windows.Forms.Panel panel2;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton okButton_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton cancelButton_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton useEndpointRadio_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton overrideEndpointRadio_;
		private Panel compressionPanel_;
		private Qios.DevSuite.Components.QMenuItem activateMenuItem_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lastUpdateLabel_;
		private Xceed.Grid.ColumnManagerCell cellcolumnManagerRow1column1;
		private Xceed.Grid.DataCell celldataRowTemplate1column1;
		private Xceed.Grid.Column usedSpaceColumn_;
		private Xceed.Grid.ColumnManagerCell cellcolumnManagerRow1column11;
		private Xceed.Grid.DataCell celldataRowTemplate1column11;
		private Xceed.Grid.Column locationColumn_;
		private Xceed.Grid.Column statusColumn_;
		private Xceed.Grid.ColumnManagerCell cellcolumnManagerRow1column12;
		private Xceed.Grid.DataCell celldataRowTemplate1column12;
		private System.Windows.Forms.Panel panel3;
		private System.ComponentModel.IContainer components;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout compressionLayout_;

		/// <summary>
		/// Disposing components also disposes the layouts, the context menu and the menu item,
		/// because all of them were created with this container.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepositoriesDialog));
			this.mainLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.repositoryGroupBox_ = new System.Windows.Forms.GroupBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.lastUpdateLabel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.deleteButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.editButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.newButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.repositoryGrid_ = new Xceed.Grid.GridControl();
			this.locationColumn_ = new Xceed.Grid.Column();
			this.usedSpaceColumn_ = new Xceed.Grid.Column();
			this.statusColumn_ = new Xceed.Grid.Column();
			this.dataRowTemplate1 = new Xceed.Grid.DataRow();
			this.celldataRowTemplate1column1 = new Xceed.Grid.DataCell();
			this.celldataRowTemplate1column11 = new Xceed.Grid.DataCell();
			this.celldataRowTemplate1column12 = new Xceed.Grid.DataCell();
			this.groupByRow1 = new Xceed.Grid.GroupByRow();
			this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
			this.cellcolumnManagerRow1column1 = new Xceed.Grid.ColumnManagerCell();
			this.cellcolumnManagerRow1column11 = new Xceed.Grid.ColumnManagerCell();
			this.cellcolumnManagerRow1column12 = new Xceed.Grid.ColumnManagerCell();
			this.repositoryLabel_ = new System.Windows.Forms.Label();
			this.optionsGroupBox_ = new System.Windows.Forms.GroupBox();
			this.compressionPanel_ = new System.Windows.Forms.Panel();
			this.noCompressionRadio_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.compressEncryptRadio_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.compressRadio_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.overrideEndpointRadio_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.useEndpointRadio_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.optionsLabel_ = new System.Windows.Forms.Label();
			this.helpButton_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
			this.panel2 = new System.Windows.Forms.Panel();
			this.okButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.cancelButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.repositoryLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gridContextMenu_ = new Caltavex.UI.Common.Utils.QContextMenuWrapper(this.components);
			this.activateMenuItem_ = new Qios.DevSuite.Components.QMenuItem(this.components);
			this.optionsLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.compressionLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.mainLayout_)).BeginInit();
			this.repositoryGroupBox_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.repositoryGrid_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
			this.optionsGroupBox_.SuspendLayout();
			this.compressionPanel_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.repositoryLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.optionsLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.compressionLayout_)).BeginInit();
			this.SuspendLayout();
			// 
			// mainLayout_
			// 
			this.mainLayout_.BottomMargin = 5;
			this.mainLayout_.ContainerControl = this;
			this.mainLayout_.HorzFarMargin = 5;
			this.mainLayout_.HorzNearMargin = 5;
			this.mainLayout_.SetConstraints(this.repositoryGroupBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.mainLayout_.TopMargin = 5;
			// 
			// repositoryGroupBox_
			// 
			this.repositoryGroupBox_.Controls.Add(this.panel3);
			this.repositoryGroupBox_.Controls.Add(this.lastUpdateLabel_);
			this.repositoryGroupBox_.Controls.Add(this.deleteButton_);
			this.repositoryGroupBox_.Controls.Add(this.editButton_);
			this.repositoryGroupBox_.Controls.Add(this.newButton_);
			this.repositoryGroupBox_.Controls.Add(this.repositoryGrid_);
			this.repositoryGroupBox_.Controls.Add(this.repositoryLabel_);
			this.repositoryGroupBox_.Location = new System.Drawing.Point(5, 5);
			this.mainLayout_.SetMinimumSize(this.repositoryGroupBox_, new System.Drawing.Size(200, 100));
			this.repositoryGroupBox_.Name = "repositoryGroupBox_";
			this.mainLayout_.SetPreferredSize(this.repositoryGroupBox_, new System.Drawing.Size(200, 100));
			this.repositoryGroupBox_.Size = new System.Drawing.Size(552, 256);
			this.repositoryGroupBox_.TabIndex = 0;
			this.repositoryGroupBox_.TabStop = false;
			this.repositoryGroupBox_.Text = "Shadow File Repository";
			// 
			// panel3
			// 
			this.repositoryLayout_.SetConstraints(this.panel3, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
			this.panel3.Location = new System.Drawing.Point(340, 224);
			this.repositoryLayout_.SetMinimumSize(this.panel3, new System.Drawing.Size(200, 20));
			this.panel3.Name = "panel3";
			this.repositoryLayout_.SetPreferredSize(this.panel3, new System.Drawing.Size(200, 20));
			this.panel3.Size = new System.Drawing.Size(202, 20);
			this.panel3.TabIndex = 6;
			// 
			// lastUpdateLabel_
			// 
			this.lastUpdateLabel_.AutoSize = true;
			this.repositoryLayout_.SetConstraints(this.lastUpdateLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 4, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
			this.lastUpdateLabel_.Location = new System.Drawing.Point(10, 205);
			this.repositoryLayout_.SetMinimumSize(this.lastUpdateLabel_, new System.Drawing.Size(90, 13));
			this.lastUpdateLabel_.Name = "lastUpdateLabel_";
			this.repositoryLayout_.SetPreferredSize(this.lastUpdateLabel_, new System.Drawing.Size(90, 13));
			this.lastUpdateLabel_.Size = new System.Drawing.Size(90, 13);
			this.lastUpdateLabel_.TabIndex = 2;
			this.lastUpdateLabel_.Text = "_lastUpdateLabel";
			// 
			// deleteButton_
			// 
			this.deleteButton_.AutoSize = true;
			this.repositoryLayout_.SetConstraints(this.deleteButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
			this.deleteButton_.Enabled = false;
			this.deleteButton_.HGap = 15;
			this.deleteButton_.Location = new System.Drawing.Point(222, 223);
			this.deleteButton_.Name = "deleteButton_";
			this.deleteButton_.Size = new System.Drawing.Size(108, 23);
			this.deleteButton_.TabIndex = 5;
			this.deleteButton_.Text = "_deleteButton";
			this.deleteButton_.UIStyle = Xceed.UI.UIStyle.Office2003;
			this.deleteButton_.Click += new System.EventHandler(this.OnDeleteButtonClick_);
			// 
			// editButton_
			// 
			this.editButton_.AutoSize = true;
			this.repositoryLayout_.SetConstraints(this.editButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
			this.editButton_.Enabled = false;
			this.editButton_.HGap = 15;
			this.editButton_.Location = new System.Drawing.Point(117, 223);
			this.editButton_.Name = "editButton_";
			this.editButton_.Size = new System.Drawing.Size(95, 23);
			this.editButton_.TabIndex = 4;
			this.editButton_.Text = "_editButton";
			this.editButton_.UIStyle = Xceed.UI.UIStyle.Office2003;
			this.editButton_.Click += new System.EventHandler(this.OnEditButtonClick_);
			// 
			// newButton_
			// 
			this.newButton_.AutoSize = true;
			this.repositoryLayout_.SetConstraints(this.newButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.newButton_.HGap = 15;
			this.newButton_.Location = new System.Drawing.Point(10, 223);
			this.newButton_.Name = "newButton_";
			this.newButton_.Size = new System.Drawing.Size(97, 23);
			this.newButton_.TabIndex = 3;
			this.newButton_.Text = "_newButton";
			this.newButton_.UIStyle = Xceed.UI.UIStyle.Office2003;
			this.newButton_.Click += new System.EventHandler(this.OnNewButtonClick_);
			// 
			// repositoryGrid_
			// 
			this.repositoryGrid_.AllowCellNavigation = false;
			this.repositoryGrid_.Columns.Add(this.locationColumn_);
			this.repositoryGrid_.Columns.Add(this.usedSpaceColumn_);
			this.repositoryGrid_.Columns.Add(this.statusColumn_);
			this.repositoryLayout_.SetConstraints(this.repositoryGrid_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 4, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.repositoryGrid_.DataRowTemplate = this.dataRowTemplate1;
			this.repositoryGrid_.FixedHeaderRows.Add(this.groupByRow1);
			this.repositoryGrid_.FixedHeaderRows.Add(this.columnManagerRow1);
			this.repositoryGrid_.Location = new System.Drawing.Point(10, 38);
			this.repositoryLayout_.SetMinimumSize(this.repositoryGrid_, new System.Drawing.Size(296, 150));
			this.repositoryGrid_.Name = "repositoryGrid_";
			this.repositoryLayout_.SetPreferredSize(this.repositoryGrid_, new System.Drawing.Size(296, 150));
			this.repositoryGrid_.ReadOnly = true;
			this.repositoryGrid_.SelectionMode = System.Windows.Forms.SelectionMode.One;
			this.repositoryGrid_.Size = new System.Drawing.Size(532, 157);
			this.repositoryGrid_.TabIndex = 1;
			this.repositoryGrid_.SelectedRowsChanged += new System.EventHandler(this.OnRepositoryGridSelectedRowsChanged_);
			// 
			// locationColumn_
			// 
			this.locationColumn_.SortDirection = Xceed.Grid.SortDirection.None;
			this.locationColumn_.VisibleIndex = 0;
			this.locationColumn_.Width = 345;
			this.locationColumn_.Initialize("_locationColumn", typeof(string));
			// 
			// usedSpaceColumn_
			// 
			this.usedSpaceColumn_.SortDirection = Xceed.Grid.SortDirection.None;
			this.usedSpaceColumn_.VisibleIndex = 1;
			this.usedSpaceColumn_.Width = 80;
			this.usedSpaceColumn_.Initialize("_usedSpaceColumn", typeof(ulong));
			// 
			// statusColumn_
			// 
			this.statusColumn_.SortDirection = Xceed.Grid.SortDirection.None;
			this.statusColumn_.VisibleIndex = 2;
			this.statusColumn_.Initialize("_statusColumn", typeof(string));
			// 
			// dataRowTemplate1
			// 
			this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column1);
			this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column11);
			this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column12);
			// 
			// celldataRowTemplate1column1
			// 
			this.celldataRowTemplate1column1.Initialize("_locationColumn");
			// 
			// celldataRowTemplate1column11
			// 
			this.celldataRowTemplate1column11.Initialize("_usedSpaceColumn");
			// 
			// celldataRowTemplate1column12
			// 
			this.celldataRowTemplate1column12.Initialize("_statusColumn");
			// 
			// groupByRow1
			// 
			this.groupByRow1.Visible = false;
			// 
			// columnManagerRow1
			// 
			this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column1);
			this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column11);
			this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column12);
			this.columnManagerRow1.Visible = true;
			// 
			// cellcolumnManagerRow1column1
			// 
			this.cellcolumnManagerRow1column1.Initialize("_locationColumn");
			// 
			// cellcolumnManagerRow1column11
			// 
			this.cellcolumnManagerRow1column11.Initialize("_usedSpaceColumn");
			// 
			// cellcolumnManagerRow1column12
			// 
			this.cellcolumnManagerRow1column12.Initialize("_statusColumn");
			// 
			// repositoryLabel_
			// 
			this.repositoryLabel_.AutoSize = true;
			this.repositoryLayout_.SetConstraints(this.repositoryLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 5), 0, 0, false));
			this.repositoryLabel_.Location = new System.Drawing.Point(10, 20);
			this.repositoryLabel_.Name = "repositoryLabel_";
			this.repositoryLabel_.Size = new System.Drawing.Size(84, 13);
			this.repositoryLabel_.TabIndex = 0;
			this.repositoryLabel_.Text = "_repositoryLabel";
			// 
			// optionsGroupBox_
			// 
			this.mainLayout_.SetConstraints(this.optionsGroupBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 4, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.optionsGroupBox_.Controls.Add(this.compressionPanel_);
			this.optionsGroupBox_.Controls.Add(this.overrideEndpointRadio_);
			this.optionsGroupBox_.Controls.Add(this.useEndpointRadio_);
			this.optionsGroupBox_.Controls.Add(this.optionsLabel_);
			this.optionsGroupBox_.Location = new System.Drawing.Point(5, 266);
			this.mainLayout_.SetMinimumSize(this.optionsGroupBox_, new System.Drawing.Size(200, 180));
			this.optionsGroupBox_.Name = "optionsGroupBox_";
			this.mainLayout_.SetPreferredSize(this.optionsGroupBox_, new System.Drawing.Size(200, 180));
			this.optionsGroupBox_.Size = new System.Drawing.Size(552, 180);
			this.optionsGroupBox_.TabIndex = 1;
			this.optionsGroupBox_.TabStop = false;
			this.optionsGroupBox_.Text = "Shadow Files Store Options";
			// 
			// compressionPanel_
			// 
			this.optionsLayout_.SetConstraints(this.compressionPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(16, 0, 0, 0), 0, 0, false));
			this.compressionPanel_.Controls.Add(this.noCompressionRadio_);
			this.compressionPanel_.Controls.Add(this.compressEncryptRadio_);
			this.compressionPanel_.Controls.Add(this.compressRadio_);
			this.compressionPanel_.Location = new System.Drawing.Point(26, 88);
			this.optionsLayout_.SetMinimumSize(this.compressionPanel_, new System.Drawing.Size(532, 83));
			this.compressionPanel_.Name = "compressionPanel_";
			this.optionsLayout_.SetPreferredSize(this.compressionPanel_, new System.Drawing.Size(532, 83));
			this.compressionPanel_.Size = new System.Drawing.Size(516, 83);
			this.compressionPanel_.TabIndex = 6;
			// 
			// noCompressionRadio_
			// 
			this.noCompressionRadio_.AutoSize = true;
			this.compressionLayout_.SetConstraints(this.noCompressionRadio_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.noCompressionRadio_.Location = new System.Drawing.Point(10, 57);
			this.compressionLayout_.SetMinimumSize(this.noCompressionRadio_, new System.Drawing.Size(153, 20));
			this.noCompressionRadio_.Name = "noCompressionRadio_";
			this.compressionLayout_.SetPreferredSize(this.noCompressionRadio_, new System.Drawing.Size(153, 20));
			this.noCompressionRadio_.Size = new System.Drawing.Size(153, 20);
			this.noCompressionRadio_.TabIndex = 5;
			this.noCompressionRadio_.Text = "_noCompressionRadio";
			// 
			// compressEncryptRadio_
			// 
			this.compressEncryptRadio_.AutoSize = true;
			this.compressionLayout_.SetConstraints(this.compressEncryptRadio_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.compressEncryptRadio_.Location = new System.Drawing.Point(10, 32);
			this.compressionLayout_.SetMinimumSize(this.compressEncryptRadio_, new System.Drawing.Size(161, 20));
			this.compressEncryptRadio_.Name = "compressEncryptRadio_";
			this.compressionLayout_.SetPreferredSize(this.compressEncryptRadio_, new System.Drawing.Size(161, 20));
			this.compressEncryptRadio_.Size = new System.Drawing.Size(161, 20);
			this.compressEncryptRadio_.TabIndex = 4;
			this.compressEncryptRadio_.Text = "_compressEncryptRadio";
			// 
			// compressRadio_
			// 
			this.compressRadio_.AutoSize = true;
			this.compressionLayout_.SetConstraints(this.compressRadio_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.compressRadio_.Location = new System.Drawing.Point(10, 7);
			this.compressionLayout_.SetMinimumSize(this.compressRadio_, new System.Drawing.Size(121, 20));
			this.compressRadio_.Name = "compressRadio_";
			this.compressionLayout_.SetPreferredSize(this.compressRadio_, new System.Drawing.Size(121, 20));
			this.compressRadio_.Size = new System.Drawing.Size(121, 20);
			this.compressRadio_.TabIndex = 3;
			this.compressRadio_.TabStop = true;
			this.compressRadio_.Text = "_compressRadio";
			// 
			// overrideEndpointRadio_
			// 
			this.overrideEndpointRadio_.AutoSize = true;
			this.optionsLayout_.SetConstraints(this.overrideEndpointRadio_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
			this.overrideEndpointRadio_.Location = new System.Drawing.Point(20, 68);
			this.optionsLayout_.SetMinimumSize(this.overrideEndpointRadio_, new System.Drawing.Size(171, 20));
			this.overrideEndpointRadio_.Name = "overrideEndpointRadio_";
			this.optionsLayout_.SetPreferredSize(this.overrideEndpointRadio_, new System.Drawing.Size(171, 20));
			this.overrideEndpointRadio_.Size = new System.Drawing.Size(171, 20);
			this.overrideEndpointRadio_.TabIndex = 2;
			this.overrideEndpointRadio_.Text = "Override endpoint settings";
			this.overrideEndpointRadio_.CheckedChanged += new System.EventHandler(this.OnOverrideEndpointRadioCheckedChanged_);
			// 
			// useEndpointRadio_
			// 
			this.useEndpointRadio_.AutoSize = true;
			this.optionsLayout_.SetConstraints(this.useEndpointRadio_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 5), 0, 0, false));
			this.useEndpointRadio_.Location = new System.Drawing.Point(20, 43);
			this.optionsLayout_.SetMinimumSize(this.useEndpointRadio_, new System.Drawing.Size(146, 20));
			this.useEndpointRadio_.Name = "useEndpointRadio_";
			this.optionsLayout_.SetPreferredSize(this.useEndpointRadio_, new System.Drawing.Size(146, 20));
			this.useEndpointRadio_.Size = new System.Drawing.Size(146, 20);
			this.useEndpointRadio_.TabIndex = 1;
			this.useEndpointRadio_.TabStop = true;
			this.useEndpointRadio_.Text = "Use endpoint settings";
			// 
			// optionsLabel_
			// 
			this.optionsLabel_.AutoSize = true;
			this.optionsLayout_.SetConstraints(this.optionsLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 10), 0, 0, false));
			this.optionsLabel_.Location = new System.Drawing.Point(10, 20);
			this.optionsLabel_.Name = "optionsLabel_";
			this.optionsLabel_.Size = new System.Drawing.Size(73, 13);
			this.optionsLabel_.TabIndex = 0;
			this.optionsLabel_.Text = "_optionsLabel";
			// 
			// helpButton_
			// 
			this.mainLayout_.SetConstraints(this.helpButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.helpButton_.Disable = ((System.Drawing.Image)(resources.GetObject("helpButton_.Disable")));
			this.helpButton_.HelpTopic = "HelpTopics_General_Base";
			this.helpButton_.Location = new System.Drawing.Point(5, 451);
			this.helpButton_.MouseOver = ((System.Drawing.Image)(resources.GetObject("helpButton_.MouseOver")));
			this.helpButton_.Name = "helpButton_";
			this.helpButton_.Normal = ((System.Drawing.Image)(resources.GetObject("helpButton_.Normal")));
			this.helpButton_.Pressed = false;
			this.helpButton_.Selected = ((System.Drawing.Image)(resources.GetObject("helpButton_.Selected")));
			this.helpButton_.Size = new System.Drawing.Size(26, 26);
			this.helpButton_.TabIndex = 4;
			// 
			// panel2
			// 
			this.mainLayout_.SetConstraints(this.panel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.panel2.Location = new System.Drawing.Point(31, 454);
			this.mainLayout_.SetMinimumSize(this.panel2, new System.Drawing.Size(200, 20));
			this.panel2.Name = "panel2";
			this.mainLayout_.SetPreferredSize(this.panel2, new System.Drawing.Size(200, 20));
			this.panel2.Size = new System.Drawing.Size(323, 20);
			this.panel2.TabIndex = 5;
			// 
			// okButton_
			// 
			this.okButton_.AutoSize = true;
			this.mainLayout_.SetConstraints(this.okButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.okButton_.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton_.HGap = 15;
			this.okButton_.Location = new System.Drawing.Point(354, 452);
			this.okButton_.Name = "okButton_";
			this.okButton_.Size = new System.Drawing.Size(88, 23);
			this.okButton_.TabIndex = 2;
			this.okButton_.Text = "_okButton";
			this.okButton_.UIStyle = Xceed.UI.UIStyle.Office2003;
			// 
			// cancelButton_
			// 
			this.cancelButton_.AutoSize = true;
			this.mainLayout_.SetConstraints(this.cancelButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
			this.cancelButton_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton_.HGap = 15;
			this.cancelButton_.Location = new System.Drawing.Point(447, 452);
			this.cancelButton_.Name = "cancelButton_";
			this.cancelButton_.Size = new System.Drawing.Size(110, 23);
			this.cancelButton_.TabIndex = 3;
			this.cancelButton_.Text = "_cancelButton";
			this.cancelButton_.UIStyle = Xceed.UI.UIStyle.Office2003;
			// 
			// repositoryLayout_
			// 
			this.repositoryLayout_.BottomMargin = 10;
			this.repositoryLayout_.ContainerControl = this.repositoryGroupBox_;
			this.repositoryLayout_.HorzFarMargin = 10;
			this.repositoryLayout_.HorzNearMargin = 10;
			this.repositoryLayout_.TopMargin = 10;
			// 
			// gridContextMenu_
			// 
			this.gridContextMenu_.MenuItems.AddRange(new Qios.DevSuite.Components.QMenuItem[] {
            this.activateMenuItem_});
			this.gridContextMenu_.MenuItemActivated += new Qios.DevSuite.Components.QMenuEventHandler(this.OnGridContextMenuItemActivated_);
			this.gridContextMenu_.MenuShowing += new Qios.DevSuite.Components.QMenuCancelEventHandler(this.OnGridContextMenuShowing_);
			this.gridContextMenu_.AddListener(this.repositoryGrid_);
			// 
			// activateMenuItem_
			// 
			this.activateMenuItem_.IconColorToReplace = System.Drawing.Color.Empty;
			// 
			// optionsLayout_
			// 
			this.optionsLayout_.BottomMargin = 10;
			this.optionsLayout_.ContainerControl = this.optionsGroupBox_;
			this.optionsLayout_.HorzFarMargin = 10;
			this.optionsLayout_.HorzNearMargin = 10;
			this.optionsLayout_.TopMargin = 10;
			// 
			// compressionLayout_
			// 
			this.compressionLayout_.BottomMargin = 10;
			this.compressionLayout_.ContainerControl = this.compressionPanel_;
			this.compressionLayout_.HorzFarMargin = 10;
			this.compressionLayout_.HorzNearMargin = 10;
			this.compressionLayout_.TopMargin = 10;
			// 
			// RepositoriesDialog
			// 
			this.AcceptButton = this.okButton_;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.cancelButton_;
			this.ClientSize = new System.Drawing.Size(562, 482);
			this.Controls.Add(this.cancelButton_);
			this.Controls.Add(this.okButton_);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.helpButton_);
			this.Controls.Add(this.optionsGroupBox_);
			this.Controls.Add(this.repositoryGroupBox_);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RepositoriesDialog";
			this.ShowInTaskbar = false;
			this.Text = "RepositoriesDialog";
			((System.ComponentModel.ISupportInitialize)(this.mainLayout_)).EndInit();
			this.repositoryGroupBox_.ResumeLayout(false);
			this.repositoryGroupBox_.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.repositoryGrid_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
			this.optionsGroupBox_.ResumeLayout(false);
			this.optionsGroupBox_.PerformLayout();
			this.compressionPanel_.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.repositoryLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.optionsLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.compressionLayout_)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region Construction
		/// <summary>
		/// Builds the controls, applies the shared icon and grid style, then sets single-row
		/// selection again after SetGridStyle. The Edit, Delete and context-menu handlers read only
		/// SelectedRows[0].
		/// </summary>
		public RepositoriesDialog()
		{
			InitializeComponent();

			Icon=ControlUtils.CompanyIcon;

			ControlUtils.SetGridStyle(repositoryGrid_);
			repositoryGrid_.SelectionMode=System.Windows.Forms.SelectionMode.One;
		}
		#endregion

		#region Public Propreties
		/// <summary>
		/// The setter must be called after RepositorySizes, UnreachableRepositories and Localize,
		/// because filling the rows reads both dictionaries and resourceManager_.
		/// </summary>
		public Caltavex.Common.Events.FileShadowingConfiguration FileShadowingConfiguration
		{
			set
			{
				configuration_=value;
				// Checking the radios here also records initialRadioBtnName_, the baseline that
				// PublishAllNeeded compares against.
				SetCompressionAndEncryption_();
				// Called directly so the compression radios are enabled or disabled correctly even
				// when the Checked assignments above left the value unchanged and raised no
				// CheckedChanged event.
				OnOverrideEndpointRadioCheckedChanged_(this,EventArgs.Empty);

				int count=configuration_.GetRepositoryCount();
				initialyEmpty_=(count==0);
				if(initialyEmpty_)
				{
					// With no repositories there is no size data to date, so the label is hidden;
					// RepositorySizeLastUpdated can also hide it.
					lastUpdateLabel_.Visible=false;
				}
				//loading to grid once
				foreach(FileShadowingRepositoryConfiguration repos in configuration_)
				{
					AddFileRepository_(repos);
				}
			}
			// Each read rebuilds configuration_ from the grid rows, in grid order, and writes the
			// dialog-wide radio choices into every repository object. When it throws,
			// configuration_ holds only the repositories added before the duplicate.
			get
			{
				List<string> paths=new List<string>();
				configuration_.ClearAllRepositories();
				foreach(Xceed.Grid.DataRow row in repositoryGrid_.DataRows)
				{
					FileShadowingRepositoryConfiguration repos=(FileShadowingRepositoryConfiguration)row.Tag;

					// Appending a separator makes GetDirectoryName return the location itself
					// rather than its parent, so "C:\x" yields the key "C:\x". List.Contains
					// compares ordinally, so paths that differ only in letter case are not treated
					// as duplicates.
					string path=Path.GetDirectoryName(repos.Location+Path.DirectorySeparatorChar);

					if(paths.Contains(path))
					{
						// OnClosing catches this error code, shows the duplicate-paths message and
						// keeps the dialog open.
						throw new SOperationAbortedException(Errors.BadArgumentError,path);
					}
					paths.Add(path);

					repos.Encryption=compressEncryptRadio_.Checked;
					// Only "no compression" turns compression off, so both the compress radio and
					// the compress-and-encrypt radio give Compression true.
					repos.Compression=!noCompressionRadio_.Checked;
					repos.UseEndpointSettings=useEndpointRadio_.Checked;
					configuration_.AddRepositoryConfiguration(repos);
				}
				return configuration_;
			}
		}

		/// <summary>
		/// Keyed by repository Id; values are converted with Convert.ToUInt64. Ids that are missing
		/// show a size of 0. It must be set before the configuration because UpdateRow_ calls
		/// Contains on it without a null check.
		/// </summary>
		public IDictionary RepositorySizes
		{
			set
			{
				respositorySizes_=value;
			}
		}
		private IDictionary respositorySizes_;

		/// <summary>
		/// Only key membership by repository Id is used; an enabled repository whose Id is present
		/// shows the unreachable status. It must be set before the configuration.
		/// </summary>
		public IDictionary UnreachableRepositories
		{
			set
			{
				unreachableRepositories_=value;
			}
		}
		private IDictionary unreachableRepositories_;

		/// <summary>
		/// The null sentinel hides the label, but the text is still formatted from the value.
		/// Because the text is looked up through resourceManager_, Localize must be called first.
		/// </summary>
		public DateTime RepositorySizeLastUpdated
		{
			set
			{
				if(Caltavex.Utils.TimingUtils.DateTimeNullValue==value)
				{
					lastUpdateLabel_.Visible=false;
				}
				lastUpdateLabel_.Text=LocalizationUtils.GetString(resourceManager_,Strings.LAST_UPDATE_LABEL,value);
			}
		}

		public NetworkShareDialog.FileRepositoryValidationFunction FileRepositoryValidation
		{
			set
			{
				validationFunction_=value;
			}
		}

		/// <summary>
		/// True when the repository list went from empty to non-empty or the reverse, or when the
		/// selected option radio differs from the one recorded at load. For example, starting with
		/// 3 rows and ending with 1 does not count as a count change.
		/// </summary>
		public bool PublishAllNeeded
		{
			get
			{
				bool repositoryCountChanged=initialyEmpty_&&repositoryGrid_.DataRows.Count>0 ||
											!initialyEmpty_&&repositoryGrid_.DataRows.Count==0;

				string selectedRadioName;
				// Use endpoint settings takes precedence: while it is checked, the compression
				// radios are not consulted.
				if(useEndpointRadio_.Checked)
				{
					selectedRadioName=useEndpointRadio_.Name;
				}
				else if(compressEncryptRadio_.Checked)
				{
					selectedRadioName=compressEncryptRadio_.Name;
				}
				else if (compressRadio_.Checked)
				{
					selectedRadioName=compressRadio_.Name;
				}
				else
				{
					selectedRadioName=noCompressionRadio_.Name;
				}
				bool compressionModeChanged= selectedRadioName!=initialRadioBtnName_;

				return repositoryCountChanged || compressionModeChanged;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Sets the font, which raises OnFontChanged and updates the grid font. It then attaches
		/// the size viewer, translates every caption, and evens out the widths within the OK/Cancel
		/// pair and within the New/Edit/Delete group.
		/// </summary>
		public void Localize(System.Resources.ResourceManager resourceManager)
		{
			this.Font=LocalizationUtils.NormalFont;
			
			resourceManager_=resourceManager;

			usedSpaceColumn_.CellViewer=new FileSizeViewer(resourceManager_);
			Text=LocalizationUtils.GetString(resourceManager_,Strings.TITLE);
			repositoryGroupBox_.Text=LocalizationUtils.GetString(resourceManager_,Strings.REPOSITORY_GROUP_BOX);
			optionsGroupBox_.Text=LocalizationUtils.GetString(resourceManager_,Strings.OPTIONS_GROUP_BOX);
			// This value is replaced by the OPTIONS_LABEL lookup a few lines below.
			optionsLabel_.Text=LocalizationUtils.GetString(resourceManager_,Strings.REPOSITORY_LABEL);
			repositoryLabel_.Text=LocalizationUtils.GetString(resourceManager_,Strings.REPOSITORY_LABEL);
			newButton_.Text=LocalizationUtils.GetString(resourceManager_,Strings.NEW_BUTTON);
			editButton_.Text=LocalizationUtils.GetString(resourceManager_,Strings.EDIT_BUTTON);
			deleteButton_.Text=LocalizationUtils.GetString(resourceManager_,Strings.DELETE_BUTTON);

			optionsLabel_.Text=LocalizationUtils.GetString(resourceManager_,Strings.OPTIONS_LABEL);
			compressRadio_.Text=LocalizationUtils.GetString(resourceManager_,Strings.COMPRESS_RADIO);
			noCompressionRadio_.Text=LocalizationUtils.GetString(resourceManager_,Strings.NO_COMPRESSION_RADIO);
			compressEncryptRadio_.Text=LocalizationUtils.GetString(resourceManager_,Strings.COMPRESS_ENCRYPT_RADIO);
			useEndpointRadio_.Text=LocalizationUtils.GetString(resourceManager_,Strings.USE_ENDPOINT_SETTINGS_RADIO);
			overrideEndpointRadio_.Text=LocalizationUtils.GetString(resourceManager_,Strings.OVERRIDE_ENDPOINT_SETTINGS_RADIO);
			okButton_.Text=LocalizationUtils.GetString(resourceManager_,Strings.OK_BUTTON);
			cancelButton_.Text=LocalizationUtils.GetString(resourceManager_,Strings.CANCEL_BUTTON);

			usedSpaceColumn_.Title=LocalizationUtils.GetString(resourceManager_,Strings.USED_SPACE_COLUMN);
			locationColumn_.Title=LocalizationUtils.GetString(resourceManager_,Strings.LOCATION_COLUMN);
			statusColumn_.Title=LocalizationUtils.GetString(resourceManager_,Strings.STATUS_COLUMN);

			LayoutXPButton.SetButtonsWidthToMax(new LayoutXPButton[]{cancelButton_,okButton_});
			LayoutXPButton.SetButtonsWidthToMax(new LayoutXPButton[]{newButton_,editButton_,deleteButton_});

			helpButton_.HelpTopic=Caltavex.Protector.Admin.App.UI.Controls.HelpTopics.CommonAppControls.Administration.RepositoryMaintenance;
		}
		
		/// <summary>
		/// Opens the "&lt;executing assembly name&gt;.Strings" resource set and localizes with it.
		/// </summary>
		public void Localize()
		{
			Localize(LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings"));

		}
		/// <summary>
		/// Lays out the repository group again once the form is loaded, after localization may have
		/// changed caption and button sizes.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// force layout refresh
			repositoryLayout_.LayoutContainer();
		}

		/// <summary>
		/// Validation runs only when the dialog closes with OK; Cancel and other results close
		/// without reading the configuration.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if (DialogResult!=DialogResult.OK)
			{
				return;
			}
			try
			{
				// The value is discarded. The read is done for the side effects of the
				// configuration getter, which rebuilds configuration_ and throws on duplicate
				// paths.
				int t=FileShadowingConfiguration.Depth;
			}
			catch(SOperationAbortedException exc)
			{
				// Exceptions with any other error code are rethrown unchanged.
				if(exc.Error!=Errors.BadArgumentError)
					throw;

				string text=LocalizationUtils.GetString(resourceManager_,Strings.DUPLICATE_REPOSITY_PATHS_TEXT,exc.Message);
				string caption=LocalizationUtils.GetString(resourceManager_,Strings.DUPLICATE_REPOSITY_PATHS_TITLE);
				MessageBoxUtils.ShowInformation(text,caption);
				// Cancelling the close keeps the dialog open so the user can edit or delete the
				// duplicate row.
				e.Cancel=true;
			}

		}

		/// <summary>
		/// Keeps the grid font matched to the dialog font, including the change made in Localize.
		/// </summary>
		protected override void OnFontChanged (EventArgs e)
		{
			base.OnFontChanged (e);
			repositoryGrid_.Font=this.Font;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Fills every cell of a row from the repository object in its Tag; both AddFileRepository_
		/// and the Edit handler call it after setting the Tag.
		/// </summary>
		private void UpdateRow_(Xceed.Grid.DataRow row)
		{
			FileShadowingRepositoryConfiguration repos=(FileShadowingRepositoryConfiguration)row.Tag;

			row.Cells[locationColumn_.Index].Value=repos.Location;

			ulong size=0;
			if (respositorySizes_.Contains(repos.Id))
			{
				size=System.Convert.ToUInt64(respositorySizes_[repos.Id]);
			}
			row.Cells[usedSpaceColumn_.Index].Value=size;

			SetRowStatus_(row);
		}

		/// <summary>
		/// A disabled repository shows Deactivated whatever its reachability. An enabled one shows
		/// Unreachable if its Id is in the unreachable dictionary, and Active otherwise.
		/// </summary>
		private void SetRowStatus_ (Xceed.Grid.DataRow row)
		{
			string text;
			FileShadowingRepositoryConfiguration repos=(FileShadowingRepositoryConfiguration)row.Tag;
			if(!repos.Enabled)
			{
				text=LocalizationUtils.GetString(resourceManager_,Strings.STATUS_DEACTIVATED);
			}
			else
			{
				if(unreachableRepositories_.Contains(repos.Id))
				{
					text=LocalizationUtils.GetString(resourceManager_,Strings.STATUS_UNREACHABLE);
				}
				else
				{
					text=LocalizationUtils.GetString(resourceManager_,Strings.STATUS_ACTIVE);
				}
			}
			row.Cells[statusColumn_.Index].Value=text;
		}

		/// <summary>
		/// Turns the configuration's three flags into one radio selection and records its name.
		/// Endpoint settings win over Encryption, and Encryption wins over Compression. For
		/// example, UseEndpointSettings false, Encryption false and Compression true selects
		/// compressRadio_.
		/// </summary>
		void SetCompressionAndEncryption_()
		{
			if (configuration_.UseEndpointSettings)
			{
				//encryption is always on
				useEndpointRadio_.Checked=true;
				overrideEndpointRadio_.Checked = false;
				// Compress-and-encrypt is also checked in endpoint mode, so the compression group
				// shows that choice although it is disabled.
				compressEncryptRadio_.Checked = true;
				initialRadioBtnName_ = useEndpointRadio_.Name;
			}
			else
			{
				useEndpointRadio_.Checked = false;
				overrideEndpointRadio_.Checked = true;

				if(configuration_.Encryption)
				{
					compressEncryptRadio_.Checked=true;
					initialRadioBtnName_ = compressEncryptRadio_.Name;
				}
				else
				{
					bool compression=configuration_.Compression;

					if(compression)
					{
						compressRadio_.Checked=true;
						initialRadioBtnName_ = compressRadio_.Name;
					}
					else
					{
						noCompressionRadio_.Checked=true;
						initialRadioBtnName_ = noCompressionRadio_.Name;
					}
				}
			}
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Appends a row, ties it to the repository object, fills its cells and commits it with
		/// EndEdit.
		/// </summary>
		private void AddFileRepository_(FileShadowingRepositoryConfiguration repos)
		{
			Xceed.Grid.DataRow row=repositoryGrid_.DataRows.AddNew();
			row.Tag=repos;
			UpdateRow_(row);
			row.EndEdit();
		}
		/// <summary>
		/// Cancels the menu when no row is selected. Otherwise it titles the single item
		/// "deactivate" or "activate" to match the selected repository's Enabled flag.
		/// </summary>
		private void OnGridContextMenuShowing_(object sender, Qios.DevSuite.Components.QMenuCancelEventArgs e)
		{
			if (repositoryGrid_.SelectedRows.Count == 0)
			{
				e.Cancel = true;
				return;
			}

			Xceed.Grid.Row row = repositoryGrid_.SelectedRows[0];

			FileShadowingRepositoryConfiguration repos=(FileShadowingRepositoryConfiguration)row.Tag;

			string text=repos.Enabled?
				Strings.MENU_ITEM_DEACTIVATE:
				Strings.MENU_ITEM_ACTIVATE;

			activateMenuItem_.Title=LocalizationUtils.GetString(resourceManager_,text);
		}

		/// <summary>
		/// Deactivating needs a confirmation and is refused if the selected repository is the only
		/// enabled row, so at least one repository stays enabled. Activating happens without a
		/// prompt. Only the status cell is refreshed afterwards.
		/// </summary>
		private void OnGridContextMenuItemActivated_(object sender, Qios.DevSuite.Components.QMenuEventArgs e)
		{
			Xceed.Grid.DataRow row =repositoryGrid_.SelectedRows[0] as Xceed.Grid.DataRow;
			FileShadowingRepositoryConfiguration repos=(FileShadowingRepositoryConfiguration)row.Tag;
			if(repos.Enabled)
			{
				//it's about to be deactivated, check if this is last enabled
				int enabledCount=0;
				foreach(Xceed.Grid.DataRow i in repositoryGrid_.DataRows)
				{
					FileShadowingRepositoryConfiguration repos2=(FileShadowingRepositoryConfiguration)i.Tag;
					if(repos2.Enabled)
					{
						++enabledCount;
					}
				}
				//the last scenario
				if(enabledCount==1)
				{
					MessageBox.Show(this,
						LocalizationUtils.GetString(resourceManager_,Strings.ALL_DEACTIVATED_CONFIRMATION_TEXT),
						LocalizationUtils.GetString(resourceManager_,Strings.ALL_DEACTIVATED_CONFIRMATION_CAPTION),
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning);

					return;
				}

				//ask for confiramtion
				if (DialogResult.Yes!=
					MessageBox.Show(this,
					LocalizationUtils.GetString(resourceManager_,Strings.DEACTIVATE_CONFIRMATION_TEXT),
					LocalizationUtils.GetString(resourceManager_,Strings.DEACTIVATE_CONFIRMATION_CAPTION),
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Warning)
					)
				{
					return;
				}
			}

			repos.Enabled = !repos.Enabled;

			SetRowStatus_(row);
		}

		/// <summary>
		/// The new repository object comes from configuration_ and is added only as a grid row on
		/// OK. It reaches the configuration when the getter next rebuilds it.
		/// </summary>
		private void OnNewButtonClick_(object sender, System.EventArgs e)
		{
			using (NetworkShareDialog repositorySettings=new NetworkShareDialog(GetCurrentPaths_()))
			{
				repositorySettings.Font = this.Font;
				repositorySettings.Localize(resourceManager_);
				repositorySettings.BackColor=this.BackColor;
				repositorySettings.NewRepository=true;
				repositorySettings.FileRepositoryValidation=validationFunction_;
				repositorySettings.FileRepositoryConfiguration=configuration_.CreateRepositoryConfiguration();
				if (repositorySettings.ShowDialog(this)==DialogResult.OK)
				{
					FileShadowingRepositoryConfiguration repos=repositorySettings.FileRepositoryConfiguration;
					AddFileRepository_(repos);
				}
			}
		}

		/// <summary>
		/// The Edit button is enabled only while a row is selected, so SelectedRows[0] exists. The
		/// dialog edits a clone, so Cancel leaves the row's object untouched. On OK the row's Tag
		/// is replaced by the dialog's object.
		/// </summary>
		private void OnEditButtonClick_(object sender, System.EventArgs e)
		{
			Xceed.Grid.DataRow row =(Xceed.Grid.DataRow)repositoryGrid_.SelectedRows[0];
			FileShadowingRepositoryConfiguration repos=(FileShadowingRepositoryConfiguration)row.Tag;
			// The row's own location is left out of the path list given to the dialog.
			using (NetworkShareDialog repositorySettings=new NetworkShareDialog(GetCurrentPaths_(Convert.ToString(row.Cells[locationColumn_.Index].Value))))
			{
				repositorySettings.Font = this.Font;
				repositorySettings.Localize(resourceManager_);
				repositorySettings.BackColor=this.BackColor;
				repositorySettings.FileRepositoryValidation=validationFunction_;
				repositorySettings.FileRepositoryConfiguration=repos.Clone();
				if (repositorySettings.ShowDialog(this)==DialogResult.OK)
				{
					row.Tag=repositorySettings.FileRepositoryConfiguration;					
					UpdateRow_(row);
				}
			}
		}

		/// <summary>
		/// Deleting is refused while exactly one row exists, so this button never empties the grid.
		/// Otherwise the selected row is removed after a Yes confirmation.
		/// </summary>
		private void OnDeleteButtonClick_(object sender, System.EventArgs e)
		{
			if (repositoryGrid_.DataRows.Count==1)
			{
				MessageBox.Show(this,
					LocalizationUtils.GetString(resourceManager_,Strings.EMPTY_CONFIRMATION_TEXT),
					LocalizationUtils.GetString(resourceManager_,Strings.EMPTY_CONFIRMATION_CAPTION),
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return;
			}

			if (DialogResult.Yes==
				MessageBox.Show(this,
				LocalizationUtils.GetString(resourceManager_,Strings.DELETE_CONFIRMATION_TEXT),
				LocalizationUtils.GetString(resourceManager_,Strings.DELETE_CONFIRMATION_CAPTION),
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Warning)
				)
			{
				Xceed.Grid.Row row=repositoryGrid_.SelectedRows[0];
				row.Remove();
			}
		}

		/// <summary>
		/// Collects the location text of every row in grid order.
		/// </summary>
		private IEnumerable<string>GetCurrentPaths_()
		{
			List<string> paths=new List<string>(repositoryGrid_.DataRows.Count);
			foreach(Xceed.Grid.DataRow row in repositoryGrid_.DataRows)
			{
				paths.Add(Convert.ToString(row.Cells[locationColumn_.Index].Value));
			}
			return paths;
		}
		/// <summary>
		/// Like the overload above, but skips every row whose location equals editedPath, ignoring
		/// letter case. For example, "\\srv\A" is also skipped when editedPath is "\\SRV\a".
		/// </summary>
		private IEnumerable<string> GetCurrentPaths_(string editedPath)
		{
			List<string> paths=new List<string>(repositoryGrid_.DataRows.Count);
			string curPath;
			foreach(Xceed.Grid.DataRow row in repositoryGrid_.DataRows)
			{
				curPath=Convert.ToString(row.Cells[locationColumn_.Index].Value);
				if(string.Compare(curPath,editedPath,true)!=0)
				{
					paths.Add(curPath);
				}
			}
			return paths;
		}
		/// <summary>
		/// Edit and Delete both depend on a selected row, so they are enabled and disabled
		/// together.
		/// </summary>
		private void OnRepositoryGridSelectedRowsChanged_(object sender, System.EventArgs e)
		{
			bool rowSelected=repositoryGrid_.SelectedRows.Count>0;
			editButton_.Enabled=rowSelected;
			deleteButton_.Enabled=rowSelected;
		}

		/// <summary>
		/// The three compression radios can be changed only while overriding endpoint settings.
		/// </summary>
		private void OnOverrideEndpointRadioCheckedChanged_(object sender, EventArgs e)
		{
			compressEncryptRadio_.Enabled=
				compressRadio_.Enabled=
				noCompressionRadio_.Enabled=overrideEndpointRadio_.Checked;
		}
		#endregion

		#region SDecor
		/// <summary>
		/// Resource keys for the dialog's own captions and messages, looked up through
		/// resourceManager_.
		/// </summary>
		private static class Strings
		{
			public const string TITLE="RepositoriesDialog_Title";
			public const string REPOSITORY_GROUP_BOX="RepositoriesDialog_repositoryGroupBox";
			public const string OPTIONS_GROUP_BOX="RepositoriesDialog_optionsGroupBox";
			public const string REPOSITORY_LABEL="RepositoriesDialog_repositoryLabel";
			public const string NEW_BUTTON="RepositoriesDialog_newButton";
			public const string EDIT_BUTTON="RepositoriesDialog_editButton";
			public const string DELETE_BUTTON="RepositoriesDialog_deleteButton";
			public const string OPTIONS_LABEL="RepositoriesDialog_optionsLabel";
			public const string COMPRESS_RADIO="RepositoriesDialog_compressRadio";
			public const string NO_COMPRESSION_RADIO="RepositoriesDialog_noCompressionRadio";
			public const string COMPRESS_ENCRYPT_RADIO="RepositoriesDialog_compressEncryptRadio";
			public const string OVERRIDE_ENDPOINT_SETTINGS_RADIO="RepositoriesDialog_OverrideEndpointSettingsRadio";
			public const string USE_ENDPOINT_SETTINGS_RADIO="RepositoriesDialog_UseEndpointSettingsRadio";
			public const string OK_BUTTON="RepositoriesDialog_okButton";
			public const string CANCEL_BUTTON="RepositoriesDialog_cancelButton";
			public const string MENU_ITEM_ACTIVATE="RepositoriesDialog_activateMenuItem_activate";
			public const string MENU_ITEM_DEACTIVATE="RepositoriesDialog_activateMenuItem_deactivate";
			public const string LAST_UPDATE_LABEL="RepositoriesDialog_lastUpdateLabel";
			public const string USED_SPACE_COLUMN="RepositoriesDialog_usedSpaceColumn";
			public const string LOCATION_COLUMN="RepositoriesDialog_locationColumn";
			public const string STATUS_COLUMN="RepositoriesDialog_statusColumn";
			public const string STATUS_ACTIVE="RepositoriesDialog_statusColumn_Active";
			public const string STATUS_DEACTIVATED="RepositoriesDialog_statusColumn_Deactivated";
			public const string STATUS_UNREACHABLE="RepositoriesDialog_statusColumn_Unreachable";
			public const string DELETE_CONFIRMATION_CAPTION="RepositoriesDialog_deleteConfirmation_Caption";
			public const string DELETE_CONFIRMATION_TEXT="RepositoriesDialog_deleteConfirmation_Text";
			public const string EMPTY_CONFIRMATION_CAPTION="RepositoriesDialog_emptyConfirmation_Caption";
			public const string EMPTY_CONFIRMATION_TEXT="RepositoriesDialog_emptyConfirmation_Text";
			public const string DEACTIVATE_CONFIRMATION_CAPTION="RepositoriesDialog_deactivateConfirmation_Caption";
			public const string DEACTIVATE_CONFIRMATION_TEXT="RepositoriesDialog_deactivateConfirmation_Text";
			public const string ALL_DEACTIVATED_CONFIRMATION_CAPTION="RepositoriesDialog_allDeactivatedConfirmation_Caption";
			public const string ALL_DEACTIVATED_CONFIRMATION_TEXT="RepositoriesDialog_allDeactivatedConfirmation_Text";
			public const string DUPLICATE_REPOSITY_PATHS_TEXT="DuplicateReposityPaths_Text";
			public const string DUPLICATE_REPOSITY_PATHS_TITLE="DuplicateReposityPaths_Title";
		}

		/// <summary>
		/// Shows the used-space column's ulong byte counts as scaled text with a localized unit.
		/// The measuring and painting helpers work from the same formatted string, so the fitted
		/// sizes match what is drawn.
		/// </summary>
		private class FileSizeViewer : Xceed.Grid.ICellViewer
		{
			private readonly System.Resources.ResourceManager resourceManager_;

			/// <summary> 
			/// C'tor
			/// </summary>
			public FileSizeViewer(System.Resources.ResourceManager resourceManager)
			{
				resourceManager_ = resourceManager;
			}

			#region Grid's Painting Helpers

			/// <summary>
			/// Grid uses this method to calculate the hieght for the cell.
			/// The value is used only when AutoHeight (mode) is requested.
			/// </summary>
			public int GetFittedHeight(Xceed.Grid.Cell cell, Xceed.Grid.AutoHeightMode mode)
			{
				// Empty cells take no height.
				if (cell.Value == null || cell.Value is System.DBNull)
				{
					return 0;
				}

				ulong size = System.Convert.ToUInt64(cell.Value);
				string text = FormatStorageSize_(size);

				return GetFittedHeight_(cell, text);
			}

			/// <summary>
			/// Grid uses this method to calculate the width for the cell.
			/// The value is used only when Column is propogated to auto-set its width.
			/// </summary>
			public int GetFittedWidth(Xceed.Grid.Cell cell)
			{
				// Empty cells take no width.
				if (cell.Value == null || cell.Value is System.DBNull)
				{
					return 0;
				}

				ulong size = System.Convert.ToUInt64(cell.Value);
				string text = FormatStorageSize_(size);

				return GetFittedWidth_(cell, text);
			}

			/// <summary>
			/// This method is called by the Grid if it returns false, when we need to paint the cell contents.
			/// </summary>
			public bool PaintCellValue(Xceed.Grid.GridPaintEventArgs e, Xceed.Grid.Cell cell)
			{
				// No need to paint if
				// no value was set
				if (cell.Value == null || cell.Value is System.DBNull)
				{
					// Null and DBNull cells return true without drawing anything.
					return true;
				}

				ulong size = System.Convert.ToUInt64(cell.Value);
				string text = FormatStorageSize_(size);
				
				return PaintCellValue_(e, cell, text);
			}

			/// <summary>
			/// Calculate the preferredHeight for the size text
			/// </summary>
			static private int GetFittedHeight_(Xceed.Grid.Cell cell, string text)
			{
				System.Drawing.RectangleF bounds;
				// Measure the size of the text
				using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(cell.GridControl.Handle))
				{
					bounds = Caltavex.UI.Common.Utils.ControlUtils.MeasureDisplayStringWidth(g, text, cell.Font);
				}

				return (int)bounds.Height;
			}

			/// <summary>
			/// Calculate the preferredWidth for the size text.
			/// </summary>
			static private int GetFittedWidth_(Xceed.Grid.Cell cell, string text)
			{
				System.Drawing.RectangleF bounds;
				// Measure the size of the text
				using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(cell.GridControl.Handle))
				{
					bounds = Caltavex.UI.Common.Utils.ControlUtils.MeasureDisplayStringWidth(g, text, cell.Font);
				}

				return (int)bounds.Width;
			}

			/// <summary> 
			/// Paints the size text
			/// </summary>
			static private bool PaintCellValue_(Xceed.Grid.GridPaintEventArgs e, Xceed.Grid.Cell cell, string text)
			{
				const int hRightMargin = 2;
				const int vTopMargin = 0;
				// Selected rows use the grid's selection fore color, so the text stays readable
				// against the selection highlight.
				System.Drawing.Color color = (cell.ParentRow.IsSelected) ? cell.ParentGrid.SelectionForeColor : cell.ParentRow.ForeColor;
				// The text is drawn at offset (2, 0) in the Graphics of the paint event.
				e.Graphics.DrawString(text, cell.Font, new System.Drawing.SolidBrush(color), hRightMargin, vTopMargin);

				return true;
			}
			#endregion

			#region Private Methods
			/// <summary>
			/// Picks the largest unit the size reaches and divides by it. For example, 1536 is at
			/// least 1024, so the value is 1.5 with the kilobyte unit, while 500 stays 500 with the
			/// byte unit. The number is formatted with "f" in the current culture.
			/// </summary>
			string FormatStorageSize_(ulong storageSize)
			{
				double value = storageSize;
				string unit;

				if (storageSize >= (ulong)StorageSizeUnits.TeraByte) 
				{
					value /= (double)StorageSizeUnits.TeraByte;
					unit = LocalizationUtils.GetString(resourceManager_, ResourceKeys.FileSizeUnits_TeraByte);
				}
				else if (storageSize >= (ulong)StorageSizeUnits.GigaByte) 
				{
					value /= (double)StorageSizeUnits.GigaByte;
					unit = LocalizationUtils.GetString(resourceManager_, ResourceKeys.FileSizeUnits_GigaByte);
				}
				else if (storageSize >= (ulong)StorageSizeUnits.MegaByte) 
				{
					value /= (double)StorageSizeUnits.MegaByte;
					unit = LocalizationUtils.GetString(resourceManager_, ResourceKeys.FileSizeUnits_MegaByte);
				}
				else if (storageSize >= (ulong)StorageSizeUnits.KiloByte) 
				{
					value /= (double)StorageSizeUnits.KiloByte;
					unit = LocalizationUtils.GetString(resourceManager_, ResourceKeys.FileSizeUnits_KiloByte);
				}
				else 
				{
					unit = LocalizationUtils.GetString(resourceManager_, ResourceKeys.FileSizeUnits_Byte);
				}

				return string.Format("{0} {1}", value.ToString("f"), unit);
			}

			#endregion

			#region Types
			/// <summary>
			/// Binary multiples backed by ulong: 1024, 1048576, 1073741824 and 1099511627776. The
			/// terabyte value exceeds the int range, which the ulong backing type allows.
			/// </summary>
			enum StorageSizeUnits : ulong
			{
				KiloByte = 1024,
				MegaByte = 1024 * KiloByte,
				GigaByte = 1024 * MegaByte,
				TeraByte = 1024 * GigaByte,
			}

			#region ResourceKeys Type
			/// <summary>
			/// Resource keys for the unit names, read through the resource manager that was passed
			/// to the viewer's constructor.
			/// </summary>
			static class ResourceKeys
			{
				public const string FileSizeUnits_Byte = "FileSizeUnits_Byte";
				public const string FileSizeUnits_KiloByte = "FileSizeUnits_KiloByte";
				public const string FileSizeUnits_MegaByte = "FileSizeUnits_MegaByte";
				public const string FileSizeUnits_GigaByte = "FileSizeUnits_GigaByte";
				public const string FileSizeUnits_TeraByte = "FileSizeUnits_TeraByte";
			}

			#endregion

			#endregion
		}
		#endregion
	}
}
