/*
 * Draws one tab per world as a Panel whose background is a state image and whose Region is cut
 * from that image. SetWorldButtonsImages must run before AddWorlds, because AddWorlds sizes and
 * styles the tabs from _imagesList. A click, JumpToWorld or SelectActiveWorld restyles the chosen
 * tab, returns every other tab to the normal image, and raises OnWorldButtonChanged with a
 * WorldButtonsEventArgs carrying the world ID. _PaintPanel draws each tab's name, its icon from
 * _buttonsImages and a shared separator; mouse enter and leave only change the text color.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using Caltavex.UI.Common.Utils;

namespace Caltavex.Protector.Admin.UI.Worlds.Controls
{
	/// <summary>
	/// Summary description for WorldsButtonsControl.
	/// </summary>
	public class WorldsButtonsControl : UserControl
	{
		#region Constants
		/// <summary>
		/// Width used to center the label; the text is then moved right by _TEXT_VERTICAL_OFFSET.
		/// </summary>
		private const int _TRAPEZ_WIDTH = 93;
		/// <summary>
		/// _buttonsImages holds three icons per world, so world i's icons start at 3 * i and the
		/// offsets below pick one of the three.
		/// </summary>
		private const int _NUM_OF_IMAGES_PER_WORLD = 3;
		private const int _NORMAL_OFFSET = 0;
		private const int _SELECTED_OFFSET = 1;
		private const int _MO_OFFSET = 2;
		private const int _TEXT_VERTICAL_OFFSET = 15;
		private const int _NUM_STATES = 5;
		#endregion

		#region Delegates and Public Events

		public delegate void WorldButtonChangedHandler(object sender, EventArgs e);
		#endregion
		public event WorldButtonChangedHandler OnWorldButtonChanged;

		#region Colors

		/// <summary>
		/// Text colors: white for normal tabs, black for the selected tab, grey while the pointer
		/// is over an unselected tab.
		/// </summary>
		private static readonly Color _NORMAL_COLOR = Color.White;
		private static readonly Color _MO_COLOR = Color.FromArgb(87,87,87);
		private static readonly Color _SELECTED_COLOR = Color.FromArgb(000,000,000);
		#endregion

		/// <summary>
		/// Describes the icon layout of _buttonsImages, three entries per world, matching the
		/// stride used in _PaintPanel.
		/// </summary>
		private enum _ImagesIndices
		{
			HomeIconNormal = 0,
			HomeIconSelected,
			HomeIconMO,
			PolicyIconNormal,
			PolicyIconSelected,
			PolicyIconMO,
			LogsIconNormal,
			LogsIconSelected,
			LogsIconMO,
			ClientsIconNormal,
			ClientsIconSelected,
			ClientsIconMO
		}

		/// <summary>
		/// Slot of each state image in _imagesList and of its region in _regions; the caller's
		/// first five names must come in this order.
		/// </summary>
		private enum _BUTTONS_TYPE
		{
			SELECTED_MO=0,
			DISABLED,
			NORMAL,
			NORMAL_MO,
			SELECTED
		}

		#region private and protected Members
		private static readonly Point _SEPARATOR_IMAGE_LOCATION = new Point(30, 6);
		private static readonly Point _WORLD_IMAGE_LOCATION = new Point(3, 4);
		/// <summary>
		/// Loaded once by the static constructor and drawn on every tab.
		/// </summary>
		private static readonly Image _SEPARATOR;
		private static readonly Font _FONT = new Font("Verdana", 9f, FontStyle.Bold, GraphicsUnit.Point, ((System.Byte)(0)));
		/// <summary>
		/// The two tables map both ways between a world ID and its tab; _panels keeps creation
		/// order, and each tab's Tag is its index there.
		/// </summary>
		private Hashtable _panelsByWorldID;
		private Hashtable _worldIDsByPanel;
		private ArrayList _panels;
		private Image[] _imagesList;
		private int _numWorlds;
		private Size _defaultSize = Size.Empty;
		private int _panelsBottom, _panelsHeight;
		/// <summary>
		/// Indices into _panels of the selected and hovered tabs, -1 when none.
		/// </summary>
		private int _selectedImage = -1, _mouseOverImage = -1;
		private Region[] _regions;
		private ImageList _buttonsImages;
		private System.ComponentModel.IContainer components;
		#endregion

		#region Construction
		/// <summary>
		/// If the embedded separator resource is missing, this initializer fails and the type
		/// cannot be used.
		/// </summary>
		static WorldsButtonsControl()
		{
			//load separator image
			string resourceName = typeof(WorldsButtonsControl).Namespace + ".Images.Separator.gif";
			_SEPARATOR = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName));
		}

		public WorldsButtonsControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#endregion
	
		/// <summary>
		/// Returns null for an ID not passed to AddWorlds, and throws before AddWorlds has run.
		/// </summary>
		public Panel GetPanelById(object ID)
		{
			return (Panel) this._panelsByWorldID[ID];
		}

		/// <summary>
		/// The list must hold at least five resource file names, each appended to this namespace
		/// plus ".Images."; only the first five are loaded.
		/// </summary>
		public void SetWorldButtonsImages(ArrayList worldButtonsImages)
		{
			this._regions = new Region[worldButtonsImages.Count];

			#region Write buttons images according to world state
			int numState = 5;
			ArrayList ordered = new ArrayList(numState);
			Hashtable hashTable = new Hashtable();
			ordered.Add(worldButtonsImages[0]);
			// Each name is keyed to its state so the loop can store its region by state; a
			// repeated name makes Hashtable.Add throw.
			hashTable.Add(worldButtonsImages[0],_BUTTONS_TYPE.SELECTED_MO);

			ordered.Add(worldButtonsImages[1]);
			hashTable.Add(worldButtonsImages[1],_BUTTONS_TYPE.DISABLED);
		
			ordered.Add(worldButtonsImages[2]);
			hashTable.Add(worldButtonsImages[2],_BUTTONS_TYPE.NORMAL);

			ordered.Add(worldButtonsImages[3]);
			hashTable.Add(worldButtonsImages[3],_BUTTONS_TYPE.NORMAL_MO);
	
			ordered.Add(worldButtonsImages[4]);
			hashTable.Add(worldButtonsImages[4],_BUTTONS_TYPE.SELECTED);
			#endregion

			
			int trapezoidWidth=0;
			int trapezoidHeight=0;
			Image img=null;
			this._imagesList = new Image[worldButtonsImages.Count];
			string resourceName = typeof(WorldsButtonsControl).Namespace + ".Images.";
			int numImage=0;
			foreach (string name in ordered)
			{
				img = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName + name));
				if (trapezoidWidth==0 || trapezoidHeight==0)
				{
					trapezoidWidth = img.Width;
					trapezoidHeight = img.Height;
				}
				// Since ordered keeps the caller's order, slot k holds the image for _BUTTONS_TYPE
				// value k: for names a to e, _imagesList[4] is e, the SELECTED image.
				this._imagesList[numImage]= img;
				numImage++;
				
                Region region = _CalculateRegionOfPanel(img);
				this._regions[(int)hashTable[name]]=region;
				
			}

		}

		/// <summary>
		/// Both lists must be non-empty and of equal length; element i of each describes tab i, and
		/// names must be strings. Each call builds fresh lookup tables.
		/// </summary>
		public void AddWorlds(ArrayList worldsNames, ArrayList worldsIDs)
		{
			if(worldsNames == null)
			{
				throw new ArgumentNullException("worldsNames");
			}
			if (worldsIDs == null)
			{
				throw new ArgumentNullException("worldsIDs");
			}
			if(worldsNames.Count == 0)
			{
				throw new ArgumentException("worldsNames");
			}
			if(worldsIDs.Count==0)
			{
				throw new ArgumentException("worldsIDs");
			}
			if (worldsIDs.Count != worldsNames.Count)
			{
				throw new ArgumentException("Invalid array size");
			}
			_numWorlds = worldsNames.Count;
			_panelsByWorldID = new Hashtable(_numWorlds);
			_worldIDsByPanel = new Hashtable(_numWorlds);
			_panels = new ArrayList(_numWorlds);

			Region region = null;
			// Every tab takes the size of the image in slot 0, the SELECTED_MO state.
			int w = _imagesList[0].Width;
			int h = _imagesList[0].Height;
			_defaultSize = new Size(_numWorlds * w, h);
			for (int i = 0; i < _numWorlds; i++)
			{
				Image image = null;
				// The first tab gets the selected look, but _selectedImage is left unchanged, so
				// clicking it still goes through _WorldButtonSelected.
				if (i == 0)
				{ 
					image = _imagesList[(int)_BUTTONS_TYPE.SELECTED];
				    region = _CalculateRegionOfPanel(image);
				}
				else
				{
					image = _imagesList[(int)_BUTTONS_TYPE.NORMAL];
					region = _CalculateRegionOfPanel(image);
				}
				
				Panel panel = new Panel();
				panel.Font = _FONT;
				panel.BackgroundImage = image;
				panel.Size = image.Size;
				panel.Region = region;
				// Tabs step by w - 3 so neighbours overlap by 3 pixels, and sit 1 pixel below the
				// bottom edge: with w 100, Height 40 and image height 30, tab 1 is at (97, 11).
				if (i == 0)
					panel.Location = new Point(0, (Height - image.Size.Height + 1));
				else
					panel.Location = new Point((i * (w - 3)), (Height - image.Size.Height + 1));
				panel.Tag = i;
				panel.Size = new Size(w, h);
				// Only the first tab ever created sets these, so ControlBottom and ControlHeight
				// keep their values across later AddWorlds calls.
				if (_panelsBottom == 0 && _panelsHeight == 0)
				{
					_panelsBottom = panel.Bottom;
					_panelsHeight = panel.Height;
				}
				panel.TabIndex = i;
				panel.Name = (string) worldsNames[i];
				panel.Paint += new PaintEventHandler(_PaintPanel);
				panel.Click += new EventHandler(_WorldButtonSelected);
				panel.MouseEnter += new EventHandler(_WorldButtonEntered);
				panel.MouseLeave += new EventHandler(_WorldButtonMouseLeave);

				_panelsByWorldID[worldsIDs[i]] = panel;
				_worldIDsByPanel[panel] = worldsIDs[i];
				_panels.Add(panel);
				this.Controls.Add((Panel) _panels[i]);
			}
		}

		/// <summary>
		/// Unknown IDs and the world already selected are ignored; otherwise this acts like a click
		/// and raises OnWorldButtonChanged.
		/// </summary>
		public void JumpToWorld(object worldID)
		{
			if (_panelsByWorldID.ContainsKey(worldID))
			{
				int index = (int)((Panel) _panelsByWorldID[worldID]).Tag;
				if(_selectedImage == index)
				{
					return;
				}
				_WorldButtonSelected(_panelsByWorldID[worldID], new EventArgs());
			}

		}

		/// <summary>
		/// Unlike JumpToWorld, there is no check for an unknown ID or for the world already being
		/// selected: the tab is always restyled and the event always raised.
		/// </summary>
		public void SelectActiveWorld(object worldID)
		{
			Panel panel = null;

			int index = (int)((Panel) _panelsByWorldID[worldID]).Tag;

			_selectedImage = index;
			panel = (Panel) _panels[_selectedImage];
			panel.ForeColor = _SELECTED_COLOR;
			panel.BackgroundImage = _imagesList[(int)_BUTTONS_TYPE.SELECTED];
			panel.Region = _CalculateRegionOfPanel(panel.BackgroundImage);
			panel.BringToFront();
			_SendPanlesToBack(panel);
			panel.Refresh();

			WorldButtonsEventArgs e = new WorldButtonsEventArgs(_worldIDsByPanel[panel]);
			_WorldButtonChanged(this, e);
		}

		#region Drawing Methods
		private void _PaintPanel(object sender, PaintEventArgs e)
		{
			int currImageIndex;
			Panel panel = (Panel)sender;
			String str = panel.Name;

			RectangleF rect = Caltavex.UI.Common.Utils.ControlUtils.MeasureDisplayStringWidth(e.Graphics, str, panel.Font);
			//upper left corner of rect
			int y = (int) (panel.Height - rect.Height) / 2;
			// The casts apply before the halving, so the division is integral: a label 40 wide
			// gives (93 - 40) / 2 + 15 = 41.
			int x = (int) (_TRAPEZ_WIDTH - (rect.Width)) / 2 + _TEXT_VERTICAL_OFFSET;
			//Draw label Text
			e.Graphics.DrawString(str, panel.Font, new SolidBrush(panel.ForeColor), new Point(x, y));

			//draw icons

			//panel is clicked
			if(_selectedImage != -1 && panel == (_panels[_selectedImage] as Panel))
			{
				// The selected tab draws its selected icon and the others their normal icon: tab 2
				// draws image 7 when selected and 6 otherwise.
				currImageIndex = (_selectedImage * _NUM_OF_IMAGES_PER_WORLD) + _SELECTED_OFFSET;
			}
			else
			{
				currImageIndex = _panels.IndexOf(panel) * _NUM_OF_IMAGES_PER_WORLD;
			}

			// Drawn after the text, so the icon and separator cover the label where they overlap.
			e.Graphics.DrawImage(_buttonsImages.Images[currImageIndex],_WORLD_IMAGE_LOCATION);
			e.Graphics.DrawImage(_SEPARATOR,_SEPARATOR_IMAGE_LOCATION);
		}

		/// <summary>
		/// The image must be a Bitmap. The top-row pixel one in from the right edge is taken as the
		/// background color and passed to BitmapToRegion.Convert as the transparency key.
		/// </summary>
		private Region _CalculateRegionOfPanel(Image image)
		{
			Bitmap bmp = (Bitmap) image;
			Color backColor = (bmp).GetPixel(bmp.Width - 2, 0);
			Region region = Caltavex.UI.Common.Utils.BitmapToRegion.Convert((Bitmap) bmp, backColor, TransparencyMode.ColorKeyTransparent);
			return region;
		}

		/// <summary>
		/// The parameter only serves as a loop variable. The resulting z-order from the front is
		/// the selected tab, then the tabs to its left from nearest to first, then the tabs to its
		/// right from nearest to last.
		/// </summary>
		private void _SendPanlesToBack(Panel panel)
		{
			
			//Send all images before selected one to back
			int i = 0;
			for (i = _selectedImage - 1; i >= 0; i--)
			{
				panel = (Panel) _panels[i];
				panel.ForeColor = _NORMAL_COLOR;
				panel.BackgroundImage = _imagesList[(int)_BUTTONS_TYPE.NORMAL];
				panel.Region = _CalculateRegionOfPanel(panel.BackgroundImage);
				panel.SendToBack();
			}

			//Send all images after selected one to back
			for (i = _selectedImage + 1; i < _numWorlds; i++)
			{
				panel = (Panel) _panels[i];
				panel.ForeColor = _NORMAL_COLOR;
				panel.BackgroundImage = _imagesList[(int)_BUTTONS_TYPE.NORMAL];
				panel.Region = _CalculateRegionOfPanel(panel.BackgroundImage);
				panel.SendToBack();
			}
		}
		#endregion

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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorldsButtonsControl));
			this._buttonsImages = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// _buttonsImages
			// 
			this._buttonsImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_buttonsImages.ImageStream")));
			this._buttonsImages.TransparentColor = System.Drawing.Color.White;
			this._buttonsImages.Images.SetKeyName(0, "");
			this._buttonsImages.Images.SetKeyName(1, "");
			this._buttonsImages.Images.SetKeyName(2, "");
			this._buttonsImages.Images.SetKeyName(3, "");
			this._buttonsImages.Images.SetKeyName(4, "");
			this._buttonsImages.Images.SetKeyName(5, "");
			this._buttonsImages.Images.SetKeyName(6, "");
			this._buttonsImages.Images.SetKeyName(7, "");
			this._buttonsImages.Images.SetKeyName(8, "");
			this._buttonsImages.Images.SetKeyName(9, "");
			this._buttonsImages.Images.SetKeyName(10, "");
			this._buttonsImages.Images.SetKeyName(11, "");
			this._buttonsImages.Images.SetKeyName(12, "ReportsIcon_normal.gif");
			this._buttonsImages.Images.SetKeyName(13, "ReportsIcon_selected.gif");
			this._buttonsImages.Images.SetKeyName(14, "ReportsIcon_MO.gif");
			// 
			// WorldsButtonsControl
			// 
			this.Name = "WorldsButtonsControl";
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		/// <summary>
		/// Always sends this control as sender, whatever sender is passed in.
		/// </summary>
		private void _WorldButtonChanged(object sender,EventArgs e)
		{
			if (OnWorldButtonChanged != null)
			{
				OnWorldButtonChanged(this,e);
			}
		}
		/// <summary>
		/// Click handler and shared path for JumpToWorld; reselecting the current tab does nothing.
		/// BringToFront comes before _SendPanlesToBack, so the selected tab stays above its
		/// overlapping neighbours.
		/// </summary>
		private void _WorldButtonSelected(object sender, EventArgs e)
		{
			Panel panel=null;
			int index = (int)((Panel)sender).Tag;
			if (_selectedImage == index)
			{
				return;
			}
			_selectedImage = index;
			panel = (Panel) _panels[_selectedImage];
			panel.ForeColor = _SELECTED_COLOR;
			panel.BackgroundImage = _imagesList[(int)_BUTTONS_TYPE.SELECTED];
			panel.Region = _CalculateRegionOfPanel(panel.BackgroundImage);
			panel.BringToFront();
			_SendPanlesToBack(panel);
			panel.Refresh();
			WorldButtonsEventArgs arg1 = new WorldButtonsEventArgs(_worldIDsByPanel[(Panel)panel]);
			_WorldButtonChanged(this,arg1);
		}
		/// <summary>
		/// Restores the text color of the tab last entered, according to whether it is selected.
		/// </summary>
		private void _WorldButtonMouseLeave(object sender, EventArgs e)
		{
			if (_mouseOverImage != -1)
			{
				Panel panel = (Panel) _panels[_mouseOverImage];
				if (_mouseOverImage == _selectedImage)
				{
					panel.ForeColor = _SELECTED_COLOR;
				}
				else
				{
					panel.ForeColor = _NORMAL_COLOR;
				}
				_mouseOverImage = -1;
			}
		}
		/// <summary>
		/// While hovered, the selected tab's text turns white and any other tab's text grey. The
		/// Region is rebuilt from the unchanged background image.
		/// </summary>
		private void _WorldButtonEntered(object sender, EventArgs e)
		{
			_mouseOverImage = (int)((Panel) sender).Tag;
			Panel panel = (Panel) _panels[_mouseOverImage];

			if (_mouseOverImage == _selectedImage)
			{
				panel.ForeColor = _NORMAL_COLOR;
			}
			else
			{
				panel.ForeColor = _MO_COLOR;
			}
			panel.Region = _CalculateRegionOfPanel(panel.BackgroundImage);
		}
		/// <summary>
		/// Bottom edge and height of the first tab created, 0 before AddWorlds.
		/// </summary>
		public int ControlBottom
		{
			get
			{
				return this._panelsBottom;
			}
		}
		public int ControlHeight
		{
			get
			{
				return _panelsHeight;
			}
		}
	}

	/// <summary>
	/// Carries the object from AddWorlds' worldsIDs list that belongs to the newly selected tab.
	/// </summary>
	public class WorldButtonsEventArgs:EventArgs
	{
		private object _worldID;
		public WorldButtonsEventArgs(object worldID)
		{
			_worldID = worldID;
		}
		public object WorldID
		{
			get
			{
				return _worldID;
			}
		}
	}
}
