/*
 * Reads and writes DLP policies and their publish configuration in a relational database, and is
 * registered through the Service attribute. Most public methods acquire a connected DBManager from
 * the factory, start a transaction, delegate to a private helper, and then commit or roll back
 * before releasing the manager in a finally block. Overloads that take a context object instead
 * run inside a caller-owned transaction; that context is the DBManager returned by
 * StartPolicyTransaction or AcquirePublishLock, and the caller must end it. The publish lock
 * combines an in-process flag guarded by lock_ with a named database lock, so each successful
 * AcquirePublishLock must be matched by ReleasePublishLock. Most failures are traced and rethrown
 * as SOperationAbortedException, and other exception types are wrapped with a backend error code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Config;
using Caltavex.Utils.Services;


using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

using Caltavex.UI.Common                          ;
using Caltavex.Utils.Xml;


namespace Caltavex.Backend.Server.Policy
{	
	#region Service mebdedded class - Policy Data sources

	[Service("PolicyDataSource")]
    public partial class DBPolicyDataSource  : IPolicyDataSource, IDefinitionDataSource, IApplicationInfoDataSource, IDisposable, Caltavex.Common.Policy.IDefinitionToRevisionDS 
    {

        #region Policy table columns

		private const string COUNT_COLUMN_ = "count";
		/// <summary>
		/// Value of the Archived column that marks a live policy. GetPolicy(id, revision) converts
		/// the column to sbyte, compares it with this value, and refuses any row that matches.
		/// </summary>
		private const int NON_ARCHIVED_VALUE = 0;
        #region Policy indexes

        /// <summary>
        /// Name of the database-level lock taken in AcquirePublishLock and freed through
        /// ReleaseDbLock_. Every instance uses this same name, so all of them contend for one lock.
        /// </summary>
        private const string DB_LOCK_NAME_ = "$$lock#7p$3$~s$$";
        #endregion

		#region Table names
		private const string POLICIES_TABLE_NAME_ = "policies";
		private const string PUBLISHED_POLICIES_TABLE_NAME_ = "publishedpolicies";
		private const string POLICY_DEFINITIONS_TABLE_NAME_ = "policydefinitions";
		private const string DEFINITION_ITEMS_TABLE_NAME_ = "definitionitems";
		private const string DEFINITION_ITEMS_TABLE_VALUE_COLUMN_NAME_ = "Value";
		private const string DEFINITION_ITEMS_TABLE_DEFID_COLUMN_NAME_ = "DefId";
		private const string DEFINITION_RELATIONS_TABLE_NAME_ = "definitionrelations";

        private const string APPLICATION_INFO_TABLE_NAME_ = "applicationinfo";
		private const string EXECUTABLE_INFO_TABLE_NAME_ = "executableinfo";
		private const string EXECUTABLE_FOR_APPLICATION_TABLE_NAME_ = "executableforapplication";

		/// <summary>
		/// Format template in which {0} is a table and {1} is a column. It has no WHERE clause, so
		/// the column is incremented in every row. For example, formatting it with "policies" and
		/// "X" gives "update policies set X = X+1".
		/// </summary>
		private const string INCREMENT_ALL_HITS_SQL_STATEMENT_ = "update {0} set {1} = {1}+1";

		#endregion
		#region Application Groups
		private const string APPLICATION_GROUPS_TABLE_NAME_ = "applicationgroups";
		private const string APPLICATION_GROUPS_GROUP_COLUMN_NAME_ = "GroupId";
		#endregion

		/// <summary>
		/// Root element name used when specific definition items are exported.
		/// </summary>
		private const string SPECIFIC_DEFITEMS_EXPORT_ROOT_TAG_ = "definitions";

		#endregion

		#region Members

		/// <summary>
		/// Guards isPublishLockAcquired_ together with the whole acquire and release sequence of
		/// the publish lock, so two threads sharing this instance cannot both pass the flag check.
		/// </summary>
		private object lock_;

		/// <summary>
		/// Source of every DBManager this class uses. Dispose hands its own disposal on to this
		/// factory.
		/// </summary>
		private IDBManagerFactory dbMgrFactory_;

        private Tracer tracer_;
        
        /// <summary>
        /// Set once by the constructor. The three-argument constructor passes false.
        /// </summary>
        private bool skipDefRevisionValidation_;
        
		/// <summary>
		/// True from a successful AcquirePublishLock until the next ReleasePublishLock. While it is
		/// true, further acquisition attempts return null.
		/// </summary>
		private bool isPublishLockAcquired_;

		/// <summary>
		/// Built in the constructor from the manifest string.
		/// </summary>
		private IExportImportPluginsFactory plugInsFactory_;
		#endregion

        #region If clause constants

        /// <summary>
        /// FROM clauses that are handed to IQueryBuilder.Select. The policy reads in this class
        /// pass fromPolicies_ together with an id predicate.
        /// </summary>
        private IFromClause[] fromPolicies_;
        private IFromClause[] fromPublishedPolicies_;
        private IFromClause[] fromDefinitions_;
        private IFromClause[] fromDefItems_;
        private IFromClause[] fromDefinitionRelations_;
        private IFromClause[] fromApplicationInfo_;
        private IFromClause[] fromExecutableInfo_;
		private IFromClause[] fromApplicationGroups_;
		private IFromClause[] fromAppGroupsAppInfo_;
		private IFromClause[] fromAppGroupsExeInfoAndExeToApp_;
		#endregion

		#region Column constants
		/// <summary>
		/// Column lists that are passed as the select list. bodyColumn_ selects a single column,
		/// which is why GetPolicyBody reads the result as Rows[0][0].
		/// </summary>
		private IList idColumn_;
        private IList revNameColumns_;
        private IList idRevMetadataBuiltinColumns_;
        private IList idRevMetadataBuiltinAndBodyColumns_;
        private IList allPoliciesColumns_;
        private IList bodyColumn_;
        private IList publishConfigColumn_;
        private IList IsCheckedOutColumn_;
        private IList idInfoBuiltinChildrenColumns_;
        private IList allDefinitionsColumns_;
        private IList allDefItemsColumns_;
        private IList allDefinitionRelationsColumns_;
        private IList allExceptIdDefinitionRelationsColumns_;
		private IList countColumn_;
		#endregion

        private IDictionary<ulong, DefinitionAttributes> defAttributes_;
  
        #region Constructors

        /// <summary>
        /// Keeps definition revision validation enabled by forwarding false as
        /// skipDefRevisionValidation.
        /// </summary>
        public DBPolicyDataSource(Tracer tracer, IDBManagerFactory factory, string plugInsFactoryManifest) :
            this(tracer, factory, plugInsFactoryManifest, false)
        {
        }

        /// <summary>
        /// Checks all three reference arguments before assigning anything, so a null argument
        /// throws ArgumentNullException without touching the factory. The two Init calls run last,
        /// after the tracer, the factory and the plug-ins factory have been set.
        /// </summary>
        public DBPolicyDataSource(Tracer tracer, IDBManagerFactory factory, string plugInsFactoryManifest, bool skipDefRevisionValidation)
		{
			if (null == tracer)
			{
				throw new ArgumentNullException("tracer");
			}
			if (null == factory)
			{
				throw new ArgumentNullException("factory");
			}
			if (null == plugInsFactoryManifest)
				throw new ArgumentNullException("plugInsFactoryManifest");
            lock_ = new object();
            tracer_ = tracer;
            skipDefRevisionValidation_ = skipDefRevisionValidation;
            dbMgrFactory_ = factory;
            plugInsFactory_ = new ManifestExportImportPluginsFactory(plugInsFactoryManifest);
			isPublishLockAcquired_ = false;
			InitQueryComponents_();
            InitDefAttributes_();
        }
        
        #endregion

        #region IPolicyDataSource members

        #region IDisposable Members

        /// <summary>
        /// Disposes the shared factory. DBManagers that callers still hold as transaction contexts
        /// are not ended here.
        /// </summary>
        public void Dispose()
        {
            dbMgrFactory_.Dispose();
        }
        
        #endregion

        /// <summary>
        /// Returns zero boxed as a ulong, the same type of id that ValidateId_ produces.
        /// </summary>
        public object ReservedId 
		{
            get 
			{
                return 0UL;
            }
        }

        public object NormalizeId(object id)
		{
            return NormalizeId_(id);
		}

        /// <summary>
        /// Reads under ReadCommitted, which is weaker than the Serializable level used by the
        /// single-policy reads. Exceptions pass through without being traced or wrapped.
        /// </summary>
        public DlpPolicy[] GetAllPolicies(string feature, bool loadBody, params object[] excluded)
        {
		    DBManager dbMgr = null;
            try
            {
			    // dbMgr starts as null, so if acquisition throws, the finally block passes null to
			    // ReleaseDBManager_.
			    dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
                //
                // Reading policies
                //
                dbMgr.StartTransaction(IsolationLevel.ReadCommitted);
                try
                {
                    DlpPolicy[] policies = GetAllPolicies_(feature, loadBody, GetArchivedPredicate_(dbMgr.QueryBuilder, false), dbMgr, excluded);
                    dbMgr.Commit();
				    return policies;
                }
                catch
                {
                    dbMgr.Rollback();
                    throw;
                }
            }
            finally
            {
				ReleaseDBManager_(dbMgr);
		    }
        }


        /// <summary>
        /// Same pattern as the feature overload, but it selects by the given names through
        /// GetPolicies_ with fromPolicies_ and the same archived predicate.
        /// </summary>
        public DlpPolicy[] GetAllPolicies(IList policyNames, bool loadBody, params object[] excluded)
        {
            DBManager dbMgr = null;
            try
            {
                dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
                dbMgr.StartTransaction(IsolationLevel.ReadCommitted);
                try
                {
                    DlpPolicy[] policies = GetPolicies_(policyNames, loadBody, fromPolicies_, dbMgr, GetArchivedPredicate_(dbMgr.QueryBuilder, false), excluded);
                    dbMgr.Commit();
                    return policies;
                }
                catch
                {
                    dbMgr.Rollback();
                    throw;
                }
            }
            finally
            {
                ReleaseDBManager_(dbMgr);
            }
        }

		/// <summary>
		/// Runs GetPolicy_ with the checkout and force flags in a Serializable transaction. The
		/// inner catch rolls back first. The outer catches then let an SOperationAbortedException
		/// through unchanged, while any other exception is traced and wrapped as
		/// BACKEND_POLICY_BACKEND_FAILED.
		/// </summary>
		public DlpPolicy GetPolicy(string policyName, bool checkout, bool force)
		{
			ArgumentGuard.NotNullOrEmpty(policyName, "policyName");

			DBManager dbMgr = null;
            try
            {
			    dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
                dbMgr.StartTransaction(IsolationLevel.Serializable);
                try
                {
                    DlpPolicy policy = GetPolicy_(dbMgr, policyName, checkout, force);
                    dbMgr.Commit();
				    return policy;
                }
                catch
                {
                    dbMgr.Rollback();
                    throw;
                }
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "GetPolicy(name) failed");
                throw SOperationAbortedException.FromException(ex, Errors.BACKEND_POLICY_BACKEND_FAILED);
            }
            finally
            {
				ReleaseDBManager_(dbMgr);
		    }
		}

        public DlpPolicy GetPolicy(object requestedPolicyId, bool checkout, bool force)
		{
			DBManager dbMgr = null;
            try
            {
			    dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
                // The id is validated after the manager is acquired but before the transaction
                // starts, so a rejected id still reaches the outer catches and the finally
                // release.
                ulong policyId = ValidateId_(requestedPolicyId);
                dbMgr.StartTransaction(IsolationLevel.Serializable);
                try
                {
                    DlpPolicy policy = GetPolicy_(policyId, checkout, force, dbMgr);
                    dbMgr.Commit();
                    return policy;
                }
                catch
                {
                    dbMgr.Rollback();
                    throw;
                }		
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "GetPolicy(id) failed");
                throw SOperationAbortedException.FromException(ex, Errors.BACKEND_POLICY_BACKEND_FAILED);
            }
            finally
            {
				ReleaseDBManager_(dbMgr);
		    }
        }

		/// <summary>
		/// Loads one stored revision that must be archived. A missing id and revision pair throws
		/// BACKEND_POLICY_NOT_EXIST, and a row that is still live throws
		/// BACKEND_POLICY_ALREADY_EXIST. If building the policy or any of its definitions fails,
		/// the method rolls back and returns a minimal policy instead of throwing.
		/// </summary>
		public DlpPolicy GetPolicy(object requestedPolicyId, uint revision)
		{
			DBManager dbMgr = null;
			try
			{
				dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
				ulong policyId = ValidateId_(requestedPolicyId);
				dbMgr.StartTransaction(IsolationLevel.Serializable);

				try
				{
					IQueryBuilder queryBuilder = dbMgr.QueryBuilder;
					ISelect select = queryBuilder.Select(this.allPoliciesColumns_,
						this.fromPolicies_,
						GetIdAndRevisionPredicate_(queryBuilder, policyId, revision),
						null,
						null);

					DataTable policiesTable = dbMgr.Select(select);
					// Thrown inside the inner try, so the transaction is rolled back and the outer
					// catch rethrows this exception unchanged.
					if (policiesTable.Rows.Count == 0)
					{
						tracer_.Warning("GetPolicy failed - no policy of id {0} and revision {1}",
							policyId, revision);

						throw new SOperationAbortedException(
							Errors.BACKEND_POLICY_NOT_EXIST, policyId);
					}
					// Duplicates are only traced, and the first row is used.
					if (policiesTable.Rows.Count > 1)
					{
						tracer_.Error("GetPolicy found {0} policies with ID {1}", policiesTable.Rows.Count, policyId);
					}
                
					DataRow policyRow = policiesTable.Rows[0];

					// For example, a row whose Archived value converts to 0 equals
					// NON_ARCHIVED_VALUE, so it is rejected. Only rows with another value
					// continue.
					if (Convert.ToSByte(policyRow[PoliciesTablesColumns.Archived.ToString()]) == NON_ARCHIVED_VALUE)
					{
						tracer_.Warning("GetPolicy failed since policy {0} is not archived", policyId);

                        throw new SOperationAbortedException(
                            Errors.BACKEND_POLICY_ALREADY_EXIST, policyId);
					}

					DlpPolicy retVal = null;
					try
					{
						object curPolicyId = policyRow[PoliciesTablesColumns.Id.ToString()];
						// Builds the policy from the row's metadata and body strings, its id, its
						// built-in flag and the associations read in the same transaction.
						retVal = InstantiateDlpPolicy_(
							Convert.ToString(policyRow[PoliciesTablesColumns.Metadata.ToString()]),
							Convert.ToString(policyRow[PoliciesTablesColumns.Body.ToString()]),
							curPolicyId,
							Convert.ToBoolean(policyRow[PoliciesTablesColumns.BuiltIn.ToString()]),
							GetAssociationsForPolicy_(dbMgr, curPolicyId),
							dbMgr);

						// Get policy definitions
						foreach (BasePolicyBody body in retVal)
						{
							if (0 != body.Definitions.Count)
							{
								// Copying the keys first lets the loop replace entries in
								// body.Definitions without enumerating the collection it is
								// changing.
								List<string> keys = new List<string>(body.Definitions.Keys);
								foreach (string key in keys)
								{
									try
									{
										PolicyDefinition pDef = body.Definitions[key];
										// Each stored entry is used only for its Id. It is
										// replaced by the full definition fetched by that Id in
										// the same transaction.
										pDef = FetchPolicyDefinition_(dbMgr, pDef.Id);
										body.Definitions[key] = pDef;
									}
									catch (Exception)
									{
										// Traces which definition failed and rethrows, so the
										// fallback catch below still runs.
										tracer_.Error("Failed to Fetch Policy Definition with name {0}", key);
										throw;
									}
								}
							}
						}
					}
					// *** now due to some fault in built-ins policies, we try to fix them by replacing them with a default one
					catch (Exception ex)
					{
						// The replacement policy is built only from the row's Id, Revision and
						// BuiltIn values, with false as the first CreatePolicy argument. It
						// carries none of the stored body.
						tracer_.Error(ex, "GetPolicy failed to create the policy {0} ({1})", policyId, policyRow[PoliciesTablesColumns.Name.ToString()]);
						retVal = DlpPolicy.CreatePolicy(false, policyRow[PoliciesTablesColumns.Id.ToString()],
							Convert.ToUInt32(policyRow[PoliciesTablesColumns.Revision.ToString()]),
							Convert.ToBoolean(policyRow[PoliciesTablesColumns.BuiltIn.ToString()]));
						// Rolls back and returns directly, which skips the Commit below. The
						// finally block still releases the manager.
						dbMgr.Rollback();
						return retVal;

					}
					dbMgr.Commit();
					return retVal;
				}
				catch
				{
					dbMgr.Rollback();
					throw;
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception ex)
			{
				tracer_.Error(ex, "GetPolicy(id) failed");
				throw SOperationAbortedException.FromException(ex, Errors.BACKEND_POLICY_BACKEND_FAILED);
			}
			finally
			{
				ReleaseDBManager_(dbMgr);
			}
            
	}

	/// <summary>
	/// Acquires no manager here. IsCheckedOut_ receives only the id and fromPolicies_.
	/// </summary>
	public bool IsCheckedOut(DlpPolicy policy)
	{
	    if (null == policy)
	    {
		    throw new ArgumentNullException("policy");
	    }
	    return IsCheckedOut_(policy.Id, fromPolicies_);
	}

        /// <summary>
        /// Performs a single select with no explicit transaction. The null check sits inside the
        /// try, so ArgumentNullException is traced and wrapped as BACKEND_POLICY_BACKEND_FAILED.
        /// </summary>
        public string GetPolicyBody(DlpPolicy policy)
        {
            DBManager dbMgr = null;
            try
            {
                if (null == policy)
                {
                    throw new ArgumentNullException("policy");
                }
                ulong policyId = ValidateId_(policy.Id);
                dbMgr = dbMgrFactory_.AcquireConnectedDBManager();

                IQueryBuilder queryBuilder = dbMgr.QueryBuilder;
                ISelect select = queryBuilder.Select(this.bodyColumn_,
                    this.fromPolicies_,
                    GetIdNonArchivedPredicate_(queryBuilder, policyId),
                    null,
                    null);
                DataTable table = dbMgr.Select(select);

                // The select matches only non-archived rows, so an empty result needs a second
                // query. That query separates an archived id, reported as
                // BACKEND_POLICY_ALREADY_EXIST with a message, from an unknown id, reported as
                // BACKEND_POLICY_NOT_EXIST.
                if (table.Rows.Count == 0)
                {
                    tracer_.Warning("Could not find policy {0} ({1})",
                        policyId, policy.Name);

                    if (IsPolicyIdArchived_(policyId, dbMgr))
                    {
                        throw new SOperationAbortedException(
                            Errors.BACKEND_POLICY_ALREADY_EXIST, String.Format("Policy id {0} has been archived", policyId));
                    }
                    else
                    {
                        throw new SOperationAbortedException(
                            Errors.BACKEND_POLICY_NOT_EXIST, policyId);
                    }
                }

                // Convert.ToString turns a DBNull body into an empty string instead of throwing.
                return Convert.ToString(table.Rows[0][0]);
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "GetPolicyBody failed");
                throw SOperationAbortedException.FromException(ex, Errors.BACKEND_POLICY_BACKEND_FAILED);
            }
            finally
            {
                ReleaseDBManager_(dbMgr);
            }
        }

        /// <summary>
        /// The manager is acquired before the try, so an acquisition failure propagates unwrapped
        /// and skips the finally. Inside the try, every failure is traced, including an
        /// SOperationAbortedException, which is then rethrown as it is.
        /// </summary>
        public bool IsPolicyNameUsed(string policyName)
        {
            ArgumentGuard.NotNullOrEmpty(policyName, "policyName");

            DBManager dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
            try
            {
                return IsPolicyNameUsed_(policyName, dbMgr);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "IsPolicyNameUsed failed");
                if (ex is SOperationAbortedException)
                {
                    throw;
                }
                else
                {
                    throw SOperationAbortedException.FromException(ex, Errors.BACKEND_POLICY_BACKEND_FAILED);
                }
            }
            finally
            {
                ReleaseDBManager_(dbMgr);
            }
        }

        /// <summary>
        /// Works on the caller's transaction and does not release the manager, because the caller
        /// owns it.
        /// </summary>
        public bool IsPolicyNameUsed(object transactionContext, string policyName)
        {
            ArgumentGuard.NotNullOrEmpty(policyName, "policyName");

            DBManager dbMgr = ValidateTransactionState_(transactionContext);
            try
            {
                return IsPolicyNameUsed_(policyName, dbMgr);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "IsPolicyNameUsed failed");
                if (ex is SOperationAbortedException)
                {
                    throw;
                }
                else
                {
                    throw SOperationAbortedException.FromException(ex, Errors.BACKEND_POLICY_BACKEND_FAILED);
                }
            }
        }

        /// <summary>
        /// Returns the DBManager itself as an opaque context with a Serializable transaction
        /// already open. The caller passes it to the context overloads and finally to
        /// EndPolicyTransaction.
        /// </summary>
        public object StartPolicyTransaction()
        {
            try
            {
                DBManager dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
                dbMgr.StartTransaction(IsolationLevel.Serializable);

                return dbMgr;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "StartPolicyTransaction failed");
                throw SOperationAbortedException.FromException(ex, Errors.BACKEND_POLICY_BACKEND_FAILED);
            }
        }

        /// <summary>
        /// Commit decides whether the caller's transaction is committed or rolled back. Any
        /// failure, including one from validating the context, is wrapped as
        /// BACKEND_POLICY_BACKEND_FAILED.
        /// </summary>
        public void EndPolicyTransaction(object transactionContext, bool commit)
        {
            try
            {
                DBManager dbMgr = ValidateTransactionState_(transactionContext);

                if (commit)
                {
                    dbMgr.Commit();
                }
                else
                {
                    dbMgr.Rollback();
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "EndPolicyTransaction failed");
                throw SOperationAbortedException.FromException(ex, Errors.BACKEND_POLICY_BACKEND_FAILED);
            }
		}

		/// <summary>
		/// Forwards with a null reservedId.
		/// </summary>
		public DlpPolicy CreatePolicy(
            object transactionContext,
            DlpPolicy templatePolicy,
            bool checkout)
        {
            return CreatePolicy(transactionContext, templatePolicy, checkout, null);
        }

        /// <summary>
        /// Forwards with a null reservedId.
        /// </summary>
        public DlpPolicy CreatePolicy(
            DlpPolicy templatePolicy,
            bool checkout)
        {
            return CreatePolicy(templatePolicy, checkout, null);
        }

        /// <summary>
        /// Owns its transaction but passes the manager through the context overload, so validation,
        /// priority assignment and error mapping all happen there.
        /// </summary>
        public DlpPolicy CreatePolicy(
            DlpPolicy templatePolicy,
            bool checkout,
            object reservedId)
        {
            DBManager dbMgr = null;
            try
            {
                dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
                dbMgr.StartTransaction(IsolationLevel.Serializable);
                try
                {
                    DlpPolicy policy = CreatePolicy(dbMgr, templatePolicy, checkout, reservedId);
                    dbMgr.Commit();
                    return policy;
                }
                catch
                {
                    dbMgr.Rollback();
                    throw;
                }
            }
            finally
            {
                ReleaseDBManager_(dbMgr);
            }
        }

        /// <summary>
        /// Runs inside the caller's transaction. A duplicate-key database exception becomes
        /// BACKEND_POLICY_ALREADY_EXIST, other exceptions become BACKEND_POLICY_BACKEND_FAILED, and
        /// an SOperationAbortedException is traced and rethrown.
        /// </summary>
        public DlpPolicy CreatePolicy(
            object transactionContext,
            DlpPolicy templatePolicy,
            bool checkout,
            object reservedId)
        {
            DBManager dbMgr = ValidateTransactionState_(transactionContext);
            
            DlpPolicy retVal;
            try
            {
                // A zero priority is replaced by the current tick count, so later creations get
                // larger values. The template object itself is changed, and the caller sees the
                // assigned priority.
                if (0 == templatePolicy.Priority)
                {
                    templatePolicy.Priority = DateTime.Now.Ticks;
                }
                retVal = CreatePolicy_(templatePolicy, checkout, reservedId, dbMgr);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Unable to create the spcified policy {0}", templatePolicy.Name);
                if (ex is SOperationAbortedException)
                {
                    throw;
                }
                Errors error = (ex is Caltavex.Utils.Exceptions.DB.DBExceptionDuplicateKey) ?
                    Errors.BACKEND_POLICY_ALREADY_EXIST : Errors.BACKEND_POLICY_BACKEND_FAILED;
                throw SOperationAbortedException.FromException(ex, error);
            }
            return retVal;
        }

		/// <summary>
		/// Builds a checkout update with false for this id before acquiring a manager, then runs it
		/// without an explicit transaction. Every exception is wrapped again without being traced,
		/// including an SOperationAbortedException.
		/// </summary>
		public void ReleasePolicy(
            DlpPolicy policy)
		{
			DBManager dbMgr = null;
			try
			{
                if (null == policy)
				{
					throw new ArgumentNullException("policy");
				}
                ulong policyId = ValidateId_(policy.Id);
                IUpdateFromValues update = GetCheckoutUpdateStmt_(policyId, false, POLICIES_TABLE_NAME_);
				dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
                dbMgr.Update(update);
			}
		    catch (Exception ex)
		    {
			    throw SOperationAbortedException.FromException(ex, Errors.BACKEND_POLICY_BACKEND_FAILED);
		    }
			finally
			{
				ReleaseDBManager_(dbMgr);
			}
		}

        public DlpPolicy CommitPolicyWithDefinitions(
            DlpPolicy policy,
            IList<DefItem> trees,
            bool force,
            bool release)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        
        /// <summary>
        /// Owns the transaction. Error mapping and tracing happen in the context overload it calls.
        /// </summary>
        public DlpPolicy CommitPolicy(
            DlpPolicy policy,
            bool release,
            bool force)
        {
            DBManager dbMgr = null;
            try
            {
                dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
                dbMgr.StartTransaction(IsolationLevel.Serializable);
                try
                {
                    DlpPolicy commitedPolicy = CommitPolicy(dbMgr, policy, release, force);
                    dbMgr.Commit();
                    return commitedPolicy;
                }
                catch
                {
                    dbMgr.Rollback();
                    throw;
                }
            }
            finally
            {
                ReleaseDBManager_(dbMgr);
            }
        }

        /// <summary>
        /// Passes false and null to CommitPolicy_ and does not use the returned map of definition
        /// ids to revisions.
        /// </summary>
        public DlpPolicy CommitPolicy(
            object transactionContext,
            DlpPolicy policy,
            bool release,
            bool force)
        {
            DBManager dbMgr = ValidateTransactionState_(transactionContext);
            IDictionary<string, string> newDefinitionIdsToNewPolicyRevs;

            DlpPolicy retVal;
            
            try
            {
                retVal = CommitPolicy_(policy, release, force, dbMgr, false, null, out newDefinitionIdsToNewPolicyRevs);
                return retVal;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Unable to commit the spcified policy {0}", policy.Name);
                if (ex is SOperationAbortedException)
                {
                    throw;
                }
                Errors error = (ex is Caltavex.Utils.Exceptions.DB.DBExceptionDuplicateKey) ?
                    Errors.BACKEND_POLICY_ALREADY_EXIST : Errors.BACKEND_POLICY_BACKEND_FAILED;
                throw SOperationAbortedException.FromException(ex, error);
            }
        }

        /// <summary>
        /// Commits every policy in one Serializable transaction, so a failure on any policy rolls
        /// all of them back. Error mapping matches CreatePolicy: duplicate keys become
        /// BACKEND_POLICY_ALREADY_EXIST and other failures become BACKEND_POLICY_BACKEND_FAILED.
        /// </summary>
        public IList<DlpPolicy> CommitPolicies(
            IList<DlpPolicy> policies,
            bool release,
            bool force)
        {
            DBManager dbMgr = null;
            IDictionary<string, string> newNewDefinitionIdsToNewPolicyRevs = null;
            try
            {
                dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
                dbMgr.StartTransaction(IsolationLevel.Serializable);
                try
                {
                    IList<DlpPolicy> retVal = new List<DlpPolicy>(policies.Count);
                    // Policies with zero priority get consecutive values. For example, with a tick
                    // count T and three policies where only the first and third have priority 0,
                    // those two get T and T+1 and the second keeps its own value.
                    long priority = DateTime.Now.Ticks;
                    foreach (DlpPolicy policy in policies)
                    {
                        if (0 == policy.Priority)
                        {
                            policy.Priority = priority++;
                        }
                        retVal.Add(CommitPolicy_(policy, release, force, dbMgr, false, null,
                             out newNewDefinitionIdsToNewPolicyRevs));
                    }
                    dbMgr.Commit();
                    return retVal;
                }
                catch
                {
                    dbMgr.Rollback();
                    throw;
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "CommitPolicies failed");
                if (ex is SOperationAbortedException)
                {
                    throw;
                }
                Errors error = (ex is Caltavex.Utils.Exceptions.DB.DBExceptionDuplicateKey) ?
                    Errors.BACKEND_POLICY_ALREADY_EXIST : Errors.BACKEND_POLICY_BACKEND_FAILED;
                throw SOperationAbortedException.FromException(ex, error);
            }
            finally
            {
                ReleaseDBManager_(dbMgr);
            }
        }

        /// <summary>
		/// Delete policy from DB
		/// </summary>
		/// <param name="policy"></param>
		public void DeletePolicy(DlpPolicy policy)
		{
			DeletePolicy(policy, false);
		}

        /// <summary>
        /// Built-in policies are refused unless forceBuiltIn is true. That refusal is thrown before
        /// any manager is acquired.
        /// </summary>
        public void DeletePolicy(DlpPolicy policy, bool forceBuiltIn)
        {
            if (!forceBuiltIn && policy.BuiltIn)
            {
                throw new SOperationAbortedException(
                    Errors.BACKEND_POLICY_CANNOT_DELETE_BUILTINS, "Cannot delete a built-in policy");
            }

            DBManager dbMgr = null;
            try
            {
                if (null == policy)
                {
                    throw new ArgumentNullException("policy");
                }
                ulong policyId = ValidateId_(policy.Id);
                dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
                dbMgr.StartTransaction(IsolationLevel.Serializable);
                try
                {
                    // Removal runs in a Serializable transaction and is rolled back if
                    // DeletePolicy_ throws.
                    DeletePolicy_(policy, dbMgr);

                    dbMgr.Commit();
                }
                catch
                {
                    dbMgr.Rollback();
                    throw;
                }
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "DeletePolicy failed");
                throw SOperationAbortedException.FromException(ex, Errors.BACKEND_POLICY_BACKEND_FAILED);
            }
            finally
            {
                ReleaseDBManager_(dbMgr);
            }
        }

        /// <summary>
        /// Holding lock_, the method checks the flag, acquires a manager, takes the named database
        /// lock, and starts a Serializable transaction before setting the flag. It returns the
        /// manager as the context. It returns null when the lock is already flagged, when GetLock
        /// throws or returns false, or when starting the transaction fails. Only a failure to
        /// acquire the manager throws.
        /// </summary>
        public object AcquirePublishLock()
        {
            lock (lock_)
            {
                if (isPublishLockAcquired_)
                {
                    // A lock was already acquired
                    //
                    return null;
                }
                DBManager dbMgr = null;
                try
                {
                    dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
                }
                catch (Exception ex)
                {
                    tracer_.Error(ex, "Failed to acquire a DB manager.");
                    throw SOperationAbortedException.FromException(ex, Errors.BACKEND_POLICY_BACKEND_FAILED);
                }

                bool res = false;
                try
                {
                    res = dbMgr.GetLock(DB_LOCK_NAME_, 1);
                }
                catch (Exception ex)
                {
                    tracer_.Error(ex, "Failed to get the publish lock.");
                    // The manager is released on each null-returning path, so none is left open.
                    ReleaseDBManager_(dbMgr);
                    return null;
                }
                if (false == res)
                {
                    // Failed to acquire DB lock
                    //
                    ReleaseDBManager_(dbMgr);
                    return null;
                }

                try
                {
                    dbMgr.StartTransaction(IsolationLevel.Serializable);
                    // The flag is set only after the transaction has started, so a failed start
                    // leaves it false.
                    isPublishLockAcquired_ = true;
                }
                catch (Exception ex)
                {
                    tracer_.Error(ex, "Failed to get start the transaction.");
                    // Frees the named lock through the same manager that took it, then releases
                    // that manager.
                    ReleaseDbLock_(dbMgr, DB_LOCK_NAME_);
                    ReleaseDBManager_(dbMgr);
                    return null;
                }

                return dbMgr;
            }
        }

        /// <summary>
        /// Validates the context before entering lock_. If no lock is flagged or the context yields
        /// no manager, it returns without doing anything.
        /// </summary>
        public void ReleasePublishLock(object context, bool commit)
        {
            DBManager dbMgr = ValidateTransactionState_(context);
            lock (lock_)
            {
                if ((false == isPublishLockAcquired_) ||
                    (null == dbMgr))
                {
                    // No lock to release or invalid context
                    //
                    return;
                }
                try
                {
                    if (commit)
                    {
                        dbMgr.Commit();
                    }
                    else
                    {
                        dbMgr.Rollback();
                    }
                }
                catch (Exception ex)
                {
                    tracer_.Error(ex, "Failed to stop the transaction.");
                    throw SOperationAbortedException.FromException(ex, Errors.BACKEND_POLICY_BACKEND_FAILED);
                }
                finally
                {
                    // Runs even when Commit or Rollback throws. It frees the database lock,
                    // releases the manager and clears the flag, so a failed commit still allows
                    // the next AcquirePublishLock.
                    ReleaseDbLock_(dbMgr, DB_LOCK_NAME_);
                    ReleaseDBManager_(dbMgr);
                    isPublishLockAcquired_ = false;
                }
            }
        }
		
		public IConfiguration GetPublishConfig(object context, object policyId)
		{
			// A context that is not a DBManager becomes null here and is passed on as null.
			DBManager dbMgr = context as DBManager;
			return GetPublishConfig_(dbMgr, policyId);
		}

		/// <summary>
		/// Uses its own manager without an explicit transaction and releases it in the finally
		/// block.
		/// </summary>
		public IConfiguration GetPublishConfig(object policyId)
		{
			IConfiguration config = null;
			DBManager dbMgr = null;
            try
            {
			    dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
			    config = GetPublishConfig_(dbMgr, policyId);
            }
            finally
            {
				ReleaseDBManager_(dbMgr);
		    }
		    return config;
		}

		/// <summary>
		/// Writes into the caller's transaction and does not commit. The argument checks sit inside
		/// the try, so a null id, a null config or a non-DBManager context is traced and wrapped as
		/// BACKEND_POLICY_BACKEND_FAILED.
		/// </summary>
		public void SetPublishConfig(object context, object requestedPolicyId, IConfiguration config)
		{
			DBManager dbMgr = context as DBManager;
            try
            {
                if (null == requestedPolicyId)
                {
                    throw new ArgumentNullException("policyId");
                }
                if (null == config)
                {
                    throw new ArgumentNullException("config");
                }
				if (null == dbMgr)
				{
					throw new ArgumentException("context");
				}

                ulong policyId = ValidateId_(requestedPolicyId);

				// Serializes the configuration to an XML string so it can be stored in the
				// PublishConfig column.
				string configStr = XmlUtils.ToString(ConfigurationUtils.ToXml(config).DocumentElement, true);

                IList values = new ArrayList(1);
                values.Add(GetColumnAssignment_(PoliciesTablesColumns.PublishConfig, configStr));

                // Updates only PublishConfig, and only on the row whose id matches.
                IUpdateFromValues update = dbMgr.QueryBuilder.UpdateFromValues(POLICIES_TABLE_NAME_,
                    values, GetIdPredicate_(dbMgr.QueryBuilder, policyId));
                dbMgr.Update(update);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "SetPublishConfig failed");
                throw SOperationAbortedException.FromException(ex, Errors.BACKEND_POLICY_BACKEND_FAILED);
            }
		}
		#endregion
	}

	#endregion
}
