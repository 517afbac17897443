/*
 * Represents one answer-option row: a parent subscribes to RemoveClicked and InputTextChanged, and
 * sets the label, link and input text through wrapper properties. Typing reaches
 * TextBoxArea_TextChanged, which trims the text and then forwards the final value. The grid-bag
 * layout puts the label in column 0, the input in column 1 (the only cell with horizontal weight,
 * so it takes all spare width) and the link in column 2, and reports its sizes to containers
 * through IProvideLayoutInformation.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages {
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	
	using Syncfusion.Windows.Forms.Tools;
	using Xceed.Editors;
	using Xceed.UI;
	
	using Caltavex.UI.Common.Controls.Layout;

	/// <summary>
	/// One editable answer-option row: a label, a text box capped at 400 characters and a Remove
	/// link.
	/// </summary>
	public class OptionEditor : System.Windows.Forms.UserControl, IProvideLayoutInformation
	{
		/// <summary>
		/// Option Editor.
		/// </summary>
		public OptionEditor() {
			// This constructor does not subscribe to TextChanged, so here the text is neither
			// trimmed nor reported through InputTextChanged.
			InitializeComponent();
		}

        public OptionEditor(int index) {
            InitializeComponent();				/// User must also initialize Strings after calling this constructor
			_index = index;						/// Saved so option values can be sorted in order
			txtInput.TextBoxArea.TextChanged += new EventHandler(TextBoxArea_TextChanged);
		}

		public event LinkLabelLinkClickedEventHandler RemoveClicked;

		public event OptionTextChangedEventHandler InputTextChanged;

		public string InputText {
			get {
				return txtInput.TextBoxArea.Text;
			}
			set {
				txtInput.TextBoxArea.Text = value;
			}
		}

		public string OptionLabelText {
			get {
				return lblOption.Text;
			}
			set {
				lblOption.Text = value;
			}
		}

		public string RemoveLinkText {
			get {
				return lnkRemove.Text;
			}
			set {
				lnkRemove.Text = value;
			}
		}

		public bool RemoveEnabled {
			get {
				return lnkRemove.Enabled;
			}
			set {
				lnkRemove.Enabled = value;
			}
		}

		/// <summary>
		/// Used by callers to order option values; the control itself never changes it.
		/// </summary>
		public int Index {
			get {
				return _index;
			}
			set {
				_index = value;
			}
		}

		/// <summary>
		/// Both sizes are computed by the grid-bag layout from the current child sizes and insets,
		/// so they change when the label or link text changes.
		/// </summary>
		Size IProvideLayoutInformation.MinimumSize {
			get {
				return gridBagLayout.MinimumLayoutSize();
			}
		}

		Size IProvideLayoutInformation.PreferredSize {
			get {
				return gridBagLayout.PreferredLayoutSize();
			}
		}

		/// <summary>
		/// Passes this editor as sender, so a single handler can tell which row to remove.
		/// </summary>
		private void lnkRemove_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			if (RemoveClicked != null) {
				RemoveClicked(this, e);
			}
		}

		private void TextBoxArea_TextChanged(object sender, EventArgs e) {
			String txt = txtInput.TextBoxArea.Text;

			// Pasting 450 characters keeps the first 400. Assigning Text raises TextChanged again,
			// so listeners can receive InputTextChanged twice with the truncated text.
			if (txt.Length > _MAX_TEXT_LENGTH) {
				txtInput.TextBoxArea.Text = txt.Substring(0, _MAX_TEXT_LENGTH);
			}

			if (InputTextChanged != null) {
				InputTextChanged(this, txtInput.TextBoxArea.Text);
			}
		}

		protected override void Dispose(bool disposing) {
			// The grid-bag layout was created in components, so it is disposed here with the
			// container.
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
			gridBagLayout = new GridBagLayout(components);
			lblOption = new LayoutLabel();
			lnkRemove = new LinkLabel();
			txtInput = new WinTextBox();
			((System.ComponentModel.ISupportInitialize)gridBagLayout).BeginInit();
			((System.ComponentModel.ISupportInitialize)txtInput).BeginInit();
			this.SuspendLayout();
			// 
			// gridBagLayout
			// 
			gridBagLayout.ContainerControl = this;
			// 
			// lblOption
			// 
			lblOption.AutoSize = true;
			lblOption.BackColor = SystemColors.Control;
			gridBagLayout.SetConstraints(lblOption, new GridBagConstraints(0, 0, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(0, 0, 30, 0), 0, 0, false));
			lblOption.Location = new Point(0, 10);
			lblOption.Name = "lblOption";
			lblOption.Size = new Size(51, 13);
			lblOption.TabIndex = 0;
			lblOption.Text = "Option X:";
			// 
			// lnkRemove
			// 
			lnkRemove.AutoSize = true;
			lnkRemove.BackColor = SystemColors.Control;
			gridBagLayout.SetConstraints(lnkRemove, new GridBagConstraints(2, 0, 1, 1, 0, 0, AnchorTypes.East, FillType.None, new Insets(0, 5, 0, 5), 0, 0, false));
			lnkRemove.Location = new Point(406, 10);
			lnkRemove.Name = "lnkRemove";
			lnkRemove.Size = new Size(47, 13);
			lnkRemove.TabIndex = 2;
			lnkRemove.TabStop = true;
			lnkRemove.Text = "Remove";
			lnkRemove.VisitedLinkColor = Color.Blue;
			lnkRemove.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkRemove_LinkClicked);
			// 
			// txtInput
			// 
			gridBagLayout.SetConstraints(txtInput, new GridBagConstraints(1, 0, 1, 1, 1, 0, AnchorTypes.Center, FillType.Horizontal, new Insets(0, 0, 5, 0), 0, 0, false));
			txtInput.DropDownButton = null;
			txtInput.Location = new Point(81, 6);
			txtInput.Name = "txtInput";
			txtInput.Size = new Size(320, 20);
			txtInput.TabIndex = 3;
			txtInput.TextBoxArea.Name = "";
			txtInput.TextBoxArea.TabIndex = 0;
			txtInput.UIStyle = UIStyle.System;
			// 
			// OptionEditor
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(txtInput);
			this.Controls.Add(lnkRemove);
			this.Controls.Add(lblOption);
			this.Name = "OptionEditor";
			this.Size = new Size(453, 33);
			((System.ComponentModel.ISupportInitialize)gridBagLayout).EndInit();
			((System.ComponentModel.ISupportInitialize)txtInput).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// The text argument is read after trimming, so it is never longer than 400 characters.
		/// </summary>
		public delegate void OptionTextChangedEventHandler(OptionEditor sender, string text);

		/// <summary>
		/// Upper limit on option text length, enforced in TextBoxArea_TextChanged.
		/// </summary>
		private const int _MAX_TEXT_LENGTH = 400;
        private int _index = 0;

		private System.ComponentModel.IContainer components;
		private GridBagLayout gridBagLayout;
		private LayoutLabel lblOption;
		private LinkLabel lnkRemove;
		private WinTextBox txtInput;
	}
}
