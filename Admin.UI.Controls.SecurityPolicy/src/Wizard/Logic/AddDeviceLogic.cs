/*
 * Runs a three-step wizard that reads device details from an XML info file, lets the user pick
 * devices, shows a summary, and then adds the picked devices to a custom group as members. The
 * constructor builds the steps and registers them in order. The caller sets the group, formatter,
 * policy manager and policy name before Localize runs. GetNextStepCore routes Next and Back by
 * step name. Each _MoveTo helper passes on the configuration of the step being left, enters the
 * target step and sets the buttons. Finish turns the rows the summary step holds under
 * "newMembers" into members.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps;
using Caltavex.UI.Common.Controls.SecurityPolicy.Utils;
using Caltavex.Utils.Resources;
using Caltavex.Utils.UI.Wizard;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Logic {
    public class AddDeviceLogic : BaseAddMembersLogic {
        /// <summary>
        /// Chooses between the storage-control and the device-control texts in Localize, and is
        /// also handed to the file and members steps.
        /// </summary>
        private SecurityPolicyPanels _panelType;
        /// <summary>
        /// Group icons are loaded once per type in the static constructor and shared by every
        /// instance.
        /// </summary>
        private static readonly Image _distinctDevicesGroupImage;
        private static readonly Image _deviceModelsGroupImage;
        /// <summary>
        /// Filled by Localize and written into the file step's configuration each time that step is
        /// entered.
        /// </summary>
        private string _openFileDialogDesc;
        private string _openFileDialogTitle;

        private SelectDeviceFileStep _selectFileStep;
        private SelectDeviceMembersStep _selectMembersStep;
        private DeviceSummaryStep _summaryStep;
        private IPolicyManager _policyManager;
        /// <summary>
        /// Target group. Its Type decides the icon and whether Finish stores a device instance ID,
        /// and Finish adds the new members to it.
        /// </summary>
        private CustomGroup _group;
        private SecurityPolicyFormatter _uiPolicy;
        private string _title;
        private string _policyName;

        /// <summary>
        /// Reads both group images from this assembly's embedded resources once. A failure here
        /// surfaces as a TypeInitializationException on first use of the class.
        /// </summary>
        static AddDeviceLogic() {
            Assembly currentlyExecutingAssembly = Assembly.GetExecutingAssembly();
            Stream distinctDevicesResourceStream = currentlyExecutingAssembly.GetManifestResourceStream(Strings.DistinctDevicesGroupImagePath);
            _distinctDevicesGroupImage = Image.FromStream(distinctDevicesResourceStream);
            Stream deviceModelsResourceStream = currentlyExecutingAssembly.GetManifestResourceStream(Strings.DeviceModelsGroupImagePath);
            _deviceModelsGroupImage = Image.FromStream(deviceModelsResourceStream);
        }

        public AddDeviceLogic(SecurityPolicyPanels panelType) {
            _panelType = panelType;
            _selectFileStep = new SelectDeviceFileStep();
            _selectFileStep.PanelType = panelType;
            _selectFileStep.UniqueMembersCheckBoxVisible = true;
            // The step configuration is edited only while its modification lock is held. The
            // extension is written again each time the file step is entered.
            _selectFileStep.StepConfiguration.AcquireModificationLock();
            _selectFileStep.StepConfiguration["expectedExtension"] = "xml";
            _selectFileStep.StepConfiguration.ReleaseModificationLock();
            
            _selectMembersStep = new SelectDeviceMembersStep();
            _selectMembersStep.PanelType = panelType;
            _summaryStep = new DeviceSummaryStep();
            // Only the summary step is marked as the last step.
            _summaryStep.IsLastStep = true;
            // Steps are registered in wizard order: file, members, summary.
            AddStep(_selectFileStep);
            AddStep(_selectMembersStep);
            AddStep(_summaryStep);
        }
      
        #region Properties
        /// <summary>
        /// Each setter in this region rejects null with ArgumentNullException. PolicyManager and
        /// PolicyName can only be set, not read.
        /// </summary>
        public override SecurityPolicyFormatter UIPolicy
        {
            get { return _uiPolicy; }
            set
            {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }
                _uiPolicy = value;
            }
        }

        public override CustomGroup Group {
            get { return _group; }
            set {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }
                _group = value;
            }
        }

        public override IPolicyManager PolicyManager {
            set {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }
                _policyManager = value;
            }
        }

        /// <summary>
        /// Localize formats this name into the title, so it has to be set before Localize is
        /// called.
        /// </summary>
        public override string PolicyName {
            set {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }
                _policyName = value;
            }
        }

        public override string Title {
            get { return _title; }
        }

        /// <summary>
        /// Reads _group directly, so Group must be set before this or GroupImage is read.
        /// </summary>
        public override string GroupName {
            get { return _group.Name; }
        }

        public override Image GroupImage {
            get {
                // Only DeviceModels groups get the models icon. Every other group type,
                // DistinctDevices included, gets the distinct-devices icon.
                if (_group.Type == CustomGroup.GroupTypes.DeviceModels) {
                    return _deviceModelsGroupImage;
                } else {
                    return _distinctDevicesGroupImage;
                }
            }
        }
        #endregion

        /// <summary>
        /// Fills the title and the per-step descriptions from resources. StorageControl panels use
        /// the storage keys and any other panel type uses the device keys. The strings shared by
        /// both cases are set last.
        /// </summary>
        public override void Localize(ResourceManager resourceManager)
        {
            base.Localize(resourceManager);
            if (_panelType == SecurityPolicyPanels.StorageControl)
            {
                _title = LocalizationUtils.GetString(resourceManager, Strings.AddStorageWizardFormTitle, _policyName);
                // Localize storage-control specific strings.
                _selectFileStep.DeviceModelsDescription = LocalizationUtils.GetString(resourceManager, Strings.StorageDeviceModelsDesc1);
                _selectFileStep.DistinctDevicesDescription = LocalizationUtils.GetString(resourceManager, Strings.StorageDistinctDevicesDesc1);
                _selectMembersStep.DeviceModelsDescription = LocalizationUtils.GetString(resourceManager, Strings.StorageDeviceModelsDesc2);
                _selectMembersStep.DistinctDevicesDescription = LocalizationUtils.GetString(resourceManager, Strings.StorageDistinctDevicesDesc2);
                _summaryStep.DeviceModelsDescription = LocalizationUtils.GetString(resourceManager, Strings.StorageDeviceModelsDesc3);
                _summaryStep.DistinctDevicesDescription = LocalizationUtils.GetString(resourceManager, Strings.StorageDistinctDevicesDesc3);
            }
            else
            {
                _title = LocalizationUtils.GetString(resourceManager, Strings.AddDeviceWizardFormTitle, _policyName);
                // Localize device-control specific strings.
                _selectFileStep.DeviceModelsDescription = LocalizationUtils.GetString(resourceManager, Strings.DeviceDeviceModelsDesc1);
                _selectFileStep.DistinctDevicesDescription = LocalizationUtils.GetString(resourceManager, Strings.DeviceDistinctDevicesDesc1);
                _selectMembersStep.DeviceModelsDescription = LocalizationUtils.GetString(resourceManager, Strings.DeviceDeviceModelsDesc2);
                _selectMembersStep.DistinctDevicesDescription = LocalizationUtils.GetString(resourceManager, Strings.DeviceDistinctDevicesDesc2);
                _summaryStep.DeviceModelsDescription = LocalizationUtils.GetString(resourceManager, Strings.DeviceDeviceModelsDesc3);
                _summaryStep.DistinctDevicesDescription = LocalizationUtils.GetString(resourceManager, Strings.DeviceDistinctDevicesDesc3);
            }
            // Kept in fields rather than pushed into the step now, because _MoveToSelectFileStep
            // copies them into the step configuration on every entry.
            _openFileDialogDesc = LocalizationUtils.GetString(resourceManager, Strings.OpenFileDialogDesc);
            _openFileDialogTitle = LocalizationUtils.GetString(resourceManager, Strings.OpenFileDialogTitle);
            _selectFileStep.HeaderText = LocalizationUtils.GetString( resourceManager, Strings.SelectFileStepHeaderText);
            _selectFileStep.LinkText = LocalizationUtils.GetString( resourceManager, Strings.SelectFileStepLinkText);
            _selectFileStep.UniqueMembersCheckBoxText = LocalizationUtils.GetString(resourceManager, Strings.CheckBoxText);
        }

        /// <summary>
        /// Reports the three step names in wizard order.
        /// </summary>
        public override void GetStepNames(out string selectFileName, out string selectMembersName, out string summaryName) {
            selectFileName = _selectFileStep.StepName;
            selectMembersName = _selectMembersStep.StepName;
            summaryName = _summaryStep.StepName;
        }

        /// <summary>
        /// Steps are identified by StepName, not by reference, and current must not be null.
        /// </summary>
        public override bool IsFirstStep(IWizardStep current) {
            return (current.StepName == _selectFileStep.StepName);
        }

        /// <summary>
        /// Builds one member per row of the DeviceDataSet held under "newMembers" in the summary
        /// step's configuration, then adds it to the group. An empty table adds nothing. IsStorage
        /// is stored as its ToString text, for example "True".
        /// </summary>
        public override void Finish() {
            CustomGroup.Member member;

            DeviceDataSet ds = (DeviceDataSet)_summaryStep.StepConfiguration["newMembers"];
            DeviceDataSet.DevicesDataTable devices = ds.Devices;
            foreach (DeviceDataSet.DevicesRow currDevice in devices.Rows) {
                member = new CustomGroup.Member();
                member.SetAttribute("description", currDevice.DescriptionWiz);
                member.SetAttribute("deviceInfo", currDevice.DeviceInfoWiz);
                // Only distinct-device groups get a deviceInstanceId attribute; model groups get
                // every other attribute but that one.
                if (_group.Type == CustomGroup.GroupTypes.DistinctDevices)
                {
                    member.SetAttribute("deviceInstanceId", currDevice.DistinctID);
                }
                member.SetAttribute("deviceId", currDevice.HardwareID);
                member.SetAttribute("IsStorage", currDevice.IsStorage.ToString());
                member.SetAttribute("model", currDevice.ModelWiz);
                member.SetAttribute("notes", currDevice.Notes);
                member.SetAttribute("port", currDevice.PortWiz);
                member.SetAttribute("serialNumber", currDevice.SerialNumberWiz);
                member.SetAttribute("vendor", currDevice.VendorWiz);
                _group.AddMember(member);
            }
        }

        /// <summary>
        /// Maps the current step and the pressed button to the next step, returning null when no
        /// move applies, such as Back on the file step or a non-Next button before any step is
        /// shown. For example, start plus Next gives the file step with Next and Back off. Next
        /// then gives the members step with Next off and Back on. Next again gives the summary with
        /// both on, and leaving the summary returns to the members step with Next on.
        /// </summary>
        protected override IWizardStep GetNextStepCore(IWizardStep current, WizardButtons button) {
            // At the start, the current step will be null and the next button must be pressed.            
            if (current == null && button == WizardButtons.Next) {
                return _MoveToSelectFileStep( button ); 
            }

            if ( current != null )
            {
                if ( IsFirstStep( current ) )
                {
                    if ( WizardButtons.Next == button )
                    {
                        // A file step that refuses to be left stays current.
                        if ( !_selectFileStep.OnLeave( button ) )
                        {
                            return _selectFileStep;
                        }

                        return _MoveToSelectMembersStep( button, _selectFileStep, false );
                    }
                }
                else if ( current.StepName == _selectMembersStep.StepName )
                {
                    // Leave validation runs before the direction is checked, so a refusal blocks
                    // Back as well as Next.
                    if ( !_selectMembersStep.OnLeave( button ) )
                    {
                        return _selectMembersStep;
                    }

                    // Back returns to the file step without resetting it, so that step keeps its
                    // earlier state and Next stays enabled.
                    if ( WizardButtons.Back == button )
                    {
                        return _MoveToSelectFileStep( button );
                    }
                    else if ( WizardButtons.Next == button )
                    {
                        return _MoveToSummaryStep( button );
                    }
                }
                else if ( current.StepName == _summaryStep.StepName )
                {
                    if ( !_summaryStep.OnLeave( button ) )
                    {
                        return _summaryStep;
                    } 
                
                    // Any button accepted on the summary returns to the members step, this time
                    // with Next enabled, unlike the entry from the file step.
                    return _MoveToSelectMembersStep( button, _summaryStep, true );
                }
            }
        
            return null;
        }

        /// <summary>
        /// Resets the members step, gives it the group, the formatter and the configuration of the
        /// step being left, then enters it. Back is always enabled here, and Next follows
        /// nextEnabled.
        /// </summary>
        private IWizardStep _MoveToSelectMembersStep( WizardButtons button, IWizardStep current, bool nextEnabled )
        {
            _selectMembersStep.Reset();
            _selectMembersStep.Group = _group;
            _selectMembersStep.UIPolicy = _uiPolicy;
            _selectMembersStep.StepConfiguration = current.StepConfiguration;
            _selectMembersStep.OnEnter( button );
            OnButtonStateChanged( this, new ButtonStateChangedArgs( WizardButtons.Next, nextEnabled, true ) );
            OnButtonStateChanged( this, new ButtonStateChangedArgs( WizardButtons.Back, true, true ) );
            return _selectMembersStep;
        }

        /// <summary>
        /// Next marks a fresh entry, so the step is reset and Next is disabled. Coming Back from
        /// the members step keeps the step's state and leaves Next enabled. Back is disabled on
        /// this first step in both cases.
        /// </summary>
        private IWizardStep _MoveToSelectFileStep( WizardButtons button )
        {
            bool nextEnabled = true;
            if ( WizardButtons.Next == button )
            {
                nextEnabled = false;
                _selectFileStep.Reset();
            }
            Tracer.Info("Setting group is {0}", _group);
            _selectFileStep.Group = _group;
            _selectFileStep.PolicyManager = _policyManager;
            // The dialog strings and the extension go into the configuration under its lock before
            // OnEnter, so the step has them on entry.
            _selectFileStep.StepConfiguration.AcquireModificationLock();
            _selectFileStep.StepConfiguration["openFileDialogDescription"] = _openFileDialogDesc;
            _selectFileStep.StepConfiguration["openFileDialogTitle"] = _openFileDialogTitle;
            _selectFileStep.StepConfiguration["expectedExtension"] = "xml";
            _selectFileStep.StepConfiguration.ReleaseModificationLock();
            _selectFileStep.OnEnter( button );
            OnButtonStateChanged( this, new ButtonStateChangedArgs( WizardButtons.Next, nextEnabled, true ) );
            OnButtonStateChanged( this, new ButtonStateChangedArgs( WizardButtons.Back, false, true ) );
            return _selectFileStep;
        }

        /// <summary>
        /// Passes the members step's configuration on to the summary step without resetting it, and
        /// enables both buttons.
        /// </summary>
        private IWizardStep _MoveToSummaryStep( WizardButtons button )
        {
            _summaryStep.Group = _group;
            _summaryStep.StepConfiguration = _selectMembersStep.StepConfiguration;
            _summaryStep.OnEnter( button );
            OnButtonStateChanged( this, new ButtonStateChangedArgs( WizardButtons.Next, true, true ) );
            OnButtonStateChanged( this, new ButtonStateChangedArgs( WizardButtons.Back, true, true ) );
            return _summaryStep;
        }

        /// <summary>
        /// Resource keys looked up through LocalizationUtils, plus the manifest names of the two
        /// embedded group images.
        /// </summary>
        private abstract class Strings {
            public const string DeviceModelsGroupImagePath = 
                "Caltavex.UI.Common.Controls.SecurityPolicy.Images.WhiteListImages.DeviceModelsGroup.gif";
            public const string DistinctDevicesGroupImagePath =
                "Caltavex.UI.Common.Controls.SecurityPolicy.Images.WhiteListImages.DistinctDevicesGroup.gif";
            public const string CheckBoxText = "SHOW_EACH_DEVICE_ONLY_ONCE";
            public const string AddDeviceWizardFormTitle = "WIZARD_FORM_TITLE_DEVICE";
            public const string AddStorageWizardFormTitle = "AddDeviceWizardFormTitle";
            public const string SelectFileStepHeaderText = "READ_FROM_DEVICE_INFO_FILE";
            public const string SelectFileStepLinkText = "HOW_TO_CREATE_DEVICE_INFO_FILE";
            public const string OpenFileDialogDesc = "WIZARD_STEP1_AUDITOR_FILES_DESCRIPTION";
            public const string OpenFileDialogTitle = "WIZARD_STEP1_FILE_BROWSE_TITLE";
            public const string StorageDistinctDevicesDesc1 = "Wizard_Step1_StorageControl_DistinctDevices_Text";
            public const string StorageDeviceModelsDesc1 = "Wizard_Step1_StorageControl_DeviceModels_Text";
            public const string StorageDistinctDevicesDesc2 = "Wizard_Step2_StorageControl_DistinctDevices_Text";
            public const string StorageDeviceModelsDesc2 = "Wizard_Step2_StorageControl_DeviceModels_Text";
            public const string StorageDistinctDevicesDesc3 = "Wizard_Step3_StorageControl_DistinctDevices_Text";
            public const string StorageDeviceModelsDesc3 = "Wizard_Step3_StorageControl_DeviceModels_Text";
            public const string DeviceDistinctDevicesDesc1 = "Wizard_Step1_DeviceApproval_DistinctDevices_Text";
            public const string DeviceDeviceModelsDesc1 = "Wizard_Step1_DeviceApproval_DeviceModels_Text";
            public const string DeviceDistinctDevicesDesc2 = "Wizard_Step2_DeviceApproval_DistinctDevices_Text";
            public const string DeviceDeviceModelsDesc2 = "Wizard_Step2_DeviceApproval_DeviceModels_Text";
            public const string DeviceDistinctDevicesDesc3 = "Wizard_Step3_DeviceApproval_DistinctDevices_Text";
            public const string DeviceDeviceModelsDesc3 = "Wizard_Step3_DeviceApproval_DeviceModels_Text";
        }
    }
}
