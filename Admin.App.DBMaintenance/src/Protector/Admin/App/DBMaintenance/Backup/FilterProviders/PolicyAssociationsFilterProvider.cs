using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Caltavex.Backend.Console.Policy;
using Caltavex.Backend.Server.Policy;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server.Domain;
using static Caltavex.Common.Domain.DirectoryObject;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;


namespace Caltavex.Protector.Admin.App.DBMaintenance.Backup.FilterProviders
{
    /// <summary>
	/// Build <c>IPredicate</c> of policy associations for the DB Backup
	/// </summary>
	public class PolicyAssociationsFilterProvider : DomainObjectsBaseFilterProvider
    {
        private const string PK_COLUMN_NAME_ = "PK";


        #region Private Members
        /// <summary>
        /// Holds the relevant <c>IPolicyServerDataSource</c> required to get the relevant
        /// policy associations, this object is supplied via the ctor.
        /// </summary>
        private IPolicyServerDataSource policyDataSource_;
        private ObjectType entityType_;
        #endregion Private Members

        #region Public Methods

        /// <summary>
		/// Ctor
		/// </summary>
		public PolicyAssociationsFilterProvider(IPolicyServerDataSource policyDataSource, ObjectType entityType, IDBManagerFactory dbMgrFactory, IColumnFilterVisitor visitor)
            : base(dbMgrFactory, visitor)
        {
			this.policyDataSource_ = policyDataSource;
            this.entityType_ = entityType;
		}

        /// <summary>
        /// Returns an <b>Caltavex.Backend.Server.DB.PredicateBase</b> object that represents
        /// the where condition that will be used to select records under the configuration
        /// backup operation.
        /// </summary>
        /// <returns>The filter itself, <c>PredicageBase</c></returns>
		public override IPredicate GetFilter()
        {
            IList ids = new ArrayList();
            // All associations are read and filtered here in memory rather than in the query.
            DataTable allAssociations = policyDataSource_.GetAllAssociations();
            ObjectType assocType;

            foreach (DataRow row in allAssociations.Rows)
			{
				// The EntityType column has to hold a name or number that parses to ObjectType,
				// otherwise Enum.Parse throws and the backup stops.
				assocType = (ObjectType)Enum.Parse(typeof(ObjectType), row["EntityType"].ToString());
                // Flag test: a row matches when all of its type bits are set in this provider's
                // type, so a combined entity type picks up each of its member types.
                if ((entityType_ & assocType) == assocType)
                {
                    ids.Add(builder_.Value(Convert.ToInt32(row["EntityId"])));
                }
            }

            // Null tells callers this provider adds no restriction.
            if (ids.Count == 0)
            {
                return null;
            }

            return builder_.BinaryPred(
                BinOperators.In,
                builder_.ColumnName(PK_COLUMN_NAME_),
                builder_.Set(ids));
        }

        /// <summary>
        /// Returns an array of relevant columns names.
        /// </summary>
        /// <returns>An array of columns names</returns>
        public override string[] GetColumnNames()
        {
            return DomainObjectsBaseFilterProvider.ColumnNamesByEntityType_(entityType_);
        }

        #endregion Public Methods

    }
}
