using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Xml;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.Config
{
    /// <summary>
    /// A configuration stored in a DB table of the columns <c>name</c>, <c>type</c> and
    /// <c>value</c>: one row per item, the value in the invariant form of its type (see
    /// <see cref="ConfigurationUtils"/>; a string when the type is empty, null when the value is).
    /// Every read and write goes to the table, so changes of other processes are seen at once.
    /// Releasing the modification lock after a change raises <see cref="OnConfigurationChange"/>
    /// and broadcasts the update message; the message broadcast by another process raises
    /// <see cref="OnConfigurationChange"/> too.
    /// </summary>
    public class ReadWriteDBConfiguration : IConfiguration
    {
        private static readonly TimeSpan lockTimeout_ = TimeSpan.FromSeconds(30);

        private readonly Tracer tracer_;
        private readonly DBManager dbManager_;
        private readonly string table_;
        private readonly IMessageBroadcaster broadcaster_;
        private readonly string updateMessage_;
        private readonly ReaderWriterLockSlim lock_ = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        private bool changed_;

        /// <summary>
        /// The configuration of the table, reached through the manager; after a change the
        /// broadcaster (none when null) sends the update message to the other processes.
        /// </summary>
        public ReadWriteDBConfiguration(Tracer tracer, DBManager dbManager, string table,
                                        IMessageBroadcaster broadcaster, string updateMessage)
        {
            if (tracer == null) throw new ArgumentNullException("tracer");
            if (dbManager == null) throw new ArgumentNullException("dbManager");
            if (string.IsNullOrEmpty(table)) throw new ArgumentNullException("table");
            tracer_ = tracer;
            dbManager_ = dbManager;
            table_ = table;
            broadcaster_ = broadcaster;
            updateMessage_ = updateMessage;
            MessageBroadcasterClient client = broadcaster as MessageBroadcasterClient;
            if (client != null && updateMessage != null)
            {
                client.AddMessageBroadcastHandler(UpdateMessageReceived_, false);
            }
        }

        /// <summary>
        /// The configuration of the table, reached through the manager, announcing its changes
        /// to no other process.
        /// </summary>
        public ReadWriteDBConfiguration(Tracer tracer, DBManager dbManager, string table)
            : this(tracer, dbManager, table, null, null)
        {
        }

        /// <inheritdoc/>
        public event ConfigurationChangeHandler OnConfigurationChange;

        /// <summary>
        /// Whether list values are read and written in the format of version 3.0 (serialized
        /// .NET objects) rather than the current XML list of items; set while old tables are upgraded.
        /// </summary>
        public bool UseVer30Format { get; set; }

        /// <inheritdoc/>
        public object this[string itemName]
        {
            get
            {
                DataTable rows = Query_(new[] { "type", "value" }, itemName);
                return rows.Rows.Count == 0 ? null : FromRow_(rows.Rows[0]);
            }
            set
            {
                string type;
                string text = ToText_(value, out type);
                Modify_(() =>
                {
                    IQueryBuilder qb = dbManager_.QueryBuilder;
                    IValue typeValue = qb.Value(type), textValue = qb.Value(text);
                    if (Query_(new[] { "name" }, itemName).Rows.Count == 0)
                    {
                        dbManager_.Insert(qb.InsertFromValues(table_, new[] { qb.ColumnName("name"), qb.ColumnName("type"), qb.ColumnName("value") },
                                                              new[] { qb.Value(itemName), typeValue, textValue }));
                    }
                    else
                    {
                        dbManager_.Update(qb.UpdateFromValues(table_, new[] { qb.ColumnAssignment("type", typeValue), qb.ColumnAssignment("value", textValue) },
                                                              NameIs_(itemName)));
                    }
                });
            }
        }

        /// <inheritdoc/>
        public bool HasItem(string itemName)
        {
            return Query_(new[] { "name" }, itemName).Rows.Count > 0;
        }

        /// <inheritdoc/>
        public void RemoveItem(string itemName)
        {
            Modify_(() => dbManager_.Delete(dbManager_.QueryBuilder.DeleteWhere(table_, NameIs_(itemName))));
        }

        /// <inheritdoc/>
        public ICollection ItemNames
        {
            get
            {
                ArrayList names = new ArrayList();
                foreach (DataRow row in Query_(new[] { "name" }, null).Rows)
                {
                    names.Add(row[0].ToString());
                }
                return names;
            }
        }

        /// <inheritdoc/>
        public int ItemCount
        {
            get { return ItemNames.Count; }
        }

        /// <inheritdoc/>
        public void AddAllItems(IConfiguration source)
        {
            Modify_(() =>
            {
                foreach (string name in source.ItemNames)
                {
                    this[name] = source[name];
                }
            });
        }

        /// <inheritdoc/>
        public bool AcquireModificationLock()
        {
            return lock_.TryEnterWriteLock(lockTimeout_);
        }

        /// <inheritdoc/>
        public void ReleaseModificationLock()
        {
            bool announce = lock_.RecursiveWriteCount == 1 && changed_;
            if (announce)
            {
                changed_ = false;
            }
            lock_.ExitWriteLock();
            if (announce)
            {
                if (broadcaster_ != null && updateMessage_ != null)
                {
                    broadcaster_.BroadcastMessage(updateMessage_);
                }
                FireConfigurationChange_();
            }
        }

        /// <inheritdoc/>
        public bool HasModificationLock
        {
            get { return lock_.IsWriteLockHeld; }
        }

        /// <inheritdoc/>
        public void AcquireReadLock()
        {
            lock_.EnterReadLock();
        }

        /// <inheritdoc/>
        public void ReleaseReadLock()
        {
            lock_.ExitReadLock();
        }

        /// <summary>
        /// Stops taking the update messages of other processes; the DB manager stays its owner's.
        /// </summary>
        public void Dispose()
        {
            MessageBroadcasterClient client = broadcaster_ as MessageBroadcasterClient;
            if (client != null)
            {
                client.RemoveMessageBroadcastHandler(UpdateMessageReceived_);
            }
        }

        private void UpdateMessageReceived_(IMessageBroadcaster broadcaster, string sourceName, string messageName, object args)
        {
            if (messageName == updateMessage_)
            {
                tracer_.Debug("Configuration {0} changed by {1}", table_, sourceName);
                FireConfigurationChange_();
            }
        }

        private void FireConfigurationChange_()
        {
            ConfigurationChangeHandler handler = OnConfigurationChange;
            if (handler != null)
            {
                handler();
            }
        }

        private void Modify_(Action change)
        {
            bool ownLock = !lock_.IsWriteLockHeld;
            if (ownLock && !AcquireModificationLock())
            {
                throw new TimeoutException("The configuration modification lock could not be acquired.");
            }
            try
            {
                lock (dbManager_)
                {
                    change();
                }
                changed_ = true;
            }
            finally
            {
                if (ownLock)
                {
                    ReleaseModificationLock();
                }
            }
        }

        private IPredicate NameIs_(string itemName)
        {
            IQueryBuilder qb = dbManager_.QueryBuilder;
            return qb.BinaryPred(BinOperators.Equals, qb.ColumnName("name"), qb.Value(itemName));
        }

        /// <summary>The columns of the item's row (of every row when the name is null).</summary>
        private DataTable Query_(string[] columns, string itemName)
        {
            IQueryBuilder qb = dbManager_.QueryBuilder;
            ArrayList names = new ArrayList();
            foreach (string column in columns)
            {
                names.Add(qb.ColumnName(column));
            }
            lock (dbManager_)
            {
                return dbManager_.Select(qb.Select(names, new[] { qb.FromClause(table_) }, itemName == null ? null : NameIs_(itemName)));
            }
        }

        private object FromRow_(DataRow row)
        {
            if (row["value"] is DBNull)
            {
                return null;
            }
            string type = row["type"] as string, text = Convert.ToString(row["value"]);
            Type listType = string.IsNullOrEmpty(type) ? null : Type.GetType(type, true);
            if (listType == null || !IsList_(listType))
            {
                return ConfigurationUtils.FromText_(type, text);
            }
            if (UseVer30Format)
            {
                using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(text)))
                {
                    return new BinaryFormatter().Deserialize(stream);
                }
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(text);
            ArrayList items = new ArrayList();
            foreach (XmlElement item in doc.DocumentElement.ChildNodes)
            {
                items.Add(item.HasAttribute("null") ? null : ConfigurationUtils.FromText_(item.GetAttribute("type"), item.InnerText));
            }
            if (listType.IsArray)
            {
                Array array = Array.CreateInstance(listType.GetElementType(), items.Count);
                items.CopyTo(array);
                return array;
            }
            IList list = (IList)Activator.CreateInstance(listType);
            foreach (object item in items)
            {
                list.Add(item);
            }
            return list;
        }

        private string ToText_(object value, out string type)
        {
            type = value == null ? null : ConfigurationUtils.TypeName_(value.GetType());
            if (value == null || !IsList_(value.GetType()))
            {
                return value == null ? null : ConfigurationUtils.ToText_(value);
            }
            if (UseVer30Format)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(stream, value);
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
            XmlDocument doc = new XmlDocument();
            XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement("list"));
            foreach (object item in (IList)value)
            {
                XmlElement element = (XmlElement)root.AppendChild(doc.CreateElement("item"));
                if (item == null)
                {
                    element.SetAttribute("null", "true");
                    continue;
                }
                element.SetAttribute("type", ConfigurationUtils.TypeName_(item.GetType()));
                element.InnerText = ConfigurationUtils.ToText_(item);
            }
            return root.OuterXml;
        }

        private static bool IsList_(Type type)
        {
            return typeof(IList).IsAssignableFrom(type) && type != typeof(byte[]);
        }
    }
}
