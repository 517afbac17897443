/*
 * Admin-console property tab that shows and edits the device-control part of a DLP policy in two
 * grids: one for a fixed set of built-in device groups plus an unknown-device row and a
 * non-storage row, and one for user-defined custom device groups. The host passes its services
 * through the Context setter, then calls Initialize and, once the form is shown, Activated. Every
 * grid edit, dialog result and paste is written straight into the shared SecurityPolicyFormatter,
 * so Save has nothing to do. Each time the tab becomes visible it reads the USB, PCMCIA and
 * FireWire port settings and enables the grids only when at least one port is set to bySource.
 * Custom groups are created, edited and deleted through modal dialogs and can be copied and pasted
 * as XML through the clipboard; after each change the custom-group grid is rebuilt from the
 * formatter.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Qios.DevSuite.Components;

using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages;
using Caltavex.UI.Common;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.SecurityPolicy;
using Caltavex.UI.Common.Controls.SecurityPolicy.Utils;
using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Logic;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Xml;

using Syncfusion.Windows.Forms.Tools;

using Xceed.Grid;
using Xceed.UI;

using EventActions = Caltavex.Common.Policy.EventActions;
using IWin32Window = System.Windows.Forms.IWin32Window;

#endregion

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DeviceControl
{
  /// <summary>
  /// Hosted as one tab of the policy properties dialog through IPolicyPropertyTab. Context must be
  /// set before Initialize, because Initialize and the grid builders read resourceManager_,
  /// policyFormatter_ and messageHandler_ from the fields that setter fills.
  /// </summary>
  public class DevicesPolicyPropertiesTab : UserControl, IPolicyPropertyTab
  {
    #region Constants and Fields

    /// <summary>
    ///   The images path prefix
    /// </summary>
    private const string IMAGES_PATH = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.Device_Control.";
    /// <summary>
    /// Written as the Type attribute of the customGroups root element when a group is copied, and
    /// passed to WhiteListCommons when checking and reading the clipboard, so only device-control
    /// group XML is offered for paste here.
    /// </summary>
    private const string DEVICE_ATTR_TYPE = "DeviceControl";

    /// <summary>
    ///   _deviceTypeColName - the name of the column of the device type in the devices grid
    /// </summary>
    private string deviceTypeColName_;

    /// <summary>
    ///   _securityActionColName - the name of the column of the security action in the grids
    /// </summary>
    private string securityActionColName_;

    /// <summary>
    ///   The log col name_.
    /// </summary>
    private string logColName_;

    /// <summary>
    ///   The message col name_.
    /// </summary>
    private string messageColName_;

    /// <summary>
    ///   The name col name_.
    /// </summary>
    private string nameColName_;

    /// <summary>
    ///   _unknownDevsInfo - the cell info for the the unknown device row
    /// </summary>
    private ExtendedGrdControl.CellInfo unknownDevsInfo_;

    /// <summary>
    ///   _alreadyActivated - Is the screen was activated already
    /// </summary>
    private bool alreadyActivated_;

    /// <summary>
    ///   _context - Dictionary of stuff that was sent to this tab
    /// </summary>
    private Dictionary<PolicyPropertiesContextItems, object> context_;

    /// <summary>
    ///   _policyFormatter - HAs all the Policy Information
    /// </summary>
    private SecurityPolicyFormatter policyFormatter_;

    /// <summary>
    ///   _eventLocalizer - Localizes the policy areas strings strings
    /// </summary>
    private EventLocalizer eventLocalizer_;

    /// <summary>
    ///   _resourceManager - Resource manager of the App
    /// </summary>
    private ResourceManager resourceManager_;

    /// <summary>
    ///   _dlpPolicy - Policy that this tab is controlling
    /// </summary>
    private Caltavex.Common.Policy.DlpPolicy dlpPolicy_;

    /// <summary>
    ///   _policyManager - the policy manager in the admin console.
    /// </summary>
    private IPolicyManager policyManager_;

    /// <summary>
    /// _tabName - the name of the tab.
    /// </summary>
    private string tabName_;

    /// <summary>
    /// Supplies the end-user message texts shown in the message columns and opens the message
    /// editor when a message cell is clicked.
    /// </summary>
    private MessagesHandler messageHandler_;

    /// <summary>
    /// panelMain_ holds every visible control and is sized by SetMainPanelHeight_ and OnResize so
    /// that the AutoScroll of this control shows a scroll bar when the content is taller than the
    /// tab; panelPlaceholder_ takes the remaining vertical space at the bottom of the layout.
    /// </summary>
    private System.Windows.Forms.Panel panelMain_;
    private GridBagLayout panelMainLayout_;
    private System.Windows.Forms.Panel panelPlaceholder_;

    /// <summary>
    /// brdrlblDevice_
    /// </summary>
    private BorderedLayoutLabel brdrLabelDevice_;

    /// <summary>
    ///   _devicesExtendedGrd - The grid that holds the devices in it.
    /// </summary>
    private ExtendedGrdControl devicesExtendedGrd_;

    /// <summary>
    /// brdrlblDeviceWhiteList_
    /// </summary>
    private BorderedLayoutLabel brdrLabelDeviceWhiteList_;

    /// <summary>
    ///   _deviceWhiteListGrd - the grid that holds the White List itself.
    /// </summary>
    private ExtendedGrdControl deviceWhiteListGrd_;

    /// <summary>
    ///   _panelDevice - holds the buttons that are used for the white list
    /// </summary>
    private System.Windows.Forms.Panel panelDevice_;

    /// <summary>
    ///   _panelRight - right panel of the white list buttons
    /// </summary>
    private System.Windows.Forms.Panel panelRight_;

    /// <summary>
    ///   _panelDeviceLayout - layout for the white list buttons
    /// </summary>
    private GridBagLayout panelDeviceLayout_;

    /// <summary>
    /// The three custom-group buttons are wired in InitializeComponent to btnDelete_Click_,
    /// btnEditWhiteList_Click_ and btnNewWhiteList_Click_ respectively.
    /// </summary>
    private LayoutXPButton btnDeleteDevice_;

    private LayoutXPButton btnEditDevice_;

    private LayoutXPButton btnNewDevice_;

    private LayoutPanel layoutPanel1;

    private AutoSizeLabel lblDescription_;

    /// <summary>
    ///   _contextMenu - the context menu that is displayed whe right clicking a white list group
    /// </summary>
    private QContextMenu contextMenu_;

    /// <summary>
    ///   _mi_Copy - Context menu copy item 
    /// </summary>
    private QMenuItem mi_Copy_;

    /// <summary>
    ///   _mi_Copy_Paste - Context menu paste item 
    /// </summary>
    private QMenuItem mi_Paste_;

    /// <summary>
    ///   _allowImage - the image of the allowed security action
    /// </summary>
    private System.Drawing.Image allowImage_;

    /// <summary>
    ///   _blockImage - the image of the blocked security action
    /// </summary>
    private System.Drawing.Image blockImage_;

    /// <summary>
    ///   _deviceImage - the image of the unknown device security action
    /// </summary>
    private System.Drawing.Image deviceImage_;

    /// <summary>
    ///   _deviceWhiteListImage - the image of the non-standard devices
    /// </summary>
    private System.Drawing.Image deviceWhiteListImage_;

    /// <summary>
    ///   if true the screen is editable, otherwise the screen is read only.
    /// </summary>
    private bool editable_;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Double buffering with user painting set before the designer code runs, so the control paints
    /// through an off-screen buffer; UpdateStyles applies the new style bits at once.
    /// </summary>
    public DevicesPolicyPropertiesTab() {
      SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
      UpdateStyles();
      InitializeComponent();
    }

    #endregion

    #region Events

    /// <summary>
    /// Raised only through OnSettingsChanged_, with this control as sender and empty arguments.
    /// </summary>
    public event EventHandler SettingsChanged;

    #endregion

    #region Public Properties

    /// <summary>
    ///   property that sets if the policy is editable or not.
    /// </summary>
    public bool Editable {
      // Turns the buttons and both grids on or off directly; editable_ is also kept so that a
      // later EnableContents_(true) cannot re-enable the contents of a read-only tab.
      set {
        editable_ = value;
        btnDeleteDevice_.Enabled = value;
        btnEditDevice_.Enabled = value;
        btnNewDevice_.Enabled = value;
        devicesExtendedGrd_.Enabled = value;
        deviceWhiteListGrd_.Enabled = value;
      }
    }

    /// <summary>
    ///   Gets the tab object
    /// </summary>
    public Control TabObject
    {
      // The tab is its own control, so the host adds this instance to its tab page.
      get { return this; }
    }

    public string TabName
    {
      get
      {
        // Null until Localize_ has run inside Initialize.
        return tabName_;
      }
    }

    /// <summary>
    ///   Gets the help topic
    /// </summary>
    public string HelpTopic {
      // A fixed help topic; it does not depend on the policy or the tab state.
      get { return HelpTopics.PolicyWorld.ProtectorPolicy.DevicesTab; }
    }

    #region IPolicyPropertyTab Members

    /// <summary>
    ///   sets the context so the tab would know what was sent to it.
    /// </summary>
    public Dictionary<PolicyPropertiesContextItems, object> Context {
      // Reads five entries from the dictionary with its indexer, so a missing key throws
      // KeyNotFoundException, while a value of the wrong type leaves the matching field null
      // because of the as casts.
      set {
        context_ = value;
        resourceManager_ = context_[PolicyPropertiesContextItems.ResourceManager] as ResourceManager;
        policyFormatter_ = context_[PolicyPropertiesContextItems.UIPolicyFormatter] as SecurityPolicyFormatter;
        policyManager_ = context_[PolicyPropertiesContextItems.PolicyManager] as IPolicyManager;
        dlpPolicy_ = context_[PolicyPropertiesContextItems.DlpPolicy] as Caltavex.Common.Policy.DlpPolicy;
        messageHandler_ = context_[PolicyPropertiesContextItems.MessagingHandler] as MessagesHandler;
      }
    }

    /// <summary>
    ///   sets the Policy so the tab would know what was policy was sent to it.
    /// </summary>
    public Caltavex.Common.Policy.DlpPolicy Policy {
      // The value is ignored; the policy this tab uses, dlpPolicy_, comes from the Context setter
      // instead.
      set {}
    }

    /// <summary>
    ///   return if the information is valid.
    /// </summary>
    public bool BeforeSave() {
      // No validation is needed at save time because every handler in this tab writes its change
      // into policyFormatter_ as soon as it happens, which is also why Save and SaveCompleted do
      // nothing.
      return true;
    }

    /// <summary>
    ///   Initializes the tab
    /// </summary>
    public void Initialize() {
      // Created first because Localize_ and both grid builders use eventLocalizer_ for every
      // localized enum string.
      eventLocalizer_ = new EventLocalizer(LocalizationUtils.CultureInfo);

      // Order matters: Localize_ creates the columns, the images and unknownDevsInfo_ that
      // InitDeviceGrid_ and InitDeviceWhileListGrid_ need, and UpdateDeviceWhiteListButtons_ then
      // sets the button state from the freshly built grid, which has no selection.
      SetMainPanelHeight_();
      Localize_();
      InitDeviceGrid_();
      InitDeviceWhileListGrid_();
      CreateContextMenuItems_();
      UpdateDeviceWhiteListButtons_();
    }

    /// <summary>
    ///   Initializes the grids on show of the tab (after the form was shown).
    /// </summary>
    public void Activated() {
      // Activated may be called each time the tab is shown; the flag keeps the grid initialization
      // to the first call only.
      if (alreadyActivated_) {
        return; // prevent a double init
      }
      // Run again on the first activation so the main panel height reflects the control sizes at
      // display time and not only those measured during Initialize.
      SetMainPanelHeight_();
      
      devicesExtendedGrd_.Initialize();
      deviceWhiteListGrd_.Initialize();
      
      alreadyActivated_ = true;
    }

    /// <summary>
    ///   saves the data of the tab
    /// </summary>
    public void Save() {}

    /// <summary>
    /// Called upon a successfull save. May be used in order to free memory or other operations.
    /// </summary>
    public void SaveCompleted()
    {
    }


    /// <summary>
    ///   Gets wheter or not the tab is forced allowed.
    /// </summary>
    public bool IsForceAllowed {
      get { return false; }
    }

    #endregion

    /// <summary>
    /// Update the pane's controls when the control's visibility has changed.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnVisibleChanged(EventArgs e)
    {
      // The port check runs on every show, not only the first, so port security changed elsewhere
      // in the dialog is reflected each time this tab becomes visible.
      base.OnVisibleChanged(e);

      if (!Visible)
        return;

      // Null before the Context setter has run; a visibility change that early is ignored.
      if (policyFormatter_ == null)
        return;

      UpdateControls_();
    }

    #endregion

    #region Non-Public Properties

    private void UpdateControls_()
    {
      // Each port is read separately from the formatter; only the value bySource makes device
      // settings on this tab relevant for that port.
      SecurityActions usbSecurity = policyFormatter_.GetSecurityOfPort(Ports.Usb);
      SecurityActions pcmciaSecurity = policyFormatter_.GetSecurityOfPort(Ports.Pcmcia);
      SecurityActions fireWireSecurity = policyFormatter_.GetSecurityOfPort(Ports.Firewire);

      // When no port is bySource, the settings here have no effect. The
      // description then names all three ports, and the grids and buttons are disabled.
      if (usbSecurity != SecurityActions.bySource && pcmciaSecurity != SecurityActions.bySource && fireWireSecurity != SecurityActions.bySource)
      {
        string strPorts = BuildPortsString_(
          new[] {
                   Ports.Usb, Ports.Pcmcia, Ports.Firewire
                });

        lblDescription_.Text = LocalizationUtils.GetString(resourceManager_,
                         "DevicesPolicyPropertiesTab_LblDescriptionNoPortIsRestricted",
                         strPorts);

        EnableContents_(false);
      }
      else
      {
        // Reached only when at least one port is bySource, so the array is never empty, which
        // BuildPortsString_ relies on.
        Ports[] ports = GetRestrictedPorts_(usbSecurity, pcmciaSecurity, fireWireSecurity);

        string strPorts = BuildPortsString_(ports);

        lblDescription_.Text = LocalizationUtils.GetString(resourceManager_,
                         "DevicesPolicyPropertiesTab_LblDescriptionAtLeastOnePortIsRestricted",
                         strPorts);

        EnableContents_(true);
      }
    }

    private void OnSettingsChanged_()
    {
      // Copying to a local is not done, so the null check and call read the event field twice.
      if (SettingsChanged != null)
      {
        SettingsChanged(this, EventArgs.Empty);
      }
    }

    private void EnableContents_(bool enable)
    {
      // editable_ wins over the caller: with a read-only tab the grids and buttons stay disabled
      // even when a port is bySource.
      enable = enable && editable_;

      deviceWhiteListGrd_.Enabled = enable;
      // Refresh forces each grid to repaint at once with its new enabled look.
      deviceWhiteListGrd_.Refresh();

      devicesExtendedGrd_.Enabled = enable;
      devicesExtendedGrd_.Refresh();

      // Disabling the panel disables the New, Edit and Delete buttons inside it together, without
      // changing their own Enabled values.
      panelDevice_.Enabled = enable;
    }
        
    private Ports[] GetRestrictedPorts_(SecurityActions usbSecurity, SecurityActions pcmciaSecurity, SecurityActions firewireSecurity)
    {
      // Ports are added in the fixed order Usb, Pcmcia, Firewire; for example with Usb and
      // Firewire set to bySource and Pcmcia not, the result is { Usb, Firewire }.
      List<Ports> ports = new List<Ports>(3);
      if (usbSecurity == SecurityActions.bySource)
      {
        ports.Add(Ports.Usb);
      }

      if (pcmciaSecurity == SecurityActions.bySource)
      {
        ports.Add(Ports.Pcmcia);
      }

      if (firewireSecurity == SecurityActions.bySource)
      {
        ports.Add(Ports.Firewire);
      }

      return ports.ToArray();
    }
    
    private string BuildPortsString_(params Ports[] ports)
    {
        // Needs at least one port, because ports[0] is read without a length check. The first
        // localized port name starts the text and each further name is appended after ", ", so {
        // Usb, Firewire } gives the two localized names separated by a comma and a space.
        StringBuilder portsString = new StringBuilder(eventLocalizer_.ToString(ports[0]));
        for (int i = 1; i < ports.Length; i++)
        {
            portsString.Append(", ");
            portsString.Append(eventLocalizer_.ToString(ports[i]));
        }
        return portsString.ToString();
    }

    #endregion

    /// <summary>
    ///   Set the panel _panelMain_ to the size of the control, so if there is a scroll bar it will appear. 
    /// </summary>
    /// <param name="e"></param>
    protected override void OnResize(EventArgs e) {
      base.OnResize(e);
      if (panelMain_.Height > Height) {
        panelMain_.Width = Width - SystemInformation.VerticalScrollBarWidth;
      }
      else {
        panelMain_.Width = Width;
      }
    }

    /// <summary>
    ///   init the whiteclass group of devices grid.
    /// </summary>
    private void InitDeviceWhileListGrid_() {
      // Layout is suspended while the grid is emptied and refilled, then resumed once at the end
      // so the grid is laid out once for the whole rebuild.
      deviceWhiteListGrd_.SuspendLayout();
      deviceWhiteListGrd_.ClearData();
      // One CellInfo is created and its values reassigned for every group; its image is the
      // custom-group icon loaded in Localize_.
      var deviceInfo = new ExtendedGrdControl.CellInfo();
      deviceInfo.IsEmpty = false;
      deviceInfo.Images = new[] {deviceWhiteListImage_};

      // Group names come from the formatter each time, so this method is the way to bring the grid
      // back in step after any add, edit, delete or paste.
      string[] groupNames = policyFormatter_.GetCustomPnpDeviceGroupNames();

      foreach (string group in groupNames) {
        deviceInfo.AvailableValues = new object[] {group};
        deviceInfo.DisplayValues = new[] {group};
        deviceInfo.CellValue = group;

        // The security action is passed as a raw value rather than a CellInfo; the column created
        // in Localize_ offers only Allow for custom groups.
        SecurityActions action = policyFormatter_.GetSecurityOfCustomPnpDeviceGroup(group);

        // ValueNoneStrorage is not Unknown, so GetMessage_ looks the message up under
        // TrayIconSources.BuiltinPnpDevice for every custom group.
        string message = GetMessage_(BuiltinPnpDeviceGroups.ValueNoneStrorage, action);

        // Rows are keyed by group name, which is what SelectedRowId returns later and what
        // EditCustomGroupFinished_ assigns to select a row; the object array follows the column
        // order name, action, log, message.
        deviceWhiteListGrd_.AddRow(group,
                                   new object[] {
                                                  deviceInfo,action,
                                                  policyFormatter_.GetLoggingOfPnpDevicesActivity(group),
                                                  message
                                                });
      }

      deviceWhiteListGrd_.ResumeLayout();
    }

    /// <summary>
    /// Handle grid data and connect UI event handlers
    /// </summary>
    /// <param name="e"></param>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Handlers are attached in OnLoad, so grid edits reach the formatter only once the control
      // has been loaded into a form.
      devicesExtendedGrd_.CellValueChanged += devicesExtendedGrd_CellValueChanged_;

      deviceWhiteListGrd_.CellValueChanged += deviceWhiteListGrd_CellValueChanged_;
      deviceWhiteListGrd_.SelectionChanged += deviceWhiteListGrd_SelectionChanged_;
      deviceWhiteListGrd_.DisplayContextMenu += deviceWhiteListGrd_DisplayContextMenu_;
      deviceWhiteListGrd_.RowDoubleClicked += deviceWhiteListGrd_RowDoubleClicked_;
    }

    private void deviceWhiteListGrd_SelectionChanged_(object sender, EventArgs e)
    {
      // Every selection change re-evaluates the Edit and Delete buttons.
      UpdateDeviceWhiteListButtons_();
    }

    private void UpdateDeviceWhiteListButtons_()
    {
      // Edit and Delete need a selected row: a null SelectedRowId, such as after a rebuild or on
      // an empty grid, disables both.
      btnDeleteDevice_.Enabled = deviceWhiteListGrd_.SelectedRowId != null;
      btnEditDevice_.Enabled = deviceWhiteListGrd_.SelectedRowId != null;
    }

    /// <summary>
    ///   Localize all the strings that appear in the tab.
    /// </summary>
    private void Localize_() {
      // Column names read here become the keys used to match columns in the CellValueChanged
      // handlers and in GetRowValues lookups, so they must be set before any column is created.
      tabName_ = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_TabName");

      btnNewDevice_.Text = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_BtnNewDevice");
      btnEditDevice_.Text = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_BtnEditDevice");
      btnDeleteDevice_.Text = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_BtnDeleteDevice");

      // Gives the three buttons matching widths after their localized texts are set.
      ControlUtils.AdjustButtonsWidths(btnNewDevice_, btnEditDevice_, btnDeleteDevice_);

      deviceTypeColName_ = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_Columns_DeviceType");
      nameColName_ = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_Columns_Name");
      logColName_ = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_Columns_Log");
      securityActionColName_ = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_Columns_SecurityAction");
      messageColName_ = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_Columns_Message");

      // Images are embedded resources whose names are IMAGES_PATH followed by the file name; the
      // same allow and block images are shared by both grids and by unknownDevsInfo_.
      allowImage_ = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Concat(IMAGES_PATH, "Allowed.gif")));
      blockImage_ = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Concat(IMAGES_PATH, "Blocked.gif")));
      deviceImage_ = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Concat(IMAGES_PATH, "ic_noneStrogare.ico")));
      deviceWhiteListImage_ = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Concat(IMAGES_PATH, "ic_noneStrogare_V.ico")));

      brdrLabelDevice_.Caption = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_BrdrDevice");

      // Columns are added in the order device type, security action, log, message, so the message
      // cell is index 3 and the action cell index 1, which the change and click handlers read by
      // position.
      devicesExtendedGrd_.Columns.Add(new ExtendedGrdControl.Column(deviceTypeColName_,
                                                                    typeof(string),
                                                                    null,
                                                                    "",
                                                                    null));
      // The stored values are Allow and MixedUsbAndCustomSecurity, but the second is shown with
      // the localized Restrict text, so picking Restrict in this column stores
      // MixedUsbAndCustomSecurity; GetMessage_ and the message click handlers map it back to
      // Restrict.
      devicesExtendedGrd_.Columns.Add(new ExtendedGrdControl.Column(securityActionColName_,
                                                                    typeof(SecurityActions),
                                                                    new object[] {SecurityActions.Allow, SecurityActions.MixedUsbAndCustomSecurity},
                                                                    new[] {eventLocalizer_.ToString(SecurityActions.Allow), eventLocalizer_.ToString(SecurityActions.Restrict)},
                                                                    new Image[] {allowImage_, blockImage_}));
      devicesExtendedGrd_.Columns.Add(new ExtendedGrdControl.Column(logColName_,
                                                                    typeof(EventActions),
                                                                    new object[] {
                                                                                   EventActions.Log, EventActions.DonTLog,
                                                                                   EventActions.AlertOnly
                                                                                 },
                                                                    new[] {
                                                                            eventLocalizer_.ToString(EventActions.Log),
                                                                            eventLocalizer_.ToString(EventActions.
                                                                                                        DonTLog),
                                                                            eventLocalizer_.ToString(EventActions.
                                                                                                        AlertOnly)
                                                                          },
                                                                    null));
              
      // The message column offers every end-user message text from messageHandler_, using the same
      // strings both as values and as display text.
      devicesExtendedGrd_.Columns.Add(new ExtendedGrdControl.Column(messageColName_,
                                                                    typeof (string),
                                                                    messageHandler_.GetAllStrings(),
                                                                    messageHandler_.GetAllStrings(),
                                                                    null));

      brdrLabelDeviceWhiteList_.Caption = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_BrdrDeviceWhiteList");

      deviceWhiteListGrd_.Font = LocalizationUtils.NormalFont;

      // The custom-group grid uses the same localized column names as the devices grid, so both
      // handlers tell columns apart by the same strings.
      deviceWhiteListGrd_.Columns.Add(new ExtendedGrdControl.Column(nameColName_,
                                                                    typeof(string),
                                                                    null,
                                                                    "",
                                                                    null));

      // Custom groups can only be set to Allow in this grid, so its change handler deals with the
      // log column alone.
      deviceWhiteListGrd_.Columns.Add(new ExtendedGrdControl.Column(securityActionColName_,
                                                                    typeof(SecurityActions),
                                                                    new object[] {
                                                                                   SecurityActions.Allow
                                                                                 },
                                                                    new[] {
                                                                            eventLocalizer_.ToString(SecurityActions.Allow)
                                                                          },
                                                                    new Image[] {allowImage_}));
      deviceWhiteListGrd_.Columns.Add(new ExtendedGrdControl.Column(logColName_,
                                                                    typeof(EventActions),
                                                                    new object[] {
                                                                                   EventActions.Log, EventActions.DonTLog,
                                                                                   EventActions.AlertOnly
                                                                                 },
                                                                    new[] {
                                                                            eventLocalizer_.ToString(EventActions.Log),
                                                                            eventLocalizer_.ToString(EventActions.
                                                                                                        DonTLog),
                                                                            eventLocalizer_.ToString(EventActions.
                                                                                                        AlertOnly)
                                                                          },
                                                                    null));
      
      deviceWhiteListGrd_.Columns.Add(new ExtendedGrdControl.Column(messageColName_,
                                                                    typeof (string),
                                                                    messageHandler_.GetAllStrings(),
                                                                    messageHandler_.GetAllStrings(),
                                                                    null));
      // Shown by the grid when no custom group exists.
      deviceWhiteListGrd_.EmptyGridDescription = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_EmptyWhiteListText");

      // Cell settings for the action cell of the non-storage row, offering Allow and Restrict with
      // their images; InitDeviceGrid_ sets its current value from the formatter each time the grid
      // is rebuilt.
      unknownDevsInfo_ = new ExtendedGrdControl.CellInfo();
      unknownDevsInfo_.IsEmpty = false;
      unknownDevsInfo_.AvailableValues = new object[] {SecurityActions.Allow, SecurityActions.Restrict};
      unknownDevsInfo_.DisplayValues = new[] {eventLocalizer_.ToString(SecurityActions.Allow), eventLocalizer_.ToString(SecurityActions.Restrict)};
      unknownDevsInfo_.Images = new[] {allowImage_, blockImage_};
    }

    /// <summary>
    ///   Called when the grid is edited, updates the policy accordingly.
    /// </summary>
    private void devicesExtendedGrd_CellValueChanged_(object sender, ExtendedGrdControl.GridEventArgs e) {
      // An action change on the ValueNoneStrorage row goes to the unknown-PnP-device setting, on
      // any other row to that built-in group; afterwards the selected row's message cell, index 3,
      // is recomputed from the new action so it matches the new setting.
      if (e.ColumnName == securityActionColName_) {
        if ((BuiltinPnpDeviceGroups) e.RowId == BuiltinPnpDeviceGroups.ValueNoneStrorage) {
          policyFormatter_.SetSecurityOfUnknownPnpDevices((SecurityActions) e.Values[e.ColumnIndex]);
        }
        else {
          policyFormatter_.SetSecurityOfBuiltinPnpDeviceGroup((BuiltinPnpDeviceGroups) e.RowId, (SecurityActions) e.Values[e.ColumnIndex]);
        }

        // update the message cell
        ((CellRow) ((ExtendedGrdControl) sender).SelectedRow).Cells[3].Value = GetMessage_((BuiltinPnpDeviceGroups) e.RowId, (SecurityActions) e.Values[e.ColumnIndex]);

        return;
      }
      // Log changes follow the same split: the ValueNoneStrorage row sets unknown-device logging
      // and returns, any other row sets logging of its built-in group.
      if (e.ColumnName == logColName_) {
        if ((BuiltinPnpDeviceGroups) e.RowId == BuiltinPnpDeviceGroups.ValueNoneStrorage) {
          policyFormatter_.SetLoggingOfUnknownPnpDevicesActivity((EventActions) e.Values[e.ColumnIndex]);
          return;
        }
        policyFormatter_.SetLoggingOfPnpDevicesActivity((BuiltinPnpDeviceGroups) e.RowId, (EventActions) e.Values[e.ColumnIndex]);
      }
    }

    /// <summary>
    ///   Called when the white list grid is edited, updates the policy accordingly.
    /// </summary>
    private void deviceWhiteListGrd_CellValueChanged_(object sender, ExtendedGrdControl.GridEventArgs e) {
      // The selected row id is the group name, because InitDeviceWhileListGrid_ keys rows by name;
      // only the log column is handled since the action column offers Allow alone.
      var groupName = deviceWhiteListGrd_.SelectedRowId as string;
      if (e.ColumnName == logColName_) {
        policyFormatter_.SetLoggingOfPnpDevicesActivity(groupName, (EventActions) e.Values[e.ColumnIndex]);
      }
    }

    /// <summary>
    /// added a build in group to the devices grid
    /// </summary>
    /// <param name="device"></param>
    /// <param name="deviceInfo"></param>
    /// <param name="actionInfo"></param>
    /// <param name="messageInfo"></param>
    private void AddToDeviceGrid_(BuiltinPnpDeviceGroups device, ExtendedGrdControl.CellInfo deviceInfo, ExtendedGrdControl.CellInfo actionInfo, ExtendedGrdControl.CellInfo messageInfo) {
      // Reads the group's current action, localizes the group name and builds the message before
      // filling the shared CellInfo objects, which are reassigned on every call and passed to
      // AddRow.
      SecurityActions action = policyFormatter_.GetSecurityOfBuiltinPnpDeviceGroup(device);
      string deviceValue = eventLocalizer_.ToString(device);

      string message = GetMessage_(device, action);

      deviceInfo.AvailableValues = new object[] {deviceValue};
      deviceInfo.DisplayValues = new[] {deviceValue};
      deviceInfo.CellValue = deviceValue;

      messageInfo.DisplayValues = new[] {message};
      messageInfo.CellValue = message;

      // in case this is the device row we do not have an action cell
      if (actionInfo == null) {

        devicesExtendedGrd_.AddRow(device,
                                    new object[] {
                                                   deviceInfo,
                                                   action,
                                                   policyFormatter_.GetLoggingOfPnpDevicesActivity(
                                                     device),
                                                   messageInfo});
      }
      else {
        // When an action CellInfo is supplied it carries the current value, so that row gets an
        // editable cell with its own choices instead of the column defaults.
        actionInfo.CellValue = action;
        devicesExtendedGrd_.AddRow(device,
                                    new object[] {
                                                   deviceInfo,
                                                   actionInfo,
                                                   policyFormatter_.GetLoggingOfPnpDevicesActivity(
                                                     device),
                                                   messageInfo});
      }
    }

    /// <summary>
    /// Returns the end-user message text for a device group and action; MixedUsbAndCustomSecurity
    /// is looked up as Restrict because messages exist per Allow and Restrict.
    /// </summary>
    private string GetMessage_(BuiltinPnpDeviceGroups device, SecurityActions action) {
      if (action == SecurityActions.MixedUsbAndCustomSecurity)
      {
        action = SecurityActions.Restrict;
      }

      // Only the Unknown group uses the UnknownPnpDevice message source; every other value,
      // including ValueNoneStrorage, uses BuiltinPnpDevice.
      if (device == BuiltinPnpDeviceGroups.Unknown) {
        return messageHandler_.GetMessageShownString(TrayIconSources.UnknownPnpDevice, action);
      }
      return messageHandler_.GetMessageShownString(TrayIconSources.BuiltinPnpDevice, action);
    }

    /// <summary>
    ///   Initializes the devices grid.
    /// </summary> 
    private void InitDeviceGrid_() {
      devicesExtendedGrd_.ClearData();
      // make the device column:
      var deviceInfo = new ExtendedGrdControl.CellInfo();
      deviceInfo.IsEmpty = false;
      deviceInfo.Images = new[] {deviceImage_};

      var actionInfo = new ExtendedGrdControl.CellInfo();
      actionInfo.IsEmpty = false;
      actionInfo.AvailableValues = new object[] {SecurityActions.Allow, SecurityActions.Restrict};
      actionInfo.DisplayValues = new[] {eventLocalizer_.ToString(SecurityActions.Allow), eventLocalizer_.ToString(SecurityActions.Restrict)};
      actionInfo.Images = new[] {allowImage_, blockImage_};

      var messageBuiltin = new ExtendedGrdControl.CellInfo();
      // Message cells open the message editor when clicked; built-in rows use the BuiltinPnpDevice
      // source and the Unknown row the UnknownPnpDevice source.
      messageBuiltin.OnClick = Device_MessageOnClick_;

      var messageUnknown = new ExtendedGrdControl.CellInfo();
      messageUnknown.OnClick = KeyLogger_MessageOnClick_;

      // devices grid
      AddToDeviceGrid_(BuiltinPnpDeviceGroups.ValueSerial, deviceInfo, null, messageBuiltin);
      // Built-in rows pass no action CellInfo, so their action cell takes the column's choices,
      // where Restrict stores MixedUsbAndCustomSecurity.
      AddToDeviceGrid_(BuiltinPnpDeviceGroups.ValueParallel, deviceInfo, null, messageBuiltin);
      AddToDeviceGrid_(BuiltinPnpDeviceGroups.ValueInfra, deviceInfo, null, messageBuiltin);
      AddToDeviceGrid_(BuiltinPnpDeviceGroups.ValueBluetooth, deviceInfo, null, messageBuiltin);
      AddToDeviceGrid_(BuiltinPnpDeviceGroups.ValueModem, deviceInfo, null, messageBuiltin);
      AddToDeviceGrid_(BuiltinPnpDeviceGroups.ValuePrinter, deviceInfo, null, messageBuiltin);
      AddToDeviceGrid_(BuiltinPnpDeviceGroups.ValueKeyBoard, deviceInfo, null, messageBuiltin);
      AddToDeviceGrid_(BuiltinPnpDeviceGroups.ValueMouse, deviceInfo, null, messageBuiltin);
      AddToDeviceGrid_(BuiltinPnpDeviceGroups.ValueWPD, deviceInfo, null, messageBuiltin);
      AddToDeviceGrid_(BuiltinPnpDeviceGroups.ValueTransferable, deviceInfo, null, messageBuiltin);
      AddToDeviceGrid_(BuiltinPnpDeviceGroups.ValueMassStorageForCard, deviceInfo, null, messageBuiltin);
      AddToDeviceGrid_(BuiltinPnpDeviceGroups.ValueMassStorageForImage, deviceInfo, null, messageBuiltin);
      AddToDeviceGrid_(BuiltinPnpDeviceGroups.ValueMobile, deviceInfo, null, messageBuiltin);              
      AddToDeviceGrid_(BuiltinPnpDeviceGroups.Unknown, deviceInfo, actionInfo, messageUnknown);
      
      // non-storage devices row
      deviceInfo.AvailableValues = new object[] {eventLocalizer_.ToString(RawBuiltinDeviceGroups.ValueNoneStrorage)};
      // The shared deviceInfo is renamed for the last row, which shows the localized non-storage
      // group name from RawBuiltinDeviceGroups.
      deviceInfo.DisplayValues = new[] {eventLocalizer_.ToString(RawBuiltinDeviceGroups.ValueNoneStrorage)};
      deviceInfo.CellValue = eventLocalizer_.ToString(RawBuiltinDeviceGroups.ValueNoneStrorage);

      // The non-storage row takes its action and logging from the unknown-PnP-device settings,
      // matching how devicesExtendedGrd_CellValueChanged_ writes changes made on the
      // ValueNoneStrorage row.
      unknownDevsInfo_.CellValue = policyFormatter_.GetSecurityOfUnknownPnpDevices();
      string message = GetMessage_(BuiltinPnpDeviceGroups.ValueNoneStrorage, policyFormatter_.GetSecurityOfUnknownPnpDevices());
      messageBuiltin.DisplayValues = new[] { message };
      messageBuiltin.CellValue = message;

      // Keyed by BuiltinPnpDeviceGroups.ValueNoneStrorage, the row id the change handler checks to
      // route edits to the unknown-device settings.
      devicesExtendedGrd_.AddRow(BuiltinPnpDeviceGroups.ValueNoneStrorage,
                                  new object[] {
                                                 deviceInfo, unknownDevsInfo_,
                                                 policyFormatter_.GetLoggingOfUnknownPnpDevicesActivity(),
                                                 messageBuiltin });
    }

    /// <summary>
    ///   On click of the Mesage cell the edit screen should appear.
    /// </summary>
    private void Device_MessageOnClick_(object sender, EventArgs e) {
      // An empty message cell does nothing. Otherwise the row's action is parsed from the text of
      // cell 1, the security-action column, with Enum.Parse, so the cell text must be an enum
      // member name.
      var dataCell = (DataCell) sender;
      if (dataCell.Value.ToString() != string.Empty) {
        SecurityActions action = (SecurityActions) Enum.Parse(typeof (SecurityActions), dataCell.ParentRow.Cells[1].Value.ToString());

        // Mix without a message becomes restrict because the message information is shared (if mixed have no message and become restrict , messages are fine).
        if (action == SecurityActions.MixedUsbAndCustomSecurity)
        {
          action = SecurityActions.Restrict;
        }

        // The editor for built-in device messages opens for the row's action, and the whole grid
        // is then rebuilt so every message cell shows the edited text.
        messageHandler_.EditEndUserMessage(TrayIconSources.BuiltinPnpDevice, action);
        InitDeviceGrid_();
      }
    }

    /// <summary>
    ///   On click of the Mesage cell the edit screen should appear.
    /// </summary>
    private void KeyLogger_MessageOnClick_(object sender, EventArgs e) {
      // Same steps as Device_MessageOnClick_, but the editor opens under the UnknownPnpDevice
      // message source used by the Unknown row.
      var dataCell = (DataCell) sender;
      if (dataCell.Value.ToString() != string.Empty) {
        SecurityActions action = (SecurityActions) Enum.Parse(typeof (SecurityActions), dataCell.ParentRow.Cells[1].Value.ToString());
        
        // Mix without a message becomes restrict because the message information is shared (if mixed have no message and become restrict , messages are fine).
        if (action == SecurityActions.MixedUsbAndCustomSecurity)
        {
          action = SecurityActions.Restrict;
        }

        messageHandler_.EditEndUserMessage(TrayIconSources.UnknownPnpDevice, action);
        InitDeviceGrid_();
      }
    }

    /// <summary>
    ///   when double clicking on the row the edit white list screen appears.
    /// </summary>
    /// <param name="rowId"></param>
    private void deviceWhiteListGrd_RowDoubleClicked_(object rowId) {
      // Double-click and the Edit button share EditWhiteList_, so both open the same dialog.
      EditWhiteList_(rowId);
    }

    /// <summary>
    ///   called when edit white list group button is clicked
    /// </summary>
    private void btnEditWhiteList_Click_(object sender, EventArgs e) {
      // Depends on a selected row; the button is enabled only when SelectedRowId is not null.
      EditWhiteList_(deviceWhiteListGrd_.SelectedRowId);
    }

    /// <summary>
    ///   The logic to activate the Edit of the white list 
    /// </summary>
    private void EditWhiteList_(object rowId) {
      // The group name is read back from the row's name column and the full group is fetched from
      // the formatter, so the dialog edits the stored group and not grid values.
      IDictionary<string, object> rowInfo = deviceWhiteListGrd_.GetRowValues(rowId);
      var groupName = (string) rowInfo[nameColName_];
      var group = policyFormatter_.GetCustomPnpDeviceGroup(groupName);

      var logic = new AddDeviceLogic(SecurityPolicyPanels.DeviceControl);

      // The false argument opens the dialog for an existing group; its result reaches the policy
      // only through the EditCustomGroupFinished_ event, and the using block disposes the dialog
      // after it closes.
      using (var deviceEditCustomGroupForm = new EditCustomGroupForm(SecurityPolicyPanels.DeviceControl, policyManager_, false, logic, dlpPolicy_.Name)) {
        deviceEditCustomGroupForm.Initialize(policyFormatter_, group);
        deviceEditCustomGroupForm.BackColor = ControlUtils.CommonBackgroundColor;
        deviceEditCustomGroupForm.EditCustomGroupFinished += EditCustomGroupFinished_;
        deviceEditCustomGroupForm.AddDevicesClick += AddDevicesClick_;

        deviceEditCustomGroupForm.ShowDialog();
      }
    }

    /// <summary>
    ///   Called when the delete Device Group button is clicked.
    /// </summary>
    private void btnDelete_Click_(object sender, EventArgs e) {
      // Uses the selected row, so it relies on the Delete button being enabled only when a row is
      // selected.
      IDictionary<string, object> rowValue = deviceWhiteListGrd_.GetRowValues(deviceWhiteListGrd_.SelectedRowId);
      var groupName = (string) rowValue[nameColName_];
      string displayText = "DevicesPolicyPropertiesTab_DeleteDeviceGroupText";
      string displayTitle = "DevicesPolicyPropertiesTab_DeleteDeviceGroupTitle";

      // The group is deleted and the grid rebuilt only when the user answers OK; the localized
      // text receives the group name as its format argument.
      if (DialogResult.OK == MessageBoxUtils.ShowOkCancelQuestion(this,
                                                                  LocalizationUtils.GetString(resourceManager_,
                                                                                              displayText, groupName),
                                                                  LocalizationUtils.GetString(resourceManager_,
                                                                                              displayTitle))) {
        policyFormatter_.DeleteCustomPnpDeviceGroup(groupName);
        // update the devices grid in case we deleted a group in a device.
        InitDeviceWhileListGrid_();
      }
      // The panel height is recomputed whether or not the group was deleted.
      SetMainPanelHeight_();
    }

    /// <summary>
    ///   Set the height of the main panel fits all the controls.
    /// </summary>
    private void SetMainPanelHeight_() {
      GridBagConstraints cons = panelMainLayout_.GetConstraints(lblDescription_);
      int yMargin = lblDescription_.Height + cons.Insets.Top + cons.Insets.Bottom;
      panelMain_.Height = panelMainLayout_.MinimumLayoutSize().Height + yMargin;
    }

    /// <summary>
    ///   Gets the new group type of the group that is asked to be created.
    /// </summary>
    private CustomGroup.GroupTypes GetNewGroupType_(out bool cancelled) {
      // Starts as cancelled with NormalGroup, so a dialog closed without OK returns NormalGroup
      // with cancelled set; callers must check the flag before using the type.
      cancelled = true;
      CustomGroup.GroupTypes type = CustomGroup.GroupTypes.NormalGroup;
      using (var deviceTypeForm = new SelectDeviceType()) {
        deviceTypeForm.Localize(resourceManager_);
        deviceTypeForm.BackColor = ControlUtils.CommonBackgroundColor;
        deviceTypeForm.ShowMedia = false;
        deviceTypeForm.ShowInTaskbar = false;
        deviceTypeForm.StartPosition = FormStartPosition.CenterScreen;

        // Only an OK result takes the chosen device type and clears the cancelled flag.
        if (DialogResult.OK == deviceTypeForm.ShowDialog(this)) {
          type = deviceTypeForm.DeviceType;
          cancelled = false;
        }
      }
      return type;
    }

    /// <summary>
    ///   Called when the New Device Group button is clicked.
    /// </summary>
    private void btnNewWhiteList_Click_(object sender, EventArgs e) {
      // Stops before any dialog opens when the type selection was cancelled.
      bool cancelled = true;
      CustomGroup.GroupTypes groupType = GetNewGroupType_(out cancelled);

      if (cancelled) {
        return;
      }

      var logic = new AddDeviceLogic(SecurityPolicyPanels.DeviceControl);


      // The true argument opens the dialog for a new group of the chosen type; the result reaches
      // the policy through EditCustomGroupFinished_ like an edit does.
      using (
        var deviceEditPnpGroupFormForm = new EditCustomGroupForm(SecurityPolicyPanels.DeviceControl, policyManager_, true,
                                                                 logic, dlpPolicy_.Name)) {
        deviceEditPnpGroupFormForm.Initialize(policyFormatter_, groupType);
        deviceEditPnpGroupFormForm.BackColor = ControlUtils.CommonBackgroundColor;
        deviceEditPnpGroupFormForm.EditCustomGroupFinished += EditCustomGroupFinished_;
        deviceEditPnpGroupFormForm.AddDevicesClick += AddDevicesClick_;

        deviceEditPnpGroupFormForm.ShowDialog();
      }
    }

    /// <summary>
    /// Add Device button handler, runs the wizard that allows to find new devices.
    /// </summary>
    private void AddDevicesClick_(object sender, EditGroupFormAddDevicesClickEventArgs e) {
      // Runs the device search wizard with the logic object supplied by the edit dialog, styled
      // after the parent form, so this tab must sit inside a form when it runs.
      using (var findDevicesWizard = new AddMembersWizard()) {
        findDevicesWizard.WizardLogic = e.WizardLogic;

        findDevicesWizard.BackColor = ParentForm.BackColor;
        findDevicesWizard.Font = ParentForm.Font;
        findDevicesWizard.ShowInTaskbar = false;
        findDevicesWizard.StartPosition = FormStartPosition.CenterScreen;

        // Only a Cancel result counts as cancelled; any other dialog result passes the group held
        // by the wizard logic back to the calling edit dialog.
        DialogResult result = findDevicesWizard.ShowDialog();
        bool isCanceled = result == DialogResult.Cancel;
        (sender as EditCustomGroupForm).WizardFinished(isCanceled, e.WizardLogic.Group);
      }
    }
    
    /// <summary>
    ///   Handler of the event the edit device group form is finished.
    /// </summary>
    private void EditCustomGroupFinished_(object sender, EditGroupFormFinishedEventArgs e) {
      // A cancelled dialog changes nothing.
      if (e.IsDialogCanceled)
      {
        return;
      }

      // A new group starts with Allow and DonTLog; an edited group keeps its old settings.
      EventActions logging = EventActions.DonTLog;
      SecurityActions action = SecurityActions.Allow;
      // An edit is done as delete and re-add: the old action and logging are read first, the group
      // under its old name is deleted, the edited group is added and the saved settings are
      // applied under its current name. For example renaming A to B keeps A's action and logging
      // on B.
      if (!e.IsNewForm) {
        action = policyFormatter_.GetSecurityOfCustomPnpDeviceGroup(e.OldGroupName);
        logging = policyFormatter_.GetLoggingOfPnpDevicesActivity(e.OldGroupName);
        policyFormatter_.DeleteCustomPnpDeviceGroup(e.OldGroupName);
        policyFormatter_.AddCustomPnpDeviceGroup(e.CustomDeviceGroup);
        policyFormatter_.SetSecurityOfCustomPnpDeviceGroup(e.CustomDeviceGroup.Name, action);
        policyFormatter_.SetLoggingOfPnpDevicesActivity(e.CustomDeviceGroup.Name, logging);

        // update the devices grid in case we deleted a group in a device.
        InitDeviceWhileListGrid_();
      }
      else {
        // The new group is added and given the default Allow and DonTLog before the grid is
        // rebuilt.
        policyFormatter_.AddCustomPnpDeviceGroup(e.CustomDeviceGroup);
        policyFormatter_.SetSecurityOfCustomPnpDeviceGroup(e.CustomDeviceGroup.Name, action);
        policyFormatter_.SetLoggingOfPnpDevicesActivity(e.CustomDeviceGroup.Name, logging);
        // update the devices grid in case we deleted a group in a device.
        InitDeviceWhileListGrid_();
      }
      // Rows are keyed by group name, so this selects the added or edited group in the rebuilt
      // grid.
      deviceWhiteListGrd_.SelectedRowId = e.CustomDeviceGroup.Name;
      SetMainPanelHeight_();
    }

    /// <summary>
    /// Create the context menu items for the grid
    /// </summary>
    private void CreateContextMenuItems_()
    {
      // context menu items Copy & Paste

      mi_Copy_ = new QMenuItem(LocalizationUtils.GetString(resourceManager_, "COPY"), "_mi_Copy");
      // Copy and Paste items are created once here but added to a menu only when
      // DisplayContextMenu_ first runs.
      mi_Paste_ = new QMenuItem(LocalizationUtils.GetString(resourceManager_, "PASTE"), "_mi_Paste");
    }

    /// <summary>
    /// Handler for the whitelist context menu popup.
    /// 
    /// Initializes and displays the context menu.
    /// </summary>
    /// <param name="position">A point where the context menu should be displayed</param>
    private void deviceWhiteListGrd_DisplayContextMenu_(Point position)
    {
      // Raised by the custom-group grid on right click with the point where the menu should
      // appear.
      DisplayContextMenu_(position);
    }

    /// <summary>
    /// Initializes and displays the context menu.
    /// </summary>
    /// <param name="position">A point where the context menu should be displayed</param>
    private void DisplayContextMenu_(Point position)
    {
      // The menu is built lazily on first use and registered in components, so Dispose frees it
      // with the other components.
      if (contextMenu_ == null)
      {
        contextMenu_ = new QContextMenuWrapper(components);
        AddContextMenuItems_();
        contextMenu_.MenuItemActivated += MenuItemActivated_;
      }

      // Item states are refreshed on every show, because selection and clipboard content can
      // change between shows.
      SetMenuItemsEnableDisable_();

      contextMenu_.ShowMenu(position);
    }

    /// <summary>
    /// Adds the menu items to the context menu control.
    /// </summary>
    private void AddContextMenuItems_()
    {
      // Copy is added before Paste, and SetMenuItemsEnableDisable_ looks the Copy item up by its
      // item name.
      contextMenu_.MenuItems.Add(mi_Copy_);
      contextMenu_.MenuItems.Add(mi_Paste_);
    }

    /// <summary>
    /// Handler for the whitelist context menu item activations.
    /// </summary>
    private void MenuItemActivated_(object sender, QMenuEventArgs e)
    {
      // Compares item references; the handlers are called directly with null arguments since they
      // do not use them.
      if (e.MenuItem == mi_Copy_)
      {
        ContextMenuCopy_(null, null);
      }

      if (e.MenuItem == mi_Paste_)
      {
        ContextMenuPaste_(null, null);
      }
    }

    private void SetMenuItemsEnableDisable_()
    {
        // Copy needs a selected group; Paste depends only on the clipboard content.
        contextMenu_.MenuItems[mi_Copy_.ItemName].Enabled = deviceWhiteListGrd_.SelectedRowId != null;
        mi_Paste_.Enabled = IsPasteAllowed_();
    }

    private bool IsPasteAllowed_()
    {
        // Paste is allowed when the clipboard holds device-control group XML of either the PnP or
        // the normal group type.
        return WhiteListCommons.IsPasteEnabled("Type", DEVICE_ATTR_TYPE, CustomGroup.GroupTypes.PnpGroupType) ||
               WhiteListCommons.IsPasteEnabled("Type", DEVICE_ATTR_TYPE, CustomGroup.GroupTypes.NormalGroup);
    }

    /// <summary>
    /// White list Copy context menu handler.
    /// 
    /// Copies the selected white list entry into the system clipboard.
    /// </summary>
    public void ContextMenuCopy_(object sender, EventArgs e)
    {
      // Builds a customGroups document whose Type attribute is DEVICE_ATTR_TYPE and which holds
      // the selected group's XML, the form that IsPasteAllowed_ and DoPaste_ accept.
      var customGroupsDoc = new XmlDocument();

      var root = customGroupsDoc.CreateElement("customGroups");
      XmlUtils.SetAttributeValue(root, "Type", DEVICE_ATTR_TYPE, false);

      customGroupsDoc.AppendChild(root);

      // Uses the selected row; the menu enables Copy only when a row is selected.
      IDictionary<string, object> rowInfo = deviceWhiteListGrd_.GetRowValues(deviceWhiteListGrd_.SelectedRowId);
      var groupName = (string)rowInfo[nameColName_];
      var group = policyFormatter_.GetCustomPnpDeviceGroup(groupName);

      root.AppendChild(group.ToXml(customGroupsDoc));

      try
      {
          // The copy argument true asks Windows Forms to keep the text on the clipboard after this
          // application exits.
          Clipboard.SetDataObject(customGroupsDoc.OuterXml, true);
      }
      catch
      {
          // thrown when there's another app accessing the clipboard -- works fine anyways
      }
    }

    /// <summary>
    /// White list Paste context menu handler.
    /// 
    /// Gets CustomGroup objects from the system's clipboard and adds them to the application.
    /// </summary>
    private void ContextMenuPaste_(object sender, EventArgs e)
    {
      // Pending window messages are processed before the wait cursor is set, letting the closing
      // menu repaint before the paste work starts.
      Application.DoEvents();
      Cursor.Current = Cursors.WaitCursor;
      DoPaste_();
      Cursor.Current = Cursors.Default;
    }

    private void DoPaste_()
    {
      // Only groups stored under the DeviceControl Type attribute are read; an empty result ends
      // the paste without any change.
      var pastedGroups = WhiteListCommons.ReadGroupsFromClipboard("Type", DEVICE_ATTR_TYPE);

      if (pastedGroups.Count <= 0)
      {
        return;
      }

      // Existing names are read once before the loop and used to give each pasted group a unique
      // name.
      var existingGroups = policyFormatter_.GetCustomPnpDeviceGroupNames();

      foreach (CustomGroup group in pastedGroups)
      {
        // Each pasted group is treated as a new group from the edit dialog, so it gets Allow and
        // DonTLog, the grid is rebuilt after every group and the last pasted group ends up
        // selected.
        WhiteListCommons.PutAUniqueNameInGroup(group, existingGroups);
        var editForm = new EditGroupFormFinishedEventArgs(true, group);
        EditCustomGroupFinished_(this, editForm);
      }
    }

    /// <summary>
    ///   Required designer variable.
    /// </summary>
    private IContainer components;

    /// <summary>
    ///   Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      // components holds the layouts and the context menu wrapper, so they are disposed here when
      // disposing is true.
      if (disposing && components != null) {
        components.Dispose();
      }

      // The base call disposes child controls and releases the window handle.
      base.Dispose(disposing);
    }

    /// <summary>
    ///   Required method for Designer support - do not modify
    ///   the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.panelMain_ = new System.Windows.Forms.Panel();
      this.lblDescription_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
      this.panelDevice_ = new System.Windows.Forms.Panel();
      this.layoutPanel1 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
      this.panelRight_ = new System.Windows.Forms.Panel();
      this.btnDeleteDevice_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
      this.btnEditDevice_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
      this.btnNewDevice_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
      this.brdrLabelDeviceWhiteList_ = new Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel();
      this.brdrLabelDevice_ = new Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel();
      this.panelPlaceholder_ = new System.Windows.Forms.Panel();
      this.panelMainLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
      this.panelDeviceLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
      this.deviceWhiteListGrd_ = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.ExtendedGrdControl();
      this.devicesExtendedGrd_ = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.ExtendedGrdControl();
      this.panelMain_.SuspendLayout();
      this.panelDevice_.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.panelMainLayout_)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.panelDeviceLayout_)).BeginInit();
      this.SuspendLayout();
      // 
      // _panelMain
      // 
      this.panelMain_.Controls.Add(this.lblDescription_);
      this.panelMain_.Controls.Add(this.panelDevice_);
      this.panelMain_.Controls.Add(this.deviceWhiteListGrd_);
      this.panelMain_.Controls.Add(this.brdrLabelDeviceWhiteList_);
      this.panelMain_.Controls.Add(this.devicesExtendedGrd_);
      this.panelMain_.Controls.Add(this.brdrLabelDevice_);
      this.panelMain_.Controls.Add(this.panelPlaceholder_);
      this.panelMain_.Location = new System.Drawing.Point(0, 0);
      this.panelMain_.Name = "_panelMain";
      this.panelMain_.Size = new System.Drawing.Size(519, 447);
      this.panelMain_.TabIndex = 8;
      // 
      // panelMainLayout_
      // 
      this.panelMainLayout_.SetConstraints(this.lblDescription_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
      this.lblDescription_.Location = new System.Drawing.Point(0, 0);
      this.panelMainLayout_.SetMinimumSize(this.lblDescription_, new System.Drawing.Size(519, 14));
      this.lblDescription_.Name = "_lblDescription";
      this.panelMainLayout_.SetPreferredSize(this.lblDescription_, new System.Drawing.Size(519, 14));
      this.lblDescription_.Size = new System.Drawing.Size(519, 14);
      this.lblDescription_.TabIndex = 8;
      this.lblDescription_.Text = "_lblDescription";
      // 
      // _panelDevice
      // 
      this.panelMainLayout_.SetConstraints(this.panelDevice_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
      this.panelDevice_.Controls.Add(this.layoutPanel1);
      this.panelDevice_.Controls.Add(this.panelRight_);
      this.panelDevice_.Controls.Add(this.btnDeleteDevice_);
      this.panelDevice_.Controls.Add(this.btnEditDevice_);
      this.panelDevice_.Controls.Add(this.btnNewDevice_);
      this.panelDevice_.Location = new System.Drawing.Point(10, 299);
      this.panelDevice_.Name = "_panelDevice";
      this.panelDevice_.Size = new System.Drawing.Size(502, 57);
      this.panelDevice_.TabIndex = 7;
      // 
      // _panelDeviceLayout
      // 
      this.panelDeviceLayout_.SetConstraints(this.layoutPanel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
      this.layoutPanel1.Location = new System.Drawing.Point(419, 19);
      this.layoutPanel1.Name = "layoutPanel1";
      this.layoutPanel1.PreferredSize = new System.Drawing.Size(33, 18);
      this.layoutPanel1.Size = new System.Drawing.Size(33, 18);
      this.layoutPanel1.TabIndex = 4;
      // 
      // _panelRight
      // 
      this.panelDeviceLayout_.SetConstraints(this.panelRight_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
      this.panelRight_.Location = new System.Drawing.Point(0, 0);
      this.panelRight_.Name = "_panelRight";
      this.panelRight_.Size = new System.Drawing.Size(0, 0);
      this.panelRight_.TabIndex = 3;
      // 
      // _btnDeleteDevice
      // 
      this.btnDeleteDevice_.AutoSize = true;
      this.panelDeviceLayout_.SetConstraints(this.btnDeleteDevice_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
      this.btnDeleteDevice_.HGap = 15;
      this.btnDeleteDevice_.Location = new System.Drawing.Point(241, 17);
      this.btnDeleteDevice_.Name = "_btnDeleteDevice";
      this.btnDeleteDevice_.Size = new System.Drawing.Size(128, 23);
      this.btnDeleteDevice_.TabIndex = 2;
      this.btnDeleteDevice_.Text = "_btnDeleteDevice";
      this.btnDeleteDevice_.UIStyle = Xceed.UI.UIStyle.Office2003;
      this.btnDeleteDevice_.Click += new System.EventHandler(this.btnDelete_Click_);
      // 
      // _btnEditDevice
      // 
      this.btnEditDevice_.AutoSize = true;
      this.panelDeviceLayout_.SetConstraints(this.btnEditDevice_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
      this.btnEditDevice_.HGap = 15;
      this.btnEditDevice_.Location = new System.Drawing.Point(122, 17);
      this.btnEditDevice_.Name = "_btnEditDevice";
      this.btnEditDevice_.Size = new System.Drawing.Size(114, 23);
      this.btnEditDevice_.TabIndex = 1;
      this.btnEditDevice_.Text = "_btnEditDevice";
      this.btnEditDevice_.UIStyle = Xceed.UI.UIStyle.Office2003;
      this.btnEditDevice_.Click += new System.EventHandler(this.btnEditWhiteList_Click_);
      // 
      // _btnNewDevice
      // 
      this.btnNewDevice_.AutoSize = true;
      this.panelDeviceLayout_.SetConstraints(this.btnNewDevice_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
      this.btnNewDevice_.HGap = 15;
      this.btnNewDevice_.Location = new System.Drawing.Point(0, 17);
      this.btnNewDevice_.Name = "_btnNewDevice";
      this.btnNewDevice_.Size = new System.Drawing.Size(117, 23);
      this.btnNewDevice_.TabIndex = 0;
      this.btnNewDevice_.Text = "_btnNewDevice";
      this.btnNewDevice_.UIStyle = Xceed.UI.UIStyle.Office2003;
      this.btnNewDevice_.Click += new System.EventHandler(this.btnNewWhiteList_Click_);
      // 
      // _brdrLabelDeviceWhiteList
      // 
      this.brdrLabelDeviceWhiteList_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
      this.brdrLabelDeviceWhiteList_.Caption = "_brdrLabelDeviceWhiteList";
      this.panelMainLayout_.SetConstraints(this.brdrLabelDeviceWhiteList_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
      this.brdrLabelDeviceWhiteList_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.brdrLabelDeviceWhiteList_.ForeColor = System.Drawing.Color.White;
      this.brdrLabelDeviceWhiteList_.IsMostLeftLabel = false;
      this.brdrLabelDeviceWhiteList_.Location = new System.Drawing.Point(0, 159);
      this.brdrLabelDeviceWhiteList_.ManualModeMinSize = new System.Drawing.Size(50, 20);
      this.brdrLabelDeviceWhiteList_.ManualModePrefSize = new System.Drawing.Size(50, 20);
      this.panelMainLayout_.SetMinimumSize(this.brdrLabelDeviceWhiteList_, new System.Drawing.Size(50, 20));
      this.brdrLabelDeviceWhiteList_.Name = "_brdrLabelDeviceWhiteList";
      this.brdrLabelDeviceWhiteList_.NorthLineVisible = true;
      this.panelMainLayout_.SetPreferredSize(this.brdrLabelDeviceWhiteList_, new System.Drawing.Size(50, 20));
      this.brdrLabelDeviceWhiteList_.Size = new System.Drawing.Size(519, 20);
      this.brdrLabelDeviceWhiteList_.SouthLineVisible = true;
      this.brdrLabelDeviceWhiteList_.TabIndex = 5;
      this.brdrLabelDeviceWhiteList_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // _brdrLabelDevice
      // 
      this.brdrLabelDevice_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
      this.brdrLabelDevice_.Caption = "_brdrLabelDevice";
      this.panelMainLayout_.SetConstraints(this.brdrLabelDevice_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
      this.brdrLabelDevice_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.brdrLabelDevice_.ForeColor = System.Drawing.Color.White;
      this.brdrLabelDevice_.IsMostLeftLabel = false;
      this.brdrLabelDevice_.Location = new System.Drawing.Point(0, 19);
      this.brdrLabelDevice_.ManualModeMinSize = new System.Drawing.Size(50, 20);
      this.brdrLabelDevice_.ManualModePrefSize = new System.Drawing.Size(50, 20);
      this.panelMainLayout_.SetMinimumSize(this.brdrLabelDevice_, new System.Drawing.Size(50, 20));
      this.brdrLabelDevice_.Name = "_brdrLabelDevice";
      this.brdrLabelDevice_.NorthLineVisible = true;
      this.panelMainLayout_.SetPreferredSize(this.brdrLabelDevice_, new System.Drawing.Size(50, 20));
      this.brdrLabelDevice_.Size = new System.Drawing.Size(519, 20);
      this.brdrLabelDevice_.SouthLineVisible = true;
      this.brdrLabelDevice_.TabIndex = 3;
      this.brdrLabelDevice_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // panelPlaceholder_
      // 
      this.panelMainLayout_.SetConstraints(this.panelPlaceholder_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
      this.panelPlaceholder_.Location = new System.Drawing.Point(257, 399);
      this.panelPlaceholder_.Name = "_panelPlaceholder";
      this.panelPlaceholder_.Size = new System.Drawing.Size(5, 5);
      this.panelPlaceholder_.TabIndex = 0;
      this.panelMainLayout_.ContainerControl = this.panelMain_;
      this.panelDeviceLayout_.ContainerControl = this.panelDevice_;
      // 
      // deviceWhiteListGrd_
      // 
      this.deviceWhiteListGrd_.AllowColumnResize = true;
      this.panelMainLayout_.SetConstraints(this.deviceWhiteListGrd_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 10), 0, 0, false));
      this.deviceWhiteListGrd_.EmptyGridDescription = "";
      this.deviceWhiteListGrd_.EnableSelection = true;
      this.deviceWhiteListGrd_.Location = new System.Drawing.Point(10, 189);
      this.deviceWhiteListGrd_.MaxVisibleRows = 10;
      this.panelMainLayout_.SetMinimumSize(this.deviceWhiteListGrd_, new System.Drawing.Size(499, 100));
      this.deviceWhiteListGrd_.MinimumSize = new System.Drawing.Size(499, 55);
      this.deviceWhiteListGrd_.Name = "_deviceWhiteListGrd";
      this.panelMainLayout_.SetPreferredSize(this.deviceWhiteListGrd_, new System.Drawing.Size(499, 100));
      this.deviceWhiteListGrd_.ShowHeaders = true;
      this.deviceWhiteListGrd_.Size = new System.Drawing.Size(499, 100);
      this.deviceWhiteListGrd_.TabIndex = 6;
      // 
      // _devicesExtendedGrd
      // 
      this.devicesExtendedGrd_.AllowColumnResize = true;
      this.panelMainLayout_.SetConstraints(this.devicesExtendedGrd_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 10), 0, 0, false));
      this.devicesExtendedGrd_.EmptyGridDescription = "";
      this.devicesExtendedGrd_.EnableSelection = true;
      this.devicesExtendedGrd_.Location = new System.Drawing.Point(10, 49);
      this.devicesExtendedGrd_.MaxVisibleRows = -1;
      this.panelMainLayout_.SetMinimumSize(this.devicesExtendedGrd_, new System.Drawing.Size(499, 100));
      this.devicesExtendedGrd_.Name = "_devicesExtendedGrd";
      this.panelMainLayout_.SetPreferredSize(this.devicesExtendedGrd_, new System.Drawing.Size(499, 100));
      this.devicesExtendedGrd_.ShowHeaders = true;
      this.devicesExtendedGrd_.Size = new System.Drawing.Size(499, 100);
      this.devicesExtendedGrd_.TabIndex = 4;
      // 
      // DevicesPolicyPropertiesTab
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.AutoScroll = true;
      this.Controls.Add(this.panelMain_);
      this.Name = "DevicesPolicyPropertiesTab";
      this.Size = new System.Drawing.Size(534, 498);
      this.panelMain_.ResumeLayout(false);
      this.panelDevice_.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.panelMainLayout_)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.panelDeviceLayout_)).EndInit();
      this.ResumeLayout(false);

    }

    /// <summary>
    ///   Resource keys of the strings used by this tab.
    /// </summary>
    private abstract class Strings
    {
      /// <summary>
      /// Each constant's value equals its own name, so the identifier and the resource key read by
      /// LocalizationUtils.GetString are the same text.
      /// </summary>
      public const string DevicesPolicyPropertiesTab_Columns_Name = "DevicesPolicyPropertiesTab_Columns_Name";
      public const string DevicesPolicyPropertiesTab_Columns_Log = "DevicesPolicyPropertiesTab_Columns_Log";
      public const string DevicesPolicyPropertiesTab_Columns_DeviceType = "DevicesPolicyPropertiesTab_Columns_DeviceType";
      public const string DevicesPolicyPropertiesTab_Columns_SecurityAction = "DevicesPolicyPropertiesTab_Columns_SecurityAction";
      public const string DevicesPolicyPropertiesTab_Columns_Message = "DevicesPolicyPropertiesTab_Columns_Message";
      public const string DevicesPolicyPropertiesTab_BrdrDevice = "DevicesPolicyPropertiesTab_BrdrDevice";
      public const string DevicesPolicyPropertiesTab_BrdrDeviceWhiteList = "DevicesPolicyPropertiesTab_BrdrDeviceWhiteList";
      public const string DevicesPolicyPropertiesTab_BtnNewDevice = "DevicesPolicyPropertiesTab_BtnNewDevice";
      public const string DevicesPolicyPropertiesTab_BtnEditDevice = "DevicesPolicyPropertiesTab_BtnEditDevice";
      public const string DevicesPolicyPropertiesTab_BtnDeleteDevice = "DevicesPolicyPropertiesTab_BtnDeleteDevice";
      public const string DevicesPolicyPropertiesTab_TabName = "DevicesPolicyPropertiesTab_TabName";
      public const string DevicesPolicyPropertiesTab_DeleteDeviceGroupText = "DevicesPolicyPropertiesTab_DeleteDeviceGroupText";
      public const string DevicesPolicyPropertiesTab_DeleteDeviceGroupTitle = "DevicesPolicyPropertiesTab_DeleteDeviceGroupTitle";
      public const string DevicesPolicyPropertiesTab_EmptyWhiteListText = "DevicesPolicyPropertiesTab_EmptyWhiteListText";
      public const string DevicesPolicyPropertiesTab_LblDescriptionAtLeastOnePortIsRestricted = "DevicesPolicyPropertiesTab_LblDescriptionAtLeastOnePortIsRestricted";
      public const string DevicesPolicyPropertiesTab_LblDescriptionNoPortIsRestricted = "DevicesPolicyPropertiesTab_LblDescriptionNoPortIsRestricted";

      /// <summary>
      /// Protected constructor on an abstract class, so Strings serves only as a holder of
      /// constants and no instance is made.
      /// </summary>
      protected Strings()
      {
      }
    }
  }
}
