/*
 * A setup wizard step that picks the SSL ports for the client and console web sites and hands them
 * to later steps through its public properties. The constructor builds the layout, sets the OS
 * flag, fills the defaults 443 and 4443 and localizes the texts. Activate then keeps those ports
 * if they are free, replaces them with free TCP ports, or, in an upgrade, reads the client port
 * from IIS through the server configuration file. ValidateBeforeMovingNext checks that the ports
 * are free and different before the wizard moves on, and may show a certificate notice. The fields
 * win2k3AndUp_, isUpgrade_, webSiteId_ and showCertDialog_ carry state from Activate into
 * validation.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.Utils;
using Caltavex.Utils.Resources;
using Caltavex.Utils.IIS;
using Caltavex.Utils.Config;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.XP;
using Caltavex.UI.Common.Utils;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex
{
	/// <summary>
	/// CommunicationPortStep.
	/// </summary>
	public class CommunicationPortStep : BaseStep
	{
		#region Private members

		/// <summary>
		/// Chooses between the two port-setup paths in Activate and in validation; the constructor
		/// sets it to true, which hides the bottom panel, shows the console port row and selects
		/// the win2k3 port label.
		/// </summary>
		private bool win2k3AndUp_;
		private IISProvider provider_;
		/// <summary>
		/// Set on every Activate from the upgrade mode; in an upgrade the client port comes from
		/// the existing web site, is not checked for being free, and no certificate notice follows.
		/// </summary>
		private bool isUpgrade_;
		private IUpgrade upgradeInfo_;
		private InstallModeStep installModeStep_;

		/// <summary>
		/// Reported through WebSiteName; filled either from the first existing IIS site or with the
		/// default IIS website name.
		/// </summary>
		private string webSiteName_ = "";
		/// <summary>
		/// Starts true, so the certificate notice shows unless the existing-site path finds a
		/// certificate already installed.
		/// </summary>
		private bool showCertDialog_ = true;
		/// <summary>
		/// Stays empty unless an existing IIS site was picked; validation uses a non-empty value to
		/// decide whether to check and start that site.
		/// </summary>
		private string webSiteId_ = "";

		#endregion

		#region UI definitions

		/// <summary>
		/// Owns the layout components created in InitializeComponent and is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region UI containers

		private Syncfusion.Windows.Forms.Tools.BorderLayout mainBorderLayout_;

		private System.Windows.Forms.Panel topPanel_;
		private System.Windows.Forms.Panel bottomPanel_;

		private Syncfusion.Windows.Forms.Tools.BorderLayout topBorderLayout_;
		private System.Windows.Forms.Label sslTopLabel_;
		private System.Windows.Forms.Label sslBottomLabel_;

		private System.Windows.Forms.Panel sslCenterPanel_;

		private Syncfusion.Windows.Forms.Tools.GridBagLayout sslCenterPanelGridBagLayout_;

		private System.Windows.Forms.Panel bottmoPlaceHolder_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout bottomGridBagLayout_;

		#endregion

		#region UI controls

		private Caltavex.UI.Common.Controls.Layout.LayoutLabel portLabel_;
		private System.Windows.Forms.Label exclamationTopLbl_;
		private System.Windows.Forms.Label exclamationBottomLbl_;
		private XpTextBox portTextBox_;
		private System.Windows.Forms.PictureBox informationPicture_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel consolePortLabel_;
		private XpTextBox consolePortTextBox_;
		/// <summary>
		/// Sits in grid column 2 with a horizontal weight of 1, so it takes up spare width and
		/// keeps the port rows packed at the left.
		/// </summary>
		private System.Windows.Forms.Panel panel1;

		#endregion

		#endregion

		#region Execution flow

		/// <summary>
		/// CommunicationPortStep.
		/// </summary>
		public CommunicationPortStep(IUpgrade upgradeInfo, InstallModeStep installModeStep)
		{
			// upgradeInfo_ later supplies the upgrade mode and installation directory;
			// installModeStep_ supplies Result during a fresh install.
			upgradeInfo_ = upgradeInfo;
			installModeStep_ = installModeStep;

			this.InitializeComponent();
			// This first call runs while win2k3AndUp_ is still false, so the port label gets the
			// non-win2k3 text; the second call below replaces it once the flag is set.
			this.Localize_();

			// This provider for the local machine serves every site, port and certificate lookup
			// in this step.
			provider_ = IISInfo.GetIISProviderForLocalhost();
			win2k3AndUp_ = true;
			bottomPanel_.Visible = !win2k3AndUp_;

			// Editable on this path; the upgrade and existing-site paths later make it read-only.
			portTextBox_.ReadOnly = !win2k3AndUp_;

			consolePortLabel_.Visible = win2k3AndUp_;
			consolePortTextBox_.Visible = win2k3AndUp_;

			// Defaults shown until Activate: 443 for the client and 4443 for the console;
			// SetFreePort_ keeps each only if it is still free.
			portTextBox_.Text = 443.ToString();
			consolePortTextBox_.Text = 4443.ToString();

			this.Localize_();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only on the disposing path; the base class disposal
			// always runs.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region UI initializer

		/// <summary>
		/// UI definitions of the step
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommunicationPortStep));
			this.mainBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this.topPanel_ = new System.Windows.Forms.Panel();
			this.sslCenterPanel_ = new System.Windows.Forms.Panel();
			this.consolePortTextBox_ = new Caltavex.UI.Common.Controls.XP.XpTextBox();
			this.consolePortLabel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.portTextBox_ = new Caltavex.UI.Common.Controls.XP.XpTextBox();
			this.portLabel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.sslTopLabel_ = new System.Windows.Forms.Label();
			this.sslBottomLabel_ = new System.Windows.Forms.Label();
			this.bottomPanel_ = new System.Windows.Forms.Panel();
			this.informationPicture_ = new System.Windows.Forms.PictureBox();
			this.exclamationBottomLbl_ = new System.Windows.Forms.Label();
			this.exclamationTopLbl_ = new System.Windows.Forms.Label();
			this.bottmoPlaceHolder_ = new System.Windows.Forms.Panel();
			this.topBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this.sslCenterPanelGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.bottomGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).BeginInit();
			this.topPanel_.SuspendLayout();
			this.sslCenterPanel_.SuspendLayout();
			this.bottomPanel_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.informationPicture_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.topBorderLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sslCenterPanelGridBagLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bottomGridBagLayout_)).BeginInit();
			this.SuspendLayout();
			// 
			// mainBorderLayout_
			// 
			this.mainBorderLayout_.ContainerControl = this;
			this.mainBorderLayout_.HGap = 0;
			this.mainBorderLayout_.VGap = 0;
			// 
			// topPanel_
			// 
			this.topPanel_.Controls.Add(this.sslCenterPanel_);
			this.topPanel_.Controls.Add(this.sslTopLabel_);
			this.topPanel_.Controls.Add(this.sslBottomLabel_);
			this.topPanel_.Location = new System.Drawing.Point(0, 0);
			this.topPanel_.Name = "_topPanel";
			this.mainBorderLayout_.SetPosition(this.topPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this.mainBorderLayout_.SetPreferredSize(this.topPanel_, new System.Drawing.Size(200, 100));
			this.topPanel_.Size = new System.Drawing.Size(544, 232);
			this.topPanel_.TabIndex = 0;
			// 
			// sslCenterPanel_
			// 
			this.sslCenterPanel_.Controls.Add(this.consolePortTextBox_);
			this.sslCenterPanel_.Controls.Add(this.consolePortLabel_);
			this.sslCenterPanel_.Controls.Add(this.panel1);
			this.sslCenterPanel_.Controls.Add(this.portTextBox_);
			this.sslCenterPanel_.Controls.Add(this.portLabel_);
			this.sslCenterPanel_.Location = new System.Drawing.Point(30, 50);
			this.sslCenterPanel_.Name = "_sslCenterPanel";
			this.topBorderLayout_.SetPosition(this.sslCenterPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this.topBorderLayout_.SetPreferredSize(this.sslCenterPanel_, new System.Drawing.Size(200, 100));
			this.sslCenterPanel_.Size = new System.Drawing.Size(514, 110);
			this.sslCenterPanel_.TabIndex = 1;
			// 
			// consolePortTextBox_
			// 
			this.sslCenterPanelGridBagLayout_.SetConstraints(this.consolePortTextBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.consolePortTextBox_.Location = new System.Drawing.Point(217, 61);
			this.consolePortTextBox_.Name = "_consolePortTextBox";
			this.consolePortTextBox_.Size = new System.Drawing.Size(72, 20);
			this.consolePortTextBox_.TabIndex = 1;
			// 
			// consolePortLabel_
			// 
			this.consolePortLabel_.AutoSize = true;
			this.sslCenterPanelGridBagLayout_.SetConstraints(this.consolePortLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 20, 0), 0, 0, false));
			this.consolePortLabel_.Location = new System.Drawing.Point(10, 64);
			this.consolePortLabel_.Name = "_consolePortLabel";
			this.consolePortLabel_.Size = new System.Drawing.Size(187, 13);
			this.consolePortLabel_.TabIndex = 3;
			this.consolePortLabel_.Text = "Communication (SSL) port is over port:";
			// 
			// panel1
			// 
			this.sslCenterPanelGridBagLayout_.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.panel1.Location = new System.Drawing.Point(385, 29);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(32, 32);
			this.panel1.TabIndex = 2;
			// 
			// portTextBox_
			// 
			this.sslCenterPanelGridBagLayout_.SetConstraints(this.portTextBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.portTextBox_.Location = new System.Drawing.Point(217, 35);
			this.portTextBox_.Name = "_portTextBox";
			this.portTextBox_.Size = new System.Drawing.Size(72, 20);
			this.portTextBox_.TabIndex = 0;
			// 
			// portLabel_
			// 
			this.portLabel_.AutoSize = true;
			this.sslCenterPanelGridBagLayout_.SetConstraints(this.portLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 20, 0), 0, 0, false));
			this.portLabel_.Location = new System.Drawing.Point(10, 38);
			this.portLabel_.Name = "_portLabel";
			this.portLabel_.Size = new System.Drawing.Size(187, 13);
			this.portLabel_.TabIndex = 0;
			this.portLabel_.Text = "Communication (SSL) port is over port:";
			// 
			// sslTopLabel_
			// 
			this.sslTopLabel_.Location = new System.Drawing.Point(30, 10);
			this.sslTopLabel_.Name = "_sslTopLabel";
			this.topBorderLayout_.SetPosition(this.sslTopLabel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
			this.topBorderLayout_.SetPreferredSize(this.sslTopLabel_, new System.Drawing.Size(100, 40));
			this.sslTopLabel_.Size = new System.Drawing.Size(514, 40);
			this.sslTopLabel_.TabIndex = 0;
			this.sslTopLabel_.Text = "Wave uses SSL";
			this.sslTopLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// sslBottomLabel_
			// 
			this.sslBottomLabel_.Location = new System.Drawing.Point(30, 160);
			this.sslBottomLabel_.Name = "_sslBottomLabel";
			this.topBorderLayout_.SetPosition(this.sslBottomLabel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
			this.topBorderLayout_.SetPreferredSize(this.sslBottomLabel_, new System.Drawing.Size(100, 42));
			this.sslBottomLabel_.Size = new System.Drawing.Size(514, 42);
			this.sslBottomLabel_.TabIndex = 0;
			this.sslBottomLabel_.Text = "Make sure this port";
			this.sslBottomLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// bottomPanel_
			// 
			this.bottomPanel_.Controls.Add(this.informationPicture_);
			this.bottomPanel_.Controls.Add(this.exclamationBottomLbl_);
			this.bottomPanel_.Controls.Add(this.exclamationTopLbl_);
			this.bottomPanel_.Controls.Add(this.bottmoPlaceHolder_);
			this.bottomPanel_.Location = new System.Drawing.Point(0, 232);
			this.bottomPanel_.Name = "_bottomPanel";
			this.mainBorderLayout_.SetPosition(this.bottomPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
			this.mainBorderLayout_.SetPreferredSize(this.bottomPanel_, new System.Drawing.Size(200, 112));
			this.bottomPanel_.Size = new System.Drawing.Size(544, 112);
			this.bottomPanel_.TabIndex = 1;
			// 
			// informationPicture_
			// 
			this.bottomGridBagLayout_.SetConstraints(this.informationPicture_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 2, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(30, 0, 10, 0), 0, 0, false));
			this.informationPicture_.Image = ((System.Drawing.Image)(resources.GetObject("_informationPicture.Image")));
			this.informationPicture_.Location = new System.Drawing.Point(30, 19);
			this.informationPicture_.Name = "_informationPicture";
			this.informationPicture_.Size = new System.Drawing.Size(32, 50);
			this.informationPicture_.TabIndex = 3;
			this.informationPicture_.TabStop = false;
			// 
			// exclamationBottomLbl_
			// 
			this.bottomGridBagLayout_.SetConstraints(this.exclamationBottomLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.exclamationBottomLbl_.Location = new System.Drawing.Point(72, 61);
			this.bottomGridBagLayout_.SetMinimumSize(this.exclamationBottomLbl_, new System.Drawing.Size(372, 32));
			this.exclamationBottomLbl_.Name = "_exclamationBottomLbl";
			this.bottomGridBagLayout_.SetPreferredSize(this.exclamationBottomLbl_, new System.Drawing.Size(372, 32));
			this.exclamationBottomLbl_.Size = new System.Drawing.Size(372, 32);
			this.exclamationBottomLbl_.TabIndex = 2;
			this.exclamationBottomLbl_.Text = "You may change the configuration";
			// 
			// exclamationTopLbl_
			// 
			this.bottomGridBagLayout_.SetConstraints(this.exclamationTopLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this.exclamationTopLbl_.Location = new System.Drawing.Point(72, 19);
			this.bottomGridBagLayout_.SetMinimumSize(this.exclamationTopLbl_, new System.Drawing.Size(368, 32));
			this.exclamationTopLbl_.Name = "_exclamationTopLbl";
			this.bottomGridBagLayout_.SetPreferredSize(this.exclamationTopLbl_, new System.Drawing.Size(368, 32));
			this.exclamationTopLbl_.Size = new System.Drawing.Size(372, 32);
			this.exclamationTopLbl_.TabIndex = 1;
			this.exclamationTopLbl_.Text = "Exist Web Site";
			// 
			// bottmoPlaceHolder_
			// 
			this.bottomGridBagLayout_.SetConstraints(this.bottmoPlaceHolder_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.bottmoPlaceHolder_.Location = new System.Drawing.Point(480, 36);
			this.bottmoPlaceHolder_.Name = "_bottmoPlaceHolder";
			this.bottmoPlaceHolder_.Size = new System.Drawing.Size(28, 8);
			this.bottmoPlaceHolder_.TabIndex = 2;
			// 
			// topBorderLayout_
			// 
			this.topBorderLayout_.BottomMargin = 30;
			this.topBorderLayout_.ContainerControl = this.topPanel_;
			this.topBorderLayout_.HGap = 0;
			this.topBorderLayout_.HorzNearMargin = 30;
			this.topBorderLayout_.TopMargin = 10;
			this.topBorderLayout_.VGap = 0;
			// 
			// sslCenterPanelGridBagLayout_
			// 
			this.sslCenterPanelGridBagLayout_.ContainerControl = this.sslCenterPanel_;
			// 
			// bottomGridBagLayout_
			// 
			this.bottomGridBagLayout_.ContainerControl = this.bottomPanel_;
			// 
			// CommunicationPortStep
			// 
			this.Controls.Add(this.bottomPanel_);
			this.Controls.Add(this.topPanel_);
			this.Name = "CommunicationPortStep";
			this.Size = new System.Drawing.Size(544, 344);
			((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).EndInit();
			this.topPanel_.ResumeLayout(false);
			this.sslCenterPanel_.ResumeLayout(false);
			this.sslCenterPanel_.PerformLayout();
			this.bottomPanel_.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.informationPicture_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.topBorderLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sslCenterPanelGridBagLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bottomGridBagLayout_)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// Localize the step texts
		/// </summary>
		private void Localize_()
		{
			// Each text is read from resources by key; the port label key depends on win2k3AndUp_,
			// so this must run after that flag is set to show the matching text.
			title_ = LocalizationUtils.GetString( resourceManager_, Strings.CommunicationPortStep_title );
			sslTopLabel_.Text = LocalizationUtils.GetString( resourceManager_, Strings.CommunicationPortStep_sslTopLabel );
			portLabel_.Text = win2k3AndUp_
				? LocalizationUtils.GetString( resourceManager_, Strings.CommunicationPortStep_portLabel_win2k3 )
				: LocalizationUtils.GetString( resourceManager_, Strings.CommunicationPortStep_portLabel );
			consolePortLabel_.Text = LocalizationUtils.GetString( resourceManager_, Strings.CommunicationPortStep_consolePortLabel );
			sslBottomLabel_.Text = LocalizationUtils.GetString( resourceManager_, Strings.CommunicationPortStep_sslBottomLabel );
			exclamationTopLbl_.Text = LocalizationUtils.GetString( resourceManager_, Strings.CommunicationPortStep_exclamationTopLbl );
			exclamationBottomLbl_.Text = LocalizationUtils.GetString( resourceManager_, Strings.CommunicationPortStep_exclamationBottomLbl );
		}

		/// <summary>
		/// Resource key constants whose values equal their names; the error and notice keys are
		/// used by IISFailer_, ShowCertDialog_ and validation.
		/// </summary>
		private abstract class Strings
		{
			public const string CommunicationPortStep_title =
				"CommunicationPortStep_title";

			public const string CommunicationPortStep_sslTopLabel =
				"CommunicationPortStep_sslTopLabel";

			public const string CommunicationPortStep_portLabel =
				"CommunicationPortStep_portLabel";
			public const string CommunicationPortStep_portLabel_win2k3 =
				"CommunicationPortStep_portLabel_win2k3";
			public const string CommunicationPortStep_consolePortLabel =
				"CommunicationPortStep_consolePortLabel";

			public const string CommunicationPortStep_sslBottomLabel =
				"CommunicationPortStep_sslBottomLabel";

			public const string CommunicationPortStep_exclamationTopLbl =
				"CommunicationPortStep_exclamationTopLbl";

			public const string CommunicationPortStep_exclamationBottomLbl =
				"CommunicationPortStep_exclamationBottomLbl";

			/// <summary>
			/// The plain key is shown for a busy client port, the win2k3 key for a busy console
			/// port.
			/// </summary>
			public const string CommunicationPortStep_nonFreePort =
				"CommunicationPortStep_nonFreePort";
			public const string CommunicationPortStep_nonFreePort_win2k3 =
				"CommunicationPortStep_nonFreePort_win2k3";

			public const string CommunicationPortStep_identicalPorts =
				"CommunicationPortStep_identicalPorts";

			public const string CommunicationPortStep_webSiteIsNotRunning =
				"CommunicationPortStep_webSiteIsNotRunning";
			public const string CommunicationPortStep_errorCaption =
				"CommunicationPortStep_errorCaption";
			public const string CommunicationPortStep_noCertificate =
				"CommunicationPortStep_noCertificate";
			public const string CommunicationPortStep_IIS_Error =
				"CommunicationPortStep_IIS_Error";
		}

		#endregion

		#region Private methods

		#region IIS methods

		/// <summary>
		/// Get the existing Web Site parameters.
		/// If there is no existing Web Site- 
		///		Create a new Web Site
		///		WVSetup will automatically install the new WVSecureCS certificate.
		/// </summary>
		private void SetXPSslParams_()
		{
			// Any exception here, including from reading the site list, goes to IISFailer_, which
			// cancels the wizard.
			try
			{
				// get existing Web Site
				IDictionary sites = provider_.GetWebSites();

				// no Web Sites
				if ( sites.Count == 0 )
				{
					// With no site to reuse, falls back to the free-port setup of the other path,
					// which also sets the default site name.
					tracer_.Info( "No Web site. Create new Web Site" );
					this.SetWin2k3SslParams_();
				}
					// exiting Web Site
				else
				{
					// Only the first entry the enumerator yields is used; its key is taken as the
					// site id and its value as the site name.
					IDictionaryEnumerator enumSites = sites.GetEnumerator();
					enumSites.MoveNext();
					webSiteName_ = enumSites.Entry.Value.ToString();
					webSiteId_ = enumSites.Entry.Key.ToString();

					portTextBox_.Text = provider_.GetWebSiteSSLPort( webSiteId_ ).ToString();
					// The port belongs to an existing site, so the user may not change it.
					portTextBox_.ReadOnly = true;

					// A certificate already installed on the site turns the certificate notice
					// off.
					showCertDialog_ = !provider_.IsCertificateInstalled( webSiteId_ );
					tracer_.Debug( "Win XP- using existing Web Site ssl port- " + portTextBox_.Text );
				}
			}
			catch( Exception e )
			{
				this.IISFailer_( e );
			}
		}

		/// <summary>
		/// IIS error handler
		/// </summary>
		/// <param name="e"></param>
		private void IISFailer_( Exception e )
		{
			// Shows a localized error, logs the exception, then presses the wizard's cancel button
			// so the step does not go on after an IIS read failure.
			UIUtils.ShowErrorDialog( LocalizationUtils.GetString
				( resourceManager_, Strings.CommunicationPortStep_errorCaption ),
				LocalizationUtils.GetString( resourceManager_, Strings.CommunicationPortStep_IIS_Error ) );			
			tracer_.Error( e, "Failed to read IIS info" );
			cancel_.PerformClick( false );
		}


		/// <summary>
		/// Create new Web Site:
		///		1. If it's upgrade- use the exiting ssl port
		///		2. If it's not upgrade- Get a free tcp port for the ssl port
		///		3. WVSetup will create a new Web Site with Wavesecure name, and 
		///		will install a new WVSecureCS certificate for it.
		/// </summary>
		private void SetWin2k3SslParams_()
		{
			// In an upgrade the client port is read from IIS and locked; otherwise the current
			// text is kept if free or replaced with a free port, and left editable.
			if( isUpgrade_ )
			{
				this.SetClientSslPortFromWebSite_();
				portTextBox_.ReadOnly = true;
			}
			else
			{
				this.SetFreePort_( portTextBox_ );
				portTextBox_.ReadOnly = false;
			}
			tracer_.Debug( "client ssl port- " + portTextBox_.Text );

			// The console port always goes through SetFreePort_ and stays editable, in upgrades
			// too.
			this.SetFreePort_( consolePortTextBox_ );
			consolePortTextBox_.ReadOnly = false; 
		    tracer_.Debug( "client ssl port- " + consolePortTextBox_.Text );

            // The default site name replaces any name picked earlier.
            webSiteName_ = IniDefaultValue.IISWebsiteName;
		}

		#endregion

		/// <summary>
		/// Load the configuration 
		/// </summary>
		/// <returns></returns>
		private IConfiguration GetServerConfig_()
		{
			// Builds InstallationDir\Management Server\ plus the configuration file name and opens
			// it with the section name common; callers dispose the returned configuration in a
			// using block.
			string filePath = Path.Combine( upgradeInfo_.InstallationDir, "Management Server\\" );
			filePath = Path.Combine( filePath, ManagementServerConstants.ServerConfigurationFileName );

			tracer_.Info( "Config file: {0}", filePath );

			return new ReadOnlyXmlFileBasedConfiguration( filePath, "common" );
		}

		/// <summary>
		/// Get the sll port from ssl Web Site
		/// used for upgrade 
		/// </summary>
		private void SetClientSslPortFromWebSite_()
		{
			tracer_.Info( "Set client ssl port from WebSite" );
			// Reads the client site name from the configuration, resolves it to an IIS site id and
			// puts that site's SSL port in the client box.
			string sName = "";
			using( IConfiguration serverConfig = this.GetServerConfig_() )
			{
				// The client site's name is used here, as UpdatePortsFromWebSites also reads the
				// client port from wsWebSiteName.
				sName = ( string ) serverConfig[ "wsWebSiteName" ];
			}

			string id = provider_.GetWebSiteId( sName );
			int sslPort = provider_.GetWebSiteSSLPort( id );
			portTextBox_.Text = sslPort.ToString();
		}

		/// <summary>
		/// Set <paramref name="textBox"/> with required port (might be free Tcp port if
		/// <paramref name="textBox"/> is blank) 
		/// </summary>
		/// <param name="textBox"></param>
		private void SetFreePort_( XpTextBox textBox )
		{
			// Keeps the text when it parses as an integer and PortUtils reports the port free;
			// otherwise draws new ports. For example, "abc" fails parsing and is replaced, while
			// "443" is kept if 443 is free, because the 443/4443 exclusion applies only to drawn
			// ports.
			bool isValid = true;
			int port = -1;
			try
			{
				port = Convert.ToInt32( textBox.Text );
			}
			catch
			{
				isValid = false;
			}

			if( !isValid || !PortUtils.IsFreePort( port ) )
			{
				isValid = false;
				int newPort = -1;
				while( !isValid )
				{
					newPort = PortUtils.GetTcpPort();
					// Drawn ports equal to either default are rejected and drawn again, so the
					// loop ends only once GetTcpPort returns another value.
					isValid = ( newPort != 4443 && newPort != 443 );
				}
				textBox.Text = newPort.ToString();
			}
		}

		/// <summary>
		/// Shows a message-box contains a notification for the user about SSL
		/// certificate.
		/// In WinXP- when no Web Site has been configured, wave creates a default Web Site
		///	with certificate, the user should supply the password of the WVsecureCS certificate.
		/// In Win2k3-
		///		For new Web Site, WVSetup installs the new WVSecureCS certificate.
		///		For existing Web Site (update)- the user should add/renew the WVSecureCS certificate.
		/// </summary>
		private void ShowCertDialog_()
		{
			// Shown only while the flag has not been cleared by finding an installed certificate.
			if( showCertDialog_ )
			{
				MessageBox.Show( this, LocalizationUtils.GetString
					( resourceManager_, Strings.CommunicationPortStep_noCertificate ),
					LocalizationUtils.GetString( resourceManager_, Strings.CommunicationPortStep_errorCaption ),
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
			}
		}

		#endregion

		#region Public properties

		public bool IsWin2k3
		{
			get
			{
				return win2k3AndUp_;
			}
		}

		/// <summary>
		/// Returns -1 when the client box text is not an integer.
		/// </summary>
		public int SSLPort
		{
			get
			{
				int port = -1;
				try
				{
					port = Convert.ToInt32( portTextBox_.Text );
				}
				catch{}
				return port;
			}
		}

		/// <summary>
		/// On the win2k3 path the console port comes from its own box; otherwise the console shares
		/// the client port. Text that is not an integer yields -1.
		/// </summary>
		public int ConsoleSSLPort
		{
			get
			{
				int port = -1;
				try
				{
					if( win2k3AndUp_)
					{
						port = Convert.ToInt32( consolePortTextBox_.Text );
					}
					else
					{
						port = Convert.ToInt32( portTextBox_.Text );
					}
				}
				catch{}
				return port;
			}
		}

		public string WebSiteName
		{
			get
			{
				return webSiteName_;
			}
		}

		// real value depends on selection in InstallModeStep
		public override int Result
		{
			// For a fresh install the result is whatever InstallModeStep chose; for any other mode
			// it is the upgrade mode's integer value.
			get
			{
				int result = ( upgradeInfo_.UpgradeMode == InstallationMode.Install )
					? installModeStep_.Result
					: ( int ) upgradeInfo_.UpgradeMode;
				return result;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Updates Port and SSL port UI from WebSite
		/// </summary>
		public void UpdatePortsFromWebSites()
		{
			// webSiteName names the console site and wsWebSiteName the client site; each is
			// resolved to an IIS id whose SSL port fills the matching box.
			string sAlarmsWebsite = "";
			string sName = "";

			using( IConfiguration serverConfig = this.GetServerConfig_() )
			{
				sName = ( string ) serverConfig[ "webSiteName" ];
				sAlarmsWebsite = ( string ) serverConfig[ "wsWebSiteName" ];
			}

			//Client
			string clientId = provider_.GetWebSiteId( sAlarmsWebsite );
			int clientSslPort = provider_.GetWebSiteSSLPort( clientId );
			portTextBox_.Text = clientSslPort.ToString();

			//Console
			string consoleId = provider_.GetWebSiteId( sName );
			int consoleSslPort = provider_.GetWebSiteSSLPort( consoleId );
			consolePortTextBox_.Text = consoleSslPort.ToString();
		}

		#endregion

		#region BaseStep implementation

		/// <summary>
		/// Activate the Step
		/// Check the kind of the OS in order to know how to get SSL port
		/// </summary>
		public override void Activate()
		{
			base.Activate();
			// Recomputed on each activation, before the port setup below reads it.
			isUpgrade_ = ( upgradeInfo_.UpgradeMode == InstallationMode.Upgrade );
			if( win2k3AndUp_ )
			{
				tracer_.Info( "Win2k3" );
				this.SetWin2k3SslParams_();
			}
			else
			{
				tracer_.Info( "WinXP" );
				this.SetXPSslParams_();
			}
		}

		/// <summary>
		/// Make sure SSL port differs from consolr port
		/// </summary>
		/// <returns></returns>
		public override bool ValidateBeforeMovingNext()
		{
			// Each failed check shows its own error box, so several can appear; the result is
			// false if any check fails.
			bool bRes = true;

			if( win2k3AndUp_)
			{
				// 1. client not occupied
				int clientPort = -1;
				// In an upgrade the client port is not read here, so clientPort stays -1 for the
				// comparison below.
				if( !isUpgrade_ )
				{
					try
					{
						clientPort = Convert.ToInt32( portTextBox_.Text );
					}
					catch{ tracer_.Warning( "Invalid client port number. " + portTextBox_.Text ); }

					// Text that is not an integer leaves clientPort at -1, which is then passed to
					// IsFreePort; 0 is rejected directly.
					if( clientPort == 0 || !PortUtils.IsFreePort( clientPort ) )
					{
						bRes = false;
						MessageBoxUtils.ShowError( this,
                            LocalizationUtils.GetString( resourceManager_, Strings.CommunicationPortStep_nonFreePort ),
							LocalizationUtils.GetString( resourceManager_, Strings.CommunicationPortStep_errorCaption ) );
					}
				}
				// 2. console not occupied
				int consolePort = -1;
				try
				{
					consolePort = Convert.ToInt32( consolePortTextBox_.Text );
				}
				catch{ tracer_.Warning( "Invalid console port number. " + consolePortTextBox_.Text ); }

				if( consolePort == 0 || !PortUtils.IsFreePort( consolePort ) )
				{
					bRes = false;
					MessageBoxUtils.ShowError( this,
						LocalizationUtils.GetString( resourceManager_, Strings.CommunicationPortStep_nonFreePort_win2k3 ),
						LocalizationUtils.GetString( resourceManager_, Strings.CommunicationPortStep_errorCaption ) );
				}

				// 3. client port <> console port
				if( clientPort == consolePort )
				{
					// Example: client 5000 and console 5000 give this error even when 5000 is
					// free.
					bRes = false;
					MessageBoxUtils.ShowError( this,
						LocalizationUtils.GetString( resourceManager_, Strings.CommunicationPortStep_identicalPorts ),
						LocalizationUtils.GetString( resourceManager_, Strings.CommunicationPortStep_errorCaption ) );
				}
			}
			else if( webSiteId_ != "" )
			{
                // 1. check client web site running
                try
                {
                    // Only reached on the existing-site path; a stopped site is started, and any
                    // failure while reading or starting it blocks the step.
                    IISWebSiteState wsState = provider_.GetWebSiteState( webSiteId_ );
                    if( wsState != IISWebSiteState.Running )
                    {
                        provider_.StartWebSite( webSiteId_ );
                    }
                }
                catch( Exception e )
                {
                    bRes = false;
                    tracer_.Error( e, "Web Site is not running" );
                    MessageBoxUtils.ShowError( this,
                        LocalizationUtils.GetString( resourceManager_, Strings.CommunicationPortStep_webSiteIsNotRunning ),
                        LocalizationUtils.GetString( resourceManager_, Strings.CommunicationPortStep_errorCaption ) );
                }
			}

			// show cert message
			// avoid alerting multiple times (i.e. if there are 2 errors pos the windows twice)
			if( bRes && !isUpgrade_ )
			{
				// Show cert dialog only if there is no oher error
				ShowCertDialog_();
			}

			// false keeps the wizard on this step.
			return bRes;
		}

		#endregion
	}
}
