/*
 * Maps three radio buttons to SettingsPolicyProperties.TrayIconVisibility through
 * ClientVisibility. Localize replaces the designer placeholder texts with resource strings, and
 * GetLocalizedGlobalDescription returns the same strings for a mode without needing an instance.
 * Each button's CheckedChanged goes through one private handler, which re-raises the control's own
 * CheckedChanged when the sending button is enabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using Caltavex.Utils.Resources;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Controls.XP;

using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls {
	public class ClientVisibilityControl :
		UserControl,
		IProvideLayoutInformation
	{
		/// <summary>
		/// Resource keys shared by Localize and GetLocalizedGlobalDescription, so a summary of a
		/// mode reads the same as the button that selects it.
		/// </summary>
		private abstract class Strings	{
			public const string RB_FULL_VISIBILITY = "SettingPolicyEditorForm_Tabs_GeneralTab_rbFullVisibility";
			public const string RB_PARTIAL_VISIBILITY = "SettingPolicyEditorForm_Tabs_GeneralTab_rbPartialVisibility";
			public const string RB_STEALTH_MODE = "SettingPolicyEditorForm_Tabs_GeneralTab_rbStealthMode";
		}

		private IContainer components;
		private GridBagLayout gblMain_;
		private EventHandler checkedChanged_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton radioFullVisibility_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton radioPartialVisibility_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton radioStealthMode_;

		public ClientVisibilityControl()	{
			InitializeComponent();

			// When the selection moves between buttons, both the cleared and the newly set button
			// raise CheckedChanged, so subscribers can be told twice for one change.
			radioFullVisibility_.CheckedChanged += new EventHandler( CheckedChanged_ );
			radioPartialVisibility_.CheckedChanged += new EventHandler( CheckedChanged_ );
			radioStealthMode_.CheckedChanged += new EventHandler( CheckedChanged_ );
		}

		public void Localize( ResourceManager resourceManager )	{
			radioFullVisibility_.Text	= LocalizationUtils.GetString( resourceManager, Strings.RB_FULL_VISIBILITY );
			radioPartialVisibility_.Text	= LocalizationUtils.GetString( resourceManager, Strings.RB_PARTIAL_VISIBILITY );
			radioStealthMode_.Text		= LocalizationUtils.GetString( resourceManager, Strings.RB_STEALTH_MODE );
		}
		/// <summary>
		/// A value outside the three declared members, such as a cast integer, throws instead of
		/// returning a text.
		/// </summary>
		public static string GetLocalizedGlobalDescription( ResourceManager resourceManager, SettingsPolicyProperties.TrayIconVisibility clientVisibility )	{
			switch( clientVisibility )	{
				case SettingsPolicyProperties.TrayIconVisibility.Partial:
					return LocalizationUtils.GetString( resourceManager, Strings.RB_PARTIAL_VISIBILITY );

				case SettingsPolicyProperties.TrayIconVisibility.Hidden:
					return LocalizationUtils.GetString( resourceManager, Strings.RB_STEALTH_MODE );

				case SettingsPolicyProperties.TrayIconVisibility.Visible:
					return LocalizationUtils.GetString( resourceManager, Strings.RB_FULL_VISIBILITY );

				default:
					throw new Exception( "unsupported client visibility mode" );
			}
		}

		public SettingsPolicyProperties.TrayIconVisibility ClientVisibility	{
			get	{
				// Hidden is the fallback: it is returned when the stealth button is checked and
				// also when no button is checked at all.
				if( radioFullVisibility_.Checked )
					return SettingsPolicyProperties.TrayIconVisibility.Visible;
				else if( radioPartialVisibility_.Checked )
					return SettingsPolicyProperties.TrayIconVisibility.Partial;
				else
					return SettingsPolicyProperties.TrayIconVisibility.Hidden;
			}
			// For a declared value exactly one comparison is true; an undeclared value unchecks
			// all three, after which the getter reports Hidden.
			set	{
				radioFullVisibility_.Checked	= SettingsPolicyProperties.TrayIconVisibility.Visible	== value;
				radioPartialVisibility_.Checked	= SettingsPolicyProperties.TrayIconVisibility.Partial	== value;
				radioStealthMode_.Checked	= SettingsPolicyProperties.TrayIconVisibility.Hidden	== value;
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

		/// <summary>
		/// Lock-free subscription: the loop combines the handler with the last delegate read and
		/// stores it only if the field still holds that delegate, retrying otherwise, so concurrent
		/// add and remove calls don't lose each other.
		/// </summary>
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
		/// The cast expects an XpRadioButton sender, which holds for the three buttons wired in the
		/// constructor; a change on a disabled button is not forwarded.
		/// </summary>
		private void CheckedChanged_( object sender, EventArgs e )	{
			XpRadioButton rb = (XpRadioButton)sender;

			if( rb.Enabled && null != checkedChanged_ )
				checkedChanged_( this, e );
		}


		protected override void Dispose( bool disposing )	{
			if( disposing && components != null )
				components.Dispose();
			
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer code: the three buttons occupy rows 0 to 2 of column 0, each with horizontal
		/// weight 1 and horizontal fill.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gblMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.radioFullVisibility_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.radioPartialVisibility_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.radioStealthMode_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			((System.ComponentModel.ISupportInitialize)(this.gblMain_)).BeginInit();
			this.SuspendLayout();
			// 
			// gblMain_
			// 
			this.gblMain_.ContainerControl = this;
			// 
			// radioFullVisibility_
			// 
			this.radioFullVisibility_.AutoSize = true;
			this.gblMain_.SetConstraints(this.radioFullVisibility_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.radioFullVisibility_.Location = new System.Drawing.Point(0, 9);
			this.radioFullVisibility_.Name = "_radioFullVisibility";
			this.radioFullVisibility_.Size = new System.Drawing.Size(129, 17);
			this.radioFullVisibility_.TabIndex = 36;
			this.radioFullVisibility_.TabStop = true;
			this.radioFullVisibility_.Text = "_radioFullVisibility";
			this.radioFullVisibility_.UseVisualStyleBackColor = true;
			// 
			// radioPartialVisibility_
			// 
			this.radioPartialVisibility_.AutoSize = true;
			this.gblMain_.SetConstraints(this.radioPartialVisibility_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.radioPartialVisibility_.Location = new System.Drawing.Point(0, 26);
			this.radioPartialVisibility_.Name = "_radioPartialVisibility";
			this.radioPartialVisibility_.Size = new System.Drawing.Size(143, 17);
			this.radioPartialVisibility_.TabIndex = 37;
			this.radioPartialVisibility_.TabStop = true;
			this.radioPartialVisibility_.Text = "_radioPartialVisibility";
			this.radioPartialVisibility_.UseVisualStyleBackColor = true;
			// 
			// radioStealthMode_
			// 
			this.radioStealthMode_.AutoSize = true;
			this.gblMain_.SetConstraints(this.radioStealthMode_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.radioStealthMode_.Location = new System.Drawing.Point(0, 43);
			this.radioStealthMode_.Name = "_radioStealthMode";
			this.radioStealthMode_.Size = new System.Drawing.Size(132, 17);
			this.radioStealthMode_.TabIndex = 38;
			this.radioStealthMode_.TabStop = true;
			this.radioStealthMode_.Text = "_radioStealthMode";
			this.radioStealthMode_.UseVisualStyleBackColor = true;
			// 
			// ClientVisibilityControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.radioFullVisibility_);
			this.Controls.Add(this.radioPartialVisibility_);
			this.Controls.Add(this.radioStealthMode_);
			this.Name = "ClientVisibilityControl";
			this.Size = new System.Drawing.Size(410, 70);
			((System.ComponentModel.ISupportInitialize)(this.gblMain_)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
