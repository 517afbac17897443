/*
 * Edits the list of technician accounts kept in a settings policy. LoadPolicy parses the XML
 * stored under the Technicians key into a TechnicianGroup and fills the list box, and UpdatePolicy
 * rebuilds a group from the list box and writes it back as XML. A local technician is added by
 * typing a name. Domain technicians are chosen through a selection form that is fetched from the
 * service registry on load. A duplicate is refused with a message box, and each accepted add and
 * each remove click raises ValueChanged. The nested Controller watches the name box and the list
 * selection and raises StateChanged so the control can re-enable its Add Local and Remove buttons.
 */
using System;
using System.Resources;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;
using Caltavex.Protector.Admin.App.UI;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy
{
	public class EditTechniciansControl : System.Windows.Forms.UserControl, Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation
	{
		/// <summary>
		/// Set at the end of the first OnLoad so that later OnLoad calls skip the wiring below,
		/// which would otherwise attach the click and controller handlers again and make one click
		/// add a technician twice.
		/// </summary>
		private bool isLoaded_ = false;
		/// <summary>
		/// Holds the three buttons so they can be auto-sized and given a common width together;
		/// filled only after InitializeComponent has created them.
		/// </summary>
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton[] buttons_;
		private Controller controller_;
		private Font underlinedFont_;
		/// <summary>
		/// Stays null until OnLoad runs outside design mode; the domain-add click relies on it
		/// being set.
		/// </summary>
		private ISelectObjectForm selectObjectForm_;
		/// <summary>
		/// Set by Localize and also read by TestTechnician_ for the duplicate message, so Localize
		/// should run before a duplicate can be reported.
		/// </summary>
		private ResourceManager resourceManager_;

		[Browsable(true)]
		public event System.EventHandler ValueChanged;

		private System.ComponentModel.IContainer components;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout controlGridBagLayout;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblDescription;
		private Xceed.Editors.WinTextBox txtTechinicianName;
		private System.Windows.Forms.ListBox listBoxTechnicians;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnAddLocalUser;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnAddDomainUser;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnRemoveUser;
		private Caltavex.UI.Common.Controls.Basic.HelpLink linkLearnMore;
    private Caltavex.UI.Common.Controls.Layout.LayoutPanel vWeight;
    private Caltavex.UI.Common.Controls.Layout.LayoutPanel hWeight;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblNote_;
		private abstract class Strings
		{
			public const string LblDescriptionText = "EditTechniciansControl_LblDescriptionText";
			public const string BtnAddLocalTechnicianText = "EditTechniciansControl_BtnAddLocalTechnicianText";
			public const string BtnRemoveTechnicianText = "EditTechniciansControl_BtnRemoveTechnicianText";
			public const string BtnAddDomainTechnicianText = "EditTechniciansControl_BtnAddDomainTechnicianText";
            public const string LinkLearnMore = "EditTechniciansControl_LinkLearnMore";
			public const string MsgBoxAlreadyExistsCaption = "EditTechniciansControl_MsgBoxAlreadyExistsCaption";
			public const string MsgBoxAlreadyExistsText = "EditTechniciansControl_MsgBoxAlreadyExistsText";
			public const string NoteText = "EditTechniciansControl_NoteText";

			public const string LEARN_MORE_HELP_TOPIC = "545";
		}

		public EditTechniciansControl()
		{
			// The controller only stores this reference here; it subscribes to the child controls
			// later, in Register during OnLoad, once they exist.
			controller_ = new Controller(this);

			InitializeComponent();
			// Derived from the control's current font and owned by this control; it is replaced in
			// OnFontChanged and disposed in Dispose.
			underlinedFont_ = new Font(Font, FontStyle.Underline);

			// Must follow InitializeComponent, because the array captures the button fields and
			// they are null before that call.
			CreateButtonArray_();
		}

		/// <summary>
		/// EnableButtons_ never touches the domain button, so its enabled state is whatever the
		/// caller last set here.
		/// </summary>
		public bool SearchButtonEnabled
		{
			get { return btnAddDomainUser.Enabled; }
			set { btnAddDomainUser.Enabled = value; }
		}

		public void Localize(ResourceManager resourceManager)
		{
			resourceManager_ = resourceManager;

			lblDescription.Text = LocalizationUtils.GetString(resourceManager_, Strings.LblDescriptionText);
			btnAddDomainUser.Text = LocalizationUtils.GetString(resourceManager_, Strings.BtnAddDomainTechnicianText);
			btnAddLocalUser.Text = LocalizationUtils.GetString(resourceManager_, Strings.BtnAddLocalTechnicianText);
			btnRemoveUser.Text = LocalizationUtils.GetString(resourceManager_, Strings.BtnRemoveTechnicianText);
			linkLearnMore.Text = LocalizationUtils.GetString(resourceManager_, Strings.LinkLearnMore);
			lblNote_.Text = LocalizationUtils.GetString(resourceManager_, Strings.NoteText);

			// Runs after the texts are set so the auto-sized buttons are measured against the
			// localized captions.
			AdjustButtons_();
			UpdateLayout_();

			linkLearnMore.HelpTopic = HelpTopics.PolicyWorld.SettingsPolicy.TechnicianModeUsers;
		}

		public void LoadPolicy(SettingsPolicyBody policy)
		{
			// The policy value is converted to text and parsed as technician-group XML.
			string xmlTechnicianGroup
				= Convert.ToString(policy[SettingsPolicyProperties.HDEncryption.Technicians.ToString()]);

			TechnicianGroup technicianGroup = TechnicianGroup.FromXml(xmlTechnicianGroup);

			// Clearing first makes a repeated load replace the list instead of appending to it.
			listBoxTechnicians.Items.Clear();
			foreach (Technician technician in technicianGroup)
				listBoxTechnicians.Items.Add(technician);
		}

		public void UpdatePolicy(SettingsPolicyBody policy)
		{
			// A fresh group is built from every list item, so the stored XML mirrors the list box
			// contents in their current order.
			TechnicianGroup technicianGroup = new TechnicianGroup();

			foreach (Technician technician in listBoxTechnicians.Items)
				technicianGroup.Add(technician);

			policy[SettingsPolicyProperties.HDEncryption.Technicians.ToString()] = technicianGroup.ToXml(true);
		}

		Size Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation.MinimumSize
		{
			get
			{
				int width;
				int height;
				Size minLayout;

				// Adds the near and far horizontal margins and the top and bottom margins to the
				// layout's own minimum. With all four margins at 5, a layout 617 wide gives 617 +
				// 5 + 5 = 627, the designed width.
				minLayout = controlGridBagLayout.MinimumLayoutSize();
				width = minLayout.Width + controlGridBagLayout.HorzFarMargin + controlGridBagLayout.HorzNearMargin;
				height = controlGridBagLayout.MinimumLayoutSize().Height + controlGridBagLayout.TopMargin + controlGridBagLayout.BottomMargin;

				return new Size(width, height);
			}
		}

		Size Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation.PreferredSize
		{
			get
			{
				int width;
				int height;
				Size prefLayout;

				// Same sum as MinimumSize, but built on the layout's preferred size.
				prefLayout = controlGridBagLayout.PreferredLayoutSize();
				width = prefLayout.Width + controlGridBagLayout.HorzFarMargin + controlGridBagLayout.HorzNearMargin;
				height = controlGridBagLayout.PreferredLayoutSize().Height + controlGridBagLayout.TopMargin + controlGridBagLayout.BottomMargin;

				return new Size(width, height);
			}
		}

		private void UpdateLayout_()
		{
		}

		private void AdjustButtons_()
		{
			// Buttons are auto-sized to their text first; only then are the widths evened out
			// across the array.
			MakeButtonsAutoSize_();
			Caltavex.UI.Common.Controls.Layout.LayoutXPButton.SetButtonsWidthToMax(buttons_);
		}

		private void MakeButtonsAutoSize_()
		{
			foreach (Caltavex.UI.Common.Controls.Layout.LayoutXPButton button in buttons_)
				button.AutoSize = true;
		}

		private void CreateButtonArray_()
		{
			buttons_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton[] {
				btnAddDomainUser,
				btnAddLocalUser,
				btnRemoveUser
			};
		}

		private void btnAddDomainUser_Click(object sender, System.EventArgs e)
		{
			// FormClosedHandler is passed as the callback that receives the objects chosen in the
			// selection form.
			OpenSelectObjectFormArgs args = new
				OpenSelectObjectFormArgs(false, true, DirectoryObject.ObjectType.SID, FormClosedHandler, null);

			args.AvailableFilters = Caltavex.Common.Domain.DirectoryObject.ObjectType.SID;

			// Depends on OnLoad having fetched the form; a click before a non-design load would
			// find selectObjectForm_ null.
			selectObjectForm_.OpenSelectObjectForm(args);
		}

		/// <summary>
		/// Turns a directory object into a domain technician built from its Name and SID; static
		/// because it uses no instance state.
		/// </summary>
		private static Converter<DirectoryObject, Technician> converter_ = new Converter<DirectoryObject, Technician>(
			delegate(Caltavex.Common.Domain.DirectoryObject obj)
			{
				return Caltavex.Common.Policy.Technician.DomainTechnician(obj.Name, obj.SID);
			});

		private void FormClosedHandler(DirectoryObject[] selectedObjects)
		{
			// The List constructor throws ArgumentNullException on a null array, so the callback
			// must receive an array, which may be empty.
			System.Collections.Generic.List<DirectoryObject> objects_ = new System.Collections.Generic.List<DirectoryObject>(selectedObjects);
			System.Collections.Generic.List<Technician> technicians_ = objects_.ConvertAll<Technician>(converter_);
			// Each converted technician is checked on its own: duplicates show the error and are
			// skipped. Each accepted one is added, clears the name box and raises ValueChanged, so
			// picking three new users raises the event three times.
			technicians_.ForEach(delegate(Technician t)
			{
				if (TestTechnician_(t))
				{
					listBoxTechnicians.Items.Add(t);
					txtTechinicianName.TextBoxArea.Clear();
					OnValueChanged_();
				}
			});
		}

		/// <summary>
		/// Returns false when any listed technician is equal under Technician.Equals; it then shows
		/// the localized error and moves focus back to the name box for correction.
		/// </summary>
		private bool TestTechnician_(Technician testedTechnician)
		{
			bool returnValue = true;
			foreach (Technician technician in listBoxTechnicians.Items)
			{
				if (technician.Equals(testedTechnician))
				{
					string msgBoxMessage
						= LocalizationUtils.GetString(resourceManager_, Strings.MsgBoxAlreadyExistsText);

					string msgBoxCaption
						= LocalizationUtils.GetString(resourceManager_, Strings.MsgBoxAlreadyExistsCaption);

					MessageBox.Show(this, msgBoxMessage, msgBoxCaption,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					txtTechinicianName.TextBoxArea.Focus();

					returnValue = false;
				}
			}

			return returnValue;
		}

		private void btnAddLocalUser_Click(object sender, System.EventArgs e)
		{
			// The name is trimmed, so "  bob " is stored as "bob"; the button is disabled while
			// the trimmed text is empty.
			Technician technician = Technician.LocalTechnician(txtTechinicianName.TextBoxArea.Text.Trim());

			if (!TestTechnician_(technician))
				return;

			listBoxTechnicians.Items.Add(technician);
			txtTechinicianName.TextBoxArea.Clear();
			OnValueChanged_();
		}

		private void btnRemoveUser_Click(object sender, System.EventArgs e)
		{
			listBoxTechnicians.Items.Remove(listBoxTechnicians.SelectedItem);
			// ValueChanged is raised after the click whether or not the remove changed the list.
			OnValueChanged_();
		}

		override protected void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The service registry is only consulted at run time; in the designer the form
			// reference stays null.
			if(!DesignMode)
			{
				IServiceRegistry componentRegistry =
					DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");

				selectObjectForm_ = componentRegistry.GetService<Caltavex.UI.Common.Controls.Basic.ISelectObjectForm>("SelectObjectForm");
			}

			// Runs on every OnLoad, before the isLoaded_ check, so button states are refreshed
			// each time.
			EnableButtons_();

			if (isLoaded_)
				return;

			btnAddDomainUser.Click += new EventHandler(btnAddDomainUser_Click);
			btnAddLocalUser.Click += new EventHandler(btnAddLocalUser_Click);
			btnRemoveUser.Click += new EventHandler(btnRemoveUser_Click);

			this.linkLearnMore.Font = underlinedFont_;

			controller_.Register();
			// Subscribed after Register so later text or selection changes re-run EnableButtons_.
			controller_.StateChanged += new EventHandler(controller_StateChanged_);

			isLoaded_ = true;
		}

		override protected void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);

			// The old underlined font is disposed and rebuilt from the new base font, then
			// reassigned so the link never keeps the disposed instance; the buttons are then
			// resized for the new font.
			underlinedFont_.Dispose();
			underlinedFont_ = new Font(Font, FontStyle.Underline);
			this.linkLearnMore.Font = underlinedFont_;

			AdjustButtons_();
			UpdateLayout_();
		}

		private void EnableButtons_()
		{
			btnAddLocalUser.Enabled = controller_.IsAddLocalUserEnabled();
			btnRemoveUser.Enabled = controller_.IsRemoveUserEnabled();
		}

		private void controller_StateChanged_(object sender, System.EventArgs e)
		{
			EnableButtons_();
		}

		private void linkLearnMore_MouseEnter(object sender, System.EventArgs e)
		{
			// While the pointer is over the link it shows the control's plain font; MouseLeave
			// restores the underlined one.
			linkLearnMore.Font = Font;
		}

		private void linkLearnMore_MouseLeave(object sender, System.EventArgs e)
		{
			linkLearnMore.Font = underlinedFont_;
		}

		private void OnValueChanged_()
		{
			if (ValueChanged != null)
				ValueChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is always created by InitializeComponent, which the constructor calls, so
			// this branch runs on every disposing call.
			if( disposing && components != null )
			{
				components.Dispose();

				controller_.UnRegister();
				underlinedFont_.Dispose();
			}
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
			this.controlGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.lblDescription = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.txtTechinicianName = new Xceed.Editors.WinTextBox();
			this.listBoxTechnicians = new System.Windows.Forms.ListBox();
			this.btnAddLocalUser = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.btnAddDomainUser = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.btnRemoveUser = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.linkLearnMore = new Caltavex.UI.Common.Controls.Basic.HelpLink();
			this.vWeight = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.hWeight = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.lblNote_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			((System.ComponentModel.ISupportInitialize)(this.controlGridBagLayout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtTechinicianName)).BeginInit();
			this.SuspendLayout();
			// 
			// controlGridBagLayout
			// 
			this.controlGridBagLayout.BottomMargin = 5;
			this.controlGridBagLayout.ContainerControl = this;
			this.controlGridBagLayout.HorzFarMargin = 5;
			this.controlGridBagLayout.HorzNearMargin = 5;
			this.controlGridBagLayout.TopMargin = 5;
			// 
			// lblDescription
			// 
			this.controlGridBagLayout.SetConstraints(this.lblDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.lblDescription.Location = new System.Drawing.Point(5, 5);
			this.controlGridBagLayout.SetMinimumSize(this.lblDescription, new System.Drawing.Size(617, 14));
			this.lblDescription.Name = "lblDescription";
			this.controlGridBagLayout.SetPreferredSize(this.lblDescription, new System.Drawing.Size(617, 14));
			this.lblDescription.Size = new System.Drawing.Size(617, 14);
			this.lblDescription.TabIndex = 0;
			this.lblDescription.Text = "lblDescription";
			// 
			// txtTechinicianName
			// 
			this.controlGridBagLayout.SetConstraints(this.txtTechinicianName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
			this.txtTechinicianName.DropDownButton = null;
			this.txtTechinicianName.Location = new System.Drawing.Point(5, 25);
			this.controlGridBagLayout.SetMinimumSize(this.txtTechinicianName, new System.Drawing.Size(225, 20));
			this.txtTechinicianName.Name = "txtTechinicianName";
			this.controlGridBagLayout.SetPreferredSize(this.txtTechinicianName, new System.Drawing.Size(225, 20));
			this.txtTechinicianName.Size = new System.Drawing.Size(225, 20);
			this.txtTechinicianName.TabIndex = 1;
			// 
			// 
			// 
			this.txtTechinicianName.TextBoxArea.Name = "";
			this.txtTechinicianName.TextBoxArea.SelectOnFocus = true;
			this.txtTechinicianName.TextBoxArea.TabIndex = 0;
			this.txtTechinicianName.UIStyle = Xceed.UI.UIStyle.OfficeXP;
			// 
			// listBoxTechnicians
			// 
			this.controlGridBagLayout.SetConstraints(this.listBoxTechnicians, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
			this.listBoxTechnicians.FormattingEnabled = true;
			this.listBoxTechnicians.HorizontalScrollbar = true;
			this.listBoxTechnicians.Location = new System.Drawing.Point(5, 52);
			this.controlGridBagLayout.SetMinimumSize(this.listBoxTechnicians, new System.Drawing.Size(292, 95));
			this.listBoxTechnicians.Name = "listBoxTechnicians";
			this.controlGridBagLayout.SetPreferredSize(this.listBoxTechnicians, new System.Drawing.Size(292, 95));
			this.listBoxTechnicians.Size = new System.Drawing.Size(355, 95);
			this.listBoxTechnicians.TabIndex = 4;
			// 
			// btnAddLocalUser
			// 
			this.btnAddLocalUser.AutoSize = true;
			this.controlGridBagLayout.SetConstraints(this.btnAddLocalUser, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
			this.btnAddLocalUser.HGap = 15;
			this.btnAddLocalUser.Location = new System.Drawing.Point(235, 24);
			this.btnAddLocalUser.Name = "btnAddLocalUser";
			this.btnAddLocalUser.Size = new System.Drawing.Size(125, 23);
			this.btnAddLocalUser.TabIndex = 5;
			this.btnAddLocalUser.Text = "btnAddLocalUser";
			this.btnAddLocalUser.UIStyle = Xceed.UI.UIStyle.OfficeXP;
			// 
			// btnAddDomainUser
			// 
			this.btnAddDomainUser.AutoSize = true;
			this.controlGridBagLayout.SetConstraints(this.btnAddDomainUser, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.btnAddDomainUser.HGap = 15;
			this.btnAddDomainUser.Location = new System.Drawing.Point(365, 24);
			this.btnAddDomainUser.Name = "btnAddDomainUser";
			this.btnAddDomainUser.Size = new System.Drawing.Size(137, 23);
			this.btnAddDomainUser.TabIndex = 6;
			this.btnAddDomainUser.Text = "btnAddDomainUser";
			this.btnAddDomainUser.UIStyle = Xceed.UI.UIStyle.OfficeXP;
			// 
			// btnRemoveUser
			// 
			this.btnRemoveUser.AutoSize = true;
			this.controlGridBagLayout.SetConstraints(this.btnRemoveUser, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.btnRemoveUser.HGap = 15;
			this.btnRemoveUser.Location = new System.Drawing.Point(365, 52);
			this.controlGridBagLayout.SetMinimumSize(this.btnRemoveUser, new System.Drawing.Size(120, 23));
			this.btnRemoveUser.Name = "btnRemoveUser";
			this.controlGridBagLayout.SetPreferredSize(this.btnRemoveUser, new System.Drawing.Size(120, 23));
			this.btnRemoveUser.Size = new System.Drawing.Size(120, 23);
			this.btnRemoveUser.TabIndex = 7;
			this.btnRemoveUser.Text = "btnRemoveUser";
			this.btnRemoveUser.UIStyle = Xceed.UI.UIStyle.OfficeXP;
			// 
			// linkLearnMore
			// 
			this.linkLearnMore.AutoSize = true;
			this.controlGridBagLayout.SetConstraints(this.linkLearnMore, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 4, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.linkLearnMore.Cursor = System.Windows.Forms.Cursors.Hand;
			this.linkLearnMore.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.linkLearnMore.ForeColor = System.Drawing.Color.Blue;
			this.linkLearnMore.HelpTopic = "HelpTopics_General_Base";
			this.linkLearnMore.Location = new System.Drawing.Point(5, 165);
			this.controlGridBagLayout.SetMinimumSize(this.linkLearnMore, new System.Drawing.Size(74, 13));
			this.linkLearnMore.Name = "linkLearnMore";
			this.controlGridBagLayout.SetPreferredSize(this.linkLearnMore, new System.Drawing.Size(74, 13));
			this.linkLearnMore.Size = new System.Drawing.Size(74, 13);
			this.linkLearnMore.TabIndex = 10;
			this.linkLearnMore.TabStop = true;
			this.linkLearnMore.Text = "linkLearnMore";
			// 
			// vWeight
			// 
			this.controlGridBagLayout.SetConstraints(this.vWeight, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.vWeight.Location = new System.Drawing.Point(0, 0);
			this.controlGridBagLayout.SetMinimumSize(this.vWeight, new System.Drawing.Size(0, 0));
			this.vWeight.Name = "vWeight";
			this.vWeight.PreferredSize = new System.Drawing.Size(0, 0);
			this.controlGridBagLayout.SetPreferredSize(this.vWeight, new System.Drawing.Size(0, 0));
			this.vWeight.Size = new System.Drawing.Size(0, 0);
			this.vWeight.TabIndex = 11;
			// 
			// hWeight
			// 
			this.controlGridBagLayout.SetConstraints(this.hWeight, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.hWeight.Location = new System.Drawing.Point(0, 0);
			this.controlGridBagLayout.SetMinimumSize(this.hWeight, new System.Drawing.Size(0, 0));
			this.hWeight.Name = "hWeight";
			this.hWeight.PreferredSize = new System.Drawing.Size(0, 0);
			this.controlGridBagLayout.SetPreferredSize(this.hWeight, new System.Drawing.Size(0, 0));
			this.hWeight.Size = new System.Drawing.Size(0, 0);
			this.hWeight.TabIndex = 12;
			// 
			// lblNote_
			// 
			this.lblNote_.AutoSize = true;
			this.controlGridBagLayout.SetConstraints(this.lblNote_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 4, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.lblNote_.Location = new System.Drawing.Point(5, 152);
			this.lblNote_.Name = "lblNote_";
			this.lblNote_.Size = new System.Drawing.Size(46, 13);
			this.lblNote_.TabIndex = 13;
			this.lblNote_.Text = "lblNote_";
			// 
			// EditTechniciansControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.lblNote_);
			this.Controls.Add(this.hWeight);
			this.Controls.Add(this.vWeight);
			this.Controls.Add(this.linkLearnMore);
			this.Controls.Add(this.btnRemoveUser);
			this.Controls.Add(this.btnAddDomainUser);
			this.Controls.Add(this.btnAddLocalUser);
			this.Controls.Add(this.listBoxTechnicians);
			this.Controls.Add(this.txtTechinicianName);
			this.Controls.Add(this.lblDescription);
			this.Name = "EditTechniciansControl";
			this.Size = new System.Drawing.Size(627, 176);
			((System.ComponentModel.ISupportInitialize)(this.controlGridBagLayout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtTechinicianName)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Turns text changes in the name box and selection changes in the list into one
		/// StateChanged event; the two Is methods compute button states on demand from the live
		/// controls.
		/// </summary>
		private class Controller
		{
			EditTechniciansControl control;

			public event EventHandler StateChanged;

			public Controller(EditTechniciansControl control)
			{
				this.control = control;
			}

			public void Register()
			{
				control.txtTechinicianName.TextBoxArea.TextChanged += new EventHandler(txtTechnicainName_TextChanged);
				control.listBoxTechnicians.SelectedIndexChanged += new EventHandler(listBoxTechnicians_SelectedIndexChanged);
			}

			public void UnRegister()
			{
				// Removing with a new delegate works because delegates for the same method and
				// target compare equal.
				control.txtTechinicianName.TextBoxArea.TextChanged -= new EventHandler(txtTechnicainName_TextChanged);
				control.listBoxTechnicians.SelectedIndexChanged -= new EventHandler(listBoxTechnicians_SelectedIndexChanged);
			}

			public bool IsAddLocalUserEnabled()
			{
				// Whitespace-only input such as "   " trims to length 0 and keeps Add Local
				// disabled.
				return (control.txtTechinicianName.TextBoxArea.Text.Trim().Length > 0);
			}

			public bool IsRemoveUserEnabled()
			{
				return (control.listBoxTechnicians.SelectedItem != null);
			}

			void OnStateChanged()
			{
				if (StateChanged != null)
					StateChanged(this, EventArgs.Empty);
			}

			void txtTechnicainName_TextChanged(object sender, System.EventArgs e)
			{
				OnStateChanged();
			}

			void listBoxTechnicians_SelectedIndexChanged(object sender, EventArgs e)
			{
				OnStateChanged();
			}

		}
	}
}
