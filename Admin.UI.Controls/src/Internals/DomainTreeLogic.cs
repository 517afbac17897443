/*
 * Loads the organization hierarchy from a domain manager, sorts it and keeps it behind a lock with
 * a revision number that rises whenever the list of object ids or their order changes. The
 * constructor starts a background worker that calls Refresh, and the Organization getter starts it
 * again while no hierarchy is held, returning null until one is. Exceptions from that worker are
 * reported through BackgroundException. BeginSynchronization passes completion of a domain
 * synchronization to the caller's callback, with any error wrapped.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Caltavex.Common.Domain;
using Caltavex.Utils.Async;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Services;

namespace Caltavex.Protector.Admin.UI.Controls.Domain.Internals
{
	/// <summary>
	/// This class includes all the functionality of the Domain Tree minus the UI part
	/// </summary>
	[Service("DomainTreeLogic")]
	public class DomainTreeLogic
	{
		#region Members
		private IDomainManager domainMgr_;
		private bool shouldFilter_ = true;
		private DirectoryObject[] objects_;
		private uint[] disableContainers_;
		/// <summary>
		/// Starts at 1 and only increments; Refresh returns it, or -1 when no manager is set or the
		/// domain connection closed.
		/// </summary>
		private int dataRevision_ = 1;
		private readonly object orgLock_ = new object();
		private readonly AsyncWorker backgroundRefresh_;
		private bool isRunning_ = false;
		#endregion

		#region Events
		private OperationAbortedEventHandler _backgroundException;
		public event OperationAbortedEventHandler BackgroundException
		{
			add { _backgroundException += value; }
			remove { _backgroundException -= value; }
		}
		#endregion

		#region Properties
		public bool ShouldFilter
		{
			get { return shouldFilter_; }
			set { shouldFilter_ = value; }
		}
		#endregion

		#region Constructor
		public DomainTreeLogic(IDomainManager domainMgr, bool shouldFilter)
		{
			domainMgr_ = domainMgr;
			shouldFilter_ = shouldFilter;

			backgroundRefresh_ = new AsyncWorker(new AsyncWorker.BackgroundExceptionEventHandler(BackgroundExceptionTriger_));
			backgroundRefresh_.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundRefresh_DoWork_);

			// With a null manager nothing starts here; any later Refresh returns -1 and
			// Organization stays null.
			if (domainMgr != null && !backgroundRefresh_.IsBusy)
				backgroundRefresh_.RunWorkerAsync();
		}
		#endregion

		#region IDomainLogic Members
		/// <summary>
		/// The manager call and the sort run outside the lock; only the comparison and the swap of
		/// objects_ are locked, so readers see either the old array or the new one.
		/// </summary>
		public int Refresh()
		{
			try
			{
				if (domainMgr_ == null)
					return -1;

				DirectoryObject[] newOrg = domainMgr_.GetOrganizationHierarchy(shouldFilter_,
					out disableContainers_);

				// Sort the list to make sure the best organization will be the first most likely object in the list.
				System.Array.Sort(newOrg, new DirectoryObjectComparer_());

				lock (orgLock_)
				{
					int i = 0;
					// Example: old ids [5,7] and new ids [5,9] of equal length stop the loop at
					// index 1 and raise the revision, say from 2 to 3; identical ids in identical
					// order leave it unchanged.
					if (objects_ == null)
						++dataRevision_;
					else if (newOrg.Length != objects_.Length)
						++dataRevision_;
					else
					{
						// The new org is the same size as the
						// old one so we need to do a record-by-record comparison.
						foreach (DirectoryObject o in newOrg)
						{
							if (o.Id != objects_[i].Id)
							{
								++dataRevision_;
								break;
							}
							++i;
						}
					}

					objects_ = newOrg;
					return dataRevision_;
				}
			}
			catch (SOperationAbortedException ex)
			{
				// Only a closed domain connection is absorbed as -1; every other aborted operation
				// propagates to the caller.
				if (Errors.DOMAIN_CONNECTION_CLOSED != ex.Error)	// This error is handled locally --> PM Manager
					throw;
				return -1;
			}
		}

		/// <summary>
		/// The helper holds the callback so the completion handler, run by the async manager, can
		/// pass it the outcome.
		/// </summary>
		public void BeginSynchronization(OperationAbortedEventHandler callback)
		{
			IAsyncOperation handle = domainMgr_.BeginSynchronization();
			SynchronizationHelper_ helper = new SynchronizationHelper_(callback);
			SingletonAsyncManager.Manager.NotifyOnCompletion(handle,
				new AsyncManager.OperationCompletedHandler(helper.SynchronizationDone));
		}

		#region Properties
		public int DataRevision
		{
			get
			{
				lock (orgLock_)
				{
					return dataRevision_;
				}
			}
		}

		public DirectoryObject[] Organization
		{
			get
			{
				DirectoryObject[] res = null;
				lock (orgLock_)
				{
					// While no hierarchy is held this returns null, starting the worker unless it
					// is busy or a refresh is running; a later call returns the array once Refresh
					// has stored it.
					if (null == objects_)
					{	// run background refresh if needed,
						// and return organization after refresh completes
						if (!isRunning_ && !backgroundRefresh_.IsBusy)
							backgroundRefresh_.RunWorkerAsync();
					}
					else
						res = objects_;
				}
				return res;
			}
		}
		#endregion

		#region Query Logic
		/// <summary>
		/// Background refresh, for forcing the domain
		/// </summary>
		private void BackgroundRefresh_DoWork_(object sender,
											   System.ComponentModel.DoWorkEventArgs e)
		{
			Refresh_(null);
		}

		/// <summary>
		/// Written by each Refresh through the manager's out parameter, outside orgLock_.
		/// </summary>
		public uint[] ParentContainers
		{
			get { return disableContainers_; }
		}

		private class DirectoryObjectComparer_ : IComparer
		{
			#region IComparer Members
			/// <summary>
			/// Orders non-domain objects before domain ones, then non-containers before containers
			/// and virtual OUs, then by distinguished name compared from its last character
			/// backwards.
			/// </summary>
			public int Compare(Object x, Object y)
			{
				DirectoryObject t1 = x as DirectoryObject;
				DirectoryObject t2 = y as DirectoryObject;

				if (t1 == null || t2 == null)
					throw new ArgumentException("One of the parameters is not of type DirectoryObject");

				bool c1 = (t1.LevelType == LevelType.DOMAIN);
				bool c2 = (t2.LevelType == LevelType.DOMAIN);

				// Check if one of them is domain (root/leaf).
				if (c1 != c2)
				{
					if (c1 == false)
						return -1;
					else
						return 1;
				}

				// Check if one of them is a container.
				c1 = (t1.LevelType == LevelType.CONTAINER) || t1.IsVirtualOU;
				c2 = (t2.LevelType == LevelType.CONTAINER) || t2.IsVirtualOU;
				if (c1 != c2)
				{
					if (c1 == false)
						return -1;
					else
						return 1;
				}

				// Comparer the distinguished name -> which virtual contaner is better to be expanded first
				string dn1 = t1.DistinguishedName;
				string dn2 = t2.DistinguishedName;

				// Walking from the end compares the parent part of the names first; for example
				// 'OU=A,DC=x' against 'DC=x' matches over four characters, leaving i1 at 4 and i2
				// at -1, so the result 5 sorts the shorter name first.
				int i1 = dn1.Length - 1;
				int i2 = dn2.Length - 1;

				while (i1 >= 0 && i2 >= 0)
				{
					int dif = dn1[i1].CompareTo(dn2[i2]);
					if (0 != dif)
						return dif;
					--i1;
					--i2;
				}
				return i1 - i2;
			}
			#endregion
		}

		#endregion

		#region Synchronization Logic
		private class SynchronizationHelper_
		{
			private OperationAbortedEventHandler callback_;

			public SynchronizationHelper_(OperationAbortedEventHandler callback)
			{
				callback_ = callback;
			}

			/// <summary>
			/// Any exception from reading Result is wrapped with the synchronization error code; on
			/// success the callback receives a null error.
			/// </summary>
			public void SynchronizationDone(IAsyncOperation asyncOp)
			{
				SOperationAbortedException error = null;
				try
				{
					object result = asyncOp.Result;
				}
				catch (Exception e)
				{
					error = SOperationAbortedException.
						FromException(e, Errors.REFRESH_FILTER_SYNCRONIZATION_FAILED);
				}

				if (callback_ != null)
					callback_(this, new OperationAbortedEventArgs(error));
			}
		}
		#endregion
		#endregion

		#region Background refresh
		/// <summary>
		/// isRunning_ brackets the refresh so the Organization getter does not start another one
		/// meanwhile; the finally clears it even when Refresh throws.
		/// </summary>
		private void Refresh_(object o)
		{
			try
			{
				isRunning_ = true;
				Refresh();
			}
			finally
			{
				isRunning_ = false;
			}
		}

		/// <summary>
		/// Wraps the worker's exception with the domain-retrieval error code; with no subscriber it
		/// is dropped.
		/// </summary>
		private void FireOnBackgroundEvent_(Exception ex)
		{
			if (_backgroundException != null)
				_backgroundException(this, new OperationAbortedEventArgs(SOperationAbortedException.FromException(ex,
					Errors.RETRIEVE_DOMAIN_INFORMATION_FAILED)));
		}

		private void BackgroundExceptionTriger_(object sender, Exception e)
		{
			FireOnBackgroundEvent_(e);
		}
		#endregion
	}
}
