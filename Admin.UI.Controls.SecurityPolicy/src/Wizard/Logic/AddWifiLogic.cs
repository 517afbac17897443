/*
 * Runs a three-step wizard that reads Wi-Fi network details from an XML info file, lets the user
 * pick networks, shows a summary, and then adds the picked networks to a custom group as members.
 * The constructor builds the steps and registers them in order. GetNextStepCore moves between
 * steps by comparing step names. Each _MoveTo helper passes on the configuration of the step being
 * left, enters the target step and sets Next and Back. Finish reads the rows the summary step
 * holds under "newMembers".
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps;
using Caltavex.Utils.Resources;
using Caltavex.Utils.UI.Wizard;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Logic {
    public class AddWifiLogic : BaseAddMembersLogic {
        /// <summary>
        /// A single icon serves every Wi-Fi group; it is loaded once in the static constructor and
        /// shared by all instances.
        /// </summary>
        private static readonly Image _wifiGroupImage;
        /// <summary>
        /// Filled by Localize and copied into the file step's configuration on each entry to that
        /// step.
        /// </summary>
        private string _openFileDialogDesc;
        private string _openFileDialogTitle;

        private SelectWifiFileStep _selectFileStep;
        private SelectWifiMembersStep _selectMembersStep;
        private WifiSummaryStep _summaryStep;
        private IPolicyManager _policyManager;
        /// <summary>
        /// Group that Finish adds the new members to. GroupName reads it, so it must be set first.
        /// </summary>
        private CustomGroup _group;
        private SecurityPolicyFormatter _uiPolicy;
        private string _title;
        private string _policyName;

        /// <summary>
        /// Loads the icon from this assembly's embedded resources. A failure becomes a
        /// TypeInitializationException on first use of the class.
        /// </summary>
        static AddWifiLogic()
        {
            Stream wifiGroupResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(Strings.WifiGroupImagePath);
            _wifiGroupImage = Image.FromStream(wifiGroupResourceStream);
        }

        public AddWifiLogic()
        {
            _selectFileStep = new SelectWifiFileStep();
            _selectFileStep.UniqueMembersCheckBoxVisible = true;
            // Configuration writes happen only between acquiring and releasing its modification
            // lock.
            _selectFileStep.StepConfiguration.AcquireModificationLock();
            _selectFileStep.StepConfiguration["expectedExtension"] = "xml";
            _selectFileStep.StepConfiguration.ReleaseModificationLock();
            _selectMembersStep = new SelectWifiMembersStep();
            _summaryStep = new WifiSummaryStep();
            // The summary is the only step marked last, and the AddStep calls below fix the order:
            // file, members, summary.
            _summaryStep.IsLastStep = true;
            AddStep(_selectFileStep);
            AddStep(_selectMembersStep);
            AddStep(_summaryStep);
        }

        #region Properties
        /// <summary>
        /// Each setter here rejects null with ArgumentNullException. PolicyManager and PolicyName
        /// are write-only.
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
        /// Localize puts this name into the title, so set it before calling Localize.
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

        public override string GroupName {
            get { return _group.Name; }
        }

        public override Image GroupImage {
            get { return _wifiGroupImage; }
        }
        #endregion

        /// <summary>
        /// Fills the title and the file-step texts from resources. The dialog strings are only
        /// stored here; _MoveToSelectFileStep writes them into the step configuration.
        /// </summary>
        public override void Localize(ResourceManager resourceManager)
        {
            base.Localize(resourceManager);
            _title = LocalizationUtils.GetString(resourceManager, Strings.AddWifiWizardFormTitle, _policyName);
            _openFileDialogDesc = LocalizationUtils.GetString(resourceManager, Strings.OpenFileDialogDesc);
            _openFileDialogTitle = LocalizationUtils.GetString(resourceManager, Strings.OpenFileDialogTitle);
            _selectFileStep.HeaderText = LocalizationUtils.GetString(resourceManager, Strings.SelectFileStepHeaderText);
            _selectFileStep.LinkText = LocalizationUtils.GetString(resourceManager, Strings.SelectFileStepLinkText);
            _selectFileStep.UniqueMembersCheckBoxText = LocalizationUtils.GetString(resourceManager, Strings.CheckBoxText);
        }


        public override void GetStepNames(out string selectFileName, out string selectMembersName, out string summaryName) {
            selectFileName = _selectFileStep.StepName;
            selectMembersName = _selectMembersStep.StepName;
            summaryName = _summaryStep.StepName;
        }

        /// <summary>
        /// Matches on StepName, and current must not be null.
        /// </summary>
        public override bool IsFirstStep(IWizardStep current) {
            return (current.StepName == _selectFileStep.StepName);
        }

        /// <summary>
        /// Turns each row of the WifiNetworksDataSet under "newMembers" into a member with seven
        /// attributes and adds it to the group. No rows means no members are added.
        /// </summary>
        public override void Finish() {
            CustomGroup.Member member;
            
            WifiNetworksDataSet ds = (WifiNetworksDataSet)_summaryStep.StepConfiguration["newMembers"];
            WifiNetworksDataSet.WifiNetworksDataTable networks = ds.WifiNetworks;
            foreach (WifiNetworksDataSet.WifiNetworksRow currWifiNetwork in networks.Rows) {
                member = new CustomGroup.Member();
                member.SetAttribute("ssid", currWifiNetwork.SSID);
                member.SetAttribute("mac", currWifiNetwork.MAC);
                member.SetAttribute("auth", currWifiNetwork.AuthenticationType);
                member.SetAttribute("encrypt", currWifiNetwork.EncryptionType);
                member.SetAttribute("type", currWifiNetwork.WifiLinkType);
                member.SetAttribute("notes", currWifiNetwork.Notes);
                member.SetAttribute("port", currWifiNetwork.PortWiz);
                _group.AddMember(member);
            }
        }

        /// <summary>
        /// Returns the step to show after a button is pressed on current, or null when nothing
        /// applies, such as Back on the file step. For example, start plus Next shows the file step
        /// with Next and Back off. Next shows the members step with Next off. Next again shows the
        /// summary with both on, and leaving the summary returns to the members step with Next on.
        /// </summary>
        protected override IWizardStep GetNextStepCore(IWizardStep current, WizardButtons button) {
            // At the start, the current step will be null and the next button must be pressed.            
            if (current == null && button == WizardButtons.Next) {
                return _MoveToSelectFileStep(button); 
            }

            if ( current != null )
            {
                if ( IsFirstStep( current ) )
                {
                    if ( WizardButtons.Next == button )
                    {
                        // If the file step refuses to be left, it stays current.
                        if ( !_selectFileStep.OnLeave( button ) )
                        {
                            return _selectFileStep;
                        }

                        return _MoveToSelectMembersStep( button, _selectFileStep, false );
                    }
                }
                else if ( current.StepName == _selectMembersStep.StepName )
                {
                    // Leave validation runs first, so a refusal blocks both Back and Next.
                    if ( !_selectMembersStep.OnLeave( button ) )
                    {
                        return _selectMembersStep;
                    }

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
                
                    // Any button accepted on the summary returns to the members step with Next
                    // already enabled.
                    return _MoveToSelectMembersStep( button, _summaryStep, true );
                }
            }
        
            return null;
        }

        /// <summary>
        /// Resets the members step, gives it the group, the formatter and the previous step's
        /// configuration, then enters it. Back is turned on, and Next follows nextEnabled.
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
        /// Next, used for the initial entry, resets the step and disables Next. Back from the
        /// members step keeps the step's state with Next on. Back is off on this step in both
        /// cases.
        /// </summary>
        private IWizardStep _MoveToSelectFileStep( WizardButtons button )
        {
            bool nextEnabled = true;
            if ( WizardButtons.Next == button )
            {
                nextEnabled = false;
                _selectFileStep.Reset();
            }

            _selectFileStep.Group = _group;
            _selectFileStep.PolicyManager = _policyManager;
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
        /// Hands the members step's configuration to the summary step without resetting it, and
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
        /// Resource keys for the localized texts, plus the manifest name of the embedded group
        /// icon.
        /// </summary>
        private abstract class Strings {
            public const string WifiGroupImagePath = "Caltavex.UI.Common.Controls.SecurityPolicy.Images.WhiteListImages.WifiGroup.gif";
            public const string CheckBoxText = "SHOW_EACH_WIFI_NETWORK_ONLY_ONCE";
            public const string AddWifiWizardFormTitle = "WIZARD_FORM_TITLE_WIFI";
            public const string SelectFileStepHeaderText = "READ_FROM_WIFI_INFO_FILE";
            public const string SelectFileStepLinkText = "HOW_TO_CREATE_DEVICE_INFO_FILE";
            public const string OpenFileDialogDesc = "WIZARD_STEP1_AUDITOR_FILES_DESCRIPTION";
            public const string OpenFileDialogTitle = "WIZARD_STEP1_FILE_BROWSE_TITLE";
        }
    }
}
