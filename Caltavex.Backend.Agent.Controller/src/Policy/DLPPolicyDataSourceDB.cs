namespace Caltavex.Backend.Agent.Controller.Policy
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Data;
  using System.IO;
  using System.Reflection;
  using System.Text;
  using System.Xml;

  using Backend.Agent.Controller.SecurityLayer;
  using static Caltavex.Common.ClientConstants;
  using Common.Agent.Interfaces;
  using Common.Policy;
  using Common.Policy.Inspector;
  using Policy.Repository.PolicyUpdaterProviders;
  using Utils;
  using Utils.Crypto;
  using Utils.DB;
  using Utils.Exceptions;
  using Utils.Trace;

  /// <summary>
  /// Saves DLP policies and definitions to SQLs.
  /// </summary>
  public class DLPPolicyDataSourceDB :
    IReadWritePolicyDataSource, IDataRepository
  {
    #region Embedded Types
    /// <summary>
    /// The columns of the DLP policies tables
    /// </summary>
    public enum AllTablesColumns :
      int
    {
      /// <summary>
      /// Unique name of polciy/definition, and item id in definitions
      /// Type: integer
      /// </summary>
      Id,

      /// <summary>
      /// Policy/definition revision 
      /// Type: integer
      /// </summary>
      Revision,

      /// <summary>
      /// Policy/definition metadata 
      /// Type: varchar
      /// </summary>
      Metadata,

      /// <summary>
      /// Polcy/definition name
      /// Type: varchar
      /// </summary>
      Name,

      /// <summary>
      /// A list of securities featuers the policy 
      /// wants to register
      /// Type: varchar
      /// </summary>
      Feature,

      /// <summary>
      /// The id of the definition which contains 
      /// the itme in question
      /// Type: integer
      /// </summary>
      DefId,

      /// <summary>
      /// The value of the dlp item
      /// Type: varchar
      /// </summary>
      Value,

      /// <summary>
      /// The item metadata
      /// Type: varchar
      /// </summary>
      Info,

      /// <summary>
      /// The item children ids
      /// Type: varchar
      /// </summary>
      Children,

      /// <summary>
      /// Policy Contextual condition.
      /// </summary>
      Body,

      UserSID,
    }
    #endregion

    #region Constants
    /// <summary>
    /// Machine policies table name
    /// </summary>
    public const string PoliciesTableNameFormat = "policies_{0}";

    /// <summary>
    /// Machine policy definitions table name
    /// </summary>
    public const string PolicyDefinitionsTableNameFormat = "policydefinitions_{0}";

    /// <summary>
    /// Machine definition items table name
    /// </summary>
    public const string DefinitionItemsTableNameFormat = "definitionitems_{0}";

    public const string MachineTablesNaming = "machine";

    /// <summary>
    /// Attempt to inflate to file a definition of x times the
    /// file's original size
    /// </summary>
    public static readonly long INFLATE_TO_FILE_THRESHOLD_BYTES = 30 * 1000;

    /// <summary>
    /// Maximum length of the user tables name suffix.
    /// </summary>
    private const int MAX_TABLE_NAME_LENGTH = 110;
    #endregion

    #region Members
    private readonly IDBManagerFactory dbMgrFactory_;
    private readonly IDataRepository dataStorage_;
    private readonly Tracer tracer_;
    /// <summary>
    /// Indicates if a user policy, specifically to the current user is available.
    /// In such case, and where no security mode is defined for the user features,
    /// the computer mode features will be applied
    /// </summary>
    private bool userPolicyAvailable_;

    /// <summary>
    /// Compares policies before and after CommitPoliciesAndDefinitions
    /// for the CheckUpdated operations
    /// </summary>
    private readonly PolicyUpdateComparer updateComparer_;

    /// <summary>
    /// Machines policy table name
    /// </summary>
    private string policiesTableNameMachine_;

    /// <summary>
    /// User policy table name
    /// </summary>
    private string policiesTableNameUser_;

    /// <summary>
    /// Machine policy definitions table name
    /// </summary>
    private string policyDefinitionsTableNameMachine_;

    /// <summary>
    /// User policy definitions table name
    /// </summary>
    private string policyDefinitionsTableNameUser_;

    /// <summary>
    /// Machine definition items table name
    /// </summary>
    private string definitionItemsTableNameMachine_;

    /// <summary>
    /// User definition items table name
    /// </summary>
    private string definitionItemsTableNameUser_;

    /// <summary>
    /// The SID of the current user. Empty if it is in machine mode
    /// </summary>
    private string userSID_ = string.Empty;

    /// <summary>
    /// The name of the current user. Empty if it is in machine mode
    /// </summary>
    private string userName_ = string.Empty;

    /// <summary>
    /// Used for decrypting the policies
    /// </summary>
    private ISecurityLayer secureStorage_;

    /// <summary>
    /// A shared encryption key handle (we pass an IV to decrypt
    /// policies and definitions)
    /// </summary>
    private int policyEncryptionKeyHandle_;

    /// <summary>
    /// Used for extracting files
    /// </summary>
    private Assembly execAssembly_;

    /// <summary>
    /// Used for detecting changes within XML operations.
    /// A class-level integer is incremented whenever any change is made to the DB.
    /// Must only be accessed under lock.
    /// The flow of '_GetDefItems' goes like this:
    /// 1) take current snapshot
    /// 2) get all data and fill DefItem structure. If _SnapshotChanged indicate no
    /// change in DB then exit the process, otherwise - goto 1
    /// </summary>
    private ulong snapshot_;
    #region Various cached query components
    /// <summary>
    /// A from clauses containing a single CommonObjectsTable instance
    /// </summary>
    private IFromClause[] fromDefinitionsMachine_;

    /// <summary>
    /// A from clauses containing a single CommonObjectsTable instance
    /// </summary>
    private IFromClause[] fromDefinitionsUser_;

    /// <summary>
    /// A from clauses containing a single DefinitionItemsTable instance
    /// </summary>
    private IFromClause[] fromDefItemsMachine_;

    /// <summary>
    /// A from clauses containing a single DefinitionItemsTable instance
    /// </summary>
    private IFromClause[] fromDefItemsUser_;

    /// <summary>
    /// A from clauses containing a single PoliciesTable instance
    /// </summary>
    private IFromClause[] fromPoliciesMachine_;

    /// <summary>
    /// A from clauses containing a single PoliciesTable instance
    /// </summary>
    private IFromClause[] fromPoliciesUser_;

    /// <summary>
    /// Contains the id column
    /// </summary>
    private IList idColumn_;

    /// <summary>
    /// Contains the id, revision and metadata columns
    /// </summary>
    private IList idRevMetadataColumns_;

    /// <summary>
    /// Contains all the columns from AllDefinitionsTableDescriptor
    /// </summary>
    private IList allDefinitionsColumns_;

    /// <summary>
    /// Contains all the columns from AllDefItemsTableDescriptor
    /// </summary>
    private IList allDefItemsColumns_;

    /// <summary>
    /// Contains id, body and metadata columns from AllPoliciesTableDescriptor
    /// </summary>
    private IList idMetadataBodyColumns_;

    /// <summary>
    /// Contains id, metadata and feature columns from AllPoliciesTableDescriptor
    /// </summary>
    private IList idMetadataColumns_;

    /// <summary>
    /// Contains all the columns from AllPoliciesTableDescriptor
    /// </summary>
    private IList allPoliciesColumns_;
    #endregion  // 'Various cached query components' region
    #endregion  // 'Members' region
    /// <summary>
    /// A factory method for creating DLPPolicyDataSourceDB instances.
    /// </summary>
    /// <param name="policyDBFactory">A factory used for acquiring a DBManager.</param>
    /// <param name="dataStorage">A data-source for storing objects.</param>
    /// <param name="tracer">A Tracer to use.</param>
    /// <returns>A DLPPolicyDataSourceDB instance.</returns>
    public static DLPPolicyDataSourceDB CreateDLPPolicyDataSourceDB(IDBManagerFactory policyDBFactory,
                                                                    IDataRepository dataStorage,
                                                                    Tracer tracer)
    {
      tracer.Info("Creating a new instance of DLPPolicyDataSourceDB");
      return new DLPPolicyDataSourceDB(policyDBFactory, dataStorage, tracer);
    }

    private readonly object lock_ = new object();

    #region Constructors
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="policyDBFactory">The DB factory</param>
    /// <param name="tracer">Tracer</param>
    private DLPPolicyDataSourceDB(IDBManagerFactory policyDBFactory,
                                  IDataRepository dataStorage,
                                  Tracer tracer)
    {
      dataStorage_ = dataStorage;
      updateComparer_ = new PolicyUpdateComparer();

      dbMgrFactory_ = policyDBFactory;
      tracer_ = tracer;
      // Assign our tables name (SQL based)
      definitionItemsTableNameMachine_ = string.Format(DefinitionItemsTableNameFormat, MachineTablesNaming);
      policyDefinitionsTableNameMachine_ = string.Format(PolicyDefinitionsTableNameFormat, MachineTablesNaming);
      policiesTableNameMachine_ = string.Format(PoliciesTableNameFormat, MachineTablesNaming);
      execAssembly_ = Assembly.GetExecutingAssembly();
      CreateTables_(false);
      SetCurrentUser(null, null);

      // Must happen after _CreateTables_, since the table names must be initialized
      InitQueryComponents_();

      secureStorage_ = SecurityLayerFactory.GetInstance();

      tracer_.Info("Instantiated DLPPolicyDataSourceDB successfully");
    }
    #endregion  // 'Constructors' region

    /// <summary>
    /// Assembles the user table name. Makes sure we don't reach MAX_TABLE_NAME_LENGTH.
    /// </summary>
    public static string GetUserTableName(string userSid, string userName)
    {
      var sb = new StringBuilder(MAX_TABLE_NAME_LENGTH);
      // The hash keeps the same user name mapping to the same suffix, but string.GetHashCode is
      // not guaranteed stable across .NET runtimes or bitness, so the same user may get different
      // table names on a different runtime. The value may be negative, and its '-' is turned into
      // '_' below.
      sb.AppendFormat("{0}_{1}", userSid, userName.GetHashCode());
      if (sb.Length > MAX_TABLE_NAME_LENGTH)
      {
        // Truncation happens before sanitizing, so the result is never longer than
        // MAX_TABLE_NAME_LENGTH characters. For example, a 130-character SID plus hash is cut to
        // 110.
        sb.Remove(MAX_TABLE_NAME_LENGTH, sb.Length - MAX_TABLE_NAME_LENGTH);
      }
      sb.Replace('-', '_');
      // Any character that is not a letter, digit or underscore becomes '_'. The suffix is
      // formatted straight into SQL table names, so only these characters may reach them.
      for (var i = 0; i < sb.Length; i++)
      {
        if (!char.IsLetterOrDigit(sb[i]) && sb[i] != '_')
        {
          sb[i] = '_';
        }
      }
      return sb.ToString();
    }

    #region Public Interface -------------------------------------------------
    #region IReadWritePolicyDataSource Implementation ------------------------
    /// <summary>
    /// Stores the supplied policies and definitions.
    /// Returns a collection which contains the policies which features
    /// have been updated
    /// </summary>
    /// <exception cref="SOperationAbortedException">SOperationAbortedException on error</exception>
    public ICollection<string> CommitPoliciesAndDefinitions(IPolicyUpdateProvider provider, string userSID)
    {
      tracer_.Info("_CommitPoliciesAndDefinitions called");
      DBManager db = null;
      try
      {
        // NOTE: Not setting the provider's snapshot SID in here
        // The provider is supposed to know how to call that method on us
        db = dbMgrFactory_.AcquireConnectedDBManager();
        // Transact the following sql commands so that the writer will have a valid view of the DB
        // It also makes the new definitions readable only after the complete operation is done.
        db.StartTransaction(IsolationLevel.Serializable);
        try
        {
          // Var to check whether something updated in the policies
          // by comparing the policies before and after they were set
          // Must be called once our transaction has started
          tracer_.Info("committing definitions");
          InsertDefinitionsDeltas_(provider, db);
          updateComparer_.Reset();
          // Get current policies length      
          var policies = GetAllPolicies_(false, fromPoliciesMachine_, null, db);
          if (fromPoliciesUser_ != null)
          {
            policies.AddRange(GetAllPolicies_(false, fromPoliciesUser_, null, db));
          }
          updateComparer_.SetPoliciesBefore(policies);
          // #1 SAF-3691: compare the machine AND user policies
          if (provider.MachinePoliciesUpdated)
          {
            tracer_.Info("committing machine policies");
            CommitPolicies_(true, provider.MachineDlpPolicies, db);
          }

          if (provider.UserPoliciesUpdated)
          {
            tracer_.Info("committing user policies");
            CommitPolicies_(false, provider.UserDlpPolicies, db);
          }

          var policiesAfter = GetAllPolicies_(false, fromPoliciesMachine_, null, db);
          if (fromPoliciesUser_ != null)
          {
            var policiesAfterUser = GetAllPolicies_(false, fromPoliciesUser_, null, db);
            userPolicyAvailable_ = (policiesAfterUser.Count > 0);

            policiesAfter.AddRange(policiesAfterUser);
          }

          updateComparer_.SetPoliciesAfter(policiesAfter);
          // The commit and the snapshot increment happen under the same lock that readers take. A
          // reader that saw the old snapshot therefore always sees a changed value once the new
          // data is visible, and retries.
          lock (lock_)
          {
            db.Commit();
            snapshot_++;
          }
          tracer_.Info("_CommitPoliciesAndDefinitions completed");
          // CheckUpdated works on the lists captured before and after inside this transaction, so
          // it reflects exactly what this commit changed.
          return updateComparer_.CheckUpdated();
        }
        catch (Exception)
        {
          // Any failure inside the transaction undoes every delete and insert, including the
          // cleared definition tables, so readers never see a half-applied update.
          db.Rollback();
          throw;
        }
      }
      catch (SOperationAbortedException se)
      {
        tracer_.Error(se, "_CommitPoliciesAndDefinitions failed");
      }
      catch (Exception e)
      {
        tracer_.Error(e, "_CommitPoliciesAndDefinitions failed");
      }
      finally
      {
        ReleaseDBManager_(db);
      }
      // Every failure is logged and swallowed here, despite the documented exception, so callers
      // must treat null as "commit failed".
      return null;
    }

    /// <summary>
    /// Sets the current user. A null or empty <paramref name="userSID"/> sets the
    /// current user to invalid (and makes us use the machine policies)
    /// </summary>
    /// <exception cref="SOperationAbortedException">SOperationAbortedException with description of failure on error</exception>
    public void SetCurrentUser(string userSID, string userName)
    {
      // A null or empty SID drops every user table name and from-clause. User-storage reads then
      // return null, 0 or an empty list instead of querying.
      if (string.IsNullOrEmpty(userSID))
      {
        userSID_ = string.Empty;
        userName_ = string.Empty;
        policiesTableNameUser_ = null;
        policyDefinitionsTableNameUser_ = null;
        definitionItemsTableNameUser_ = null;
        fromDefinitionsUser_ = null;
        fromPoliciesUser_ = null;
        fromDefItemsUser_ = null;
        userPolicyAvailable_ = false;
        return;
      }
      DBManager db = null;
      try
      {
        db = dbMgrFactory_.AcquireConnectedDBManager();
        var builder = db.QueryBuilder;
        userSID_ = userSID;
        userName_ = userName ?? string.Empty;
        var tableName = GetUserTableName(userSID, userName_);
        tracer_.Info("User table name suffix is {0}", tableName);
        policiesTableNameUser_ = string.Format(PoliciesTableNameFormat, tableName);
        policyDefinitionsTableNameUser_ = string.Format(PolicyDefinitionsTableNameFormat, tableName);
        definitionItemsTableNameUser_ = string.Format(DefinitionItemsTableNameFormat, tableName);
        // The user tables are created before the from-clauses are built. CreateTables_ reads
        // userSID_ and userName_, so those must be assigned first.
        CreateTables_(true);

        fromDefinitionsUser_ = new IFromClause[] { builder.FromClause(policyDefinitionsTableNameUser_) };
        fromPoliciesUser_ = new IFromClause[] { builder.FromClause(policiesTableNameUser_) };
        fromDefItemsUser_ = new IFromClause[] { builder.FromClause(definitionItemsTableNameUser_) };

        // userPolicyAvailable_ gates every user-storage read. It is recomputed here and after each
        // commit.
        userPolicyAvailable_ = GetAllPolicies_(false, fromPoliciesUser_, null, db).Count > 0;
      }
      finally
      {
        dbMgrFactory_.ReleaseDBManager(db);
      }
    }
    #endregion  // 'IReadWritePolicyDataSource Implementation' region

    #region IReadOnlyPolicyDataSource Implementation -------------------------
    /// <summary>
    /// Gets definition metadata matching the given ids
    /// </summary>
    /// <exception cref="SOperationAbortedException">SOperationAbortedException on error</exception>
    public IList<PolicyDefinition> GetDefsMetadata(StorageType fromStorage,
                                                   params object[] defIds)
    {
      tracer_.Debug("GetDefsMetadata called");
      DBManager db = null;
      var results = new List<PolicyDefinition>();
      var from = fromDefinitionsMachine_;
      if (fromStorage == StorageType.User)
      {
        if (fromDefinitionsUser_ == null)
        {
          // Null, not an empty list, is returned when there is no user or no user policy. Callers
          // must distinguish this from "no matches".
          return null;
        }
        if (!userPolicyAvailable_)
        {
          return null;
        }
        from = fromDefinitionsUser_;
      }
      try
      {
        db = dbMgrFactory_.AcquireConnectedDBManager();
        var builder = db.QueryBuilder;
        IPredicate where = null;
        // With no ids, where stays null and every definition in the table is returned.
        if (defIds != null && defIds.Length > 0)
        {
          // The order of the values is ignored here
          var idsArr = new ArrayList(defIds.Length);
          foreach (var id in defIds)
          {
            idsArr.Add(builder.Value(ValidateId_(id)));
          }
          where = builder.BinaryPred(BinOperators.In, builder.ColumnName(AllTablesColumns.Id.ToString()),
            builder.Set(idsArr));
        }

        results.AddRange(GetAllDefs_(from, where, db));

        tracer_.Debug("GetDefsMetadata completed");
        return results;
      }
      catch (SOperationAbortedException)
      {
        throw;
      }
      catch (Exception e)
      {
        tracer_.Error(e, "GetDefsMetadata failed");
        throw SOperationAbortedException.FromException(e, Errors.INTERNAL_ERROR, "GetDefsMetadata failed");
      }
      finally
      {
        ReleaseDBManager_(db);
      }
    }

    /// <summary>
    /// Gets a single definition matching the given id
    /// </summary>
    /// <exception cref="SOperationAbortedException">SOperationAbortedException on error</exception>
    public PolicyDefinition GetDefMetadata(StorageType fromStorage,
                                           object defId)
    {
      if (fromStorage == StorageType.User)
      {
        if (fromDefinitionsUser_ == null)
        {
          return null;
        }
        if (!userPolicyAvailable_)
        {
          return null;
        }
      }
      // This throws if the id is not found, because indexing an empty list fails. That failure
      // surfaces as SOperationAbortedException from the wrapper only if it happens inside
      // GetDefsMetadata; here it is an ArgumentOutOfRangeException.
      return GetDefsMetadata(fromStorage, defId)[0];
    }

    /// <summary>
    /// Gets a definition item matching the given ids
    /// </summary>
    /// <exception cref="SOperationAbortedException">SOperationAbortedException on error</exception>
    public DefItem GetDefItem(StorageType fromStorage,
                              object definitionId,
                              object itemId)
    {
      tracer_.Debug("GetDefItem called");
      if (definitionId == null)
      {
        throw new SOperationAbortedException(Errors.ARG_NOT_FOUND, "Definition id is null");
      }
      if (itemId == null)
      {
        throw new SOperationAbortedException(Errors.ARG_NOT_FOUND, "itemId is null");
      }
      if (fromStorage == StorageType.User)
      {
        if (fromDefinitionsUser_ == null)
        {
          return null;
        }
        if (!userPolicyAvailable_)
        {
          return null;
        }
      }
      // This throws an exception in case the id is invalid
      var defId = ValidateId_(definitionId);
      DBManager db = null;
      try
      {
        // This is a snapshot-validating logic, see 'DLPPolicyDataSourceDB._SnapshotChanged'
        db = dbMgrFactory_.AcquireConnectedDBManager();
        ulong snapshot;
        // Optimistic read: the fetch runs without a transaction and is repeated until no commit
        // increments snapshot_ during it. Errors are held back until the snapshot is confirmed
        // stable, so a failure caused by a concurrent commit leads to a retry rather than a throw.
        // The loop has no retry limit.
        while (true)
        {
          // Get the current DB snapshot
          snapshot = TakeSnapshot_();

          object result = null;
          SOperationAbortedException sam = null;
          Exception exception = null;
          try
          {
            result = FetchDefItem_(db, defId, itemId, fromStorage);
          }
          catch (SOperationAbortedException soe)
          {
            sam = soe;
          }
          catch (Exception e)
          {
            exception = e;
          }
          // Only a stable snapshot makes the result, or the captured error, authoritative.
          if (!SnapshotChanged_(snapshot))
          {
            if (exception != null)
            {
              throw exception;
            }
            if (sam != null)
            {
              throw sam;
            }
            tracer_.Debug("GetDefItem completed");
            return (DefItem)result;
          }
          tracer_.Info("DB was changed during GetDefItem - retrying");
        }
      }
      catch (SOperationAbortedException)
      {
        throw;
      }
      catch (Exception e)
      {
        tracer_.Error(e, "GetDefItem failed");
        throw SOperationAbortedException.FromException(e, Errors.INTERNAL_ERROR, "GetDefItem failed");
      }
      finally
      {
        ReleaseDBManager_(db);
      }
    }

    /// <summary>
    /// Gets definition items matching the given item ids
    /// </summary>
    /// <exception cref="SOperationAbortedException">SOperationAbortedException on error</exception>
    public IList<DefItem> GetDefItems(StorageType fromStorage,
                                      object definitionId,
                                      IList<object> itemIds)
    {
      tracer_.Debug("GetDefItems called");
      if (definitionId == null)
      {
        throw new SOperationAbortedException(Errors.ARG_NOT_FOUND, "Definition id is null");
      }
      if (itemIds == null)
      {
        throw new ArgumentNullException("itemIds");
      }
      // An empty id list returns an empty list without touching the DB, because an IN () set would
      // otherwise be built with no members.
      if (itemIds.Count == 0)
      {
        return new List<DefItem>();
      }
      var from = fromDefItemsMachine_;
      if (fromStorage == StorageType.User)
      {
        if (fromDefinitionsUser_ == null)
        {
          return null;
        }
        if (!userPolicyAvailable_)
        {
          return null;
        }
        from = fromDefItemsUser_;
      }
      // This throws an exception in case the id is invalid
      var defId = ValidateId_(definitionId);
      DBManager db = null;
      try
      {
        // This is a snapshot-validating logic, see 'DLPPolicyDataSourceDB._SnapshotChanged'
        db = dbMgrFactory_.AcquireConnectedDBManager();
        var builder = db.QueryBuilder;
        ulong snapshot;
        while (true)
        {
          // Get the current DB snapshot
          snapshot = TakeSnapshot_();

          List<DefItem> result = null;
          SOperationAbortedException sam = null;
          Exception exception = null;
          PolicyDefinition definition = null;
          try
          {
            // Fetch the definition anyway, just to verify it really exists
            definition = FetchPolicyDefinition_(db, defId, fromStorage);
            if (definition != null)
            {
              // Build a query
              var select = builder.Select(allDefItemsColumns_, from, GetDefinitionIdsPred_(builder, defId, itemIds));
              // Executing 1 query for ALL itemIds
              using (var results = db.Select(select))
              {
                result = new List<DefItem>(results.Rows.Count);
                foreach (DataRow row in results.Rows)
                {
                  // Children are attached with further queries after the item rows are read, so
                  // one call may run many SELECTs. All of them fall within the same snapshot
                  // check.
                  var item = DefItem.CreateDefItem(Convert.ToInt32(row[AllTablesColumns.Id.ToString()]),
                                                   Convert.ToString(row[AllTablesColumns.Info.ToString()]),
                                                   definition, false);
                  var childrenString = Convert.ToString(row[AllTablesColumns.Children.ToString()]);
                  result.Add(AttachItemChildren_(item, childrenString, db, fromStorage));
                }
              }
            }
          }
          catch (SOperationAbortedException soe)
          {
            sam = soe;
          }
          catch (Exception e)
          {
            exception = e;
          }
          if (!SnapshotChanged_(snapshot))
          {
            if (exception != null)
            {
              throw exception;
            }
            if (sam != null)
            {
              throw sam;
            }
            tracer_.Debug("GetDefItems completed");
            return result;
          }
          tracer_.Info("DB was changed during GetDefItems - retrying");
        }
      }
      catch (SOperationAbortedException)
      {
        throw;
      }
      catch (Exception e)
      {
        tracer_.Error(e, "GetDefItems failed");
        throw SOperationAbortedException.FromException(e, Errors.INTERNAL_ERROR, "GetDefItems failed");
      }
      finally
      {
        ReleaseDBManager_(db);
      }
    }

    public IList<DefItem> GetAllDefItems(StorageType fromStorage,
                                         object definitionId,
                                         uint chunkNumber,
                                         ulong chunkSize,
                                         out bool moreItems)
    {
      tracer_.Debug("GetAllDefItems called");
      if (definitionId == null)
      {
        throw new SOperationAbortedException(Errors.ARG_NOT_FOUND, "Definition id is null");
      }
      moreItems = false;
      if (fromStorage == StorageType.User)
      {
        if (fromDefinitionsUser_ == null)
        {
          return null;
        }
        if (!userPolicyAvailable_)
        {
          return null;
        }
      }
      // This throws an exception in case the id is invalid
      var defId = ValidateId_(definitionId);
      DBManager db = null;
      try
      {
        // This is a snapshot-validating logic, see 'DLPPolicyDataSourceDB._SnapshotChanged'
        db = dbMgrFactory_.AcquireConnectedDBManager();
        // Get the definition
        PolicyDefinition definition = null;
        // results is kept outside the loop and reset to null on retry, so a stale partial result
        // from a changed snapshot is never returned.
        IList<DefItem> results = null;
        ulong snapshot;
        while (true)
        {
          // Get the current DB snapshot
          snapshot = TakeSnapshot_();

          SOperationAbortedException sam = null;
          Exception exception = null;
          try
          {
            definition = FetchPolicyDefinition_(db, defId, fromStorage);
            if (definition != null)
            {
              // FetchAllItems_ ignores chunkNumber and chunkSize and leaves moreItems false, so
              // all items of the definition are returned in one list.
              results = FetchAllItems_(db, definition, fromStorage, chunkNumber, chunkSize, out moreItems);
            }
          }
          catch (SOperationAbortedException soe)
          {
            sam = soe;
          }
          catch (Exception e)
          {
            exception = e;
          }
          if (!SnapshotChanged_(snapshot))
          {
            if (exception != null)
            {
              throw exception;
            }
            if (sam != null)
            {
              throw sam;
            }
            tracer_.Debug("GetAllDefItems completed");
            return results;
          }
          tracer_.Info("DB was changed during GetAllDefItems - retrying");
          results = null;
        }
      }
      catch (SOperationAbortedException)
      {
        throw;
      }
      catch (Exception e)
      {
        tracer_.Error(e, "GetAllDefItems failed");
        throw SOperationAbortedException.FromException(e, Errors.INTERNAL_ERROR, "GetAllDefItems failed");
      }
      finally
      {
        ReleaseDBManager_(db);
      }
    }

    /// <summary>
    /// Counts the number of values in the given definition
    /// </summary>
    /// <exception cref="SOperationAbortedException">SOperationAbortedException on error</exception>
    public int GetDefValuesCount(StorageType fromStorage,
                                 object definitionId)
    {
      tracer_.Debug("GetDefValuesCount called");
      if (definitionId == null)
      {
        throw new SOperationAbortedException(Errors.ARG_NOT_FOUND, "Definition has null id");
      }
      var from = fromDefItemsMachine_;
      if (fromStorage == StorageType.User)
      {
        // This checks fromDefItemsUser_ while the other reads check fromDefinitionsUser_. All
        // three are cleared and set together in SetCurrentUser.
        if (fromDefItemsUser_ == null)
        {
          return 0;
        }
        if (!userPolicyAvailable_)
        {
          return 0;
        }
        from = fromDefItemsUser_;
      }
      DBManager db = null;
      try
      {
        var defId = ValidateId_(definitionId);
        db = dbMgrFactory_.AcquireConnectedDBManager();
        var builder = db.QueryBuilder;
        var where = GetDefinitionIdsPred_(builder, defId, null);
        // From here we want to do 'IDataQueries.CountWhere', but that brings confusion into our code,
        // so we really don't really want them. In other hand, creating a count of distinct select seems too -
        // complicated (Maybe there's an easier way to describe using a ScalarValue that can be the result of a subquery, but
        // soon as I discovered that I've thrown this technique away).
        // So, instead, we simply do 'Select id from def_items where def_id = x.Id', and count the number
        // of rows
        var select = builder.Select(idColumn_, from, where);
        var result = db.Select(select);
        tracer_.Debug("GetDefValuesCount completed");
        // The count is the number of selected id rows. Every matching row is fetched to count it.
        return result.Rows.Count;
      }
      catch (SOperationAbortedException)
      {
        throw;
      }
      catch (Exception e)
      {
        tracer_.Error(e, "GetDefValuesCount failed");
        throw SOperationAbortedException.FromException(e, Errors.INTERNAL_ERROR, "GetDefValuesCount failed");
      }
      finally
      {
        ReleaseDBManager_(db);
      }
    }

    /// <summary>
    /// Checks if the given value exists in the given definition
    /// </summary>
    /// <param name="definitionId"></param>
    /// <param name="value"></param>
    /// <param name="compareMod">The way to compare the value to all other values</param>
    /// <returns>A list of item ids of the values</returns>
    public IList<object> CheckValueExistsInDef(StorageType fromStorage,
                                               object definitionId,
                                               string value,
                                               CompareModes compareMod)
    {
      tracer_.Debug("CheckValueExistsInDef called");
      if (definitionId == null)
      {
        throw new SOperationAbortedException(Errors.ARG_NOT_FOUND, "Definition has null id");
      }
      var from = fromDefItemsMachine_;
      if (fromStorage == StorageType.User)
      {
        if (fromDefItemsUser_ == null)
        {
          return null;
        }
        if (!userPolicyAvailable_)
        {
          return null;
        }
        from = fromDefItemsUser_;
      }
      DBManager db = null;
      try
      {
        var defId = ValidateId_(definitionId);
        db = dbMgrFactory_.AcquireConnectedDBManager();
        var builder = db.QueryBuilder;
        var where1 = GetDefinitionIdsPred_(builder, defId, null);
        // Parse the value to see if it makes sense for the requested compare mode
        var where2 = GetValueComparePredicate_(builder, value, compareMod);
        var where = PredicateUtils.CombinePredicates(builder, where1, where2, BinOperators.And);
        var select = builder.Select(idColumn_, from, where);
        // Check if we have any results
        var results = db.Select(select);
        var itemIds = new List<object>(results.Rows.Count);
        foreach (DataRow row in results.Rows)
        {
          itemIds.Add(Convert.ToInt32(row[AllTablesColumns.Id.ToString()]));
        }
        tracer_.Debug("CheckValueExistsInDef completed");
        return itemIds;
      }
      catch (SOperationAbortedException)
      {
        throw;
      }
      catch (Exception e)
      {
        tracer_.Error(e, "CheckValueExistsInDef failed");
        throw SOperationAbortedException.FromException(e, Errors.INTERNAL_ERROR, "CheckValueExistsInDef failed");
      }
      finally
      {
        ReleaseDBManager_(db);
      }
    }
    #endregion  // 'Implementation of IReadOnlyPolicyDataSource' region

    public IList<DlpPolicy> GetPolicies(StorageType fromStorage, string securityFeature)
    {
      return GetPolicies(fromStorage, securityFeature, true);
    }

    #region Security Features

    public IList<DlpPolicy> GetPolicies(StorageType fromStorage, string securityFeature, bool loadBody)
    {
      ArgumentGuard.NotNull(securityFeature, "securityFeature");
      tracer_.Info("GetPolicies({0}, {1}, {2})", securityFeature, fromStorage, loadBody);
      DBManager db = null;
      try
      {
        db = dbMgrFactory_.AcquireConnectedDBManager();

        // An empty feature string means no filter, so all policies of the storage are returned.
        var where = securityFeature.Length > 0 ? GetWhereFeature_(securityFeature, db.QueryBuilder) : null;

        IFromClause[] from = fromPoliciesMachine_;
        if (fromStorage == StorageType.User)
        {
          if (fromPoliciesUser_ == null)
          {
            // A user request with no current user yields an empty list, unlike the definition
            // reads, which return null.
            return new List<DlpPolicy>();
          }
          from = fromPoliciesUser_;
        }
        else if (fromStorage != StorageType.Machine)
        {
          throw new SOperationAbortedException(Errors.INVALID_PARAM, "The supported policy types are only Machine and User and not the received type: {0}", fromStorage.ToString());
        }
        var results = GetAllPolicies_(loadBody, from, where, db);
        tracer_.Info("GetPolicies completed, found {0} {1} policies", results.Count, fromStorage.ToString());

        // For the "$$$discovery" feature only one policy is returned. The first NoOverride policy
        // wins outright; otherwise the smallest Distance wins. For example, Distances 5, 2 and 7
        // with no NoOverride give the policy with 2. On equal Distances, the first one read is
        // kept.
        if (securityFeature == "$$$discovery" && results.Count > 0)
        {
          int minDistance = Int32.MaxValue;
          DlpPolicy matchingPolicy = null;
          foreach (var policy in results)
          {
            if (policy.GetBody("$$$discovery") != null)
            {
              if (policy.Distance < minDistance || policy.NoOverride)
              {
                matchingPolicy = policy;
                if (policy.NoOverride)
                {
                  minDistance = -1;
                  break;
                }
                minDistance = policy.Distance;
              }              
            }
          }
          results = new List<DlpPolicy>();
          if (matchingPolicy != null)
          {
            results.Add(matchingPolicy);
          }
        }

        tracer_.Info("{0} {1} policies returned from repository for request for {2} policies", results.Count,
          ReferenceEquals(from, fromPoliciesMachine_) ? MachineTablesNaming : "user", fromStorage);
        return results;
      }
      catch (SOperationAbortedException)
      {
        throw;
      }
      catch (Exception e)
      {
        tracer_.Error(e, "GetPolicies failed");
        throw SOperationAbortedException.FromException(e, Errors.INTERNAL_ERROR);
      }
      finally
      {
        ReleaseDBManager_(db);
      }
    }

    /// <summary>
    /// Gets all the policies from the store, starting with user-policies.
    /// </summary>
    /// <param name="securityFeature"></param>
    /// <param name="fromStorage"></param>
    /// <returns></returns>
    public IList<DlpPolicy> GetPolicies(string securityFeature, out StorageType fromStorage)
    {
      // User policies take precedence: machine ones are read only when the user query returns
      // nothing. fromStorage reports which storage answered.
      fromStorage = StorageType.User;
      var results = GetPolicies(fromStorage, securityFeature);
      if (results != null && results.Count > 0)
      {
        return results;
      }
      else
      {
        fromStorage = StorageType.Machine;
        // Machine
        return GetPolicies(fromStorage, securityFeature);
      }
    }
    #endregion

    #region IDataQueries Implementation, KeyValue table operations -----------
    public void StoreData(string key, string data, bool force)
    {
      dataStorage_.StoreData(key, data, force);
    }

    public string GetData(string key, bool validate)
    {
      return dataStorage_.GetData(key, validate);
    }

    public void DeleteData(string key)
    {
      dataStorage_.DeleteData(key);
    }
    #endregion  // 'KeyValue table operations' region
    #region IDisposable Implementation --------------------------------------
    /// <summary>
    /// Disposes of the data source
    /// </summary>
    public void Dispose()
    {
      dataStorage_.Dispose();
      ((IDisposable)dbMgrFactory_).Dispose();
    }
    #endregion  // 'IDisposable Implementation' region
    #endregion  // 'Public Interface' region
    #region Protected Implementation ---------------------------------------
    #region Threading-Safe Snapshot Logic ----------
    /// <summary>
    /// Checks if the snapshot has changed since last invocation of this method.
    /// </summary>
    /// <param name="snapshot">The last known snapshot</param>
    /// <returns>true if <paramref name="snapshot"/> is not equal to our current snapshot, false otherwise</returns>
    private bool SnapshotChanged_(ulong snapshot)
    {
      lock (lock_)
      {
        return snapshot_ != snapshot;
      }
    }

    private ulong TakeSnapshot_()
    {
      lock (lock_)
      {
        return snapshot_;
      }
    }
    #endregion  // 'Threading-Safe Snapshot Logic' region

    #region Utility Methods ----------------
    /// <summary>
    /// Creates specific policy definitions and policies tables
    /// </summary>
    /// <param name="forUser">True for "user" tables, false for "machine" tables</param>
    /// <exception cref="SOperationAbortedException">SOperationAbortedException on error</exception>
    private void CreateTables_(bool forUser)
    {
      tracer_.Debug("Creating Tables for {0}", forUser ? "user" : MachineTablesNaming);
      DBManager db = null;
      var postfix = forUser ? GetUserTableName(userSID_, userName_) : MachineTablesNaming;
      try
      {
        db = dbMgrFactory_.AcquireConnectedDBManager();
        foreach (var resourceName in execAssembly_.GetManifestResourceNames())
        {
          // Every embedded resource in this class's namespace ending in "sql" is run, with {0}
          // replaced by the machine or user suffix. The scripts must therefore escape any other
          // braces as {{ }}, or string.Format throws.
          if (resourceName.StartsWith(GetType().Namespace) && resourceName.ToLower().EndsWith("sql"))
          {
            var stream = execAssembly_.GetManifestResourceStream(resourceName);
            using (stream)
            {
              var reader = new StreamReader(stream);
              using (reader)
              {
                var sqlCmd = reader.ReadToEnd();
                sqlCmd = string.Format(sqlCmd, postfix);
                db.ExecuteNonQuery(sqlCmd);
                reader.Close();
              }
            }
          }
        }
        tracer_.Debug("_CreateTables completed");
      }
      catch (SOperationAbortedException)
      {
        throw;
      }
      catch (Exception e)
      {
        tracer_.Error(e, "_CreateTables failed");
        throw SOperationAbortedException.FromException(e, Errors.INTERNAL_ERROR);
      }
      finally
      {
        ReleaseDBManager_(db);
      }
    }

    /// <summary>
    /// Initializes the data members necessary for elegant query generation
    /// </summary>
    private void InitQueryComponents_()
    {
      DBManager db = null;
      try
      {
        db = dbMgrFactory_.AcquireConnectedDBManager();
        var builder = db.QueryBuilder;
        // From clauses
        idColumn_ = new IColumnName[] { builder.ColumnName(AllTablesColumns.Id.ToString()) };
        idRevMetadataColumns_ = new IColumnName[]{
          builder.ColumnName(AllTablesColumns.Id.ToString()), 
          builder.ColumnName(AllTablesColumns.Revision.ToString()),
          builder.ColumnName(AllTablesColumns.Metadata.ToString()) };
        fromDefinitionsMachine_ = new IFromClause[] { builder.FromClause(policyDefinitionsTableNameMachine_) };
        fromDefItemsMachine_ = new IFromClause[] { builder.FromClause(definitionItemsTableNameMachine_) };
        fromPoliciesMachine_ = new IFromClause[] { builder.FromClause(policiesTableNameMachine_) };

        // Column name lists
        allDefinitionsColumns_ = new IColumnName[]{
          builder.ColumnName(AllTablesColumns.Id.ToString()), 
          builder.ColumnName(AllTablesColumns.Revision.ToString()),
          builder.ColumnName(AllTablesColumns.Metadata.ToString()),
          builder.ColumnName(AllTablesColumns.Name.ToString()),
          builder.ColumnName(AllTablesColumns.Feature.ToString())};
        allDefItemsColumns_ = new IColumnName[]{
          builder.ColumnName(AllTablesColumns.Id.ToString()), 
          builder.ColumnName(AllTablesColumns.DefId.ToString()),
          builder.ColumnName(AllTablesColumns.Value.ToString()),
          builder.ColumnName(AllTablesColumns.Info.ToString()),
          builder.ColumnName(AllTablesColumns.Children.ToString())};
        idMetadataBodyColumns_ = new IColumnName[]
                                   {
                                     builder.ColumnName(AllTablesColumns.Id.ToString()),
                                     builder.ColumnName(AllTablesColumns.Metadata.ToString()),
                                     builder.ColumnName(AllTablesColumns.Body.ToString())
                                   };
        idMetadataColumns_ = new IColumnName[]{
          builder.ColumnName(AllTablesColumns.Id.ToString()), 
          builder.ColumnName(AllTablesColumns.Metadata.ToString()),
          builder.ColumnName(AllTablesColumns.Feature.ToString())};
        allPoliciesColumns_ = new IColumnName[]{
          builder.ColumnName(AllTablesColumns.Id.ToString()), 
          builder.ColumnName(AllTablesColumns.Metadata.ToString()),
          builder.ColumnName(AllTablesColumns.Body.ToString()),
          builder.ColumnName(AllTablesColumns.Feature.ToString())};
      }
      finally
      {
        dbMgrFactory_.ReleaseDBManager(db);
      }
    }

    /// <summary>
    /// Decrypts a definition
    /// From string to its original <see cref="Byte"/> array form.
    /// </summary>
    /// <param name="delta">The encrypted definition</param>
    /// <returns>Decrypted deinition</returns>
    private byte[] DecryptDefinition_(RawBytes delta)
    {
      byte[] encryptedDelta;
      byte[] deltaIV;
      CryptoUtils.DecomposeDefinition(delta.GetBytes(), out encryptedDelta, out deltaIV);
      // The key handle is opened lazily once and reused; zero means not yet opened. SetIV is
      // called on the shared handle before each decrypt, so the IV and decrypt pair is not atomic
      // across threads.
      if (policyEncryptionKeyHandle_ == 0)
      {
        policyEncryptionKeyHandle_ = secureStorage_.OpenKey(EncryptionKeyIndexes.PolicyServerSymmetricKey,
                                                            SSLEncryptionAlgorithms.AES);
      }
      secureStorage_.SetIV(policyEncryptionKeyHandle_, deltaIV);
      var plainBytes = secureStorage_.Decrypt(policyEncryptionKeyHandle_, encryptedDelta);
      return plainBytes;

    }

    /// <summary>
    /// Taking the delta definitions we need to save. 
    /// Decrypting, decompressing and importing them
    /// </summary>
    /// <param name="provider">definition Ids and delta definitions</param>
    /// <param name="dbManager">The DB manager to use</param>
    private void InsertDefinitionsDeltas_(IPolicyUpdateProvider provider,
                                           DBManager dbManager)
    {
      // Provider changes are handled first so that a full wipe precedes any deltas or full
      // definitions written later in the same transaction.
      if (provider.MachinePoliciesProviderChanged)
      {
        ClearAllDefinitionsTables_(true, dbManager);
      }
      if (provider.UserPoliciesProviderChanged)
      {
        ClearAllDefinitionsTables_(false, dbManager);
      }
      // In case we're updating policies - the shared predicate is expected to be
      // changed, clear that
      if (provider.MachinePoliciesUpdated)
      {
        EmptyDefinition_(ReservedDefinitions.SharedAcrossPolicies,
                         definitionItemsTableNameMachine_, dbManager);
      }
      if (definitionItemsTableNameUser_ != null && provider.UserPoliciesUpdated)
      {
        EmptyDefinition_(ReservedDefinitions.SharedAcrossPolicies,
                         definitionItemsTableNameUser_, dbManager);
      }

      // First empty the relevant definitions from the items table, then save the inflations to SQLs
      if (provider.DefinitionDeltas != null && provider.DefinitionDeltas.Count > 0)
      {
        // Flushing only happens when deltas are present, and always targets the machine items
        // table.
        if (provider.DefinitionsToFlush != null)
        {
          foreach (var defIdToFlush in provider.DefinitionsToFlush)
          {
            EmptyDefinition_(defIdToFlush, definitionItemsTableNameMachine_, dbManager);
          }
        }
        foreach (var delta in provider.DefinitionDeltas)
        {
          SaveDefinitionDelta_(delta, dbManager);
        }
      }

      // In case any complete definition is available, override existing
      if (provider.FullDefinitions != null)
      {
        // Each full definition replaces the existing machine items for its id.
        foreach (var definition in provider.FullDefinitions)
        {
          EmptyDefinition_(definition.Id, definitionItemsTableNameMachine_, dbManager);
          // (As of yet) NEVER save to user's tables! 
          SaveDef_(definition, true, dbManager);
        }
      }
    }

    private void SaveDefinitionDelta_(RawBytes delta, DBManager dbManager)
    {
      tracer_.Info("Attempting to Decrypt Definitions Delta");
      byte[] bytes = null;
      try
      {
        bytes = DecryptDefinition_(delta);
      }
      catch (Exception e)
      {
        // A decrypt failure aborts the whole commit; the caller rolls the transaction back.
        tracer_.Error(e, "Failed to decrypt Definition. Aborting save of policies and definitions");
        throw SOperationAbortedException.FromException(e, Errors.DLP_POLICY_DATABASE_ERROR);
      }

      tracer_.Info("Attempting to inflate definition delta");
      // The delta is inflated to a temp file and streamed through XmlReader instead of being held
      // in memory. The file is deleted in finally, and delete errors are ignored so they cannot
      // mask the original exception.
      var tempFile = Path.GetTempFileName();
      try
      {
        CompressionUtils.ExtractGZip(bytes, tempFile, 0, bytes.Length);
        tracer_.Info("Successfully inflated delta - inserting to db");
        using (var fileStream = File.Open(tempFile, FileMode.Open, FileAccess.Read))
        {
          using (var reader = XmlReader.Create(fileStream))
          {
            while (reader.Read())
            {
              // Only <definition> elements are imported. ReadOuterXml advances the reader past the
              // element onto the next node, which is checked again before the next Read.
              while ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "definition"))
              {
                var definition = PolicyDefinition.ImportDefinition(reader.ReadOuterXml());
                SaveDef_(definition, true, dbManager);
              }
            }
            GC.Collect();
          }
        }
      }
      finally
      {
        try
        {
          File.Delete(tempFile);
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Converts the given id to uint64, and validates it represents a valid id
    /// </summary>
    /// <exception cref="SOperationAbortedException">SOperationAbortedException if the supplied id is invalid</exception>
    private ulong ValidateId_(object id)
    {
      try
      {
        return NormalizeId_(id);
      }
      catch (Exception e)
      {
        tracer_.Error(e, "Invalid ID detected ({0})", id);
        throw new SOperationAbortedException(e, Errors.ARG_NOT_FOUND, id);
      }
    }

    #region Normalization Methods
    private ulong NormalizeId_(object id)
    {
      // Convert.ToUInt64 throws on null, non-numeric strings, negative numbers or overflow;
      // ValidateId_ turns that into ARG_NOT_FOUND.
      return Convert.ToUInt64(id);
    }

    private ulong NormalizeId_(ulong id)
    {
      return id;
    }

    private IList<DefItem> FetchAllItems_(DBManager dbManager, PolicyDefinition def, StorageType storageType,
      uint chunkNumber, ulong chunkSize, out bool moreItems)
    {
      moreItems = false;
      var builder = dbManager.QueryBuilder;
      var where = GetDefinitionIdsPred_(builder, def.Id, null);
      IList orderBy = new IOrderBy[]
                 {
                   builder.OrderBy(builder.ColumnName(AllTablesColumns.Id.ToString()),
                                   SortTypes.Ascending)
                 };

      // Any storage type other than Machine reads the user table, which is null when there is no
      // current user.
      IFromClause[] from = storageType == StorageType.Machine ? fromDefItemsMachine_ : fromDefItemsUser_;

      // 1. Query from DB.
      var select = builder.Select(allDefItemsColumns_,
                                  from, where, orderBy, null);
      var results = dbManager.Select(select);
      var items = new List<DefItem>(results.Rows.Count);
      foreach (DataRow row in results.Rows)
      {
        var item = DefItem.CreateDefItem(row[AllTablesColumns.Id.ToString()],
                                         Convert.ToString(row[AllTablesColumns.Info.ToString()]), def, false);
        var childrenString = Convert.ToString(row[AllTablesColumns.Children.ToString()]);

        // 2. Fill and attach children to ItemList.
        items.Add(AttachItemChildren_(item, childrenString, dbManager, storageType));
      }
      return items;
    }

    /// <summary>
    /// Creates a predicate representing the definition ids check
    /// </summary>
    /// <exception cref="ArgumentNullException">Thrown if <paramref name="defId"/> is null</exception>
    private IPredicate GetDefinitionIdsPred_(IQueryBuilder builder,
                                             object defId,
                                             IList<object> itemIds)
    {
      if (defId == null)
      {
        throw new ArgumentNullException("defId");
      }
      // Item ids are passed through as given, without normalizing, and are combined with the
      // definition id using AND.
      var where = PredicateUtils.CreateEqualsPredicate(builder, AllTablesColumns.DefId.ToString(), defId);
      if (itemIds != null)
      {
        var itemIdsList = new ArrayList(itemIds.Count);
        foreach (var id in itemIds)
        {
          itemIdsList.Add(builder.Value(id));
        }
        var itemsPred = builder.BinaryPred(BinOperators.In,
                                           builder.ColumnName(AllTablesColumns.Id.ToString()),
                                           builder.Set(itemIdsList));
        where = builder.BinaryPred(BinOperators.And, where, itemsPred);
      }
      return where;
    }

    /// <summary>
    /// Creates a predicate representing a value comparision in a DefItem
    /// </summary>
    /// <param name="value"></param>
    private IPredicate GetValueComparePredicate_(IQueryBuilder builder,
                                                 string value,
                                                 CompareModes compareMod)
    {
      // Regex mode compares the stored value for exact equality with the pattern string, so an
      // empty pattern is allowed.
      if (value.Length == 0 && compareMod != CompareModes.Regex)
      {
        throw new SOperationAbortedException(Errors.INVALID_PARAM, "value must not be empty for this compare mode");
      }
      double dVal = -1;
      if (compareMod == CompareModes.AtLeast && !Double.TryParse(value, out dVal))
      {
        throw new SOperationAbortedException(Errors.INVALID_PARAM, "value must be of a numeric type for this compare mode");
      }
      IPredicate result = null;
      switch (compareMod)
      {
        case CompareModes.StartsWith:
          // The LIKE patterns do not escape '%' or '_' inside value, so those characters act as
          // wildcards.
          result = builder.BinaryPred(BinOperators.Like,
                                           builder.ColumnName(AllTablesColumns.Value.ToString()),
                                           builder.Value(string.Format("{0}%", value)));
          break;
        case CompareModes.EndsWith:
          result = builder.BinaryPred(BinOperators.Like,
                                           builder.ColumnName(AllTablesColumns.Value.ToString()),
                                           builder.Value(string.Format("%{0}", value)));
          break;
        case CompareModes.Contains:
          result = builder.BinaryPred(BinOperators.Like,
                                           builder.ColumnName(AllTablesColumns.Value.ToString()),
                                           builder.Value(string.Format("%{0}%", value)));
          break;
        case CompareModes.Regex:
          result = builder.BinaryPred(BinOperators.Equal,
                                           builder.ColumnName(AllTablesColumns.Value.ToString()),
                                           builder.Value(value));
          break;
        case CompareModes.AtLeast:
          // AtLeast compares the text column with a double; the outcome depends on how the
          // database coerces the types.
          result = builder.BinaryPred(BinOperators.GreaterThanOrEqual,
                                            builder.ColumnName(AllTablesColumns.Value.ToString()),
                                            builder.Value(dVal));
          break;
        default:
          throw new SOperationAbortedException(Errors.INVALID_PARAM, "Invalid value of CompareModes");
      }
      return result;
    }

    /// <summary>
    /// Creates a filter predicate for the "definition_id" field
    /// </summary>      
    private IPredicate GetDefItemsPredicate_(IQueryBuilder builder,
                                            object defId)
    {
      if (defId == null)
      {
        throw new ArgumentNullException("defId");
      }
      return builder.BinaryPred(BinOperators.Equal,
                                       builder.ColumnName(AllTablesColumns.DefId.ToString()),
                                       builder.Value(defId));
    }

    /// <summary>
    /// Creates a filter predicate for the "id" field
    /// </summary>
    private IPredicate GetIdPredicate_(IQueryBuilder builder, object id)
    {
      return PredicateUtils.CreateEqualsPredicate(builder, AllTablesColumns.Id.ToString(), id);
    }

    private IPredicate GetFeaturePredicate_(IQueryBuilder builder, string feature)
    {
      return PredicateUtils.CreateLikePredicate(builder, AllTablesColumns.Feature.ToString(), feature);
    }

    /// <summary>
    /// Creates a filter predicate for the "name" field
    /// </summary>
    private IPredicate GetNamePredicate_(IQueryBuilder builder, string policyName)
    {
      return PredicateUtils.CreateEqualsPredicate(builder, AllTablesColumns.Name.ToString(), policyName);
    }

    private IPredicate GetWhereFeature_(string feature, IQueryBuilder builder)
    {
      return PredicateUtils.CreateLikePredicate(builder, AllTablesColumns.Feature.ToString(), feature);
    }

    /// <summary>
    /// Fetch policies and parse them into a object
    /// </summary>
    /// <param name="loadBody"></param>
    /// <param name="from">The table</param>
    /// <param name="where">The where clause</param>
    /// <param name="dbManager"></param>
    /// <returns></returns>
    private List<DlpPolicy> GetAllPolicies_(bool loadBody, IFromClause[] from,
                                            IPredicate where,
                                            DBManager dbManager)
    {
      try
      {
        var queryBuilder = dbManager.QueryBuilder;
        var select = queryBuilder.Select(loadBody ? idMetadataBodyColumns_ : idMetadataColumns_, from, where);
        var results = dbManager.Select(select);
        var policies = new List<DlpPolicy>(results.Rows.Count);
        foreach (DataRow row in results.Rows)
        {
          try
          {
            var policy = DlpPolicy.CreatePolicy(Convert.ToString(row[AllTablesColumns.Metadata.ToString()]),
                                                Convert.ToUInt64(row[AllTablesColumns.Id.ToString()]), false);
            if (loadBody)
            {
              policy.BodiesString = Convert.ToString(row[AllTablesColumns.Body.ToString()]);
            }
            else
            {
              var features = Convert.ToString(row[AllTablesColumns.Feature.ToString()]);
              // Without the body, each comma-separated feature becomes an empty parameterized
              // body. This lets the comparer and feature filters work without loading bodies.
              foreach (var feature in features.Split(','))
              {
                if (!string.IsNullOrEmpty(feature))
                {
                  policy.SetBody(new ParameterizedPolicyBody(feature));
                }
              }
            }
            policies.Add(policy);
          }
          catch (Exception e)
          {
            // A row that fails to parse is logged and skipped, so one bad policy does not fail the
            // whole read.
            tracer_.Error(e, "Failed to read policy {0}", row[AllTablesColumns.Id.ToString()]);
          }
        }
        return policies;
      }
      catch (Exception e)
      {
        tracer_.Error(e, "GetAllPolicies failed");
        throw SOperationAbortedException.FromException(e, Errors.INTERNAL_ERROR);
      }
    }

    /// <summary>
    /// Deletes all data from the relative policies table
    /// </summary>
    /// <param name="machine">True for the machine policies table, false for the user policies table</param>
    /// <param name="policiesDbManager"></param>
    private void DeleteAll_(bool machine,
                            DBManager policiesDbManager)
    {
      var builder = policiesDbManager.QueryBuilder;
      string policiesTable = null;
      if (machine)
      {
        policiesTable = policiesTableNameMachine_;
      }
      else
      {
        policiesTable = policiesTableNameUser_;
      }
      if (policiesTable != null)
      {
        var deletePolicies = builder.DeleteWhere(policiesTable, null);
        policiesDbManager.Delete(deletePolicies);
      }
    }

    /// <summary>
    /// Clears the definitions tables of the relative machine/user
    /// </summary>
    /// <param name="machine">True for the machine tables, false for the user tables</param>
    /// <param name="policiesDbManager"></param>
    private void ClearAllDefinitionsTables_(bool machine,
                                            DBManager policiesDbManager)
    {
      var builder = policiesDbManager.QueryBuilder;
      string definitionItems = null;
      string definitions = null;
      if (machine)
      {
        definitionItems = definitionItemsTableNameMachine_;
        definitions = policyDefinitionsTableNameMachine_;
      }
      else
      {
        definitionItems = definitionItemsTableNameUser_;
        definitions = policyDefinitionsTableNameUser_;
      }
      // A null user items table means there is no current user, and both user tables are then
      // skipped together.
      if (definitionItems != null)
      {
        var deleteDefItems = builder.DeleteWhere(definitionItems, null);
        policiesDbManager.Delete(deleteDefItems);
        deleteDefItems = builder.DeleteWhere(definitions, null);
        policiesDbManager.Delete(deleteDefItems);
      }
    }

    /// <summary>
    /// Commits the given policies.
    /// </summary>
    private void CommitPolicies_(bool machine,
                                IList<DlpPolicy> policies,
                                DBManager policiesDbManager)
    {
      string policiesTable = null;
      if (machine)
      {
        // An empty machine policy list is treated as an error and keeps the old policies, while an
        // empty user list clears them.
        if (policies == null || policies.Count == 0)
        {
          tracer_.Warning("No machine policies arrived. " +
                          "This is an erroneous situation. The old machine policies are kept");
          return;
        }
        policiesTable = policiesTableNameMachine_;
      }
      else
      {
        // User logs-off - Use default
        ClearAllDefinitionsTables_(false,
                                   policiesDbManager);
        // NOTE: No new user policies might mean that the user is a local one
        if (policies == null || policies.Count == 0)
        {
          tracer_.Info("Received 0 user policies - clearing list");
          // Before reusing this method outside the current class, throw out this statement.
          DeleteAll_(false, policiesDbManager);
          return;
        }
        policiesTable = policiesTableNameUser_;
      }
      DeleteAll_(machine, policiesDbManager);
      // Save new policies
      tracer_.Info("Received {0} policies - saving", policies.Count);
      var modifiedInlineDefs = new Dictionary<ulong, PolicyDefinition>();
      var builder = policiesDbManager.QueryBuilder;
      foreach (var dlpPolicy in policies)
      {
        foreach (var body in dlpPolicy)
        {
          foreach (var inlineDef in body.InlineDefinitions)
          {
            var defId = Convert.ToUInt64(inlineDef.Id);
            // When several policies carry the same inline definition id, their modifications are
            // merged into one definition before saving.
            if (modifiedInlineDefs.ContainsKey(defId))
            {
              modifiedInlineDefs[defId] = SummarizeModifications_(modifiedInlineDefs[defId], inlineDef);
            }
            else
            {
              modifiedInlineDefs[defId] = inlineDef;
            }
          }
        }
        var features = dlpPolicy.GetFeaturesString();
        var body2 = dlpPolicy.BodiesString;
        // The body is cleared while serializing metadata so that ToString(true) excludes it; it is
        // stored separately in the Body column and then restored on the object.
        dlpPolicy.BodiesString = string.Empty;
        var insert = builder.InsertFromValues(policiesTable, allPoliciesColumns_, new IValue[] 
            { 
              builder.Value(dlpPolicy.Id),
              builder.Value(dlpPolicy.ToString(true)),
              builder.Value(body2),
              builder.Value(features), 
            }
          );
        dlpPolicy.BodiesString = body2;
        policiesDbManager.Insert(insert);
      }
      // Handle inline definitions
      tracer_.Info("Saving inline definitions");
      if (machine)
      {
        // Create new mod descriptor, and save the normal way
        foreach (var def in modifiedInlineDefs.Values)
        {
          tracer_.Info("Saving modifications to definition {0}", def.Id);
          EmptyDefinition_(def.Id, machine ? definitionItemsTableNameMachine_ : definitionItemsTableNameUser_, policiesDbManager);
          SaveDef_(def, true, policiesDbManager);
        }
      }
      else
      {
        foreach (var def in modifiedInlineDefs.Values)
        {
          tracer_.Info("Saving modifications to definition {0}", def.Id);
          // User inline definitions are saved into the user tables, which were just cleared above.
          SaveDef_(def, false, policiesDbManager);
        }
      }
      tracer_.Info("Done saving inline definitions");
    }

    private PolicyDefinition SummarizeModifications_(PolicyDefinition modsA, PolicyDefinition modsB)
    {
      // The items of modsA are merged into modsB, and modsB is returned; the caller's stored
      // object is replaced by modsB.
      foreach (var addedItem in modsA.ModificationsDescriptor.AddedItems)
      {
        modsB.ModificationsDescriptor.AddItem(addedItem);
      }
      foreach (var editedItem in modsA.ModificationsDescriptor.EditedItems)
      {
        modsB.ModificationsDescriptor.EditItem(editedItem);
      }
      foreach (var removedItem in modsA.ModificationsDescriptor.RemovedItems)
      {
        modsB.ModificationsDescriptor.RemoveItem(removedItem);
      }
      return modsB;
    }

    /// <summary>
    /// Releases a DBManger. Returns true on success and false on failure.
    /// </summary>
    /// <param name="dbManager">The manager to release.</param>
    /// <returns>true on success and false on failure.</returns>
    private bool ReleaseDBManager_(DBManager dbManager)
    {
      var result = true;
      if (dbManager == null)
      {
        return result;
      }
      try
      {
        dbMgrFactory_.ReleaseDBManager(dbManager);
      }
      catch (Exception e)
      {
        tracer_.Error(e, "Failed to release the specified DB manager.");
        result = false;
      }
      return result;
    }

    private IColumnAssignment GetColumnAssignment_(AllTablesColumns column, object value)
    {
      DBManager db = null;
      try
      {
        db = dbMgrFactory_.AcquireConnectedDBManager();
        var builder = db.QueryBuilder;
        return builder.ColumnAssignment(column.ToString(), builder.Value(value));
      }
      finally
      {
        dbMgrFactory_.ReleaseDBManager(db);
      }
    }

    /// <summary>
    /// Fetches children from db if available
    /// </summary>
    private DefItem AttachItemChildren_(DefItem parent, string childrenStr, DBManager dbManager, StorageType storageType)
    {
      var children = DefinitionRelationParsers.ParseChildrenString(childrenStr);
      foreach (var id in children.Keys)
      {
        var relData = children[id];
        if (relData.ItemId != null)
        {
          // A child is looked up in the requested storage first and then in the other one, so user
          // items may refer to machine items and the reverse.
          var childItem = FetchDefItem_(dbManager, relData.DefId, relData.ItemId, storageType) ?? FetchDefItem_(dbManager, relData.DefId, relData.ItemId, storageType == StorageType.User ? StorageType.Machine : StorageType.User);
          if (childItem == null)
          {
            throw new SOperationAbortedException(Errors.INTERNAL_ERROR, "_AttachItemChildren - Could not find item {0} of Definition {1}", relData.ItemId, relData.DefId);
          }
          parent.Children.Add(id, childItem);
        }
        else
        {
          // Child definitions are always looked up in machine storage.
          var childItem = FetchPolicyDefinition_(dbManager, relData.DefId, StorageType.Machine);
          if (childItem == null)
          {
            throw new SOperationAbortedException(Errors.INTERNAL_ERROR, "_AttachItemChildren - Could not find Definition {0}", relData.DefId);
          }
          parent.Children.Add(id, childItem);
        }
      }
      return parent;
    }

    /// <summary>
    /// Fetches a single <c>DefItem</c> from the database
    /// </summary>
    /// <exception cref="SOperationAbortedException">On error</exception>
    private DefItem FetchDefItem_(DBManager dbManager, object definitionId, object itemId, StorageType storageType)
    {
      var definition = FetchPolicyDefinition_(dbManager, definitionId, storageType);
      if (definition == null)
      {
        return null;
      }
      return FetchDefItem_(dbManager, definition, itemId, storageType);
    }
    private DefItem FetchDefItem_(DBManager dbManager, PolicyDefinition definition, object itemId, StorageType storageType)
    {
      var builder = dbManager.QueryBuilder;
      var where = GetDefinitionIdsPred_(builder, definition.Id, new object[] { itemId });
      IFromClause[] from = storageType == StorageType.Machine ? fromDefItemsMachine_ : fromDefItemsUser_;
      var select = builder.Select(allDefItemsColumns_, from, where, null, null);
      DefItem result = null;
      // The result set is disposed before AttachItemChildren_ runs its own SELECTs on the same
      // table.
      string childrenString = null; // Temporary storage, so we'll first be able to close the reader (For MSSQL just in case - this enables us reading the definitionitems_ table when reading the _Children_ column) before we continue with the following SELECTs introduced by _AttachItemChildren_
      var results = dbManager.Select(select);
      try
      {
        if (results.Rows.Count == 0)
        {
          tracer_.Error("_FetchDefItem failed to find an item for id {0}, defId {1}", itemId, definition.Id);
          throw new SOperationAbortedException(Errors.ITEM_NOT_FOUND);
        }
        if (results.Rows.Count > 1)
        {
          tracer_.Error("_FetchDefItem found {0} items for id {1}, defId {2}. The Select statement was: {3}", results.Rows.Count, itemId, definition.Id, select.ToString());
          throw new SOperationAbortedException(Errors.INTERNAL_ERROR);
        }
        var row = results.Rows[0];
        result = DefItem.CreateDefItem(row[AllTablesColumns.Id.ToString()],
                                         Convert.ToString(row[AllTablesColumns.Info.ToString()]), definition, false);
        childrenString = Convert.ToString(row[AllTablesColumns.Children.ToString()]);
      }
      finally
      {
        if (results != null)
        {
          results.Dispose();
        }
      }
      return AttachItemChildren_(result, childrenString, dbManager, storageType);

    }

    private IInsert GetDefItemInsert_(IQueryBuilder builder,
                                      DefItem item,
                                      object defId,
                                      string tableName)
    {
      var childrenString = item.ChildrenString;
      if (childrenString == null)
      {
        childrenString = string.Empty;
      }
      // childrenString is Long and not Text - we'd better use the ItemContents SB to store this
      item.ChildrenString = string.Empty;
      return builder.InsertFromValues(tableName, allDefItemsColumns_, new IValue[] 
          { 
            builder.Value(item.Id),
            builder.Value(defId),
            builder.Value(item.Value),
            builder.Value(item.ToString()),
            builder.Value(childrenString)
          }
        );
    }

    /// <summary>
    /// Fetches a single <c>PolicyDefinition</c> from the database
    /// </summary>
    /// <exception cref="SOperationAbortedException">On error</exception>
    private PolicyDefinition FetchPolicyDefinition_(DBManager db,
                                                    object defId,
                                                    StorageType storageType)
    {
      return FetchPolicyDefinition_(db, defId, storageType == StorageType.Machine ? fromDefinitionsMachine_ : fromDefinitionsUser_);
    }
    /// <summary>
    /// Fetches a single <c>PolicyDefinition</c> from the database
    /// </summary>
    /// <exception cref="SOperationAbortedException">On error</exception>
    private PolicyDefinition FetchPolicyDefinition_(DBManager dbManager,
                                                    object defId,
                                                    IFromClause[] from)
    {
      try
      {
        ArgumentGuard.NotNull(defId, "defId");
        ArgumentGuard.NotNull(from, "from");
        // If we get rid of the cast to ulong we must know the DB is case non-sensetive!
        // IQueryBuilder insists on querying properly for integers
        ValidateId_(defId);
        var builder = dbManager.QueryBuilder;
        var where = GetIdPredicate_(builder, defId);
        var select = builder.Select(idRevMetadataColumns_, from, where);
        var results = dbManager.Select(select);
        if (results.Rows.Count == 0)
        {
          return null;
        }
        if (results.Rows.Count > 1)
        {
          tracer_.Error("_FetchPolicyDefinition found {0} definitions with id {1}", results.Rows.Count, defId);
          throw new SOperationAbortedException(Errors.INTERNAL_ERROR);
        }
        return PolicyDefinition.CreateDefinition(
          Convert.ToString(results.Rows[0][AllTablesColumns.Metadata.ToString()]),
          Convert.ToInt32(results.Rows[0][AllTablesColumns.Id.ToString()]),
          false);
      }
      catch (SOperationAbortedException)
      {
        throw;
      }
      catch (Exception e)
      {
        tracer_.Error(e, "_FetchPolicyDefinition failed");
        throw SOperationAbortedException.FromException(e, Errors.INTERNAL_ERROR);
      }
    }

    private IDelete GetDefItemDelete_(IQueryBuilder builder,
                                      DefItem item,
                                      object defId,
                                      string tableName)
    {
      return builder.DeleteWhere(tableName, GetDefinitionIdsPred_(builder, defId, new object[] { item.Id }));
    }

    private IList<PolicyDefinition> GetAllDefs_(IFromClause[] from,
                                                IPredicate where,
                                                DBManager dbManager)
    {
      try
      {
        var builder = dbManager.QueryBuilder;
        var select = builder.Select(idRevMetadataColumns_, from, where);
        var results = dbManager.Select(select);
        var defs = new List<PolicyDefinition>(results.Rows.Count);
        foreach (DataRow row in results.Rows)
        {
          defs.Add(PolicyDefinition.CreateDefinition(
            Convert.ToString(row[AllTablesColumns.Metadata.ToString()]),
            Convert.ToInt32(row[AllTablesColumns.Id.ToString()]),
            false));
        }
        return defs;
      }
      catch (Exception e)
      {
        tracer_.Error(e, "_GetAllDefs failed");
        throw SOperationAbortedException.FromException(e, Errors.INTERNAL_ERROR);
      }
    }

    private void SaveDef_(PolicyDefinition def, bool machine, DBManager defsDbManager)
    {
      // def.Name is read before the null check, so a null def throws NullReferenceException here
      // rather than ArgumentNullException.
      tracer_.Info("SaveDef called for Definition {0}", def.Name);
      if (def == null)
      {
        throw new ArgumentNullException("def");
      }

      var id = ValidateId_(def.Id);
      
      var definitionsTableName = machine ? policyDefinitionsTableNameMachine_ : policyDefinitionsTableNameUser_;
      var definitionItemsTableName = machine ? definitionItemsTableNameMachine_ : definitionItemsTableNameUser_;
      var builder = defsDbManager.QueryBuilder;
      // The definition row is replaced by deleting and then inserting, so a repeated id leaves
      // exactly one row. Its items stay unless the modification descriptor touches them.
      var delete = builder.DeleteWhere(definitionsTableName, GetIdPredicate_(builder, id));
      defsDbManager.Delete(delete);

      // remove modifications descriptor before inserting in DB
      var mods = def.ModificationsDescriptor;
      // The modification descriptor is detached so it is not serialized into Metadata. It is not
      // restored, so def no longer carries it after saving.
      def.ModificationsDescriptor = null;

      // add the (updated) definition itself
      var insert = builder.InsertFromValues(definitionsTableName, allDefinitionsColumns_, new IValue[] 
          { 
            builder.Value(id),
            builder.Value(def.Revision),
            builder.Value(def.ToString(true)),
            builder.Value(def.Name),            
            builder.Value(string.Empty)
          }
        );
      defsDbManager.Insert(insert);

      if (mods != null)
      {
        // delete all items related to removed items/children
        foreach (var item in mods.AddedItems)
        {
          // Added and edited items are deleted before they are inserted, so applying the same
          // delta twice does not create duplicate rows.
          defsDbManager.Delete(GetDefItemDelete_(builder, item, id, definitionItemsTableName));
          defsDbManager.Insert(GetDefItemInsert_(builder, item, id, definitionItemsTableName));
        }
        foreach (var item in mods.EditedItems)
        {
          defsDbManager.Delete(GetDefItemDelete_(builder, item, id, definitionItemsTableName));
          defsDbManager.Insert(GetDefItemInsert_(builder, item, id, definitionItemsTableName));
        }
        foreach (var item in mods.RemovedItems)
        {
          defsDbManager.Delete(GetDefItemDelete_(builder, item, id, definitionItemsTableName));
        }
      }
    }

    /// <summary>
    /// Checks if the "readonly defs" for a policy id are empty
    /// </summary>
    private bool IsSharedDefEmpty_(ulong definitionId, DBManager defsDbManager)
    {
      var builder = defsDbManager.QueryBuilder;
      var dbSelect = builder.Select((IList)new IExpression[] { builder.FuncCount(builder.ColumnName(AllTablesColumns.Id.ToString())) },
        fromDefItemsMachine_, GetDefItemsPredicate_(builder, definitionId));
      var count = Convert.ToInt32(defsDbManager.ExecuteScalar(dbSelect));
      return (count == 0);
    }

    private void EmptyDefinition_(object definitionId,
                                  string tableName,
                                  DBManager defsDbManager)
    {
      var defId = ValidateId_(definitionId);
      var builder = defsDbManager.QueryBuilder;
      var deleteDef = builder.DeleteWhere(tableName, GetDefItemsPredicate_(builder, defId));
      defsDbManager.Delete(deleteDef);
    }
    #endregion 'Normalization Methods' region

    private class PolicyUpdateComparer
    {
      public PolicyUpdateComparer()
      {
        before_ = new List<PolicyDetails_>();
        after_ = new List<PolicyDetails_>();
      }

      /// <summary>
      /// The result lists the body or feature names whose subscribers must be told of a change.
      /// When one side is empty, every body on the other side counts as changed.
      /// </summary>
      public IList<string> CheckUpdated()
      {
        // No policies before and after => no updates occurred
        var result = new List<string>();
        if (IsCollectionNullOrEmpty_(before_) && IsCollectionNullOrEmpty_(after_))
          return result;

        // Policies after exist, but not before => all policies updated
        if (IsCollectionNullOrEmpty_(before_))
          return ExtractBodyNames_(after_);

        // Policies before exist, but not after => all policies updated
        if (IsCollectionNullOrEmpty_(after_))
          return ExtractBodyNames_(before_);

        // Both collections non-empty, need to compare them
        return ComparePolicies_(SummarizePolicies_(before_), SummarizePolicies_(after_));
      }

      public void Reset()
      {
        before_.Clear();
        after_.Clear();
      }

      public void SetPoliciesBefore(IList<DlpPolicy> policies)
      {
        SetPoliciesToCollection_(before_, policies);
      }

      public void SetPoliciesAfter(IList<DlpPolicy> policies)
      {
        SetPoliciesToCollection_(after_, policies);
      }

      private void SetPoliciesToCollection_(IList<PolicyDetails_> col, IList<DlpPolicy> policies)
      {
        if (policies == null)
          return;

        foreach (var dlpPolicy in policies)
        {
          col.Add(new PolicyDetails_(dlpPolicy.Name, dlpPolicy.GetFeaturesStrings(), dlpPolicy.Revision));
        }
      }

      private bool IsCollectionNullOrEmpty_(IList<PolicyDetails_> col)
      {
        return ((col == null) || (col.Count == 0));
      }

      private IList<string> ExtractBodyNames_(IList<PolicyDetails_> policyDetails)
      {
        var updatedBodies = new Dictionary<string, bool>();
        foreach (var policyDetailse in policyDetails)
        {
          foreach (var bodyName in policyDetailse.BodyNames)
          {
            updatedBodies[bodyName] = true;
          }
        }
        var result = new string[updatedBodies.Keys.Count];
        updatedBodies.Keys.CopyTo(result, 0);
        return result;
      }

      /// <summary>
      /// Summarizes policies before and after commiting changes to policies.
      /// The format is a dictionary with policy's body name as the key, and the
      /// value is another dictionary, with the structure being PolicyName / Policy's Revision
      /// </summary>
      /// <param name="policyDetails"></param>
      /// <returns></returns>
      private Dictionary<string, Dictionary<string, uint>> SummarizePolicies_(IList<PolicyDetails_> policyDetails)
      {
        var result = new Dictionary<string, Dictionary<string, uint>>();
        foreach (var policyDetail in policyDetails)
        {
          foreach (var bodyName in policyDetail.BodyNames)
          {
            if (!result.ContainsKey(bodyName))
            {
              result.Add(bodyName, new Dictionary<string, uint>());
            }
            // If two policies share a name within a body, the later revision overwrites the
            // earlier one.
            result[bodyName][policyDetail.PolicyName] = policyDetail.PolicyRevision;
          }
        }
        return result;
      }

      /// <summary>
      /// Compares policies before and after commiting changes.
      /// If a body name exists in the "after" list of policies but does not exist
      /// in the "before" list, it's considered a new body - we return it.
      /// If a body name doesn't exist in the "after" list of policies but does exist
      /// in the "before" list, it is a removed body - we also return it.
      /// If body name exists in the "after" list of policies but the policy inside it
      /// has an updated revision, we also need to update the corresponding subscribers for that
      /// body
      /// </summary>
      private IList<string> ComparePolicies_(Dictionary<string, Dictionary<string, uint>> summaryBefore,
        Dictionary<string, Dictionary<string, uint>> summaryAfter)
      {
        var result = new Dictionary<string, bool>();

        foreach (var body in summaryBefore.Keys)
        {
          if (!summaryAfter.ContainsKey(body))
          {
            result[body] = true;
            continue;
          }
          foreach (var policy in summaryBefore[body].Keys)
          {
            if (!summaryAfter[body].ContainsKey(policy))
            {
              result[body] = true;
              break;
            }
            if (summaryAfter[body][policy] != summaryBefore[body][policy])
            {
              result[body] = true;
              break;
            }
          }
        }
        // Revision changes were already caught in the first pass, so this pass only looks for
        // bodies and policies that are new.
        foreach (var body in summaryAfter.Keys)
        {
          if (!summaryBefore.ContainsKey(body))
          {
            result[body] = true;
            continue;
          }
          foreach (var policy in summaryAfter[body].Keys)
          {
            if (!summaryBefore[body].ContainsKey(policy))
            {
              result[body] = true;
              break;
            }
          }
        }
        var updatedBodies = new string[result.Keys.Count];
        result.Keys.CopyTo(updatedBodies, 0);
        return updatedBodies;
      }

      /// <summary>
      /// Holds details for a policy so they could be compared before
      /// and after doing changes to policies.
      /// </summary>
      private struct PolicyDetails_
      {
        private readonly string policyName_;
        private readonly string[] bodyNames_;
        private readonly uint policyRevision_;

        public PolicyDetails_(string policyName, string[] bodyNames, uint revision)
        {
          policyName_ = policyName;
          bodyNames_ = bodyNames;
          policyRevision_ = revision;
        }

        public string PolicyName
        {
          get { return policyName_; }
        }

        public string[] BodyNames
        {
          get { return bodyNames_; }
        }

        public uint PolicyRevision
        {
          get { return policyRevision_; }
        }
      }
      private IList<PolicyDetails_> before_;
      private IList<PolicyDetails_> after_;
    }

    #endregion
    #endregion
  }
}
