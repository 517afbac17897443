/*
 * Displays four caller-supplied strings as read-only labels beside an editable notes box, in a
 * fixed-size dialog with OK, Cancel and help buttons. A caller constructs the form, calls one of
 * the Localize overloads to fill the captions from a string table, sets VolumeName, Type,
 * FingerPrint, MediaSize and Notes, then shows it modally. OK and Cancel carry DialogResult
 * values, and the form maps Enter and Escape to them through AcceptButton and CancelButton, except
 * that Enter inside the notes box adds a line break. Only Notes can be changed by the user, so it
 * is the one value worth reading back after an OK result. A Syncfusion grid bag layout positions
 * every control in a six-row grid.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Qios.DevSuite.Components;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Xceed.Editors;
using Xceed.UI;


namespace Caltavex.UI.Common.Controls.SecurityPolicy.Forms
{
	/// <summary>
	/// A medium properties form.
	/// </summary>
	public class MediumPropertiesForm : Form
	{
		#region Localizable Strings Keys

		/// <summary>
		/// Help Topic Keys.
		/// </summary>
		public abstract class HelpTopicKeys
		{
			/// <summary>
			/// Help topic.
			/// </summary>
			public const string HelpTopic = "146";
		}

		/// <summary>
		/// Localizable strings keys.
		/// </summary>
		public abstract class Strings
		{
			/// <summary>
			/// Medium properties.
			/// </summary>
			public const string MediumPropertiesForm_Text = "MediumPropertiesForm_Text";

			/// <summary>
			/// OK.
			/// </summary>
			public const string MediumPropertiesForm_OK = "MediumPropertiesForm_OK";

			/// <summary>
			/// Cancel.
			/// </summary>
			public const string MediumPropertiesForm_Cancel = "MediumPropertiesForm_Cancel";

			/// <summary>
			/// Volume Name:
			/// </summary>
			public const string MediumPropertiesForm_VolumeTitle = "MediumPropertiesForm_VolumeTitle";

			/// <summary>
			/// Type:
			/// </summary>
			public const string MediumPropertiesForm_TypeTitle = "MediumPropertiesForm_TypeTitle";

			/// <summary>
			/// Fingerprint:
			/// </summary>
			public const string MediumPropertiesForm_FingerPrintTitle = "MediumPropertiesForm_FingerPrintTitle";

			/// <summary>
			/// Size:
			/// </summary>
			public const string MediumPropertiesForm_SizeTitle = "MediumPropertiesForm_SizeTitle";

			/// <summary>
			/// Notes:
			/// </summary>
			public const string MediumPropertiesForm_NotesTitle = "MediumPropertiesForm_NotesTitle";
		}

		#endregion Localizable Strings Keys

		/// <summary>
		/// Set by Localize and read only inside it; it stays null if neither Localize overload is
		/// ever called.
		/// </summary>
		private ResourceManager _resourceManager;
		/// <summary>
		/// Positions each control from the grid constraints set in InitializeComponent rather than
		/// from their designer Location values.
		/// </summary>
		private Syncfusion.Windows.Forms.Tools.GridBagLayout _mainGridBagLayout;
		private HelpButton _helpButton;
		private LayoutXPButton _okButton;
		private LayoutXPButton _cancelButton;
		/// <summary>
		/// Holds no content; its minimum width of 200 keeps at least that much room between the
		/// help button and the OK button.
		/// </summary>
		private System.Windows.Forms.Panel _bottomPlaceHolder;
		private System.Windows.Forms.Label _volumeTitle;
		private System.Windows.Forms.Label _volumeLabel;
		private System.Windows.Forms.Label _typeTitle;
		private System.Windows.Forms.Label _typeLabel;
		private System.Windows.Forms.Label _fingerPrintTitle;
		private System.Windows.Forms.Label _fingerPrintLabel;
		private System.Windows.Forms.Label _sizeTitle;
		private System.Windows.Forms.Label _sizeLabel;
		private System.Windows.Forms.Label _notesTitle;
		/// <summary>
		/// The only control the user can edit; Notes reads and writes its inner TextBoxArea rather
		/// than the WinTextBox itself.
		/// </summary>
		private WinTextBox _notesTextBox;

		/// <summary>
		/// Owns the components created with it, here the grid bag layout, and is disposed in
		/// Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// ctor
		/// </summary>
		public MediumPropertiesForm()
		{
			// Must run before any property or Localize call, since all of them dereference the
			// controls it creates.
			InitializeComponent();
		}

		/// <summary>
		/// Localizes this form.
		/// </summary>
		public void Localize(ResourceManager resourceMgr)
		{
			// Until Localize runs, the titles, buttons and caption show designer texts such as
			// "_okButton", so localize the form before showing it.
			_resourceManager = resourceMgr;

			// General
			this.Font = LocalizationUtils.NormalFont;
			this.Text = LocalizationUtils.GetString(_resourceManager, Strings.MediumPropertiesForm_Text);

			_cancelButton.Text = LocalizationUtils.GetString(_resourceManager, Strings.MediumPropertiesForm_Cancel);
			_okButton.Text = LocalizationUtils.GetString(_resourceManager, Strings.MediumPropertiesForm_OK);

			// Each title uses its own key from Strings, and whatever LocalizationUtils.GetString
			// returns for that key is shown unchanged.
			_volumeTitle.Text = LocalizationUtils.GetString(_resourceManager, Strings.MediumPropertiesForm_VolumeTitle);
			_typeTitle.Text = LocalizationUtils.GetString(_resourceManager, Strings.MediumPropertiesForm_TypeTitle);
			_fingerPrintTitle.Text = LocalizationUtils.GetString(_resourceManager, Strings.MediumPropertiesForm_FingerPrintTitle);
			_sizeTitle.Text = LocalizationUtils.GetString(_resourceManager, Strings.MediumPropertiesForm_SizeTitle);
			_notesTitle.Text = LocalizationUtils.GetString(_resourceManager, Strings.MediumPropertiesForm_NotesTitle);

			// Runs after both captions are set, so the shared width comes from the localized
			// texts.
			LayoutXPButton.SetButtonsWidthToMax(_cancelButton, _okButton);
			
		}

		/// <summary>
		/// Localizes this form using the default resource file.
		/// </summary>
		public void Localize()
		{
			// Reads the string table named after this library's assembly plus ".Strings", not the
			// one of the calling application.
			Localize(LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings"));
		}

		#region Properties
		/// <summary>
		/// Gets or sets the volume name.
		/// </summary>
		public string VolumeName
		{
			// Localize does not touch the value labels, so any of these left unset shows its
			// control name, e.g. "_volumeLabel".
			get
			{
				return _volumeLabel.Text;
			}
			set
			{
				// Type, FingerPrint and MediaSize follow the same pattern: the setter stores the
				// value straight into its label with no check, and the getter returns what the
				// label shows.
				_volumeLabel.Text = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the device type.
		/// </summary>
		public string Type
		{
			get
			{
				return _typeLabel.Text;
			}
			set
			{
				_typeLabel.Text = value;
			}
		}

		/// <summary>
		/// Gets or sets the medium fingerprint.
		/// </summary>
		public string FingerPrint
		{
			get
			{
				return _fingerPrintLabel.Text;
			}
			set
			{
				_fingerPrintLabel.Text = value;
			}
		}

		/// <summary>
		/// Gets or sets the medium size.
		/// </summary>
		public string MediaSize
		{
			// Shown exactly as given; this form applies no unit or number formatting.
			get
			{
				return _sizeLabel.Text;
			}
			set
			{
				_sizeLabel.Text = value;
			}
		}

		/// <summary>
		/// Gets or sets the notes text.
		/// </summary>
		public string Notes
		{
			// The notes box is multiline, Enter inserts a line break, and typing stops at 256
			// characters.
			get
			{
				// Unlike the other properties, this can return something other than what the
				// caller set, because the user may edit the box before closing.
				return _notesTextBox.TextBoxArea.Text;
			}
			set
			{
				_notesTextBox.TextBoxArea.Text = value;
			}
		}
		#endregion //Properties
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components owns the grid bag layout, so disposing it here releases the layout with
			// the form.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			// Runs whether or not disposing is true, so the base form gets to release its
			// resources on both the Dispose and finalizer paths.
			base.Dispose( disposing );
		}

		/// <summary>
		/// Rows 0 to 4 pair a title in column 0 with a value spanning columns 1 to 3. Row 5 holds
		/// the help button, a stretching spacer, and OK and Cancel; the spacer's weight of 1 pushes
		/// both buttons to the right.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MediumPropertiesForm));
			this._mainGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._helpButton = new Caltavex.UI.Common.Controls.Basic.HelpButton();
			this._okButton = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this._cancelButton = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this._bottomPlaceHolder = new System.Windows.Forms.Panel();
			this._volumeTitle = new System.Windows.Forms.Label();
			this._volumeLabel = new System.Windows.Forms.Label();
			this._typeTitle = new System.Windows.Forms.Label();
			this._typeLabel = new System.Windows.Forms.Label();
			this._fingerPrintTitle = new System.Windows.Forms.Label();
			this._fingerPrintLabel = new System.Windows.Forms.Label();
			this._sizeTitle = new System.Windows.Forms.Label();
			this._sizeLabel = new System.Windows.Forms.Label();
			this._notesTitle = new System.Windows.Forms.Label();
			this._notesTextBox = new Xceed.Editors.WinTextBox();
			((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._notesTextBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _mainGridBagLayout
			// 
			this._mainGridBagLayout.BottomMargin = 10;
			this._mainGridBagLayout.ContainerControl = this;
			this._mainGridBagLayout.HorzFarMargin = 10;
			this._mainGridBagLayout.HorzNearMargin = 10;
			this._mainGridBagLayout.TopMargin = 10;
			this._mainGridBagLayout.SetConstraints(this._helpButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._helpButton.Disable = ((System.Drawing.Image)(resources.GetObject("_helpButton.Disable")));
			this._helpButton.Location = new System.Drawing.Point(10, 195);
			this._mainGridBagLayout.SetMinimumSize(this._helpButton, new System.Drawing.Size(26, 26));
			this._helpButton.MouseOver = ((System.Drawing.Image)(resources.GetObject("_helpButton.MouseOver")));
			this._helpButton.Name = "_helpButton";
			this._helpButton.Normal = ((System.Drawing.Image)(resources.GetObject("_helpButton.Normal")));
			this._mainGridBagLayout.SetPreferredSize(this._helpButton, new System.Drawing.Size(26, 26));
			this._helpButton.Pressed = false;
			this._helpButton.Selected = ((System.Drawing.Image)(resources.GetObject("_helpButton.Selected")));
			this._helpButton.Size = new System.Drawing.Size(26, 26);
			this._helpButton.TabIndex = 12;
			// 
			// _okButton
			// 
			this._mainGridBagLayout.SetConstraints(this._okButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 5, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.HGap = 15;
			this._okButton.Location = new System.Drawing.Point(157, 196);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new System.Drawing.Size(88, 23);
			this._okButton.TabIndex = 11;
			this._okButton.Text = "_okButton";
			this._okButton.UIStyle = Xceed.UI.UIStyle.VisualStudio;
			// 
			// _cancelButton
			// 
			this._mainGridBagLayout.SetConstraints(this._cancelButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 5, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.HGap = 15;
			this._cancelButton.Location = new System.Drawing.Point(250, 196);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(110, 23);
			this._cancelButton.TabIndex = 10;
			this._cancelButton.Text = "_cancelButton";
			this._cancelButton.UIStyle = Xceed.UI.UIStyle.VisualStudio;
			// 
			// _bottomPlaceHolder
			// 
			this._mainGridBagLayout.SetConstraints(this._bottomPlaceHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 5, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._bottomPlaceHolder.Location = new System.Drawing.Point(90, 203);
			this._mainGridBagLayout.SetMinimumSize(this._bottomPlaceHolder, new System.Drawing.Size(200, 10));
			this._bottomPlaceHolder.Name = "_bottomPlaceHolder";
			this._mainGridBagLayout.SetPreferredSize(this._bottomPlaceHolder, new System.Drawing.Size(200, 10));
			this._bottomPlaceHolder.Size = new System.Drawing.Size(67, 10);
			this._bottomPlaceHolder.TabIndex = 13;
			// 
			// _volumeTitle
			// 
			this._volumeTitle.AutoSize = true;
			this._mainGridBagLayout.SetConstraints(this._volumeTitle, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this._volumeTitle.Location = new System.Drawing.Point(10, 10);
			this._volumeTitle.Name = "_volumeTitle";
			this._volumeTitle.Size = new System.Drawing.Size(67, 13);
			this._volumeTitle.TabIndex = 0;
			this._volumeTitle.Text = "_volumeTitle";
			// 
			// _volumeLabel
			// 
			this._volumeLabel.AutoSize = true;
			this._mainGridBagLayout.SetConstraints(this._volumeLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 10), 0, 0, false));
			this._volumeLabel.Location = new System.Drawing.Point(100, 10);
			this._volumeLabel.Name = "_volumeLabel";
			this._volumeLabel.Size = new System.Drawing.Size(73, 13);
			this._volumeLabel.TabIndex = 1;
			this._volumeLabel.Text = "_volumeLabel";
			// 
			// _typeTitle
			// 
			this._typeTitle.AutoSize = true;
			this._mainGridBagLayout.SetConstraints(this._typeTitle, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this._typeTitle.Location = new System.Drawing.Point(10, 33);
			this._typeTitle.Name = "_typeTitle";
			this._typeTitle.Size = new System.Drawing.Size(53, 13);
			this._typeTitle.TabIndex = 2;
			this._typeTitle.Text = "_typeTitle";
			// 
			// _typeLabel
			// 
			this._typeLabel.AutoSize = true;
			this._mainGridBagLayout.SetConstraints(this._typeLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 10), 0, 0, false));
			this._typeLabel.Location = new System.Drawing.Point(100, 33);
			this._typeLabel.Name = "_typeLabel";
			this._typeLabel.Size = new System.Drawing.Size(59, 13);
			this._typeLabel.TabIndex = 3;
			this._typeLabel.Text = "_typeLabel";
			// 
			// _fingerPrintTitle
			// 
			this._fingerPrintTitle.AutoSize = true;
			this._mainGridBagLayout.SetConstraints(this._fingerPrintTitle, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this._fingerPrintTitle.Location = new System.Drawing.Point(10, 56);
			this._fingerPrintTitle.Name = "_fingerPrintTitle";
			this._fingerPrintTitle.Size = new System.Drawing.Size(80, 13);
			this._fingerPrintTitle.TabIndex = 4;
			this._fingerPrintTitle.Text = "_fingerPrintTitle";
			// 
			// _fingerPrintLabel
			// 
			this._fingerPrintLabel.AutoSize = true;
			this._mainGridBagLayout.SetConstraints(this._fingerPrintLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 10), 0, 0, false));
			this._fingerPrintLabel.Location = new System.Drawing.Point(100, 56);
			this._fingerPrintLabel.Name = "_fingerPrintLabel";
			this._fingerPrintLabel.Size = new System.Drawing.Size(86, 13);
			this._fingerPrintLabel.TabIndex = 5;
			this._fingerPrintLabel.Text = "_fingerPrintLabel";
			// 
			// _sizeTitle
			// 
			this._sizeTitle.AutoSize = true;
			this._mainGridBagLayout.SetConstraints(this._sizeTitle, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this._sizeTitle.Location = new System.Drawing.Point(10, 79);
			this._sizeTitle.Name = "_sizeTitle";
			this._sizeTitle.Size = new System.Drawing.Size(51, 13);
			this._sizeTitle.TabIndex = 6;
			this._sizeTitle.Text = "_sizeTitle";
			// 
			// _sizeLabel
			// 
			this._sizeLabel.AutoSize = true;
			this._mainGridBagLayout.SetConstraints(this._sizeLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 10), 0, 0, false));
			this._sizeLabel.Location = new System.Drawing.Point(100, 79);
			this._sizeLabel.Name = "_sizeLabel";
			this._sizeLabel.Size = new System.Drawing.Size(57, 13);
			this._sizeLabel.TabIndex = 7;
			this._sizeLabel.Text = "_sizeLabel";
			// 
			// _notesTitle
			// 
			this._notesTitle.AutoSize = true;
			this._mainGridBagLayout.SetConstraints(this._notesTitle, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this._notesTitle.Location = new System.Drawing.Point(10, 102);
			this._notesTitle.Name = "_notesTitle";
			this._notesTitle.Size = new System.Drawing.Size(59, 13);
			this._notesTitle.TabIndex = 8;
			this._notesTitle.Text = "_notesTitle";
			// 
			// _notesTextBox
			// 
			this._mainGridBagLayout.SetConstraints(this._notesTextBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 3, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 10), 0, 0, false));
			this._notesTextBox.DropDownButton = null;
			this._notesTextBox.Location = new System.Drawing.Point(100, 102);
			this._mainGridBagLayout.SetMinimumSize(this._notesTextBox, new System.Drawing.Size(63, 20));
			this._notesTextBox.Name = "_notesTextBox";
			this._mainGridBagLayout.SetPreferredSize(this._notesTextBox, new System.Drawing.Size(63, 20));
			this._notesTextBox.Size = new System.Drawing.Size(260, 83);
			this._notesTextBox.TabIndex = 9;
			this._notesTextBox.TabStop = true;
			this._notesTextBox.TextBoxArea.AcceptsReturn = true;
			this._notesTextBox.TextBoxArea.MaxLength = 256;
			this._notesTextBox.TextBoxArea.Multiline = true;
			this._notesTextBox.TextBoxArea.Name = "";
			this._notesTextBox.TextBoxArea.RawText = "_notesTextBox";
			this._notesTextBox.TextBoxArea.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this._notesTextBox.TextBoxArea.TabIndex = 0;
			this._notesTextBox.UIStyle = Xceed.UI.UIStyle.VisualStudio;
			// 
			// MediumPropertiesForm
			// 
			this.AcceptButton = this._okButton;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this._cancelButton;
			this.ClientSize = new System.Drawing.Size(370, 231);
			this.Controls.Add(this._notesTextBox);
			this.Controls.Add(this._notesTitle);
			this.Controls.Add(this._sizeLabel);
			this.Controls.Add(this._sizeTitle);
			this.Controls.Add(this._fingerPrintLabel);
			this.Controls.Add(this._fingerPrintTitle);
			this.Controls.Add(this._typeLabel);
			this.Controls.Add(this._typeTitle);
			this.Controls.Add(this._volumeLabel);
			this.Controls.Add(this._volumeTitle);
			this.Controls.Add(this._bottomPlaceHolder);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._helpButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MediumPropertiesForm";
			this.ShowInTaskbar = false;
			this.Text = "MediumPropertiesForm";
			((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._notesTextBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
