/*
 * Keeps the database cache of directory users, computers and containers in step with directory
 * data, and answers lookups and client-serving requests from that cache. UpdateUsers and
 * UpdateComputers each build their statements once around shared placeholder values, refill the
 * placeholders per object, and try an update before falling back to an insert; with markUnused
 * they also run before-and-after passes over the Synched flag. CleanDeadObjects then keeps or
 * deletes rows still left unsynched, per object type. The lookup, path, group and serving methods
 * each open a short-lived DbManagerProvider_ and go through private helpers of the same partial
 * class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions.DB;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Domain
{
    public partial class DBDomainManagerDataSource : IDomainManagerDataSource, IDisposable
    {
        #region Update Domain

        /// <summary>
        /// Best effort approach to updateing the users DB cache - will try to update all
        /// users and catch exception in case of failure
        /// </summary>
        /// <param name="users"></param>
        /// <param name="syncLock"></param>
        /// <param name="containers"></param>
        /// <param name="markUnused"></param>
        public bool UpdateUsers(IEnumerable<DirectoryObject> users, DataTable containers, ILock syncLock, bool markUnused)
        {
            // Each users update clears nothing by itself; with markUnused false the pass only
            // upserts the given users and leaves Synched flags of other rows as they are.
            tracer_.Info(">>> Updating all users");

            //Update statement assigns placeholders that will be dynamically populated as needed
            IValue nameValue = builder_.Value(null);
            // All placeholders start as null values and are shared by reference between the insert
            // and both update statements, so assigning one placeholder's Value inside the loop
            // changes what every statement binds on its next run.
            IValue dnValue = builder_.Value(null);
            IValue fullDnValue = builder_.Value(null);
            IValue guidValue = builder_.Value(null);
            IValue netBiosValue = builder_.Value(null);
            IValue sidValue = builder_.Value(null);
            IValue userIdValue = builder_.Value(null);
            IValue actualNetBiosValue = builder_.Value(null);

            //insert statement is the same but inserts new rows
            IInsert insertStmt = builder_.InsertFromValues(Tables.users.ToString(),
                                                       new[]
                                                           {
                                                               builder_.ColumnName("Name"),
                                                               builder_.ColumnName("GUID"),
                                                               builder_.ColumnName("DN"),
                                                               builder_.ColumnName("FullDN"),
                                                               builder_.ColumnName("NetBiosName"),
                                                               builder_.ColumnName("SID"),
                                                               builder_.ColumnName("UserId"),
                                                               builder_.ColumnName("ActualNetBiosName"),
                                                           },
                                                       new[]
                                                           {nameValue, guidValue, dnValue, fullDnValue, netBiosValue, sidValue, userIdValue, actualNetBiosValue,});

            // Users are matched on SID, and sidValue appears both in the SET list and in the WHERE
            // clause, so a matched row is rewritten with the SID it already has. Every row this
            // statement touches also gets Synched = true, which is what later separates it from
            // rows left unsynched by the markUnused pass.
            IUpdateFromValues updateUsersStmt = builder_.UpdateFromValues(Tables.users.ToString(),
                                                                          new[]
                                                                              {
                                                                                  builder_.ColumnAssignment("Name",
                                                                                                          nameValue),
                                                                                  builder_.ColumnAssignment("DN",
                                                                                                          dnValue),
                                                                                  builder_.ColumnAssignment("FullDN",
                                                                                                          fullDnValue),
                                                                                  builder_.ColumnAssignment("Synched",
                                                                                                          builder_
                                                                                                              .Value(
                                                                                                              true)),
                                                                                  builder_.ColumnAssignment("NetBiosName", netBiosValue),
                                                                                  builder_.ColumnAssignment("SID", sidValue),
                                                                                  builder_.ColumnAssignment("ActualNetBiosName", actualNetBiosValue),
                                                                              },
                                                                          builder_.BinaryPred(BinOperators.EQ,
                                                                                               builder_.ColumnName(
                                                                                                   "SID"),
                                                                                               sidValue));

            //UserId update should update descentants of the user when it's changed
            IUpdateFromValues updateUserIdStmt = builder_.UpdateFromValues(Tables.users.ToString(),
                                                                    new[]
                                                                              {
                                                                                  builder_.ColumnAssignment("UserId", userIdValue),
                                                                              },
                                                                    builder_.BinaryPred(BinOperators.AND,
                                                                                        builder_.BinaryPred(BinOperators.EQ,
                                                                                            builder_.ColumnName("SID"),
                                                                                            sidValue),
                                                                                        builder_.BinaryPred(BinOperators.AND,
                                                                                            builder_.UnaryPred(UnOperators.PARENS, builder_.ColumnName("AuthenticationToken")),
                                                                                            builder_.UnaryPred(UnOperators.PARENS, builder_.ColumnName("PkiToken")))));

            //Start first the update then the insert - as insert does not work with updating singleton rows
            DBManager manager = syncLock.State as DBManager;

            // Runs before any per-user update so the Synched = true set by updateUsersStmt is not
            // overwritten afterwards. The lock's State must hold a DBManager: the as-cast yields
            // null otherwise and the first call on manager fails.
            if (markUnused)
                UpdateAllUnsynchedQuery_(
                    manager, Tables.users, null);

            // The statements built above are reused for every user; only placeholder values change
            // between iterations.
            tracer_.Info("Updating all rows");
            
            //keep track of whether we updated successfully anything
            bool ret = false;

            //for each user we try and update it - exceptions are ignored
            foreach (DirectoryObject user in users)
            {
                // Only DBException is caught per user, so one failing user does not stop the rest;
                // any other exception leaves the method at once with later users unprocessed.
                try
                {
                    // Null entries in the sequence are skipped without logging and do not set ret.
                    if(user!= null)
                    {
                        nameValue.Value = user.Name;
                        // DN is stored as the container key found by GetDNPK_ from the containers
                        // table, while FullDN keeps the directory's full distinguished name
                        // string.
                        dnValue.Value = GetDNPK_(user, containers);
                        fullDnValue.Value = user.FullDistinguishedName;
                        guidValue.Value = user.Guid;
                        netBiosValue.Value = user.NetBiosName;
                        sidValue.Value = user.SID;
                        // The UserId is derived from the user name, e.g. a user named "jdoe"
                        // yields "USER_ID_jdoe"; it is only written by updateUserIdStmt, whose
                        // WHERE clause also involves the two token columns, or by the insert.
                        userIdValue.Value = "USER_ID_" + user.Name;
                        actualNetBiosValue.Value = user.ActualNetBiosName;

                        // Update returns the affected row count; zero means no row has this SID
                        // yet, so the same placeholder values are inserted as a new row. The
                        // insert does not list Synched, so a newly inserted row gets whatever
                        // default the table gives that column.
                        if (manager.Update(updateUsersStmt) == 0)
                        {
                            manager.Insert(insertStmt);
                        }

                        // Runs for both updated and newly inserted users, after the row is known
                        // to exist, so its SID match can find the row in either case.
                        manager.Update(updateUserIdStmt);

                        // ret becomes true as soon as one user completes without a DBException, so
                        // a true result does not mean every user was stored.
                        ret = true;
                    }
                }
                catch (DBException e)
                {
                    // user cannot be null here, since null entries never reach a statement that
                    // could throw.
                    tracer_.Error(e,"Error updating {0}",user.Name);
                }
            }
                
            // This second pass runs only after every user has been upserted, so the shared
            // statement sees the Synched flags set during this call.
            if (markUnused)
            {
                tracer_.Info("Marking all served users that we not present in the domain controller as synched so that they will not be delete.");
                // updateUnsynchedLocalUsersStmt_ is a class-level statement shared with other
                // calls; it runs on the same manager and therefore under the same lock as the
                // loop.
                manager.Update(updateUnsynchedLocalUsersStmt_);
               
            }

            tracer_.Info("<<< Done updating all users");

            // False when the sequence was empty, contained only nulls, or every user raised a
            // DBException.
            return ret;
        }

        /// <summary>
        /// Update the computers
        /// </summary>
        /// <param name="computers"></param>
        /// <param name="syncLock"></param>
        /// <param name="containers"></param>
        /// <param name="markUnused"></param>
        /// <remarks>There are two types of nonUnicolUpdateStatemnt_. One is the update from the
        /// domain controller that marks dead objects - we want to mark not found clients for
        /// unserving. The other one is the client controller that set's the live clients - we
        /// want them marked as served from now on</remarks>
        public bool UpdateComputers(IEnumerable<DirectoryObject> computers, DataTable containers, ILock syncLock,bool markUnused)
        {
            // Follows the same placeholder, update-then-fallback pattern as UpdateUsers, but keys
            // rows on GUID instead of SID and hands unmatched computers to HandleNotFoundGuids_
            // instead of inserting directly.
            tracer_.Info(">>> Updating all computers");

            //Update statement assigns placeholders that will be dynamically populated as needed
            IValue nameValue = builder_.Value(null);
            // As in UpdateUsers, these placeholder objects are shared by the insert and both
            // updates, so the loop only has to set their Value properties.
            IValue dnValue = builder_.Value(null);
            IValue fullDnValue = builder_.Value(null);
            IValue accessibleNameValue = builder_.Value(null);
            IValue guidValue = builder_.Value(null);
            // Unlike the users insert, the computers insert does not list a SID or NetBios column;
            // the client id placeholder is filled per computer from UNSERVED_CLIENT_ID_PREFIX and
            // the computer name.
            IValue clientIdValue = builder_.Value(null);

            //insert statement is the same but inserts new rows
            IInsert insertStmt = builder_.InsertFromValues(Tables.computers.ToString(),
                                                       new[]
                                                           {
                                                               builder_.ColumnName("Name"),
                                                               builder_.ColumnName("GUID"),
                                                               builder_.ColumnName("DN"),
                                                               builder_.ColumnName("FullDN"),
                                                               builder_.ColumnName("AccessibleName"),
                                                               builder_.ColumnName("ClientId"),
                                                           },
                                                       new[]
                                                           {nameValue,  guidValue, dnValue, fullDnValue, accessibleNameValue, clientIdValue});


            // The WHERE clause matches on GUID, and guidValue is not in the SET list, so a
            // computer's GUID is never changed by this statement; matched rows get Synched = true.
            IUpdateFromValues updateComputersStmt = builder_.UpdateFromValues(Tables.computers.ToString(),
                                                                          new[]
                                                                              {
                                                                                  builder_.ColumnAssignment("Name",
                                                                                                          nameValue),
                                                                                  builder_.ColumnAssignment("DN",
                                                                                                          dnValue),
                                                                                  builder_.ColumnAssignment("FullDN",
                                                                                                          fullDnValue),
                                                                                  builder_.ColumnAssignment("AccessibleName", accessibleNameValue),
                                                                                  builder_.ColumnAssignment("Synched",
                                                                                                          builder_
                                                                                                              .Value(
                                                                                                              true)),
                                                                              },
                                                                          builder_.BinaryPred(BinOperators.EQ,
                                                                                               builder_.ColumnName(
                                                                                                   "GUID"),
                                                                                               guidValue));

            //client id update statement should update descentants of the computer when it's changed and keep the 
            //the activity status of the computer
            IUpdateFromValues updateClientIdStmt = builder_.UpdateFromValues(Tables.computers.ToString(),
                                                                    new[]
                                                                              {
                                                                                  builder_.ColumnAssignment("ClientId", clientIdValue),
                                                                              },
                                                                    builder_.BinaryPred(BinOperators.AND,
                                                                                        builder_.BinaryPred(BinOperators.EQ,
                                                                                            builder_.ColumnName("GUID"),
                                                                                            guidValue),
                                                                                            builder_.UnaryPred(UnOperators.PARENS,
                                                                                                builder_.ColumnName("AuthenticationStatus"))));

            //Start first the update then the insert - as insert does not work with updating singleton rows
            DBManager manager = syncLock.State as DBManager;

            // The reset pass is limited to rows whose DN value is greater than 2 and whose FullDN
            // is not empty, so rows filed under container key 2 or below, which InsertClient uses
            // by default, or with no full DN, keep their Synched flag.
            if (markUnused)
                UpdateAllUnsynchedQuery_(
                    manager, Tables.computers, builder_.BinaryPred(BinOperators.AND,
                                                                                builder_.BinaryPred(BinOperators.GT, builder_.ColumnName("DN"), builder_.Value(2)),
                                                                                builder_.BinaryPred(BinOperators.NEQ, builder_.ColumnName("FullDN"), builder_.Value(string.Empty))));

            // As with users, statement objects are reused and only the placeholders change per
            // computer.
            tracer_.Info("Updating all rows");
            //keep track of whether we updated successfully anything
            bool ret = false;

            //for each computer we try and update it - exceptions are ignored
            foreach (DirectoryObject comp in computers)
            {
                // Unlike UpdateUsers there is no null check here, so a null entry throws a
                // NullReferenceException, which the DBException handler does not catch and which
                // ends the whole update.
                try
                {
                    nameValue.Value = comp.Name;
                    dnValue.Value = GetDNPK_(comp, containers);                
                    fullDnValue.Value = comp.FullDistinguishedName;
                    accessibleNameValue.Value = comp.AccessibleName;
                    guidValue.Value = comp.Guid;
                    // Example: with a computer named "WS01" the client id becomes
                    // UNSERVED_CLIENT_ID_PREFIX followed by "WS01"; it is applied by
                    // updateClientIdStmt, whose WHERE clause also involves the
                    // AuthenticationStatus column.
                    clientIdValue.Value = UNSERVED_CLIENT_ID_PREFIX + comp.Name;

                    // Zero affected rows means no row has this GUID; HandleNotFoundGuids_ receives
                    // the already computed DN key, the computer's other fields and the prepared
                    // insertStmt so it can decide how to store the computer.
                    if (manager.Update(updateComputersStmt) == 0)
                    {
                        // dnValue.Value is read back here, so it must already hold the value set
                        // for this computer; GetDNPK_ returning null would make the ToString call
                        // throw.
                        HandleNotFoundGuids_(manager, comp.Name, dnValue.Value.ToString(), comp.FullDistinguishedName, comp.AccessibleName, comp.Guid.ToString(),insertStmt);
                    }

                    // Runs after the update or the not-found handling, so a row just added by
                    // HandleNotFoundGuids_ can also be matched on its GUID.
                    manager.Update(updateClientIdStmt);

                    // As in UpdateUsers, one computer stored without a DBException is enough for a
                    // true result.
                    ret = true;
                }
                catch (DBException e)
                {
                    // Logged per computer; the loop continues with the next computer.
                    tracer_.Error(e,"Error updating {0}", comp.Name);
                }
            }

            // Runs only after every computer has been processed, so it sees the Synched flags set
            // during this call.
            if (markUnused)
            {
                tracer_.Info("Setting all Not In Domain computers");
                // updateServedUnsynchedStatement_ is a class-level statement executed on the same
                // manager, after the loop, as the "Not In Domain" trace message announces.
                manager.Update(updateServedUnsynchedStatement_);
            }


            // The return value reflects only the per-computer loop; the markUnused passes before
            // and after it do not affect ret.
            tracer_.Info("<<< Done updating all computers");

            return ret;
        }
        #endregion

        #region Clean up methods

        /// <summary>
        /// Each object kind is handled on its own: if its flag is set in keepDeadObjectsTypes the
        /// unsynched rows go to HandleUnsynchedObjects_, otherwise DeleteUnsynched_ removes them.
        /// Containers count as kept if any one of OU, CN or DC is set, and then all three types are
        /// passed together. Example: passing Computer | OU keeps computers and containers and
        /// deletes unsynched users and groups. The lock's State must hold a DBManager, as in the
        /// update methods.
        /// </summary>
        public void CleanDeadObjects(ILock syncLock, DirectoryObject.ObjectType keepDeadObjectsTypes)
        {
            // The tables are processed in order computers, users, groups, containers, so member
            // rows are handled before the groups and containers they point to.
            DBManager manager = syncLock.State as DBManager;

            // Handle domains without trust, managed agents or non-local accounts
            if ((keepDeadObjectsTypes & DirectoryObject.ObjectType.Computer) != 0)
                HandleUnsynchedObjects_(manager, Tables.computers, DirectoryObject.ObjectType.Computer);
            else
                DeleteUnsynched_(manager, Tables.computers);
            // Same keep-or-delete choice as for computers, driven by the User flag.
            if ((keepDeadObjectsTypes & DirectoryObject.ObjectType.User) != 0)
                HandleUnsynchedObjects_(manager, Tables.users, DirectoryObject.ObjectType.User);
            else
                DeleteUnsynched_(manager, Tables.users);
            // Same keep-or-delete choice, driven by the Group flag.
            if ((keepDeadObjectsTypes & DirectoryObject.ObjectType.Group) != 0)
                HandleUnsynchedObjects_(manager, Tables.groups, DirectoryObject.ObjectType.Group);
            else
                DeleteUnsynched_(manager, Tables.groups);
            // A bitwise test against the three container flags combined, so any single one of them
            // is enough to keep all container rows.
            if ((keepDeadObjectsTypes & (DirectoryObject.ObjectType.OU | DirectoryObject.ObjectType.CN | DirectoryObject.ObjectType.DC)) != 0)
                HandleUnsynchedObjects_(manager, Tables.containers, DirectoryObject.ObjectType.OU | DirectoryObject.ObjectType.CN | DirectoryObject.ObjectType.DC);
            else
                DeleteUnsynched_(manager, Tables.containers);

            //updating the invalidation of the group this member belongs to - this has to happen for containers as well
            //however since containers are removed, it is not relevant
            UpdateInvalidateGroupCache_(manager, Tables.computers);
            // The group cache invalidation runs for computers and users after all deletions,
            // regardless of which types were kept.
            UpdateInvalidateGroupCache_(manager, Tables.users);
        }

        #endregion

        #region Get Info For Domain Objects

        /// <summary>
        /// Checks the name to authorize against and extracts the container and all it's group informations
        /// </summary>
        /// <param name="objectID"></param>
        /// <param name="dn"></param>
        /// <param name="paths"></param>
        public void GetInfoForContainer(uint objectID, out string dn, out string paths)
        {
            // The provider is disposed as soon as the row is read; the extraction below works only
            // on the detached DataRow.
            DataRow result;
            using (DbManagerProvider_ dbManagerProvider = GetDbManagerProvider_())
            {
                // The container is looked up by its numeric key, not by name.
                result = SelectContainerDomainInfo_(objectID, dbManagerProvider.DBMgr);
            }

            // An unknown container yields empty strings for both outputs rather than an exception.
            if (result == null)
            {
                paths = string.Empty;
                dn = string.Empty;
                return;
            }

            // ExtractContainerPaths_ returns the paths string and sets dn through its out
            // parameter.
            paths = ExtractContainerPaths_(result, out dn);
        }

        /// <summary>
        /// Get the containers with the needed name. 
        /// </summary>
        /// <param name="containerName">The name of the container to find</param>        
        /// <returns>The PKs of the matching containers</returns>
        public uint[] GetContainerPKs(string containerName)
        {
            // Delegates with virtualOuOnly false, so this overload does not limit the search to
            // virtual OUs.
            return GetContainerPKs(containerName, false);
        }

        /// <summary>
        /// Get the containers with the needed name. 
        /// </summary>
        /// <param name="containerName">The name of the container to find</param>        
        /// <param name="virtualOuOnly">If the search is for virtual OU only</param>        
        /// <returns>The PKs of the matching containers</returns>
        public uint[] GetContainerPKs(string containerName, bool virtualOuOnly)
        {
            // The query runs inside the using block, and the returned array outlives the provider.
            using (DbManagerProvider_ dbManagerProvider = GetDbManagerProvider_())
            {
                return SelectContainerIdByName_(containerName, virtualOuOnly, dbManagerProvider.DBMgr);
            }
        }

        /// <summary>
        /// Query the database and get container children
        /// </summary>
        /// <param name="pk">PK of the requested container where '1' stands for root</param>
        /// <param name="paths">Children containers PKs</param>
        public void GetContainerChildren(uint pk, out uint[] paths)
        {
            // The initial empty string is overwritten by the lookup; both queries share one
            // provider so they run on the same DBManager.
            string dn = string.Empty;
            using (DbManagerProvider_ dbManagerProvider = GetDbManagerProvider_())
            {
                // The container's DN is read first and then used as the key for finding its
                // children's paths.
                dn = SelectDnFromContainer_(pk, dbManagerProvider.DBMgr);

                // paths is assigned only by SelectPathsByDn_; an exception there leaves it unset
                // and propagates to the caller.
                SelectPathsByDn_(dn, dbManagerProvider.DBMgr, out paths);
            }
        }

        /// <summary>
        /// Checks the name to authorize against and extracts the user and all it's group informations
        /// </summary>
        /// <param name="name"></param>
        /// <param name="fullDn"></param>
        /// <param name="dn"></param>
        /// <param name="dnPk"></param>
        /// <param name="pathsString"></param>
        /// <param name="typesString"></param>
        /// <param name="groupsString"></param>
        /// <param name="groupsValid"></param>
        public uint GetInfoForUserBySID(string name, out string fullDn, out string dn, out uint dnPk, out string pathsString, out string typesString, out string groupsString, out bool groupsValid)
        {
            // Looks the user up by SID; the name parameter carries the SID value passed to the
            // helper.
            DataRow resultRow;

            using (DbManagerProvider_ dbManagerProvider = GetDbManagerProvider_())
            {
                // The provider is released before the row is examined.
                resultRow = SelectUserDomainInfoBySID_(name, dbManagerProvider.DBMgr);
            }

            // A user with no cached row is not an error: NewUserOrComputer_ fills every out
            // parameter and supplies the return value.
            if (resultRow == null)
                return NewUserOrComputer_(out fullDn, out dn, out dnPk, out pathsString, out typesString,
                                   out groupsString, out groupsValid);

            // For a found row, ExtractDominInfo_ produces the return value and all outputs from
            // that single row.
            return ExtractDominInfo_(resultRow, out fullDn, out dn, out dnPk,
                                           out pathsString, out typesString, out groupsString,
                                           out groupsValid);
        }

        /// <summary>
        /// Checks the name to authorize against and extracts the user and all it's group informations
        /// </summary>
        /// <param name="name"></param>
        /// <param name="fullDn"></param>
        /// <param name="dn"></param>
        /// <param name="dnPk"></param>
        /// <param name="paths"></param>
        /// <param name="types"></param>
        /// <param name="groups"></param>
        /// <param name="groupsValid"></param>
        public uint GetInfoForUser(string name, out string fullDn, out string dn, out uint dnPk, out string paths, out string types, out string groups, out bool groupsValid)
        {
            // Same flow as GetInfoForUserBySID, except the lookup uses the name instead of the
            // SID.
            DataRow resultRow;

            using (DbManagerProvider_ dbManagerProvider = GetDbManagerProvider_())
            {
                // Only the row read is done while the provider is open.
                resultRow = SelectUserDomainInfo_(name, dbManagerProvider.DBMgr);
            }

            // An unknown user gets the same defaults from NewUserOrComputer_ as in the SID lookup.
            if (resultRow == null)
                return NewUserOrComputer_(out fullDn, out dn, out dnPk, out paths, out types,
                                   out groups, out groupsValid);

            // Output extraction is shared with the SID and computer lookups.
            return ExtractDominInfo_(resultRow, out fullDn, out dn, out dnPk,
                                     out paths, out types, out groups,
                                     out groupsValid);
        }

        /// <summary>
        /// Checks the name to authorize against and extracts the computer and all it's group informations
        /// </summary>
        /// <param name="name"></param>
        /// <param name="fullDn"></param>
        /// <param name="dn"></param>
        /// <param name="dnPk"></param>
        /// <param name="paths"></param>
        /// <param name="types"></param>
        /// <param name="groups"></param>
        /// <param name="groupsValid"></param>
        public uint GetInfoForComputer(string name, out string fullDn, out string dn, out uint dnPk, out string paths, out string types, out string groups, out bool groupsValid)
        {
            // Same flow as the user lookups, reading the computer row by name.
            DataRow resultRow;

            using (DbManagerProvider_ dbManagerProvider = GetDbManagerProvider_())
            {
                // The provider is disposed once the row has been selected.
                resultRow = SelectComputerDomainInfo_(name, dbManagerProvider.DBMgr);
            }

            // Unknown computers share the default outputs used for unknown users.
            if (resultRow == null)
                return NewUserOrComputer_(out fullDn, out dn, out dnPk, out paths, out types,
                                   out groups, out groupsValid);

            // The same extraction helper serves users and computers, so the row shapes returned by
            // both select helpers must be compatible with it.
            return ExtractDominInfo_(resultRow, out fullDn, out dn, out dnPk,
                                     out paths, out types, out groups, out groupsValid);
        }
        #endregion

        #region Update after group calculation

        /// <summary>
        /// Update Contianer's paths
        /// </summary>
        /// <param name="elements">The path</param>
        /// <param name="dnPk"></param>
        /// <param name="paths">The hash for the paths</param>
        /// <param name="types">The corresponding objects types</param>
        public void CalculateAndUpdatePaths(uint dnPk, IList elements, out uint[] paths, out uint[] types)
        {
            // The elements are turned into value expressions for the IN set, so the select matches
            // containers whose DN is any of the given elements; elements with no matching
            // container simply produce no row.
            IList values = ConvertToValues_(builder_, elements);
            // Rows come back ordered by PK ascending, so the stored order follows the keys, not
            // the order of the elements list.
            ISelect select = builder_.Select(
                new[] { builder_.ColumnName("PK"), builder_.ColumnName("Type") },
                new[] { builder_.FromClause(Tables.containers.ToString()) },
                builder_.BinaryPred(BinOperators.IN, builder_.ColumnName("DN"), builder_.Set(values)),
                new[] { builder_.OrderBy(builder_.ColumnName("PK"), SortTypes.Ascending) },
                null);


            // The select and the update share one provider.
            using (DbManagerProvider_ dbManagerProvider = GetDbManagerProvider_())
            {
                DataTable data = dbManagerProvider.DBMgr.Select(select);
                // Each array gets one slot more than the rows found; the extra last slot always
                // holds the fixed entry added after the loop.
                paths = new uint[data.Rows.Count + 1];
                string[] pathsAsString = new string[data.Rows.Count + 1];
                types = new uint[data.Rows.Count + 1];
                string[] typesAsString = new string[data.Rows.Count + 1];

                // Example: if two containers match with PK 5 and PK 9, slots 0 and 1 get 5 and 9
                // and slot 2 is left for the fixed entry.
                for (int rowIndex = 0; rowIndex < data.Rows.Count; rowIndex++)
                {
                    paths[rowIndex] = Convert.ToUInt32(data.Rows[rowIndex]["PK"]);
                    pathsAsString[rowIndex] = Convert.ToString(paths[rowIndex]);
                    // Enum.Parse accepts the stored Type as either a member name or a numeric
                    // string; a value that is neither throws, leaving paths and types unassigned
                    // and the container row unchanged.
                    DirectoryObject.ObjectType type = (DirectoryObject.ObjectType) Enum.Parse(typeof (DirectoryObject.ObjectType),
                                                                        Convert.ToString(data.Rows[rowIndex]["Type"]));
                    types[rowIndex] = (uint) type;
                    typesAsString[rowIndex] = Convert.ToString(types[rowIndex]);
                }

                // Every path ends with key 1, typed as OU.
                paths[data.Rows.Count] = 1;
                pathsAsString[data.Rows.Count] = "1";
                types[data.Rows.Count] = (uint) DirectoryObject.ObjectType.OU;
                typesAsString[data.Rows.Count] = Convert.ToString(types[data.Rows.Count]);

                // Continuing the example, PathPKs becomes "5,9,1" and Types the matching
                // comma-joined numbers, the last being the numeric value of OU.
                string pathsHash = string.Join(",", pathsAsString);
                string typesHash = string.Join(",", typesAsString);

                // Only the container whose PK equals dnPk is updated, and the same arrays are
                // returned through the out parameters.
                IUpdateFromValues updateCommand = builder_.UpdateFromValues(Tables.containers.ToString(),
                                                                            new[]
                                                                                {
                                                                                    builder_.ColumnAssignment(
                                                                                        "PathPKs",
                                                                                        builder_.Value(pathsHash)),
                                                                                    builder_.ColumnAssignment(
                                                                                        "Types",
                                                                                        builder_.Value(typesHash)),
                                                                                },
                                                                            WherePkEquals_(dnPk));
                // The update's affected row count is not checked, so a dnPk with no row changes
                // nothing and raises no error.
                dbManagerProvider.DBMgr.Update(updateCommand);
            }
        }                                                                                        

        /// <summary>
        /// Update an user groups
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="sids"></param>
        /// <returns></returns>
        public uint[] CalculateAndUpdateGroupsForUser(uint pk, string[] sids)
        {
            // Shares CalculateAndUpdateGroups_ with the computer variant, differing only in the
            // table passed.
            return CalculateAndUpdateGroups_(Tables.users, pk, sids);
        }

        /// <summary>
        /// Update a computer groups
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="sids"></param>
        /// <returns></returns>
        public uint[] CalculateAndUpdateGroupsForComputer(uint pk, string[] sids)
        {
            // Same helper as the user variant, applied to the computers table.
            return CalculateAndUpdateGroups_(Tables.computers, pk, sids);
        }
        #endregion

        #region Non interface methods

        /// <summary>
        /// A Factory method to create directory objects from dataRows
        /// </summary>
        /// <remarks>This is a factory method unrelated to data structure, it's here for convenience</remarks>
        /// <returns></returns>
        public DirectoryObject[] GetDirectoryObjects(DirectoryObject.ObjectType[] types, uint[] pks, string[] names)
        {
            // Validate the input elements
            if (types.Length != pks.Length || pks.Length != names.Length)
            {
                // Arrays are matched by index, so all three must have the same length; a null
                // array throws before this check completes.
                throw new ArgumentException("Not all input arrays are of the same size");
            }

            // Create the output
            DirectoryObject[] output = new DirectoryObject[types.Length];
            // One provider serves every lookup in the loop instead of opening one per object.
            using (DbManagerProvider_ providers = GetDbManagerProvider_())
            {
                for(int i=0;i<types.Length;i++)
                {
                    // Each lookup uses the type and key at the same index; names[i] is used only
                    // when no row is found.
                    DataRow row = GetDirectoryObject_(types[i], pks[i], providers.DBMgr);
                    if(row == null)
                    {
                        // A missing row does not fail the call: a non-existing placeholder object
                        // is built from the inputs, so the output always has one entry per input.
                        output[i] = DirectoryObject.NonExistingObject(types[i],pks[i],names[i]);
                    }
                    else
                    {
                        // Found rows are turned into directory objects by DirectoryObjectFromRow_.
                        output[i] = DirectoryObjectFromRow_(types[i], pks[i], row);
                    }
                }
            }
            // Output order matches the input order.
            return output;
        }

        /// <summary>
        /// Get an entity's container
        /// </summary>
        /// <returns></returns>
        public uint GetObjectContainer(uint entityID, DirectoryObject.ObjectType type)
        {
            // The lookup itself is outside the try, so failures in GetDirectoryObject_ still
            // propagate.
            using (DbManagerProvider_ providers = GetDbManagerProvider_())
            {
                DataRow row = GetDirectoryObject_(type, entityID, providers.DBMgr);
                // Any failure reading ContainerPK, such as a null row, a missing column or a
                // DBNull value, ends in the catch below.
                try
                {
                    return Convert.ToUInt32(row["ContainerPK"]);
                }
                catch
                {
                    // Every conversion failure maps to 2, the same container key that InsertClient
                    // uses when no dnPk is given.
                    return 2; //root container
                }
            }
        }

        /// <summary>
        /// COUNT over ClientId counts only rows with a non-null ClientId that pass the
        /// WhereServed_(true) filter.
        /// </summary>
        public int GetServedClientsCount()
        {
            // ExecuteScalar_ returns the single count cell, which Convert.ToInt32 turns into an
            // int.
            ISelect sel = builder_.Select(new IExpression[] {builder_.FuncCount(builder_.ColumnName("ClientId"))},
                new[] { builder_.FromClause(Tables.computers.ToString()) }, WhereServed_(true), null, null);
            return Convert.ToInt32(ExecuteScalar_(sel));
        }

        /// <summary>
        /// Same count, filtered by WhereServedWithFeature_ instead, so it counts only clients
        /// served for that feature; ServeClient compares this count with its limit.
        /// </summary>
        public int GetServedClientsCount(ApplicationFeatures feature)
        {
            // The count is built fresh on each call, with no caching.
            ISelect sel = builder_.Select(new IExpression[] { builder_.FuncCount(builder_.ColumnName("ClientId")) },
                new[] { builder_.FromClause(Tables.computers.ToString()) }, WhereServedWithFeature_(feature), null, null);
            return Convert.ToInt32(ExecuteScalar_(sel));
        }

        /// <summary>
        /// Gets all the served clients
        /// </summary>
        /// <returns></returns>
        public IList GetServedClients()
        {
            // Selects only the ClientId column of served computers.
            ISelect sel = builder_.Select(new[] { builder_.ColumnName("ClientId") },
                new[] { builder_.FromClause(Tables.computers.ToString()) }, WhereServed_(true), null, null);

            // Select_ runs the query and returns the full result table.
            DataTable toRet = Select_(sel);
            // The list is pre-sized to the row count and holds the raw cell values, so a DBNull
            // cell is added as DBNull.Value.
            IList realptrs = new ArrayList(toRet.Rows.Count);

            foreach (DataRow row in toRet.Rows)
            {
                // Values keep the database type rather than being converted.
                realptrs.Add(row["ClientId"]);
            }

            // An empty list is returned when no client is served.
            return realptrs;
        }

        /// <summary>
        /// Gets all the served clients
        /// </summary>
        /// <returns></returns>
        public IList<string> GetServedClients(ApplicationFeatures feature)
        {
            // Same query as the untyped overload, filtered per feature.
            ISelect sel = builder_.Select(new[] { builder_.ColumnName("ClientId") },
                new[] { builder_.FromClause(Tables.computers.ToString()) }, WhereServedWithFeature_(feature), null, null);

            // All matching rows are read before conversion.
            DataTable toRet = Select_(sel);
            // Unlike the untyped overload, values are converted to strings.
            IList<string> realptrs = new List<string>(toRet.Rows.Count);

            foreach (DataRow row in toRet.Rows)
            {
                // Convert.ToString turns a DBNull cell into an empty string, so null client ids
                // appear as "".
                realptrs.Add(Convert.ToString(row["ClientId"]));
            }

            // Order follows the row order of the result table.
            return realptrs;
        }

        /// <summary>
        /// Delegates with container key 2 as the computer's DN key.
        /// </summary>
        public bool InsertClient(string clientId, AgentTypes agentType, string hostName, ref string guid)
        {
            // guid is passed through by reference, so the caller sees whatever value the inner
            // overload leaves in it.
            return InsertClient(clientId, agentType, hostName, 2, ref guid);
        }

        /// <summary>
        /// Counts existing rows with this ClientId first; the insert is attempted only when the
        /// count is zero.
        /// </summary>
        public bool InsertClient(string clientId, AgentTypes agentType, string hostName, uint dnPk, ref string guid)
        {
            // The count is built against the computers table using WhereClientId_.
            ISelect sel = builder_.Select(new IExpression[] { builder_.FuncCount(builder_.ColumnName("ClientId")) },
                new[] { builder_.FromClause(Tables.computers.ToString()) }, WhereClientId_(clientId), null, null);

            // The existence check uses its own provider, disposed before the insert begins.
            using (DbManagerProvider_ prov = GetDbManagerProvider_())
            {
                // Convert.ToInt32 turns the scalar count into an int.
                int exists = Convert.ToInt32(prov.DBMgr.ExecuteScalar(sel));
                // An existing client returns true without touching guid, so the caller's guid
                // stays as it was passed in.
                if (exists > 0)
                {
                    // computer with such clientId already exists
                    tracer_.Debug("Client {0} is already exists", clientId);
                    // true here means the client is present, not that it was inserted by this
                    // call.
                    return true;
                }
            }

            // the computer with same clientId does not exists
            // try to create new one
            return InsertClient_(clientId, agentType, hostName, false, 0, dnPk, ref guid);
        }

        /// <summary>
        /// Same check-then-insert pattern as InsertClient, keyed on UserId in the users table.
        /// </summary>
        public bool InsertUser(string userId, string username, ref string guid)
        {
            // The count uses WhereUserId_ against the users table.
            ISelect sel = builder_.Select(new IExpression[] { builder_.FuncCount(builder_.ColumnName("UserId")) },
                new[] { builder_.FromClause(Tables.users.ToString()) }, WhereUserId_(userId), null, null);

            // The provider is released before InsertUser_ runs.
            using (DbManagerProvider_ prov = GetDbManagerProvider_())
            {
                // The scalar count decides between the early return and the insert.
                int exists = Convert.ToInt32(prov.DBMgr.ExecuteScalar(sel));
                // A user that already exists returns true and leaves guid unchanged.
                if (exists > 0)
                {
                    // user with such userId already exists
                    tracer_.Debug("User {0} is already exists", userId);
                    // As with InsertClient, true also covers the already-present case.
                    return true;
                }
            }

            // the user with same userId does not exists
            // try to create new one
            return InsertUser_(userId, username, ref guid);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns>ServeClient result</returns>
        public bool ServeClient(ApplicationFeatures feature, string clientId, AgentTypes agentType, string hostName, int limit, GetClientGuidHandler callback)
        {
            // Steps run in order: already served for the feature, then repair of a missing client
            // followed by a second served check, then the limit check, then serving by host name.
            // Returns false only when the limit is reached.
            using (DbManagerProvider_ prov = GetDbManagerProvider_())
            {
                // A client already served for the feature succeeds at once, before the limit is
                // considered, so served clients are never turned away.
                if (CheckServed_(feature, clientId, prov))
                    return true;

                // The second CheckServed_ runs only if CheckAndUpdateMissingClient_ returned true,
                // so a repaired client that turns out to be served also succeeds early.
                if(CheckAndUpdateMissingClient_(clientId, hostName, callback, prov) && CheckServed_(feature, clientId, prov))
                    return true;

                // A limit of 0 means no limit. Otherwise a new client is refused once the served
                // count reaches the limit; e.g. limit 10 with 10 already served returns false.
                // GetServedClientsCount opens its own provider for this count.
                if (limit != 0 && limit <= GetServedClientsCount(feature))
                    return false;

                //Select statement for horizontal flow
                ISelect selTable =
                    builder_.Select(new[] { builder_.ColumnName("PK"), builder_.ColumnName("InstalledComponents") },
                                    new[] { builder_.FromClause(Tables.computers.ToString()) },
                        builder_.BinaryPred(BinOperators.EQ, builder_.ColumnName("Name"),
                            builder_.Value(hostName)), null, null);

                //table holding all matching computers
                DataTable table = prov.DBMgr.Select(selTable);

                //If exactly one result found - we are done
                if (1 == table.Rows.Count)
                {
                    // Exactly one computer with that name: that row becomes the served record for
                    // this client id.
                    tracer_.Debug("Host {0} is becoming served", hostName);
                    // The single-row table is handed over whole, and the helper updates the row it
                    // contains.
                    ServeClientFromResults_(feature, clientId, agentType, prov, table);
                    // Success on the single-match path.
                    return true;
                }
                // No computer with that name: a new served client row is created and its result
                // returned.
                if (table.Rows.Count == 0)
                {
                    //No clients in our DB - add new client
                    tracer_.Info("New host {0} is becoming served",hostName);
                    // This overload of InsertClient_ takes the feature and a true flag, unlike the
                    // call made from InsertClient.
                    return InsertClient_(clientId, agentType, hostName, true, feature);
                }

                //still here - more than one computer with that host name - try to update according to client guid
                tracer_.Warning("Found {0} rows with host name {1} - updating according to client ID {2}",table.Rows.Count,hostName,clientId);

                //table holding all matching computers
                DataTable newTable = SelectWhereClientId_(clientId, prov);

        
                // With several rows sharing the host name, the choice is narrowed to rows whose
                // ClientId matches, read through the same provider.
                tracer_.Debug("Host {0} is becoming served", hostName);
                
                // newTable may hold zero, one or several rows; whatever ServeClientFromResults_
                // does with them, this path still returns true.
                ServeClientFromResults_(feature, clientId, agentType, prov, newTable);
            
                // The multi-row path reports success without checking the helper's result.
                return true;
            }
           
        }

        /// <summary>
        /// Used to make room under a limit: the selection takes at most count rows because count is
        /// passed as the select's row limit.
        /// </summary>
        public int UnserveOldClients(ApplicationFeatures feature, int count)
        {
            // The count least recently active clients are chosen for the feature; all of them are
            // set to unserved.
            ISelect select = builder_.Select(new IColumnName[] { builder_.ColumnName("PK") },
                new[] { builder_.FromClause(Tables.computers.ToString()) }, WhereServedWithFeature_(feature),
                    new[] { builder_.OrderBy(builder_.ColumnName("LastActivityTime"), SortTypes.Ascending) }, null, count);

            // Selection and update share one provider.
            using (DbManagerProvider_ prov = GetDbManagerProvider_())
            {
                //unserve older clients than the limit
                DataTable table = prov.DBMgr.Select(select);
                // No served clients for the feature: returns 0 without sending an update, so no
                // empty IN set is built.
                if (table.Rows.Count == 0)
                    return 0;

                // One value per selected PK, e.g. count 3 with at least three served clients gives
                // three PKs, the three with the oldest LastActivityTime.
                var values = new IValue[table.Rows.Count];
                // index fills the array in the order the rows were returned.
                int index = 0;
                foreach (DataRow row in table.Rows)
                {
                    // Each PK cell is wrapped as a value for the IN set.
                    values[index++] = builder_.Value(row["PK"]);
                }
                // Only the Served flag is cleared; the rows themselves stay in the table.
                var upd = builder_.UpdateFromValues(Tables.computers.ToString(),
                    new[] { builder_.ColumnAssignment("Served", builder_.Value(false)) },
                builder_.BinaryPred(BinOperators.IN, builder_.ColumnName("PK"), builder_.Set(values)));

                // Returns the affected row count reported by the update, which is normally the
                // number of PKs selected.
                return prov.DBMgr.Update(upd);
            }
        }

        #endregion

    }
}
