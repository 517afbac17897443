/*
 * Merges the settings policies held in the policy repository into one settings body and writes it
 * into the service configuration, registering any server certificates the body lists. The
 * constructor runs a first merge at once, so a failure there propagates out of construction.
 * ProcessPolicies repeats the merge, logs any failure and reports it as false. Every merge takes
 * the global settings policy as the base and applies the other policies on top, and
 * HandleDefinitionsDispatcherUrls reuses the same static steps on a list the caller supplies. The
 * nested comparers compare values by their string, boolean, integer or time span form.
 */
namespace Caltavex.Backend.Agent.Controller.Policy.Connectors
{
    public class SettingsPolicyConnector : IPolicyConnector 
	{
        /// <summary>
        /// Compares values by their Convert.ToString form, so 5 and "5" are equal and also hash
        /// alike.
        /// </summary>
        private class StringEqualityComparer : System.Collections.Generic.IEqualityComparer<object>
        {
            #region IEqualityComparer<object> Members

            bool System.Collections.Generic.IEqualityComparer<object>.Equals(object x, object y)
            {
                return (string.Compare(System.Convert.ToString(x), System.Convert.ToString(y)) == 0);
            }

            public int GetHashCode(object obj)
            {
                return System.Convert.ToString(obj).GetHashCode();
            }

            #endregion
        }
        /// <summary>
        /// Two values are equal when they convert to the same boolean, so true and "True" match. A
        /// value that Convert.ToBoolean cannot read throws.
        /// </summary>
        private class BooleanEqualityComparer : System.Collections.Generic.IEqualityComparer<object> 
        { 
            #region IEqualityComparer<object> Members

            bool System.Collections.Generic.IEqualityComparer<object>.Equals(object x, object y)
            {
                return System.Convert.ToBoolean(x) == System.Convert.ToBoolean(y);
            }

            public int GetHashCode(object obj)
            {
                return System.Convert.ToBoolean(obj).GetHashCode();
            }

            #endregion
        }

        /// <summary>
        /// Compares values as 64-bit integers, so 7, 7L and "7" are all equal.
        /// </summary>
        private class IntegerEqualityComparer : System.Collections.Generic.IEqualityComparer<object> 
        {
            #region IEqualityComparer<object> Members

            bool System.Collections.Generic.IEqualityComparer<object>.Equals(object x, object y)
            {
                return System.Convert.ToInt64(x) == System.Convert.ToInt64(y);
            }

            public int GetHashCode(object obj)
            {
                return System.Convert.ToInt64(obj).GetHashCode();
            }

            #endregion
        }

        /// <summary>
        /// Both values must be boxed TimeSpan values; anything else fails the cast.
        /// </summary>
        private class TimeSpanEqualityComparer : System.Collections.Generic.IEqualityComparer<object> 
        {
            #region IEqualityComparer<object> Members

            bool System.Collections.Generic.IEqualityComparer<object>.Equals(object x, object y)
            {
                return System.TimeSpan.Compare((System.TimeSpan)x, (System.TimeSpan)y) == 0;
            }

            public int GetHashCode(object obj)
            {
                return ((System.TimeSpan)obj).GetHashCode();
            }

            #endregion
        }

        private class TrayIconVisibilityEqualityComparer : System.Collections.Generic.IEqualityComparer<object>
        {
            #region IEqualityComparer<object> Members

            bool System.Collections.Generic.IEqualityComparer<object>.Equals(object x, object y)
            {
                return object.Equals(x, y);
            }

            /// <summary>
            /// Every object gets the same hash, so a hashed lookup falls through to Equals, which
            /// compares the values with object.Equals.
            /// </summary>
            public int GetHashCode(object obj)
            {
                return typeof(Caltavex.Common.Policy.SettingsPolicyProperties.TrayIconVisibility).GetHashCode();
            }

            #endregion
        }

        Caltavex.Utils.Config.IConfiguration serviceConfig_;
        Caltavex.Utils.Trace.Tracer tracer_;

        Caltavex.Common.Agent.Interfaces.IReadOnlyPolicyDataSource policyRepository_;

        public SettingsPolicyConnector(Caltavex.Common.Agent.Interfaces.IReadOnlyPolicyDataSource policyRepository, Caltavex.Utils.Config.IConfiguration serviceConfig, Caltavex.Utils.Trace.Tracer tracer)
		{
            this.policyRepository_ = policyRepository;
            this.serviceConfig_ = serviceConfig;
            this.tracer_ = tracer;

            tracer_.Info("SettingsPolicyConnector initialized");

            // The first merge runs during construction with no catch, so missing machine policies
            // or a missing global policy make the constructor throw.
            ProcessPolicies_();
		}

        /// <summary>
        /// Does the same work as the constructor's merge, but any exception is logged and returned
        /// as false instead of being thrown.
        /// </summary>
        public bool ProcessPolicies()
        {
            try
            {
                ProcessPolicies_();
            }
            catch (System.Exception e)
            {
                tracer_.Error(e);
                return false;
            }

            return true;
        }

		/// <summary>
		/// Sends a new notification to policy connectors to process
		/// </summary>
        public void ProcessWMICommand(int command)
        {
            return;
		}

        /// <summary>
        /// Returs the data tunnel URLs of the Definitions Dispatcher the settings policies publish
        /// </summary>
        /// <param name="policies">The Definitions Dispatcher policies</param>
        /// <param name="tracer">A tracer object for error reporting</param>
        /// <returns>The data tunnel URLs or null if the policies couldn't be handled</returns>
        public static string HandleDefinitionsDispatcherUrls(System.Collections.Generic.IList<Caltavex.Common.Policy.DlpPolicy> policies, Caltavex.Utils.Trace.Tracer tracer)
        {
            // A null list returns null. Any failure below, such as a missing global policy, also
            // ends in null after it is logged.
            if (policies != null)
            {
                try
                {
                    // Only policies with a settings body are copied into a new list, so removing
                    // the global policy later leaves the caller's list unchanged.
                    System.Collections.Generic.List<Caltavex.Common.Policy.DlpPolicy> sPolicies = new System.Collections.Generic.List<Caltavex.Common.Policy.DlpPolicy>();
                    foreach(Caltavex.Common.Policy.DlpPolicy policy in policies)
                    {
                        if(policy.HasBody("$$$settings"))
                            sPolicies.Add(policy);
                    }

                    Caltavex.Common.Policy.DlpPolicy globalSettingsPolicy = RemoveGlobalPolicy_(sPolicies, tracer);
                    Caltavex.Common.Policy.Inspector.SettingsPolicyBody body = ProcessPolicies_(globalSettingsPolicy, sPolicies, tracer);

                    // The value is read under the enum name of the property, and a value that is
                    // not a string yields null through the as cast.
                    return body[Caltavex.Common.Policy.SettingsPolicyProperties.DataTunnelProperties.DefinitionsDispatcherWebServiceUrl.ToString()] as string;
                }
                catch (System.Exception e)
                {
                    tracer.Error(e);
                }
            }

            return null;
        }

        #region internal utilities

        private static void RegisterCertificates_(string certsConcat, string certsThumbsConcat, Caltavex.Utils.Trace.Tracer tracer)
        {
            // The exact marker Not_Applicable means that there are no certificates to register.
            if (string.Compare(certsConcat, "Not_Applicable") == 0)
                return;

            tracer.Info("Registering server certificates");

            try
            {
                System.Collections.ArrayList certs = Caltavex.Utils.TextUtils.SplitByDelimiter(certsConcat, ";", 3, true);
                System.Collections.ArrayList thumbs = Caltavex.Utils.TextUtils.SplitByDelimiter(certsThumbsConcat, ";", 3, true);

                // Certificates and thumbprints are paired by index. Each pair is checked against
                // the Root store in its own try block, so one failing pair is logged and the
                // remaining pairs still run.
                for (int i = 0; i < certs.Count; i++)
                {
                    try
                    {
                        Caltavex.Utils.CertificateUtils.CheckCertificate(System.Security.Cryptography.X509Certificates.StoreName.Root,
                                                                       (string)certs[i],
                                                                       (string)thumbs[i],
                                                                       true);
                    }
                    catch (System.Exception ex)
                    {
                        tracer.Error(ex, "Failed to register a certificate: {0}", new object[] { (string)certs[i] });
                    }
                }
            }
            catch (System.Exception e)
            {
                // A failure outside a single pair, such as during splitting, ends registration
                // with a log entry and is not rethrown.
                tracer.Error(e, "An error occurred during certificate registration");
            }
        }

        #endregion 
        /// <summary>
        /// Processes policies
        /// </summary>
        private void ProcessPolicies_()
        {
            this.tracer_.Info("Process Policies()");

            System.Collections.Generic.IList<Caltavex.Common.Policy.DlpPolicy> policies = this.policyRepository_.GetPolicies(Caltavex.Common.Agent.Interfaces.StorageType.MACHINE, "$$$settings");
            // Machine policies are required. Without any, the method throws before it touches the
            // configuration.
            if (policies.Count == 0)
                throw new System.Exception("no machine settings policy available");

            // The global policy is removed from the machine list itself, so the fallback below
            // never merges it a second time.
            Caltavex.Common.Policy.DlpPolicy globalSettingsPolicy = RemoveGlobalPolicy_(policies, this.tracer_);
                
            System.Collections.Generic.IList<Caltavex.Common.Policy.DlpPolicy> uPolicies = this.policyRepository_.GetPolicies(Caltavex.Common.Agent.Interfaces.StorageType.USER, "$$$settings");
            // When any user policies exist, they replace the machine policies entirely instead of
            // adding to them. For example, with 2 user and 3 machine policies, only the 2 user
            // policies are merged over the global base.
            System.Collections.Generic.IList<Caltavex.Common.Policy.DlpPolicy> relevantPoliciesList = ((uPolicies.Count > 0) ? uPolicies : policies);

            Caltavex.Common.Policy.Inspector.SettingsPolicyBody body = ProcessPolicies_(globalSettingsPolicy, relevantPoliciesList, this.tracer_);

            // Both the item set and the full body text under globalPolicyBody are written between
            // acquiring and releasing the modification lock.
            this.serviceConfig_.AcquireModificationLock();
            this.serviceConfig_.AddAllItems(body.ToConfig());            
            this.serviceConfig_["globalPolicyBody"] = body.ToString();
            this.serviceConfig_.ReleaseModificationLock();
        }

        private static Caltavex.Common.Policy.DlpPolicy RemoveGlobalPolicy_(System.Collections.Generic.IList<Caltavex.Common.Policy.DlpPolicy> policies, Caltavex.Utils.Trace.Tracer tracer)
        {
           // Takes the first policy whose Id converts to the fixed global id, removes it from the
           // given list in place and returns it. A missing global policy throws, and so does an Id
           // that cannot convert to an unsigned number.
           Caltavex.Common.Policy.DlpPolicy globalSettingsPolicy = null;
            foreach (Caltavex.Common.Policy.DlpPolicy policy in policies)
            {
                if (System.Convert.ToUInt64(policy.Id) == 2147482647UL)
                {
                    globalSettingsPolicy = policy;
                    break;
                }
            }

            if (globalSettingsPolicy == null)
                throw new System.Exception("couldn't find the global settings policy");
            policies.Remove(globalSettingsPolicy);

            return globalSettingsPolicy;
        }

        private static Caltavex.Common.Policy.Inspector.SettingsPolicyBody ProcessPolicies_(Caltavex.Common.Policy.DlpPolicy globalSettingsPolicy, System.Collections.Generic.IList<Caltavex.Common.Policy.DlpPolicy> policies, Caltavex.Utils.Trace.Tracer tracer)
        {
            System.Collections.Generic.List<Caltavex.Common.Policy.DlpPolicy> policyListToProcess = new System.Collections.Generic.List<Caltavex.Common.Policy.DlpPolicy>(policies);
            
            // The copy is sorted from general to specific and merged in that order, so a more
            // specific policy overrides a more general one; the caller's list keeps its order.
            Caltavex.Common.Policy.DlpPolicyUtils.SortDlpPoliciesByDistanceFromGeneralToSpecific(policyListToProcess);
            // The settings body of the global policy is the base onto which the sorted list is
            // merged.
            Caltavex.Common.Policy.Inspector.SettingsPolicyBody globalSettings = (Caltavex.Common.Policy.Inspector.SettingsPolicyBody)globalSettingsPolicy.GetBody("$$$settings");
            Caltavex.Common.Policy.Inspector.SettingsPolicyBody body = Caltavex.Common.Policy.DlpPolicyUtils.MergeSettingsPolicies(globalSettings, policyListToProcess);

            // Certificate registration runs on every merge, including merges started by
            // HandleDefinitionsDispatcherUrls.
            if (body.HasItem("ServerCertificate"))
            {
                string certs = body["ServerCertificate"] as string;
                string thumbs = body["ServerCertificateThumbPrint"] as string;

                RegisterCertificates_(certs, thumbs, tracer);
            }

            return body;
        }
    }
}
