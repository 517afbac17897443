/*
 * Shows a setup wizard page that names the Windows group whose members get access, with localized
 * labels that explain it. The constructor builds the controls and loads their text from resources.
 * Init then looks up the group name from a fixed SID, stores it, puts it in a read-only text box
 * and sets the label heights so the text can wrap. Other steps read the stored name through
 * WindowsGroup, so they must read it only after Init has run.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Resources;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Editors;
using Caltavex.Utils;
using Microsoft.Win32;
using System.Management;

namespace Caltavex
{
	/// <summary>
	/// Summary description for AccessPrivilegesStep.
	/// </summary>
	public class AccessPrivilegesStep : BaseStep
	{
		/// <summary>
		/// Well-known SID of the built-in Administrators group; it is the same on every Windows
		/// machine, so it can be passed to the name lookup in Init.
		/// </summary>
		private const string LOCAL_ADMINISTRATORS_SID = "S-1-5-32-544";

		/// <summary>
		/// Set only in Init, so WindowsGroup returns null until Init has run.
		/// </summary>
		private string									windowsGroup_;
		private RestoreStep restoreStep_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel labelAccessControlled_;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel labelGroup_;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel labelIfYouWish_;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel labelYouMayChange_;
		/// <summary>
		/// Empty panel in the last grid row with vertical fill and a vertical weight of 1, so it
		/// takes up the spare height and keeps the labels packed at the top.
		/// </summary>
		private System.Windows.Forms.Panel placeHolder_;
		/// <summary>
		/// Its inner TextBoxArea is made read-only in InitializeComponent, and its text is written
		/// only by Init.
		/// </summary>
		private Xceed.Editors.WinTextBox textBoxGroup_;

		#region compatibility with C++

	
		/// <summary>
		/// These are resource keys, not display text; each must match an entry in the step's
		/// resources.
		/// </summary>
		private abstract class Strings
		{
			public const String AccessPrivileges								= "AccessPrivileges";										
			public const String AccessControlledDescription						= "AccessControlledDescription";		
			public const String Group											= "Group";			
			public const String WishToAccessRemotely							= "WishToAccessRemotely";			
			public const String YouMayChangeConfiguration						= "YouMayChangeConfiguration";			
		}
		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The restore step is only stored here; the constructor does no group lookup.
		/// </summary>
		public AccessPrivilegesStep(RestoreStep restoreStep)
		{
			restoreStep_	= restoreStep;

			InitializeComponent();

			// Localize this step
			Localize_();
		}
		
		public override void Init(Caltavex.UI.Common.Controls.Layout.LayoutXPButton next,Caltavex.UI.Common.Controls.Layout.LayoutXPButton back,Caltavex.UI.Common.Controls.Layout.LayoutXPButton cancel)
		{
			// The base class gets the wizard buttons before this step fills in its own controls.
			base.Init( next, back, cancel);

			

			// The group is resolved from its well-known SID rather than a fixed name, because the
			// Administrators group is renamed on localized Windows installations.
			windowsGroup_ = Caltavex.Utils.WinOS.Win32PrincipalUtils.GetUserOrGroupNameFromSid( LOCAL_ADMINISTRATORS_SID );
			// ReadOnly only blocks user edits, so setting the text from code still works.
			textBoxGroup_.TextBoxArea.Text = windowsGroup_;

			// Runs after the group text is set; it moves the first label to (15, 15) from its
			// designer position of (10, 10).
			InitTextBoxes_();
		}

		public override void Activate()
		{
			base.Activate();

		}

		/// <summary>
		/// Later steps read the group name here; it reflects the resolved name, not the read-only
		/// text box, which the user cannot edit.
		/// </summary>
		public string WindowsGroup 
		{ 
			get { return windowsGroup_; }
		}

	

		///////////////////////////////////////////////////////////////////////////
		// Initialize
		///////////////////////////////////////////////////////////////////////////
		private void InitTextBoxes_()
		{
			
			
			// Set the required size and position - used to allow wrapping
			labelAccessControlled_.Location							= new Point( 15, 15 );

			// Height is setted programaticly
			labelAccessControlled_.Height	= 40;
			// The labels get a fixed height of 40 so that their text can wrap onto several lines
			// at the designer width of 320.
			labelIfYouWish_.Height			= 40;
			labelYouMayChange_.Height		= 40;
		}

		///////////////////////////////////////////////////////////////////////////
		// Localize
		///////////////////////////////////////////////////////////////////////////
		private void Localize_()
		{
			// title_ and resourceManager_ come from BaseStep; this runs in the constructor right
			// after InitializeComponent, so the labels already exist.
			title_												= LocalizationUtils.GetString( resourceManager_, Strings.AccessPrivileges );
			labelAccessControlled_.Text							= LocalizationUtils.GetString( resourceManager_, Strings.AccessControlledDescription );

			// Unlike the three wrapping labels, labelGroup_ is not given a fixed height later; it
			// shares grid row 1 with the text box.
			labelGroup_.Text									= LocalizationUtils.GetString( resourceManager_, Strings.Group );
			labelIfYouWish_.Text								= LocalizationUtils.GetString( resourceManager_, Strings.WishToAccessRemotely );
			labelYouMayChange_.Text								= LocalizationUtils.GetString( resourceManager_, Strings.YouMayChangeConfiguration );
		}

		/// <summary>
		/// Disposing the container also releases the grid bag layout, which was created with it.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// disposing is true only on an explicit Dispose call, and only then are the managed
			// container and the components it holds released.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// Called whether or not disposing is true, so the base control also releases its own
			// resources.
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.labelAccessControlled_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.labelGroup_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.labelIfYouWish_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.labelYouMayChange_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.textBoxGroup_ = new Xceed.Editors.WinTextBox();
			this.placeHolder_ = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxGroup_)).BeginInit();
			this.SuspendLayout();
			// 
			// gridBagLayout1
			// 
			this.gridBagLayout1.BottomMargin = 15;
			this.gridBagLayout1.ContainerControl = this;
			this.gridBagLayout1.HorzFarMargin = 30;
			this.gridBagLayout1.HorzNearMargin = 10;
			this.gridBagLayout1.TopMargin = 10;
			// 
			// labelAccessControlled_
			// 
			this.labelAccessControlled_.BackColor = System.Drawing.SystemColors.Control;
			this.labelAccessControlled_.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.gridBagLayout1.SetConstraints(this.labelAccessControlled_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this.labelAccessControlled_.Cursor = System.Windows.Forms.Cursors.Default;
			this.labelAccessControlled_.Location = new System.Drawing.Point(10, 10);
			this.gridBagLayout1.SetMinimumSize(this.labelAccessControlled_, new System.Drawing.Size(320, 14));
			this.labelAccessControlled_.Name = "_labelAccessControlled";
			this.gridBagLayout1.SetPreferredSize(this.labelAccessControlled_, new System.Drawing.Size(320, 14));
			this.labelAccessControlled_.Size = new System.Drawing.Size(320, 14);
			this.labelAccessControlled_.TabIndex = 0;
			this.labelAccessControlled_.TabStop = false;
			this.labelAccessControlled_.Text = "layoutLabel1";
			// 
			// labelGroup_
			// 
			this.labelGroup_.BackColor = System.Drawing.SystemColors.Control;
			this.labelGroup_.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.gridBagLayout1.SetConstraints(this.labelGroup_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 15, 0), 0, 0, false));
			this.labelGroup_.Cursor = System.Windows.Forms.Cursors.Default;
			this.labelGroup_.Location = new System.Drawing.Point(25, 34);
			this.gridBagLayout1.SetMinimumSize(this.labelGroup_, new System.Drawing.Size(77, 14));
			this.labelGroup_.Name = "_labelGroup";
			this.gridBagLayout1.SetPreferredSize(this.labelGroup_, new System.Drawing.Size(77, 14));
			this.labelGroup_.Size = new System.Drawing.Size(77, 14);
			this.labelGroup_.TabIndex = 1;
			this.labelGroup_.TabStop = false;
			this.labelGroup_.Text = "layoutLabel2";
			// 
			// labelIfYouWish_
			// 
			this.labelIfYouWish_.BackColor = System.Drawing.SystemColors.Control;
			this.labelIfYouWish_.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.gridBagLayout1.SetConstraints(this.labelIfYouWish_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 15, 0, 10), 0, 0, false));
			this.labelIfYouWish_.Cursor = System.Windows.Forms.Cursors.Default;
			this.labelIfYouWish_.Location = new System.Drawing.Point(10, 69);
			this.gridBagLayout1.SetMinimumSize(this.labelIfYouWish_, new System.Drawing.Size(320, 14));
			this.labelIfYouWish_.Name = "_labelIfYouWish";
			this.gridBagLayout1.SetPreferredSize(this.labelIfYouWish_, new System.Drawing.Size(320, 14));
			this.labelIfYouWish_.Size = new System.Drawing.Size(320, 14);
			this.labelIfYouWish_.TabIndex = 3;
			this.labelIfYouWish_.TabStop = false;
			this.labelIfYouWish_.Text = "layoutLabel1";
			// 
			// labelYouMayChange_
			// 
			this.labelYouMayChange_.BackColor = System.Drawing.SystemColors.Control;
			this.labelYouMayChange_.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.gridBagLayout1.SetConstraints(this.labelYouMayChange_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 2, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.labelYouMayChange_.Cursor = System.Windows.Forms.Cursors.Default;
			this.labelYouMayChange_.Location = new System.Drawing.Point(10, 93);
			this.gridBagLayout1.SetMinimumSize(this.labelYouMayChange_, new System.Drawing.Size(320, 14));
			this.labelYouMayChange_.Name = "_labelYouMayChange";
			this.gridBagLayout1.SetPreferredSize(this.labelYouMayChange_, new System.Drawing.Size(320, 14));
			this.labelYouMayChange_.Size = new System.Drawing.Size(320, 14);
			this.labelYouMayChange_.TabIndex = 4;
			this.labelYouMayChange_.TabStop = false;
			this.labelYouMayChange_.Text = "layoutLabel2";
			// 
			// textBoxGroup_
			// 
			this.gridBagLayout1.SetConstraints(this.textBoxGroup_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.textBoxGroup_.Controls.Add(this.textBoxGroup_.TextBoxArea);
			this.textBoxGroup_.DropDownButton = null;
			this.textBoxGroup_.Location = new System.Drawing.Point(117, 34);
			this.gridBagLayout1.SetMinimumSize(this.textBoxGroup_, new System.Drawing.Size(216, 20));
			this.textBoxGroup_.Name = "_textBoxGroup";
			this.gridBagLayout1.SetPreferredSize(this.textBoxGroup_, new System.Drawing.Size(216, 20));
			this.textBoxGroup_.Size = new System.Drawing.Size(213, 20);
			this.textBoxGroup_.TabIndex = 0;
			this.textBoxGroup_.TabStop = true;
			this.textBoxGroup_.TextBoxArea.Name = "";
			this.textBoxGroup_.TextBoxArea.ReadOnly = true;
			this.textBoxGroup_.TextBoxArea.TabIndex = 0;
			// 
			// placeHolder_
			// 
			this.gridBagLayout1.SetConstraints(this.placeHolder_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 2, 1, 0.0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.placeHolder_.Location = new System.Drawing.Point(10, 107);
			this.gridBagLayout1.SetMinimumSize(this.placeHolder_, new System.Drawing.Size(200, 100));
			this.placeHolder_.Name = "_placeHolder";
			this.gridBagLayout1.SetPreferredSize(this.placeHolder_, new System.Drawing.Size(200, 100));
			this.placeHolder_.Size = new System.Drawing.Size(320, 37);
			this.placeHolder_.TabIndex = 6;
			// 
			// AccessPrivilegesStep
			// 
			this.Controls.Add(this.textBoxGroup_);
			this.Controls.Add(this.labelYouMayChange_);
			this.Controls.Add(this.labelIfYouWish_);
			this.Controls.Add(this.labelGroup_);
			this.Controls.Add(this.labelAccessControlled_);
			this.Controls.Add(this.placeHolder_);
			this.Name = "AccessPrivilegesStep";
			this.Size = new System.Drawing.Size(360, 159);
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxGroup_)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
