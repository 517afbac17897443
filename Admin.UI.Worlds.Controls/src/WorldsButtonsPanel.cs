/*
 * Keeps a row of WorldButton controls, one of them selected, and reports each selection change
 * through ButtonClicked with the button's name. Init must run first, because it creates the name
 * dictionary and the ordered list that AddButton, InsertButton and RemoveButton keep in step. The
 * dictionary finds buttons by name and the list fixes their left-to-right order for ReDrawButtons.
 * Every button click is routed through addedButton_ButtonClicked, which deselects the other
 * buttons before raising the event.
 */
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using Caltavex.UI.Common.Controls;

namespace Caltavex.Protector.Admin.UI.Worlds.Controls
{
	public class WorldsButtonsPanel : UserControl
	{
		#region Delegates and Events

		public delegate void ButtonClickedHandler(string buttonName);
		public event ButtonClickedHandler ButtonClicked;
		#endregion

		#region Private Members

		/// <summary>
		/// Name of the selected button, or null before the first add and after ClearButtons.
		/// </summary>
		private string _currButtonName;
		private IDictionary<string, WorldButton> _worldButtons;
		private IList<WorldButton> _worldButtonsList;
		private Panel _pnlBottom;
		private System.ComponentModel.IContainer components;
		private Font _buttonTextFont;
		private Color _normalFontColor, _hoverFontColor, _pressedFontColor, _hoverPressedFontColor;
		private Color _backgoundColor;
		#endregion

		
		#region Construction
		public WorldsButtonsPanel()
		{
			InitializeComponent();
		}

		#endregion

		/// <summary>
		/// Must run before any button is added; the font and colors stored here are handed to each
		/// WorldButton as it is created, and calling it again replaces both collections.
		/// </summary>
		public void Init(Font buttonTextFont, Color normalFontColor, Color pressedFontColor, Color hoverFontColor,
							Color hoverPressedFontColor, Color backgroundColor)
		{
			_worldButtons = new Dictionary<string, WorldButton>();
			_worldButtonsList = new List<WorldButton>();
			_buttonTextFont = buttonTextFont;
			_backgoundColor = backgroundColor;
			_normalFontColor = normalFontColor;
			_hoverFontColor = hoverFontColor;
			_pressedFontColor = pressedFontColor;
			_hoverPressedFontColor = hoverPressedFontColor;

			BackColor = _backgoundColor;
			_pnlBottom.BackColor = Color.FromArgb(222,224,226);
		}

		public void AddButton(string buttonName, string buttonText, Image buttonIcon, Image buttonIconHover, Image buttonIconPressed)
		{

			WorldButton newButton = new WorldButton(buttonName, buttonText, _buttonTextFont, _normalFontColor, _pressedFontColor, _hoverFontColor, _hoverPressedFontColor, buttonIcon, buttonIconHover, buttonIconPressed);
			// Dictionary.Add throws ArgumentException on a duplicate name before the list or the
			// handler is touched.
			_worldButtons.Add(newButton.ButtonName, newButton);
			_worldButtonsList.Add(newButton);
			newButton.ButtonClicked += new WorldButton.ButtonClickedHandler(addedButton_ButtonClicked);
			// The first button added becomes the selected one.
			if(_worldButtons.Count == 1)
			{
				SelectButton(buttonName);
				_currButtonName = buttonName;
			}
			
		}

		public void InsertButton(string buttonName, string buttonText, Image buttonIcon, Image buttonIconHover, Image buttonIconPressed, int index)
		{

			WorldButton newButton = new WorldButton(buttonName, buttonText, _buttonTextFont, _normalFontColor, _pressedFontColor, _hoverFontColor, _hoverPressedFontColor, buttonIcon, buttonIconHover, buttonIconPressed);
			_worldButtons.Add(newButton.ButtonName, newButton);
			// An index outside 0..Count makes Insert throw after the dictionary already holds the
			// button.
			_worldButtonsList.Insert(index, newButton);
			newButton.ButtonClicked += new WorldButton.ButtonClickedHandler(addedButton_ButtonClicked);
			if (_worldButtons.Count == 1)
			{
				SelectButton(buttonName);
				_currButtonName = buttonName;
			}

		}

		public void RemoveButton(string buttonName)
		{
			// An unknown name throws KeyNotFoundException; the button stays in Controls until the
			// next ReDrawButtons rebuilds it.
			_worldButtonsList.Remove(_worldButtons[buttonName]);
			_worldButtons.Remove(buttonName);
		}

        public void SelectButton(string buttonName)
		{
			// Selecting the current button again is a no-op. Any other change raises
			// ButtonClicked once, through the button's own event.
			if(_currButtonName != buttonName)
			{
				_worldButtons[buttonName].SelectButton();
				_currButtonName = buttonName;
			}
		}

		public void ReDrawButtons()
		{
			int maxWidth = 0;
			int maxHeight = 0;
			foreach (WorldButton worldButton in _worldButtonsList)
			{
				if (maxWidth < worldButton.Width)
				{
					maxWidth = worldButton.Width;
				}
				if (maxHeight < worldButton.Height)
				{
					maxHeight = worldButton.Height;
				}
			}					
			this.Controls.Clear();
			this.Controls.Add(_pnlBottom);

			int startX = 0;
			// Buttons are bottom-aligned on the strip: with Height 44, a strip 11 high and the
			// tallest button 30, constY is 3.
			int constY = Height - maxHeight - _pnlBottom.Height;
			foreach (WorldButton worldButton in _worldButtonsList)
			{
				worldButton.Location = new Point(startX, constY);
				worldButton.Width = maxWidth;
				this.Controls.Add(worldButton);
				// Every button is stretched to the widest one and each step is 2 pixels short, so
				// neighbours overlap: widths 80 and 95 give x positions 0 and 93.
				startX += maxWidth - 2;
			}			
		}

		public void ClearButtons()
		{
			// Buttons are removed, not disposed, and SelectedButtonName is reset.
			foreach (WorldButton worldButton in _worldButtonsList)
			{
				this.Controls.Remove(worldButton);
			}			
			_worldButtons.Clear();
			_worldButtonsList.Clear();
			_currButtonName = null;
			_worldButtons = new Dictionary<string, WorldButton>();
			_worldButtonsList = new List<WorldButton>();
		}

		public string SelectedButtonName
		{
			get
			{
				return _currButtonName;
			}
		}

		/// <summary>
		/// Other buttons are deselected and sent back so the clicked one stays on top where edges
		/// overlap; listeners see SelectedButtonName already updated.
		/// </summary>
		private void addedButton_ButtonClicked(string buttonName)
		{
			_currButtonName = buttonName;
			foreach (string name in _worldButtons.Keys)
				{
					if(name != buttonName)
					{
						_worldButtons[name].UnSelectButton();
						_worldButtons[name].SendToBack();
					}
				}
			if (ButtonClicked != null)
				{
					ButtonClicked(buttonName);
				}
		}

		#region Dispose and Initialize
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			_pnlBottom = new Panel();
			SuspendLayout();
			// 
			// _pnlBottom
			// 
			_pnlBottom.BackColor = System.Drawing.Color.FromArgb(222, 224, 226);
			_pnlBottom.Dock = DockStyle.Bottom;
			_pnlBottom.Location = new System.Drawing.Point(0, 33);
			_pnlBottom.Name = "_pnlBottom";
			_pnlBottom.Size = new System.Drawing.Size(734, 11);
			_pnlBottom.TabIndex = 0;
			// 
			// WorldsButtonsPanel
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = System.Drawing.Color.FromArgb(87, 87, 87);
			Controls.Add(_pnlBottom);
			Name = "WorldsButtonsPanel";
			Size = new System.Drawing.Size(734, 44);
			ResumeLayout(false);
		}
		#endregion
		#endregion
    }
}
