/*
 * Shows a group box of file-access options: a write checkbox and a read checkbox, each with a
 * paired second checkbox, plus a checkbox for blocking burning formats and a notes label. The
 * constructor builds the controls, then _Localize loads captions from a resource manager and keeps
 * it in _resources, which the IsCDDVD setter later uses to change the write caption. The public
 * properties read and write the checkboxes' Checked or Visible state directly. The private
 * handlers keep each pair consistent: checking the second box checks the first, and unchecking the
 * first clears the second. Each change is then raised again as a control-level event whose sender
 * is this control.
 */
namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
	using System.ComponentModel;
	using System.Reflection;
	using System.Resources;
	using System.Windows.Forms;
	using Caltavex.UI.Common.Controls.Layout;
	using Caltavex.Utils.Resources;
	using Syncfusion.Windows.Forms.Tools;
	using Qios.DevSuite.Components;

	public class FileTypePermissionsControl : UserControl
	{
		#region Strings Nested Type

		/// <summary>
		/// Holds resource keys, not display text; each is looked up through
		/// LocalizationUtils.GetString. ApplyToWriteText and ApplyToReadText use the same key, as
		/// do the two LogAlertShadow keys, so both sections show the same captions.
		/// </summary>
		private abstract class Strings
		{
			public const string GroupBoxCaption = @"FILE_CONTROL";
			public const string DescLabelText = @"FILE_CONTROL_HEADER_LABEL";
			public const string WriteLabelText = @"FtcWriteNote";
			public const string ApplyToWriteText = @"ApplyFtc";
            public const string ApplyLogAlertDefinitions = @"ApplyLogAlertDefinitions";
            public const string ApplyToWriteLogAlertShadowText  = @"ApplyFtcOnLogAlertAndShadowing";
            public const string ReadLabelText = @"FtcReadNote";
			public const string ApplyToReadText = @"ApplyFtc";
            public const string ApplyToReadLogAlertShadowText = @"ApplyFtcOnLogAlertAndShadowing";
			public const string NotesLabelText = @"CdDvdPermissionsForm_NotesLbl";
			public const string BlockUnsupportedBurningFormatsText = @"CdDvdPermissionsForm_blockCheckBox";

		}

		#endregion Strings Nested Type

        /// <summary>
        /// Starts false. _Localize runs inside the constructor before any caller can set this, so
        /// at construction the write checkbox always gets the ApplyToWriteText caption.
        /// </summary>
        private bool _isCDDVD;

        public bool IsCDDVD
        {
            get { return _isCDDVD; }
            // Looks the caption up again through the manager stored by _Localize, so the caption
            // can be switched after construction. Setting the same value again just repeats the
            // lookup.
            set
            {
                _isCDDVD = value;
                if(_isCDDVD)
                    _applyToWriteCheckBox.Text = LocalizationUtils.GetString(_resources, Strings.ApplyLogAlertDefinitions);
                else
                    _applyToWriteCheckBox.Text = LocalizationUtils.GetString(_resources, Strings.ApplyToWriteText);
            }
        }

        private ResourceManager _resources;

		#region Ctor & Init

		public FileTypePermissionsControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Localize non designer-defined UI elements
			_Localize();
		}


		/// <summary>
		/// Builds the base name from the simple name of the assembly that contains this code, not
		/// the caller's assembly. For example, an assembly named "Foo" gives "Foo.Strings".
		/// </summary>
		private string _GetBaseName()
		{
            return Assembly.GetExecutingAssembly().GetName().Name + ".Strings";
		}

		private void _Localize()
		{
			// Stored in _resources so the IsCDDVD setter can look up captions after construction.
			ResourceManager resources = LocalizationUtils.OpenResource(_GetBaseName());
			_resources = resources;
			
			_filePermissionsGroupBox.Text = LocalizationUtils.GetString(resources, Strings.GroupBoxCaption);
			_filePermissionsDesc.Text	  = LocalizationUtils.GetString(resources, Strings.DescLabelText);
			// The Qios markup labels take their text through MarkupText rather than Text.
			_writeLabel.MarkupText		  = LocalizationUtils.GetString(resources, Strings.WriteLabelText);
		    
            if (_isCDDVD)
                _applyToWriteCheckBox.Text = LocalizationUtils.GetString(resources, Strings.ApplyLogAlertDefinitions);
            else
                _applyToWriteCheckBox.Text = LocalizationUtils.GetString(resources, Strings.ApplyToWriteText);
            
		    _applyToWriteLogAlertShadow.Text = LocalizationUtils.GetString(resources, Strings.ApplyToWriteLogAlertShadowText);
			_readLabel.MarkupText		  = LocalizationUtils.GetString(resources, Strings.ReadLabelText);
			_applyToReadCheckBox.Text	  = LocalizationUtils.GetString(resources, Strings.ApplyToReadText);
            _applyToReadLogAlertShadow.Text = LocalizationUtils.GetString(resources, Strings.ApplyToReadLogAlertShadowText);
		    _notesLabel.Text			  = LocalizationUtils.GetString(resources, Strings.NotesLabelText);
		    _blockUnsupportedBurningFormatsCheckBox.Text = LocalizationUtils.GetString(resources, Strings.BlockUnsupportedBurningFormatsText);
			  
			// Runs after every lookup in this method.
			resources.ReleaseAllResources();
		}

        #endregion

        #region Visual component properties

        /// <summary>
        /// Setting this raises ShowApplyToWriteLogAlertShadowChanged through the checkbox's
        /// VisibleChanged handler.
        /// </summary>
        [Browsable(true)]
        public bool ShowApplyToWriteLogAlertShadow
        {
            get
            {
                return _applyToWriteLogAlertShadow.Visible;
            }
            set
            {
                _applyToWriteLogAlertShadow.Visible = value;
            }
        }

        /// <summary>
        /// Setting this also shows or hides _notesLabel through
        /// _blockUnsupportedBurningFormatsCheckBox_VisibleChanged, so the notes always follow this
        /// checkbox.
        /// </summary>
        [Browsable(true)]
        public bool ShowBlockUnsupportedBurningFormats
        {
            get
            {
                return _blockUnsupportedBurningFormatsCheckBox.Visible;
            }
            set
            {
                _blockUnsupportedBurningFormatsCheckBox.Visible = value;
            }
        }

        /// <summary>
        /// Setting false also clears ApplyToWriteLogAlertShadow through the CheckedChanged handler.
        /// </summary>
        [Browsable(true)]
        public bool ApplyToWrite
        {
            get
            {
                return _applyToWriteCheckBox.Checked;
            }
            set
            {
                _applyToWriteCheckBox.Checked = value;
            }
        }

        /// <summary>
        /// Setting true also sets ApplyToWrite to true through the CheckedChanged handler.
        /// </summary>
        [Browsable(true)]
        public bool ApplyToWriteLogAlertShadow
        {
            get
            {
                return _applyToWriteLogAlertShadow.Checked;
            }
            set
            {
                _applyToWriteLogAlertShadow.Checked = value;
            }
        }


        [Browsable(true)]
        public bool ApplyToRead
		{
			get
			{
				return _applyToReadCheckBox.Checked;
			}
			set
			{
				_applyToReadCheckBox.Checked = value;
			}
		}

        [Browsable(true)]
        public bool ApplyToReadLogAlertShadow
        {
            get
            {
                return _applyToReadLogAlertShadow.Checked;
            }
            set
            {
                _applyToReadLogAlertShadow.Checked = value;
            }
        }


        [Browsable(true)]
        public bool BlockUnsupportedBurningFormats
        {
            get
            {
                return _blockUnsupportedBurningFormatsCheckBox.Checked;
            }
            set
            {
                _blockUnsupportedBurningFormatsCheckBox.Checked = value;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Every event passes this control as sender and EventArgs.Empty, never the inner checkbox
        /// or its original arguments.
        /// </summary>
        public event System.EventHandler ApplyToReadChanged;
        public event System.EventHandler ApplyToReadLogAlertShadowChanged;
        public event System.EventHandler ApplyToWriteChanged;
        public event System.EventHandler BlockUnsupportedBurningFormatsChanged;
        public event System.EventHandler ApplyToWriteLogAlertShadowChanged;
        public event System.EventHandler ShowApplyToWriteLogAlertShadowChanged;
        public event System.EventHandler ShowBlockUnsupportedBurningFormatesChanged;

        /// <summary>
        /// The sender and e parameters are not used; subscribers always receive this control and
        /// EventArgs.Empty.
        /// </summary>
        protected virtual void OnApplyToReadChanged(object sender, System.EventArgs e)
        {
            if (ApplyToReadChanged != null)
            {
                ApplyToReadChanged(this, System.EventArgs.Empty);
            }
        }


        protected virtual void OnApplyToWriteChanged(object sender, System.EventArgs e)
        {
            if (ApplyToWriteChanged != null)
            {
                ApplyToWriteChanged(this, System.EventArgs.Empty);
            }
        }

        protected virtual void OnApplyToReadLogAlertShadowChanged(object sender, System.EventArgs e)
        {
            if (ApplyToReadLogAlertShadowChanged != null)
            {
                ApplyToReadLogAlertShadowChanged(this, System.EventArgs.Empty);
            }
        }

        protected virtual void OnApplyToWriteLogAlertShadowChanged(object sender, System.EventArgs e)
        {
            if (ApplyToWriteLogAlertShadowChanged != null)
            {
                ApplyToWriteLogAlertShadowChanged(this, System.EventArgs.Empty);
            }
        }

        protected virtual void OnBlockUnsupportedBurningFormatsChanged(object sender, System.EventArgs e)
        {
            if (BlockUnsupportedBurningFormatsChanged != null)
            {
                BlockUnsupportedBurningFormatsChanged(this, System.EventArgs.Empty);
            }
        }

        protected virtual void OnShowApplyToWriteLogAlertShadowChanged(object sender, System.EventArgs e)
        {
            if (ShowApplyToWriteLogAlertShadowChanged != null)
            {
                ShowApplyToWriteLogAlertShadowChanged(this, System.EventArgs.Empty);
            }
        }

        protected virtual void OnShowBlockUnsupportedBurningFormatesChanged(object sender, System.EventArgs e)
        {
            if (ShowBlockUnsupportedBurningFormatesChanged != null)
            {
                ShowBlockUnsupportedBurningFormatesChanged(this, System.EventArgs.Empty);
            }
        }

        #endregion

        #region Disposal

        /// <summary>
        /// components owns _groupBoxLayout, which was created with it, so disposing components also
        /// disposes the layout.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#endregion


		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Grid: column 0 holds the two 16x16 icons, and column 1 holds the labels and checkboxes.
		/// Rows run as follows: 0 description, 1 to 3 the write label and its two checkboxes, 4 to
		/// 6 the read label and its two checkboxes, 7 notes, 8 block checkbox, 9 weight panel. Rows
		/// 0 and 7 to 9 span both columns.
		/// </summary>
		private GridBagLayout _groupBoxLayout;
        private System.Windows.Forms.GroupBox _filePermissionsGroupBox;
        private System.Windows.Forms.PictureBox _writePictureBox;
		private LayoutCheckBox _applyToWriteCheckBox;
		private System.Windows.Forms.PictureBox _readPictureBox;
		private LayoutCheckBox _applyToReadCheckBox;
        private LayoutCheckBox _applyToWriteLogAlertShadow;
        private LayoutCheckBox _applyToReadLogAlertShadow;
        /// <summary>
        /// This is the only cell with weights 1 and FillType.Both, so it takes all extra space and
        /// keeps the rows above it packed at the top.
        /// </summary>
        private LayoutPanel _weightPanel;
		private AutoSizeLabel _filePermissionsDesc;
		private AutoSizeLabel _notesLabel;
		private LayoutCheckBox _blockUnsupportedBurningFormatsCheckBox;
		private QMarkupLabel _writeLabel;
		private QMarkupLabel _readLabel;

		/// <summary>
		/// Wires every CheckedChanged and VisibleChanged handler. The Text values set here are
		/// replaced by _Localize, which the constructor calls afterwards.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileTypePermissionsControl));
            this._groupBoxLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._filePermissionsGroupBox = new System.Windows.Forms.GroupBox();
            this._readLabel = new Qios.DevSuite.Components.QMarkupLabel();
            this._writeLabel = new Qios.DevSuite.Components.QMarkupLabel();
            this._blockUnsupportedBurningFormatsCheckBox = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this._notesLabel = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this._filePermissionsDesc = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this._weightPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._applyToReadLogAlertShadow = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this._applyToReadCheckBox = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this._readPictureBox = new System.Windows.Forms.PictureBox();
            this._applyToWriteLogAlertShadow = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this._applyToWriteCheckBox = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this._writePictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this._groupBoxLayout)).BeginInit();
            this._filePermissionsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._readPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._writePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _groupBoxLayout
            // 
            this._groupBoxLayout.BottomMargin = 10;
            this._groupBoxLayout.ContainerControl = this._filePermissionsGroupBox;
            this._groupBoxLayout.HorzFarMargin = 10;
            this._groupBoxLayout.HorzNearMargin = 10;
            this._groupBoxLayout.TopMargin = 20;
            // 
            // _filePermissionsGroupBox
            // 
            this._filePermissionsGroupBox.Controls.Add(this._readLabel);
            this._filePermissionsGroupBox.Controls.Add(this._writeLabel);
            this._filePermissionsGroupBox.Controls.Add(this._blockUnsupportedBurningFormatsCheckBox);
            this._filePermissionsGroupBox.Controls.Add(this._notesLabel);
            this._filePermissionsGroupBox.Controls.Add(this._filePermissionsDesc);
            this._filePermissionsGroupBox.Controls.Add(this._weightPanel);
            this._filePermissionsGroupBox.Controls.Add(this._applyToReadLogAlertShadow);
            this._filePermissionsGroupBox.Controls.Add(this._applyToReadCheckBox);
            this._filePermissionsGroupBox.Controls.Add(this._readPictureBox);
            this._filePermissionsGroupBox.Controls.Add(this._applyToWriteLogAlertShadow);
            this._filePermissionsGroupBox.Controls.Add(this._applyToWriteCheckBox);
            this._filePermissionsGroupBox.Controls.Add(this._writePictureBox);
            this._filePermissionsGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._filePermissionsGroupBox.Location = new System.Drawing.Point(0, 0);
            this._filePermissionsGroupBox.Name = "_filePermissionsGroupBox";
            this._filePermissionsGroupBox.Size = new System.Drawing.Size(416, 280);
            this._filePermissionsGroupBox.TabIndex = 0;
            this._filePermissionsGroupBox.TabStop = false;
            this._filePermissionsGroupBox.Text = "_filePermissionsGroupBox";
            // 
            // _readLabel
            // 
            this._groupBoxLayout.SetConstraints(this._readLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._readLabel.Location = new System.Drawing.Point(31, 128);
            this._readLabel.MarkupText = "_readLabel";
            this._groupBoxLayout.SetMinimumSize(this._readLabel, new System.Drawing.Size(375, 13));
            this._readLabel.Name = "_readLabel";
            this._groupBoxLayout.SetPreferredSize(this._readLabel, new System.Drawing.Size(375, 13));
            this._readLabel.Size = new System.Drawing.Size(375, 13);
            this._readLabel.TabIndex = 15;
            this._readLabel.TabStop = false;
            // 
            // _writeLabel
            // 
            this._groupBoxLayout.SetConstraints(this._writeLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._writeLabel.Location = new System.Drawing.Point(31, 44);
            this._writeLabel.MarkupText = "_writeLabel";
            this._groupBoxLayout.SetMinimumSize(this._writeLabel, new System.Drawing.Size(375, 13));
            this._writeLabel.Name = "_writeLabel";
            this._groupBoxLayout.SetPreferredSize(this._writeLabel, new System.Drawing.Size(375, 13));
            this._writeLabel.Size = new System.Drawing.Size(375, 13);
            this._writeLabel.TabIndex = 14;
            this._writeLabel.TabStop = false;
            // 
            // _blockUnsupportedBurningFormatsCheckBox
            // 
            ((Xceed.Editors.WinCheckBox)(this._blockUnsupportedBurningFormatsCheckBox)).Checked = false;
            ((Xceed.Editors.WinCheckBox)(this._blockUnsupportedBurningFormatsCheckBox)).CheckState = System.Windows.Forms.CheckState.Unchecked;
            this._groupBoxLayout.SetConstraints(this._blockUnsupportedBurningFormatsCheckBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 8, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._blockUnsupportedBurningFormatsCheckBox.HGap = 6;
            this._blockUnsupportedBurningFormatsCheckBox.Location = new System.Drawing.Point(10, 231);
            this._groupBoxLayout.SetMinimumSize(this._blockUnsupportedBurningFormatsCheckBox, new System.Drawing.Size(396, 25));
            this._blockUnsupportedBurningFormatsCheckBox.Name = "_blockUnsupportedBurningFormatsCheckBox";
            this._groupBoxLayout.SetPreferredSize(this._blockUnsupportedBurningFormatsCheckBox, new System.Drawing.Size(396, 25));
            this._blockUnsupportedBurningFormatsCheckBox.Size = new System.Drawing.Size(396, 25);
            this._blockUnsupportedBurningFormatsCheckBox.TabIndex = 4;
            this._blockUnsupportedBurningFormatsCheckBox.Text = "_blockUnsupportedBurningFormatsCheckBox";
            ((Xceed.UI.ThemedControl)(this._blockUnsupportedBurningFormatsCheckBox)).UIStyle = Xceed.UI.UIStyle.Office2003;
            this._blockUnsupportedBurningFormatsCheckBox.VisibleChanged += new System.EventHandler(this._blockUnsupportedBurningFormatsCheckBox_VisibleChanged);
            ((Xceed.Editors.WinCheckBox)(this._blockUnsupportedBurningFormatsCheckBox)).CheckedChanged += new System.EventHandler(this._blockUnsupportedBurningFormatsCheckBox_CheckedChanged);
            // 
            // _notesLabel
            // 
            this._groupBoxLayout.SetConstraints(this._notesLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._notesLabel.Location = new System.Drawing.Point(10, 212);
            this._groupBoxLayout.SetMinimumSize(this._notesLabel, new System.Drawing.Size(396, 14));
            this._notesLabel.Name = "_notesLabel";
            this._groupBoxLayout.SetPreferredSize(this._notesLabel, new System.Drawing.Size(396, 14));
            this._notesLabel.Size = new System.Drawing.Size(396, 14);
            this._notesLabel.TabIndex = 12;
            this._notesLabel.TabStop = false;
            // 
            // _filePermissionsDesc
            // 
            this._groupBoxLayout.SetConstraints(this._filePermissionsDesc, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this._filePermissionsDesc.Location = new System.Drawing.Point(10, 20);
            this._groupBoxLayout.SetMinimumSize(this._filePermissionsDesc, new System.Drawing.Size(396, 14));
            this._filePermissionsDesc.Name = "_filePermissionsDesc";
            this._groupBoxLayout.SetPreferredSize(this._filePermissionsDesc, new System.Drawing.Size(396, 14));
            this._filePermissionsDesc.Size = new System.Drawing.Size(396, 14);
            this._filePermissionsDesc.TabIndex = 11;
            this._filePermissionsDesc.TabStop = false;
            // 
            // _weightPanel
            // 
            this._groupBoxLayout.SetConstraints(this._weightPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 9, 2, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._weightPanel.Location = new System.Drawing.Point(10, 261);
            this._groupBoxLayout.SetMinimumSize(this._weightPanel, new System.Drawing.Size(396, 9));
            this._weightPanel.Name = "_weightPanel";
            this._weightPanel.PreferredSize = new System.Drawing.Size(396, 9);
            this._groupBoxLayout.SetPreferredSize(this._weightPanel, new System.Drawing.Size(396, 9));
            this._weightPanel.Size = new System.Drawing.Size(396, 9);
            this._weightPanel.TabIndex = 10;
            // 
            // _applyToReadLogAlertShadow
            // 
            ((Xceed.Editors.WinCheckBox)(this._applyToReadLogAlertShadow)).Checked = false;
            ((Xceed.Editors.WinCheckBox)(this._applyToReadLogAlertShadow)).CheckState = System.Windows.Forms.CheckState.Unchecked;
            this._groupBoxLayout.SetConstraints(this._applyToReadLogAlertShadow, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 6, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this._applyToReadLogAlertShadow.HGap = 6;
            this._applyToReadLogAlertShadow.Location = new System.Drawing.Point(31, 178);
            this._groupBoxLayout.SetMinimumSize(this._applyToReadLogAlertShadow, new System.Drawing.Size(375, 24));
            this._applyToReadLogAlertShadow.Name = "_applyToReadLogAlertShadow";
            this._groupBoxLayout.SetPreferredSize(this._applyToReadLogAlertShadow, new System.Drawing.Size(375, 24));
            this._applyToReadLogAlertShadow.Size = new System.Drawing.Size(375, 24);
            this._applyToReadLogAlertShadow.TabIndex = 3;
            this._applyToReadLogAlertShadow.Text = "_applyToReadLogAlertShadow";
            ((Xceed.UI.ThemedControl)(this._applyToReadLogAlertShadow)).UIStyle = Xceed.UI.UIStyle.Office2003;
            ((Xceed.Editors.WinCheckBox)(this._applyToReadLogAlertShadow)).CheckedChanged += new System.EventHandler(this._applyToReadLogAlertShadow_CheckedChanged);
            // 
            // _applyToReadCheckBox
            // 
            ((Xceed.Editors.WinCheckBox)(this._applyToReadCheckBox)).Checked = false;
            ((Xceed.Editors.WinCheckBox)(this._applyToReadCheckBox)).CheckState = System.Windows.Forms.CheckState.Unchecked;
            this._groupBoxLayout.SetConstraints(this._applyToReadCheckBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 5, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._applyToReadCheckBox.HGap = 6;
            this._applyToReadCheckBox.Location = new System.Drawing.Point(31, 149);
            this._groupBoxLayout.SetMinimumSize(this._applyToReadCheckBox, new System.Drawing.Size(375, 24));
            this._applyToReadCheckBox.Name = "_applyToReadCheckBox";
            this._groupBoxLayout.SetPreferredSize(this._applyToReadCheckBox, new System.Drawing.Size(375, 24));
            this._applyToReadCheckBox.Size = new System.Drawing.Size(375, 24);
            this._applyToReadCheckBox.TabIndex = 2;
            this._applyToReadCheckBox.Text = "_applyToReadCheckBox";
            ((Xceed.UI.ThemedControl)(this._applyToReadCheckBox)).UIStyle = Xceed.UI.UIStyle.Office2003;
            ((Xceed.Editors.WinCheckBox)(this._applyToReadCheckBox)).CheckedChanged += new System.EventHandler(this._applyToReadCheckBox_CheckedChanged);
            // 
            // _readPictureBox
            // 
            this._groupBoxLayout.SetConstraints(this._readPictureBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this._readPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("_readPictureBox.Image")));
            this._readPictureBox.Location = new System.Drawing.Point(10, 128);
            this._groupBoxLayout.SetMinimumSize(this._readPictureBox, new System.Drawing.Size(16, 16));
            this._readPictureBox.Name = "_readPictureBox";
            this._groupBoxLayout.SetPreferredSize(this._readPictureBox, new System.Drawing.Size(16, 16));
            this._readPictureBox.Size = new System.Drawing.Size(16, 16);
            this._readPictureBox.TabIndex = 5;
            this._readPictureBox.TabStop = false;
            // 
            // _applyToWriteLogAlertShadow
            // 
            ((Xceed.Editors.WinCheckBox)(this._applyToWriteLogAlertShadow)).Checked = false;
            ((Xceed.Editors.WinCheckBox)(this._applyToWriteLogAlertShadow)).CheckState = System.Windows.Forms.CheckState.Unchecked;
            this._groupBoxLayout.SetConstraints(this._applyToWriteLogAlertShadow, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this._applyToWriteLogAlertShadow.HGap = 6;
            this._applyToWriteLogAlertShadow.Location = new System.Drawing.Point(31, 94);
            this._groupBoxLayout.SetMinimumSize(this._applyToWriteLogAlertShadow, new System.Drawing.Size(375, 24));
            this._applyToWriteLogAlertShadow.Name = "_applyToWriteLogAlertShadow";
            this._groupBoxLayout.SetPreferredSize(this._applyToWriteLogAlertShadow, new System.Drawing.Size(375, 24));
            this._applyToWriteLogAlertShadow.Size = new System.Drawing.Size(375, 24);
            this._applyToWriteLogAlertShadow.TabIndex = 1;
            this._applyToWriteLogAlertShadow.Text = "_applyToWriteLogAlertShadow";
            ((Xceed.UI.ThemedControl)(this._applyToWriteLogAlertShadow)).UIStyle = Xceed.UI.UIStyle.Office2003;
            this._applyToWriteLogAlertShadow.VisibleChanged += new System.EventHandler(this._applyToWriteLogAlertShadow_VisibleChanged);
            ((Xceed.Editors.WinCheckBox)(this._applyToWriteLogAlertShadow)).CheckedChanged += new System.EventHandler(this._applyToWriteLogAlertShadow_CheckedChanged);
            // 
            // _applyToWriteCheckBox
            // 
            ((Xceed.Editors.WinCheckBox)(this._applyToWriteCheckBox)).Checked = false;
            ((Xceed.Editors.WinCheckBox)(this._applyToWriteCheckBox)).CheckState = System.Windows.Forms.CheckState.Unchecked;
            this._groupBoxLayout.SetConstraints(this._applyToWriteCheckBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._applyToWriteCheckBox.HGap = 6;
            this._applyToWriteCheckBox.Location = new System.Drawing.Point(31, 65);
            this._groupBoxLayout.SetMinimumSize(this._applyToWriteCheckBox, new System.Drawing.Size(375, 24));
            this._applyToWriteCheckBox.Name = "_applyToWriteCheckBox";
            this._groupBoxLayout.SetPreferredSize(this._applyToWriteCheckBox, new System.Drawing.Size(375, 24));
            this._applyToWriteCheckBox.Size = new System.Drawing.Size(375, 24);
            this._applyToWriteCheckBox.TabIndex = 0;
            this._applyToWriteCheckBox.Text = "_applyToWriteCheckBox";
            ((Xceed.UI.ThemedControl)(this._applyToWriteCheckBox)).UIStyle = Xceed.UI.UIStyle.Office2003;
            ((Xceed.Editors.WinCheckBox)(this._applyToWriteCheckBox)).CheckedChanged += new System.EventHandler(this._applyToWriteCheckBox_CheckedChanged);
            // 
            // _writePictureBox
            // 
            this._groupBoxLayout.SetConstraints(this._writePictureBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this._writePictureBox.Image = ((System.Drawing.Image)(resources.GetObject("_writePictureBox.Image")));
            this._writePictureBox.Location = new System.Drawing.Point(10, 44);
            this._groupBoxLayout.SetMinimumSize(this._writePictureBox, new System.Drawing.Size(16, 16));
            this._writePictureBox.Name = "_writePictureBox";
            this._groupBoxLayout.SetPreferredSize(this._writePictureBox, new System.Drawing.Size(16, 16));
            this._writePictureBox.Size = new System.Drawing.Size(16, 16);
            this._writePictureBox.TabIndex = 1;
            this._writePictureBox.TabStop = false;
            // 
            // FileTypePermissionsControl
            // 
            this.Controls.Add(this._filePermissionsGroupBox);
            this.Name = "FileTypePermissionsControl";
            this.Size = new System.Drawing.Size(416, 280);
            ((System.ComponentModel.ISupportInitialize)(this._groupBoxLayout)).EndInit();
            this._filePermissionsGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._readPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._writePictureBox)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        #region Events

		/// <summary>
		/// Unchecking runs the second checkbox's handler first, so
		/// ApplyToWriteLogAlertShadowChanged is raised before ApplyToWriteChanged. There is no
		/// loop, because that handler only writes back when its own box is checked.
		/// </summary>
		private void _applyToWriteCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_applyToWriteCheckBox.Checked)
			{
				_applyToWriteLogAlertShadow.Checked = false;
			}
			OnApplyToWriteChanged(sender, e);
		}

        /// <summary>
        /// Checking here checks the write box, whose handler leaves this box alone because the
        /// write box is now checked. ApplyToWriteChanged is therefore raised before
        /// ApplyToWriteLogAlertShadowChanged, and the recursion ends after one step.
        /// </summary>
        private void _applyToWriteLogAlertShadow_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_applyToWriteLogAlertShadow.Checked)
            {
                _applyToWriteCheckBox.Checked = true;
            }
            OnApplyToWriteLogAlertShadowChanged(sender, e);
        }

        /// <summary>
        /// Follows the same pairing rule and event order as the write pair, applied to the read
        /// checkboxes.
        /// </summary>
        private void _applyToReadCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!_applyToReadCheckBox.Checked)
            {
                _applyToReadLogAlertShadow.Checked = false;
            }
            OnApplyToReadChanged(sender, e);
        }

        /// <summary>
        /// Checking the read box from here raises ApplyToReadChanged before
        /// ApplyToReadLogAlertShadowChanged.
        /// </summary>
        private void _applyToReadLogAlertShadow_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_applyToReadLogAlertShadow.Checked)
            {
                _applyToReadCheckBox.Checked = true;
            }
            OnApplyToReadLogAlertShadowChanged(sender, e);
        }

        private void _blockUnsupportedBurningFormatsCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
            OnBlockUnsupportedBurningFormatsChanged(sender, e);
		}

        private void _applyToWriteLogAlertShadow_VisibleChanged(object sender, System.EventArgs e)
        {
            OnShowApplyToWriteLogAlertShadowChanged(sender, e);
        }

        private void _blockUnsupportedBurningFormatsCheckBox_VisibleChanged(object sender, System.EventArgs e)
		{
			// Copies the checkbox's own Visible value, so the notes label is shown or hidden
			// together with the block checkbox.
			_notesLabel.Visible = _blockUnsupportedBurningFormatsCheckBox.Visible;
            OnShowBlockUnsupportedBurningFormatesChanged(sender, e);
		}
        #endregion
    }
}
