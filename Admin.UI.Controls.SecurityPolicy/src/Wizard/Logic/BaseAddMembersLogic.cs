/*
 * Base class for add-members wizard logic. Every IAddMembersLogic and wizard member except Tracer
 * is virtual and throws NotImplementedException, so a subclass must override each one it uses;
 * AddMediaLogic overrides them all. Tracer holds the one piece of shared state: a tracer created
 * per runtime type and passed on to every registered step when replaced.
 */
using System;
using System.Resources;
using System.Drawing;

using Caltavex.Common.Policy;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.UI.Wizard;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Logic	{
	/// <summary>
	/// Clas that implements IAddMembersLogic
	/// </summary>
	public class BaseAddMembersLogic: AbstractWizardLogic, IAddMembersLogic {
		#region Members
		private Tracer		tracer_;
		#endregion

		#region Constructors
		public BaseAddMembersLogic() {
			// GetType() returns the runtime type, so an AddMediaLogic instance gets a tracer keyed
			// to AddMediaLogic rather than to this base class.
			this.tracer_ = TracerFactory.GetTracer(GetType());
		}
		#endregion

		public virtual Image GroupImage {
			get {
				throw new NotImplementedException("The method or operation is not implemented.");
			}
		}

		public virtual string PolicyName {
			set {
				throw new NotImplementedException("The method or operation is not implemented.");
			}
		}

		public virtual CustomGroup Group {
			get {
				throw new NotImplementedException("The method or operation is not implemented.");
			}
			set {
				throw new NotImplementedException("The method or operation is not implemented.");
			}
		}

		public virtual SecurityPolicyFormatter UIPolicy {
			get {
				throw new NotImplementedException("The method or operation is not implemented.");
			}
			set {
				throw new NotImplementedException("The method or operation is not implemented.");
			}
		}

		public virtual IPolicyManager PolicyManager {
			set {
				throw new NotImplementedException("The method or operation is not implemented.");
			}
		}

		public virtual string Title {
			get {
				throw new NotImplementedException("The method or operation is not implemented.");
			}
		}

		public virtual string GroupName {
			get {
				throw new NotImplementedException("The method or operation is not implemented.");
			}
		}


		public virtual void GetStepNames(out string selectFileName, out string selectMembersName, out string summaryName) {
			throw new NotImplementedException("The method or operation is not implemented.");
		}

		public virtual void Finish() {
			throw new NotImplementedException("The method or operation is not implemented.");
		}

		#region IAddMembersLogic Members
		public Tracer Tracer {
			get {
				return tracer_;
			}

			// Rejects null, then copies the new tracer to each step in _steps. The foreach cast
			// throws InvalidCastException if any registered step does not implement
			// Steps.IAddMembersStep.
			set {
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				tracer_ = value;
				foreach (Steps.IAddMembersStep step in this._steps) {
					step.Tracer = value;
				}
			}
		}
		#endregion


		#region IWizardLogic Members
		/// <summary>
		/// Must be overridden; AddMediaLogic identifies the first step by comparing step names.
		/// </summary>
		public override bool IsFirstStep(IWizardStep current) {
			throw new NotImplementedException("The method or operation is not implemented.");
		}

		/// <summary>
		/// Must be overridden with the routing that picks the next step from the current step and
		/// the pressed button.
		/// </summary>
		protected override IWizardStep GetNextStepCore(IWizardStep current, WizardButtons button) {
			throw new NotImplementedException("The method or operation is not implemented.");
		}
		#endregion

	}
}
