/*
 * Loads an embedded XML resource while the object is being constructed and turns it into a list of
 * groups. Each group gets a localized name, expand and collapse icons, appearance colours and a
 * list of panels. The constructor calls Parse_, which sends each child of the root to ParseItem_.
 * ParseItem_ then calls ParseAppearance_ (which uses UpdateItem_ for each colour entry) and
 * ParsePanels_. All results go into items_, which Groups exposes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Xml;
using Caltavex.Common;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Xml;

namespace Caltavex
{
	public class PolicyWorldConfig
	{
		#region Xml
		/// <summary>
		/// Element and attribute names used in the XML. BackColor, BackColor2 and ForeColor are
		/// also the only type values that UpdateItem_ accepts, matched case-sensitively.
		/// </summary>
		private class Xml
		{
			public const String Category = "category";
			public const String Name = "name";
			public const String ExpandIcon = "expandIcon";
			public const String CollapseIcon = "collapseIcon";
			public const String ModuleAppearence = "ModuleAppearence";
			public const String Image = "image";
			public const String Type = "type";
			public const String Red = "red";
			public const String Green = "green";
			public const String Blue = "blue";
			public const String Panels = "Panels";
			public const String License = "license";
			public const String BackColor = "BackColor";
			public const String BackColor2 = "BackColor2";
			public const String ForeColor = "ForeColor";
		}
		#endregion

		#region Members
		/// <summary>
		/// Put in front of icon and image file names from the XML to build manifest resource names;
		/// for example, an expandIcon of "a.ico" becomes ImagePath + "a.ico".
		/// </summary>
		private const String ImagePath = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.";
		private const String ConfigFile = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.PolicyWorldConfig.xml";

		/// <summary>
		/// Filled in document order during construction; Groups returns this same instance, so
		/// changes made by callers affect it.
		/// </summary>
		private List<PolicyWorldGroup> items_;

		#endregion

		#region Constructor / Destructor

		/// <summary>
		/// All parsing runs here. Any exception from loading, parsing, enum parsing or an unknown
		/// colour type leaves the constructor, so no instance is created.
		/// </summary>
		public PolicyWorldConfig(ResourceManager resourceManager)
		{
			items_ = new List<PolicyWorldGroup>();
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			using (Stream istr = executingAssembly.GetManifestResourceStream(ConfigFile))
			{
				XmlDocument document = new XmlDocument();
				document.Load(istr);
				Parse_(document.DocumentElement, resourceManager, executingAssembly);
			}
		}

		#endregion

		#region Public Methods & Properties

		public List<PolicyWorldGroup> Groups
		{
			get { return items_; }
		} 

		#endregion

		#region Parsing

		/// <summary>
		/// foreach casts every child node to XmlElement, so the root may contain only elements; a
		/// comment node there would make the cast fail.
		/// </summary>
		private void Parse_(XmlElement config, ResourceManager resourceManager, Assembly assembly)
		{
			foreach (XmlElement child in config.ChildNodes)
			{
				ParseItem_(child, assembly, resourceManager);
			}
		}

		/// <summary>
		/// The group is added only after its appearance and panels have parsed, so a failure part
		/// way leaves it out of items_. The name attribute is a resource key, not display text.
		/// </summary>
		private void ParseItem_(XmlElement element, Assembly assembly, ResourceManager resourceManager)
		{
			PolicyWorldGroup item = new PolicyWorldGroup();
			item.Name = LocalizationUtils.GetString(resourceManager, XmlUtils.GetAttributeValue(element, Xml.Name, true));
			item.ExpandIcon = new Icon(assembly.GetManifestResourceStream(String.Format("{0}{1}", ImagePath, XmlUtils.GetAttributeValue(element, Xml.ExpandIcon, true))));
			item.CollapseIcon = new Icon(assembly.GetManifestResourceStream(String.Format("{0}{1}", ImagePath, XmlUtils.GetAttributeValue(element, Xml.CollapseIcon, true))));
			XmlElement appearanceChild = XmlUtils.GetChildElement(element, Xml.ModuleAppearence, false);
			// Must come after Name is assigned, because ParseAppearance_ copies item.Name into
			// ModuleName.
			ParseAppearance_(item, appearanceChild, assembly);
			XmlElement panelsChild = XmlUtils.GetChildElement(element, Xml.Panels, false);
			ParsePanels_(item, panelsChild, assembly);
			items_.Add(item);
		}

		/// <summary>
		/// Enum.Parse is case-sensitive and throws on an unknown name. Assembly.GetType returns
		/// null when the type is not found in this assembly, so Type can be null. IsVisible keeps
		/// its default of false.
		/// </summary>
		private void ParsePanels_(PolicyWorldGroup item, XmlElement panelsChild, Assembly assembly)
		{
			item.Panels = new List<PolicyWorldPanel>();
			foreach (XmlElement child in panelsChild.ChildNodes)
			{
				PolicyWorldPanel panel = new PolicyWorldPanel();
				panel.Category = (PolicyCategory) Enum.Parse(typeof (PolicyCategory), XmlUtils.GetAttributeValue(child, Xml.Category, true));
				panel.License = (ApplicationFeatures) Enum.Parse(typeof (ApplicationFeatures), XmlUtils.GetAttributeValue(child, Xml.License, true));
				panel.Type = assembly.GetType(XmlUtils.GetAttributeValue(child, Xml.Type, true));
				item.Panels.Add(panel);
			}
		}

		/// <summary>
		/// The image attribute sits on the ModuleAppearence element itself; each child adds one
		/// colour. Color.FromArgb gives alpha 255 and throws if a component is outside 0–255. For
		/// example, red=255 green=128 blue=0 with type "BackColor" sets an opaque orange
		/// background. A later entry with the same type overwrites an earlier one.
		/// </summary>
		private void ParseAppearance_(PolicyWorldGroup item, XmlElement child, Assembly assembly)
		{
			item.Appearance = new Protector.Admin.UI.Worlds.DlpPolicy.Controls.ModuleAppearance();
			item.Appearance.ModuleName = item.Name;
			item.Appearance.Image = Image.FromStream(assembly.GetManifestResourceStream(String.Format("{0}{1}", ImagePath, XmlUtils.GetAttributeValue(child, Xml.Image, true))));
			foreach (XmlElement appearanceElement in child.ChildNodes)
			{
				int red = Convert.ToInt32(XmlUtils.GetAttributeValue(appearanceElement, Xml.Red, true));
				int green = Convert.ToInt32(XmlUtils.GetAttributeValue(appearanceElement, Xml.Green, true));
				int blue = Convert.ToInt32(XmlUtils.GetAttributeValue(appearanceElement, Xml.Blue, true));
				Color appColor = Color.FromArgb(red, green, blue);
				String appType = XmlUtils.GetAttributeValue(appearanceElement, Xml.Type, true);
				UpdateItem_(ref item, appType, appColor);
			}
		}

		/// <summary>
		/// Any type other than the three names throws NotImplementedException carrying that type
		/// text, which stops the whole configuration load.
		/// </summary>
		private void UpdateItem_(ref PolicyWorldGroup item, string type, Color color)
		{
			switch (type)
			{
				case Xml.BackColor:
					item.Appearance.BackColor = color;
					break;
				case Xml.BackColor2:
					item.Appearance.BackColor2 = color;
					break;
				case Xml.ForeColor:
					item.Appearance.ForeColor = color;
					break;
				default:
					throw new NotImplementedException(type);
			}
		}
		#endregion

	}

	/// <summary>
	/// Plain data holder filled by ParseItem_.
	/// </summary>
	public class PolicyWorldGroup
	{
		public String Name;
		public Icon ExpandIcon;
		public Icon CollapseIcon;
		public Protector.Admin.UI.Worlds.DlpPolicy.Controls.ModuleAppearance Appearance;
		public List<PolicyWorldPanel> Panels;
	}

	public class PolicyWorldPanel
	{
		public PolicyCategory Category;
        /// <summary>
        /// Never set by parsing; it stays false until other code changes it.
        /// </summary>
        public Boolean IsVisible = false;
		public ApplicationFeatures License;
		public Type Type;
	}
}
