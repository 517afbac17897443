/*
 * Adapts the inherited control scripts for bands by hiding three of them from the property grid,
 * from designer serialization and from code completion.
 */
namespace DevExpress.XtraReports.UI {
	using System.ComponentModel;
	using System.Drawing.Design;
	using DevExpress.XtraEditors;
	using DevExpress.XtraPrinting;
	using DevExpress.XtraReports.Design;
	using DevExpress.XtraReports.Native;


	public class BandScripts : TruncatedControlScripts {
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public override string OnLocationChanged {
			get { return locationChanged; }
			// The empty setter drops any assigned script, so the property keeps returning the
			// inherited field's value.
			set { }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public override string OnParentChanged {
			get { return parentChanged; }
			set { }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public override string OnPrintOnPage {
			get { return parentChanged; }
			set { }
		}
		/// <summary>
		/// Internal, so only code inside this assembly creates band scripts for a given control.
		/// </summary>
		internal BandScripts(XRControl control) : base(control) {
		}
	}
}
