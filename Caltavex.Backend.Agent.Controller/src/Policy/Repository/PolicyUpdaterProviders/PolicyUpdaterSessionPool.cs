using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Xml;

using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.Policy.Repository.PolicyUpdaterProviders
{
    /// <summary>
    /// Pool of PolicyUpdaterSessionContext instances (indexed by session Id).
    /// Maintains list of snapshot (last version of applied format policy file) per agent.
    /// Persists snapshots and signatures.
    /// </summary>
    public class PolicyUpdaterSessionPool
    {
        #region Singleton
        private static PolicyUpdaterSessionPool singleton_;

        /// <summary>
        /// Reached only through Init; the tracer clone is labelled with the repository config name.
        /// </summary>
        private PolicyUpdaterSessionPool(IDataRepository dataRepository, Tracer tracer)
        {
            this.snapshots_ = new Dictionary<string, int>();
            this.signatures_ = new Dictionary<string, byte[]>();
            this.lockObj_ = new Object();

            this.dataRepository_ = dataRepository;
            this.tracer_ = tracer.Clone(DataRepositoryConfigName);
        }

        /// <summary>
        /// Returns null until Init has been called.
        /// </summary>
        public static PolicyUpdaterSessionPool GetInstance()
        {
            return singleton_;
        }

        /// <summary>
        /// Later calls keep the existing instance and ignore the new arguments, but still reload
        /// the stored data over the in-memory dictionaries; the null check is not synchronized.
        /// </summary>
        public static void Init(IDataRepository dataRepository, Tracer tracer)
        {
            if (singleton_ == null)
            {
                singleton_ = new PolicyUpdaterSessionPool(dataRepository, tracer);
            }

            singleton_.LoadConfig_();
        }
        #endregion // Singleton

        #region Fields

        /// <summary>
        /// A null signature means none has been stored for that key yet.
        /// </summary>
        private const Byte[] InitialSignature_ = null;
        private const int InitialSnapshot_ = 0;
        private const string DataRepositoryConfigName = "PolicyUpdaterSessionPool";

        private IDictionary<string, int> snapshots_;
        private IDictionary<string, byte[]> signatures_;
        private Object lockObj_;
        private IDataRepository dataRepository_;
        private Tracer tracer_;
        private Dictionary<string, PolicyUpdaterSessionContext> sessions_ = new Dictionary<string, PolicyUpdaterSessionContext>();
        #endregion // Fields
        #region Methods

        /// <summary>
        /// Gets the specified computer\user snapshot
        /// </summary>
        /// <param name="machineName"></param>
        /// <param name="userSID">Use NULL \ Empty for machine snapshot</param>
        /// <param name="userName">Use NULL \ Empty for machine snapshot</param>
        /// <returns>Snapshot or zero if not found</returns>
        public int GetSnapshot(String machineName, String userSID, String userName)
        {
            // Machine entries are keyed by the bare machine name and user entries by a composite
            // key, so the two never collide unless a machine name contains the separator.
            var key = String.IsNullOrEmpty(userSID) ? machineName : GetUserKey_(machineName, userSID, userName);

            /// synchronize complete flow
            lock (this.lockObj_)
            {
                return this.snapshots_.ContainsKey(key) ? this.snapshots_[key] : InitialSnapshot_;
            }
        }

        /// <summary>
        /// Sets the specified computer\user snapshot
        /// </summary>
        /// <param name="machineName"></param>
        /// <param name="userSID">Use NULL \ Empty for machine snapshot</param>
        /// <param name="userName">Use NULL \ Empty for machine snapshot</param>
        /// <param name="snapshot"></param>
        public void SetSnapshot(String machineName, String userSID, String userName, int snapshot)
        {
            var key = String.IsNullOrEmpty(userSID) ? machineName : GetUserKey_(machineName, userSID, userName);

            /// synchronize complete flow
            lock (this.lockObj_)
            {
                this.snapshots_[key] = snapshot;
            }
        }

        /// <summary>
        /// Gets the specified computer\user last valid signature
        /// </summary>
        /// <param name="machineName"></param>
        /// <param name="userSID">Use NULL \ Empty for machine snapshot</param>
        /// <param name="userName">Use NULL \ Empty for machine snapshot</param>
        /// <returns>Signature or null if not found</returns>
        public Byte[] GetSignature(String machineName, String userSID, String userName)
        {
            var key = String.IsNullOrEmpty(userSID) ? machineName : GetUserKey_(machineName, userSID, userName);

            /// synchronize complete flow
            lock (this.lockObj_)
            {
                /// default
                return this.signatures_.ContainsKey(key) ? this.signatures_[key] : InitialSignature_;
            }
        }

        /// <summary>
        /// Sets the specified computer\user signature
        /// </summary>
        /// <param name="machineName"></param>
        /// <param name="userSID">Use NULL \ Empty for machine snapshot</param>
        /// <param name="userName">Use NULL \ Empty for machine snapshot</param>
        /// <param name="signature"></param>
        public void SetSignature(String machineName, String userSID, String userName, Byte[] signature)
        {
            var key = String.IsNullOrEmpty(userSID) ? machineName : GetUserKey_(machineName, userSID, userName);

            /// synchronize complete flow
            lock (this.lockObj_)
            {
                // A null signature can be stored here, but Commit would then fail in
                // Convert.ToBase64String and save nothing.
                this.signatures_[key] = signature;
            }
        }

        /// <summary>
        /// Prepares the specified snapshots / signatures structures and schedule for an asynchronous save-operation
        /// </summary>
        public void Commit()
        {
            // Writes the whole state as one XML document: a root element holding Snapshots and
            // Signatures, with key/value attributes on each entry.
            XmlDocument dataRepositoryXml;
            XmlElement dataElement;

            /// synchronize complete flow
            lock (this.lockObj_)
            {
                // Built under the lock so the dictionaries cannot change while they are
                // enumerated.
                this.tracer_.Info("Saving policy update snapshots and signatures");

                try
                {
                    /// create XML repository
                    dataRepositoryXml = new XmlDocument();
                    dataRepositoryXml.AppendChild(dataRepositoryXml.CreateElement(DataRepositoryConfigName));

                    //serialize the list 
                    dataElement = dataRepositoryXml.CreateElement(Lexems.Snapshots);
                    dataRepositoryXml.DocumentElement.AppendChild(dataElement);
                    foreach (var pair in this.snapshots_)
                    {
                        dataElement.AppendChild(CreateDictElement_(dataRepositoryXml, Lexems.Snapshot, pair.Key, pair.Value.ToString()));
                    }

                    dataElement = dataRepositoryXml.CreateElement(Lexems.Signatures);
                    dataRepositoryXml.DocumentElement.AppendChild(dataElement);
                    foreach (var pair in this.signatures_)
                    {
                        dataElement.AppendChild(CreateDictElement_(dataRepositoryXml, Lexems.Signature, pair.Key, Convert.ToBase64String(pair.Value)));
                    }

                    /// commit in dedicated thread
                    this.dataRepository_.StoreData(DataRepositoryConfigName, dataRepositoryXml.DocumentElement.OuterXml, true);
                }
                catch (Exception ex)
                {
                    // Errors are only traced, so callers never learn that the save failed.
                    this.tracer_.Error(ex, "Failed saving policy update snapshots and/or signatures.");
                }
            }
        }

        /// <summary>
        /// Adds a session to the pool (thread safe)
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="context"></param>
        public void AddSession(String sessionId, PolicyUpdaterSessionContext context)
        {
            lock (this.lockObj_)
            {
                // Dictionary.Add throws on a duplicate session id.
                this.sessions_.Add(sessionId, context);
            }
        }

        /// <summary>
        /// Removes a session from the pool (thread safe)
        /// </summary>
        /// <param name="sessionId"></param>
        public void RemoveSession(String sessionId)
        {
            lock (this.lockObj_)
            {
                this.sessions_.Remove(sessionId);
            }
        }

        /// <summary>
        /// Clears sessions from the pool (thread safe)
        /// </summary>
        public void ClearSessions()
        {
            lock (this.lockObj_)
            {
                this.sessions_.Clear();
            }
        }

        /// <summary>
        /// Checks if session was revoked
        /// </summary>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        public Boolean ShouldAbort(String sessionId)
        {
            lock (this.lockObj_)
            {
                // An unknown or already removed session counts as aborted, so work for a revoked
                // session stops.
                if (!this.sessions_.ContainsKey(sessionId))
                {
                    return true;
                }

                return (this.sessions_[sessionId].SessionState == PolicyUpdaterSessionContext.SessionStates.Aborted);
            }
        }

        /// <summary>
        /// Gets the object used to synchronize the pool
        /// </summary>
        public Object SyncObject
        {
            get
            {
                return this.lockObj_;
            }
        }
        #endregion // Methods

        #region Private Methods

        private String GetUserKey_(String machineName, String userSID, String userName)
        {
            return String.Format("{0}@@@{1}@@@{2}", machineName, userSID, userName);
        }

        /// <summary>
        /// Synchronize complete flow
        /// </summary>
        private void LoadConfig_()
        {
            String dataRepository;
            XmlDocument dataRepositoryXml;

            EnumXmlValuesDelegate processValue;

            lock (this.lockObj_)
            {
                this.tracer_.Info("Loading policy update snapshots and signatures...");

                try
                {
                    /// read repository xml
                    dataRepository = this.dataRepository_.GetData(DataRepositoryConfigName, false);
                    if (String.IsNullOrEmpty(dataRepository))
                    {
                        return;
                    }

                    dataRepositoryXml = new XmlDocument();
                    // A null resolver keeps LoadXml from resolving external entities or DTDs in
                    // the stored data.
                    dataRepositoryXml.XmlResolver = null;
                    dataRepositoryXml.LoadXml(dataRepository);
                    
                    /// read snapshots
                    XmlNode snapshots = dataRepositoryXml.DocumentElement.SelectSingleNode(Lexems.Snapshots);
                    // Int32.Parse throws on a non-numeric value, which ends loading at that entry.
                    processValue = (key, value) => this.snapshots_[key] = Int32.Parse(value); 
                    EnumerateXmlValues_(snapshots, processValue);

                    /// read signatures
                    XmlNode signatures = dataRepositoryXml.DocumentElement.SelectSingleNode(Lexems.Signatures);
                    processValue = (key, value) => this.signatures_[key] = Convert.FromBase64String(value);
                    EnumerateXmlValues_(signatures, processValue);
                }
                catch (System.Exception ex)
                {
                    this.tracer_.Error(ex, "Failed loading policy update snapshots and/or signatures.");
                }
            }
        }

        private delegate void EnumXmlValuesDelegate(String key, String value);

        private static class Lexems
        {
            public const String Key = "key";

            public const String Value = "value";

            public const String Snapshot = "Snapshot";

            public const String Snapshots = "Snapshots";

            public const String Signature = "Signature";

            public const String Signatures = "Signatures";
        }

        #endregion // Private Methods

        #region Private Static Methods

        /// <summary>
        /// Passes each child's key / value attributes to the specified processor
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="valueProcessor"></param>
        private static void EnumerateXmlValues_(XmlNode parent, EnumXmlValuesDelegate valueProcessor)
        {
            XmlAttribute keyAttribute;
            XmlAttribute valueAttribute;

            // Children without a non-empty key and value attribute are skipped. A non-element
            // child such as a comment has null Attributes and throws here.
            foreach (XmlNode child in parent.ChildNodes)
            {
                keyAttribute = child.Attributes[Lexems.Key];
                valueAttribute = child.Attributes[Lexems.Value];
                if (keyAttribute != null && !String.IsNullOrEmpty(keyAttribute.Value) && valueAttribute != null && !String.IsNullOrEmpty(valueAttribute.Value))
                {
                    valueProcessor(keyAttribute.Value, valueAttribute.Value);
                }
            }
        }

        /// <summary>
        /// Creates dictionary XML element
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="elementName"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private static XmlElement CreateDictElement_(XmlDocument doc, String elementName, String key, String value)
        {
            XmlElement element = doc.CreateElement(elementName);
            XmlAttribute attribute = doc.CreateAttribute(Lexems.Key);
            attribute.Value = key;
            element.Attributes.Append(attribute);
            attribute = doc.CreateAttribute(Lexems.Value);
            attribute.Value = value;
            element.Attributes.Append(attribute);

            return element;
        }

        #endregion // Private Static Methods
    }
}
