/*
 * Shows a dialog where the user picks the UI culture from a list read from the application's
 * config settings. The constructor reads the availableCultures and resourcesDirectory settings. It
 * points LocalizationUtils at either a resource directory or this assembly, then fills the combo
 * with display names and preselects the branded default. Clicking OK maps the chosen display name
 * back to its entry and stores that entry's culture in LocalizationUtils.CultureInfo before
 * closing with OK. The loader and the OK handler share languages_, the split entries kept in
 * config order.
 */
namespace Caltavex
{
	using System;
	using System.Collections;
    using System.Configuration;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;
    using System.Globalization;
	
	using Caltavex.UI.Common;
	using Caltavex.UI.Common.Controls;
	using Caltavex.UI.Common.Controls.Layout;

	using Caltavex.Utils;
	using Caltavex.Utils.Resources;
    using Syncfusion.Windows.Forms.Tools;
    using Xceed.Editors;


	/// <summary>
	/// Language picker. Each configured entry has the form culture:display name, for example
	/// "fr-FR:Français", and entries are separated by semicolons.
	/// </summary>
	public class SelectLanguageForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Separates whole entries in the availableCultures setting, so
		/// "en-US:English;fr-FR:Français" gives two entries.
		/// </summary>
		private const string DELIMITER_LANGUAGES = ";";
		/// <summary>
		/// Separates the culture name from the display name inside one entry. The OK handler
		/// searches for a literal ":" rather than this constant, so the two must stay equal.
		/// </summary>
		private const string DELIMITER_LANGUAGE = ":";


		//------ [Resources] ------------------------------------------------------------------------
		private abstract class Strings
		{
			/// <summary>
			/// Keys whose text sizes the buttons in SetButtonsWidth_.
			/// </summary>
			public const string SelectLanguage = "SelectLanguage";
			public const string OK             = "OK";
			public const string Cancel         = "Cancel";
		}
		//------------------------------------------------------------------------------------------

		//------ [Fields] ---------------------------------------------------------------------------
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelSelectLanguage_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton buttonCancel_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton buttonOK_;
		private Xceed.Editors.WinButton dropDownButton1;
		private Caltavex.UI.Common.Controls.Layout.LayoutComboBox comboLanguages_;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Raw entries in config order; the OK handler searches these, not the combo items, to find
		/// the culture name.
		/// </summary>
		private ArrayList languages_;
		/// <summary>
		/// Raw availableCultures value, kept for the AvailableCulturesString property.
		/// </summary>
		private string availableCulturesStr_;
		private Syncfusion.Windows.Forms.Tools.BorderLayout topBottomLayout;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel topPanel_;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel bottunsPanel_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout topGridBagLayout;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout bottomGridBagLayout;
		//------------------------------------------------------------------------------------------
		//------ [End of Fields] --------------------------------------------------------------------

		//------ [Construction] ------------------------------------------------------------------------
		public SelectLanguageForm()
		{			
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Create the window's title
			this.Text = "Management Server";

			// Must run after InitializeComponent, because it adds items to comboLanguages_.
			LoadLanguagesFromConfigFile_();	
			SetButtonsWidth_();
			// Gives the OK button the initial focus.
			this.ActiveControl = buttonOK_;

			// Replaces the icon that InitializeComponent loaded from the form's resources with the
			// branded one.
			Icon = new Icon(new MemoryStream(BrandingUtils.GetImage("MANAGEMENT_CONSOLE_ICON")));
		}

		private void SetButtonsWidth_()
		{
			String[] buttons = {Strings.Cancel,
								Strings.OK};
			// Both buttons get the width of the wider label so they match in size.
			int buttonWidth = LayoutXPButton.SetStringsWidthToMax(Handle, buttons, Font);
			
			LayoutXPButton[] btnArr = {buttonCancel_,
								       buttonOK_};			
			foreach (LayoutXPButton btn in btnArr)
			{
				btn.AutoSize = false;
				// AutoSize is turned off first, so the layout does not resize the button back to
				// fit its own text.
				btn.Width = buttonWidth;
			}
		}
		//------------------------------------------------------------------------------------------

		//------ [Events] ------------------------------------------------------------------------
		private void buttonOK_Click_(object sender, EventArgs e)
		{
			// Nothing may be selected when no entry starts with the default culture, because the
			// loader then selects nothing; the dialog stays open until the user picks one.
			if (comboLanguages_.SelectedItem == null)
			{
				// Cancel needs no handler because the designer gives buttonCancel_
				// DialogResult.Cancel. OK has no DialogResult of its own, so this handler decides
				// whether the form closes.
				DialogResult = DialogResult.None;
				return;
			}
			// The combo's single column holds the display name that the loader stored.
			string selectedLanguageName = comboLanguages_.SelectedItem.Values[0].ToString();

			foreach (string language in languages_)
			{
				// Matches on the display-name suffix; if two entries end with the same text, the
				// first one in config order wins.
				if (language.EndsWith(selectedLanguageName))
				{
					// Takes everything before the first colon as the culture name, for example
					// "fr-FR" from "fr-FR:Français". An entry with no colon gives -1 and makes
					// Substring throw.
					int delimiterIndex = language.IndexOf(":");
					string cultureName = language.Substring(0, delimiterIndex);
                    // Sets a static LocalizationUtils setting, so the choice applies outside this
                    // dialog once OK returns. An unknown culture name makes the CultureInfo
                    // constructor throw before DialogResult is set.
                    LocalizationUtils.CultureInfo = new CultureInfo(cultureName);
					DialogResult = DialogResult.OK;
					return;
				}
			}

			// No match leaves the dialog open rather than closing with OK.
			DialogResult = DialogResult.None;

		}
		//------------------------------------------------------------------------------------------
		
		//------ [Methods] ------------------------------------------------------------------------
		private void LoadLanguagesFromConfigFile_()
		{
			// A missing key gives null here, and the split on the line further down receives that
			// null.
			availableCulturesStr_ = ConfigurationManager.AppSettings[WizardManager.ConfigKeys.availableCultures.ToString()];

			string resourcesDir = ConfigurationManager.AppSettings[WizardManager.ConfigKeys.resourcesDirectory.ToString()]; 
			// The resourcesDirectory setting must be present; a missing key yields null and this
			// call throws. An empty value means resources come from this assembly.
			if (!resourcesDir.Equals(string.Empty))
			{
				LocalizationUtils.ResourceDirectory = resourcesDir;
			}
			else
			{
				LocalizationUtils.ResourceAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			}

			// Trace: with "en-US:English;fr-FR:Français" and DEFAULT_CULTURE "fr", the combo shows
			// "English" and "Français". "Français" is preselected, and choosing it and pressing OK
			// sets culture "fr-FR".
			languages_ = TextUtils.SplitByDelimiter(availableCulturesStr_, DELIMITER_LANGUAGES);

			// Get default culture from branding utils
			string defaultCulture = BrandingUtils.GetText("DEFAULT_CULTURE");

            // Reassigned for each entry, so only the current entry's item can be compared and
            // selected.
            Xceed.Editors.ComboBoxItem item = null;
            foreach (string language in languages_)
            {
                int delimiterIndex = language.IndexOf(DELIMITER_LANGUAGE);
                // Display name is the text after the first colon; an entry with no colon gives -1
                // here, so the whole entry is shown.
                string culture = language.Substring(delimiterIndex+1, language.Length - (delimiterIndex+1));
                item = new ComboBoxItem(new object[] { culture });
                comboLanguages_.Items.Add(item);
                // Selects only the first entry whose culture prefix matches the branded default,
                // and prefix matching lets "en" also match "en-US".
                if ((comboLanguages_.SelectedItem == null) && (language.StartsWith(defaultCulture)))
                {
                    comboLanguages_.SelectedItem = item;
                }
            }

		}
		//------------------------------------------------------------------------------------------
		//------ [End of Methods] ------------------------------------------------------------------

		//------ [Properties] ---------------------------------------------------------------------------
		public string AvailableCulturesString
		{
			// Returns the raw setting read during construction, including its separators, not the
			// parsed list.
			get {return availableCulturesStr_;}
		}
		//------ [End of Properties] --------------------------------------------------------------------

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only on an explicit dispose are the designer's components, including the three
			// layout managers, released. They were created with this container.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}



		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectLanguageForm));
			this.labelSelectLanguage_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.buttonCancel_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.buttonOK_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.comboLanguages_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
			this.dropDownButton1 = new Xceed.Editors.WinButton();
			this.topBottomLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this.topPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.bottunsPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.topGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.bottomGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.comboLanguages_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboLanguages_.DropDownControl)).BeginInit();
			this.comboLanguages_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.topBottomLayout)).BeginInit();
			this.topPanel_.SuspendLayout();
			this.bottunsPanel_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.topGridBagLayout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bottomGridBagLayout)).BeginInit();
			this.SuspendLayout();
			// 
			// _labelSelectLanguage
			// 
			this.labelSelectLanguage_.AutoSize = true;
			this.topGridBagLayout.SetConstraints(this.labelSelectLanguage_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
			this.labelSelectLanguage_.Location = new System.Drawing.Point(14, 32);
			this.labelSelectLanguage_.Name = "_labelSelectLanguage";
			this.labelSelectLanguage_.Size = new System.Drawing.Size(91, 13);
			this.labelSelectLanguage_.TabIndex = 0;
			this.labelSelectLanguage_.Text = "Select Language:";
			// 
			// _buttonCancel
			// 
			this.buttonCancel_.AutoSize = true;
			this.bottomGridBagLayout.SetConstraints(this.buttonCancel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
			this.buttonCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel_.HGap = 15;
			this.buttonCancel_.Location = new System.Drawing.Point(176, 4);
			this.buttonCancel_.Name = "_buttonCancel";
			this.buttonCancel_.Size = new System.Drawing.Size(72, 23);
			this.buttonCancel_.TabIndex = 1;
			this.buttonCancel_.Text = "Cancel";
			this.buttonCancel_.UIStyle = Xceed.UI.UIStyle.Office2003;
			// 
			// _buttonOK
			// 
			this.buttonOK_.AutoSize = true;
			this.bottomGridBagLayout.SetConstraints(this.buttonOK_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
			this.buttonOK_.HGap = 15;
			this.buttonOK_.Location = new System.Drawing.Point(116, 4);
			this.buttonOK_.Name = "_buttonOK";
			this.buttonOK_.Size = new System.Drawing.Size(50, 23);
			this.buttonOK_.TabIndex = 0;
			this.buttonOK_.Text = "OK";
			this.buttonOK_.UIStyle = Xceed.UI.UIStyle.Office2003;
			this.buttonOK_.Click += new System.EventHandler(this.buttonOK_Click_);
			// 
			// _comboLanguages
			// 
			this.comboLanguages_.AllowFreeText = false;
			this.comboLanguages_.AutoSize = true;
			this.comboLanguages_.AutosizeColumn = 0;
			this.comboLanguages_.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
																					  new Xceed.Editors.ColumnInfo("Column1", typeof(string), 128, -1, Xceed.Editors.ColumnSortDirection.None, true)});
			this.topGridBagLayout.SetConstraints(this.comboLanguages_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.comboLanguages_.Controls.Add(this.comboLanguages_.TextBoxArea);
			this.comboLanguages_.Controls.Add(this.dropDownButton1);
			this.comboLanguages_.DropDownButton = this.dropDownButton1;
			this.comboLanguages_.DropDownControl.Size = new System.Drawing.Size(128, 18);
			this.comboLanguages_.DropDownControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.comboLanguages_.DropDownControl.TabIndex = 0;
			this.comboLanguages_.DropDownResizable = false;
			this.comboLanguages_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.comboLanguages_.Location = new System.Drawing.Point(115, 29);
			this.comboLanguages_.Name = "_comboLanguages";
			this.comboLanguages_.SideButtons.Add(this.dropDownButton1);
			this.comboLanguages_.Size = new System.Drawing.Size(128, 20);
			this.comboLanguages_.TabIndex = 0;
			this.comboLanguages_.TabStop = true;
			// 
			// comboLanguages_.TextBoxArea
			// 
			this.comboLanguages_.TextBoxArea.BackColor = System.Drawing.SystemColors.Window;
			this.comboLanguages_.TextBoxArea.HideCaret = true;
			this.comboLanguages_.TextBoxArea.Name = "";
			this.comboLanguages_.TextBoxArea.ReadOnly = true;
			this.comboLanguages_.TextBoxArea.TabIndex = 0;
			this.comboLanguages_.UIStyle = Xceed.UI.UIStyle.Office2003;
			// 
			// _dropDownButton1
			// 
			this.dropDownButton1.BackColor = System.Drawing.SystemColors.Control;
			this.dropDownButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Combo, Xceed.Editors.ButtonImageType.ScrollDown);
			this.dropDownButton1.CanSelect = false;
			this.dropDownButton1.CausesValidation = false;
			this.dropDownButton1.Dock = System.Windows.Forms.DockStyle.Right;
			this.dropDownButton1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.dropDownButton1.Location = new System.Drawing.Point(109, 0);
			this.dropDownButton1.Name = "dropDownButton1";
			this.dropDownButton1.Size = new System.Drawing.Size(17, 18);
			this.dropDownButton1.TabIndex = 1;
			// 
			// topBottomLayout
			// 
			this.topBottomLayout.ContainerControl = this;
			this.topBottomLayout.HGap = 0;
			this.topBottomLayout.VGap = 0;
			// 
			// _topPanel
			// 
			this.topPanel_.Controls.Add(this.labelSelectLanguage_);
			this.topPanel_.Controls.Add(this.comboLanguages_);
			this.topPanel_.Location = new System.Drawing.Point(0, 0);
			this.topPanel_.MinimumSize = new System.Drawing.Size(258, 79);
			this.topPanel_.Name = "_topPanel";
			this.topBottomLayout.SetPosition(this.topPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this.topPanel_.PreferredSize = new System.Drawing.Size(258, 79);
			this.topPanel_.Size = new System.Drawing.Size(258, 79);
			this.topPanel_.TabIndex = 0;
			// 
			// _bottunsPanel
			// 
			this.bottunsPanel_.Controls.Add(this.buttonOK_);
			this.bottunsPanel_.Controls.Add(this.buttonCancel_);
			this.bottunsPanel_.Location = new System.Drawing.Point(0, 79);
			this.bottunsPanel_.MinimumSize = new System.Drawing.Size(258, 32);
			this.bottunsPanel_.Name = "_bottunsPanel";
			this.topBottomLayout.SetPosition(this.bottunsPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.South);
			this.bottunsPanel_.PreferredSize = new System.Drawing.Size(258, 32);
			this.bottunsPanel_.Size = new System.Drawing.Size(258, 32);
			this.bottunsPanel_.TabIndex = 1;
			// 
			// topGridBagLayout
			// 
			this.topGridBagLayout.ContainerControl = this.topPanel_;
			// 
			// bottomGridBagLayout
			// 
			this.bottomGridBagLayout.ContainerControl = this.bottunsPanel_;
			// 
			// SelectLanguageForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(258, 111);
			this.Controls.Add(this.bottunsPanel_);
			this.Controls.Add(this.topPanel_);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectLanguageForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			((System.ComponentModel.ISupportInitialize)(this.comboLanguages_.DropDownControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboLanguages_)).EndInit();
			this.comboLanguages_.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.topBottomLayout)).EndInit();
			this.topPanel_.ResumeLayout(false);
			this.topPanel_.PerformLayout();
			this.bottunsPanel_.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.topGridBagLayout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bottomGridBagLayout)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
