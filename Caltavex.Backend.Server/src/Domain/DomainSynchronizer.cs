/*
 * Runs a directory synchronization as a scheduled task. Init reads attribute values from its XML
 * element and uses them as keys into a shared configuration dictionary to fetch the tracer,
 * impersonator, data source, timing values and options. Execute then builds a fresh
 * DomainSynchronizerLogic for each run from those values and the previous run's state. State
 * passes between runs as an XML string, and Init must be called before Execute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using Caltavex.Utils.WinOS;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Xml;
using Caltavex.Common.Domain;

namespace Caltavex.Backend.Server.Domain
{
    /// <summary>
    /// Plain holder of synchronization totals, the domain controller name and whether the sync was
    /// incremental; DCName starts empty rather than null.
    /// </summary>
    public class SyncDetails
    {
        public SyncDetails()
        {
            DCName = string.Empty;
        }

        public int TotalComputers { get; set; }
        public int TotalUsers { get; set; }
        public string DCName { get; set; }
        public bool IsIncrementalSync { get; set; }
    }

    public class DomainSynchronizer : IInitializableScheduledTask
    {
        #region Managment Memebrs

        private Tracer tracer_;
        private DomainSynchronizerDoneHandler doneHandler_;

        #endregion Managment

        private string name_;

        #region IScheduledTask Members

        public string Name
        {
            get { return name_; }
        }

        /// <summary>
        /// Each run parses the old state string, or a bare DomainSynchronizer element on the first
        /// run, and hands that element to the logic. newState is read from the same element after
        /// the logic runs, so any changes the logic makes to it reach the next run.
        /// </summary>
        public void Execute(bool scheduled, object oldState, out object newState)
        {
            // The impersonator field is disposed at the end of every run, and the same instance is
            // used again on the next one.
            using (WindowsUserImpersonator impersonator = impersonator_)
            {
                tracer_.Debug("Starting synchronization. Old state: {0}, Scheduled: {1}", oldState, scheduled.ToString());
                XmlElement oldStateElement = (oldState != null) ? XmlUtils.LoadXml(oldState as string, false).DocumentElement : XmlUtils.LoadXml("<DomainSynchronizer/>", false).DocumentElement;
                DomainSynchronizerLogic logic = new DomainSynchronizerLogic();
                logic.Init(dataSource_, adPageSize_, doneHandler_, oldStateElement, timeBetweenRetriesInMinutes_, daysBetweenFullSync_, keepDeadObjectsTypes_, doNotArchiveDeleted_);

                logic.Execute(scheduled);
                newState = oldStateElement.OuterXml;
            }
            
        }

        #endregion

        /// <summary>
        /// Member names serve, via ToString, as the attribute names read in Init, so renaming a
        /// member changes the expected XML attribute.
        /// </summary>
        private enum SyncInitAttributes
        {
            tracer,
            impersonator,
            dataSource,
            adPageSize,
            doneEventHandler,
            timeBetweenSyncRetriesInMinutesKey,
            daysBetweenFullSyncKey,
            keepDeadObjectsTypes,
            doNotArchiveDeletedKey
        }

        #region IInitializableScheduledTask Members

        public void Init(string friendlyName, XmlElement initElement, IDictionary<string, object> config)
        {
            name_ = friendlyName;

            // Each attribute holds a key into config, not the value itself.
            string tracerKey = XmlUtils.GetAttributeValue(initElement, SyncInitAttributes.tracer.ToString(), true);
            string impersonatorKey = XmlUtils.GetAttributeValue(initElement, SyncInitAttributes.impersonator.ToString(), true);
            string dataSourceKey = XmlUtils.GetAttributeValue(initElement, SyncInitAttributes.dataSource.ToString(), true);
            string doneEventHandlerKey = XmlUtils.GetAttributeValue(initElement, SyncInitAttributes.doneEventHandler.ToString(), true);
            string timeBetweenSyncRetriesInMinutesKey = XmlUtils.GetAttributeValue(initElement, SyncInitAttributes.timeBetweenSyncRetriesInMinutesKey.ToString(), true);
            string daysBetweenFullSyncKey = XmlUtils.GetAttributeValue(initElement, SyncInitAttributes.daysBetweenFullSyncKey.ToString(), true);

            // The page size is the one value parsed directly from the element. The retry and
            // full-sync intervals come from config and must be boxed ints for the casts below.
            adPageSize_ = Convert.ToInt32(XmlUtils.GetAttributeValue(initElement, SyncInitAttributes.adPageSize.ToString(), true));
            tracer_ = (Tracer)config[tracerKey];
            impersonator_ = (WindowsUserImpersonator)config[impersonatorKey];
            dataSource_ = (IDomainManagerDataSource)config[dataSourceKey];
            timeBetweenRetriesInMinutes_ = (int)config[timeBetweenSyncRetriesInMinutesKey];
            daysBetweenFullSync_ = (int)config[daysBetweenFullSyncKey];
            
			// The done handler is optional; a null config value leaves doneHandler_ unchanged.
			if (config[doneEventHandlerKey] != null) 
			{
				doneHandler_ = (DomainSynchronizerDoneHandler) config[doneEventHandlerKey];
			}

            // The two options are fetched with false and applied only when the attribute is
            // non-empty and config has that key. Otherwise they default to None and false.
            string keepDeadObjectsTypeKey = XmlUtils.GetAttributeValue(initElement, SyncInitAttributes.keepDeadObjectsTypes.ToString(), false);
            keepDeadObjectsTypes_ = DirectoryObject.ObjectType.None;
            if (!string.IsNullOrEmpty(keepDeadObjectsTypeKey) && config.ContainsKey(keepDeadObjectsTypeKey))
            {
                // The config value's text is parsed as an ObjectType member name, ignoring case.
                keepDeadObjectsTypes_ = (DirectoryObject.ObjectType) Enum.Parse(typeof(DirectoryObject.ObjectType), config[keepDeadObjectsTypeKey].ToString(), true);
            }

            string doNotArchiveDeletedKey = XmlUtils.GetAttributeValue(initElement, SyncInitAttributes.doNotArchiveDeletedKey.ToString(), false);
            doNotArchiveDeleted_ = false;
            if (!string.IsNullOrEmpty(doNotArchiveDeletedKey) && config.ContainsKey(doNotArchiveDeletedKey))
            {
                // Convert.ToBoolean accepts a boolean or the strings true and false in any case.
                doNotArchiveDeleted_ = Convert.ToBoolean(config[doNotArchiveDeletedKey]);
            }
        }
        #endregion

        private int adPageSize_;

        private int timeBetweenRetriesInMinutes_;

        private int daysBetweenFullSync_;

        private DirectoryObject.ObjectType keepDeadObjectsTypes_;
        private bool doNotArchiveDeleted_;

        private WindowsUserImpersonator impersonator_;

        private IDomainManagerDataSource dataSource_;
    }
}
