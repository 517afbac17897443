/*
 * Turns an event's policy data into one text summary for domain updater plugins. The constructor
 * stores the tracer, client manager and feature, and loads a localized revision separator once for
 * all later concatenations. GetEffectivePolicies_ and GetMachinePolicies_ differ only in which
 * event attribute they pass to GetPolicies_, whose dictionary ConcatenatePolicies_ then joins into
 * text. GetPolicies_ either builds a single entry from discrete event attributes or parses the
 * attribute body through PoliciesManager. Process does nothing here, so a derived plugin must
 * override it to do work.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;

using Caltavex.Utils;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Exceptions;
using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;

namespace Caltavex.Backend.Server.Events.DomainUpdaterPlugins
{
	/// <summary>
	/// Base domain updater
	/// </summary>
	public class BaseDomainUpdaterPlugin : IDomainUpdaterPlugin
	{
		#region Private Members

		/// <summary>
		/// OldUpdatePolicyVersion value
		/// </summary>
		private const string OLD_UPDATE_POLICY_VERSION = "3.3";

		/// <summary>
		/// PolicyDelimiter value
		/// </summary>
		private const string POLICY_DELIMITER = ", ";

		/// <summary>
		/// Possible resource strings
		/// </summary>
		private enum Strings
		{
			/// <summary>
			/// RevisionSeparator string
			/// </summary>
			RevisionSeparator
		}

		/// <summary>
		/// MaxPolicyNameLength value
		/// </summary>
		private const int MAX_POLICY_NAME_LENGTH = 255;

		/// <summary>
		/// Revision separator
		/// </summary>
		private readonly string revSeparator_;

		#endregion

		#region Protected Members

		/// <summary>
		/// tracer
		/// </summary>
		protected Tracer tracer_;

		/// <summary>
		/// Client manager
		/// </summary>
		protected IClientManager clientManager_;

		/// <summary>
		/// feature
		/// </summary>
		private readonly ApplicationFeatures feature_;

		#endregion

		#region Construction / Destruction

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="tracer"></param>
		/// <param name="clientManager"></param>
		/// <param name="feature"></param>
		public BaseDomainUpdaterPlugin( Tracer tracer, IClientManager clientManager, ApplicationFeatures feature )
		{
			tracer_			= tracer;
			clientManager_	= clientManager;
			feature_		= feature;
			// The resource base name is the executing assembly's name followed by ".Strings",
			// taken from the nested enum's type name.
			ResourceManager res = LocalizationUtils.OpenResource( Assembly.GetExecutingAssembly().GetName().Name + "." + typeof( Strings ).Name );
			revSeparator_ = LocalizationUtils.GetString<Strings>( res, Strings.RevisionSeparator );
		} 

		#endregion

		#region Methods

		/// <summary>
		/// Update domain
		/// </summary>
		/// <param name="evt"></param>
		/// <param name="clientInfo"></param>
		public virtual void Process( Event evt,  ref ClientInformation clientInfo )
		{

		}

		/// <summary>
		/// Gets effective policies
		/// </summary>
		/// <param name="evt"></param>
		/// <param name="version"></param>
		/// <param name="policyType"></param>
		/// <returns></returns>
		protected string GetEffectivePolicies_( Event evt, string version, out PolicyTypes policyType )
		{
			// A null result means the event lacks the EffectivePolicies attribute (outside the
			// version "3.3" endpoint path), and an empty string means no policies were found for
			// the feature.
			Dictionary<string, PoliciesManager.PolicyInformation> policies3 = GetPolicies_( evt, version, Event.Attributes.EffectivePolicies, out policyType );
			return ConcatenatePolicies_( policies3 );
		}

		/// <summary>
		/// Gets machine policies
		/// </summary>
		/// <param name="evt"></param>
		/// <param name="version"></param>
		/// <param name="policyType"></param>
		/// <returns></returns>
		protected string GetMachinePolicies_( Event evt, string version, out PolicyTypes policyType )
		{
			// Works like GetEffectivePolicies_ but reads the MachinePolicies attribute, so
			// policyType describes the machine policies.
			Dictionary<string, PoliciesManager.PolicyInformation> policies = GetPolicies_( evt, version, Event.Attributes.MachinePolicies, out policyType );
			return ConcatenatePolicies_( policies );
		}

	    /// <summary>
        /// Gets policies
        /// </summary>
        /// <param name="evt"></param>
        /// <param name="version"></param>
        /// <param name="attribute"></param>
        /// <param name="policyType"></param>
        /// <returns></returns>
        protected Dictionary<string, PoliciesManager.PolicyInformation> GetPolicies_(Event evt, string version,
                                                                                     string attribute,
                                                                                     out PolicyTypes policyType)
        {
            // Maps this plugin's ApplicationFeatures value to the security feature key, which
            // PoliciesManager uses to filter policies.
            string securityFeature = SecurityFeatures.GetSecurityFeature(feature_);

            return GetPolicies_(evt, version, securityFeature, attribute, out policyType);
        }

	    /// <summary>
	    /// Gets policies
	    /// </summary>
	    /// <param name="evt"></param>
	    /// <param name="version"></param>
	    /// <param name="securityFeature"></param>
	    /// <param name="attribute"></param>
	    /// <param name="policyType"></param>
	    /// <returns></returns>
	    protected Dictionary<string, PoliciesManager.PolicyInformation> GetPolicies_(Event evt, string version,
	                                                                                 string securityFeature,
	                                                                                 string attribute,
	                                                                                 out PolicyTypes policyType)
	    {
	        Dictionary<string, PoliciesManager.PolicyInformation> policies = new Dictionary<string, PoliciesManager.PolicyInformation>();
	        // The per-attribute path is taken only when both conditions hold. A non-endpoint
	        // plugin reporting version "3.3" still goes to the PoliciesManager branch.
	        if (version == OLD_UPDATE_POLICY_VERSION && feature_ == ApplicationFeatures.Endpoint)
	        {
	            uint policyRevision;
	            // A missing or non-numeric revision becomes 0 rather than failing the update.
	            if (!uint.TryParse(evt[Event.Attributes.PolicyRevision], out policyRevision))
	            {
	                policyRevision = 0;
	            }
                                        
	            // Enum.Parse throws if the PolicyType attribute is not a PolicyTypes name, so this
	            // path needs that attribute to be valid.
	            policyType = (PolicyTypes)Enum.Parse(typeof(PolicyTypes), evt[Event.Attributes.PolicyType]);
	            PoliciesManager.PolicyInformation policyInformation = new PoliciesManager.PolicyInformation();
	            // Multiple names joined by the event's multivalue delimiter become one
	            // comma-separated name, limited by MAX_POLICY_NAME_LENGTH, and used as a single
	            // dictionary key.
	            policyInformation.Name             = TextUtils.TrimText(evt[Event.Attributes.PolicyName].Replace(Event.MultivalueDelimiter, POLICY_DELIMITER), MAX_POLICY_NAME_LENGTH);                 
	            policyInformation.Revision         = policyRevision;
	            policyInformation.PolicyType       = policyType;
	            // This path always yields exactly one entry.
	            policies.Add(policyInformation.Name, policyInformation);			
	        }
	        else
	        {
	            // The out parameter is set before the early return so the null path still reports
	            // PolicyTypes.None.
	            policyType = PolicyTypes.None;				
	            if (!evt.Contains(attribute))
	            {
	                return null;
	            }
	            // Both the policies and their type are taken from the same parsed attribute body
	            // for the same security feature.
	            PoliciesManager policiesManager = new PoliciesManager(evt[attribute]);
	            policies = policiesManager.GetPoliciesByBody(securityFeature);
	            policyType = policiesManager.GetPolicyType(securityFeature);
	        }
	        return policies;
	    }

        /// <summary>
        /// Concatenate policies
        /// </summary>
        /// <param name="policies"></param>
        /// <returns></returns>
        protected string ConcatenatePolicies_(Dictionary<string, PoliciesManager.PolicyInformation> policies)
        {
            // Null is passed through so callers can tell an absent attribute from an empty policy
            // set.
            if (policies == null)
            {
                return null;
            }

            if (policies.Count == 0)
            {
                return String.Empty;
            }

            StringBuilder sbPolicies = new StringBuilder(500);
            foreach (KeyValuePair<string, PoliciesManager.PolicyInformation> pair in policies)
            {
                // Each entry becomes key, separator, revision, delimiter. If the separator were
                // ":", entries A with revision 2 and B with revision 5 would give "A:2, B:5, ", in
                // dictionary enumeration order.
                sbPolicies.AppendFormat("{0}{1}{2}{3}", pair.Key, revSeparator_, pair.Value.Revision, POLICY_DELIMITER);
            }

            // Drops the trailing ", " added after the last entry, turning "A:2, B:5, " into "A:2,
            // B:5". This relies on the earlier Count check, which guarantees at least one
            // delimiter was appended.
            return sbPolicies.ToString(0, sbPolicies.Length - POLICY_DELIMITER.Length);
        }

        #endregion
	}
}
