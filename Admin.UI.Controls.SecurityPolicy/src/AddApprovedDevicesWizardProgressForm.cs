/*
 * Runs one of several worker methods on a background thread, chosen by security-policy panel and
 * group type, while a fixed dialog shows a scrolling log and a progress bar. Execute either shows
 * the dialog modally, with OnShown starting the thread and SafeClose_ ending ShowDialog, or starts
 * the thread and joins it without showing anything. The thread and the UI share ThreadRun_,
 * Cancel_, ex_ and returnList_. The static and instance helpers fill the GroupBy and CanBeSelected
 * columns of a result row from a Device or Wifi object.
 */
namespace Caltavex.UI.Common.Controls.SecurityPolicy;

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Caltavex.Common.Device;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using CustomGroup = Caltavex.Common.Policy.CustomGroup;

public partial class AddApprovedDevicesWizardProgressForm : Form {

	#region Private Constant Declarations
	/// <summary>
	/// Resource key whose localized text is cached in notAvailable_.
	/// </summary>
	private const string NotAvailable = "NotAvailable";
	private const string NO_SUCH_PROPERTY = "__NOSuchProp__";

	#endregion Private Constant Declarations

	#region Private Instance Fields

	private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelTitle_;
	private System.ComponentModel.IContainer components;
	private object[] computerNameArray_;
	private Syncfusion.Windows.Forms.Tools.BorderLayout borderLayout1;
	private Caltavex.UI.Common.Controls.Layout.LayoutPanel topPanel_;
	private Caltavex.UI.Common.Controls.Layout.LayoutPanel bottomPanel_;
	private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_BottomPanel;
	private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_TopPanel;
	private System.Windows.Forms.ListBox logListBox_;
	private Syncfusion.Windows.Forms.Tools.ProgressBarAdv progressBar_;
	private Caltavex.UI.Common.Controls.XP.XpButton buttonAbort_;
	private Caltavex.UI.Common.Controls.XP.XpButton buttonInfoSoFar_;
	private object[] busyBarValueArray_;
	/// <summary>
	/// Exception the worker leaves for Execute to hand back through its out parameter.
	/// </summary>
	private SOperationAbortedException ex_;
	private System.Resources.ResourceManager resourceManager_;
	private Thread Thread_;
	/// <summary>
	/// True runs the worker behind the modal dialog; false runs it synchronously with no UI.
	/// </summary>
	private bool toShow_;
	private	IPolicyManager		policyManager_;
	private DataSet returnList_;
	/// <summary>
	/// Cleared by either button; setting it true happens just before each Thread.Start.
	/// </summary>
	private Boolean ThreadRun_;
	/// <summary>
	/// Set only by Abort; makes Execute return null instead of whatever rows returnList_ holds.
	/// </summary>
	private Boolean Cancel_;
	private float fileSize_;
	private delegate void AddLineToLogListBoxDelegate(string lineToAdd);
	private delegate void SetBusyBarValueDelegate(int newValue);
	/// <summary>
	/// Delegates kept in fields so a non-UI thread can marshal calls to AddLineToLogListBox and
	/// SetBusyBarValue through Invoke.
	/// </summary>
	private AddLineToLogListBoxDelegate addLineToLogListBoxDelegate_;
	private SetBusyBarValueDelegate setBusyBarValueDelegate_;
	private CustomGroup.GroupTypes groupType_;
	private string notAvailable_;

	#endregion Private Instance Fields

	#region Object Construction and Disposal

	protected override void Dispose(bool disposing) {
		if(disposing) {
			if(components != null) {
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	#endregion Object Construction and Disposal

	#region Windows Form Designer generated code

	private void InitializeComponent() {
		this.components = new System.ComponentModel.Container();
		this.logListBox_ = new System.Windows.Forms.ListBox();
		this.buttonAbort_ = new Caltavex.UI.Common.Controls.XP.XpButton();
		this.buttonInfoSoFar_ = new Caltavex.UI.Common.Controls.XP.XpButton();
		this.labelTitle_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
		this.borderLayout1 = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
		this.bottomPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
		this.topPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
		this.progressBar_ = new Syncfusion.Windows.Forms.Tools.ProgressBarAdv();
		this.GBL_BottomPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
		this.GBL_TopPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
		((System.ComponentModel.ISupportInitialize)(this.borderLayout1)).BeginInit();
		this.bottomPanel_.SuspendLayout();
		this.topPanel_.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.progressBar_)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.GBL_BottomPanel)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.GBL_TopPanel)).BeginInit();
		this.SuspendLayout();
		//
		// logListBox_
		//
		this.GBL_TopPanel.SetConstraints(this.logListBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 15), 0, 0, false));
		this.logListBox_.Location = new System.Drawing.Point(0, 38);
		this.GBL_TopPanel.SetMinimumSize(this.logListBox_, new System.Drawing.Size(352, 121));
		this.logListBox_.Name = "_logListBox";
		this.GBL_TopPanel.SetPreferredSize(this.logListBox_, new System.Drawing.Size(352, 121));
		this.logListBox_.SelectionMode = System.Windows.Forms.SelectionMode.None;
		this.logListBox_.Size = new System.Drawing.Size(362, 121);
		this.logListBox_.TabIndex = 0;
		//
		// buttonAbort_
		//
		this.GBL_BottomPanel.SetConstraints(this.buttonAbort_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
		this.buttonAbort_.Location = new System.Drawing.Point(280, 13);
		this.buttonAbort_.Name = "_buttonAbort";
		this.buttonAbort_.Size = new System.Drawing.Size(82, 24);
		this.buttonAbort_.TabIndex = 1;
		this.buttonAbort_.Text = "Abort";
		this.buttonAbort_.Click += new System.EventHandler(this.AbortButton_Click_);
		//
		// buttonInfoSoFar_
		//
		this.GBL_BottomPanel.SetConstraints(this.buttonInfoSoFar_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
		this.buttonInfoSoFar_.Location = new System.Drawing.Point(0, 13);
		this.buttonInfoSoFar_.Name = "_buttonInfoSoFar";
		this.buttonInfoSoFar_.Size = new System.Drawing.Size(180, 24);
		this.buttonInfoSoFar_.TabIndex = 0;
		this.buttonInfoSoFar_.Text = "Use information collected so far";
		this.buttonInfoSoFar_.Click += new System.EventHandler(this.InfoSoFarButton_Click_);
		//
		// labelTitle_
		//
		this.labelTitle_.AutoSize = true;
		this.GBL_TopPanel.SetConstraints(this.labelTitle_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
		this.labelTitle_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.labelTitle_.ForeColor = System.Drawing.SystemColors.ControlText;
		this.labelTitle_.Location = new System.Drawing.Point(0, 11);
		this.GBL_TopPanel.SetMinimumSize(this.labelTitle_, new System.Drawing.Size(303, 17));
		this.labelTitle_.Name = "_labelTitle";
		this.GBL_TopPanel.SetPreferredSize(this.labelTitle_, new System.Drawing.Size(303, 17));
		this.labelTitle_.Size = new System.Drawing.Size(303, 17);
		this.labelTitle_.TabIndex = 3;
		this.labelTitle_.Text = "Please wait while reading device information…";
		//
		// borderLayout1
		//
		this.borderLayout1.BottomMargin = 10;
		this.borderLayout1.ContainerControl = this;
		this.borderLayout1.HGap = 0;
		this.borderLayout1.HorzFarMargin = 15;
		this.borderLayout1.HorzNearMargin = 15;
		this.borderLayout1.TopMargin = 10;
		this.borderLayout1.VGap = 0;
		//
		// bottomPanel_
		//
		this.bottomPanel_.Controls.Add(this.buttonAbort_);
		this.bottomPanel_.Controls.Add(this.buttonInfoSoFar_);
		this.bottomPanel_.Location = new System.Drawing.Point(15, 211);
		this.bottomPanel_.MinimumSize = new System.Drawing.Size(362, 50);
		this.bottomPanel_.Name = "_bottomPanel";
		this.borderLayout1.SetPosition(this.bottomPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.South);
		this.bottomPanel_.PreferredSize = new System.Drawing.Size(362, 50);
		this.bottomPanel_.Size = new System.Drawing.Size(362, 50);
		this.bottomPanel_.TabIndex = 5;
		//
		// topPanel_
		//
		this.topPanel_.Controls.Add(this.progressBar_);
		this.topPanel_.Controls.Add(this.labelTitle_);
		this.topPanel_.Controls.Add(this.logListBox_);
		this.topPanel_.Location = new System.Drawing.Point(15, 10);
		this.topPanel_.MinimumSize = new System.Drawing.Size(362, 201);
		this.topPanel_.Name = "_topPanel";
		this.borderLayout1.SetPosition(this.topPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
		this.topPanel_.PreferredSize = new System.Drawing.Size(362, 201);
		this.topPanel_.Size = new System.Drawing.Size(362, 201);
		this.topPanel_.TabIndex = 6;
		//
		// progressBar_
		//
		this.progressBar_.BackGradientEndColor = System.Drawing.Color.White;
		this.progressBar_.BackGradientStartColor = System.Drawing.Color.LightGray;
		this.progressBar_.BackMultipleColors = new System.Drawing.Color[0];
		this.progressBar_.BackSegments = false;
		this.progressBar_.BackTubeEndColor = System.Drawing.Color.White;
		this.progressBar_.BackTubeStartColor = System.Drawing.Color.LightGray;
		this.progressBar_.Border3DStyle = System.Windows.Forms.Border3DStyle.Flat;
		this.progressBar_.BorderColor = System.Drawing.Color.Black;
		this.GBL_TopPanel.SetConstraints(this.progressBar_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
		this.progressBar_.CustomWaitingRender = false;
		this.progressBar_.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
		this.progressBar_.FontColor = System.Drawing.Color.White;
		this.progressBar_.ForegroundImage = null;
		this.progressBar_.GradientEndColor = System.Drawing.Color.FromArgb(247, 148, 29);
		this.progressBar_.GradientStartColor = System.Drawing.Color.FromArgb(254, 239, 210);
		this.progressBar_.Location = new System.Drawing.Point(17, 174);
		this.progressBar_.MultipleColors = new System.Drawing.Color[0];
		this.progressBar_.Name = "_progressBar";
		this.progressBar_.ProgressFallbackStyle = Syncfusion.Windows.Forms.Tools.ProgressBarStyles.Gradient;
		this.progressBar_.ProgressStyle = Syncfusion.Windows.Forms.Tools.ProgressBarStyles.Gradient;
		this.progressBar_.SegmentWidth = 12;
		this.progressBar_.Size = new System.Drawing.Size(328, 16);
		this.progressBar_.TabIndex = 8;
		this.progressBar_.Text = "progressBarAdv1";
		this.progressBar_.TextStyle = Syncfusion.Windows.Forms.Tools.ProgressBarTextStyles.Custom;
		this.progressBar_.ThemesEnabled = false;
		this.progressBar_.TubeEndColor = System.Drawing.Color.Black;
		this.progressBar_.TubeStartColor = System.Drawing.Color.Red;
		this.progressBar_.Value = 0;
		this.progressBar_.WaitingGradientWidth = 400;
		//
		// GBL_BottomPanel
		//
		this.GBL_BottomPanel.ContainerControl = this.bottomPanel_;
		//
		// GBL_TopPanel
		//
		this.GBL_TopPanel.ContainerControl = this.topPanel_;
		//
		// AddApprovedDevicesWizardProgressForm
		//
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.BackColor = System.Drawing.Color.FromArgb(222, 224, 226);
		this.ClientSize = new System.Drawing.Size(392, 271);
		this.ControlBox = false;
		this.Controls.Add(this.topPanel_);
		this.Controls.Add(this.bottomPanel_);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Name = "AddApprovedDevicesWizardProgressForm";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "In Progress";
		((System.ComponentModel.ISupportInitialize)(this.borderLayout1)).EndInit();
		this.bottomPanel_.ResumeLayout(false);
		this.topPanel_.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.progressBar_)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.GBL_BottomPanel)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.GBL_TopPanel)).EndInit();
		this.ResumeLayout(false);
	}

	#endregion Windows Form Designer generated code

	#region Public Methods

	public AddApprovedDevicesWizardProgressForm() {
		InitializeComponent();
		// Must follow InitializeComponent, because it overwrites the designer text of controls
		// that exist only after that call.
		SetLocalizedText_();
		this.Icon = ControlUtils.CompanyIcon;
		this.addLineToLogListBoxDelegate_ = new AddLineToLogListBoxDelegate(AddLineToLogListBox);
		this.setBusyBarValueDelegate_ = new SetBusyBarValueDelegate(SetBusyBarValue);
		// One-element arrays, matching the single parameter of each delegate.
		this.computerNameArray_ = new object[1];
		this.busyBarValueArray_ = new object[1];
	}

	#endregion Public Methods

	#region Private Methods

	private void SetLocalizedText_() {
		string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
		// Opens the resource named "<executing assembly name>.Strings".
		this.resourceManager_ = LocalizationUtils.OpenResource(assemblyName + ".Strings");
		this.notAvailable_ = LocalizationUtils.GetString(this.resourceManager_, NotAvailable);
		this.labelTitle_.Text = LocalizationUtils.GetString(resourceManager_, "AddDevicesProgress_PleaseWait");
		this.buttonAbort_.Text = LocalizationUtils.GetString(resourceManager_, "AddDevicesProgress_Abort");
		this.buttonInfoSoFar_.Text = LocalizationUtils.GetString(resourceManager_, "AddDevicesProgress_UseInfo");
		this.Text = LocalizationUtils.GetString(resourceManager_, "InProgress");
	}

	/// <summary>
	/// Builds a new Thread on each call, so a second Execute never restarts a finished thread;
	/// fileSize is widened from long to float for the worker.
	/// </summary>
	public DataSet Execute(bool toShow, long fileSize,  IPolicyManager policyManager, Utils.SecurityPolicyPanels activePanel,
		CustomGroup.GroupTypes groupType, out SOperationAbortedException ex) {
		this.toShow_ = toShow;
		groupType_ = groupType;
		policyManager_ = policyManager;
		fileSize_ = fileSize;
		switch(activePanel) {
			case Utils.SecurityPolicyPanels.DeviceApproval:
				if(groupType == CustomGroup.GroupTypes.Model) {
					Thread_ = new Thread(new ThreadStart(ProcessDeviceModels_));
				} else {
					Thread_ = new Thread(new ThreadStart(ProcessDistinctDevices_));
				}
				break;
			case Utils.SecurityPolicyPanels.StorageControl:
				if(groupType == CustomGroup.GroupTypes.Model) {
					Thread_ = new Thread(new ThreadStart(ProcessStorageModels_));
				} else {
					Thread_ = new Thread(new ThreadStart(ProcessDistinctStorage_));
				}
				break;
			case Utils.SecurityPolicyPanels.WiFiControl:				
				Thread_ = new Thread(new ThreadStart(ProcessWifiNetworks_));
				break;
		}
		Thread_.Name = "DeviceProcessor";
		Thread_.IsBackground = true;

		// ShowDialog blocks until the form closes, so Execute reads ex_ and returnList_ only after
		// the worker has had its chance to set them.
		if(toShow_) {
			// multi-threded
			ShowDialog();
		}
		else {
			ThreadRun_ = true;
			// single-threded
			Thread_.Start();
			// Join keeps the non-UI path synchronous, so the results below are complete when read.
			Thread_.Join();
		}

		ex = ex_;

		// Example: Abort pressed → null; "Use information collected so far" pressed → the rows
		// gathered up to that point.
		return Cancel_ ? null : returnList_;
	}

	protected override void OnShown(EventArgs e)
	{
		base.OnShown(e);
		// Starting here rather than in Execute ensures the dialog is visible before the worker can
		// post log lines or close it.
		ThreadRun_ = true;
		Thread_.Start();
	}

	private static void SetWifiNetworkGroup_(DataRow row, Wifi wifi) {
		const int linkAccessPoint = 1048576;
		// Only this one link value counts as an access point, which is selectable; every other
		// value is grouped as peer-to-peer and cannot be selected.
		if (linkAccessPoint == (int)wifi.Link) {
			row["GroupBy"] = WifiWizardGroup.AccessPoints.ToString();
			row["CanBeSelected"] = true;
		}
		else {
			row["GroupBy"] = WifiWizardGroup.PeerToPeer.ToString();
			row["CanBeSelected"] = false;
		} // else
	}

	/// <summary>
	/// Returns false only for devices with a non-empty IID whose port and HID PortId.IsPcmcia16
	/// accepts; such rows keep GroupBy and CanBeSelected unset. A storage device with IID "X" on
	/// another port becomes selectable distinct storage; any device with null or empty IID goes to
	/// all-other and returns true.
	/// </summary>
	private static bool SetDistinctStorageGroup_(DataRow row, Device device) {
		bool deviceIsSupported = true;
		CustomGroup.Member deviceInfo = new CustomGroup.Member();
		deviceInfo.SetAttribute("port", device.Port.ToString());
		deviceInfo.SetAttribute("deviceId", device.HID);

		if (device.IsStorage && device.IID != null && device.IID.Length > 0) {
			if (PortId.IsPcmcia16(deviceInfo)) {
				deviceIsSupported = false;
			}
			else {
				row["GroupBy"] = StorageWizardGroup.DistinctStorageWizardDistinctStorageDevices.ToString();
				row["CanBeSelected"] = true;
			}
		}
		else if (device.IID != null && device.IID.Length > 0) {
			if (PortId.IsPcmcia16(deviceInfo)) {
				deviceIsSupported = false;
			}
			else {
				row["GroupBy"] = StorageWizardGroup.DistinctStorageWizardNonStorageDistinctDevices.ToString();
				row["CanBeSelected"] = true;
			}
		}
		else {
			row["GroupBy"] = StorageWizardGroup.DistinctStorageWizardAllOtherDevices.ToString();
			row["CanBeSelected"] = false;
		}

		return deviceIsSupported;
	}

	private static void SetStorageModelGroup_(DataRow row, Device device) {
		row["CanBeSelected"] = true;

		if (device.IsStorage) {
			row["GroupBy"] = StorageWizardGroup.StorageModelsWizardStorageModels.ToString();
		}
		else {
			row["GroupBy"] = StorageWizardGroup.StorageModelsWizardAllOtherDevices.ToString();
		}
	}

	private void SafeClose_() {
		// Close must run on the UI thread; called from the worker, Invoke marshals it and waits
		// until it finishes.
		if (this.InvokeRequired) {
			MethodInvoker m = new MethodInvoker(this.Close);
			this.Invoke(m);
		}
		else {
			Close();
		}
	}

	private static void SetDeviceModelsGroup_(DataRow row, Device device) {
		if (device.IsStorage) {
			row["GroupBy"] = DeviceWizardGroup.ModelsWizardStorageDevices.ToString();
			row["CanBeSelected"] = false;
		}
		else {
			row["GroupBy"] = DeviceWizardGroup.ModelsWizardDeviceModels.ToString();
			row["CanBeSelected"] = true;
		}
	}

	/// <summary>
	/// Unlike the storage variant, storage devices are checked for PCMCIA16 whatever their IID, and
	/// supported storage rows are never selectable; only non-storage devices with an IID can be
	/// selected.
	/// </summary>
	private bool SetDistinctDeviceGroup_(DataRow row, Device device) {
		bool deviceIsSupported = true;
		CustomGroup.Member deviceInfo = new CustomGroup.Member();
		deviceInfo.SetAttribute("port", device.Port.ToString());
		deviceInfo.SetAttribute("deviceId", device.HID);
		if (device.IsStorage) {
			if (PortId.IsPcmcia16(deviceInfo)) {
				deviceIsSupported = false;
			}
			else {
				row["GroupBy"] = DeviceWizardGroup.DistinctWizardStorageDevices.ToString();
				row["CanBeSelected"] = false;
			}
		}
		else if (device.IID != null && device.IID.Length > 0) {
			if (PortId.IsPcmcia16(deviceInfo)) {
				deviceIsSupported = false;
			}
			else {
				row["GroupBy"] = DeviceWizardGroup.DistinctWizardDistinctDevices.ToString();
				row["CanBeSelected"] = true;
			}
		}
		else {
			row["GroupBy"] = DeviceWizardGroup.DistinctWizardDeviceModels.ToString();
			row["CanBeSelected"] = false;
		}

		return deviceIsSupported;
	}

	/// <summary>
	/// Touches a control directly, so it must run on the UI thread.
	/// </summary>
	private void SetBusyBarValue(int newValue) {
		this.progressBar_.Value = newValue;
	}

	private void AddLineToLogListBox(string lineToAdd) {
		this.logListBox_.Items.Add(lineToAdd);
		// Scrolling to the last item keeps the newest line in view.
		this.logListBox_.TopIndex = this.logListBox_.Items.Count - 1;
	}


	private void AbortButton_Click_(object sender, EventArgs e) {
		Cancel_ = true;
		ThreadRun_ = false;
	}

	private void InfoSoFarButton_Click_(object sender, System.EventArgs e) {
		ThreadRun_ = false;
	}

	#endregion Private Methods

}
