/*
 * The final page of a step-based installer UI: it reports how the installation ended and, on
 * leaving, can start the installed application and offer a reboot. The constructor builds the
 * controls, applies branding images and localized text, and keeps the branded background images so
 * Resize can stretch fresh copies from them. Activate reads the installer status and picks one of
 * the layouts: canceled, completed, completed with problems, or failed. BeforeExit then acts on
 * the launch checkbox and the restart flag, so Activate must run first to put the checkbox into
 * the right state.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Tools;

using Xceed.Editors;
using Xceed.Grid;
using Xceed.UI;

using Caltavex.UI.Common.Controls.Gridable;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils;
using Caltavex.Utils.Resources;
using Caltavex.Utils.WinOS;

namespace Caltavex
{
	/// <summary>
	/// Finish Review
	/// </summary>
	public class FinishStep : BaseStep
	{
		#region Constants
		/// <summary>
		/// PictureStretcher left bar constants
		/// </summary>
		public const int STRETCHER_LEFT_BAR_LEFT_BORDER = 1;
		/// <summary>
		/// The left-bar and center-panel values are passed to StretchBorders in the order left,
		/// right, bottom, top, together with the shared top and bottom values below.
		/// </summary>
		public const int STRETCHER_LEFT_BAR_RIGHT_BORDER = 174;
		/// <summary>
		/// PictureStretcher center panel constants
		/// </summary>
		public const int STRETCHER_CENTER_PANEL_LEFT_BORDER = 345;
		public const int STRETCHER_CENTER_PANEL_RIGHT_BORDER = 1;
		/// <summary>
		/// PictureStretcher common constants
		/// </summary>
		public const int STRETCHER_TOP_BORDER = 300;
		public const int STRETCHER_BOTTOM_BORDER = 1;		
		#endregion

		#region Members
		/// <summary>
		/// Installer status
		/// </summary>
		private IInstallerStatus status_ = null;
		/// <summary>
		/// Nativ background image
		/// </summary>
		private Image originalLeftBarImage_ = null;
		/// <summary>
		/// Strach Borders of left bar picture
		/// </summary>
		private StretchBorders stretchLeftBarBorders_ = null;
		/// <summary>
		/// Nativ background image
		/// </summary>
		private Image originalCenterPanelImage_ = null;
		/// <summary>
		/// Strach Borders of center panel picture
		/// </summary>
		private StretchBorders stretchCenterPanelBorders_ = null;
		/// <summary>
		/// Upgrade pointer
		/// </summary>
		private IUpgrade upgrade_ = null;
		/// <summary>
		/// Grid tool tip
		/// </summary>
		private ToolTip gridToolTip_;
        
		#endregion

		#region Controls
		private BorderLayout mainBorderLayout_;
		private Panel leftPanel_;
		private Panel centerPanel_;
		private Panel titelPanel_;
		private BorderLayout centerBorderLayout_;
		private GridBagLayout titleGridBagLayout_;
		private Label titleLbl_;
		private Panel infoPanel_;
		private Label statusLbl_;
		private BorderLayout leftBorderLayout_;
		private PictureBox logoPictueBox_;
		private BorderLayout infoBorderLayout_;
		private Button button1;
		private Label problemsLabel_;
		private LayoutCheckBox launchCheckBox_;
		private ImageList problemTypeImageList_;
		private GridControl problemGrid_;
		private Column statusIconColumn_;
		private Column problemColumn_;
		private DataRow dataRowTemplate1;
		private DataCell celldataRowTemplate1column1;
		private DataCell celldataRowTemplate1column11;
		private ColumnManagerRow columnManagerRow1;
		private ColumnManagerCell cellcolumnManagerRow1column1;
		private ColumnManagerCell cellcolumnManagerRow1column11;
		private System.ComponentModel.IContainer components;
		#endregion

		#region Constructors		
		/// <summary>
		/// Witout arguments constructor needed for forms inheritance
		/// </summary>
		public FinishStep()
		{
			// This runs first because Brand_, Localize_ and the lines below all use controls it
			// creates.
			InitializeComponent();

			// Brand_ replaces the designer background images, so the originals captured next are
			// the branded images, not the designer ones.
			Brand_();

			// The originals are kept because Resize overwrites BackgroundImage with stretched
			// copies; stretching an already stretched copy again would compound the distortion.
			originalLeftBarImage_ = leftPanel_.BackgroundImage;
			originalCenterPanelImage_ = centerPanel_.BackgroundImage;
			
			// The argument order is left, right, bottom, top, so the bottom constant comes before
			// the top constant here.
			stretchLeftBarBorders_ = new StretchBorders(STRETCHER_LEFT_BAR_LEFT_BORDER,STRETCHER_LEFT_BAR_RIGHT_BORDER,
				STRETCHER_BOTTOM_BORDER,STRETCHER_TOP_BORDER);
			stretchCenterPanelBorders_ = new StretchBorders(STRETCHER_CENTER_PANEL_LEFT_BORDER,STRETCHER_CENTER_PANEL_RIGHT_BORDER,
				STRETCHER_BOTTOM_BORDER,STRETCHER_TOP_BORDER);
			// Adding the error icon first gives it index 0, and the warning icon index 1.
			// ShowProblemGrid_ gives this list to the status column, whose cells hold
			// (int)info.Type.
			problemTypeImageList_.Images.Add(SystemIcons.Error);
			problemTypeImageList_.Images.Add(SystemIcons.Warning);
			ControlUtils.SetGridStyle(problemGrid_);
			// Localized strings overwrite the designer's fixed texts.
			Localize_();
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="status">Installer status</param>
		/// <param name="upgrade">Upgrade status</param>
		public FinishStep(IInstallerStatus status, IUpgrade upgrade) : this()
		{
			// The parameterless constructor has already run through this(), so the UI exists
			// before the status is stored. Activate and BeforeExit read status_.
			status_ = status;
			upgrade_ = upgrade;
		}
		#endregion

		#region Events
		private void FinishStep_Load(object sender, System.EventArgs e)
		{
			// Both labels get new fonts in the control's own font family at the designer's sizes.
			// The status label becomes bold here, although the designer set it to regular.
			titleLbl_.Font = new Font(this.Font.FontFamily,20.25f,FontStyle.Bold);
			statusLbl_.Font = new Font(this.Font.FontFamily,9,FontStyle.Bold);
		}

		private void FinishStep_Resize(object sender, EventArgs e)
		{
			// A panel can have zero width or height, for example before layout. Stretching is
			// skipped then, and the last image stays.
			if (leftPanel_.Size.Height > 0 && leftPanel_.Size.Width > 0)
			{
				// Each resize builds a new image from the kept original and the fixed borders,
				// never from the current background.
				leftPanel_.BackgroundImage = (Image)ImageStretcher.GetStretchedImage(originalLeftBarImage_,
					leftPanel_.Size,stretchLeftBarBorders_);
			}

			if (centerPanel_.Size.Height > 0 && centerPanel_.Size.Width > 0)
			{
				centerPanel_.BackgroundImage = (Image)ImageStretcher.GetStretchedImage(originalCenterPanelImage_,
					centerPanel_.Size,stretchCenterPanelBorders_);
			}
		}

        /// <summary>
        /// Handles the MouseEnter event of the grid.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void grid_MouseEnter_(object sender, EventArgs e)
        {
            // The sender is the grid cell. This handler is attached only to problem-column cells
            // in ShowProblemGrid_, so the cell's value is the formatted problem text.
            gridToolTip_.SetToolTip(problemGrid_, (sender as Cell).Value as string);
        }

        /// <summary>
        /// Handles the MouseLeave event of the grid.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void grid_MouseLeave_(object sender, EventArgs e)
        {
            // This clears the tool tip that was set when the mouse entered a cell.
            gridToolTip_.RemoveAll();
        }

		#endregion

		#region Methods
		/// <summary>
		/// Clean up any resources being used.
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
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FinishStep));
            this.gridToolTip_ = new System.Windows.Forms.ToolTip(this.components);
            this.mainBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.leftPanel_ = new System.Windows.Forms.Panel();
            this.logoPictueBox_ = new System.Windows.Forms.PictureBox();
            this.centerPanel_ = new System.Windows.Forms.Panel();
            this.infoPanel_ = new System.Windows.Forms.Panel();
            this.problemGrid_ = new Xceed.Grid.GridControl();
            this.statusIconColumn_ = new Xceed.Grid.Column();
            this.problemColumn_ = new Xceed.Grid.Column();
            this.dataRowTemplate1 = new Xceed.Grid.DataRow();
            this.celldataRowTemplate1column1 = new Xceed.Grid.DataCell();
            this.celldataRowTemplate1column11 = new Xceed.Grid.DataCell();
            this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
            this.cellcolumnManagerRow1column1 = new Xceed.Grid.ColumnManagerCell();
            this.cellcolumnManagerRow1column11 = new Xceed.Grid.ColumnManagerCell();
            this.launchCheckBox_ = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this.problemsLabel_ = new System.Windows.Forms.Label();
            this.titelPanel_ = new System.Windows.Forms.Panel();
            this.statusLbl_ = new System.Windows.Forms.Label();
            this.titleLbl_ = new System.Windows.Forms.Label();
            this.problemTypeImageList_ = new System.Windows.Forms.ImageList(this.components);
            this.button1 = new System.Windows.Forms.Button();
            this.centerBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.titleGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.leftBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.infoBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);

            ((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).BeginInit();
            this.leftPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictueBox_)).BeginInit();
            this.centerPanel_.SuspendLayout();
            this.infoPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.problemGrid_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            this.titelPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.centerBorderLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.titleGridBagLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.leftBorderLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.infoBorderLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // mainBorderLayout_
            // 
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.mainBorderLayout_)).ContainerControl = this;
            this.mainBorderLayout_.HGap = 0;
            this.mainBorderLayout_.VGap = 0;
            // 
            // leftPanel_
            // 
            this.leftPanel_.BackColor = System.Drawing.Color.Transparent;
            this.leftPanel_.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_leftPanel.BackgroundImage")));
            this.leftPanel_.Controls.Add(this.logoPictueBox_);
            this.leftPanel_.Location = new System.Drawing.Point(0, 0);
            this.leftPanel_.Name = "_leftPanel";
            this.mainBorderLayout_.SetPosition(this.leftPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Left);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.mainBorderLayout_)).SetPreferredSize(this.leftPanel_, new System.Drawing.Size(176, 216));
            this.leftPanel_.Size = new System.Drawing.Size(176, 472);
            this.leftPanel_.TabIndex = 1;
            // 
            // logoPictueBox_
            // 
            this.logoPictueBox_.Image = ((System.Drawing.Image)(resources.GetObject("_logoPictueBox.Image")));
            this.logoPictueBox_.Location = new System.Drawing.Point(20, 421);
            this.logoPictueBox_.Name = "_logoPictueBox";
            this.leftBorderLayout_.SetPosition(this.logoPictueBox_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.leftBorderLayout_)).SetPreferredSize(this.logoPictueBox_, new System.Drawing.Size(135, 36));
            this.logoPictueBox_.Size = new System.Drawing.Size(156, 36);
            this.logoPictueBox_.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.logoPictueBox_.TabIndex = 1;
            this.logoPictueBox_.TabStop = false;
            // 
            // centerPanel_
            // 
            this.centerPanel_.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_centerPanel.BackgroundImage")));
            this.centerPanel_.Controls.Add(this.infoPanel_);
            this.centerPanel_.Controls.Add(this.titelPanel_);
            this.centerPanel_.Location = new System.Drawing.Point(176, 0);
            this.centerPanel_.Name = "_centerPanel";
            this.mainBorderLayout_.SetPosition(this.centerPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.mainBorderLayout_)).SetPreferredSize(this.centerPanel_, new System.Drawing.Size(200, 100));
            this.centerPanel_.Size = new System.Drawing.Size(384, 472);
            this.centerPanel_.TabIndex = 2;
            // 
            // infoPanel_
            // 
            this.infoPanel_.BackColor = System.Drawing.Color.Transparent;
            this.infoPanel_.Controls.Add(this.problemGrid_);
            this.infoPanel_.Controls.Add(this.launchCheckBox_);
            this.infoPanel_.Controls.Add(this.problemsLabel_);
            this.infoPanel_.Location = new System.Drawing.Point(20, 128);
            this.infoPanel_.Name = "_infoPanel";
            this.centerBorderLayout_.SetPosition(this.infoPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.centerBorderLayout_)).SetPreferredSize(this.infoPanel_, new System.Drawing.Size(200, 100));
            this.infoPanel_.Size = new System.Drawing.Size(344, 324);
            this.infoPanel_.TabIndex = 3;
            // 
            // problemGrid_
            // 
            this.problemGrid_.Columns.Add(this.statusIconColumn_);
            this.problemGrid_.Columns.Add(this.problemColumn_);
            this.problemGrid_.DataRowTemplate = this.dataRowTemplate1;
            this.problemGrid_.FixedHeaderRows.Add(this.columnManagerRow1);
            this.problemGrid_.Location = new System.Drawing.Point(0, 16);
            this.problemGrid_.Name = "_problemGrid";
            this.infoBorderLayout_.SetPosition(this.problemGrid_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.infoBorderLayout_)).SetPreferredSize(this.problemGrid_, new System.Drawing.Size(100, 100));
            this.problemGrid_.ReadOnly = true;
            this.problemGrid_.RowSelectorPane.Visible = false;
            this.problemGrid_.Size = new System.Drawing.Size(344, 284);
            this.problemGrid_.TabIndex = 0;
            // 
            // statusIconColumn_
            // 
            this.statusIconColumn_.SortDirection = Xceed.Grid.SortDirection.None;
            this.statusIconColumn_.VisibleIndex = 0;
            this.statusIconColumn_.Width = 50;
            this.statusIconColumn_.Initialize("Status", typeof(int));
            // 
            // problemColumn_
            // 
            this.problemColumn_.SortDirection = Xceed.Grid.SortDirection.None;
            this.problemColumn_.VisibleIndex = 1;
            this.problemColumn_.Width = 278;
            this.problemColumn_.Initialize("Problem", typeof(string));
            // 
            // dataRowTemplate1
            // 
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column1);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column11);
            this.celldataRowTemplate1column1.Initialize("Status");
            this.celldataRowTemplate1column11.Initialize("Problem");
            // 
            // columnManagerRow1
            // 
            this.columnManagerRow1.AllowCellNavigation = true;
            this.columnManagerRow1.AllowColumnReorder = false;
            this.columnManagerRow1.AllowColumnResize = false;
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column1);
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column11);
            this.columnManagerRow1.Visible = false;
            this.cellcolumnManagerRow1column1.Initialize("Status");
            this.cellcolumnManagerRow1column11.Initialize("Problem");
            // 
            // launchCheckBox_
            // 
            this.launchCheckBox_.Checked = true;
            this.launchCheckBox_.CheckState = System.Windows.Forms.CheckState.Checked;
            this.launchCheckBox_.HGap = 6;
            this.launchCheckBox_.Location = new System.Drawing.Point(0, 300);
            this.launchCheckBox_.Name = "_launchCheckBox";
            this.infoBorderLayout_.SetPosition(this.launchCheckBox_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
            this.launchCheckBox_.PreferredSize = new System.Drawing.Size(344, 24);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.infoBorderLayout_)).SetPreferredSize(this.launchCheckBox_, new System.Drawing.Size(344, 24));
            this.launchCheckBox_.Size = new System.Drawing.Size(344, 24);
            this.launchCheckBox_.TabIndex = 1;
            this.launchCheckBox_.Text = "Launch Management Console";
            this.launchCheckBox_.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // problemsLabel_
            // 
            this.problemsLabel_.BackColor = System.Drawing.Color.Transparent;
            this.problemsLabel_.ForeColor = System.Drawing.Color.White;
            this.problemsLabel_.Location = new System.Drawing.Point(0, 0);
            this.problemsLabel_.Name = "_problemsLabel";
            this.infoBorderLayout_.SetPosition(this.problemsLabel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.infoBorderLayout_)).SetPreferredSize(this.problemsLabel_, new System.Drawing.Size(352, 16));
            this.problemsLabel_.Size = new System.Drawing.Size(344, 16);
            this.problemsLabel_.TabIndex = 2;
            this.problemsLabel_.Text = "Some problems occured:";
            // 
            // titelPanel_
            // 
            this.titelPanel_.BackColor = System.Drawing.Color.Transparent;
            this.titelPanel_.Controls.Add(this.statusLbl_);
            this.titelPanel_.Controls.Add(this.titleLbl_);
            this.titelPanel_.Location = new System.Drawing.Point(20, 50);
            this.titelPanel_.Name = "_titelPanel";
            this.centerBorderLayout_.SetPosition(this.titelPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.centerBorderLayout_)).SetPreferredSize(this.titelPanel_, new System.Drawing.Size(200, 78));
            this.titelPanel_.Size = new System.Drawing.Size(344, 78);
            this.titelPanel_.TabIndex = 2;
            // 
            // statusLbl_
            // 
            this.titleGridBagLayout_.SetConstraints(this.statusLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this.statusLbl_.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.statusLbl_.Location = new System.Drawing.Point(0, 10);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.titleGridBagLayout_)).SetMinimumSize(this.statusLbl_, new System.Drawing.Size(344, 17));
            this.statusLbl_.Name = "_statusLbl";
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.titleGridBagLayout_)).SetPreferredSize(this.statusLbl_, new System.Drawing.Size(344, 17));
            this.statusLbl_.Size = new System.Drawing.Size(344, 17);
            this.statusLbl_.TabIndex = 3;
            this.statusLbl_.Text = "Installation Status";
            // 
            // titleLbl_
            // 
            this.titleLbl_.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.titleLbl_.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.titleLbl_.Location = new System.Drawing.Point(0, 0);
            this.titleLbl_.Name = "_titleLbl";
            this.titleLbl_.Size = new System.Drawing.Size(0, 0);
            this.titleLbl_.TabIndex = 1;
            this.titleLbl_.Text = "Wave Protector Server";
            // 
            // problemTypeImageList_
            // 
            this.problemTypeImageList_.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.problemTypeImageList_.ImageSize = new System.Drawing.Size(16, 16);
            this.problemTypeImageList_.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(0, 0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            // 
            // centerBorderLayout_
            // 
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.centerBorderLayout_)).BottomMargin = 20;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.centerBorderLayout_)).ContainerControl = this.centerPanel_;
            this.centerBorderLayout_.HGap = 0;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.centerBorderLayout_)).HorzFarMargin = 20;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.centerBorderLayout_)).HorzNearMargin = 20;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.centerBorderLayout_)).TopMargin = 50;
            this.centerBorderLayout_.VGap = 0;
            // 
            // titleGridBagLayout_
            // 
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.titleGridBagLayout_)).ContainerControl = this.titelPanel_;
            // 
            // leftBorderLayout_
            // 
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.leftBorderLayout_)).BottomMargin = 15;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.leftBorderLayout_)).ContainerControl = this.leftPanel_;
            this.leftBorderLayout_.HGap = 0;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.leftBorderLayout_)).HorzNearMargin = 20;
            this.leftBorderLayout_.VGap = 0;
            // 
            // infoBorderLayout_
            // 
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.infoBorderLayout_)).ContainerControl = this.infoPanel_;
            this.infoBorderLayout_.HGap = 0;
            this.infoBorderLayout_.VGap = 0;
            // 
            // FinishStep
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.centerPanel_);
            this.Controls.Add(this.leftPanel_);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "FinishStep";
            this.Size = new System.Drawing.Size(560, 472);
            this.Load += new System.EventHandler(this.FinishStep_Load);
            this.Resize += new System.EventHandler(this.FinishStep_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).EndInit();
            this.leftPanel_.ResumeLayout(false);
            this.leftPanel_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictueBox_)).EndInit();
            this.centerPanel_.ResumeLayout(false);
            this.infoPanel_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.problemGrid_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            this.titelPanel_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.centerBorderLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.titleGridBagLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.leftBorderLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.infoBorderLayout_)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Localizes the UI dinamically
		/// </summary>
		protected void Localize_()
		{
			// Each text is looked up by its key in the Strings class through resourceManager_,
			// which BaseStep provides.
			problemsLabel_.Text = LocalizationUtils.GetString(resourceManager_,Strings.FinishStep_problemsLbl);
			launchCheckBox_.Text = LocalizationUtils.GetString(resourceManager_,Strings.FinishStep_launchCheckBox);
			statusLbl_.Text = LocalizationUtils.GetString(resourceManager_,Strings.FinishStep_statusLbl);
			titleLbl_.Text = LocalizationUtils.GetString(resourceManager_,Strings.FinishStep_titleLbl);
		}
		/// <summary>
		/// Brands the UI dinamically
		/// </summary>
		protected void Brand_()
		{
			// Each image is decoded from a byte array. The MemoryStream is left open because an
			// image made by Image.FromStream needs its stream for as long as the image is used.
			leftPanel_.BackgroundImage = Image.FromStream(new MemoryStream(BrandingUtils.GetImage("INSTALLATION_LEFT_BANNER")));
			logoPictueBox_.Image = Image.FromStream(new MemoryStream(BrandingUtils.GetImage("INSTALLATION_LOGO")));

			centerPanel_.BackgroundImage = Image.FromStream(new MemoryStream(BrandingUtils.GetImage("INSTALLATION_RIGHT_BANNER")));

			problemsLabel_.ForeColor = ControlUtils.CommonForegroundColor;
			ForeColor = ControlUtils.CommonForegroundColor;

			// The logo shows by default. If reading or converting the branding text throws, the
			// error is traced and the logo stays visible.
			bool useLogo = true;

			try
			{
				useLogo = Convert.ToBoolean(BrandingUtils.GetText("UseInstallationLogo"));
			}
			catch(Exception exc)
			{
				tracer_.Error(exc);
			}

			logoPictueBox_.Visible = useLogo;
		}

		/// <summary>
		/// Removes launch checkbox from layout
		/// </summary>
		private void RemoveLaunchCheckBox_()
		{
			// The checkbox is unchecked as well as hidden, so BeforeExit will not start the
			// application.
			launchCheckBox_.Checked = false;
			launchCheckBox_.Visible = false;
			// Removing the checkbox from the layout lets the remaining components take its space.
			infoBorderLayout_.RemoveLayoutComponent(launchCheckBox_);
		}

		/// <summary>
		/// Removes problems grid from layout
		/// </summary>
		private void RemoveProblemGrid_()
		{
			problemGrid_.Visible = false;
			infoBorderLayout_.RemoveLayoutComponent(problemGrid_);
		}

		/// <summary>
		/// Removes problems label from layout
		/// </summary>
		private void RemoveProblemsLbl_()
		{
			problemsLabel_.Visible = false;
			infoBorderLayout_.RemoveLayoutComponent(problemsLabel_);
		}

		/// <summary>
		/// Shows and fills the problems grid
		/// </summary>
		/// <param name="problems"></param>
		private void ShowProblemGrid_(IList problems)
		{
			// Old rows are cleared so that calling Activate again does not add the problems a
			// second time.
			problemGrid_.DataRows.Clear();		

			problemGrid_.BeginInit();

			GridableImageList list = new GridableImageList(false);

			list.Images = problemTypeImageList_;
			
			statusIconColumn_.CellViewer = list;

			// The problem column takes the rest of the grid width. For example, a client width of
			// 344 minus the 50-pixel icon column minus 5 gives 289.
			int availableSpace = problemGrid_.ClientRectangle.Width - statusIconColumn_.Width - 5;

			problemColumn_.Width = availableSpace;

			foreach(ErrorInfo info in problems)
			{
				string problem;

				// Null and empty details are treated the same. Description "X" with no details
				// gives " X", and with details "Y" it gives " X: Y".
				if((info.Details == null) || (info.Details.Equals(string.Empty)))
				{
					problem = String.Format(" {0}",info.Description);
				}
				else
				{
					problem = String.Format(" {0}: {1}",info.Description,info.Details);
				}

				DataRow row = problemGrid_.DataRows.AddNew();

				// The enum is cast to int to match the status column, which was initialized as
				// typeof(int).
				row.Cells[0].Value = (int)info.Type;
				row.Cells[1].Value = problem;

                row.Cells[1].MouseEnter += new EventHandler(grid_MouseEnter_);
                row.Cells[1].MouseLeave += new EventHandler(grid_MouseLeave_);

				// The row is committed before its height is measured.
				row.EndEdit();

				// The row is made tall enough for the wrapped problem text, plus 2 pixels.
				row.Height = row.GetFittedHeight(AutoHeightMode.Wrap) + 2;
			}
			// One more empty row is added after all problems, so an empty list still shows a
			// single blank row.
			problemGrid_.DataRows.AddNew();
			
			// This closes the BeginInit above, after all rows are added.
			problemGrid_.EndInit();

			problemGrid_.Visible = true;
		}

		/// <summary>
		/// Sets Status message
		/// </summary>
		/// <param name="key">Resource string's key</param>
		private void SetStatusLabel_(string key)
		{
			statusLbl_.Text = LocalizationUtils.GetString(resourceManager_,key);
		}

		/// <summary>
		/// Canceled state
		/// </summary>
		private void Canceled_()
		{
			// Only the status text is left. The checkbox, grid and problems label all leave the
			// layout.
			SetStatusLabel_(Strings.FinishStep_installationCanceled);
			RemoveLaunchCheckBox_();
			RemoveProblemGrid_();
			RemoveProblemsLbl_();
		}

		/// <summary>
		/// Completed state
		/// </summary>
		private void Completed_()
		{
			SetStatusLabel_(Strings.FinishStep_installationCompleted);
			// The checkbox stays in the layout and keeps its checked state, which the designer
			// sets to checked unless Activate later clears it for a restart.
			launchCheckBox_.Visible = true;
			RemoveProblemGrid_();
			RemoveProblemsLbl_();
		}

		/// <summary>
		/// Completed state with errors
		/// </summary>
		private void Completed_(IList problems)
		{
			// Unlike Failed_, this keeps the problems label above the grid, and the status text
			// says completed.
			SetStatusLabel_(Strings.FinishStep_installationCompleted);
			ShowProblemGrid_(problems);
			RemoveLaunchCheckBox_();
		}

		/// <summary>
		/// Fail state
		/// </summary>
		private void Failed_(IList problems)
		{
			// A failure shows the grid without the problems label, and nothing can be launched.
			SetStatusLabel_(Strings.FinishStep_installationFailed);
			ShowProblemGrid_(problems);
			RemoveProblemsLbl_();
			RemoveLaunchCheckBox_();
		}

		/// <summary>
		/// Starts the file without the shell and redirects all three standard streams, which needs
		/// UseShellExecute set to false. It does not wait for the process to finish.
		/// </summary>
		private static void ExecuteFile_(string fullPathFileName, string dir)
		{
			ProcessStartInfo si = new ProcessStartInfo(); 
			si.FileName = fullPathFileName;
			si.UseShellExecute = false;
			si.RedirectStandardError = true;
			si.RedirectStandardInput = true;
			si.RedirectStandardOutput = true;
			si.WorkingDirectory = dir;
			Process proc = new Process();
			proc.StartInfo = si;
			proc.Start();
		}

		private void ExecuteFilex86_(string fullPathFileName, string dir) 
		{
			string fullPathFileName_x86;
			// Both paths are rewritten by WinEnvUtils. The program runs only if the rewritten file
			// exists; otherwise nothing happens and nothing is reported.
			fullPathFileName_x86 = WinEnvUtils.ReplaceToProgramFilesx86Path(fullPathFileName);

			string dir_x86;
			dir_x86 = WinEnvUtils.ReplaceToProgramFilesx86Path(dir);

			if (File.Exists(fullPathFileName_x86) == true)
				ExecuteFile_(fullPathFileName_x86, dir_x86);

		}

		/// <summary>
		/// Restarts the PC
		/// </summary>
		private void Restart_()
		{
			ExecUtils.Reboot(0);
		}

		/// <summary>
		/// Actions performed when step is activated
		/// </summary>
		public override void Activate()
		{
			// The base step is activated before this step's own state is set.
			base.Activate();

			cancel_.Enabled = true;

			// A missing status is shown the same way as a canceled installation.
			if (status_!=null)
			{
				// Any status not listed here leaves the layout as the designer built it.
				switch(status_.Status)
				{
					case InstallationStatus.Fail:
						Failed_(status_.Errors);
						break;

					case InstallationStatus.CompletedWithErrors:
						Completed_(status_.Errors);
						break;

					case InstallationStatus.Completed:
						Completed_();
						break;
						
					case InstallationStatus.Canceled:
						Canceled_();
						break;
				}

				// When a restart is needed, the launch option is cleared and locked, so BeforeExit
				// skips launching and only offers the restart.
				if (status_.Restart)
				{
					launchCheckBox_.Checked = false;
					launchCheckBox_.Enabled = false;
				}
			}
			else
            {
				Canceled_();
            }
		}

		/// <summary>
		/// Actions performed before step is exited (before the next step is activated)
		/// </summary>
		public override void BeforeExit()
		{
			// The path is first tried as given. If the file or its directory is missing,
			// ExecuteFilex86_ tries the rewritten paths.
			if (launchCheckBox_.Checked)
			{
                if (File.Exists(status_.ApplicationExePath) == true && Directory.Exists(status_.ApplicationExeDirectory) == true)
					ExecuteFile_(status_.ApplicationExePath,status_.ApplicationExeDirectory);
                else
                    ExecuteFilex86_(status_.ApplicationExePath, status_.ApplicationExeDirectory);
			}
			// The restart prompt comes after any launch. Only a Yes answer calls Restart_.
			if (status_ != null && status_.Restart)
			{
				if (MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, Strings.FinishStep_RestartMessage), 
					LocalizationUtils.GetString(resourceManager_, Strings.FinishStep_MessageCaption), 
					MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
				{
					Restart_();
				}
			}
		}
		#endregion

		#region Resources
		/// <summary>
		/// Defines a group of FinishStep string constants.
		/// </summary>
		private abstract class Strings
		{
			/// <summary>
			/// Each constant's value equals its name and is used as a key into the resource
			/// manager.
			/// </summary>
			public const string FinishStep_backupGroupBox = "FinishStep_backupGroupBox";
			public const string FinishStep_backupLbl = "FinishStep_backupLbl";
			public const string FinishStep_backupBtn = "FinishStep_backupBtn";
			public const string FinishStep_dontBackupCheckbox = "FinishStep_dontBackupCheckbox";
			public const string FinishStep_installationCompleted = "FinishStep_installationCompleted";
			public const string FinishStep_installationFailed = "FinishStep_installationFailed";
			public const string FinishStep_installationCanceled = "FinishStep_installationCanceled";
			public const string FinishStep_launchCheckBox = "FinishStep_launchCheckBox";
			public const string FinishStep_problemsLbl = "FinishStep_problemsLbl";
			public const string FinishStep_MessageCaption = "FinishStep_MessageCaption";
			public const string FinishStep_RestartMessage = "FinishStep_RestartMessage";
			public const string FinishStep_statusLbl = "FinishStep_statusLbl";
			public const string FinishStep_titleLbl = "FinishStep_titleLbl";
		}
		#endregion
	}
}
