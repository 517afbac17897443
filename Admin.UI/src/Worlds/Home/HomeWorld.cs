/*
 * Builds the home screen world: a white panel filling the world, a brand image painted in its
 * bottom-right corner, and two HomeRegion panels (tasks and status) placed at fixed positions. The
 * constructor sets the world's name, context, localized title and button images, registers this
 * instance's features with FeatureManager, and then runs _InitWorld. That method creates the
 * regions first and then reads the embedded homeconfig.xml. The layout section of that file lists,
 * per region, which nuggets to place and where, and the nuggets section holds each nugget's
 * definition by name. Each region's nuggets are stored in a list, and those that report themselves
 * shown are inserted into the region.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.Home
{
    using System.Reflection;
    using System.IO;
    using System.Xml;
    using System.Collections.Generic;
    using System.Resources;

    using System.Windows.Forms;
    using System.Drawing;
    using System.Collections;
    using Caltavex.UI.Common.Utils;
    using Caltavex.UI.Common.Utils.Platform;

    using Caltavex.Utils;
    using Caltavex.Utils.DependencyInjection;
    using Caltavex.Utils.Resources;
    using Caltavex.Utils.Xml;
    using Caltavex.Utils.Services;

    using Caltavex.Common;
    using Caltavex.Common.Device;

    using Caltavex.UI.Common.Utils.Platform.Worlds;
    using Caltavex.UI.Common.Controls.Layout;

    using Caltavex.Common.Login;

    using Caltavex.Protector.Admin.UI.Worlds.Home.Controls;
    using Caltavex.Utils.Platform.Features;

    public class HomeWorld : BaseWorld
    {
        public const string WORLD_NAME = "HomeWorld";

        #region Private Constants

        private const string HOME_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.Home.";
        private const string CONFIGURATION_FILE = HOME_FOLDER + "homeconfig.xml";
        
        private const string IMAGES_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.Home.Images.";

        private const string IMAGE_HOME = IMAGES_FOLDER + "HomeIconNormal.gif";
        private const string IMAGE_HOME_SEL = IMAGES_FOLDER + "HomeIconSelected.gif";
        private const string IMAGE_BRAND_BACK = "WORLDS_BACKGROUND";

        /// <summary>
        /// Resource keys rather than display text; they are looked up through _resourceManager to
        /// get localized strings.
        /// </summary>
        private abstract class Strings
        {
            public static string HomeWorld_Title = "HomeWorld_Title";
            public static string HomeWorld_RegionTasksTitle = "HomeWorld_RegionTasksTitle";
            public static string HomeWorld_RegionStatusTitle = "HomeWorld_RegionStatusTitle";
        }
        /// <summary>
        /// Element and attribute names of homeconfig.xml, together with the two region ids that the
        /// loader recognises.
        /// </summary>
        private abstract class XmlHome
        {
            public static string REGION_ID_TASKS = "rTasks";
            public static string REGION_ID_STATUS = "rStatus";

            public static string X_ROOT = "configuration";
            public static string X_LAYOUT = "layout";

            public static string X_REGION = "region";
            public static string X_ELEMENT = "element";
            public static string X_NUGGET = "nugget";
            public static string X_TYPE = "type";

            public static string X_NUGGETS = "nuggets";
            public static string X_BASE_NUGGET = "BaseNugget";
            public static string X_SHORT_NUGGET = "ShortBaseNugget";
            public static string X_NUGGETPAGE = "page";
            public static string X_NUGGETPAGES = "pages";

            public static string X_REGION_ID = "id";

            public static string X_NUGGET_NAME = "name";
            public static string X_NUGGET_XPOS = "xPos";
            public static string X_NUGGET_YPOS = "yPos";
            public static string X_NUGGET_TYPE_SEMI = "semi";
        }
        #endregion

        #region Private Members
        private ResourceManager _resourceManager;
        
        private LayoutPanel _mainPanel;
       
        private Image _backgroundImage;

        private HomeRegion rTasks;
        private IList<BaseNugget> _TaskRegionNuggets;
        
        private HomeRegion rStatus;
        private IList<BaseNugget> _StatusRegionNuggets;

        private readonly object WORLD_ID = "Home";
        #endregion

        #region Constructors and Destructors
        public HomeWorld()
        {
       
            InitializeComponent();
            // The resource set is named after this assembly plus ".Strings". It must be open
            // before the world title and the region titles are looked up.
            _resourceManager = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");

            IServiceRegistry commonServiceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");

            context_ = WORLD_NAME;
            name_ = WORLD_NAME;
            title_ = LocalizationUtils.GetString(_resourceManager,Strings.HomeWorld_Title);

            // Each FromStream call makes its own Image, so the normal and hover images are
            // separate objects loaded from the same resource.
            image_ = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_HOME));
            imageHover_ = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_HOME));
            imagePressed_ = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGE_HOME_SEL));

            // The branding image comes back as bytes and is wrapped in a MemoryStream;
            // _mainPanel_Paint draws it on every repaint.
            _backgroundImage = Image.FromStream(new MemoryStream(BrandingUtils.GetImage(IMAGE_BRAND_BACK)));
            
            // Registers features created from this instance; the methods below carry the
            // FeatureAttribute names ActivateHomeWorld and RefreshHomeWorld.
            FeatureManager.AddFeatureRange(Feature.CreateFeatures(this));

            // Runs last, after _resourceManager is set, because the regions take it in Init and
            // the loader passes it to each nugget.
            _InitWorld();
        }

        #endregion

        #region FeatureStore

        [FeatureAttribute("ActivateHomeWorld")]
        public void ActivateHomeWorld()
        {
            Activate();
        }

        [FeatureAttribute("RefreshHomeWorld")]
        public void RefreshHomeWorld()
        {
            this._mainPanel.Refresh();
        }

        #endregion FeatureStore

        #region Private Functions

        /// <summary>
        /// The region fields must exist before loading. With rTasks and rStatus still null, the
        /// loader would match no region and would silently load no nuggets.
        /// </summary>
        private void _InitWorld()
		{
			//load configuration and layout
			this.SuspendLayout();
			//build regions. MUST be before loading xml.
			_CreateRegions();
			//load xml
			_LoadConfigurationXML();
			this.ResumeLayout();

		}
		
		private void _CreateRegions()
		{
			//Tasks region
			rTasks = new HomeRegion();
			rTasks.Init(Strings.HomeWorld_RegionTasksTitle,
                        2,_resourceManager);
			// The tasks region sits at (15, 10) and is 300 high, so it ends at y 310. The status
			// region starts at y 325, leaving a 15-pixel gap, and both share the left edge of 15.
			rTasks.Left = 15;
			rTasks.Top = 10;
			rTasks.Width = 1100;
			rTasks.Height = 300;
			_TaskRegionNuggets = new List<BaseNugget>();
			
			//Status region
			rStatus = new HomeRegion();
			rStatus.Init(Strings.HomeWorld_RegionStatusTitle,
                         1,_resourceManager);
			rStatus.Left = 15;
			rStatus.Top = 325;
			rStatus.Width = 700;
			rStatus.Height = 300;
			_StatusRegionNuggets = new List<BaseNugget>();

			_mainPanel.SuspendLayout();
			_mainPanel.Controls.Add(rTasks);
			_mainPanel.Controls.Add(rStatus);
			_mainPanel.ResumeLayout();
		}
		
		private void _LoadConfigurationXML()
		{
			XmlDocument xmlDoc = new XmlDocument();
			// Reads the whole embedded configuration as text; CONFIGURATION_FILE is a manifest
			// resource name, so the file must be compiled as an embedded resource.
			StreamReader sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(CONFIGURATION_FILE));
            xmlDoc.LoadXml(sr.ReadToEnd());
			
			//get layout info
			XmlElement layoutElement = (XmlElement) xmlDoc.SelectSingleNode(XmlHome.X_ROOT + "/" + XmlHome.X_LAYOUT);
			foreach (XmlNode region in layoutElement.ChildNodes)
			{
				XmlElement regionData;
				try
				{
					// Casting a non-element child, such as a comment or whitespace node, to
					// XmlElement throws, and the catch skips it.
					regionData = (XmlElement) region;
				}
				catch 
				{
					continue;
				}
				
				HomeRegion currentRegion = null;
				IList<BaseNugget> currentRegionNuggetsList = null;

				// Ids other than rTasks and rStatus leave currentRegion null, so that region's
				// entries are ignored.
				if (regionData.GetAttribute(XmlHome.X_REGION_ID) == XmlHome.REGION_ID_TASKS)
				{
					currentRegion = rTasks;
					currentRegionNuggetsList = _TaskRegionNuggets;
				}
				if (regionData.GetAttribute(XmlHome.X_REGION_ID) == XmlHome.REGION_ID_STATUS)
				{
					currentRegion = rStatus;
					currentRegionNuggetsList = _StatusRegionNuggets;
				}

				if (currentRegion != null)
				{
					//get nuggets for the region
					foreach (XmlNode element in regionData.ChildNodes)
					{
						XmlElement nuggetInstance;
						try
						{
							nuggetInstance = (XmlElement) element;
						}
						catch 
						{	
							continue;
						}
						
						string nuggetName = XmlUtils.GetAttributeValue(nuggetInstance,
                                                                       XmlHome.X_NUGGET_NAME,
                                                                       false);

						// Entries whose name value comes back empty are skipped.
						if (nuggetName == string.Empty)
							continue;

						//look for the nugget with that name in the full nuggets list

						string currentNuggetString = XmlHome.X_ROOT + "/" 
                                                     + XmlHome.X_NUGGETS + "/" 
                                                     + XmlHome.X_NUGGET + "[@name = \"" 
                                                     + nuggetName + "\"]";

						// The XPath picks the definition under configuration/nuggets whose name
						// attribute matches. For example, the name X gives
						// configuration/nuggets/nugget[@name = "X"], and the first match is used.
						XmlElement nugget = (XmlElement) xmlDoc.SelectSingleNode(currentNuggetString);
						//check which kind of nugget is needed
						
						BaseNugget tempNugget = new BaseNugget();

						// Semi mode is chosen only when the instance's type attribute is exactly
						// "semi"; any other value or an empty one gives a regular nugget.
						bool isSemi = XmlUtils.GetAttributeValue(nuggetInstance,
                                                                 XmlHome.X_TYPE,
                                                                 false) == XmlHome.X_NUGGET_TYPE_SEMI;
						
						// The nugget receives its whole definition element as an XML string, plus
						// the resource manager for localized text.
						tempNugget.Init(nugget.OuterXml,_resourceManager,isSemi);

						// Positions are parsed with int.Parse, so a value it cannot read throws
						// FormatException and stops the rest of the loading. For example, xPos="1"
						// yPos="0" gives XPos 1 and YPos 0.
						tempNugget.XPos = int.Parse(XmlUtils.GetAttributeValue(nuggetInstance,
                                                                               XmlHome.X_NUGGET_XPOS,
                                                                               false));
						tempNugget.YPos = int.Parse(XmlUtils.GetAttributeValue(nuggetInstance,
                                                                               XmlHome.X_NUGGET_YPOS,
                                                                               false));

						currentRegionNuggetsList.Add(tempNugget);
					}

					// Called once per region after all of its entries are read, so each region is
					// filled in a single pass.
					_UpdateNuggetsVisibility(currentRegion,currentRegionNuggetsList);
				}
			}
		}

		private void _UpdateNuggetsVisibility()
		{
			_UpdateNuggetsVisibility(rStatus,_StatusRegionNuggets);
			rStatus.Refresh();
			_UpdateNuggetsVisibility(rTasks,_TaskRegionNuggets);
			rTasks.Refresh();
		}
		
		private void _UpdateNuggetsVisibility( HomeRegion region,
			IList<BaseNugget> nuggets )
		{
			// Clearing first makes the rebuild repeatable: nuggets and splitters from an earlier
			// pass are removed before the list is inserted again.
			region.ClearAllNuggets();
			region.ClearSplitters();

			foreach (BaseNugget currentNugget in nuggets)
			{
				// Each nugget decides its own ShowNugget flag here; hidden nuggets stay in the
				// list but get no place in the region.
				currentNugget.UpdateVisibility();
				if (currentNugget.ShowNugget)
				{
					region.InsertNugget(currentNugget,currentNugget.XPos,currentNugget.YPos);
				}
			}
			region.FinalizeLayout();
		}

        private void InitializeComponent()
        {
            this._mainPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.SuspendLayout();

            this._mainPanel.BackColor = System.Drawing.Color.White;
            this._mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mainPanel.Location = new System.Drawing.Point(0, 0);
            this._mainPanel.Name = "_mainPanel";
            this._mainPanel.PreferredSize = new System.Drawing.Size(150, 150);
            this._mainPanel.Size = new System.Drawing.Size(150, 150);
            this._mainPanel.TabIndex = 0;
            this._mainPanel.Paint += new System.Windows.Forms.PaintEventHandler(this._mainPanel_Paint);

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._mainPanel);
            this.Name = WORLD_NAME;
            this.ResumeLayout(false);
        }


        #endregion

        #region Event Handlers

        private void _mainPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Anchors the image to the bottom-right corner. With an 800x600 client area and a
            // 200x100 image, it is drawn at (600, 500); a panel smaller than the image gives
            // negative coordinates, which clip its left or top.
            e.Graphics.DrawImage(_backgroundImage,
                                 this._mainPanel.ClientSize.Width - _backgroundImage.Width,
                                 this._mainPanel.ClientSize.Height - _backgroundImage.Height);
            
        }

        #endregion
        
        #region Initializer
        /// <summary>
        /// Holds a logged-in user through LoggedInUser, which is null until set.
        /// </summary>
        public class Initializer
        {
            private ILogin _loggedInUser;

            public Initializer()
            {
                _loggedInUser = null;
            }

            public ILogin LoggedInUser
            {
                set { _loggedInUser = value; }
                get { return _loggedInUser; }
            }
        }

        #endregion
    }
}
