/*
 * Processes batches of events for application resolution. Init resolves a tracer, a DB manager
 * factory and a policy data source from a shared dictionary, using keys named by attributes of the
 * init element. Process skips events from a server source or with a non-local scope, and turns
 * ApplicationResolver events into an ApplicationProperties record stored through the policy data
 * source. A failing event is logged as a warning and the batch goes on, so Process returns true
 * for any batch it can walk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Collections;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Crypto;
using Caltavex.Backend.Server.Policy;
using EventScope = Caltavex.Common.Events.Event.Scopes;

namespace Caltavex.Backend.Server.Events
{
    internal class ApplicationResolverEventDataProcessor : IListProcessor
    {
        #region Public Methods

        #region IListProcessor Members

        /// <summary>
        /// The attribute lookups pass true, so each key attribute is required. A key that is absent
        /// from the dictionary makes the indexer throw KeyNotFoundException. A present entry of the
        /// wrong type becomes null through the as casts and is rejected below, the tracer first.
        /// </summary>
        public void Init(XmlElement initElement, IDictionary<string, object> config)
        {
            string tracerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.TracerKey, true);
            string dbManagerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.DbManagerKey, true);
            string policyDataSourceKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.PolicyDataSourceKey, true);

            dbManagerFactory_ = config[dbManagerKey] as IDBManagerFactory;
            tracer_ = config[tracerKey] as Tracer;
            policyDataSource_ = config[policyDataSourceKey] as IPolicyDataSource;

            if (tracer_ == null)
            {
                //unchecked. all keys are hard-coded.
                throw new ArgumentException(string.Format("config[{0}] = null", tracerKey));
            }
            if (dbManagerFactory_ == null)
            {
                throw new ArgumentException(string.Format("config[{0}] = null", dbManagerKey));
            }
            if (policyDataSource_ == null)
            {
                throw new ArgumentException(string.Format("config[{0}] = null", policyDataSourceKey));
            }
        }

        public bool Process(IList elements, object info)
        {
            // A non-EventProcessingContext info throws InvalidCastException here, before the loop,
            // so it is not caught per event.
            EventProcessingContext ctx = (EventProcessingContext)info;

            int idx = -1;
            foreach (Event evt in elements)
            {
                // idx counts every element, skipped events included, so the warning gives the
                // event's position in the list.
                ++idx;

                try
                {
                    if (!ShouldProcess_(evt, ctx)) continue;

                    if (evt.Id == Event.Ids.ApplicationResolver)
                    {
                        ProcessIncidentData_(evt);
                    }
                    else if (evt.Id == Event.Ids.ApplicationResolverHit)
                    {
                        ProcessApplicationHit_();
                    }
                }
                catch (Exception e)
                {
                    tracer_.Warning(e, "Failed to process event {0}", idx);
                    tracer_.Debug(evt.ToString());
                }
            }

            return true;
        }

        /// <summary>
        /// Events whose context source is a ServerEventSource are always skipped; any others are
        /// processed only when their scope is LOCAL.
        /// </summary>
        private bool ShouldProcess_(Event eve, EventProcessingContext ctx)
        {
            if (ctx.Source is ServerEventSource)
            {
                return false;
            }

            return eve.Scope == EventScope.LOCAL;
        }

        private void ProcessApplicationHit_()
        {
            //will not call this anymore, as the ApplicationInformation is not saved under the Employee
            tracer_.Error("_ProcessApplicationHit - not used!");

            throw new Exception("_ProcessApplicationHit - not used!");
        }

        private void ProcessIncidentData_(Event eve)
        {
            try
            {
                // Field values come from the event's attribute indexer. The executable's full name
                // from exeProp keys the certificate and application records.
                ExeProperties exeProp = new ExeProperties(eve[Event.Attributes.ApplicationResolverFieldExeName]);
                CertificateProperties certProp = new CertificateProperties(exeProp.FullName);
                InstallerProperties instProp = new InstallerProperties();
                ApplicationProperties appProp = new ApplicationProperties(exeProp.FullName, tracer_);

                // Executeble section
                exeProp.Size = Int64.Parse(eve[Event.Attributes.ApplicationResolverFieldExeSize]);
                exeProp.CompanyName = eve[Event.Attributes.ApplicationResolverFieldExeCompanyName];
                exeProp.ProductVersion = eve[Event.Attributes.ApplicationResolverFieldExeVersion];
                exeProp.FileDescription = eve[Event.Attributes.ApplicationResolverFieldExeDescription];
                exeProp.InternalFileName = eve[Event.Attributes.ApplicationResolverFieldExeInternalName];
                exeProp.OriginalFileName = eve[Event.Attributes.ApplicationResolverFieldExeOriginalName];
                exeProp.ExecutableHash = eve[Event.Attributes.ApplicationResolverFieldExeHash];
                //SigneredApplication section
                certProp.IssuedBy = eve[Event.Attributes.ApplicationResolverFieldCertPublisher];
                certProp.IssuedTo = eve[Event.Attributes.ApplicationResolverFieldCertIssuedTo];
                // Installer section
                instProp.InstallerName = eve[Event.Attributes.ApplicationResolverFieldAppName];
                instProp.ProductName = eve[Event.Attributes.ApplicationResolverFieldAppProductName];
                instProp.ProductCode = eve[Event.Attributes.ApplicationResolverFieldAppProductCode];
                instProp.ProductVersion = eve[Event.Attributes.ApplicationResolverFieldAppVersion];
                instProp.Manufacturer = eve[Event.Attributes.ApplicationResolverFieldAppManufacturer];
                instProp.ContactInformation = eve[Event.Attributes.ApplicationResolverFieldAppContact];
                instProp.PublisherWebsite = eve[Event.Attributes.ApplicationResolverFieldAppWebSite];

                string strInstType = eve[Event.Attributes.ApplicationResolverFieldInstallType];
                // Convert.ToInt32 gives 0 for a null string and throws on non-numeric text;
                // Enum.IsDefined then rejects any code not declared in InstallerType.
                int intInstType = Convert.ToInt32(strInstType);
                if (!Enum.IsDefined(typeof(InstallerType), intInstType))
                {
                    string msg = "Installer type code doesn't exist: " + intInstType.ToString();
                    tracer_.Error("_ProcessApplicationHit - Error: {0}", msg);
                    throw new Exception(msg);
                }
                instProp.InstType = (InstallerType)intInstType;

                // Connecting Executeble with Installer objects
                appProp.ExeProp = exeProp;
                appProp.CertificProp = certProp;
                // Installer details are attached only when a product name or installer name is
                // present. The test is against string.Empty, so a null name also counts as
                // present.
                if (instProp.ProductName != string.Empty || instProp.InstallerName != string.Empty)
                    appProp.InstallerPropArray.Add(instProp);

                tracer_.Info("Creating new executable for exe {0},hash {1}", exeProp.FullName, exeProp.ExecutableHash);
                if (instProp.ProductName != string.Empty || instProp.InstallerName != string.Empty)
                {
                    if (instProp.InstType == InstallerType.Msi)
                    {
                        tracer_.Info("Creating new application for app {0}, code {1}", instProp.InstallerName, instProp.ProductCode);
                    }
                    else
                    {
                        tracer_.Info("Creating new application for app {0}", instProp.ProductName);
                    }
                }

                (policyDataSource_ as IApplicationInfoDataSource).InsertApplicationInformation(appProp);

            }
            catch (Exception e)
            {
                tracer_.Error(e, "Process new application ");
                throw e;
            }
        }

        #endregion

        #endregion Public Methods

        #region Fiels

        private Tracer tracer_;
        private IDBManagerFactory dbManagerFactory_;
        private IPolicyDataSource policyDataSource_;

        #endregion Fields

        /// <summary>
        /// Attribute names on the init element whose values are the dictionary keys looked up in
        /// Init.
        /// </summary>
        public static class InitAttributes
        {
            public const string TracerKey = "tracerKey";
            public const string DbManagerKey = "dbManagerKey";
            public const string PolicyDataSourceKey = "policyDataSourceKey";
        }
    }
}
