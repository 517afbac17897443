using System;
using System.Collections.Generic;
using System.Data;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Domain
{
    public partial class DBDomainManagerDataSource
    {
        /// <summary>The columns of the domain tables the queries name.</summary>
        private enum Columns
        {
            PK, DN, Name, SID, ClientId, Served, AuthenticationToken, EffectivePolicyID, UpdatedMachinePolicyID,
            EncryptionMachineKey, EncryptionSecret1, EncryptionSecret2, InitOTPDate, InstalledComponents, LastLogSequenceId
        }

        /// <summary>Fixed values of the domain tables.</summary>
        private static class Constants
        {
            /// <summary>The DN (container PK) older versions filed the computers not in the domain under.</summary>
            public const uint VIRTUAL_OU_OLD = NOT_IN_DOMAIN_DNPK;
        }

        /// <summary>Reported names translated to directory names, keyed by object type and reported name.</summary>
        private readonly Dictionary<string, string> translationCache_ = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Creates the data source the server's services use; without a tracer it traces under
        /// its own type. The data source submits no server events itself.
        /// </summary>
        public DBDomainManagerDataSource(IDBManagerFactory dbMgrFactory, SubmitServerEventDelegate submitServerEvent, Tracer tracer = null)
            : this(tracer ?? TracerFactory.GetTracer(typeof(DBDomainManagerDataSource)), dbMgrFactory)
        {
        }

        /// <inheritdoc />
        public DirectoryObject[] GetDomains()
        {
            ISelect select = builder_.Select(
                new IExpression[] { builder_.ColumnName("PK"), builder_.ColumnName("Name"), builder_.ColumnName("DN"),
                    builder_.ColumnName("LevelType"), builder_.ColumnName("IsVirtual") },
                new IFromClause[] { builder_.FromClause(Tables.containers.ToString()) },
                builder_.BinaryPred(BinOperators.Equal, builder_.ColumnName("Type"), builder_.Value(DirectoryObject.ObjectType.Domain.ToString())));
            List<DirectoryObject> domains = new List<DirectoryObject>();
            foreach (DataRow row in Select_(select).Rows)
            {
                domains.Add(DirectoryObjectFromRow_(DirectoryObject.ObjectType.Domain, Convert.ToUInt32(row["PK"]), row));
            }
            return domains.ToArray();
        }

        /// <summary>Selects the names of the computers in the given containers (by DN PKs).</summary>
        public static ISelect BuildClientNamesByDnPksSelectStatement(IQueryBuilder builder, System.Collections.IList dnPks)
        {
            return BuildClientNamesSelectStatement(builder, dnPks);
        }

        /// <summary>Selects the names of the users in the given containers (by DN PKs).</summary>
        public static ISelect BuildUserNamesByDnPksSelectStatement(IQueryBuilder builder, System.Collections.IList dnPks)
        {
            return BuildUserNamesSelectStatement(builder, dnPks);
        }

        /// <summary>Selects the names of the mobile devices in the given containers (by DN PKs).</summary>
        public static ISelect BuildDeviceNamesByDnPksSelectStatement(IQueryBuilder builder, System.Collections.IList dnPks)
        {
            if (dnPks.Count == 0)
            {
                throw new ArgumentException("query has no values");
            }
            return builder.Select(
                new[] { builder.ColumnName("Name", "HostName") },
                new IFromClause[] { builder.FromClause(Tables.mobiledevices.ToString()) },
                builder.BinaryPred(BinOperators.OperIn, builder.ColumnName("DN"), builder.Set(ConvertToValues_(builder, dnPks))));
        }

        /// <inheritdoc />
        public bool UpdateUsers(IEnumerable<DirectoryObject> users, DataTable containers, ILock syncLock, bool markUnused, out int totalUsers)
        {
            List<DirectoryObject> list = new List<DirectoryObject>(users);
            totalUsers = list.Count;
            return UpdateUsers(list, containers, syncLock, markUnused);
        }

        /// <inheritdoc />
        public bool UpdateComputers(IEnumerable<DirectoryObject> computers, DataTable containers, ILock syncLock, bool markUnused, out int totalComputers)
        {
            List<DirectoryObject> list = new List<DirectoryObject>(computers);
            totalComputers = list.Count;
            return UpdateComputers(list, containers, syncLock, markUnused);
        }

        /// <inheritdoc />
        public void CleanDeadObjects(ILock syncLock, DirectoryObject.ObjectType keepDeadObjectsTypes, bool doNotArchiveDeleted)
        {
            CleanDeadObjects(syncLock, keepDeadObjectsTypes);
        }

        /// <inheritdoc />
        public int DeleteNotInDomainClients(uint containerId, bool doNotArchiveDeleted)
        {
            return DeleteNotInDomainClients(containerId);
        }

        /// <inheritdoc />
        public int DeleteNotInDomainClients(uint[] hostPKeys, bool doNotArchiveDeleted)
        {
            return DeleteNotInDomainClients(hostPKeys);
        }

        /// <inheritdoc />
        public int DeleteNotInDomainClients(string[] hostNames, bool doNotArchiveDeleted)
        {
            return DeleteNotInDomainClients(hostNames);
        }

        /// <inheritdoc />
        public int DeleteNotInDomainClients(bool recursive, bool doNotArchiveDeleted)
        {
            return DeleteNotInDomainClients(recursive);
        }

        /// <inheritdoc />
        public void InvalidateGroupCache(ILock syncLock)
        {
            DBManager manager = (DBManager)syncLock.State;
            UpdateInvalidateGroupCache_(manager, Tables.computers);
            UpdateInvalidateGroupCache_(manager, Tables.users);
        }

        /// <inheritdoc />
        public void ClearTranslationCache(ILock syncLock)
        {
            lock (translationCache_)
            {
                translationCache_.Clear();
            }
        }

        /// <inheritdoc />
        public string GetCachedTranslatedName(string reportedName, DirectoryObject.ObjectType type)
        {
            string name;
            lock (translationCache_)
            {
                return translationCache_.TryGetValue(TranslationKey_(type, reportedName), out name) ? name : null;
            }
        }

        /// <inheritdoc />
        public void AddTranslationToCache(DirectoryObject.TranslationCacheEntry entry)
        {
            lock (translationCache_)
            {
                translationCache_[TranslationKey_(entry.Type, entry.ReportedName)] = entry.DirectoryName;
            }
        }

        private static string TranslationKey_(DirectoryObject.ObjectType type, string reportedName)
        {
            return (int)type + "|" + reportedName;
        }
    }
}
