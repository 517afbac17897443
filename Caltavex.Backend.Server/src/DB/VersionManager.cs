/*
 * Maps product assembly versions to integer database-handler versions and looks up registered
 * IVersionHandler objects by them. The constructor reads handler entries from an embedded XML
 * resource into a Version-to-int table and records the last handler version. Callers then Add
 * handlers, keyed by their Version, into a sorted list. A lookup finds the highest listed assembly
 * version not above the requested one, turns it into the integer key and fetches that handler;
 * GetNext and GetPrevious then step through neighbours in key order. Handler lookups lock the
 * handler list, while the version table is written only during construction.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Reflection;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Backend.Server.DB 
{
	public class VersionManager
	{
		#region members
		private const string XML_VERSION_FILE = "Versions.xml";
		private const string XML_HANDLER_ITEM = "handler";
		private const string XML_ASSEMBLY_VERSION_ATTR = "assemblyVersion";
		private const string XML_VERSION_ATTR = "version";

        /// <summary>
        /// Registered handlers keyed by each handler's Version. The list is kept sorted, so index
        /// order is version order, which GetNext and GetPrevious rely on. Also serves as the lock
        /// object.
        /// </summary>
        private SortedList _versions;
        /// <summary>
        /// Assembly Version to integer handler version, sorted ascending by Version. Filled only by
        /// _ReadVersionXml, and stays null if reading fails before it is created.
        /// </summary>
        private SortedList _assemblyVersions;
		/// <summary>
		/// Handler version used when no assembly version is given; stays -1 if the XML yields no
		/// entries.
		/// </summary>
		private int _lastHandlerVersion = -1;
		#endregion

		#region c'tors
		public VersionManager()
		{
			_versions = new SortedList();
			_ReadVersionXml();
		}
		#endregion

		#region IVersionManager Members

		public void Add(IVersionHandler versionHandler)
		{
			if (versionHandler == null)
			{
				throw new ArgumentNullException("versionHandler");
			}
            lock (_versions)
            {
                // SortedList.Add throws on a duplicate key, so two handlers with the same Version
                // cannot both be registered.
                _versions.Add(versionHandler.Version, versionHandler);
            }
		}

		//Get the latest version given by the version argument
		public IVersionHandler GetLatestVersionHandler(Version version)
		{
			IVersionHandler versionHandler = null;
			lock (_versions)
			{
				// A null version means the last handler version from the XML. If no handler was
				// added under that key, the indexer yields null.
				if (null == version)
				{
                    int intVersion = _GetIntVersion(version);
					versionHandler = _versions[intVersion] as IVersionHandler;
				}
				else
				{

                    // Scan down from the highest assembly version for the first one not above the
                    // request. Example: with 1.0, 2.0 and 3.0 listed, a request of 2.5 skips 3.0
                    // and stops at 2.0. A request of 0.5 leaves j at -1, and the method returns
                    // null.
                    IList assemblyVersions = _assemblyVersions.GetKeyList();
                    int sizeOfAssemblyVersions = assemblyVersions.Count;
                    int j = sizeOfAssemblyVersions - 1;
                    while ((j >= 0) && ((Version)assemblyVersions[j] > version))
                    {
                        j--;
                    }
                    if (j >= 0)
                    {
                        int intVersion = _GetIntVersion((Version) assemblyVersions[j]);
                        versionHandler = _versions[intVersion] as IVersionHandler;
                    }
				}
			}
			return versionHandler;
		}

		//Get the version handler that is greater than the provided one
		public IVersionHandler GetNextVersionHandler(IVersionHandler versionHandler)
		{
			if (versionHandler == null)
			{
				throw new ArgumentNullException("versionHandler");
			}
			IVersionHandler nextVersionHandler = null;
			lock(_versions)
			{
				// A handler that was never added under its Version is rejected rather than treated
				// as an end of the list.
				int curVersionHandlerIndex = _versions.IndexOfKey(versionHandler.Version);
				if (curVersionHandlerIndex < 0)
				{
					throw new ArgumentException("versionHandler doesn't exist in the list");
				}
				// At the highest key there is no successor, so null is returned.
				if (curVersionHandlerIndex < _versions.Count - 1)
				{
					nextVersionHandler = _versions.GetByIndex(curVersionHandlerIndex + 1) as IVersionHandler;
				}
			}
			return nextVersionHandler;
		}

		//Get the version handler that is lower than the provided one
		public IVersionHandler GetPreviousVersionHandler(IVersionHandler versionHandler)
		{
			if (versionHandler == null)
			{
				throw new ArgumentNullException("versionHandler");
			}
			IVersionHandler previousVersionHandler = null;
			lock(_versions)
			{
				int curVersionHandlerIndex = _versions.IndexOfKey(versionHandler.Version);
				if (curVersionHandlerIndex < 0)
				{
					throw new ArgumentException("versionHandler doesn't exist in the list");
				}
				// Index 0 has no predecessor, so null is returned.
				if (curVersionHandlerIndex > 0)
				{
					previousVersionHandler = _versions.GetByIndex(curVersionHandlerIndex - 1) as IVersionHandler;
				}
			}
			return previousVersionHandler;
		}

        /// <summary>
        /// Same downward scan as GetLatestVersionHandler, but without the lock or the j &lt; 0
        /// check. The request must be at least the lowest listed assembly version, or indexing at
        /// -1 throws.
        /// </summary>
        public int GetSuitableIntVersion(Version version)
        {
            IList assemblyVersions = _assemblyVersions.GetKeyList();
            int sizeOfAssemblyVersions = assemblyVersions.Count;
            int j = sizeOfAssemblyVersions - 1;
            while ((j >= 0) && ((Version)assemblyVersions[j] > version))
            {
                j--;
            }
            return _GetIntVersion((Version)assemblyVersions[j]);
        }
		#endregion

		#region private methods
		
		/// <summary>
		/// Any failure, such as a missing resource, malformed XML or a missing or non-numeric
		/// attribute, is swallowed by the catch. Whatever entries were read before the failure are
		/// kept.
		/// </summary>
		private void _ReadVersionXml()
		{
			try
			{
				string assemblyVersion;
				bool lastVersionFound = false;

				XmlDocument doc = new XmlDocument();
				using(Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Caltavex.DB.Versions.xml"))
				{
					StreamReader streamReader = new StreamReader(stream);
					doc.LoadXml(streamReader.ReadToEnd());
				}

				int curVersion;
                
				XmlNodeList handlers = doc.DocumentElement.SelectNodes(XML_HANDLER_ITEM);
				_assemblyVersions = new SortedList(handlers.Count);
				curVersion = 0;
                foreach (XmlNode handler in handlers)
                {
                    // Each handler element needs both attributes. An empty assemblyVersion marks
                    // the last handler instead of adding a table entry.
                    curVersion = Convert.ToInt32(handler.Attributes[XML_VERSION_ATTR].Value);
                    assemblyVersion = handler.Attributes[XML_ASSEMBLY_VERSION_ATTR].Value;
                    if (assemblyVersion == string.Empty)
                    {
                        lastVersionFound = true;
                        _lastHandlerVersion = curVersion;
                    }
                    else
                    {
                        // Indexer assignment, so a repeated assembly version keeps the later
                        // entry's number.
                        _assemblyVersions[new Version(assemblyVersion)] = curVersion;
                    }

                    // Until an entry with an empty assemblyVersion is met, the last version is the
                    // highest number seen. Example: entries (1,'1.0'), (2,''), (3,'3.0') give 2;
                    // without the empty entry they give 3.
                    if (!lastVersionFound && curVersion > _lastHandlerVersion)
                    {
                        _lastHandlerVersion = curVersion;
                    }
                }

			}
			catch
			{
				//just ignore it
			}
	
		}

		private int _GetIntVersion(Version version)
		{
            int intVersion = -1;
			//will be the case in case of InitDB
			if (null == version)
			{
				intVersion = _lastHandlerVersion;
			}
			else
			{
                // An assembly version not listed exactly in the XML aborts with CouldNotUpgradeDB.
                // The lookups above only pass keys taken from the table itself.
                if (!_assemblyVersions.ContainsKey(version))
                {
                    throw new SOperationAbortedException(Utils.Exceptions.Errors.CouldNotUpgradeDB);
                }
				intVersion = (int) _assemblyVersions[version];
			}
            return intVersion;
		}
		#endregion
	}
}
