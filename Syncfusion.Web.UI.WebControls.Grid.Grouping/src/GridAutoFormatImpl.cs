/*
 * Maps the grid's auto-format name to a CSS file, a GridAutoFormat value and a cached skin
 * settings object. The host control's AutoFormat string is looked up by position in
 * c_arrAutoFormats. That position indexes c_arrAutoFormatCSSLinks and is cast to GridAutoFormat,
 * so the three lists must keep the same order and length. GetCurrentAutoFormat turns that enum
 * value into one of three settings classes and reuses it until the control's AutoFormat name
 * changes.
 */
using System;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;

using Syncfusion.Windows.Forms;
using Syncfusion.Web.UI.WebControls.Tools.Common;
using Syncfusion.Web.UI.WebControls.Tools.Common.Designers;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	internal class GridAutoFormatImpl : AutoFormatImpl
	{
		/// <summary>
		/// Display names of the 31 formats. A name's index here is also its index in
		/// c_arrAutoFormatCSSLinks and its GridAutoFormat value, so adding or reordering an entry
		/// must be done in all three places.
		/// </summary>
		private static readonly string[] c_arrAutoFormats = new string[]
		{
			"WindowsXP Blue", 
			"WindowsXP Olive", 
			"WindowsXP Silver",
			"Office 2003 Blue", 
			"Office 2003 Olive",
			"Office 2003 Silver",
			"Blue", 
			"Monochrome", 
			"Windows",
			"Vista",
			"Office 2007",
			"Light Brown", 
			"Dark Slate Blue", 
			"Green", 
			"Orange", 
			"Navy Blue",  
			"Dark Blue",
			"Dark Khaki", 
			"Olive", 
			"Black", 
			"Gold", 
			"Light Slate Gray", 
			"Antique White", 
			"Light Steel Blue", 
			"Dark Steel Blue", 
			"Sea Green", 
			"Violet Red", 
			"Ivory", 
			"Dark Yellow Green", 
			"Sandy Brown", 
			"Dodger Blue"		
		};

		/// <summary>
		/// Style sheet file names, paired by index with c_arrAutoFormats; for example index 9,
		/// "Vista", pairs with "vista.css".
		/// </summary>
		private static readonly string[] c_arrAutoFormatCSSLinks = new string[]
		{
			"blue_xp.css", 
			"olive_xp.css", 
			"silver_xp.css", 
			"blue_2003.css",
			"olive_2003.css",
			"silver_2003.css",
			"blue.css", 
			"monochrome.css", 
			"windows.css",
		    "vista.css",
		    "office2007.css",
			"light_brown.css", 
			"dark_slate_blue.css", 
			"green.css", 
			"orange.css", 
			"navy_blue.css",  
			"dark_blue.css",
			"dark_khaki.css", 
			"olive.css", 
			"black.css", 
			"gold.css", 
			"light_slate_gray.css", 
			"antique_white.css", 
			"light_steel_blue.css", 
			"dark_steel_blue.css", 
			"sea_green.css", 
			"violet_red.css", 
			"ivory.css", 
			"dark_yellow_green.css", 
			"sandy_brown.css", 
			"dodger_blue.css"		
		};

		/// <summary>
		/// Members follow the order of c_arrAutoFormats because GetAutoFormat casts the array index
		/// straight to this type; Vista is 9 and Office2007 is 10.
		/// </summary>
		internal enum GridAutoFormat
		{
			BlueXP, 
			OliveXP, 
			SilverXP, 
			BlueOffice2003, 
			OliveOffice2003, 
			SilverOffice2003, 
			Blue, 
			Monochrome, 
			Windows,
			Vista,
			Office2007,
			LightBrown, 
			DarkSlateBlue, 
			Green, 
			Orange, 
			NavyBlue, 
			DarkBlue, 
			DarkKhaki, 
			Olive, 
			Black, 
			Gold, 
			LightSlateGray, 
			AntiqueWhite, 
			LightSteelBlue, 
			DarkSteelBlue, 
			SeaGreen, 
			VioletRed, 
			Ivory, 
			DarkYellowGreen, 
			SandyBrown, 
			DodgerBlue	
		};

		/// <summary>
		/// Settings object last built by GetCurrentAutoFormat; null until the first call.
		/// </summary>
		private GridAutoFormatSettingBase m_mafCurrentAutoFormat;
		
		public GridAutoFormatImpl(IAutoFormat iHost):base(iHost)
		{
		}

		public GridAutoFormatImpl.GridAutoFormat AutoFormat
		{
			get{ return this.GetAutoFormat(); }
		}

		public GridGroupingControl GridControl
		{
			get{ return this.AutoFormatControl as GridGroupingControl; }
		}

		public string[] AutoFormats
		{
			get
			{
				return c_arrAutoFormats;
			}
		}

		public string[] AutoFormatCSSLinks
		{
			get
			{
				return c_arrAutoFormatCSSLinks;
			}
		}

		public string GetAutoFormatCSSLink(string sAutoFormat)
		{
			System.String result = "";
			// Array.IndexOf needs an exact, case-sensitive match; an unknown name gives -1, and
			// the method then returns an empty string instead of throwing.
			int idx = System.Array.IndexOf(this.AutoFormats, sAutoFormat);
			if (idx != -1)
			{
				result = GridAutoFormatImpl.c_arrAutoFormatCSSLinks[idx];
			}
			return result;
		}

		public DesignerAutoFormatCollection GetDesignerAutoFormats()
		{
			DesignerAutoFormatCollection coll = new DesignerAutoFormatCollection();
			// The names come from the base helper for this control, not directly from AutoFormats.
			// Each name is passed both as the display name and as the key that CreateAutoFormat
			// resolves to a CSS path.
			string[] arrAutoFormats = AutoFormatImpl.GetAutoFormats(this.AutoFormatControl);
			for (int i = 0; i < arrAutoFormats.Length; i++)
			{
				string sAutoFormat = arrAutoFormats[i];
				CommonDesignerAutoFormat daf = this.CreateAutoFormat(sAutoFormat, arrAutoFormats[i]);
				coll.Add(daf);
			}
			return coll;
		}

		private CommonDesignerAutoFormat CreateAutoFormat(string sName, string sCssLink)
		{
			// The control itself turns the format name into a file path.
			string sCssFilePath = base.AutoFormatControl.GetAutoFormatCSSLink(sCssLink);
			return new CommonDesignerAutoFormat(sName, sCssFilePath);
		}

		GridAutoFormat GetAutoFormat()
		{
			string sAutoFormat = this.AutoFormatControl.AutoFormat;
			// Any name not in the list, null included, falls back to BlueXP.
			GridAutoFormatImpl.GridAutoFormat result = GridAutoFormatImpl.GridAutoFormat.BlueXP;
			int idx = System.Array.IndexOf(this.AutoFormats, sAutoFormat);
			if (idx != -1)
			{
				// Works because the enum members follow the array order; for example "Office 2007"
				// at index 10 becomes Office2007.
				result = (GridAutoFormatImpl.GridAutoFormat) idx;
			}
			return result;
		}
		
		internal GridAutoFormatSettingBase GetCurrentAutoFormat()
		{
			// Rebuilds only when nothing is cached or when the cached object's Name differs from
			// the control's current AutoFormat, so repeated calls with an unchanged format reuse
			// one instance.
			if(this.m_mafCurrentAutoFormat == null || this.m_mafCurrentAutoFormat.Name != this.GridControl.AutoFormat)
			{
				GridAutoFormatImpl.GridAutoFormat af = this.GetAutoFormat();
				// Every GridAutoFormat member has a case. The XP and Office 2003 themes get the
				// simple settings, Vista and Office 2007 the Vista settings, and the rest the
				// advanced settings.
				switch(af)
				{
					case GridAutoFormatImpl.GridAutoFormat.BlueXP:
					case GridAutoFormatImpl.GridAutoFormat.OliveXP:
					case GridAutoFormatImpl.GridAutoFormat.SilverXP:
					case GridAutoFormatImpl.GridAutoFormat.BlueOffice2003:
					case GridAutoFormatImpl.GridAutoFormat.OliveOffice2003:
					case GridAutoFormatImpl.GridAutoFormat.SilverOffice2003:
						this.m_mafCurrentAutoFormat = new GridAutoFormatSetting_Simple(this.AutoFormatControl);break;
					case GridAutoFormatImpl.GridAutoFormat.Office2007:
					case GridAutoFormatImpl.GridAutoFormat.Vista:
						this.m_mafCurrentAutoFormat = new GridAutoFormatSetting_Vista(this.AutoFormatControl); break;
					case GridAutoFormatImpl.GridAutoFormat.Blue:
					case GridAutoFormatImpl.GridAutoFormat.Monochrome:
					case GridAutoFormatImpl.GridAutoFormat.Windows:
					case GridAutoFormatImpl.GridAutoFormat.LightBrown:
					case GridAutoFormatImpl.GridAutoFormat.DarkSlateBlue:
					case GridAutoFormatImpl.GridAutoFormat.Green:
					case GridAutoFormatImpl.GridAutoFormat.Orange:
					case GridAutoFormatImpl.GridAutoFormat.NavyBlue:
					case GridAutoFormatImpl.GridAutoFormat.DarkBlue:
					case GridAutoFormatImpl.GridAutoFormat.DarkKhaki:
					case GridAutoFormatImpl.GridAutoFormat.Olive:
					case GridAutoFormatImpl.GridAutoFormat.Black:
					case GridAutoFormatImpl.GridAutoFormat.Gold:
					case GridAutoFormatImpl.GridAutoFormat.LightSlateGray:
					case GridAutoFormatImpl.GridAutoFormat.AntiqueWhite:
					case GridAutoFormatImpl.GridAutoFormat.LightSteelBlue:
					case GridAutoFormatImpl.GridAutoFormat.DarkSteelBlue:
					case GridAutoFormatImpl.GridAutoFormat.SeaGreen:
					case GridAutoFormatImpl.GridAutoFormat.VioletRed:
					case GridAutoFormatImpl.GridAutoFormat.Ivory:
					case GridAutoFormatImpl.GridAutoFormat.DarkYellowGreen:
					case GridAutoFormatImpl.GridAutoFormat.SandyBrown:
					case GridAutoFormatImpl.GridAutoFormat.DodgerBlue:
						this.m_mafCurrentAutoFormat = new GridAutoFormatSetting_Advanced(this.AutoFormatControl);break;
				}
			}
			return this.m_mafCurrentAutoFormat;
		}
	}
}
