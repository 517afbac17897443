/*
 * Presents a forceful and a graceful choice for disconnecting an active device under a description
 * label, and exposes the choice as AllowSurpriseRemoval, where true means forceful. Localize loads
 * the three texts from resources, and GetLocalizedGlobalDescription returns the matching option
 * text for a bool. Changes are observed on the graceful button alone and forwarded unconditionally
 * through the control's CheckedChanged event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls.XP;
using Caltavex.UI.Common.Controls.Layout;

using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls {
	public class DisconnectingDevicesControl :
		UserControl,
		IProvideLayoutInformation
	{
		private abstract class Strings	{
			public const string DISCONNECTING_ACTIVE_DEVICE_DESCRIPTION = "SettingPolicyEditorForm_Tabs_DisconnectingActiveDevicesDescription";
			public const string DISCONNECTING_ACTIVE_DEVICE_GRACEFULLY_OPTION_TEXT = "SettingPolicyEditorForm_Tabs_DisconnectingActiveDeviceGracefullyOptionText";
			public const string DISCONNECTING_ACTIVE_DEVICE_FORCEFULLY_OPTION_TEXT = "SettingPolicyEditorForm_Tabs_DisconnectingActiveDeviceForcefullyOptionText";
		}

		private IContainer components;
		private GridBagLayout gblMain_;
		private EventHandler checkedChanged_;
		private LayoutRadioButton rbForcefully_;
		private LayoutRadioButton rbGracefully_;
		private AutoSizeLabel lblDisconnectingDevicesDesc_;
		private LayoutPanel vertPanel_;
		private LayoutPanel horizPanel_;

		public DisconnectingDevicesControl()	{
			InitializeComponent();

			// Watching one button is enough while both share a radio group: any switch changes the
			// graceful button's Checked state, so subscribers hear each change once.
			rbGracefully_.CheckedChanged += new EventHandler( rbGracefully_CheckedChanged_ );
		}

		public void Localize( ResourceManager resourceManager )	{
			lblDisconnectingDevicesDesc_.Text	= LocalizationUtils.GetString( resourceManager, Strings.DISCONNECTING_ACTIVE_DEVICE_DESCRIPTION );

			rbForcefully_.Text			= LocalizationUtils.GetString( resourceManager, Strings.DISCONNECTING_ACTIVE_DEVICE_FORCEFULLY_OPTION_TEXT );
			rbGracefully_.Text			= LocalizationUtils.GetString( resourceManager, Strings.DISCONNECTING_ACTIVE_DEVICE_GRACEFULLY_OPTION_TEXT );
		}
		public static string GetLocalizedGlobalDescription( ResourceManager resourceManager, bool allowSurpriseRemoval )	{
			return LocalizationUtils.GetString( resourceManager, allowSurpriseRemoval
					? Strings.DISCONNECTING_ACTIVE_DEVICE_FORCEFULLY_OPTION_TEXT
					: Strings.DISCONNECTING_ACTIVE_DEVICE_GRACEFULLY_OPTION_TEXT
					);
		}

		/// <summary>
		/// Reads only the forceful button, so the state with neither button checked also reports
		/// false.
		/// </summary>
		public bool AllowSurpriseRemoval	{
			get	{
				return rbForcefully_.Checked;
			}
			// Both buttons are set explicitly, which keeps them opposite regardless of automatic
			// grouping.
			set	{
				rbForcefully_.Checked	= value;
				rbGracefully_.Checked	= !value;
			}
		}

		[Browsable( true )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Visible)]
		public Size MinimumSize {
			get	{
				return gblMain_.MinimumLayoutSize();
			}
		}
		[Browsable( true )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Visible)]
		public Size PreferredSize {
			get	{
				return gblMain_.PreferredLayoutSize();
			}
		}

		public event EventHandler CheckedChanged {
			add	{
				EventHandler previous;
				EventHandler current = checkedChanged_;

				do	{
					previous	= current;
					current	= System.Threading.Interlocked.CompareExchange( ref checkedChanged_, previous + value, previous );
				} while( current != previous );
			}
			remove	{
				EventHandler previous;
				EventHandler current = checkedChanged_;

				do	{
					previous	= current;
					current	= System.Threading.Interlocked.CompareExchange( ref checkedChanged_, previous - value, previous );
				} while( current != previous );
			}
		}
		/// <summary>
		/// Unlike the handler in ClientVisibilityControl, this one makes no Enabled check and does
		/// not inspect the sender.
		/// </summary>
		private void rbGracefully_CheckedChanged_( object sender, EventArgs e )	{
			if( null != checkedChanged_ )
				checkedChanged_( this, e );
		}

		protected override void Dispose( bool disposing )	{
			if( disposing && components != null )
				components.Dispose();
			
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer code: the label, the graceful button and the forceful button fill rows 0 to 2
		/// of column 0, anchored right. The empty horizPanel_ in column 1 takes all extra width,
		/// and vertPanel_ in row 3 takes all extra height, which keeps column 0 packed at the
		/// top-left.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gblMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.rbForcefully_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.rbGracefully_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.lblDisconnectingDevicesDesc_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.horizPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.vertPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.gblMain_)).BeginInit();
			this.SuspendLayout();
			// 
			// gblMain_
			// 
			this.gblMain_.ContainerControl = this;
			// 
			// rbForcefully_
			// 
			this.rbForcefully_.AutoSize = true;
			this.gblMain_.SetConstraints(this.rbForcefully_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
			this.rbForcefully_.Location = new System.Drawing.Point(0, 45);
			this.rbForcefully_.Name = "_rbForcefully";
			this.rbForcefully_.Size = new System.Drawing.Size(101, 17);
			this.rbForcefully_.TabIndex = 7;
			this.rbForcefully_.TabStop = true;
			this.rbForcefully_.Text = "_rbForcefully";
			this.rbForcefully_.UseVisualStyleBackColor = false;
			// 
			// rbGracefully_
			// 
			this.rbGracefully_.AutoSize = true;
			this.gblMain_.SetConstraints(this.rbGracefully_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.rbGracefully_.Location = new System.Drawing.Point(0, 23);
			this.rbGracefully_.Name = "_rbGracefully";
			this.rbGracefully_.Size = new System.Drawing.Size(103, 17);
			this.rbGracefully_.TabIndex = 6;
			this.rbGracefully_.TabStop = true;
			this.rbGracefully_.Text = "_rbGracefully";
			this.rbGracefully_.UseVisualStyleBackColor = false;
			// 
			// lblDisconnectingDevicesDesc_
			// 
			this.lblDisconnectingDevicesDesc_.AutoSize = true;
			this.gblMain_.SetConstraints(this.lblDisconnectingDevicesDesc_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
			this.lblDisconnectingDevicesDesc_.Location = new System.Drawing.Point(0, 5);
			this.gblMain_.SetMinimumSize(this.lblDisconnectingDevicesDesc_, new System.Drawing.Size(155, 13));
			this.lblDisconnectingDevicesDesc_.Name = "_lblDisconnectingDevicesDesc";
			this.gblMain_.SetPreferredSize(this.lblDisconnectingDevicesDesc_, new System.Drawing.Size(155, 13));
			this.lblDisconnectingDevicesDesc_.Size = new System.Drawing.Size(155, 13);
			this.lblDisconnectingDevicesDesc_.TabIndex = 5;
			this.lblDisconnectingDevicesDesc_.Text = "_lblDisconnectingDevicesDesc";
			// 
			// horizPanel_
			// 
			this.gblMain_.SetConstraints(this.horizPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.horizPanel_.Location = new System.Drawing.Point(265, 11);
			this.horizPanel_.Name = "_horizPanel";
			this.horizPanel_.PreferredSize = new System.Drawing.Size(1, 1);
			this.horizPanel_.Size = new System.Drawing.Size(1, 1);
			this.horizPanel_.TabIndex = 8;
			// 
			// vertPanel_
			// 
			this.gblMain_.SetConstraints(this.vertPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.vertPanel_.Location = new System.Drawing.Point(0, 0);
			this.vertPanel_.Name = "_vertPanel";
			this.vertPanel_.PreferredSize = new System.Drawing.Size(0, 0);
			this.vertPanel_.Size = new System.Drawing.Size(0, 0);
			this.vertPanel_.TabIndex = 9;
			// 
			// DisconnectingDevicesControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.vertPanel_);
			this.Controls.Add(this.horizPanel_);
			this.Controls.Add(this.rbForcefully_);
			this.Controls.Add(this.rbGracefully_);
			this.Controls.Add(this.lblDisconnectingDevicesDesc_);
			this.Name = "DisconnectingDevicesControl";
			this.Size = new System.Drawing.Size(377, 64);
			((System.ComponentModel.ISupportInitialize)(this.gblMain_)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
