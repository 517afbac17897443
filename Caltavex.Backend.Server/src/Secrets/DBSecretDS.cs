/*
 * Stores secrets as rows of the secrets table, keyed by secret identifier, entity type and, for
 * non-global types, entity id, and maps rows back to Secret objects. Every public operation
 * borrows a connected DBManager from the factory and returns it in a finally block, so no manager
 * outlives a call. Inputs are validated first, and a Global entity type always drops the entity
 * id, so global rows are written and matched without one. Column objects are built once in the
 * constructor and reused with each borrowed manager's query builder.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Caltavex.Common.Authentication;
using Caltavex.Common.Secrets;
using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Secrets
{
   /// <summary>
   /// Implementation of ISecretDS interface on top of the server's DB. 
   /// </summary>
   public class DBSecretDS : ISecretDS, IDisposable, IInternalIdUpdatable
   {
      #region Constructors

      /// <summary>
      /// The DB data source must get a reference of IDBManagerFactory
      /// in order to access the server's DB.
      /// </summary>
      public DBSecretDS(IDBManagerFactory dbMgrFactory)
      {
         // The property setter rejects a null factory. The column set then borrows a manager once,
         // so construction needs a reachable database.
         DBMgrFactory = dbMgrFactory;
         columns_ = new DbTableColumns(dbMgrFactory);
      }

      #endregion

      #region Members

      #region ISecretDS

      /// <summary>
      /// Validates the input, then either replaces existing rows for the same key through
      /// InsertWithOverride_ or adds a row directly. Returns a Secret carrying the given data when
      /// a row was written, and null when the insert reports no rows.
      /// </summary>
      public Secret InsertSecret(string secretId, string secretData, int? entityId, BoundEntityType entityType, bool removeOldSecrets)
      {
         Secret insertedSecret = null;

         ValidateSecretData_(secretData);
         ValidateSecretId_(secretId);
         ValidateEntityIdAndType_(entityId, entityType);

         entityId = NullifyEntityIdOnGlobalEntityType_(entityId, entityType);

         // With removeOldSecrets, the delete and the insert share one transaction. Without it,
         // only an insert is issued and older rows stay in place.
         if (removeOldSecrets)
         {
             return InsertWithOverride_(secretId, secretData, entityId, entityType);
         }

         DBManager mgr = DBMgrFactory.AcquireConnectedDBManager();
         try
         {
            IInsertFromValues insertStmt = GetInsertStmt_(mgr, secretId, secretData, entityId, entityType);
            int rowsAffected = mgr.Insert(insertStmt);
            if (rowsAffected > 0)
            {
                // The returned Secret is built from the arguments, not read back from the table.
                insertedSecret = Secret.EntityBoundSecret(secretId, secretData, entityId, entityType);
            }
         }
         finally
         {
            if (mgr != null)
            {
               DBMgrFactory.ReleaseDBManager(mgr);
            }
         }

         return insertedSecret;
      }

      /// <summary>
      /// Looks up one key: Global types match on identifier and type only, while other types also
      /// match on entity id.
      /// </summary>
      public ICollection<Secret> GetSecrets(string secretId, int? entityId, BoundEntityType entityType)
      {
         ValidateSecretId_(secretId);
         ValidateEntityIdAndType_(entityId, entityType);

         entityId = NullifyEntityIdOnGlobalEntityType_(entityId, entityType);

         DBManager mgr = DBMgrFactory.AcquireConnectedDBManager();
         try
         {
             return GetSecrets_(mgr, new[] { secretId }, new[] { entityId }, new[] { entityType });
         }
         finally
         {
             if (mgr != null)
             {
                 DBMgrFactory.ReleaseDBManager(mgr);
             }
         }
      }

      /// <summary>
      /// Takes parallel collections in which the i-th items of all three form one key; the result
      /// holds rows matching any key. Items are passed on as given, with no per-item validation and
      /// no nulling of ids for Global entries, so a non-null id on a Global entry also filters on
      /// EntityId.
      /// </summary>
      public ICollection<Secret> GetSecrets(ICollection<string> secretIds, ICollection<int?> entityIds, ICollection<BoundEntityType> entityTypes)
      {
          ArgumentGuard.NotNull(secretIds);
          ArgumentGuard.NotNull(entityIds);
          ArgumentGuard.NotNull(entityTypes);

          // The counts must agree because GetSecrets_ walks the three collections in step and
          // stops at the shortest.
          if (secretIds.Count != entityIds.Count || entityIds.Count != entityTypes.Count)
          {
              throw new ArgumentException("Arguments must have the same member count.");
          }

          DBManager mgr = DBMgrFactory.AcquireConnectedDBManager();
          try
          {
              return GetSecrets_(mgr, secretIds, entityIds, entityTypes);
          }
          finally
          {
              if (mgr != null)
              {
                  DBMgrFactory.ReleaseDBManager(mgr);
              }
          }
      }

      /// <summary>
      /// Deletes the rows matching identifier, type and, for non-global types, entity id, and
      /// returns how many rows were removed.
      /// </summary>
      public int RemoveSecrets(string secretId, int? entityId, BoundEntityType entityType)
      {
         ValidateSecretId_(secretId);
         ValidateEntityIdAndType_(entityId, entityType);

         entityId = NullifyEntityIdOnGlobalEntityType_(entityId, entityType);

         DBManager mgr = DBMgrFactory.AcquireConnectedDBManager();
         try
         {
            IDeleteWhere deleteStmt = GetDeleteStmt_(mgr, secretId, entityId, entityType);
            return mgr.Delete(deleteStmt);
         }
         finally
         {
            if (mgr != null)
            {
               DBMgrFactory.ReleaseDBManager(mgr);
            }
         }
      }

      /// <summary>
      /// Deletes every secret of the type, narrowed to one entity when entityId is set. For Global
      /// the id has been nulled, so all global secrets are deleted.
      /// </summary>
      public int RemoveAllSecrets(int? entityId, BoundEntityType entityType)
      {
         ValidateEntityIdAndType_(entityId, entityType);

         entityId = NullifyEntityIdOnGlobalEntityType_(entityId, entityType);

         DBManager mgr = DBMgrFactory.AcquireConnectedDBManager();
         try
         {
            IQueryBuilder query = mgr.QueryBuilder;
            IPredicate pred = query.BinaryPred(BinOperators.OpEQUALS, columns_.EntityType,
                                                query.Value((int)entityType));
            if (entityId != null)
            {
                pred = query.BinaryPred(BinOperators.OpAND, pred,
                                        query.BinaryPred(BinOperators.OpEQUALS, columns_.EntityId,
                                                            query.Value(entityId)));
            }

            return mgr.Delete(query.DeleteWhere(TABLE_NAME, pred));
            }
         finally
         {
            if (mgr != null)
            {
               DBMgrFactory.ReleaseDBManager(mgr);
            }
         }
      }

      /// <summary>
      /// Issues a delete on the table with no predicate and ignores the row count.
      /// </summary>
      public void Clear()
      {
         DBManager mgr = DBMgrFactory.AcquireConnectedDBManager();
         try
         {
            IQueryBuilder query = mgr.QueryBuilder;
            mgr.Delete(query.DeleteWhere(TABLE_NAME, null));
         }
         finally
         {
            if (mgr != null)
            {
               DBMgrFactory.ReleaseDBManager(mgr);
            }
         }
      }

      /// <summary>
      /// Moves partition-bound secrets from the entity id in context.RemovableID to the one in
      /// context.RemainingID. Both ids are parsed with int.Parse, which throws on non-numeric text
      /// before any update runs. Returns true when at least one row changed.
      /// </summary>
      public bool UpdateInternalId(UpdateInternalIdContext context)
      {
         int affectedRows= 0;

         DBManager mgr = null;
         try
         {
            tracer_.Debug("Call UpdateInternalId for Secrets Data Source");
            mgr = DBMgrFactory.AcquireConnectedDBManager();
            IQueryBuilder builder = mgr.QueryBuilder;
            IPredicate internalIdEquals = builder.BinaryPred(BinOperators.OpEQUALS,
                                                                builder.ColumnName(DbTableColumns.EntityIdCol),
                                                                builder.Value(int.Parse(context.RemovableID)));
            IPredicate EntityTypeEquals = builder.BinaryPred(BinOperators.OpEQUALS,
                                                                builder.ColumnName(DbTableColumns.EntityTypeCol),
                                                                builder.Value((uint)BoundEntityType.Partition));
            IPredicate restrictBySecretIdPartition = builder.BinaryPred(BinOperators.OpAND, internalIdEquals, EntityTypeEquals);                    
            IUpdateFromValues updatePolicies = builder.UpdateFromValues(TABLE_NAME,
                                                                            new IColumnAssignment[]{builder.ColumnAssignment(DbTableColumns.EntityIdCol,
                                                                                                                                builder.Value(int.Parse(context.RemainingID)))},
                                                                            restrictBySecretIdPartition);
            affectedRows = mgr.Update(updatePolicies);;
         }
         finally   
         {
            if (mgr != null)
            {
               DBMgrFactory.ReleaseDBManager(mgr);
            }
         }

         // This is logged only when no exception escaped the update.
         tracer_.Info("Finish update internal ID at policies world");

         return affectedRows > 0;
      }

      /// <summary>
      /// Write-only. It replaces the tracer created for this type at field initialisation, and null
      /// is refused.
      /// </summary>
      public Tracer Tracer
      {
         set
         {
            ArgumentGuard.NotNull(value);
            tracer_ = value;
         }
      }

      /// <summary>
      /// Nothing is held between calls, because each method returns its manager before it ends.
      /// </summary>
      public void Dispose()
      {
      }

      #endregion

      #endregion
        #region Private Members

        /// <summary>
        /// The limit is counted in text elements, as ValidateSecretData_ measures them: 520 * 1000
        /// = 520,000.
        /// </summary>
        private const int MAX_SECRET_DATA_LENGTH = 520 * 1000;
        private const string TABLE_NAME = "secrets";
        private IDBManagerFactory dbMgrFactory_;
        private readonly DbTableColumns columns_;

       private Tracer tracer_ = TracerFactory.GetTracer(typeof(DBSecretDS));

        /// <summary>
        /// Deletes and inserts under one transaction, so the old rows are gone only if the new one
        /// was written. Both statements are built before StartTransaction, so a failure while
        /// building them leaves no transaction to end.
        /// </summary>
        private Secret InsertWithOverride_(string secretId, string secretData, int? entityId, BoundEntityType entityType)
        {
            Secret insertedSecret = null;
            bool transactionStarted = false;
            bool isTransactionSuccessful = false;
            DBManager mgr = DBMgrFactory.AcquireConnectedDBManager();
            try
            {
                IDeleteWhere deleteStmt = GetDeleteStmt_(mgr, secretId, entityId, entityType);
                IInsert insertStmt = GetInsertStmt_(mgr, secretId, secretData, entityId, entityType);
                mgr.StartTransaction();
                // transactionStarted keeps Commit and Rollback from running when StartTransaction
                // itself threw.
                transactionStarted = true;
                mgr.Delete(deleteStmt);
                int rowsAffected = mgr.Insert(insertStmt);
                // This is set only after both statements returned. An exception from Delete or
                // Insert leaves it false, and the finally block rolls back.
                isTransactionSuccessful = true;
                // If the insert reports zero rows the result is null, yet the delete is still
                // committed.
                if (rowsAffected > 0)
                {
                    insertedSecret = Secret.EntityBoundSecret(secretId, secretData, entityId, entityType);
                }
            }
            finally
            {
                // The nested finally returns the manager even when Commit or Rollback throws.
                try
                {
                    if (transactionStarted)
                    {
                        if (isTransactionSuccessful)
                        {
                            mgr.Commit();
                        }
                        else
                        {
                            mgr.Rollback();
                        }
                    }
                }
                finally
                {
                    if (mgr != null)
                    {
                        DBMgrFactory.ReleaseDBManager(mgr);
                    }
                }
            }
            return insertedSecret;
        }

      /// <summary>
      /// For a null entity id, the EntityId column is left out of the insert rather than written
      /// with an explicit value.
      /// </summary>
      private IInsertFromValues GetInsertStmt_(DBManager mgr, string secretId, string secretData, int? entityId, BoundEntityType entityType)
      {
          IQueryBuilder query = mgr.QueryBuilder;

          IInsertFromValues insertStmt;
          if (entityId != null)
          {
              insertStmt = query.InsertFromValues(TABLE_NAME,
                                                   new[] { columns_.SecretId, columns_.SecretData, columns_.EntityId, columns_.EntityType },
                                                   new[] { query.Value(secretId), query.Value(secretData), query.Value(entityId), query.Value((int)entityType) });
          }
          else
          {
              insertStmt = query.InsertFromValues(TABLE_NAME,
                                                   new[] { columns_.SecretId, columns_.SecretData, columns_.EntityType },
                                                   new[] { query.Value(secretId), query.Value(secretData), query.Value((int)entityType) });
          }

          return insertStmt;
      }

      /// <summary>
      /// Matches SecretIdentifier and EntityType, and adds EntityId only when an id is given;
      /// callers pass a null id for Global.
      /// </summary>
      private IDeleteWhere GetDeleteStmt_(DBManager mgr, string secretId, int? entityId, BoundEntityType entityType)
      {
          IQueryBuilder query = mgr.QueryBuilder;

          IPredicate secretNamePred = query.BinaryPred(BinOperators.OpEQUALS, columns_.SecretId, query.Value(secretId));
          IPredicate entityTypePred = query.BinaryPred(BinOperators.OpEQUALS, columns_.EntityType, query.Value((int)entityType));
          IPredicate removePred = query.BinaryPred(BinOperators.OpAND, secretNamePred, entityTypePred);

          if (entityId != null)
          {
              IPredicate entityIdPred = query.BinaryPred(BinOperators.OpEQUALS, columns_.EntityId, query.Value(entityId));
              removePred = query.BinaryPred(BinOperators.OpAND, removePred, entityIdPred);
          }

          return query.DeleteWhere(TABLE_NAME, removePred);
      }

      /// <summary>
      /// StringInfo counts text elements, so a surrogate pair, or a letter with a combining mark,
      /// counts once. 520,000 such elements pass, and one more throws.
      /// </summary>
      private static void ValidateSecretData_(string secretData)
      {
         ArgumentGuard.NotNullOrEmpty(secretData);

         System.Globalization.StringInfo len = new System.Globalization.StringInfo(secretData);
         if (len.LengthInTextElements > MAX_SECRET_DATA_LENGTH)
         {
            throw new ArgumentException("Secret data must not exceed 1MB", "secretData");
         }              
      }

      /// <summary>
      /// For Global, any id the caller passed is dropped; for other types the id comes back
      /// unchanged.
      /// </summary>
      private static int? NullifyEntityIdOnGlobalEntityType_(int? entityId, BoundEntityType entityType)
      {
          return entityType == BoundEntityType.Global ? null : entityId;
      }

      /// <summary>
      /// Non-global types require an id. Global accepts any id, including a non-null one that is
      /// nulled afterwards.
      /// </summary>
      private static void ValidateEntityIdAndType_(int? entityId, BoundEntityType entityType)
      {
          if (entityType != BoundEntityType.Global && entityId == null)
          {
              throw new ArgumentNullException("entityId", "entityId should not be null when the entity type is not global.");
          }
      }

      private static void ValidateSecretId_(string secretId)
      {
         ArgumentGuard.NotNullOrEmpty(secretId);
      }

      /// <summary>
      /// Builds one OR of per-key conditions and selects every column of the rows matching any of
      /// them. For example, ids ["a", "b"], entity ids [5, null] and types [Partition, Global] give
      /// (SecretIdentifier = "a" AND EntityType = Partition AND EntityId = 5) OR (SecretIdentifier
      /// = "b" AND EntityType = Global).
      /// </summary>
      private List<Secret> GetSecrets_(DBManager mgr,
                            IEnumerable<string> secretIds,
                            IEnumerable<int?> entityIds,
                            IEnumerable<BoundEntityType> entityTypes)
      {

          IQueryBuilder qb = mgr.QueryBuilder;

          #region Predicate Building

          IEnumerator<string> secretIdIterator = secretIds.GetEnumerator();
          IEnumerator<int?> entityIdIterator = entityIds.GetEnumerator();
          IEnumerator<BoundEntityType> entityTypeIterator = entityTypes.GetEnumerator();

          // The first key seeds the predicate, and the loop below ORs each later key onto it.
          secretIdIterator.MoveNext();
          entityIdIterator.MoveNext();
          entityTypeIterator.MoveNext();

          IPredicate pred = qb.BinaryPred(BinOperators.OpEQUALS, columns_.SecretId, qb.Value(secretIdIterator.Current));
          IPredicate entityTypePred = qb.BinaryPred(BinOperators.OpEQUALS, columns_.EntityType, qb.Value((int)entityTypeIterator.Current));
          pred = qb.BinaryPred(BinOperators.OpAND, pred, entityTypePred);
          if (entityIdIterator.Current != null)
          {
              pred = qb.BinaryPred(BinOperators.OpAND, pred,
                                   qb.BinaryPred(BinOperators.OpEQUALS, columns_.EntityId, qb.Value(entityIdIterator.Current)));
          }

          // Advances all three together and stops as soon as any sequence ends.
          while (secretIdIterator.MoveNext() && entityIdIterator.MoveNext() && entityTypeIterator.MoveNext())
          {
              IPredicate additionalPred = qb.BinaryPred(BinOperators.OpEQUALS, columns_.SecretId, qb.Value(secretIdIterator.Current));
              IPredicate additionalEntityTypePred = qb.BinaryPred(BinOperators.OpEQUALS, columns_.EntityType, qb.Value((int)entityTypeIterator.Current));
              additionalPred = qb.BinaryPred(BinOperators.OpAND, additionalPred, additionalEntityTypePred);
              if (entityIdIterator.Current != null)
              {
                  additionalPred = qb.BinaryPred(BinOperators.OpAND, additionalPred,
                                                 qb.BinaryPred(BinOperators.OpEQUALS, columns_.EntityId,
                                                                 qb.Value(entityIdIterator.Current)));
              }

              pred = qb.BinaryPred(BinOperators.OpOR, pred, additionalPred);
          }


          #endregion

          ISelect selectStmt = qb.Select(qb.AllColumns, new[] { qb.FromClause(TABLE_NAME) }, pred, null, null);

          return FillFromTable_(mgr.Select(selectStmt));
      }

      /// <summary>
      /// Maps each row to a Secret. A null or DBNull EntityId becomes a null id, and the stored
      /// EntityType integer is cast back to the enum.
      /// </summary>
      private static List<Secret> FillFromTable_(DataTable selectResult)
      {
          List<Secret> res = new List<Secret>();

          foreach (DataRow row in selectResult.Rows)
          {
              string secretId = (string)row[DbTableColumns.SecretIdentifierCol];
              string secretData = (string)row[DbTableColumns.SecretDataCol];
              int? entityId = (row[DbTableColumns.EntityIdCol] != null &&
                               !(row[DbTableColumns.EntityIdCol] is DBNull)) ? (int?)Convert.ToInt32(row[DbTableColumns.EntityIdCol]) : null;
              BoundEntityType entityType = (BoundEntityType)Convert.ToInt32(row[DbTableColumns.EntityTypeCol]);

              Secret secret = Secret.EntityBoundSecret(secretId, secretData, entityId, entityType);
              res.Add(secret);
          }

          return res;
      }

      private IDBManagerFactory DBMgrFactory
      {
         get
         {
            return dbMgrFactory_;
         }
         set
         {
            ArgumentGuard.NotNull(value);
            dbMgrFactory_ = value;

         }

      }

        /// <summary>
        /// Holds both the raw column names, used to read DataRow fields, and the IColumnName
        /// objects built from them for queries.
        /// </summary>
        private class DbTableColumns
        {
            public const string SecretPKCol = "SecretPK";
            public const string EntityIdCol = "EntityId";
            public const string EntityTypeCol = "EntityType";
            public const string SecretDataCol = "SecretData";
            public const string SecretIdentifierCol = "SecretIdentifier";

            public readonly IColumnName SecretPK;
            public readonly IColumnName SecretData;
            public readonly IColumnName SecretId;
            public readonly IColumnName EntityId;
            public readonly IColumnName EntityType;

            /// <summary>
            /// Borrows one manager only to create the column objects and releases it at once; those
            /// objects are then reused with other managers' query builders.
            /// </summary>
            public DbTableColumns(IDBManagerFactory dbMgrFactory)
            {
                DBManager mgr = null;
                try
                {
                    mgr = dbMgrFactory.AcquireConnectedDBManager();
                    IQueryBuilder qb = mgr.QueryBuilder;
                    SecretPK = qb.ColumnName(SecretPKCol);
                    SecretId = qb.ColumnName(SecretIdentifierCol);
                    SecretData = qb.ColumnName(SecretDataCol);
                    EntityId = qb.ColumnName(EntityIdCol);
                    EntityType = qb.ColumnName(EntityTypeCol);
                }
                finally
                {
                    if (mgr != null)
                    {
                        dbMgrFactory.ReleaseDBManager(mgr);
                    }
                }
            }
        }

      #endregion

   }
}
