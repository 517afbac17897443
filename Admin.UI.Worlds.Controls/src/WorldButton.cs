/*
 * A user control draws a skinned, text-sized button that has normal, hover, pressed and
 * hover-pressed looks. Mouse enter and leave, click, SelectButton and UnSelectButton all change
 * the state through _SwitchState, which calls Redraw. Redraw picks that state's background, icon
 * and text color, stretches the background to the current width and sets the control's Region from
 * that bitmap. OnPaint then draws the chosen images and centres the text by hand. The hidden label
 * holds the text, font and color and gives the text width.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Utils;
using Qios.DevSuite.Components;

namespace Caltavex.Protector.Admin.UI.Worlds.Controls
{
	/// <summary>
	/// Summary description for WorldButton.
	/// </summary>
	public class WorldButton : System.Windows.Forms.UserControl, IDisposable
	{
		#region Constants

		/// <summary>
		/// Width rule in Redraw(true): label width + 50 if that exceeds 107, else 107. Label 80 →
		/// width 130; label 40 → 90 is too small, so width 107.
		/// </summary>
		private const int MIN_BUTTON_WIDTH = 107;
		private const int TEXT_WIDTH_ADDITION = 50;

		#endregion

		#region Events

		public delegate void ButtonClickedHandler(string buttonName);
		public event ButtonClickedHandler ButtonClicked;

		#endregion

		#region Enums

		/// <summary>
		/// Values are only compared by equality in this class, never combined as flags.
		/// </summary>
		private enum ButtonStates
		{
			Normal = 0,
			Hover = 1,
			Pressed = 2,
			HoverPressed = 4
		}

		#endregion

		#region Variables

		private ButtonStates _buttonState;
		private System.Drawing.Image _currBackground;
		private System.Drawing.Image _buttonBackground;
		private System.Drawing.Image _buttonBackgroundPressed;
		private System.Drawing.Image _buttonIcon;
		private System.Drawing.Image _currButtonIcon;
		private System.Drawing.Image _buttonIconHover;
		private System.Drawing.Image _buttonIconPressed;
		private System.Drawing.Image _buttonBackgroundHover;
		private string _buttonText;
		private System.Drawing.Font _buttonTextFont;
		private System.Drawing.Color _normalFontColor;
		private System.Drawing.Color _hoverFontColor;
		private System.Drawing.Color _pressedFontColor;
		private System.Drawing.Color _hoverPressedFontColor;
		private string _buttonName;
		private Caltavex.UI.Common.Utils.StretchBorders _stretchBorders;

		/// <summary>
		/// Fixed pixel offsets where OnPaint draws the separator and the icon.
		/// </summary>
		private Point _separatorLocation = new Point(30, 6);
		private Point _iconLocation = new Point(4, 4);
		private Image _separator;
		private System.Windows.Forms.Label _lblButtonText;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		#region Constructor

		/// <summary>
		/// InitializeComponent has to run before the label is touched. The separator's resource
		/// name is built from WorldsButtonsControl's namespace, while the backgrounds use a literal
		/// prefix.
		/// </summary>
		public WorldButton(string buttonName, string buttonText, Font buttonTextFont, Color normalFontColor, Color pressedFontColor, Color hoverFontColor 
			, Color hoverPressedFontColor, System.Drawing.Image buttonIcon, System.Drawing.Image buttonIconHover, System.Drawing.Image buttonIconPressed)
		{
			// 
			// Required for Windows Form Designer support
			//

			// Build the stream to the resource
			string streamName = typeof( WorldsButtonsControl ).Namespace;
            streamName = streamName + ".Images.Separator.gif";


			_separator = Image.FromStream( Assembly.GetExecutingAssembly().GetManifestResourceStream( streamName ) );


			InitializeComponent();

			_buttonName = buttonName;
			_buttonIcon = buttonIcon;
			_buttonIconHover = buttonIconHover;
			_buttonIconPressed = buttonIconPressed;
			_buttonText = buttonText;
			_buttonTextFont = buttonTextFont;
			this.Font = _buttonTextFont;
			_normalFontColor = normalFontColor;
			_hoverFontColor = hoverFontColor;
			_pressedFontColor = pressedFontColor;
			_hoverPressedFontColor = hoverPressedFontColor;
			_lblButtonText.Text = buttonText;

			_buttonState = ButtonStates.Normal;

			// Build stream names, to the files:
			string streamNameStart = "Caltavex.Protector.Admin.UI.Worlds.Controls.Images.";

			_buttonBackground = Image.FromStream( Assembly.GetExecutingAssembly().GetManifestResourceStream( streamNameStart + "B_Normal.gif" ) );
            // The hover background is loaded from the same normal image.
            _buttonBackgroundHover = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(streamNameStart + "B_Normal.gif"));
            _buttonBackgroundPressed = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(streamNameStart + "B_Selected.gif"));


			this.Width = 108;

			_currBackground = _buttonBackground;
			_currButtonIcon = _buttonIcon;

			// These borders are passed on every stretch of a background to the button's size.
			_stretchBorders = new StretchBorders(50,25,18,1);

			// Sizes the button to its text and builds the first region.
			Redraw(true);
		}
		
		#endregion

		#region Public Methods

		/// <summary>
		/// Keeps the hover look when the pointer is over the button. ButtonClicked is raised on
		/// every call, even if the button was already selected.
		/// </summary>
		public void SelectButton()
		{
			if ((_buttonState == ButtonStates.Normal) || (_buttonState == ButtonStates.Pressed))
			{
				_SwitchState(ButtonStates.Pressed);
			}
			else
			{
				_SwitchState(ButtonStates.HoverPressed);
			}
			if (ButtonClicked != null)
			{
				ButtonClicked(_buttonName);
			}
		}

		/// <summary>
		/// Hover-pressed becomes Hover, and any other state becomes Normal.
		/// </summary>
		public void UnSelectButton()
		{
			if ((_buttonState == ButtonStates.Normal) || (_buttonState == ButtonStates.Pressed))
			{
				_SwitchState(ButtonStates.Normal);
			}
			else
			{
				_SwitchState(ButtonStates.Hover);
			}
		}

		/// <summary>
		/// Does nothing until the normal background has loaded. Setting Width raises OnResize,
		/// which calls Redraw(false) again before this call goes on.
		/// </summary>
		public void Redraw(bool fitToText)
		{
			if (_buttonBackground != null)
			{
				_lblButtonText.Text = _buttonText;

				if (fitToText)
				{
					if (_lblButtonText.Width + TEXT_WIDTH_ADDITION > MIN_BUTTON_WIDTH)
					{
						this.Width = _lblButtonText.Width + TEXT_WIDTH_ADDITION;
					}
					else
					{
						this.Width = MIN_BUTTON_WIDTH;
					}
				}

				if (_buttonState == ButtonStates.Normal)
				{
					// The stretched image replaces the stored one, so later calls at the same
					// width reuse it unchanged.
					_buttonBackground = this._GetStrechedImage(_buttonBackground);
					_currBackground = _buttonBackground;
					_currButtonIcon = _buttonIcon;
					_lblButtonText.ForeColor = _normalFontColor;

				}
				else if (_buttonState == ButtonStates.Hover)
				{
					_buttonBackgroundHover = this._GetStrechedImage(_buttonBackgroundHover);
					_currBackground = _buttonBackgroundHover;
					_lblButtonText.ForeColor = _hoverFontColor;
					_currButtonIcon = _buttonIconHover;
				}
				else if (_buttonState == ButtonStates.Pressed)
				{
					_buttonBackgroundPressed = this._GetStrechedImage(_buttonBackgroundPressed);
					_currBackground = _buttonBackgroundPressed;
					_lblButtonText.ForeColor = _pressedFontColor;
					_currButtonIcon = _buttonIconPressed;
				}
				else if (_buttonState == ButtonStates.HoverPressed)
				{
					_buttonBackgroundPressed = this._GetStrechedImage(_buttonBackgroundPressed);
					_currBackground = _buttonBackgroundPressed;
					_lblButtonText.ForeColor = _hoverPressedFontColor;
					_currButtonIcon = _buttonIconPressed;
				}

				// The clickable and visible area follows the current background's non-background
				// pixels.
				this.Region = _CalculateRegionOfPanel();

				this.Invalidate();
			}
		}

		/// <summary>
		/// Any exception, for example from a null icon, stops disposal at that image and is
		/// discarded; base.Dispose still runs.
		/// </summary>
		public void Dispose()
		{
			try
			{			
				_buttonIcon.Dispose();
				_buttonIconHover.Dispose();
				_buttonIconPressed.Dispose();
				_buttonBackground.Dispose();
				_buttonBackgroundHover.Dispose();
				_buttonBackgroundPressed.Dispose();
				_separator.Dispose();
			}
			catch
			{
			}
			base.Dispose();
		}
		#endregion

		#region Public Properties

		public string ButtonName
		{
			get { return _buttonName; }
		}

		public Font ButtonTextFont
		{
			get { return _buttonTextFont;}
			set { _buttonTextFont = value;}
		}

		#endregion

		#region Private Methods

		protected override void OnPaint(PaintEventArgs e)
		{
			// Draw the button background:
			e.Graphics.DrawImage(_currBackground, new Point(0,0));

			// Draw the Icon
			if (_buttonIcon != null)
			{
				e.Graphics.DrawImage(_currButtonIcon, _iconLocation);
			}
            
			// Draw the Separator
			e.Graphics.DrawImage(_separator, _separatorLocation);
			
			// Draw the button text. The button text is centered according to button middle.
			// First, measure the text size in pixels:
			System.Drawing.RectangleF textSize = ControlUtils.MeasureDisplayStringWidth(
					e.Graphics,
					_lblButtonText.Text,
					_lblButtonText.Font);


			// Calculate the fisic middle:
			int YCenterLocation = (int)(this.Height - textSize.Height)/2;
			// Example: width 130, text width 60 → (130 − 60)/2 + 11 = 46. Height 30, text height
			// 13 → 17/2 = 8 by integer division.
			int XCenterLocation = (int)(this.Width - textSize.Width)/2 + 11;
			
			// The text is drawn here because the label itself is hidden.
			e.Graphics.DrawString(_lblButtonText.Text, _lblButtonText.Font, new SolidBrush(_lblButtonText.ForeColor), 
				new Point( XCenterLocation, YCenterLocation));

			base.OnPaint(e);
		}

		/// <summary>
		/// Only the width is compared. A change in height alone returns the old image.
		/// </summary>
		private Image _GetStrechedImage(Image image)
		{
			if (image.Width == this.Width)
			{
				return image;
			}
		
			return ImageStretcher.GetStretchedImage(image, 
				new Size(this.Width, this.Height), _stretchBorders);
		}
		
		private Region _CalculateRegionOfPanel()
		{
			//Generate the Bitmap for the back ground colour

			Bitmap BackGroundImage = (Bitmap)this._currBackground;

			//Make a Region out of the background image Bitmap
			//Use the right pixel for transparency color. We use (Width - 2, 0) since if you use (Width-1, 0), GDI has a bug
			//that cause most background to become transparent
			Color backgroundColor = BackGroundImage.GetPixel(BackGroundImage.Width - 2, 0);

			// Pixels of that colour fall outside the returned region. The cast above requires the
			// current background to be a Bitmap.
			Region panelRegion = BitmapToRegion.Convert(BackGroundImage, backgroundColor, TransparencyMode.Full );
	
			return panelRegion;
            
		}

		/// <summary>
		/// Pointer entry adds hover and keeps pressed: Normal → Hover, Pressed → HoverPressed.
		/// </summary>
		private void WorldButton_MouseEnter(object sender, System.EventArgs e)
		{
			if ((_buttonState == ButtonStates.Hover) || (_buttonState == ButtonStates.Normal))
			{
				_SwitchState(ButtonStates.Hover);
			}
			else
			{
				_SwitchState(ButtonStates.HoverPressed);
			}
		}
	
		/// <summary>
		/// Pointer exit removes hover and keeps pressed: Hover → Normal, HoverPressed → Pressed.
		/// </summary>
		private void WorldButton_MouseLeave(object sender, System.EventArgs e)
		{
			if ((_buttonState == ButtonStates.Hover) || (_buttonState == ButtonStates.Normal))
			{
				_SwitchState(ButtonStates.Normal);
			}
			else
			{
				_SwitchState(ButtonStates.Pressed);
			}
		}
		
		/// <summary>
		/// Restretches the current background to the new size without refitting to the text.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			this.Redraw(false);
			base.OnResize (e);
		}

		/// <summary>
		/// Nothing is redrawn if the state is unchanged.
		/// </summary>
		private void _SwitchState(ButtonStates newState)
		{
			if (_buttonState != newState)
			{
				_buttonState = newState;
				Redraw(false);
			}
		}

		/// <summary>
		/// SelectButton repeats the same state change, which is then a no-op, and raises
		/// ButtonClicked before the base Click event.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			if ((_buttonState == ButtonStates.Normal) || (_buttonState == ButtonStates.Pressed))
			{
				_SwitchState(ButtonStates.Pressed);
			}
			else
			{
				_SwitchState(ButtonStates.HoverPressed);
			}

			this.Redraw(false);

			this.SelectButton();

			base.OnClick (e);
		}

		#endregion
	
		#region Component Designer generated code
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
		#endregion

        /// <summary>
        /// The label is invisible and auto-sized, so it serves only to measure the text width and
        /// hold the text color.
        /// </summary>
        private void InitializeComponent()
        {
            this._lblButtonText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _lblButtonText
            // 
            this._lblButtonText.AutoSize = true;
            this._lblButtonText.Location = new System.Drawing.Point(32, 8);
            this._lblButtonText.Name = "_lblButtonText";
            this._lblButtonText.Size = new System.Drawing.Size(35, 13);
            this._lblButtonText.TabIndex = 3;
            this._lblButtonText.Text = "label1";
            this._lblButtonText.Visible = false;
            // 
            // WorldButton
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._lblButtonText);
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Name = "WorldButton";
            this.Size = new System.Drawing.Size(108, 30);
            this.MouseLeave += new System.EventHandler(this.WorldButton_MouseLeave);
            this.MouseEnter += new System.EventHandler(this.WorldButton_MouseEnter);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
	}
}
