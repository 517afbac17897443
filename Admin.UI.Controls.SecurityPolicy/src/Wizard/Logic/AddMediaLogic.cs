/*
 * Runs a three-step wizard that adds media members to a custom group: pick a device-info XML file,
 * choose members, then review a summary. The caller sets Group, UIPolicy, PolicyManager and
 * PolicyName, and then calls Localize before navigating, because the title and the file-dialog
 * strings are built from those values. GetNextStepCore picks the target step from the current
 * step's name and the pressed button. Each _MoveTo helper prepares that step, hands it the
 * previous step's StepConfiguration, calls OnEnter and raises button-state events. Finish reads
 * the "newMembers" data set from the summary step's configuration and adds one group member per
 * row.
 */
using System;
using System.Text;
using System.Resources;
using System.Drawing;
using System.IO;
using System.Reflection;

using Caltavex.Common.Policy;
using Caltavex.Utils.Resources;
using Caltavex.Utils.UI.Wizard;
using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Logic	{
	/// <summary>
	/// Clas that implements IAddMembersLogic
	/// </summary>
	public class AddMediaLogic: BaseAddMembersLogic {
		#region Strings
		/// <summary>
		/// Every entry except GroupImagePath is a resource key for LocalizationUtils;
		/// GroupImagePath is a manifest resource name and must match the embedded image's full name
		/// exactly.
		/// </summary>
		private abstract class Strings	{
			public const string GroupImagePath					= "Caltavex.UI.Common.Controls.SecurityPolicy.Images.WhiteListImages.MediaGroup.gif";
			public const string AddMediaWizardFormTitle			= "AddMediaWizardFormTitle";
			public const string SelectFileStepHeaderText		= "MEDIA_READ_FROM_DEVICE_INFO_FILE";
			public const string SelectFileStepLinkText			= "MEDIA_HOW_TO_CREATE_DEVICE_INFO_FILE";
			public const string OpenFileDialogDesc				= "WIZARD_STEP1_MEDIA_FILES_DESCRIPTION";
			public const string OpenFileDialogTitle				= "WIZARD_STEP1_MEDIA_FILE_BROWSE_TITLE";
		}
		#endregion

		#region Members
		private string							_openFileDialogDesc;
		private string							_openFileDialogTitle;

		private SelectMediaFileStep				_selectFileStep;
		private SelectMediaMembersStep			_selectMembersStep;
		private MediaSummaryStep				_summaryStep;
		
		/// <summary>
		/// Static, so the group image is loaded once and shared by every AddMediaLogic instance.
		/// </summary>
		private static readonly Image			_groupImage;
		
		private IPolicyManager					_policyManager;
		private CustomGroup						_group;
		private SecurityPolicyFormatter			_uiPolicy;
		private string							_title;
		private string							_policyName;
		#endregion

		#region Constructors
		static AddMediaLogic() {
			// The stream is left open on purpose, because GDI+ needs the source stream to stay
			// open for the whole life of an Image made by FromStream.
			Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(Strings.GroupImagePath);
			_groupImage = Image.FromStream(s);
		}

		/// <summary>
		/// Creates the three steps and registers them with AddStep in wizard order: file, members,
		/// summary.
		/// </summary>
		public AddMediaLogic() {
			this._selectFileStep							= new SelectMediaFileStep();
			this._selectFileStep.UniqueMembersCheckBoxVisible	= false;

			// Writes to StepConfiguration are wrapped in the acquire/release lock pair.
			// _MoveToSelectFileStep sets the same "xml" extension again each time the file step is
			// entered.
			this._selectFileStep.StepConfiguration.AcquireModificationLock();
			this._selectFileStep.StepConfiguration["expectedExtension"] = "xml";
			this._selectFileStep.StepConfiguration.ReleaseModificationLock();

			this._selectMembersStep							= new SelectMediaMembersStep();
			this._summaryStep								= new MediaSummaryStep();
			// Marks the summary as the final step of the wizard.
			this._summaryStep.IsLastStep					= true;

			this.AddStep(this._selectFileStep);
			this.AddStep(this._selectMembersStep);
			this.AddStep(this._summaryStep);
		}
		#endregion

		#region Properties
		/// <summary>
		/// The Group, UIPolicy, PolicyManager and PolicyName setters reject null with
		/// ArgumentNullException. The getters return null until a value has been set.
		/// </summary>
		public override SecurityPolicyFormatter UIPolicy {
			get {
				return _uiPolicy;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				_uiPolicy = value;
			}
		}


		public override CustomGroup Group {
			get {
				return _group;
			}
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


		public override string PolicyName {
			set {
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				_policyName = value;
			}
		}


		public override string Title {
			get {
				return _title;
			}
		}


		/// <summary>
		/// Reads _group directly, so it throws NullReferenceException if Group has not been set.
		/// </summary>
		public override string GroupName {
			get {
				return _group.Name;
			}
		}


		public override Image GroupImage {
			get {
				return _groupImage;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// _policyName is passed as the format argument for the title, so PolicyName must be set
		/// first. The dialog strings are only cached here and reach the file step in
		/// _MoveToSelectFileStep, so Localize must run before the first navigation.
		/// </summary>
		public override void Localize(ResourceManager resourceManager) {
			base.Localize(resourceManager);
			this._title						= LocalizationUtils.GetString(resourceManager, Strings.AddMediaWizardFormTitle, this._policyName);
			this._openFileDialogDesc		= LocalizationUtils.GetString(resourceManager, Strings.OpenFileDialogDesc);
			this._openFileDialogTitle		= LocalizationUtils.GetString(resourceManager, Strings.OpenFileDialogTitle);
			this._selectFileStep.HeaderText	= LocalizationUtils.GetString(resourceManager, Strings.SelectFileStepHeaderText);
			this._selectFileStep.LinkText	= LocalizationUtils.GetString(resourceManager, Strings.SelectFileStepLinkText);
		}

		public override void GetStepNames(out string selectFileName, out string selectMembersName, out string summaryName) {
			selectFileName						= this._selectFileStep.StepName;
			selectMembersName					= this._selectMembersStep.StepName;
			summaryName							= this._summaryStep.StepName;
		}

		/// <summary>
		/// Compares steps by StepName, not by reference, so any step carrying the file step's name
		/// counts as first.
		/// </summary>
		public override bool IsFirstStep(IWizardStep current) {
			return current.StepName == this._selectFileStep.StepName;
		}


		/// <summary>
		/// The cast throws if "newMembers" is missing or is not a MediaDataSet. Each row becomes a
		/// new member with seven attributes; ScanTime is stored under "time" and MediumType under
		/// "type". The Group must already be set.
		/// </summary>
		public override void Finish() {
			CustomGroup.Member member;
			MediaDataSet newMembers				= (MediaDataSet)this._summaryStep.StepConfiguration["newMembers"];
			MediaDataSet.MediaDataTable media	= newMembers.Media;
			foreach (MediaDataSet.MediaRow row in media.Rows) {
				member = new CustomGroup.Member();
				member.SetAttribute("notes"				, row.Notes				);
				member.SetAttribute("longFingerprint"	, row.LongFingerprint	);
				member.SetAttribute("shortFingerprint"	, row.ShortFingerprint	);
				member.SetAttribute("volumeName"		, row.VolumeName		);
				member.SetAttribute("size"				, row.Size				);
				member.SetAttribute("time"				, row.ScanTime			);
				member.SetAttribute("type"				, row.MediumType		);
				_group.AddMember(member);
			}

		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Returns the next step to be moved to
		/// </summary>
		/// <param name="current">Current step</param>
		/// <param name="button">Button pressed</param>
		/// <returns>Next step, or null if there is no next step</returns>
		protected override IWizardStep GetNextStepCore(IWizardStep current, WizardButtons button) {

			// A null current step together with Next means the wizard is starting. A null step
			// with any other button falls through and returns null.
			if ((current == null) && (WizardButtons.Next == button)) {
				// if we are setting the first step, choose file step.
				return this._MoveToSelectFileStep(button);
			}

			// if we are moving from a step (not setting first step)..
			if (current != null) {
				// from select file step
				if (this.IsFirstStep(current))	{
					// if we are moving forward
					if (WizardButtons.Next == button) {
						// if we want validation from this step (and there was no validation) -- return the step itself
						if (!this._selectFileStep.OnLeave(button)) {
							// If OnLeave reports failure, the same step is returned and the user
							// stays on it. Back on the file step matches no branch and ends at
							// null.
							return this._selectFileStep;
						}
						// if the step validated -- move to select members step
						return this._MoveToSelectMembersStep(button, this._selectFileStep, false);
					}
				}
				else if (current.StepName == this._selectMembersStep.StepName) {
					// if we want validation from this step (and there was no validation) -- return the step itself
					if (!this._selectMembersStep.OnLeave(button)) {
						return this._selectMembersStep;
					}

					// These checks run only after OnLeave succeeds. Back returns to the file step
					// without resetting it, Next goes to the summary, and any other button returns
					// null.
					if (WizardButtons.Back == button) {
						return this._MoveToSelectFileStep(button);
					}
					else if (WizardButtons.Next == button) {
						return this._MoveToSummaryStep(button);
					}
				}
				else if (current.StepName == this._summaryStep.StepName)	{
					// if we want validation from this step (and there was no validation) -- return the step itself
					if (!this._summaryStep.OnLeave(button)) {
						return this._summaryStep;
					}
					// Any button that passes OnLeave on the summary goes back to member selection,
					// with Next enabled because members were already chosen.
					return this._MoveToSelectMembersStep(button, this._summaryStep, true);
				}
			}

			// otherwise -- no next step
			return null;
		}


		/// <summary>
		/// Reset runs before Group, UIPolicy and the configuration are assigned, so the step
		/// receives fresh values after clearing. OnEnter comes last, so the step sees all of them.
		/// Next is enabled only when nextEnabled is set: false when coming from the file step, true
		/// when coming back from the summary. Back is always enabled here.
		/// </summary>
		private IWizardStep _MoveToSelectMembersStep(WizardButtons button, IWizardStep current, bool nextEnabled) {
			this._selectMembersStep.Reset();
			this._selectMembersStep.Group			= this._group;
			this._selectMembersStep.UIPolicy		= this._uiPolicy;
			this._selectMembersStep.StepConfiguration = current.StepConfiguration;
			this._selectMembersStep.OnEnter(button);
			base.OnButtonStateChanged(this, new ButtonStateChangedArgs(WizardButtons.Next, nextEnabled, true));
			base.OnButtonStateChanged(this, new ButtonStateChangedArgs(WizardButtons.Back, true, true));
			return this._selectMembersStep;
		}


		/// <summary>
		/// Entering with Next (a fresh start) resets the step and disables Next until a file is
		/// picked. Entering with Back, from member selection, keeps the step's state and enables
		/// Next. Back is always disabled because this is the first step.
		/// </summary>
		private IWizardStep _MoveToSelectFileStep(WizardButtons button) {
			bool nextEnabled = true;
			if (WizardButtons.Next == button) {
				nextEnabled = false;
				this._selectFileStep.Reset();
			}
			this._selectFileStep.Group					= this._group;
			this._selectFileStep.PolicyManager			= this._policyManager;
			this._selectFileStep.StepConfiguration.AcquireModificationLock();
			this._selectFileStep.StepConfiguration["openFileDialogDescription"]	= this._openFileDialogDesc;
			this._selectFileStep.StepConfiguration["openFileDialogTitle"]		= this._openFileDialogTitle;
			this._selectFileStep.StepConfiguration["expectedExtension"]			= "xml";
			this._selectFileStep.StepConfiguration.ReleaseModificationLock();
			this._selectFileStep.OnEnter(button);
			base.OnButtonStateChanged(this, new ButtonStateChangedArgs(WizardButtons.Next, nextEnabled, true));
			base.OnButtonStateChanged(this, new ButtonStateChangedArgs(WizardButtons.Back, false, true));
			return this._selectFileStep;
		}


		/// <summary>
		/// The summary receives the member step's configuration, and Finish later reads
		/// "newMembers" from it. Both Next and Back are enabled.
		/// </summary>
		private IWizardStep _MoveToSummaryStep(WizardButtons button) {
			this._summaryStep.StepConfiguration = this._selectMembersStep.StepConfiguration;
			this._summaryStep.OnEnter(button);
			base.OnButtonStateChanged(this, new ButtonStateChangedArgs(WizardButtons.Next, true, true));
			base.OnButtonStateChanged(this, new ButtonStateChangedArgs(WizardButtons.Back, true, true));
			return this._summaryStep;
		}
		#endregion
	}
}
