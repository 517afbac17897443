/*
 * Hosts a home-screen panel whose content is a set of pages described by an XML string. Init reads
 * the title key, icon resource, optional license feature and permission, creates each listed page
 * by type name from the executing assembly, and shows the root page. Navigation keeps a stack of
 * page IDs: Navigate pushes an ID and shows that page, the back button pops one, and _ShowPage
 * swaps the page into the container. Pages reach Navigate through the delegate that
 * BaseNuggetPage.Init registers. UpdateVisibility turns the license and permission into the
 * ShowNugget flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Xml;
using Caltavex.Common;
using Caltavex.Utils;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Services;
using System.Resources;
using Caltavex.Utils.Licensing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Xml;

namespace Caltavex.Protector.Admin.UI.Worlds.Home.Controls
{
	public class BaseNugget : System.Windows.Forms.UserControl, INugget
	{
		/// <summary>
		/// Element and attribute names read from the nugget XML: the root element carries
		/// subjectkey, iconpath, rootpage, license and permission, and each child of pages carries
		/// type and id.
		/// </summary>
		private abstract class XmlNugget
		{
			public static String X_NUGGET_ROOT = "nugget";
			public static String X_NUGGET_PAGES = "pages";

			public static String X_NUGGET_SUBJECT_KEY = "subjectkey";
			public static String X_NUGGET_ICON_PATH = "iconpath";
			public static String X_NUGGET_TYPE = "type";
			public static String X_NUGGET_PAGE_ID = "id";
			public static String X_NUGGET_ROOTINDEX = "rootpage";
			public static String X_NUGGET_LICENSE = "license";
			public static String X_NUGGET_PERMISSION = "permission";
		}

		#region private decs
		/// <summary>
		/// Prefix of embedded manifest resource names, so BACK_IMAGE is a full resource name.
		/// </summary>
		private const string IMAGES_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.Home.Images.";
		private const string BACK_IMAGE = IMAGES_FOLDER + "backarrow.gif";

		private const int FULL_HEIGHT = 250;
		private const int SEMI_HEIGHT = 125;

		/// <summary>
		/// A string table that holds all the RM keys used by the base nugget.
		/// </summary>
		private abstract class Strings
		{
			public static string BaseNugget_Back = "BaseNugget_Back";
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The resource manager connected to this control.
		/// </summary>
		private ResourceManager _resourceManager;

		/// <summary>
		/// A dictionary [<PageID int="page id number"/> , <Page class=BaseNuggetPage/>]
		/// </summary>
		private Dictionary<int, BaseNuggetPage> _nuggetPages;

		/// <summary>
		/// A stack that represents the n-deep call stack (menu level) that is displayed.
		/// </summary>
		private Stack<int> _nuggetPagesStack;
		
		/// <summary>
		/// Indicates wether to show this nugget or not.
		/// </summary>
		private bool _showNugget;

		/// <summary>
		/// Zero means no license feature is required; set from the license attribute in Init.
		/// </summary>
		private ApplicationFeatures _license;
		private string _permission;

		private TaskTitle _nuggetTitle;
		private System.Windows.Forms.PictureBox _pbTop;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _backpanel;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout BaseNuggetLayout;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _nuggetpagecontainer;
		private Syncfusion.Windows.Forms.Tools.BorderLayout _backpanelLayout;
		private Syncfusion.Windows.Forms.Tools.BorderLayout _nuggetpageLayout;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _backbtncontainer;
		private Caltavex.Protector.Admin.UI.Controls.Home.TaskItem _btnBack;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout _backbtncontainerLayout;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _layoutplaceholder;
		/// <summary>
		/// Page ID that represents the root page of the nugget.
		/// </summary>
		private int _nRootIndex = -1;
		private int _xPos;
		private int _yPos;
		#endregion

		/// <summary>
		/// InitializeComponent must run before _InitImages, because it creates the _btnBack control
		/// whose icon is set there.
		/// </summary>
		public BaseNugget()
		{
			InitializeComponent();
			_nuggetPages = new Dictionary<int, BaseNuggetPage>();
			_nuggetPagesStack = new Stack<int>();
			_showNugget = true;

			_InitImages();
		}

        /// <summary>
        /// The resource manager is stored before Init(sXML) runs, because the title caption and
        /// each page's Init use it. Height is 125 for half size, otherwise 250.
        /// </summary>
        public void Init(string sXML, ResourceManager _rm, bool bHalfSize)
        {
            _resourceManager = _rm;

            _Localize();

            if (bHalfSize)
                Height = SEMI_HEIGHT;

            else
                Height = FULL_HEIGHT;

            Init(sXML);            
        }

		/// <summary>
		/// A license check that fails hides the nugget and skips the permission check. The
		/// permission is checked for the VIEW right only when the license passes or none is set.
		/// Neither set leaves the nugget shown.
		/// </summary>
		public void UpdateVisibility() {
			IServiceRegistry commonServiceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
			ILicensingInfo _licenser = commonServiceRegistry.GetService<ILicensingInfo>();
			_showNugget = true;

			// The enum value's name is what the licensing service is asked about.
			if (_license != 0 &&
				!_licenser.IsFeatureEnabled(_license.ToString())) {
				_showNugget = false;
			}
			else if(!String.IsNullOrEmpty(_permission)) {
				Caltavex.Common.Login.AccessRightsValidator _validator = DIUtils.GetComponent<Caltavex.Common.Login.AccessRightsValidator>("AccessRightsValidator");

				if (!_validator.Validate(_permission, Caltavex.Common.Login.AccessRights.Rights.VIEW, false)) {
					_showNugget = false;
				}
			}
		}

		/// <summary>
		/// Gets the indication of wether to show this nugget or not.
		/// </summary>
		public bool ShowNugget
		{
			get { return _showNugget; }
		}

		public int XPos
		{
			get { return _xPos; }
			set { _xPos = value; }
		}

		public int YPos
		{
			get { return _yPos; }
			set { _yPos = value; }
		}

		/// <summary>
		/// Localized the current page elements.
		/// </summary>
		private void _Localize()
		{
			_btnBack.Description = LocalizationUtils.GetString(_resourceManager, BaseNugget.Strings.BaseNugget_Back);
		}

		/// <summary>
		/// Initialized the internal images of the nugget that are not defined in the XML.
		/// </summary>
		private void _InitImages()
		{
			_btnBack.TaskIcon = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(BACK_IMAGE));
		}


		/// <summary>
		/// The back strip and the grey and white panel colours go together; hiding them returns
		/// both panels to transparent.
		/// </summary>
		private void _ShowBack(bool bShow)
		{
			if (bShow)
			{
				_backbtncontainer.Visible = true;
				_backpanel.BackColor = System.Drawing.Color.LightGray;
				_nuggetpagecontainer.BackColor = Color.White;
			}
			else
			{
				_backbtncontainer.Visible = false;
				_backpanel.BackColor = Color.Transparent;
				_nuggetpagecontainer.BackColor = Color.Transparent;
			}
		}

		/// <summary>
		/// The back button is visible only while the stack holds more than one ID, so after Pop at
		/// least one entry is left for Peek. Example: stack [root, 3, 7] pops 7 and shows page 3.
		/// </summary>
		private void _GoBack()
		{
			_nuggetPagesStack.Pop();

			int nIndex = _nuggetPagesStack.Peek();

			_ShowPage(_nuggetPages[nIndex]);
		}

		private void _btnBack_OnTaskClick(object sender, EventArgs e)
		{
			_GoBack();
		}

		/// <summary>
		/// Small helper that does the common logic of page navigation.
		/// </summary>
		/// <seealso cref="_InitRootPage"/>
		/// <param name="nuggetPage"></param>
		private void _ShowPage(BaseNuggetPage nuggetPage)
		{
			// Layout is suspended so removing the old page and adding the new one are laid out
			// once.
			_nuggetpagecontainer.SuspendLayout();
			_ClearCurrentNuggetPage();
			// The page reloads its data each time it is shown, not only when created.
			nuggetPage.RefreshData();
			_nuggetpagecontainer.Controls.Add(nuggetPage);
			_nuggetpageLayout.SetPosition(nuggetPage, BorderPosition.North);
			// Callers push the page ID before calling here, so a count of 1 means the root page
			// and the back strip stays hidden.
			_ShowBack(_nuggetPagesStack.Count > 1);
			_nuggetpagecontainer.ResumeLayout();
		}

		/// <summary>
		/// Initialized the root page and resets the call stack.
		/// </summary>
		/// <param name="nIndex"></param>
		private void _InitRootPage(int nIndex)
		{
			// Get the page of the root index
			BaseNuggetPage nuggetPage = _nuggetPages[nIndex];
			// Any earlier history is dropped so the root is the only entry and Back is hidden.
			_ClearPagesCallStack();

			_nuggetPagesStack.Push(nIndex);

			_ShowPage(nuggetPage);
		}

		/// <summary>
		/// Resets the page call stack.
		/// In other words back to the root page of the nugget
		/// </summary>
		private void _ClearPagesCallStack()
		{
			_nuggetPagesStack.Clear();
		}

		/// <summary>
		/// Removes all '<see cref="BaseNuggetPage"/>' typed 
		/// controls that are inside the nugget body.
		/// </summary>
		private void _ClearCurrentNuggetPage()
		{
			foreach (Control control in _nuggetpagecontainer.Controls)
			{
				if (control.GetType().IsSubclassOf(typeof(BaseNuggetPage)))
				{
					_nuggetpagecontainer.Controls.Remove(control);
				}
			}
		}

		/// <summary>
		/// Returns a generic page from a given desired type.
		/// </summary>
		/// <param name="sType">The type of the wanted page.</param>
		/// <returns>The generic page</returns>
		private BaseNuggetPage _CreatePageFromType(string sType)
		{
			// Page types are looked up only in the executing assembly, by full type name.
			Assembly _assembly = Assembly.GetExecutingAssembly();
			Type _type = _assembly.GetType(sType);

			try
			{
				BaseNuggetPage _page = (BaseNuggetPage)_assembly.CreateInstance(sType);
				_page.Init(this, _resourceManager);

				return _page;
			}
			catch
			{
				return null;
			}
		}

		public void Init(string sXML)
		{
			System.Xml.XmlDocument _xmlDoc = new System.Xml.XmlDocument();
			_xmlDoc.LoadXml(sXML);

			// Prepeare the nugget subject.
			XmlElement _nuggetElement = (XmlElement)_xmlDoc.FirstChild;
			// Failures while reading the license or permission or updating visibility are
			// swallowed, so the rest of the nugget is still built.
			try {
				_license = 0;
				String licenseFeature = XmlUtils.GetAttributeValue(_nuggetElement, XmlNugget.X_NUGGET_LICENSE, false);
				if (!String.IsNullOrEmpty(licenseFeature)) {
					_license = (ApplicationFeatures)Enum.Parse(typeof(ApplicationFeatures), licenseFeature);
				}

				_permission = XmlUtils.GetAttributeValue(_nuggetElement, XmlNugget.X_NUGGET_PERMISSION, false);
				
				//The license features needs to be checked here
				UpdateVisibility();
			}
			catch { }
			
			// The subject key is a resource key; the caption is its localized string.
			string sSubjectKey = XmlUtils.GetAttributeValue(_nuggetElement, XmlNugget.X_NUGGET_SUBJECT_KEY);
			_nuggetTitle.Caption = LocalizationUtils.GetString(_resourceManager, sSubjectKey);

			// Build the icon path
			string sIconPath = XmlUtils.GetAttributeValue(_nuggetElement, XmlNugget.X_NUGGET_ICON_PATH);
			try
			{
				// An empty icon path leaves the image as it was; a load failure clears it.
				if (sIconPath != string.Empty)
					_pbTop.Image = System.Drawing.Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(sIconPath));
			}
			catch
			{
				_pbTop.Image = null;
			}

			// Pages from an earlier Init are dropped so a new XML replaces them.
			_nuggetPages.Clear();
			XmlNode _pagesNode = _nuggetElement.SelectSingleNode(XmlNugget.X_NUGGET_PAGES);

			foreach (XmlNode _pageNode in _pagesNode.ChildNodes)
			{
				XmlElement _pageElement;

				try
				{
					// Child nodes that are not elements, such as comments, fail the cast and are
					// skipped.
					_pageElement = (XmlElement)_pageNode;
				}
				catch
				{
					continue;
				}

				string sType = XmlUtils.GetAttributeValue(_pageElement, XmlNugget.X_NUGGET_TYPE);
				BaseNuggetPage _basePage = _CreatePageFromType(sType);

				if (_basePage != null)
				{
					// The id must parse as an integer; a repeated id makes Dictionary.Add throw.
					int nID = Int32.Parse(XmlUtils.GetAttributeValue(_pageElement, XmlNugget.X_NUGGET_PAGE_ID));
					_nuggetPages.Add(nID, _basePage);
				}
			}

			// Get the initial page of the nugget.
			_nRootIndex = Int32.Parse(XmlUtils.GetAttributeValue(_nuggetElement, XmlNugget.X_NUGGET_ROOTINDEX));

			// The rootpage ID must match a created page, or the dictionary lookup in _InitRootPage
			// throws.
			_InitRootPage(_nRootIndex);
		}

		/// <summary>
		/// Navigates the nugget to a page with the specifed ID.
		/// </summary>
		/// <param name="nPageID"></param>
		public void Navigate(int nPageID)
		{
			// -1 asks to return to the root: the history is cleared and the root is pushed as the
			// only entry. Before Init has set a root, the call does nothing.
			if (nPageID == -1)
			{
				if (_nRootIndex != -1)
				{
					_nuggetPagesStack.Clear();
					nPageID = _nRootIndex;
				}
				else
				{
					return;
				}
			}


			// Unknown page IDs are ignored and leave the stack and shown page unchanged.
			if (_nuggetPages.ContainsKey(nPageID) == false)
				return;


			// Pushing before showing lets _ShowPage see the new depth when deciding on the back
			// strip.
			_nuggetPagesStack.Push(nPageID);
			_ShowPage(_nuggetPages[nPageID]);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this._pbTop = new System.Windows.Forms.PictureBox();
			this.BaseNuggetLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._backpanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._nuggetpagecontainer = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._backbtncontainer = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._btnBack = new Caltavex.Protector.Admin.UI.Controls.Home.TaskItem();
			this._layoutplaceholder = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._nuggetTitle = new Caltavex.Protector.Admin.UI.Worlds.Home.Controls.TaskTitle();
			this._backpanelLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this._nuggetpageLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this._backbtncontainerLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this._pbTop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.BaseNuggetLayout)).BeginInit();
			this._backpanel.SuspendLayout();
			this._nuggetpagecontainer.SuspendLayout();
			this._backbtncontainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._backpanelLayout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._nuggetpageLayout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._backbtncontainerLayout)).BeginInit();
			this.SuspendLayout();
			// 
			// _pbTop
			// 
			this.BaseNuggetLayout.SetConstraints(this._pbTop, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._pbTop.Location = new System.Drawing.Point(0, 0);
			this._pbTop.Margin = new System.Windows.Forms.Padding(0);
			this._pbTop.Name = "_pbTop";
			this._pbTop.Size = new System.Drawing.Size(24, 24);
			this._pbTop.TabIndex = 4;
			this._pbTop.TabStop = false;
			this.BaseNuggetLayout.ContainerControl = this;
			// 
			// _backpanel
			// 
			this._backpanel.BackColor = System.Drawing.Color.Transparent;
			this.BaseNuggetLayout.SetConstraints(this._backpanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(3, 0, 0, 0), 0, 0, false));
			this._backpanel.Controls.Add(this._nuggetpagecontainer);
			this._backpanel.Location = new System.Drawing.Point(27, 24);
			this.BaseNuggetLayout.SetMinimumSize(this._backpanel, new System.Drawing.Size(223, 226));
			this._backpanel.Name = "_backpanel";
			this.BaseNuggetLayout.SetPreferredSize(this._backpanel, new System.Drawing.Size(223, 226));
			this._backpanel.PreferredSize = new System.Drawing.Size(223, 226);
			this._backpanel.Size = new System.Drawing.Size(223, 226);
			this._backpanel.TabIndex = 6;
			// 
			// _nuggetpagecontainer
			// 
			this._nuggetpagecontainer.BackColor = System.Drawing.Color.Transparent;
			this._nuggetpagecontainer.Controls.Add(this._backbtncontainer);
			this._nuggetpagecontainer.Location = new System.Drawing.Point(1, 0);
			this._nuggetpagecontainer.Name = "_nuggetpagecontainer";
			this._backpanelLayout.SetPosition(this._nuggetpagecontainer, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this._nuggetpagecontainer.PreferredSize = new System.Drawing.Size(221, 225);
			this._nuggetpagecontainer.Size = new System.Drawing.Size(221, 225);
			this._nuggetpagecontainer.TabIndex = 7;
			// 
			// _backbtncontainer
			// 
			this._backbtncontainer.Controls.Add(this._btnBack);
			this._backbtncontainer.Controls.Add(this._layoutplaceholder);
			this._backbtncontainer.Location = new System.Drawing.Point(5, 201);
			this._backbtncontainer.Name = "_backbtncontainer";
			this._nuggetpageLayout.SetPosition(this._backbtncontainer, Syncfusion.Windows.Forms.Tools.BorderPosition.South);
			this._backbtncontainer.PreferredSize = new System.Drawing.Size(211, 24);
			this._backbtncontainer.Size = new System.Drawing.Size(211, 24);
			this._backbtncontainer.TabIndex = 6;
			this._backbtncontainer.Visible = false;
			// 
			// _btnBack
			// 
			this._backbtncontainerLayout.SetConstraints(this._btnBack, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._btnBack.AutoSize = true;
			this._btnBack.Cursor = System.Windows.Forms.Cursors.Hand;
			this._btnBack.Description = "Back";
			this._btnBack.Empty = false;
			this._btnBack.HideIconWhenEmpty = false;
			this._btnBack.Location = new System.Drawing.Point(154, 1);
			this._btnBack.Name = "_btnBack";
			this._btnBack.PreferredSize = new System.Drawing.Size(57, 21);
			this._btnBack.ShowIcon = true;
			this._btnBack.Size = new System.Drawing.Size(57, 21);
			this._btnBack.TabIndex = 8;
			this._btnBack.TaskFont = new System.Drawing.Font("Verdana", 8.25F);
			this._btnBack.TaskIcon = null;
			this._btnBack.OnTaskClick += new System.EventHandler(this._btnBack_OnTaskClick);
			this._btnBack.Click += new System.EventHandler(this._btnBack_OnTaskClick);
			// 
			// _layoutplaceholder
			// 
			this._backbtncontainerLayout.SetConstraints(this._layoutplaceholder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._layoutplaceholder.Location = new System.Drawing.Point(74, 9);
			this._layoutplaceholder.Name = "_layoutplaceholder";
			this._layoutplaceholder.PreferredSize = new System.Drawing.Size(5, 5);
			this._layoutplaceholder.Size = new System.Drawing.Size(5, 5);
			this._layoutplaceholder.TabIndex = 7;
			// 
			// _nuggetTitle
			// 
			this._nuggetTitle.Caption = "Policy";
			this._nuggetTitle.CaptionCursor = System.Windows.Forms.Cursors.Default;
			this.BaseNuggetLayout.SetConstraints(this._nuggetTitle, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(1, 0, 0, 0), 0, 0, false));
			this._nuggetTitle.IsMainTitle = false;
			this._nuggetTitle.Location = new System.Drawing.Point(25, 3);
			this.BaseNuggetLayout.SetMinimumSize(this._nuggetTitle, new System.Drawing.Size(226, 21));
			this._nuggetTitle.Name = "_nuggetTitle";
			this.BaseNuggetLayout.SetPreferredSize(this._nuggetTitle, new System.Drawing.Size(226, 21));
			this._nuggetTitle.Size = new System.Drawing.Size(225, 21);
			this._nuggetTitle.TabIndex = 0;
			this._nuggetTitle.TitleColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(115)))), ((int)(((byte)(39)))));
			// 
			// _backpanelLayout
			// 
			this._backpanelLayout.BottomMargin = 1;
			this._backpanelLayout.ContainerControl = this._backpanel;
			this._backpanelLayout.HGap = 0;
			this._backpanelLayout.HorzFarMargin = 1;
			this._backpanelLayout.HorzNearMargin = 1;
			this._backpanelLayout.VGap = 0;
			// 
			// _nuggetpageLayout
			// 
			this._nuggetpageLayout.ContainerControl = this._nuggetpagecontainer;
			this._nuggetpageLayout.HGap = 5;
			this._nuggetpageLayout.HorzFarMargin = 5;
			this._nuggetpageLayout.HorzNearMargin = 5;
			this._nuggetpageLayout.VGap = 5;
			// 
			// _backbtncontainerLayout
			// 
			this._backbtncontainerLayout.ContainerControl = this._backbtncontainer;
			// 
			// BaseNugget
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this._backpanel);
			this.Controls.Add(this._pbTop);
			this.Controls.Add(this._nuggetTitle);
			this.Name = "BaseNugget";
			this.Size = new System.Drawing.Size(300, 250);
			((System.ComponentModel.ISupportInitialize)(this._pbTop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.BaseNuggetLayout)).EndInit();
			this._backpanel.ResumeLayout(false);
			this._nuggetpagecontainer.ResumeLayout(false);
			this._backbtncontainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._backpanelLayout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._nuggetpageLayout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._backbtncontainerLayout)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
