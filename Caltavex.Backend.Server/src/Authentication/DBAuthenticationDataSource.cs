/*
 * Keeps the authentication secrets of either machines or users in a database table, and picks the
 * table name, id column and source column from the AuthenticatorType given to the constructor.
 * Each query is built with an IQueryBuilder taken once at construction. Each statement runs on its
 * own DB manager, which the nested DbManagerProvider takes from the factory and gives back
 * straight after. Tokens, PKI tokens and symmetric keys go through Encrypt_ before they are
 * written and through Decrypt_ when they are read. Per-object locks come as a pair:
 * AcquireAuthenticationLock returns a DB manager that holds the lock, and that same object must be
 * passed to ReleaseAuthenticationLock. UpdateObjectID may return an UpdateInternalIdContext, which
 * is later passed to UpdateInternalId to merge two rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Text;

using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.DB;
using Caltavex.Common.Policy;
using Caltavex.Common.Domain;
using Caltavex.Common.Authentication;


namespace Caltavex.Backend.Server.Authentication
{
    /// <summary>
    /// The responsibility of this class is to manage between authenticators and DB.
    /// </summary>
    /// <remarks>
    /// Thread Safety:
    /// This class is thread safe because it doesn't holds class members that are mutable. <seealso cref="DBManagerFactory"/>
    /// </remarks>
    public class DBAuthenticationDataSource : IAuthenticationDataSource
    {
		/// <summary>
		/// Column names used to build queries against either table; PkiToken and UserType are
		/// selected or written only on the user paths.
		/// </summary>
		public static class AuthenticationColumns
		{
			public const string PK = "PK";
			public const string DN = "DN";
            public const string FullDN = "FullDN";
			public const string Name = "Name";
			public const string AuthenticationStatus = "AuthenticationStatus";
			public const string AuthenticationToken = "AuthenticationToken";
            public const string PkiToken = "PkiToken";
			public const string UserType = "UserType";
			public const string AuthenticationSymmetricKey = "AuthenticationSymmetricKey";
		}

        /// <summary>
        /// Adding this prefix tells us that the secret (token / symmetric key / PKI token) was encrypted by the server.
        /// This prefix is mandatory because we used to add a secret that wasn't encrypted, so we we must have a way to know if the secret was encrypted by the server. 
        /// </summary>
        private const string SECRET_VALUE_PREFIX = "~!E#3";

        /// <summary>
        /// Guarantee that the client or user will not be updated
        /// in the database by more than one thread at a time.
        /// </summary>
        private const string OBJECT_ID_LOCK = "AUTHENTICATION_LOCK_";

        private readonly Tracer tracer_;
        /// <summary>
        /// Taken from a DB manager during construction and reused for every statement; it only
        /// builds query objects and holds no connection.
        /// </summary>
        private readonly IQueryBuilder builder_;
        /// <summary>
        /// Chooses the machine or user branch in almost every method, and its integer value indexes
        /// TABLE_NAME, REGISTRAION_ID_COL_NAME and SOURCE_COL_NAME.
        /// </summary>
        private readonly AuthenticatorType type_;
        private readonly IDBManagerFactory dbMgrFactory_;
        /// <summary>
        /// Password from which GetCryptoProvider_ derives the key and IV on every Encrypt_ and
        /// Decrypt_ call; changing it makes all prefixed values already stored unreadable.
        /// </summary>
        private readonly string dbEncryptionKey_;

        // Ctor
        [Throws(typeof(ArgumentNullException), "input argument is null")]
        public DBAuthenticationDataSource(Tracer tracer, IDBManagerFactory dbMgrFactory, string dbEncryptionKey, AuthenticatorType type)
		{
            // type is an enum, so it is the only argument not checked for null.
            if (null == tracer)
            {
                throw new ArgumentNullException("tracer");
            }
            
            if (null == dbMgrFactory)
            {
                throw new ArgumentNullException("dbMgrFactory");
            }

            if (null == dbEncryptionKey)
            {
                throw new ArgumentNullException("dbEncryptionKey");
            }

            type_ = type;
			tracer_ = tracer;
            dbMgrFactory_ = dbMgrFactory;
            dbEncryptionKey_ = dbEncryptionKey;

			// NOTE: Implicitly use same provider as DBManager
			DBManager dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
			// Only the builder is kept; the manager that supplied it is given back to the factory
			// on the next line, so the instance holds no open connection between calls.
			builder_ = dbMgr.QueryBuilder;
            dbMgrFactory_.ReleaseDBManager(dbMgr);
        }

        #region IAuthenticationDataSource Members

        /// <summary>
        /// Disposes the shared factory itself, so no further call on this instance can get a DB
        /// manager; the cast throws InvalidCastException if the factory does not implement
        /// IDisposable.
        /// </summary>
        public void Dispose() 
		{
            ((IDisposable)dbMgrFactory_).Dispose();
		}

		/// <summary>
		/// Writes into a row that already exists and never adds one: it runs an UPDATE found by
		/// Name (sourceId equal to String.Empty) or by the GUID/SID source column, and returns
		/// false when no row matched. For example, sourceId "" and ID "m1" updates the row whose
		/// Name is "m1"; a null sourceId is not String.Empty, so it takes the source-column path.
		/// </summary>
		public bool InsertAuthenticator(
			IAuthenticator authenticator,
            string sourceId)
		{
            IPredicate wherePred = sourceId == String.Empty ? WhereName_(authenticator.ID) : WhereSource_(sourceId);
            // Status is stored as the enum's integer value, and only Blocked or Approved is
            // written here.
            AuthenticationStatus authStatus = authenticator.IsBlocked() ? AuthenticationStatus.Blocked : AuthenticationStatus.Approved;

            IUpdateFromValues insertUpdateStmt = null;

            // Any authenticator that is not an AuthenticateMachine is treated as an
            // AuthenticateUser, so callers must pass one of these two types.
            AuthenticateMachine machine = authenticator as AuthenticateMachine;
            if (machine != null) // machine
            {

                // Sets the registration id as well as status and token, because the row was found
                // by name or source and may not carry this id yet.
                insertUpdateStmt = builder_.UpdateFromValues(TableName_,
                    new IColumnAssignment[] {
                        builder_.ColumnAssignment(RegistrationID_, builder_.Value(authenticator.ID)),
                        builder_.ColumnAssignment(AuthenticationColumns.AuthenticationStatus, builder_.Value((int)authStatus)),
                        builder_.ColumnAssignment(AuthenticationColumns.AuthenticationToken, builder_.Value(Encrypt_(authenticator.Token)))
                    },
                    wherePred);
            }
            else
            {
                // The user statement's columns depend on which of Token and PkiToken are set; see
                // CreateInsertUpdateStmt_.
                insertUpdateStmt = CreateInsertUpdateStmt_(authStatus, authenticator as AuthenticateUser, wherePred);

            }

			// Try to update
            if (Update_(insertUpdateStmt) == 0)
            {
                tracer_.Debug("Source id {0} does not exist at Table {1} {2}", sourceId, TableName_, wherePred.ToString());
                    return false;
            }

            return true;
		}

        /// <summary>
        /// Tries an UPDATE by registration id first; when no row has that id yet, it falls back to
        /// InsertAuthenticator, which finds the row by name or source and writes the id into it.
        /// The result is true when either step matched a row.
        /// </summary>
        public bool UpdateAuthenticator(
            IAuthenticator authenticator,
            string sourceId)
        {
            AuthenticationStatus authStatus = authenticator.IsBlocked() ? AuthenticationStatus.Blocked : AuthenticationStatus.Approved;
            // Unlike InsertAuthenticator, the WHERE clause here matches on the registration id,
            // and the id column is not rewritten.
            IUpdateFromValues update = null;
            if (authenticator is AuthenticateMachine)
            {
                update = builder_.UpdateFromValues(TableName_,
                    new IColumnAssignment[] {
                        builder_.ColumnAssignment(AuthenticationColumns.AuthenticationToken, builder_.Value(Encrypt_(authenticator.Token))),
                        builder_.ColumnAssignment(AuthenticationColumns.AuthenticationStatus, builder_.Value((int)authStatus))
                    },
                    WhereObjectId_(authenticator.ID));

            }
            else
            {
                update = CreateUpdateAndInsertUpdateStmt_(authStatus, authenticator as AuthenticateUser);
            }

            // Try to update
            if (Update_(update) == 0)
            {
                tracer_.Debug("Object id {0} does not exist at Table {1} according to the column {2}", authenticator.ID, TableName_, GetRegistrationIdColumn_().Name);
                // Called through the interface so the same public path and its return value are
                // used.
                return ((IAuthenticationDataSource)this).InsertAuthenticator(authenticator, sourceId);
            }

            tracer_.Info("Update {0} by ClientID that aleady existing in the DB", authenticator.ID);
            return true;
        }

        /// <summary>
        /// Returns null when zero rows or more than one row match, or when the row lacks the
        /// secrets CheckValidAuthenticatorDT_ requires; otherwise it decrypts the stored secrets
        /// into a new authenticator.
        /// </summary>
        public IAuthenticator GetAuthenticator(string objectID)
        {
            DataTable authenticatorDT = SelectAuthenticatorDT_(objectID);

            // No data or corrupted data
            if (!CheckValidAuthenticatorDT_(authenticatorDT))
            {
                return null;
            }
            
            // authenticators
            if (type_ == AuthenticatorType.Machine)
            {
                // The branch follows type_, not the caller's authenticator type, and the machine
                // result carries the objectID argument rather than the stored id.
                return new AuthenticateMachine(objectID, Decrypt_(authenticatorDT.Rows[0]["AuthenticationToken"].ToString()));
            }

            return CreateUserAuthenticator_(authenticatorDT.Rows[0]);
        }

        /// <summary>
        /// Returns true when the database was changed directly. It returns false with eventData set
        /// when a later UpdateInternalId must merge rows, and false with eventData null when
        /// nothing changed. First case: a row already has the new id and a token equal to the old
        /// token, so only that row is refreshed. Second case: a row named with the new id has no
        /// token yet, so the event context is built. Otherwise the old row is renamed to the new id
        /// and given the new token.
        /// </summary>
        public bool UpdateObjectID(IAuthenticator oldAuthenticator, IAuthenticator newAuthenticator, out UpdateInternalIdContext eventData)
        {
            eventData = null;

            //May occur for users when ProductAuthenticationMode_None is defined
            if (AuthenticatorType.Machine != type_)
            {
                // Only the machine table supports id changes here; user instances always return
                // false.
                return false;
            }

            IUpdateFromValues update;

            // try to find the client that already has the new GUID
            DataTable clientData = SelectAuthenticatorDT_(newAuthenticator.ID);
            // A row with the new id but a null or empty token falls through to the lookup for
            // unregistered clients below.
            if (clientData.Rows.Count > 0 && !clientData.Rows[0].IsNull(AuthenticationColumns.AuthenticationToken))
            {
                string encryptedToken = clientData.Rows[0][AuthenticationColumns.AuthenticationToken].ToString();
                if (!String.IsNullOrEmpty(encryptedToken))
                {
                    // Registered client with the same token has reinstalled - update ID
                    if (Decrypt_(encryptedToken) == oldAuthenticator.Token)
                    {
                        tracer_.Info("New machine ID {0} already uses ID {1}'s token - renew.", newAuthenticator.ID, oldAuthenticator.ID);
                        update = builder_.UpdateFromValues(TableName_,
                            new IColumnAssignment[] {
                                builder_.ColumnAssignment(RegistrationID_, builder_.Value(newAuthenticator.ID)),
                                builder_.ColumnAssignment( AuthenticationColumns.AuthenticationToken, builder_.Value(Encrypt_(newAuthenticator.Token)))
                            },
                            WhereObjectId_(newAuthenticator.ID));

                        // The row was just selected, so zero affected rows means it vanished
                        // between the select and the update.
                        if (Update_(update) == 0)
                        {
                            throw new SOperationAbortedException(Errors.REGISTRATION_ID_NOT_EXIST, "Object ID {0} does not exist at Table {1}", newAuthenticator.ID, TableName_);
                        }

                        // No need to inform anyone
                        return true;
                    }

                    // The new id belongs to a different registered machine, so nothing is touched
                    // and no event is produced.
                    tracer_.Warning("New machine ID {0} is already registered with another token.",newAuthenticator.ID);
                    return false;
                }
            }

            // Try to find clients that already have the new GUID but are waiting to be registered
            clientData = SelectAuthenticatorDT_(builder_.BinaryPred(BinOperators.AND,
                                WhereName_( newAuthenticator.ID),
                                builder_.UnaryPred(UnOperators.ISNULL, builder_.ColumnName(AuthenticationColumns.AuthenticationToken))));

            // A match means the new id exists only as a Name with no token. The old row must
            // exist; then the new authenticator's id and token are written into the named row by
            // InsertAuthenticator with an empty sourceId, and the context pairs the PK of the
            // named row with the PK of the old row.
            if (clientData.Rows.Count > 0)
            {
                tracer_.Info("New machine ID {0} is an existing unregistered client - fire an InternalIdChanged event from ID {1}", newAuthenticator.ID, oldAuthenticator.ID);

                // Find oldClient DN
                DataTable oldClientDnData = SelectAuthenticatorDT_(oldAuthenticator.ID);
                // Checked before InsertAuthenticator runs, so a missing old row aborts the
                // operation before anything is written.
                if (oldClientDnData.Rows.Count == 0)
                {
                    throw new SOperationAbortedException(Errors.REGISTRATION_ID_NOT_EXIST, "Object ID {0} does not exist at Table {1}", oldAuthenticator.ID, TableName_);
                }

                // Insert machine with self registration GUID in order to collect reports
                ((IAuthenticationDataSource)this).InsertAuthenticator(newAuthenticator, String.Empty);

                // Build context to send event
                eventData = new UpdateInternalIdContext(clientData.Rows[0]["PK"].ToString(), oldClientDnData.Rows[0]["PK"].ToString());

                // No need to modify anything now - event will handle it
                return false;
            }
            else
            {
                // Update new ID in DB according to old ID
                tracer_.Info("New machine ID {0} doesn't exist - update existing ID {1} to it.", newAuthenticator.ID, oldAuthenticator.ID);
                // Keeps the old row's PK, DN, status and symmetric key, and replaces only its
                // registration id and token.
                update = builder_.UpdateFromValues(TableName_,
                        new IColumnAssignment[] {
                                builder_.ColumnAssignment(RegistrationID_, builder_.Value(newAuthenticator.ID)),
                                builder_.ColumnAssignment(AuthenticationColumns.AuthenticationToken, builder_.Value(Encrypt_(newAuthenticator.Token)))
                    },
                        WhereObjectId_(oldAuthenticator.ID));

                if (Update_(update) == 0)
                {
                    throw new SOperationAbortedException(Errors.REGISTRATION_ID_NOT_EXIST, "Object ID {0} does not exist at Table {1}", oldAuthenticator.ID, TableName_);
                }

                return true;
            }
        }

        /// <summary>
        /// Does not delete the row: RemoveAuthenticatorWhere_ clears the secrets and resets the
        /// status to Unspecified, and zero affected rows means no row had this id.
        /// </summary>
        public void RemoveAuthenticator(string objectId)
        {
            int affectedRows = RemoveAuthenticatorWhere_(WhereObjectId_(objectId));

            // The object was'nt exist at the table
            if (affectedRows == 0)
            {
                throw new SOperationAbortedException(Errors.REGISTRATION_ID_NOT_EXIST, "Object id {0} does not exist at Table {1}", objectId, TableName_);
			}
        }

		/// <summary>
		/// Clears only rows that are both in the given name list and currently Blocked; rows that
		/// are not blocked keep their secrets. The affected-row count is ignored, so names that
		/// match nothing raise no error.
		/// </summary>
		public void RemoveBlockedAuthentications(IList objectNameList)
		{
			// Name is "\\Machine\TypeName=Name" (machine or username)
			List<IValue> nameList = new List <IValue>(objectNameList.Count);
			foreach (object name in objectNameList)
			{
				nameList.Add(builder_.Value(name));
			}

            // The column name here is written as the literal "name", not as
            // AuthenticationColumns.Name.
            RemoveAuthenticatorWhere_(builder_.BinaryPred(BinOperators.AND, builder_.BinaryPred(BinOperators.IN, builder_.ColumnName("name"), builder_.Set(nameList)),
				builder_.BinaryPred(BinOperators.EQUAL, builder_.ColumnName(AuthenticationColumns.AuthenticationStatus), builder_.Value((int)AuthenticationStatus.Blocked))));
		}

        /// <summary>
        /// Same as the overload above, but matches the DN column against numeric ids.
        /// </summary>
        public void RemoveBlockedAuthentications(uint[] objectIdDnList)
		{
			List<IValue> nameList = new List <IValue>(objectIdDnList.Length);
			foreach (uint id in objectIdDnList)
			{
				nameList.Add(builder_.Value(id));
			}

            RemoveAuthenticatorWhere_(builder_.BinaryPred(BinOperators.AND, builder_.BinaryPred(BinOperators.IN, builder_.ColumnName(AuthenticationColumns.DN), builder_.Set(nameList)),
				builder_.BinaryPred(BinOperators.EQUAL, builder_.ColumnName(AuthenticationColumns.AuthenticationStatus), builder_.Value((int)AuthenticationStatus.Blocked))));
		}

        /// <summary>
        /// Creates the key lazily. A stored key is decrypted and returned; otherwise a new key is
        /// generated, stored encrypted and returned in plain Base64. Returns null under the same
        /// conditions as GetAuthenticator.
        /// </summary>
        public string GetSymmetricKey(string objectID)
        {
            DataTable authenticatorDT = SelectAuthenticatorDT_(objectID);

            // No result or corrupted data
            if (!CheckValidAuthenticatorDT_(authenticatorDT))
            {
                return null;
            }

            // Key is already generated
            if (!authenticatorDT.Rows[0].IsNull(AuthenticationColumns.AuthenticationSymmetricKey))
            {
                return Decrypt_(authenticatorDT.Rows[0][AuthenticationColumns.AuthenticationSymmetricKey].ToString());
            }

            // Generate a new key
            string newKey;
            // The provider only sets the key size and is disposed once the key bytes have been
            // Base64-encoded, so nothing outside this block keeps it.
            using (SymmetricAlgorithm provider = CryptoUtils.GetAuthenticationSymmetricAlgorithmProvider())
            {
                newKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(provider));
            }

            tracer_.Info("Generate new symmetric key for {0}", objectID);

            IUpdateFromValues update = builder_.UpdateFromValues(
                TableName_,
                new IColumnAssignment[] { builder_.ColumnAssignment(AuthenticationColumns.AuthenticationSymmetricKey, builder_.Value(Encrypt_(newKey))) },
                WhereObjectId_(objectID));

            // The row was found a moment earlier, so zero affected rows means it disappeared
            // before the update.
            if (Update_(update) == 0)
            {
                throw new SOperationAbortedException(Errors.REGISTRATION_ID_NOT_EXIST, "Object id {0} does not exist at Table {1}", objectID, TableName_);
            }

            return newKey;
        }

        /// <summary>
        /// Machines are listed when their token is not null; users are listed when either the token
        /// or the PKI token is not null, the same rule CheckValidAuthenticatorDT_ applies to a
        /// single row.
        /// </summary>
        public IAuthenticator[] GetAllAuthenticators()
        {
            ISelect selectEntireAuthenticators;

            // Select all authenticators that are not null
            if (type_ == AuthenticatorType.Machine)
            {
                selectEntireAuthenticators = builder_.Select(
                            new IColumnName[] { GetRegistrationIdColumn_(), builder_.ColumnName(AuthenticationColumns.AuthenticationToken) },
                            new IFromClause[] { builder_.FromClause(TableName_) },
                            builder_.UnaryPred(UnOperators.NOT, builder_.UnaryPred(UnOperators.ISNULL, builder_.ColumnName(AuthenticationColumns.AuthenticationToken))),
                            null, // No "Group By" clause
                            null);  // No "Order By" clause
            }
            else
            {
                // UserType is selected because CreateUserAuthenticator_ parses it for every user
                // row.
                selectEntireAuthenticators = builder_.Select(
                            new IColumnName[] { GetRegistrationIdColumn_(), builder_.ColumnName(AuthenticationColumns.AuthenticationToken), builder_.ColumnName(AuthenticationColumns.PkiToken), builder_.ColumnName(AuthenticationColumns.UserType)},
                            new IFromClause[] { builder_.FromClause(TableName_) },
                            builder_.BinaryPred(BinOperators.OR,
                                builder_.UnaryPred(UnOperators.NOT, builder_.UnaryPred(UnOperators.ISNULL, builder_.ColumnName(AuthenticationColumns.AuthenticationToken))),
                                builder_.UnaryPred(UnOperators.NOT, builder_.UnaryPred(UnOperators.ISNULL, builder_.ColumnName(AuthenticationColumns.PkiToken)))),
                            null, // No "Group By" clause
                            null);  // No "Order By" clause
            }

            DataTable authenticatorsDt = Select_(selectEntireAuthenticators);
            List<IAuthenticator> authenticators = new List<IAuthenticator>();

            if (type_ == AuthenticatorType.Machine)
            {
                for (int i = 0; i < authenticatorsDt.Rows.Count; ++i)
                {
                    // The token column is never null here because the WHERE clause excludes such
                    // rows, so Decrypt_ always receives a string.
                    authenticators.Add(new AuthenticateMachine(
                        authenticatorsDt.Rows[i][RegistrationID_].ToString(),
                        Decrypt_(authenticatorsDt.Rows[i][AuthenticationColumns.AuthenticationToken].ToString())));
                }
            }
            else
            {
                for (int i = 0; i < authenticatorsDt.Rows.Count; ++i)
                {
                    authenticators.Add(CreateUserAuthenticator_(authenticatorsDt.Rows[i]));
                }
            }

			return authenticators.ToArray();
        }

        /// <summary>
        /// Returns the DB manager holding the named lock as an opaque context, or null when GetLock
        /// returns false. A returned context stays checked out of the factory until
        /// ReleaseAuthenticationLock gives it back. Every exception is traced and rethrown wrapped
        /// as SOperationAbortedException with GENERAL_ERROR.
        /// </summary>
        public object AcquireAuthenticationLock(string objectId, int timeout)
        {
            // Validate
            if (null == objectId)
            {
                throw new SOperationAbortedException(Errors.NULL_IDENTIFIER, "Received NULL objectId");
            }

            // Prepare
            DBManager manager = null;
            // Decides in finally whether the manager goes back to the factory now or stays out as
            // the lock context.
            bool lockSucceeded = false;

            try
            {
                // Try to lock
                manager = dbMgrFactory_.AcquireConnectedDBManager();
                // The lock name joins the fixed prefix and the object id, so "42" locks
                // "AUTHENTICATION_LOCK_42"; ReleaseAuthenticationLock must rebuild the same name.
                lockSucceeded = manager.GetLock(OBJECT_ID_LOCK + objectId, timeout);
                if (!lockSucceeded)
                {
                    return null;
                }

                // Return the manager (context for release)
                return manager;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "AcquireReportLock failed");

                // Wrap any exception
                throw SOperationAbortedException.FromException(e, Errors.GENERAL_ERROR);
            }
            finally
            {
                // Covers both a refused lock and an exception thrown before lockSucceeded became
                // true, so a manager is never kept without a held lock.
                if (!lockSucceeded)
                {
                    dbMgrFactory_.ReleaseDBManager(manager);
                }
            }
        }

        /// <summary>
        /// Expects the objectId and context from a successful AcquireAuthenticationLock. Argument
        /// checks throw before the try, so the manager is given back only once the release is
        /// attempted, whether the release succeeds or throws.
        /// </summary>
        public void ReleaseAuthenticationLock(string objectId, object context)
        {
            // Validate
            if (null == objectId)
            {
                throw new SOperationAbortedException(Errors.NULL_IDENTIFIER, "Received NULL objectId");
            }
            if (null == context)
            {
                throw new SOperationAbortedException(Errors.NULL_IDENTIFIER, "Received NULL context");
            }

            // Validate arguments
            DBManager dbManager = context as DBManager;
            if (null == dbManager)
            {
                throw new SOperationAbortedException(Errors.NULL_IDENTIFIER, "Input parameter 2 is of invalid type");
            }

            try
            {
                try
                {
                    // False means this manager did not hold a lock by that name, for example when
                    // the objectId differs from the one used to acquire it.
                    if (!dbManager.ReleaseLock(OBJECT_ID_LOCK + objectId))
                    {
                        throw new SOperationAbortedException(Errors.INVALID_CONTEXT, "ReleaseAuthenticationLock tried to release a lock it doesn't hold with id {0}", (OBJECT_ID_LOCK + objectId));
                    }
                }
                catch (SOperationAbortedException)
                {
                    // Rethrown as is so the catch below does not wrap it again as GENERAL_ERROR.
                    throw;
                }
                catch (Exception e)
                {
                    tracer_.Error(e, "ReleaseReportLock failed");

                    // Wrap any exception
                    throw SOperationAbortedException.FromException(e, Errors.GENERAL_ERROR);
                }
            }
            finally
            {
                // Runs even when the release fails, so a context is always returned to the factory
                // after this call and must not be used again.
                dbMgrFactory_.ReleaseDBManager(dbManager);
            }
        }

        /// <summary>
        /// Merges the removable row into the remaining one, looking both up by PK. The removable
        /// row is deleted, then its registration id, token, DN and FullDN are copied onto the
        /// remaining row, which keeps its own PK, symmetric key and status. oldClientId receives
        /// the remaining row's former id and newClientId the removable row's id.
        /// </summary>
        public bool UpdateInternalId(UpdateInternalIdContext context, out string oldClientId, out string newClientId)
        {
            oldClientId = null;
            newClientId = null;

            // Get removable machine data
            DataTable removableAuthenticatorDT = SelectAuthenticatorDT_(WherePK_(context.RemovableID));
            // Both rows are checked before anything is deleted, so a missing PK aborts the
            // operation with no change.
            if (removableAuthenticatorDT.Rows.Count == 0)
            {
                throw new SOperationAbortedException(Errors.REGISTRATION_ID_NOT_EXIST, "Object id {0} does not exist at Table {1}", context.RemovableID, TableName_);
            }

            // Get remaining machine data
            DataTable remainingAuthenticatorDT = SelectAuthenticatorDT_(WherePK_(context.RemainingID));
            if (remainingAuthenticatorDT.Rows.Count == 0)
            {
                throw new SOperationAbortedException(Errors.REGISTRATION_ID_NOT_EXIST, "Object id {0} does not exist at Table {1}", context.RemainingID, TableName_);
            }

            // New client for events
            oldClientId = remainingAuthenticatorDT.Rows[0][RegistrationID_].ToString();
            // Read before the delete below, because the removable row's values are needed after it
            // is gone.
            newClientId = removableAuthenticatorDT.Rows[0][RegistrationID_].ToString();

            tracer_.Info("Updating data from {0} ({1}) into {2} ({3}) and deleting the former", newClientId, context.RemovableID, oldClientId, context.RemainingID);

            // Remove removable machine data
            int numOfDeleted = Delete_(builder_.DeleteWhere(TableName_, WherePK_(context.RemovableID)));
            if (numOfDeleted == 0)
            {
                tracer_.Error("Unable to delete client ID {0}", context.RemovableID);
                return false;
            }

            // Update remaining machine data (without symmetric key and machine status)
            IUpdateFromValues update = builder_.UpdateFromValues(
                TableName_,
                new IColumnAssignment[] { 
                    builder_.ColumnAssignment(RegistrationID_, builder_.Value(removableAuthenticatorDT.Rows[0][RegistrationID_].ToString())),
                    builder_.ColumnAssignment(AuthenticationColumns.AuthenticationToken, builder_.Value(removableAuthenticatorDT.Rows[0][AuthenticationColumns.AuthenticationToken].ToString())),
                    builder_.ColumnAssignment(AuthenticationColumns.DN, builder_.Value(removableAuthenticatorDT.Rows[0][AuthenticationColumns.DN].ToString())),
                    builder_.ColumnAssignment(AuthenticationColumns.FullDN, builder_.Value(removableAuthenticatorDT.Rows[0][AuthenticationColumns.FullDN].ToString()))},
                WherePK_(context.RemainingID));

            // By this point the removable row has already been deleted, so a false result leaves
            // only the unchanged remaining row.
            if (Update_(update) == 0)
            {
                tracer_.Error("Unable to update client ID {0}", context.RemainingID);
                return false;
            }

            return true;
        }


        #endregion

        #region Private methods

        /// <summary>
        /// Clears secrets instead of deleting rows, and returns the number of rows the UPDATE
        /// affected. Machine rows lose their token, while user rows lose both the token and the PKI
        /// token.
        /// </summary>
        private int RemoveAuthenticatorWhere_(IPredicate where)
        {
            IUpdateFromValues update;

            // Remove token and set status in machine table
            if (type_ == AuthenticatorType.Machine)
            {
                update = builder_.UpdateFromValues(TableName_, new IColumnAssignment[]
                            {
                                builder_.ColumnAssignment(AuthenticationColumns.AuthenticationToken, builder_.Value(null)),
                                builder_.ColumnAssignment(AuthenticationColumns.AuthenticationStatus, builder_.Value((int)AuthenticationStatus.Unspecified))
                            },
                       where);
            }
            // Remove tokens and set status in Users table
            else // AuthenticatorType.User == type_
            {
                update = builder_.UpdateFromValues(TableName_, new IColumnAssignment[]
                            {
                                builder_.ColumnAssignment(AuthenticationColumns.AuthenticationToken, builder_.Value(null)),
                                builder_.ColumnAssignment(AuthenticationColumns.PkiToken, builder_.Value(null)),
                                builder_.ColumnAssignment(AuthenticationColumns.AuthenticationStatus, builder_.Value((int)AuthenticationStatus.Unspecified))
                            },
                       where);
            }

            return Update_(update);
        }

        /// <summary>
        /// Matches on the registration id column of the current table.
        /// </summary>
        private DataTable SelectAuthenticatorDT_(string objectID)
        {
            return SelectAuthenticatorDT_(WhereObjectId_(objectID));
        }

        private DataTable SelectAuthenticatorDT_(IPredicate where)
        {
            ISelect selectAuthenticator;

            // Select the authenticator, status and symmetric key
            if (type_ == AuthenticatorType.Machine)
            {
                // The machine select has no PkiToken or UserType, so code that reads those columns
                // must run only for user instances.
                selectAuthenticator = builder_.Select(
                    new IColumnName[] { GetRegistrationIdColumn_(), builder_.ColumnName(AuthenticationColumns.AuthenticationToken), builder_.ColumnName(AuthenticationColumns.AuthenticationSymmetricKey), builder_.ColumnName(AuthenticationColumns.PK), builder_.ColumnName(AuthenticationColumns.DN), builder_.ColumnName(AuthenticationColumns.FullDN) },
                    new IFromClause[] { builder_.FromClause(TableName_) },
                    where,
                    null, // No "Group By" clause
                    null);  // No "Order By" clause
            }
            else
            {
                selectAuthenticator = builder_.Select(
                    new IColumnName[] { GetRegistrationIdColumn_(), builder_.ColumnName(AuthenticationColumns.AuthenticationToken), builder_.ColumnName(AuthenticationColumns.PkiToken), builder_.ColumnName(AuthenticationColumns.UserType), builder_.ColumnName(AuthenticationColumns.AuthenticationSymmetricKey), builder_.ColumnName(AuthenticationColumns.PK), builder_.ColumnName(AuthenticationColumns.DN), builder_.ColumnName(AuthenticationColumns.FullDN) },
                    new IFromClause[] { builder_.FromClause(TableName_) },
                    where,
                    null, // No "Group By" clause
                    null);  // No "Order By" clause
            }

            // Columns not named in the select are absent from the returned table, so indexing them
            // throws.
            return Select_(selectAuthenticator);
        }

        /// <summary>
        /// Requires exactly one row; two matching rows count as invalid just as zero rows do, and
        /// the count is traced. Machines must have a token, while users need at least one of token
        /// or PKI token.
        /// </summary>
        private bool CheckValidAuthenticatorDT_(DataTable authenticatorDT)
        {
            if (1 != authenticatorDT.Rows.Count)
            {
                tracer_.Warning("Got {0} {1} authenticators", authenticatorDT.Rows.Count, type_.ToString());
                return false;
            }

            if (type_ == AuthenticatorType.Machine)
            {
                bool machineHasNullTokenColumn = authenticatorDT.Rows[0].IsNull(AuthenticationColumns.AuthenticationToken);
                if (machineHasNullTokenColumn)
                {
                    tracer_.Warning("Machine authenticator has null token");
                }

                return !machineHasNullTokenColumn;
            }
            else
            {
                // Since users can have one or both authentication methods - it is ok to have one null column (TFS 125169)
                return !authenticatorDT.Rows[0].IsNull(AuthenticationColumns.AuthenticationToken) || !authenticatorDT.Rows[0].IsNull(AuthenticationColumns.PkiToken);
            }
        }

        /// <summary>
        /// Every lookup by object id goes through this predicate, which compares the type's
        /// registration id column with the given value.
        /// </summary>
        private IPredicate WhereObjectId_(string objectId)
        {
            return builder_.BinaryPred(BinOperators.EQUAL, GetRegistrationIdColumn_(),
                                                           builder_.Value(objectId));
        }

        private IPredicate WhereSource_(string sourceCol)
        {
            // The source column is GUID or SID, chosen by type_ through SOURCE_COL_NAME.
            return builder_.BinaryPred(BinOperators.EQUAL,
                                                           builder_.ColumnName(SOURCE_COL_NAME[(int)type_]),
                                                           builder_.Value(sourceCol));
        }

        private IPredicate WherePK_(string objectPK)
        {
            return builder_.BinaryPred(BinOperators.EQUAL,
                                                           builder_.ColumnName(AuthenticationColumns.PK),builder_.Value(objectPK));
        }

        private IPredicate WhereName_(string name)
        {
            return builder_.BinaryPred(BinOperators.EQUAL,
                                                           builder_.ColumnName(AuthenticationColumns.Name), builder_.Value(name));
        }

        /// <summary>
        /// Each call takes and returns its own DB manager, so consecutive statements in one method
        /// run as separate operations on separate managers.
        /// </summary>
        private int Update_(IUpdate update)
        {
            using (DbManagerProvider dbMgr = new DbManagerProvider(dbMgrFactory_))
            {
                return dbMgr.DBManager.Update(update);
            }
        }

        private DataTable Select_(ISelect select)
        {
            using (DbManagerProvider dbMgr = new DbManagerProvider(dbMgrFactory_))
            {
                return dbMgr.DBManager.Select(select);
            }
        }

        private int Delete_(IDelete delete)
        {
            using (DbManagerProvider dbMgr = new DbManagerProvider(dbMgrFactory_))
            {
                return dbMgr.DBManager.Delete(delete);
            }
        }

        /// <summary>
        /// Rebuilt on each call from RegistrationID_, and so always follows type_.
        /// </summary>
        private IColumnName GetRegistrationIdColumn_()
        {
            return builder_.ColumnName(RegistrationID_);
        }

        private string RegistrationID_
        {
            // Either ClientId or UserId, depending on type_.
            get { return REGISTRAION_ID_COL_NAME[((int)type_)]; }
        }

        private string TableName_
        {
            get { return TABLE_NAME[((int)type_)]; }
        }

        /// <summary>
        /// Decrypts only the columns that are not null, so a user with a single authentication
        /// method gets null for the other one. UserType is stored as an integer, and Enum.Parse
        /// accepts its numeric text: a column value of 1 becomes "1" and then the UserType with
        /// value 1.
        /// </summary>
        private IAuthenticator CreateUserAuthenticator_(DataRow row)
        {
            // Check if the PKI token fileld value is NULL
            string pkiToken = (false == row.IsNull(AuthenticationColumns.PkiToken)) ? Decrypt_(row[AuthenticationColumns.PkiToken].ToString()) : null;

            // Check if the authentication token fileld value is NULL
            string token = (false == row.IsNull(AuthenticationColumns.AuthenticationToken)) ? Decrypt_(row[AuthenticationColumns.AuthenticationToken].ToString()) : null;

            return new AuthenticateUser(row[RegistrationID_].ToString(),
                token,
                pkiToken,
                (UserType)(Enum.Parse(typeof(UserType), row[AuthenticationColumns.UserType].ToString().ToString())));

        }

        /// <summary>
        /// Builds the UPDATE used by InsertAuthenticator for users, writing the registration id
        /// together with status and secrets. With both secrets set, all columns are written; with
        /// Token only, UserType is left out; otherwise only the PKI token is written, so at least
        /// one of the two must be non-null, since Encrypt_ cannot encode a null value.
        /// </summary>
        private IUpdateFromValues CreateInsertUpdateStmt_(AuthenticationStatus status, AuthenticateUser user, IPredicate where)
        {
            if (user.PkiToken != null && user.Token != null)
            {
                return builder_.UpdateFromValues(TableName_, new IColumnAssignment[] {
                        builder_.ColumnAssignment(RegistrationID_, builder_.Value(user.ID)),
                        builder_.ColumnAssignment(AuthenticationColumns.AuthenticationStatus, builder_.Value((int)status)),
                        builder_.ColumnAssignment(AuthenticationColumns.AuthenticationToken, builder_.Value(Encrypt_(user.Token))),
                        builder_.ColumnAssignment(AuthenticationColumns.PkiToken, builder_.Value(Encrypt_(user.PkiToken))),
                        builder_.ColumnAssignment(AuthenticationColumns.UserType, builder_.Value((int)user.UserType)) }, where);            
            }

            // Reached only when PkiToken is null, so the stored PkiToken column is left unchanged.
            if (user.Token != null)
            {
                return builder_.UpdateFromValues(TableName_, new IColumnAssignment[] {
                        builder_.ColumnAssignment(RegistrationID_, builder_.Value(user.ID)),
                        builder_.ColumnAssignment(AuthenticationColumns.AuthenticationStatus, builder_.Value((int)status)),
                        builder_.ColumnAssignment(AuthenticationColumns.AuthenticationToken, builder_.Value(Encrypt_(user.Token))) }, where);
            }

            // Default - PKI only
            return builder_.UpdateFromValues(TableName_, new IColumnAssignment[] {
                    builder_.ColumnAssignment(RegistrationID_, builder_.Value(user.ID)),
                    builder_.ColumnAssignment(AuthenticationColumns.AuthenticationStatus, builder_.Value((int)status)),
                    builder_.ColumnAssignment(AuthenticationColumns.PkiToken, builder_.Value(Encrypt_(user.PkiToken))),
                    builder_.ColumnAssignment(AuthenticationColumns.UserType, builder_.Value((int)user.UserType)) }, where);
        }

        /// <summary>
        /// Builds the UPDATE used by UpdateAuthenticator, matching on the user's registration id
        /// and not rewriting it. Unlike CreateInsertUpdateStmt_, the token-only branch also writes
        /// UserType. A secret that is null is left out instead of being cleared.
        /// </summary>
        private IUpdateFromValues CreateUpdateAndInsertUpdateStmt_(AuthenticationStatus status, AuthenticateUser user)
        {
            if (user.PkiToken != null && user.Token != null)
            {
                return builder_.UpdateFromValues(TableName_, new IColumnAssignment[] {
                        builder_.ColumnAssignment(AuthenticationColumns.AuthenticationToken, builder_.Value(Encrypt_(user.Token))),
                        builder_.ColumnAssignment(AuthenticationColumns.PkiToken, builder_.Value(Encrypt_(user.PkiToken))),
                        builder_.ColumnAssignment(AuthenticationColumns.UserType, builder_.Value((int)user.UserType)),
                        builder_.ColumnAssignment(AuthenticationColumns.AuthenticationStatus, builder_.Value((int)status)) }, WhereObjectId_(user.ID));
            }

            if (user.Token != null)
            {
                return builder_.UpdateFromValues(TableName_, new IColumnAssignment[] {
                        builder_.ColumnAssignment(AuthenticationColumns.AuthenticationToken, builder_.Value(Encrypt_(user.Token))),
                        builder_.ColumnAssignment(AuthenticationColumns.UserType, builder_.Value((int)user.UserType)),
                        builder_.ColumnAssignment(AuthenticationColumns.AuthenticationStatus, builder_.Value((int)status)) }, WhereObjectId_(user.ID));
            }
                
            // Default - PKI only
            return builder_.UpdateFromValues(TableName_, new IColumnAssignment[] {
                    builder_.ColumnAssignment(AuthenticationColumns.AuthenticationStatus, builder_.Value((int)status)),
                    builder_.ColumnAssignment(AuthenticationColumns.UserType, builder_.Value((int)user.UserType)),
                    builder_.ColumnAssignment(AuthenticationColumns.PkiToken, builder_.Value(Encrypt_(user.PkiToken))) }, WhereObjectId_(user.ID));
        }

       
        /// <summary>
        /// Decrypt a string that was encrypted by the server using a known passward.
        /// </summary>
        private string Decrypt_(string value)
        {
            // Secrets stored before encryption was introduced lack the prefix and are plain
            if (!value.StartsWith(SECRET_VALUE_PREFIX, StringComparison.Ordinal))
            {
                // Such a value is returned exactly as stored, with no Base64 decoding. Prefixed
                // values follow Encrypt_'s format: the prefix, then Base64 of the ciphertext of
                // the UTF-16 (Encoding.Unicode) bytes. Both methods derive their provider from
                // dbEncryptionKey_ through GetCryptoProvider_, so a value written by Encrypt_
                // reads back to the same text.
                return value;
            }

            // Convert String to byte[]
            byte[] encryptedBytes = Convert.FromBase64String(value.Substring(SECRET_VALUE_PREFIX.Length));

            // Create a AuthenticationSymmetricAlgorithmProvider that is used to decrypt the encryptedBytes
            SymmetricAlgorithm provider = GetCryptoProvider_(dbEncryptionKey_);

            // Decrypt
            byte[] decryptedBytes = BasicCryptoUtils.DecryptMessage(encryptedBytes, provider);

            // return the decrypted string
            return Encoding.Unicode.GetString(decryptedBytes);
        }

        
        /// <summary>
        /// Encrypt a string using a known passward.
        /// </summary>
        private string Encrypt_(string value)
        {
            // Convert String to byte[]
            byte[] valueBytes = Encoding.Unicode.GetBytes(value);

            // Create a AuthenticationSymmetricAlgorithmProvider that is used to encrypt the valueBytes
            SymmetricAlgorithm provider = GetCryptoProvider_(dbEncryptionKey_);

            // Encrypt
            byte[] encryptedBytes = BasicCryptoUtils.EncryptMessage(valueBytes, provider);

            // Add SECRET_VALUE_PREFIX an return 
            return SECRET_VALUE_PREFIX + Convert.ToBase64String(encryptedBytes);
        }

        /// <summary>
        /// TABLE_NAME, REGISTRAION_ID_COL_NAME and SOURCE_COL_NAME are indexed by (int)type_, so
        /// their entries must stay in the same order as one another and as the AuthenticatorType
        /// numbering.
        /// </summary>
        private static readonly string[] TABLE_NAME = new string[] { "computers", "users" };

        /// <summary>
        /// Name of the registration id column of the matching entry in TABLE_NAME.
        /// </summary>
        private static readonly string[] REGISTRAION_ID_COL_NAME = new string[] { "ClientId", "UserId"};

        /// <summary>
        /// Source column that InsertAuthenticator uses when a non-empty sourceId is given.
        /// </summary>
        private static readonly string[] SOURCE_COL_NAME = new string[] { "GUID", "SID" };

        /// <summary>
        /// Combined with the password in GetCryptoProvider_; changing any byte changes the derived
        /// key and IV, so stored prefixed secrets can no longer be decrypted.
        /// </summary>
        private static readonly byte[] SALT = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b };

        /// <summary>
        /// Create an instance of Symmetric Algorithm according to the symmetric algorithm in the new TLS column
        /// In order to create the Symmetric Algorithm the method use the given password
        /// </summary>
        private static SymmetricAlgorithm GetCryptoProvider_(string pwd)
        {
            // Returns a new provider on each call, so concurrent encrypt and decrypt calls never
            // share one.
            SymmetricAlgorithm algorithmProvider;
            if (CryptoUtils.GetAuthenticationSymmetricAlgorithmProviderFromTLS(out algorithmProvider))
            {
                // A new derivation object is created on each call, so the same password and salt
                // always give the same byte stream, and therefore the same IV and key.
                PasswordDeriveBytes deriveData = new PasswordDeriveBytes(pwd, SALT);
                // Encryption needs the algorithm with a fixed key and IV
                algorithmProvider.IV = deriveData.GetBytes(algorithmProvider.BlockSize / 8);
                algorithmProvider.Key = deriveData.GetBytes(algorithmProvider.KeySize / 8);
            }

            return algorithmProvider;
        }

        #endregion
        
        #region DBManagerProvider

        /// <summary>
        /// Wraps one DB manager in a using scope: the constructor takes a connected manager from
        /// the factory and Dispose gives it back, so the helper methods cannot leave a manager
        /// checked out.
        /// </summary>
        private class DbManagerProvider : IDisposable
        {
            private readonly IDBManagerFactory dbMgrFactory_;

            /// <summary>
            /// ctor - Create a new DB manager and open DB connection (using IDEManager).
            /// </summary>
            public DbManagerProvider(IDBManagerFactory dbMgrFactory)
            {
                dbMgrFactory_ = dbMgrFactory;
                // Acquired in the constructor, so an exception here means no object exists and
                // nothing needs to be released.
                DBManager = dbMgrFactory_.AcquireConnectedDBManager();
            }

            /// <summary>
            /// Dispose - Close DB connection and release DB manager.
            /// </summary>
            public void Dispose()
            {
                // Gives the manager back to the same factory that supplied it; the property keeps
                // the reference, so the object must not be used after Dispose.
                dbMgrFactory_.ReleaseDBManager(DBManager);
            }

            /// <summary>
            /// Get The newly created DB manager.
            /// </summary>
            public DBManager DBManager { get; private set; }
        }
        
        #endregion
    }
}
