/*
 * Offers a choice between logging connects and disconnects or logging connects only, shown as two
 * radio buttons stacked in rows 0 and 1 of a grid bag layout. Callers set and read the choice
 * through LogConnectDisconnect and subscribe to CheckedChanged, which is forwarded from the first
 * button only, with this control as sender. Localize fills both captions from two resource keys.
 * GetLocalizedGlobalDescription returns the same caption text for a stored value without needing
 * an instance.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using Caltavex.UI.Common.Controls.Layout;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls
{
	/// <summary>
	/// Represents a select of global policy logging.
	/// </summary>
	public class LoggingContentControl : UserControl, Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation
	{
		/// <summary>
		/// Resource keys shared by Localize and GetLocalizedGlobalDescription, so a button caption
		/// and its description resolve to the same text.
		/// </summary>
		private abstract class Strings
		{
			public const string RB_LOG_CONNECT_DISCONNECT = "SettingPolicyEditorForm_Tabs_GeneralTab_rbLogConnectDisconnect";
			public const string RB_LOG_CONNECT_ONLY = "SettingPolicyEditorForm_Tabs_GeneralTab_rbLogConnectOnly";
		}
		private EventHandler checkedChanged_;
		private System.ComponentModel.IContainer components;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gblMain_;
		private LayoutRadioButton radioLogConnectDisconnect_;
		private LayoutRadioButton radioLogConnectOnly_;

		public LoggingContentControl()
		{
			InitializeComponent();
			radioLogConnectDisconnect_.CheckedChanged += new EventHandler(radioLogConnectDisconnect__CheckedChanged);
		}
		public void Localize(System.Resources.ResourceManager resourceManager)
		{
			radioLogConnectDisconnect_.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, LoggingContentControl.Strings.RB_LOG_CONNECT_DISCONNECT);
			radioLogConnectOnly_.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, LoggingContentControl.Strings.RB_LOG_CONNECT_ONLY);
		}
		static public string GetLocalizedGlobalDescription(System.Resources.ResourceManager resourceManager, bool logConnectDisconnect)
		{
			if (logConnectDisconnect == true)
			{
				return Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, LoggingContentControl.Strings.RB_LOG_CONNECT_DISCONNECT);
			}
			else
			{
				return Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, LoggingContentControl.Strings.RB_LOG_CONNECT_ONLY);
			}
		}
		public bool LogConnectDisconnect
		{
			get
			{
				// Only the first button is read: true means connect and disconnect logging, false
				// means connect-only.
				return this.radioLogConnectDisconnect_.Checked;
			}
			set
			{
				// Both buttons are set explicitly so the pair always agrees, e.g. false checks the
				// connect-only button and unchecks the other.
				this.radioLogConnectDisconnect_.Checked = value;
				this.radioLogConnectOnly_.Checked = ! value;
			}
		}
		public event EventHandler CheckedChanged
		{
			add
			{
				checkedChanged_ += value;
			}
			remove
			{
				checkedChanged_ -= value;
			}
		}
		private void radioLogConnectDisconnect__CheckedChanged(object sender, EventArgs e)
		{
			// Null when nothing has subscribed. The sender becomes this control rather than the
			// inner button.
			if (checkedChanged_ != null)
			{
				checkedChanged_(this, e);
			}
		}
		[
		System.ComponentModel.Browsable(true),
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)
		]
		public new Size MinimumSize
		{
			get
			{
				// Hides the base property with a get-only size computed by the grid bag layout
				// from its children.
				return this.gblMain_.MinimumLayoutSize(); 
			}
		}

		[
			System.ComponentModel.Browsable(true),
			System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)
		]
		public new Size PreferredSize
		{
			get
			{
				return this.gblMain_.PreferredLayoutSize();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gblMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.radioLogConnectDisconnect_ = new LayoutRadioButton();
			this.radioLogConnectOnly_ = new LayoutRadioButton();
			((System.ComponentModel.ISupportInitialize)(this.gblMain_)).BeginInit();
			this.SuspendLayout();
			// 
			// gblMain_
			// 
			this.gblMain_.ContainerControl = this;
			// 
			// radioLogConnectDisconnect_
			// 
			this.radioLogConnectDisconnect_.AutoSize = true;
			this.gblMain_.SetConstraints(this.radioLogConnectDisconnect_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.radioLogConnectDisconnect_.Location = new System.Drawing.Point(0, 8);
			this.radioLogConnectDisconnect_.Name = "_radioLogConnectDisconnect";
			this.radioLogConnectDisconnect_.Size = new System.Drawing.Size(187, 17);
			this.radioLogConnectDisconnect_.TabIndex = 13;
			this.radioLogConnectDisconnect_.TabStop = true;
			this.radioLogConnectDisconnect_.Text = "_radioLogConnectDisconnect";
			this.radioLogConnectDisconnect_.UseVisualStyleBackColor = true;
			// 
			// radioLogConnectOnly_
			// 
			this.radioLogConnectOnly_.AutoSize = true;
			this.gblMain_.SetConstraints(this.radioLogConnectOnly_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.radioLogConnectOnly_.Location = new System.Drawing.Point(0, 25);
			this.radioLogConnectOnly_.Name = "_radioLogConnectOnly";
			this.radioLogConnectOnly_.Size = new System.Drawing.Size(153, 17);
			this.radioLogConnectOnly_.TabIndex = 14;
			this.radioLogConnectOnly_.TabStop = true;
			this.radioLogConnectOnly_.Text = "_radioLogConnectOnly";
			this.radioLogConnectOnly_.UseVisualStyleBackColor = true;
			// 
			// LoggingContentControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.radioLogConnectDisconnect_);
			this.Controls.Add(this.radioLogConnectOnly_);
			this.Name = "LoggingContentControl";
			this.Size = new System.Drawing.Size(233, 50);
			((System.ComponentModel.ISupportInitialize)(this.gblMain_)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
