/*
 * Shows one clickable task as a small icon beside a text label, and raises OnTaskClick when either
 * part is clicked. The Empty flag blanks both parts on screen but keeps the stored image and
 * description, so turning Empty off restores them; while it is on, clicks are ignored. With
 * HideIconWhenEmpty set, the icon is visible only when it holds an image, and this is rechecked
 * whenever TaskIcon or HideIconWhenEmpty is set. Hovering the label turns its text green, and
 * leaving it turns the text black.
 */
namespace Caltavex.Protector.Admin.UI.Controls.Home
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Syncfusion.Windows.Forms.Tools;

	public class TaskItem : System.Windows.Forms.UserControl, IProvideLayoutInformation
	{
		private System.Drawing.Image _taskImage = null;
		private String _description = "";
		/// <summary>
		/// While true, the Description and TaskIcon setters only store their values, and the
		/// displayed text and image stay blank.
		/// </summary>
		private bool _IsEmpty = false;
		private bool _hideIconWhenEmpty = false;
		#region Controls
		private System.ComponentModel.IContainer components;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout _mainGridBagLayout;
        private System.Windows.Forms.PictureBox _icon;
		private System.Windows.Forms.Label _taskText;
		#endregion Controls


	
		
		#region Constructors and Destructors
		public TaskItem()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer,true);
			UpdateStyles();

			// Takes the designer's default icon as the stored image, so setting Empty back to
			// false before any TaskIcon assignment shows that icon rather than none.
			_taskImage = _icon.Image;
		}
		#endregion Constructors and Destructors

		#region Component Designer generated code
		
		#region Controls

        /// <summary>
        /// Backing delegate for OnTaskClick; it is null until a handler is added, which
        /// _FireOnTaskClick checks before invoking it.
        /// </summary>
        private EventHandler OnTaskClickEvent;
		#endregion Controls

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
			base.Dispose(disposing);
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskItem));
            this._mainGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._icon = new System.Windows.Forms.PictureBox();
            this._taskText = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._icon)).BeginInit();
            this.SuspendLayout();
            // 
            // _mainGridBagLayout
            // 
            this._mainGridBagLayout.ContainerControl = this;
            this._mainGridBagLayout.SetConstraints(this._icon, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 3, 0), 0, 0, false));
            // 
            // _icon
            // 
            this._icon.Cursor = System.Windows.Forms.Cursors.Hand;
            this._icon.Image = ((System.Drawing.Image)(resources.GetObject("_icon.Image")));
            this._icon.Location = new System.Drawing.Point(0, 2);
            this._icon.Name = "_icon";
            this._icon.Size = new System.Drawing.Size(16, 16);
            this._icon.TabIndex = 0;
            this._icon.TabStop = false;
            this._icon.Click += new System.EventHandler(this._Task_Click);
            // 
            // _taskText
            // 
            this._taskText.AutoSize = true;
            this._mainGridBagLayout.SetConstraints(this._taskText, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(3, 0, 0, 0), 0, 0, false));
            this._taskText.Cursor = System.Windows.Forms.Cursors.Hand;
            this._taskText.Font = new System.Drawing.Font("Verdana", 8.25F);
            this._taskText.Location = new System.Drawing.Point(22, 3);
            this._mainGridBagLayout.SetMinimumSize(this._taskText, new System.Drawing.Size(207, 13));
            this._taskText.Name = "_taskText";
            this._mainGridBagLayout.SetPreferredSize(this._taskText, new System.Drawing.Size(207, 13));
            this._taskText.Size = new System.Drawing.Size(136, 13);
            this._taskText.TabIndex = 1;
            this._taskText.Text = "Enter Task Description";
            this._taskText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._taskText.MouseLeave += new System.EventHandler(this._taskText_MouseLeave);
            this._taskText.Click += new System.EventHandler(this._Task_Click);
            this._taskText.MouseEnter += new System.EventHandler(this._taskText_MouseEnter);
            // 
            // TaskItem
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.Controls.Add(this._taskText);
            this.Controls.Add(this._icon);
            this.Name = "TaskItem";
            this.Size = new System.Drawing.Size(229, 21);
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._icon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		

		/// <summary>
		/// The sender is the label itself; _taskText_MouseLeave below always sets black, so any
		/// other ForeColor given to the label is replaced after the first hover.
		/// </summary>
		private void _taskText_MouseEnter(object sender, EventArgs e)
		{
			(sender as Label).ForeColor = System.Drawing.Color.Green;
		}

		private void _taskText_MouseLeave(object sender, EventArgs e)
		{
			(sender as Label).ForeColor = System.Drawing.Color.Black;
		}
		#region Event Handlers
		/// <summary>
		/// Shared by the icon and the label, so a click on either part raises the same event.
		/// </summary>
		private void _Task_Click(object sender, System.EventArgs e)
		{
			_FireOnTaskClick();
		}
		#endregion Event Handlers

		#region internal functions
		private void _FireOnTaskClick()
		{
			// An empty item swallows clicks, and no event is raised while Empty is true.
			if (!_IsEmpty)
			{
				// Event
				if (OnTaskClickEvent != null)
				{
					OnTaskClickEvent( this, new EventArgs() );
				}
			}
		}
		private void _CheckEmptyIcon()
		{
			if (_hideIconWhenEmpty)
			{
				// Only runs when HideIconWhenEmpty is set, and a null image then hides the icon;
				// with the flag off, visibility stays as ShowIcon last set it.
				_icon.Visible = (_icon.Image != null);
			}
		}
		#endregion internal functions

		#region Properties
        public event EventHandler OnTaskClick
        {
            add { OnTaskClickEvent = (EventHandler)System.Delegate.Combine(OnTaskClickEvent, value); }
            remove { OnTaskClickEvent = (EventHandler)System.Delegate.Remove(OnTaskClickEvent, value); }
        }

		public bool ShowIcon
		{
			get
			{
				return _icon.Visible;
			}
			set
			{
				_icon.Visible = value;
			}

		}

        public Font TaskFont
        {
            get
            {
                return this._taskText.Font;
            }
            set
            {
                this._taskText.Font = value;
            }
        }

		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
				if (_IsEmpty)
				{
					_taskText.Text = "";
				}
				else
				{
					_taskText.Text = _description;
				}
			}

		}
		
		public System.Drawing.Image TaskIcon
		{
			get
			{
				return _taskImage;
			}
			set
			{
				_taskImage = value;
				if (_IsEmpty)
				{
					_icon.Image = null;
				}
				else
				{
					_icon.Image = _taskImage;
				}
				_CheckEmptyIcon();
			}

		}
		
		public bool Empty
		{
			get
			{
				return _IsEmpty;
			}
			set
			{
				_IsEmpty = value;
				if (_IsEmpty)
				{
					_icon.Image = null;
					_taskText.Text = "";
				}
				else
				{
					_icon.Image = _taskImage;
					_taskText.Text = _description;
				}
			}
		}

		public bool HideIconWhenEmpty
		{
			get
			{
				return _hideIconWhenEmpty;
			}
			set
			{
				_hideIconWhenEmpty = value;
				_CheckEmptyIcon();
			}
		}

		/// <summary>
		/// Hides the base MinimumSize and reads and writes the control's Size instead, so setting
		/// it resizes the control at once; PreferredSize below does the same.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		public new System.Drawing.Size MinimumSize
		{
			get
			{
				return base.Size;
			}
			set
			{
				base.Size = value;
			}

		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		public new System.Drawing.Size PreferredSize
		{
			get
			{
				return base.Size;
			}
			set
			{
				base.Size = value;
			}

		}



		#endregion Properties

		
		

	}
}
