/*
 * Gives each member-adding wizard step a tracer created for its runtime type, which can be
 * replaced but never with null. Help topic and description default to empty strings that
 * subclasses may override.
 */
using System;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.SecurityPolicy.Utils;
using Caltavex.Utils.Trace;
using Caltavex.Utils.UI.Wizard;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps
{
    public class BaseAddMembersStep : BaseWizardStep, IAddMembersStep
    {
	    private Tracer tracer_;

	    public BaseAddMembersStep()
	    {
			tracer_ = TracerFactory.GetTracer(GetType());
		}
	
		public Tracer Tracer
		{
			get {return tracer_;}
			set
			{ 
				if (null == value)
				{
					throw new ArgumentNullException("value");
				}
				tracer_ = value;
			}
		}

		public virtual string HelpTopic {
			get {
				return string.Empty;
			}
		}

		public virtual string Description {
			get {
				return string.Empty;
			}
		}
	}
}
