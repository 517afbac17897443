using System;
using System.Data;
using System.Collections.Generic;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server.Domain;
using Caltavex.Common.Domain;
using static Caltavex.Common.Domain.DirectoryObject;
using Caltavex.Utils.Trace;

namespace Caltavex.Protector.Admin.App.DBMaintenance
{
	/// <summary>
	/// Synchronizes domain objects from the provider to protector database
	/// in the protector database, but without removals
	/// </summary>
	/// <remarks>Used when upgrade from old version of protector, with no that version. Once done, the tables can be 
	/// properly handled</remarks>
	public class UpgradeDomainSynchronizer
	{
		private Tracer _tracer;
		private DBDomainManagerDataSource _dataSource;
		private IDirectoryProvider _provider;


		public UpgradeDomainSynchronizer(DBDomainManagerDataSource dataSource, IDirectoryProvider provider, Tracer tracer)
		{
			this._dataSource = dataSource;
			this._provider = provider;
			this._tracer = tracer;
		}

		/// <summary>
		/// Compares by distinguishedName length
		/// </summary>
		private class ContainerComparer : IComparer<DirectoryObject>
		{
			#region IComparer<DirectoryObject> Members
			public int Compare(DirectoryObject x, DirectoryObject y)
			{
				// Shorter distinguished names sort first, so a parent container is processed
				// before the children whose names extend it.
				return x.DistinguishedName.Length - y.DistinguishedName.Length;
			}
			#endregion
		}

		
		public void Execute()
		{
			_tracer.Debug("Starting upgrade synchronization.");
			DateTime start = DateTime.Now;
			
			try
			{
                // Each provider has its own maximum page size; This call adjusts to a sensible value
                _provider.PageSize = 999;

                // we want a full sync
                bool isIncrementalSync = _provider.BeginSynchronization(false, null);

				// add a paranoid check - possibly this is an incremental sync
				if (isIncrementalSync)
				{
					throw new InvalidOperationException("Upgrade synchronization cannot be incremental");
				}
				
				// All database writes happen under one synchronization lock, which is disposed
				// when the block ends.
				using(ILock sLock = _dataSource.SynchronizationLock)
				{
					IEnumerable<DirectoryObject> containers = _provider.GetAllDomainsAndOUs();
					List<DirectoryObject> sortedContainers = new List<DirectoryObject>(containers);
					sortedContainers.Sort(new ContainerComparer());

					// Containers are written first because groups, computers and users are then
					// matched against the stored container table.
					_dataSource.OldUpdateContainers(sortedContainers, sLock);

					DataTable dbContainers =
						_dataSource.GetAllContainers(sLock);
					
					containers = _provider.GetAllGroups();
					_dataSource.OldUpdateGroups(containers, dbContainers, sLock);

					containers = _provider.GetAllComputers();
					_dataSource.OldUpdateComputers(containers, dbContainers, sLock);				

					containers = _provider.GetAllUsers();
					_dataSource.OldUpdateUsers(containers, dbContainers, sLock);

					_tracer.Info("Synchronization successfull");

					// Deaad objects - in Advanced Active Directory Synchronization
					// - may be removed
					// - not all of the objects there are ready for synchronization
					// Example
					// - Domain1
					//		-> Container1
					//			-> Container11
					//		-> Container2
					// In old code (without arrays synchronization implemented), 
					// only Container1 and Container 2 was going down the 
					// synchronization. The access to "Container11" wasn't
					// given, and it wasn't put in the table. Overall, 
					// the "FullSynchronization" routine was built only top down
					// so it was avoided without further notice.
					// Until synchronization will finish, this shouldn't happen, so be
					// it.
					
					_dataSource.CleanDeadObjects(sLock, ObjectType.None);
				}
			}
			finally
			{
                // Runs on success or failure, so a started synchronization is always ended and its
                // duration traced.
                _provider.EndSynchronization(null);
				_tracer.Info("Synchronization complete after {0}.", (DateTime.Now - start).ToString());
			}
		}
	}
}
