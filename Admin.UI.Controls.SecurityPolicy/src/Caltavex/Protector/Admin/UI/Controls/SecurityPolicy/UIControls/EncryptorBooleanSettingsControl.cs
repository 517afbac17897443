/*
 * Edits one boolean security setting as a choice between two radio buttons, each paired with a
 * clickable description label, beneath a bold title bar and above a note with a help link, all
 * arranged by a GridBagLayout. The value lives only in the radio buttons' Checked states, and
 * every path that changes them keeps the two opposite. Of the pair, only rdTrue_ reports changes
 * outward, as ValueChanged. Setters for texts, link visibility and indentation, as well as font
 * and resize events, end in UpdateLayout_, which lays the children out and then sets the control's
 * size to the layout's minimum plus margins.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using System.Xml.XPath;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.Protector.Admin.UI.Controls.SecurityPolicy.UIControls
{
	public class EncryptorBooleanSettingsControl : System.Windows.Forms.UserControl, IProvideLayoutInformation
	{
		public event EventHandler ValueChanged;
		static readonly int DefaultRBIndentation_ = 12;

		private Font boldFont_;
		private IContainer components;
		private LayoutRadioButton rdTrue_;
		private GridBagLayout layoutMgr_;
		private LayoutRadioButton rdFalse_;
		private BorderedLayoutLabel title_;
		private AutoSizeLabel trueDescription_;
		private AutoSizeLabel controlNote_;
		private AutoSizeLabel falseDescription_;
		private LayoutPanel vPlaceholder_;
		private HelpLink lnkNoteLink_;
		/// <summary>
		/// Left inset for the buttons, note and link: 12 when Indent is true, otherwise 0.
		/// </summary>
		private int intentation_ = DefaultRBIndentation_;

		public EncryptorBooleanSettingsControl()
        {
			InitializeComponent();
			// The title's bold font is built from the control's own Font, and OnFontChanged
			// rebuilds it the same way.
			boldFont_ = new Font(Font, FontStyle.Bold);
			title_.Font = boldFont_;
			// Writes the 12-pixel left inset into the grid constraints of the buttons, note and
			// link, and runs the first layout pass.
			Indent = true;
        }

		/// <summary>
		/// Texts are assigned to the labels directly so that layout runs once at the end. Setting
		/// Value first can raise ValueChanged if the value differs.
		/// </summary>
		public void Init(bool value, string trueDescription, string falseDescription, string noteText, string noteLinkText, string title)
		{
			Value = value;
			trueDescription_.Text = trueDescription;
			falseDescription_.Text = falseDescription;
			controlNote_.Text = noteText;
			lnkNoteLink_.Text = noteLinkText;
			title_.Caption = title;
			trueDescription_.ForeColor = System.Drawing.Color.Black;
			UpdateLayout_();
		}

		public string GetLocalizedGlobalDescription(bool val)
		{
			// For example, passing false returns whatever text falseDescription_ shows at that
			// moment.
			return val ? TrueDescription : FalseDescription;
		}

		public int RadioTextWidth
		{
			get
			{
				// Only the true label is read, because the setter gives both labels the same
				// width.
				return trueDescription_.Width;
			}
			set
			{
				trueDescription_.Width = value;
				falseDescription_.Width = value;
			}
		}

		public string TrueDescription
		{
			get
			{
				return trueDescription_.Text;
			}			
			set
			{
				trueDescription_.Text = value;
				UpdateLayout_();
			}
		}

		public string FalseDescription
		{
			get
			{
				return falseDescription_.Text;
			}
			set
			{
				falseDescription_.Text = value;
				UpdateLayout_();
			}
		}

		public string Note
		{
			get
			{
				return controlNote_.Text;
			}
			set
			{
				controlNote_.Text = value;
				UpdateLayout_();
			}
		}

		public string NoteLinkText
		{
			get
			{
				return lnkNoteLink_.Text;
			}
			set
			{
				lnkNoteLink_.Text = value;
				UpdateLayout_();
			}
		}

		[Browsable(true),
		Description("Gets or sets a value that tells if the link label is visible"),
		Category("Appearance")]
		public bool ShowLink
		{
			get
			{
				return lnkNoteLink_.Visible;
			}
			set
			{
				lnkNoteLink_.Visible = value;
				UpdateLayout_();
			}
		}


		public bool Value
		{
			get
			{
				// The value is read from rdTrue_ alone, so an unchecked rdTrue_ means false.
				return rdTrue_.Checked;
			}
			set
			{
				// Both buttons are assigned, so the pair ends up opposite whatever state it was in
				// before.
				rdTrue_.Checked = value;
				rdFalse_.Checked = !value;
			}
		}

		public bool ShowTitle
		{
			get
			{
				return title_.Visible;
			}
			set
			{
				// Unlike the other setters, this one does not call UpdateLayout_, so the control
				// keeps its size until the next layout-triggering change.
				title_.Visible = value;
			}
		}

		/// <summary>
		/// Reports true only when the indentation equals the default of 12.
		/// </summary>
		public bool Indent
		{
			get
			{
                return intentation_ == DefaultRBIndentation_;
            }
			set
			{
                // For example, setting false stores 0, so the getter then returns false.
                intentation_ = value ? DefaultRBIndentation_ : 0;
                SetIndentation_(rdTrue_);
				SetIndentation_(rdFalse_);
				SetIndentation_(lnkNoteLink_);
				SetIndentation_(controlNote_);
				UpdateLayout_();
			}
        }

        public string HelpTopic
        {
            set
            {
                lnkNoteLink_.HelpTopic = value;
            }
        }

		/// <summary>
		/// Flips both buttons explicitly so they always stay opposite. Only rdTrue_ raises
		/// radio_CheckedChanged, so each flip yields one ValueChanged.
		/// </summary>
		private void clickRadioButton_()
		{
			rdFalse_.Checked = !rdFalse_.Checked;
			// Example: with rdTrue_ checked, the first line checks rdFalse_, and this line then
			// unchecks rdTrue_ from the new value of rdFalse_.
			rdTrue_.Checked = !rdFalse_.Checked;
		}

		/// <summary>
		/// Layout must run before MinimumSize is read, or the size reflects stale text. The control
		/// always shrinks or grows to its minimum size.
		/// </summary>
		private void UpdateLayout_()
		{
			PerformLayout();
			// The cast is needed because MinimumSize is implemented explicitly; without it, the
			// inherited Control.MinimumSize would be read.
			Size = (Size)((IProvideLayoutInformation)this).MinimumSize;
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			// The font is null if a font change arrives before the constructor creates it.
			if (boldFont_ != null)
				boldFont_.Dispose();
			// The old bold font has already been disposed, so title_ must get the new one before
			// it paints again.
			boldFont_ = new Font(Font, FontStyle.Bold);
			title_.Font = boldFont_;
			UpdateLayout_();
		}

		/// <summary>
		/// Both descriptions are reset to 270 on every resize, so a width set through
		/// RadioTextWidth lasts only until the next resize. Setting Size in UpdateLayout_ raises
		/// Resize again only when the size actually changes.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// The preferred sizes drive the grid's column width, and the Width assignments below
			// resize the labels themselves.
			layoutMgr_.SetPreferredSize(trueDescription_, new Size(270, 14));
			layoutMgr_.SetPreferredSize(falseDescription_, new Size(270, 14));
			trueDescription_.Width = 270;
			falseDescription_.Width = 270;
			UpdateLayout_();
		}

		/// <summary>
		/// Clicking a label selects its button, and the guard stops a click on the already selected
		/// choice from flipping it.
		/// </summary>
		private void trueDescription_Click_(object sender, EventArgs e)
		{
			if (!rdTrue_.Checked)
				clickRadioButton_();
		}

		private void falseDescription_Click_(object sender, EventArgs e)
		{
			if (!rdFalse_.Checked)
				clickRadioButton_();
		}

		/// <summary>
		/// Wired to rdTrue_ only. Because rdFalse_ is always its opposite, handling one button is
		/// enough, and listeners are not notified twice.
		/// </summary>
		private void radio_CheckedChanged(object sender, EventArgs e)
		{
			if (ValueChanged != null)
				ValueChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Only the left inset is replaced. The designer's top, right and bottom insets are kept,
		/// and the constraints are written back so the change takes effect.
		/// </summary>
		private void SetIndentation_(Control control)
		{
			GridBagConstraints constraints = layoutMgr_.GetConstraints(control);
			Insets insets = constraints.Insets;
            insets.Left = intentation_;
            constraints.Insets = insets;
			layoutMgr_.SetConstraints(control, constraints);
		}

		#region Implementation of IProvideLayoutInformation

		Size IProvideLayoutInformation.MinimumSize
		{
			get
			{
				// The grid's minimum is padded by the manager's margins, e.g. margins of 4 and 4
				// around a layout height of 100 give 108.
				int height = layoutMgr_.TopMargin + layoutMgr_.BottomMargin + layoutMgr_.MinimumLayoutSize().Height;
				int width = layoutMgr_.HorzNearMargin + layoutMgr_.HorzFarMargin + layoutMgr_.MinimumLayoutSize().Width;
				return new Size(width, height);
			}
		}

		System.Drawing.Size IProvideLayoutInformation.PreferredSize
		{
			get
			{
				int height = layoutMgr_.TopMargin + layoutMgr_.BottomMargin + layoutMgr_.PreferredLayoutSize().Height;
				// Built the same way as MinimumSize but from the preferred layout; UpdateLayout_
				// does not use it.
				int width = layoutMgr_.HorzNearMargin + layoutMgr_.HorzFarMargin + layoutMgr_.PreferredLayoutSize().Width;
				return new Size(width, height);
			}
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			// layoutMgr_ was created with components as its container, so disposing components
			// disposes it too.
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets up the grid: the title in row 0; the true and false buttons in rows 1 and 2 of
		/// column 0, with their labels in column 1; the note in row 3; the link in row 4; and a
		/// placeholder in row 5 whose weight of 1 and fill of Both take up all extra space, so the
		/// content stays at the top. rdTrue_ starts out checked.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			rdTrue_ = new LayoutRadioButton();
			layoutMgr_ = new GridBagLayout(components);
			rdFalse_ = new LayoutRadioButton();
			lnkNoteLink_ = new HelpLink();
			controlNote_ = new AutoSizeLabel();
			vPlaceholder_ = new LayoutPanel();
			falseDescription_ = new AutoSizeLabel();
			trueDescription_ = new AutoSizeLabel();
			title_ = new BorderedLayoutLabel();
			((ISupportInitialize)layoutMgr_).BeginInit();
			SuspendLayout();
			// 
			// rdTrue_
			// 
			rdTrue_.AutoSize = true;
			rdTrue_.Checked = true;
			layoutMgr_.SetConstraints(rdTrue_, new GridBagConstraints(0, 1, 1, 1, 0d, 0d, AnchorTypes.West, FillType.None, new Insets(12, 7, 0, 0), 0, 0, false));
			rdTrue_.Location = new Point(12, 27);
			rdTrue_.Name = "_rdTrue";
			rdTrue_.Size = new Size(15, 17);
			rdTrue_.TabIndex = 0;
			rdTrue_.TabStop = true;
			rdTrue_.UseVisualStyleBackColor = true;
			rdTrue_.CheckedChanged += new EventHandler(radio_CheckedChanged);
			// 
			// layoutMgr_
			// 
			layoutMgr_.ContainerControl = this;
			// 
			// rdFalse_
			// 
			rdFalse_.AutoSize = true;
			layoutMgr_.SetConstraints(rdFalse_, new GridBagConstraints(0, 2, 1, 1, 0d, 0d, AnchorTypes.West, FillType.None, new Insets(12, 5, 0, 0), 0, 0, false));
			rdFalse_.Location = new Point(12, 49);
			rdFalse_.Name = "_rdFalse";
			rdFalse_.Size = new Size(15, 17);
			rdFalse_.TabIndex = 1;
			rdFalse_.TabStop = true;
			rdFalse_.UseVisualStyleBackColor = true;
			// 
			// lnkNoteLink_
			// 
			layoutMgr_.SetConstraints(lnkNoteLink_, new GridBagConstraints(0, 4, 2, 1, 0d, 0d, AnchorTypes.West, FillType.Horizontal, new Insets(8, 5, 0, 0), 0, 0, false));
			lnkNoteLink_.Location = new Point(8, 90);
			layoutMgr_.SetMinimumSize(lnkNoteLink_, new Size(55, 13));
			lnkNoteLink_.Name = "_lnkNoteLink";
			layoutMgr_.SetPreferredSize(lnkNoteLink_, new Size(55, 13));
			lnkNoteLink_.Size = new Size(611, 13);
			lnkNoteLink_.TabIndex = 11;
			lnkNoteLink_.TabStop = true;
			lnkNoteLink_.Text = "linkLabel1";
			// 
			// controlNote_
			// 
			layoutMgr_.SetConstraints(controlNote_, new GridBagConstraints(0, 3, 2, 1, 0d, 0d, AnchorTypes.West, FillType.Horizontal, new Insets(8, 5, 0, 0), 0, 0, false));
			controlNote_.Location = new Point(8, 71);
			layoutMgr_.SetMinimumSize(controlNote_, new Size(611, 14));
			controlNote_.Name = "_controlNote";
			layoutMgr_.SetPreferredSize(controlNote_, new Size(611, 14));
			controlNote_.Size = new Size(611, 14);
			controlNote_.TabIndex = 7;
			controlNote_.Text = "_controlNote";
			controlNote_.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// vPlaceholder_
			// 
			layoutMgr_.SetConstraints(vPlaceholder_, new GridBagConstraints(0, 5, 2, 1, 1d, 1d, AnchorTypes.West, FillType.Both, new Insets(0, 0, 0, 0), 0, 0, false));
			vPlaceholder_.Location = new Point(0, 103);
			layoutMgr_.SetMinimumSize(vPlaceholder_, new Size(619, 8));
			vPlaceholder_.Name = "_vPlaceholder";
			vPlaceholder_.PreferredSize = new Size(619, 8);
			layoutMgr_.SetPreferredSize(vPlaceholder_, new Size(619, 8));
			vPlaceholder_.Size = new Size(619, 8);
			vPlaceholder_.TabIndex = 8;
			// 
			// falseDescription_
			// 
			layoutMgr_.SetConstraints(falseDescription_, new GridBagConstraints(1, 2, 1, 1, 0d, 0d, AnchorTypes.West, FillType.Horizontal, new Insets(0, 5, 0, 0), 0, 0, false));
			falseDescription_.Location = new Point(27, 50);
			falseDescription_.Name = "_falseDescription";
			falseDescription_.Size = new Size(592, 14);
			falseDescription_.TabIndex = 6;
			falseDescription_.Text = "_falseDescription";
			falseDescription_.TextAlign = ContentAlignment.MiddleLeft;
			falseDescription_.Click += new EventHandler(falseDescription_Click_);
			// 
			// trueDescription_
			// 
			layoutMgr_.SetConstraints(trueDescription_, new GridBagConstraints(1, 1, 1, 1, 0d, 0d, AnchorTypes.West, FillType.Horizontal, new Insets(0, 5, 0, 0), 0, 0, false));
			trueDescription_.Location = new Point(27, 27);
			trueDescription_.Name = "_trueDescription";
			trueDescription_.Size = new Size(592, 14);
			trueDescription_.TabIndex = 5;
			trueDescription_.Text = "_trueDescription";
			trueDescription_.TextAlign = ContentAlignment.MiddleLeft;
			trueDescription_.Click += new EventHandler(trueDescription_Click_);
			// 
			// title_
			// 
			title_.BackColor = Color.FromArgb(135, 136, 138);
			title_.Caption = "Title";
			layoutMgr_.SetConstraints(title_, new GridBagConstraints(0, 0, 4, 1, 0d, 0d, AnchorTypes.West, FillType.Horizontal, new Insets(0, 0, 0, 0), 0, 0, false));
			title_.Font = new Font("Verdana", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			title_.ForeColor = Color.White;
			title_.IsMostLeftLabel = true;
			title_.Location = new Point(0, 0);
			title_.ManualModeMinSize = new Size(50, 20);
			title_.ManualModePrefSize = new Size(50, 20);
			layoutMgr_.SetMinimumSize(title_, new Size(50, 20));
			title_.Name = "_title";
			title_.NorthLineVisible = true;
			layoutMgr_.SetPreferredSize(title_, new Size(50, 20));
			title_.Size = new Size(619, 20);
			title_.SouthLineVisible = true;
			title_.TabIndex = 4;
			title_.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// EncryptorBooleanSettingsControl
			// 
			AutoScaleMode = AutoScaleMode.None;
			Controls.Add(lnkNoteLink_);
			Controls.Add(controlNote_);
			Controls.Add(vPlaceholder_);
			Controls.Add(falseDescription_);
			Controls.Add(trueDescription_);
			Controls.Add(title_);
			Controls.Add(rdFalse_);
			Controls.Add(rdTrue_);
			Name = "EncryptorBooleanSettingsControl";
			Size = new Size(619, 111);
			((ISupportInitialize)layoutMgr_).EndInit();
			ResumeLayout(false);
		}
	}
}
