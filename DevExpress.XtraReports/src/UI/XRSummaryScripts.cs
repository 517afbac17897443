/*
 * Holds the script texts for a summary's RowChanged, GetResult and Reset handlers. Each
 * MethodScript attribute points at a non-public method of XRSummary.EventMethods, and
 * MethodScriptAttribute uses that method's signature to build the default script code.
 * XRSummaryScripts adds no members and only swaps the type converter.
 */
namespace DevExpress.XtraReports.UI {
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using DevExpress.XtraEditors.Repository;
	using DevExpress.Utils.Design;
	using DevExpress.XtraReports.Design;
	using DevExpress.XtraPrinting.Shape;
	using DevExpress.XtraReports.Native;

	[TypeConverter(typeof(UniversalTypeConverterEx))]
	public class XRSummaryEvents : XRScriptsBase {
		/// <summary>
		/// Starts empty to match DefaultValue(""), so an unset script is not serialized.
		/// </summary>
		private string rowChanged = string.Empty;

		[Editor(typeof(ScriptEditor), typeof(UITypeEditor)),
		MethodScript(typeof(XRSummary.EventMethods), "RowChanged"), NotifyParentProperty(true)]
		[DefaultValue(""), Description("")]
		public string OnRowChanged {
			get { return rowChanged; }
			set { rowChanged = value; }
		}
		private string getResult = String.Empty;
		[Editor(typeof(ScriptEditor), typeof(UITypeEditor)),
		MethodScript(typeof(XRSummary.EventMethods), "GetResult"), NotifyParentProperty(true)]
		[Description(""), DefaultValue("")]
		public string OnGetResult {
			get { return getResult; }
			set { getResult = value; }
		}
		private string reset = String.Empty;
		[Editor(typeof(ScriptEditor), typeof(UITypeEditor)),
		MethodScript(typeof(XRSummary.EventMethods), "Reset"), NotifyParentProperty(true)]
		[Description(""), DefaultValue("")]
		public string OnReset {
			get { return reset; }
			set { reset = value; }
		}
	}

	/// <summary>
	/// ExpandableObjectConverter lets the property grid expand the scripts object into its
	/// individual script properties.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class XRSummaryScripts : XRSummaryEvents {
	}
}
