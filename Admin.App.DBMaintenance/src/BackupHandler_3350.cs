/*
 * Backs up the containers table for this schema level. It builds policy, reporting and
 * domain-manager data sources over the given DB manager factory. It puts them into an ordered
 * array of select filter providers, adds a one-element array of offline providers, and hands both
 * arrays to TableToXmlFile_, which writes the table to an XML file at filePath. Any failure is
 * traced and rethrown as SOperationAbortedException with the container error code. Every other
 * backup and restore step is inherited from BaseBackupHandler.
 */
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Utils.DB;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Common.Secrets;

using System;
using Caltavex.Backend.Server.Reporting;
using Caltavex.Common.Reporting;
using Caltavex.Common.Domain;
using Caltavex.Backend.Server.Domain;
using Caltavex.Backend.Server.Policy;

namespace Caltavex
{
    public class BackupHandler_3350 : BaseBackupHandler
    {
        /// <summary>
        /// Passes a new ColumnFilterVisitor_3350 to the base constructor as this handler's column
        /// filter visitor.
        /// </summary>
        public BackupHandler_3350(DBInfo dbInfo, Tracer tracer)
            : base(dbInfo, tracer, new ColumnFilterVisitor_3350())
        {
        }

        protected override void BackupContainers_(string filePath, IDBManagerFactory dbMgrFactory)
        {
            tracer_.Info("backup containers");

            try
            {
				// Each data source gets its own cloned tracer named after it, so its trace output
				// can be told apart from the handler's.
				Backend.Console.Policy.IPolicyServerDataSource policyServerDataSource = new DBPolicyServerDataSource(tracer_.Clone("DBPolicyDataSource"), dbMgrFactory);

                Backend.Server.Reporting.IReportDataSource reportingDataSource = new Backend.Server.Reporting.DBReportDataSource(tracer_.Clone("DBReportDataSource"), dbMgrFactory);

				IDomainManagerDataSource domainManagerDataSource = new DBDomainManagerDataSource(tracer_.Clone("DBDomainManagerDataSource"), dbMgrFactory);

				// ObjectParentsFilterProvider receives all three data sources and its own
				// RegisteredUsersFilterProvider instance, which is not shared with any other
				// provider in the array.
				ISelectFilterProvider[] selectFilterProviders = new ISelectFilterProvider[]
				{
					new PolicyAssociationsFilterProvider(policyServerDataSource, 
														 DirectoryObject.ObjectType.OU,
														 dbMgrFactory,
														 columnFilterVisitor_),	

                    new ReportsAssociationsFilterProvider(reportingDataSource,
                                                          DirectoryObject.ObjectType.OU,
                                                          dbMgrFactory,
                                                          columnFilterVisitor_),

					new DummyContainersFilterProvider_3350(dbMgrFactory, columnFilterVisitor_),

					new ObjectParentsFilterProvider(domainManagerDataSource, 
													policyServerDataSource,
													reportingDataSource,
													dbMgrFactory, 
													new RegisteredUsersFilterProvider(dbMgrFactory, columnFilterVisitor_),
													columnFilterVisitor_),

					new SecretExchangeFilterProvider(	DirectoryObject.ObjectType.OU,
														dbMgrFactory,
														columnFilterVisitor_)
				};

				// This is the only TableToXmlFile_ call shown that supplies an offline provider;
				// the other handlers pass null there.
				IOfflineFilterProvider[] offlineFilterProviders = new IOfflineFilterProvider[] 
				{
					new AllRowsFilterProvider()
				};
				
				TableToXmlFile_("containers", filePath, selectFilterProviders, offlineFilterProviders);
			}
			catch (Exception e)
            {
                tracer_.Error(e, "Failed to backup containers");
                // The caught exception is kept as the inner exception, so callers see the
                // container error code while the cause stays reachable.
                throw new SOperationAbortedException(e, Errors.ErrBackupFailedOnContainer);
            }
        }
    }
}
