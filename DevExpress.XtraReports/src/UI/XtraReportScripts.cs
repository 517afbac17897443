/*
 * Extends the band scripts with three report-level event scripts that stay visible in the property
 * grid and the code editor. Each uses EventScript, so its default script code follows the Invoke
 * signature of the named event's delegate. That delegate is taken from XtraReportBase for
 * BandHeightChanged and DataSourceRowChanged, and from XtraReport for FillEmptySpace.
 */
namespace DevExpress.XtraReports.UI {
	using System.ComponentModel;
	using System.Drawing.Design;
	using DevExpress.XtraEditors;
	using DevExpress.XtraPrinting;
	using DevExpress.XtraReports.Design;
	using DevExpress.XtraReports.Native;

	public class XtraReportScripts : BandScripts {
		/// <summary>
		/// Protected so derived script classes can read and write the stored script text; each
		/// field starts empty, matching its DefaultValue.
		/// </summary>
		protected string bandHeightChanged = string.Empty;
		protected string dataSourceRowChanged = string.Empty;
		protected string fillEmptySpace = string.Empty;

		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DefaultValue(""),
		Editor(typeof(ScriptEditor), typeof(UITypeEditor)), Description("Gets or sets the code of the script used to handle the XtraReportBase.BandHeightChanged event."), EventScript(typeof(XtraReportBase), "BandHeightChanged"), NotifyParentProperty(true)]
		public string OnBandHeightChanged {
			get { return bandHeightChanged; }
			set { bandHeightChanged = value; }
		}

		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always),
		DefaultValue(""), Editor(typeof(ScriptEditor), typeof(UITypeEditor)), Description("Gets or sets the code of the script used to handle the XtraReport.FillEmptySpace event."), EventScript(typeof(XtraReport), "FillEmptySpace"), NotifyParentProperty(true)]
		public string OnFillEmptySpace {
			get { return fillEmptySpace; }
			set { fillEmptySpace = value; }
		}

		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DefaultValue(""),
		Editor(typeof(ScriptEditor), typeof(UITypeEditor)), Description("Gets or sets the code of the script used to handle the XtraReportBase.DataSourceRowChanged event."), EventScript(typeof(XtraReportBase), "DataSourceRowChanged"), NotifyParentProperty(true)]
		public string OnDataSourceRowChanged {
			get { return dataSourceRowChanged; }
			set { dataSourceRowChanged = value; }
		}
		/// <summary>
		/// Internal, as with BandScripts, so instances are only created inside this assembly for a
		/// given control.
		/// </summary>
		internal XtraReportScripts(XRControl control) : base(control) {
		}
	}
}
