/*
 * Shows one of four challenge statuses (Empty, Valid, Invalid, Partial) as a picture and a label
 * whose text and color depend on that status. Each status keeps its own image, text and color in
 * fields. Assigning Status runs SetImage, SetText and SetColor to copy the matching set onto the
 * picture box and label, then raises StatusChanged. Each per-status setter also writes its value
 * straight to the visible child when that status is the current one, so editing the shown status
 * takes effect at once. A grid bag layout puts the picture in column 0 and the label in column 1,
 * and its sizes are reported through IProvideLayoutInformation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Caltavex.UI.Common.Controls.Layout;

namespace Caltavex.Protector.Admin.App.UI.Controls
{
	/// <summary>
	/// Displays an image and a text that reflect the current challenge status.
	/// </summary>
	public class ChallengeStatusSummaryControl : UserControl, Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation
	{
		#region Private Members Definition
		/// <summary>
		/// All four defaults are bitmaps of the same system information icon. Being static
		/// readonly, each one is a single Image object shared by every instance of the control.
		/// </summary>
		public static readonly Image DefaultValidStatusImage = System.Drawing.SystemIcons.Information.ToBitmap();
		public static readonly Image DefaultPartialStatusImage = System.Drawing.SystemIcons.Information.ToBitmap();
		public static readonly Image DefaultInvalidStatusImage = System.Drawing.SystemIcons.Information.ToBitmap();
		public static readonly Image DefaultEmptyStatusImage = System.Drawing.SystemIcons.Information.ToBitmap();

		/// <summary>
		/// Until the constructor's final step this holds the enum's default value. Each per-status
		/// setter compares against it to decide whether to touch the visible child.
		/// </summary>
		private ChallengeStatus _status;

		private Color _partialStatusColor;
		private Color _invalidStatusColor;
		private Color _validStatusColor;
		private Color _emptyStatusColor;

		private string _invalidStatusText;
		private string _partialStatusText;
		private string _validStatusText;
		private string _emptyStatusText;

        private Image _validStatusImage;
        private Image _partialStatusImage;
        private Image _invalidStatusImage;
        private Image _emptyStatusImage; 

		#endregion

		#region ChallengeStatusChanged event.
		/// <summary>
		/// Raised on every assignment to Status, including one that repeats the current value.
		/// </summary>
		public event EventHandler StatusChanged;
		#endregion

		#region Constructor/Designer codes.

		private System.ComponentModel.IContainer components;

		private Syncfusion.Windows.Forms.Tools.GridBagLayout _controlLayout;
		private AutoSizeLabel _statusLabel;
		private System.Windows.Forms.PictureBox _statusPictureBox;

		/// <summary>
		/// InitializeComponent must run first: the defaults below read _statusLabel.ForeColor, and
		/// every setter may write to _statusLabel or _statusPictureBox, which would be null before
		/// it.
		/// </summary>
		public ChallengeStatusSummaryControl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			//
			// Set default values for the challenge text parameters!
			//

			PartialStatusTextColor = _statusLabel.ForeColor;
			// Each status starts with the label's initial fore color, an empty text and its shared
			// default image.
			PartialStatusText = string.Empty;
			PartialStatusImage = DefaultPartialStatusImage;

			InvalidStatusTextColor = _statusLabel.ForeColor;
			InvalidStatusText = string.Empty;
			InvalidStatusImage = DefaultInvalidStatusImage;

			ValidStatusTextColor = _statusLabel.ForeColor;
			ValidStatusText = string.Empty;
			ValidStatusImage = DefaultValidStatusImage;

			EmptyStatusTextColor = _statusLabel.ForeColor;
			EmptyStatusText = string.Empty;
			EmptyStatusImage = DefaultEmptyStatusImage;

			// Assigned last so the picture and label show the Empty settings, whichever per-status
			// setter happened to match the field's default earlier. This also replaces the
			// placeholder text "_statusLabel" with an empty string and raises StatusChanged once.
			Status = ChallengeStatus.Empty;
		}
		#endregion

		#region Public properties definition
		/// <summary>
		/// Gets or sets the challenge status.
		/// </summary>
		/// <value>The challenge status.</value>
		public ChallengeStatus Status
		{
			get
			{
				return _status;
			}

			// There is no equality check, so assigning the same status re-applies all three
			// settings and still fires the event. The image, text and color are updated before the
			// event, so handlers see the control already showing the new status.
			set
			{
				//
				// Set the challenge status!
				//
				_status = value;

				//
				// Change the image accordingly
				//
				SetImage();

				//
				// Change the text accordingly!
				//
				SetText();

				//
				// Change the color accordingly!
				//
				SetColor();

				//
				// Fire the event that the challenge status has changed!
				//
				if (StatusChanged != null)
				{
					StatusChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Hidden from designer serialization, so none of these per-status values are written into
		/// a form's designer code. They must be assigned in code at run time.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image ValidStatusImage
        {
            get
            {
                return _validStatusImage;
            }

            set
            {
                // A null image is stored as is. If this status is current, the picture box then
                // shows nothing.
                _validStatusImage = value;
                if (ChallengeStatus.Valid == Status)
                {
                    _statusPictureBox.Image = _validStatusImage;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image PartialStatusImage
        {
            get
            {
                return _partialStatusImage;
            }

            set
            {
                _partialStatusImage = value;
                if (ChallengeStatus.Partial == Status)
                {
                    _statusPictureBox.Image = _partialStatusImage;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image InvalidStatusImage
        {
            get
            {
                return _invalidStatusImage;
            }

            set
            {
                _invalidStatusImage = value;
                if (ChallengeStatus.Invalid == Status)
                {
                    _statusPictureBox.Image = _invalidStatusImage;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image EmptyStatusImage
        {
            get
            {
                return _emptyStatusImage;
            }

            set
            {
                _emptyStatusImage = value;
                if (ChallengeStatus.Empty == Status)
                {
                    _statusPictureBox.Image = _emptyStatusImage;
                }
            }
        }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string InvalidStatusText
		{
			get
			{
				return _invalidStatusText;
			}

			set
			{
				// Null is turned into an empty string, so the getter returns null only if it is
				// read before this setter has ever run.
				if (value == null)
				{
					value = string.Empty;
				}

				_invalidStatusText = value;

				//
				// Update string if needed!
				//
				if (ChallengeStatus.Invalid == Status)
				{
					_statusLabel.Text = _invalidStatusText;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ValidStatusText
		{
			get
			{
				return _validStatusText;
			}

			set
			{
				if (value == null)
				{
					value = string.Empty;
				}

				_validStatusText = value;

				//
				// Update string if needed!
				//
				if (ChallengeStatus.Valid == Status)
				{
					_statusLabel.Text = _validStatusText;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string PartialStatusText
		{
			get
			{
				return _partialStatusText;
			}

			set
			{
				if (value == null)
				{
					value = string.Empty;
				}

				_partialStatusText = value;

				//
				// Update string if needed!
				//
				if (ChallengeStatus.Partial == Status)
				{
					_statusLabel.Text = _partialStatusText;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string EmptyStatusText
		{
			get
			{
				return _emptyStatusText;
			}

			set
			{
				if (value == null)
				{
					value = string.Empty;
				}

				_emptyStatusText = value;

				//
				// Update string if needed!
				//
				if (ChallengeStatus.Empty == Status)
				{
					_statusLabel.Text = _emptyStatusText;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color EmptyStatusTextColor
		{
			get
			{
				return _emptyStatusColor;
			}

			set
			{
				// Colors are stored without checks. Color.Empty is passed to the label unchanged
				// when this status is current.
				_emptyStatusColor = value;

				//
				// Update color string if needed!
				//
				if (ChallengeStatus.Empty == Status)
				{
					_statusLabel.ForeColor = _emptyStatusColor;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color ValidStatusTextColor
		{
			get
			{
				return _validStatusColor;
			}

			set
			{
				_validStatusColor = value;

				//
				// Update color string if needed!
				//
				if (ChallengeStatus.Valid == Status)
				{
					_statusLabel.ForeColor = _validStatusColor;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color InvalidStatusTextColor
		{
			get
			{
				return _invalidStatusColor;
			}

			set
			{
				_invalidStatusColor = value;

				//
				// Update color string if needed!
				//
				if (ChallengeStatus.Invalid == Status)
				{
					_statusLabel.ForeColor = _invalidStatusColor;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color PartialStatusTextColor
		{
			get
			{
				return _partialStatusColor;
			}

			set
			{
				_partialStatusColor = value;

				//
				// Update color string if needed!
				//
				if (ChallengeStatus.Partial == Status)
				{
					_statusLabel.ForeColor = _partialStatusColor;
				}
			}
		}


		#endregion

		#region Load event.

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Design mode is detected through the Site, which is set only when the control is
			// hosted by a designer.
			if ((Site != null) && Site.DesignMode)
			{
				// Setting the text first updates the label directly if the status is already
				// Empty.
				EmptyStatusText = "You are in design mode!";

				// Re-assigning Status makes the image and color match Empty as well, and it raises
				// StatusChanged.
				Status = ChallengeStatus.Empty;
			}
		}
		#endregion

		#region Internal methods definition
		/// <summary>
		/// Sets the color based on the current status.
		/// </summary>
		private void SetColor()
		{
			// Reads through the public color properties, which return the fields, so it shows
			// whatever each status setter last stored.
			switch (Status)
			{
				case ChallengeStatus.Empty:
					_statusLabel.ForeColor = EmptyStatusTextColor;
					break;

				case ChallengeStatus.Valid:
					_statusLabel.ForeColor = ValidStatusTextColor;
					break;

				case ChallengeStatus.Invalid:
					_statusLabel.ForeColor = InvalidStatusTextColor;
					break;

				case ChallengeStatus.Partial:
					_statusLabel.ForeColor = PartialStatusTextColor;
					break;

				default:
					// This branch is reached only for a value outside the four named members, such
					// as an integer cast to ChallengeStatus.
					throw new InvalidOperationException(
						"Some ChallengeStatus enum value is not handled.");
			}
		}

		/// <summary>
		/// Sets the text based on the current status.
		/// </summary>
		private void SetText()
		{
			// Per-status text is never null here once the constructor has run, because each text
			// setter turns null into an empty string.
			switch (Status)
			{
				case ChallengeStatus.Empty:
					_statusLabel.Text = EmptyStatusText;
					break;

				case ChallengeStatus.Valid:
					_statusLabel.Text = ValidStatusText;
					break;

				case ChallengeStatus.Invalid:
					_statusLabel.Text = InvalidStatusText;
					break;

				case ChallengeStatus.Partial:
					_statusLabel.Text = PartialStatusText;
					break;

				default:
					throw new InvalidOperationException("Some ChallengeStatus enum value is not handled.");
			}
		}

		/// <summary>
		/// Sets the image based on the current status.
		/// </summary>
		private void SetImage()
		{
			// The matching image may be null, which clears the picture box.
			switch (Status)
			{
				case ChallengeStatus.Empty:
					_statusPictureBox.Image = EmptyStatusImage;
					break;

				case ChallengeStatus.Valid:
					_statusPictureBox.Image = ValidStatusImage;
					break;

				case ChallengeStatus.Invalid:
					_statusPictureBox.Image = InvalidStatusImage;
					break;

				case ChallengeStatus.Partial:
					_statusPictureBox.Image = PartialStatusImage;
					break;

				default:
					throw new InvalidOperationException("Some ChallengeStatus enum value is not handled.");
			}
		}

		#endregion


		
		#region IProvideLayoutInformation Members

		/// <summary>
		/// Implemented explicitly, so these sizes are seen only through the interface. Both are
		/// computed from the grid bag layout, whose label child has a fixed minimum and preferred
		/// size of 144 by 14 and whose picture box is 32 by 32, plus the margins and insets.
		/// </summary>
		Size Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation.MinimumSize
		{
			get { return LayoutUtils.GetMinimumLayoutSize(_controlLayout); }
		}

		Size Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation.PreferredSize
		{
			get { return LayoutUtils.GetPreferredLayoutSize(_controlLayout); }
		}

		#endregion

		#region Class Cleanup code.
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns the grid bag layout created in InitializeComponent. The picture box
			// and label belong to Controls and are released by base.Dispose.
			if (disposing && (components != null))
			{
				components.Dispose();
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
            this._controlLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._statusPictureBox = new System.Windows.Forms.PictureBox();
            this._statusLabel = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            ((System.ComponentModel.ISupportInitialize)(this._controlLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._statusPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _controlLayout
            // 
            this._controlLayout.BottomMargin = 2;
            this._controlLayout.ContainerControl = this;
            this._controlLayout.HorzFarMargin = 2;
            this._controlLayout.HorzNearMargin = 2;
            this._controlLayout.TopMargin = 2;
            // 
            // _statusPictureBox
            // 
            this._controlLayout.SetConstraints(this._statusPictureBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this._statusPictureBox.Location = new System.Drawing.Point(2, 8);
            this._statusPictureBox.Name = "_statusPictureBox";
            this._statusPictureBox.Size = new System.Drawing.Size(32, 32);
            this._statusPictureBox.TabIndex = 0;
            this._statusPictureBox.TabStop = false;
            // 
            // _statusLabel
            // 
            this._controlLayout.SetConstraints(this._statusLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._statusLabel.Location = new System.Drawing.Point(39, 17);
            this._controlLayout.SetMinimumSize(this._statusLabel, new System.Drawing.Size(144, 14));
            this._statusLabel.Name = "_statusLabel";
            this._controlLayout.SetPreferredSize(this._statusLabel, new System.Drawing.Size(144, 14));
            this._statusLabel.Size = new System.Drawing.Size(144, 14);
            this._statusLabel.TabIndex = 1;
            this._statusLabel.Text = "_statusLabel";
            // 
            // ChallengeStatusSummaryControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._statusLabel);
            this.Controls.Add(this._statusPictureBox);
            this.Name = "ChallengeStatusSummaryControl";
            this.Size = new System.Drawing.Size(185, 48);
            ((System.ComponentModel.ISupportInitialize)(this._controlLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._statusPictureBox)).EndInit();
            this.ResumeLayout(false);
        }


		#endregion
		#endregion

	}
}
