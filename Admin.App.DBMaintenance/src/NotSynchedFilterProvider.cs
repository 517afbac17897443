/*
 * Picks computer rows whose Synched column equals the not-synched status, exporting the computer
 * column set of the visitor passed in.
 */
using Caltavex.Utils.DB;

namespace Caltavex
{
	/// <summary>
	/// NotSynchedFilterProvider
	/// </summary>
	public class NotSynchedFilterProvider : DomainObjectsBaseFilterProvider
	{
		#region ctor

        public NotSynchedFilterProvider(Caltavex.Utils.DB.IDBManagerFactory dbMgrFactory
            , IColumnFilterVisitor visitor)
            : base( dbMgrFactory, visitor )
		{
		}

		#endregion

		#region ISelectFilterProvider Members

		public override Caltavex.Utils.DB.IPredicate GetFilter()
		{
			// The enum value is cast to int, so the comparison is against its numeric form in the
			// Synched column.
			return PredicateUtils.CreateEqualsPredicate( this.builder_, "Synched", (int)Caltavex.Common.Domain.SyncStatus.NOT_SYNCHED_OBJECT );
		}

		public override string[] GetColumnNames()
        {
            return ColumnNamesByEntityType_(Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_COMPUTER);
		}

		#endregion
	}
}
