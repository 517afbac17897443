/*
 * A user control that edits recipient-count limits for To, Cc, Bcc and the total, all switched on
 * or off by one main checkbox. Init must be called after construction to localize the texts and
 * sync the enabled state. ControlValues then moves a FieldsValues between the control and its
 * callers, with null standing for no condition.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls.Layout;
using System.Xml.Serialization;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls {
	public partial class RecipientsConditionControl : System.Windows.Forms.UserControl {
		System.Resources.ResourceManager resourceMgr_;

		#region Strings

		enum Strings {
			HeaderCheckbox,
			ToLabel,
			CcLabel,
			BccLabel,
			TotalLabel
		}
		#endregion Strings

		/// <summary>
		/// Plain holder for the four counts. ControlValues treats an instance whose counts sum to
		/// zero the same as null.
		/// </summary>
		public class FieldsValues {
			#region Members
			uint to_;
			uint cc_;
			uint bcc_;
			uint total_;
			#endregion Members

			#region constructors
			public FieldsValues()
				: this(0, 0, 0, 0) {
			}

			public FieldsValues(uint to, uint cc, uint bcc, uint total) {
				To = to;
				Cc = cc;
				Bcc = bcc;
				Total = total;
			}
			#endregion constructors

			#region properties

			/// <summary>
			/// Sums the four counts, so that ControlValues can turn an empty condition into null in
			/// both directions.
			/// </summary>
			public bool IsAllZeros {
				get { return To + Cc + Bcc + Total == 0; }
			}

			public uint To {
				get { return to_; }
				set { to_ = value; }
			}

			public uint Cc {
				get { return cc_; }
				set { cc_ = value; }
			}

			public uint Bcc {
				get { return bcc_; }
				set { bcc_ = value; }
			}

			public uint Total {
				get { return total_; }
				set { total_ = value; }
			}
			#endregion properties
		}

		public RecipientsConditionControl() {
			InitializeComponent();
		}

		/// <summary>
		/// Localize_ reads resourceMgr_, so it is stored first. The handler is then called directly
		/// so the up-down boxes start enabled only if the checkbox is checked.
		/// </summary>
		public void Init(System.Resources.ResourceManager resourceMgr) {
			resourceMgr_ = resourceMgr;

			Localize_();
			mainCheckBox__CheckedChanged(null, null);
		}

		public FieldsValues ControlValues {
			get {
				// Unchecked means no condition, whatever the boxes hold.
				if (!mainCheckBox_.Checked) {
					return null;
				}
				FieldsValues ret = new FieldsValues();
				// The designer limits each box to 0..9999999, which fits in uint.
				ret.To = System.Convert.ToUInt32(toUpDownBox_.Value);
				ret.Cc = System.Convert.ToUInt32(ccUpDownBox_.Value);
				ret.Bcc = System.Convert.ToUInt32(bccUpDownBox_.Value);
				ret.Total = System.Convert.ToUInt32(totalUpDownBox_.Value);
				// Checked but with all four boxes at 0 also yields null, just as unchecked does.
				return ret.IsAllZeros ? null : ret;
			}

			set {
				// A null or all-zero value leaves the box unchecked, yet an all-zero value still
				// writes its zeros into the boxes below.
				mainCheckBox_.Checked = value != null && !value.IsAllZeros;
				if (value != null) {
					toUpDownBox_.Value = value.To;
					ccUpDownBox_.Value = value.Cc;
					bccUpDownBox_.Value = value.Bcc;
					totalUpDownBox_.Value = value.Total;
				}
				// Called directly so the boxes' enabled state follows the checkbox after the
				// assignment above.
				mainCheckBox__CheckedChanged(null, null);
			}
		}

		/// <summary>
		/// Write-only. Hides or shows the Bcc label, sign and box together.
		/// </summary>
		public bool VisibleBcc {
			set {
				bccLabel_.Visible = value;
				bccSign_.Visible = value;
				bccUpDownBox_.Visible = value;
			}
		}
		
		private void Localize_() {
			mainCheckBox_.Text = LocalizationUtils.GetString<Strings>(resourceMgr_, Strings.HeaderCheckbox);
			toLabel_.Text = LocalizationUtils.GetString<Strings>(resourceMgr_, Strings.ToLabel);
			ccLabel_.Text = LocalizationUtils.GetString<Strings>(resourceMgr_, Strings.CcLabel);
			bccLabel_.Text = LocalizationUtils.GetString<Strings>(resourceMgr_, Strings.BccLabel);
			totalLabel_.Text = LocalizationUtils.GetString<Strings>(resourceMgr_, Strings.TotalLabel);
		}


		/// <summary>
		/// Each up-down box is enabled exactly when the main checkbox is checked. It is also called
		/// with null arguments from Init and the ControlValues setter.
		/// </summary>
		private void mainCheckBox__CheckedChanged(object sender, EventArgs e) {
			toUpDownBox_.Enabled = ccUpDownBox_.Enabled = bccUpDownBox_.Enabled = totalUpDownBox_.Enabled = mainCheckBox_.Checked;
		}
	}
}
