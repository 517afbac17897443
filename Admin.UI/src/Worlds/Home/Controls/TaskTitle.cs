/*
 * Draws a title bar whose label sits on a panel with a stretched background image, and raises
 * OnCaptionClick when the label is clicked. IsMainTitle chooses the background, an embedded GIF,
 * along with four border values wrapped in a StretchBorders. Each time the panel resizes to a
 * non-zero size, ImageStretcher builds a new background from the original image, the panel size
 * and those borders. A change to IsMainTitle therefore shows up only at the next resize.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.Home.Controls
{
	using System;
	using System.Reflection;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Syncfusion.Windows.Forms.Tools;
	using Caltavex.UI.Common.Utils;

	public class TaskTitle : System.Windows.Forms.UserControl
	{
		private const string IMAGES_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.Home.Images.";
		private const string IMAGE_MAIN_TITLE = "maintitleback.gif";
		private const string IMAGE_TASK_TITLE = "tasktitleback.gif";
		
		#region private members
		/// <summary>
		/// Border values handed to StretchBorders; all four stay zero until IsMainTitle is set.
		/// </summary>
		private int _nStrecherLeftBorder = 0;
		private int _nStrecherRightBorder = 0;
		private int _nStrecherTopBorder = 0;
		private int _nStrecherBottomBorder = 0;
		/// <summary>
		/// The unstretched source, kept so that every resize stretches from the original rather
		/// than from an earlier result.
		/// </summary>
		private Image _originalTitleBackgroundImage = null;
		private StretchBorders _stretchBorders = null;
		private bool _isMainTitle = false;
		#endregion private members

		#region Controls
		private System.ComponentModel.IContainer components;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout _mainGridBagLayout;
		private System.Windows.Forms.Panel _titelPanel;
		private System.Windows.Forms.Label _titelLbl;
        private GridBagLayout _titelGridBagLayout;

		#endregion Controls

		#region Constructors and Destructors
		public TaskTitle()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer,true);
			UpdateStyles();

			_isMainTitle = false;
			// Loads the task-title image. The border fields are still zero here, so the
			// StretchBorders built next holds four zeros until IsMainTitle is assigned.
			_originalTitleBackgroundImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGES_FOLDER + IMAGE_TASK_TITLE));
			
			// The fields are passed in left, right, bottom, top order, as in the IsMainTitle
			// setter.
			_stretchBorders = new StretchBorders(_nStrecherLeftBorder,_nStrecherRightBorder,_nStrecherBottomBorder,_nStrecherTopBorder);
			// Runs after InitializeComponent, so the localized large font replaces the designer's
			// Verdana font.
			_SetFonts();
			
		}
		#endregion Constructors and Destructors

		#region Component Designer generated code

        /// <summary>
        /// Parameterless handler type, so subscribers learn only that the caption was clicked, not
        /// which control sent it.
        /// </summary>
        public delegate void CaptionClickHandler();
		#region Controls

        private CaptionClickHandler OnCaptionClickEvent;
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
			this._mainGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._titelPanel = new System.Windows.Forms.Panel();
			this._titelLbl = new System.Windows.Forms.Label();
			this._titelGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).BeginInit();
			this._titelPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._titelGridBagLayout)).BeginInit();
			this.SuspendLayout();
			// 
			// _mainGridBagLayout
			// 
			this._mainGridBagLayout.ContainerControl = this;
			// 
			// _titelPanel
			// 
			this._titelPanel.BackColor = System.Drawing.Color.Transparent;
			this._mainGridBagLayout.SetConstraints(this._titelPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(2, 0, 0, 0), 0, 0, false));
			this._titelPanel.Controls.Add(this._titelLbl);
			this._titelPanel.Location = new System.Drawing.Point(2, 0);
			this._mainGridBagLayout.SetMinimumSize(this._titelPanel, new System.Drawing.Size(246, 21));
			this._titelPanel.Name = "_titelPanel";
			this._mainGridBagLayout.SetPreferredSize(this._titelPanel, new System.Drawing.Size(246, 21));
			this._titelPanel.Size = new System.Drawing.Size(246, 21);
			this._titelPanel.TabIndex = 2;
			this._titelPanel.Resize += new System.EventHandler(this._titelPanel_Resize);
			// 
			// _titelLbl
			// 
			this._titelLbl.BackColor = System.Drawing.Color.Transparent;
			this._titelGridBagLayout.SetConstraints(this._titelLbl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(2, 0, 0, 0), 0, 0, false));
			this._titelLbl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
			this._titelLbl.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(241)), ((System.Byte)(115)), ((System.Byte)(39)));
			this._titelLbl.Location = new System.Drawing.Point(2, -39);
			this._titelLbl.Name = "_titelLbl";
			this._titelLbl.Size = new System.Drawing.Size(244, 100);
			this._titelLbl.TabIndex = 1;
			this._titelLbl.Text = "More Tasks";
			this._titelLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._titelLbl.Click += new System.EventHandler(this._titelLbl_Click);
			// 
			// _titelGridBagLayout
			// 
			this._titelGridBagLayout.ContainerControl = this._titelPanel;
			// 
			// TaskTitle
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this._titelPanel);
			this.Name = "TaskTitle";
			this.Size = new System.Drawing.Size(248, 21);
			((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).EndInit();
			this._titelPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._titelGridBagLayout)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Only label clicks raise OnCaptionClick; clicks on the surrounding panel are not wired to
		/// it.
		/// </summary>
		private void _titelLbl_Click(object sender, System.EventArgs e)
		{
			// Event
            if (OnCaptionClickEvent != null)
			{
                OnCaptionClickEvent();
			}
		}
		private void _SetFonts()
		{
			_titelLbl.Font = Caltavex.Utils.Resources.LocalizationUtils.LargeFont;
		}

		private void _titelPanel_Resize(object sender, System.EventArgs e)
		{
			Size _size = _titelPanel.Size;

			// Skips sizes of zero height or zero width, so the stretcher is never asked for an
			// empty image.
			if (_size.Height > 0)
			{
				if (_titelPanel.Size.Width > 0)
				{
                    _titelPanel.BackgroundImage = ImageStretcher.GetStretchedImage(_originalTitleBackgroundImage, _titelPanel.Size, _stretchBorders);
				}

			}

		}

		#region Properties

        public event CaptionClickHandler OnCaptionClick
		{
			add
			{
                OnCaptionClickEvent = (CaptionClickHandler)System.Delegate.Combine(OnCaptionClickEvent, value);
			}
			remove
			{
                OnCaptionClickEvent = (CaptionClickHandler)System.Delegate.Remove(OnCaptionClickEvent, value);
			}
		}

		public System.Windows.Forms.Cursor CaptionCursor
		{
			get
			{
				return _titelLbl.Cursor;
			}
			set
			{
				this._titelLbl.Cursor = value;
			}

		}

		public string Caption
		{
			get
			{
				return _titelLbl.Text;
			}
			set
			{
				this._titelLbl.Text = value;
			}

		}


		public System.Drawing.Color TitleColor
		{
			get
			{
				return _titelLbl.ForeColor;
			}
			set
			{
				this._titelLbl.ForeColor = value;
			}

		}


		public bool IsMainTitle
		{
			get
			{
				return _isMainTitle;
			}
			set
			{
				_isMainTitle = value;
				// Main and task titles use different source images and border sets. In the
				// constructor's left, right, bottom, top order, the main title passes 288, 1, 2,
				// 21 and the task title passes 1, 60, 1, 17.
				if (_isMainTitle)
				{
					_originalTitleBackgroundImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGES_FOLDER + IMAGE_MAIN_TITLE));
					_nStrecherLeftBorder = 288;
					_nStrecherRightBorder = 1;
					_nStrecherTopBorder = 21;
					_nStrecherBottomBorder = 2;
				}
				else
				{
					_originalTitleBackgroundImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGES_FOLDER + IMAGE_TASK_TITLE));
					_nStrecherLeftBorder = 1;
					_nStrecherRightBorder = 60;
					_nStrecherTopBorder = 17;
					_nStrecherBottomBorder = 1;
				}
				// Only the stored image and borders change here; the panel background is rebuilt
				// at the next _titelPanel_Resize.
				_stretchBorders = new StretchBorders(_nStrecherLeftBorder,_nStrecherRightBorder,_nStrecherBottomBorder,_nStrecherTopBorder);

			}
		}



		#endregion Properties

        
	}
    
}
