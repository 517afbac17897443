/*
 * Exports the application-control data that a policy's rules refer to into XML files, and loads
 * such files back into the database on import. On export, ExportedPolicy finds the
 * application-control channels in the policy's security rules and writes one applicationinfo file
 * and one executableinfo file per channel. When any application was found, it then writes one file
 * of application-to-executable links limited to the exported keys. On import, ImportingPolicy or
 * ImportingDefItem must run first: SetMaxValue_ fills applicationRepositoryItems_ and
 * maxRepositoryValue_, which DoImport_ then reads and extends. DoImport_ renumbers imported group
 * items, inserts rows from the files while mapping old primary keys to new ones, rebuilds links
 * and group rows from those maps, and commits the checksums definition.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Collections;
using Caltavex.Utils.DB;
using Caltavex.Utils.Resources;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy;
using ProgramType = Caltavex.Backend.Server.Policy.ApplicationAndExecutableInfoTypes;

namespace Caltavex.Backend.Server.Policy
{
	/// <summary>
	/// State set by the Importing calls is kept in fields and read by the later Imported calls.
	/// Init must be called before ExportedPolicy or any import call, since those read dataSource_
	/// and dirPath_.
	/// </summary>
	public class AppControlExportImportPlugin : IExportImportPlugin
	{
		#region private fields
        /// <summary>
        /// Only the member names are used: each becomes a column name through ToString(), so
        /// renaming a member changes the SQL column queried or the XML column read. pk is never
        /// inserted, and Hits is neither inserted nor read, so imported rows do not carry over the
        /// hit count.
        /// </summary>
        private enum ApplicationInfoColumns
        {
            #region static columns
			pk				= 0,
            InstallerName,
            Type,
            ProductName,
            ProductCode,
            ProductVersion,
            Manufacturer,
            ContactInfo,
            Website,
        	Hits
			#endregion
        };
        /// <summary>
        /// As with ApplicationInfoColumns, the names are the column names; Hash is the lookup key
        /// for existing executables on import, the way ProductName is for applications.
        /// </summary>
        private enum ExecutableInfoColumns
        {
            #region static columns
			pk				= 0,
            Name,
			Size,
			CompanyName,
			ProductVersion,
			FileDescription,
			InternalName,
			OriginalName,
            Hash,
			IssuedTo,
			IssuedBy,
        	Hits
			#endregion
        };
        /// <summary>
        /// Rows of ApplicationGroups tie one application or executable, told apart by Type, to a
        /// group; GroupId holds the group's repository value and Id holds the primary key in
        /// applicationinfo or executableinfo.
        /// </summary>
        private enum ApplicationGroupsColumns
        {
			#region static columns
			GroupId		= 0,
			Type,
			Id
			#endregion
        };
        /// <summary>
        /// Link table between applications and executables; both columns hold primary keys, so
        /// imported links must be remapped through the key conversion maps.
        /// </summary>
        private enum ExecutableForApplicationColumns
        {
			#region static columns
			applicationid	= 0,
			executableid
			#endregion
        };

        /// <summary>
        /// With the "{0}_{1}.xml" format the file name gets a second underscore, so channel key 42
        /// gives AppInfoChannel__42.xml; GetNewGroupId_ relies on that layout when it cuts the
        /// number back out.
        /// </summary>
        private const string AppInfoChannelFilePrefix = "AppInfoChannel_";
        private const string ExeInfoChannelFilePrefix = "ExeInfoChannel_";
        /// <summary>
        /// Only one link file is written per export, named ExecForApp.xml; ExecutableForApplication
        /// is the table name and is also used as the DataTable name inside that file.
        /// </summary>
        private const string ExecForAppPrefix = "ExecForApp";
        private const string ExecutableForApplication = "ExecutableForApplication";

        private const string ApplicationGroupsTableName = "ApplicationGroups";
        private const string ApplicationInfoTableName = "applicationinfo";
        private const string ExecutableInfoTableName = "executableinfo";

        // Same columns so we can share in insertion functions 
        private const string ApplicationInfoAllColumns = "applicationinfo.*";
        /// <summary>
        /// Selecting table.* keeps only the info table's columns out of the join with
        /// ApplicationGroups, so the written file carries just the info columns the import reads.
        /// </summary>
        private const string ExecutableInfoAllColumns = "executableinfo.*";

		private DBPolicyDataSource dataSource_;
        private string dirPath_;       
        private ILocalizer localizer_;
        /// <summary>
        /// Largest numeric Value among applications-definition items, not counting the checksums
        /// item; set by SetMaxValue_ and incremented by ConvertApplicationGroupsDefs_ for each
        /// newly numbered group.
        /// </summary>
        private int maxRepositoryValue_;
        /// <summary>
        /// Returned by the GetPkFrom lookups when no row matches; callers treat any key greater
        /// than this as an existing row.
        /// </summary>
        private const int EmptyRow = -1;
        /// <summary>
        /// Maps an applications-definition item Id to that item's numeric Value. SetMaxValue_
        /// clears and refills it, ConvertApplicationGroupsDefs_ adds new items, and GetNewGroupId_
        /// reads it, throwing KeyNotFoundException when an item is missing.
        /// </summary>
        private IDictionary<UInt64, UInt64> applicationRepositoryItems_; // Key - old id, Value - new id
        #endregion

        /// <summary>
        /// Creates the map so SetMaxValue_ can clear it; Init supplies the data source, directory
        /// and localizer.
        /// </summary>
        public AppControlExportImportPlugin(string identifier)
		{
            applicationRepositoryItems_ = new Dictionary<UInt64, UInt64>();
		}

		#region IExportImportPlugin
		/// <summary>
		/// dirPath_ is the directory written on export and read on import.
		/// </summary>
		public void Init(DBPolicyDataSource dataSource, string dirPath, ILocalizer localizer)
		{
            dataSource_ = dataSource;
            dirPath_ = dirPath;
            localizer_ = localizer;
		}

		/// <summary>
		/// Does nothing, so this plugin reports no collisions.
		/// </summary>
		public void RunCollisionsCheck(CollisionsCheckList checkList, CollisionsCheckList checkResults)
		{}

		/// <summary>
		/// Writes the export files for one policy into dirPath_. Nothing is written when the policy
		/// has no inspector body or no application-control channel.
		/// </summary>
		public void ExportedPolicy(object policyId, DBManager dbManager)
		{
            DlpPolicy inspectorPolicy = dataSource_.GetPolicy(policyId, false, true);
            
            
            // The as cast yields null for a body of another type, which ends the export quietly
            // rather than throwing.
            InspectorPolicyBody policyBody = inspectorPolicy.GetBody("$$$inspector") as InspectorPolicyBody;
            if (policyBody == null)
            {
                return;
            }
            
            
            //get channels that refer to all groups
            IDictionary<object, string> channels = GetAllApplicationGroupChannelIdsInPolicy_(policyBody, dataSource_);
            
            if (channels == null || channels.Count == 0)
            {
                return;
            }

            // Keys from every channel are gathered so the single link file covers all exported
            // applications and executables at once; keys repeated across channels only repeat
            // values in the IN sets.
            ArrayList appIdsInAllChannels = new ArrayList();
            ArrayList exeIdsInAllChannels = new ArrayList();

            
            foreach (KeyValuePair<object, string> channelData in channels)
            {
                // The channel key names the file and the channel value selects the group rows.
                appIdsInAllChannels.AddRange(WriteApplicationGroupData_(channelData.Key, channelData.Value, 
                    dbManager));
                exeIdsInAllChannels.AddRange(WriteExecutableGroupData_(channelData.Key, channelData.Value, 
                    dbManager));
            }

            // Must follow the loop, since it filters the link table by the keys written above.
            WriteExecutableForApplicationData_(appIdsInAllChannels, exeIdsInAllChannels, dbManager);
		}

		/// <summary>
		/// No per-definition data is exported; all files come from ExportedPolicy.
		/// </summary>
		public void ExportedDefinition(object defId)
		{}

		public void ExportedDefItem(object itemId, object defId)
		{}
        
		/// <summary>
		/// Runs before ImportedPolicy; it snapshots the repository values so DoImport_ can number
		/// new groups above the existing ones.
		/// </summary>
		public void ImportingPolicy(IDictionary<string, IDefItemNode> oldEntriesToNodes, ImportSettingsMap settings,
		    DBManager dbManager)
		{
            SetMaxValue_(dbManager, oldEntriesToNodes);
		}

		/// <summary>
		/// Same preparation as ImportingPolicy, for a single definition item import.
		/// </summary>
		public void ImportingDefItem(IDictionary<string, IDefItemNode> oldEntriesToNodes, ImportSettingsMap settings, 
		    DBManager dbManager)
		{
		    SetMaxValue_(dbManager, oldEntriesToNodes);
		}

		/// <summary>
		/// Nothing to prepare before a definition import.
		/// </summary>
		public void ImportingDefinition(ImportSettingsMap settings, DBManager dbManager)
		{}
        
		/// <summary>
		/// A null map ends the import with nothing done; otherwise the whole DoImport_ sequence
		/// runs against the files in dirPath_.
		/// </summary>
		public void ImportedPolicy(IDictionary<string, string> oldEntriesToNew, DBManager dbManager)
		{
            if (oldEntriesToNew == null)
            {
                return;
            }

            DoImport_(oldEntriesToNew, dbManager);
		}

		/// <summary>
		/// Runs the same sequence as ImportedPolicy for an imported definition item.
		/// </summary>
		public void ImportedDefItem(IDictionary<string, string> oldEntriesToNew, DBManager dbManager)
		{   
            DoImport_(oldEntriesToNew, dbManager);
		}

		/// <summary>
		/// Always throws; this plugin has no per-definition import step.
		/// </summary>
		public void ImportedDefinition(string oldEntry, string newEntry, DBManager dbManager)
		{
			//You should never get here
			throw new Exception("The method or operation is not implemented.");
		}
		#endregion	// IExportImportPlugin

		#region Writing data from DB to text files
		/// <summary>
		/// Selects every applicationinfo row linked through ApplicationGroups to the group whose
		/// GroupId equals groupValue, writes them to a file named after groupId, and returns their
		/// primary keys as value expressions. For example, channel key 42 with value 7 writes the
		/// applications of group 7 into AppInfoChannel__42.xml.
		/// </summary>
		private IList WriteApplicationGroupData_(
		    object groupId, string groupValue, DBManager dbManager)
		{
		    IQueryBuilder builder = dbManager.QueryBuilder;

		    IFromClause[] fromContentItems = new IFromClause[]
		    {
		        builder.FromClause(ApplicationInfoTableName),
		        builder.FromClause(ApplicationGroupsTableName)
		    };

		    ArrayList predExps = new ArrayList(3);
            // The Type column is qualified with the table name because applicationinfo has a Type
            // column too, which would make the bare name ambiguous in this join.
            predExps.Add(PredicateUtils.CreateEqualsPredicate(builder,
                                            ApplicationGroupsTableName + "." + ApplicationGroupsColumns.Type.ToString(),
                                            (int)ProgramType.Application));
            predExps.Add(PredicateUtils.CreateEqualsPredicate(builder,
                                            ApplicationGroupsColumns.GroupId.ToString(),
                                            groupValue));
            // Join condition: the group row's Id must equal the application's pk.
            predExps.Add(builder.BinaryPred(BinOperators.Equals, 
                                            builder.ColumnName(ApplicationGroupsColumns.Id.ToString()), 
                                            builder.ColumnName(ApplicationInfoColumns.pk.ToString())));
            IPredicate pred = PredicateUtils.CombinePredicates(builder, predExps, BinOperators.And);
            
		    ISelect selectStat = builder.Select(new IExpression[] { builder.ColumnName(ApplicationInfoAllColumns) },
		                                        fromContentItems, pred, null, null);
		    DataTable applications = dbManager.Select(selectStat);
		    // DataTable.WriteXml needs a table name, and the schema is written so ReadXml on a
		    // fresh DataTable can rebuild the columns on import.
		    applications.TableName = ApplicationInfoTableName;
		    applications.WriteXml(Path.Combine(dirPath_, 
                string.Format("{0}_{1}.xml", AppInfoChannelFilePrefix, groupId)), 
                XmlWriteMode.WriteSchema);
		    
            IList ids = new ArrayList();
		    foreach (DataRow row in applications.Rows)
		    {
		        // Each key is passed as a string value expression; these later feed builder.Set
		        // for the IN filters on the link table.
		        ids.Add(builder.Value(row[ApplicationInfoColumns.pk.ToString()].ToString()));
		    }

		    return ids;
		}

		/// <summary>
		/// Same as WriteApplicationGroupData_ for executables: rows of Type Executable in the group
		/// are written to ExeInfoChannel__ followed by the channel key, and their keys are
		/// returned.
		/// </summary>
		private IList WriteExecutableGroupData_(object groupId, string groupValue, DBManager dbManager)
		{
		    IQueryBuilder builder = dbManager.QueryBuilder;

		    IFromClause[] fromContentItems = new IFromClause[]
		    {
		        builder.FromClause(ExecutableInfoTableName),
		        builder.FromClause(ApplicationGroupsTableName)
		    };

            ArrayList predExps = new ArrayList(3);
            predExps.Add(PredicateUtils.CreateEqualsPredicate(builder,
                                            ApplicationGroupsTableName + "." + ApplicationGroupsColumns.Type.ToString(),
                                            (int)ProgramType.Executable));
            predExps.Add(PredicateUtils.CreateEqualsPredicate(builder, ApplicationGroupsColumns.GroupId.ToString(),
                                            groupValue));

            // Joins group rows to executables by Id equal to pk.
            predExps.Add(builder.BinaryPred(BinOperators.Equals, builder.ColumnName(ApplicationGroupsColumns.Id.ToString()),
                                                             builder.ColumnName(ExecutableInfoColumns.pk.ToString())));
            IPredicate pred = PredicateUtils.CombinePredicates(builder, predExps, BinOperators.And);

		    ISelect selectStat = builder.Select(new IExpression[] { builder.ColumnName(ExecutableInfoAllColumns) },
		                                        fromContentItems, pred, null, null);
		    DataTable executables = dbManager.Select(selectStat);
		    executables.TableName = ExecutableInfoTableName;
		    executables.WriteXml(Path.Combine(dirPath_, 
                string.Format("{0}_{1}.xml", ExeInfoChannelFilePrefix, groupId)), 
                XmlWriteMode.WriteSchema);
            
            IList ids = new ArrayList();
		    foreach (DataRow row in executables.Rows)
		    {
                ids.Add(builder.Value(row[ExecutableInfoColumns.pk.ToString()].ToString()));
		    }
            
            return ids;
		}

	    /// <summary>
	    /// Writes the link rows whose application and executable were both exported, so links to
	    /// rows outside the export are left out of the file.
	    /// </summary>
	    private void WriteExecutableForApplicationData_(IList appIds, IList exeIds, DBManager dbManager)
	    {
            // With no exported applications no link file is written; the import treats a missing
            // ExecForApp.xml as nothing to load.
            if (appIds == null || appIds.Count == 0)
            {
                return;
            }

            IQueryBuilder builder = dbManager.QueryBuilder;

	        IFromClause[] fromContentItems = new IFromClause[]
		    { 
		        builder.FromClause(ExecutableForApplication)
		    };

	        // Both IN filters must hold; a link whose executable belongs to no exported group is
	        // dropped even when its application was exported.
	        IPredicate pred = PredicateUtils.CombinePredicates(builder,
                builder.BinaryPred(BinOperators.InSet, 
                    builder.ColumnName(ExecutableForApplicationColumns.applicationid.ToString()),
                    builder.Set(appIds)),
                builder.BinaryPred(BinOperators.InSet, 
                    builder.ColumnName(ExecutableForApplicationColumns.executableid.ToString()),
                    builder.Set(exeIds)),
                BinOperators.And);

		    ISelect selectStat = builder.Select(
                builder.AllColumns, fromContentItems, pred, null, null);
		    DataTable execAppConnection = dbManager.Select(selectStat);
		    execAppConnection.TableName = ExecutableForApplication;
            execAppConnection.WriteXml(Path.Combine(dirPath_, 
                string.Format("{0}.xml", ExecForAppPrefix)), 
                XmlWriteMode.WriteSchema);
	    }
		#endregion	// Writing data from DB to text files

		#region Loading Policy Channels
        /// <summary>
        /// Builds a map of channel value id to channel value from the policy's security rules on
        /// the application-control channel; ExportedPolicy uses the id for file names and the value
        /// as the ApplicationGroups GroupId.
        /// </summary>
        private IDictionary<object, string> GetAllApplicationGroupChannelIdsInPolicy_(
            InspectorPolicyBody policyBody, IPolicyDataSource dataSource)
        {
            IList<DataSecurityRule> rules = GetAllPolicySecurityRules_(policyBody, dataSource);
            IDictionary<object, string> applicationGroups = new Dictionary<object, string>();
            
            foreach (DataSecurityRule rule in rules)
            {
                Channels channel = RulesUtils.GetRelatedChannel(rule);
                if (channel == Channels.AppControl)
                {
                    GetChannelIdFromDSR_(applicationGroups, rule);
                }
            }

            return applicationGroups;
        }

	    /// <summary>
	    /// Scans only the direct children of the rule's predicate and stores the first value of
	    /// each context predicate named Channel into channels; the return value is always null.
	    /// </summary>
	    private object GetChannelIdFromDSR_(IDictionary<object, string> channels, DataSecurityRule rule)
	    {
	        foreach (BasePredicate predicate in rule.Predicate.Children)
	        {
	            if (predicate.Type == PredicateTypes.Context)
	            {
                    ContextPredicate contextPredicate = predicate as ContextPredicate;
                    if(contextPredicate.ContextParameter == "Channel")
                    {   // Only one value per channel
                        // When two rules name the same channel id it is kept once, and only the
                        // first value of the predicate is read.
                        channels[contextPredicate.Values[0].Id] = contextPredicate.Values[0].Value;
                    }
	            }
	        }

	        return null;
	    }

	    /// <summary>
	    /// Finds the first definition whose key starts with the security-rules prefix and returns
	    /// the items of its first page as DataSecurityRule objects. A null body throws
	    /// ArgumentException; if no key matches, policyDefinitions stays null and reading its Id
	    /// throws.
	    /// </summary>
	    private IList<DataSecurityRule> GetAllPolicySecurityRules_(InspectorPolicyBody policyBody, IPolicyDataSource policyDataSource)
        {
            if(policyBody == null)
            {
                throw new ArgumentException("policy is not an Inspector Policy");
            }

            PolicyDefinition policyDefinitions = null;
            foreach(string id in policyBody.Definitions.Keys)
            {
                if(id.StartsWith("$7-^$SecRules"))
                {
                    policyDefinitions = policyBody.Definitions[id];
                    break;
                }
            }

            bool result = false;
            UInt32 total;
            // Reads page 0 with a page size of UInt16.MaxValue, so up to 65535 rules are loaded.
            IList<DefItem> allRules = policyDataSource.GetAllDefItems(
                policyDefinitions.Id, UInt16.MaxValue, 0, null, false, true, false, null, out result, out total);
            IList<DataSecurityRule> retVal = new List<DataSecurityRule>(allRules.Count);

            foreach (DefItem item in allRules)
            {
                // Rules are built from the referenced target item, not from the listed item
                // itself.
                DefItemRef defItemRef = new DefItemRef(item);
                retVal.Add(new DataSecurityRule(defItemRef.TargetItem));
            }

            return retVal;
        }
		#endregion	// Loading PolicyChannels
        
		#region Loading Data from files to temp tables 
        /// <summary>
        /// Inserts the applications from every AppInfoChannel_ file and returns a map from each
        /// row's old pk to its new pk and the group's repository value. When no file matches the
        /// map is empty, and the later link and group steps then have nothing to write for
        /// applications.
        /// </summary>
        private IDictionary<int, KeyValuePair<int, UInt64>> LoadAppInfoDataFromFile_(DirectoryInfo dirInfo, 
            IDictionary<string, string> oldEntriesToNew, DBManager dbManager, PolicyDefinition groupPolicyDef)
        {
            IDictionary<int, KeyValuePair<int, UInt64>> appIds = new Dictionary<int, KeyValuePair<int, UInt64>>();

            // The char is appended to the string, giving the search pattern AppInfoChannel_*.
            FileInfo[] fileInfos = dirInfo.GetFiles(AppInfoChannelFilePrefix + '*');
            if (fileInfos == null || fileInfos.Length == 0)
            {
                return appIds;
            }

            IQueryBuilder builder = dbManager.QueryBuilder;
            
            foreach (FileInfo fileInfo in fileInfos)
            {
                // Resolved once per file, since every row in a file belongs to the same group.
                UInt64 newGroupId = GetNewGroupId_(oldEntriesToNew, AppInfoChannelFilePrefix, fileInfo.Name);
                DataTable appGroupTable = new DataTable();
                // The schema written on export lets ReadXml set up the columns and table name on
                // this new DataTable.
                appGroupTable.ReadXml(fileInfo.FullName);

				builder = dbManager.QueryBuilder;
                IList columnNames = CreateColumnNameList_(appGroupTable, builder);
                
                foreach (DataRow row in appGroupTable.Rows)
                {
                    InsertAppToDB_(oldEntriesToNew, dbManager, groupPolicyDef, appIds, newGroupId, builder, row);
                }
            }

            return appIds;
        }

        /// <summary>
        /// Recovers the number from a channel file name, treats it as an item id of the
        /// applications definition, maps that old entry to its new entry through oldEntriesToNew,
        /// and returns the repository value of the new item. For AppInfoChannel__42.xml the prefix
        /// has 15 characters, so the substring starts at 16 and runs 22 - 15 - 5 = 2 characters,
        /// giving 42.
        /// </summary>
        private UInt64 GetNewGroupId_(IDictionary<string, string> oldEntriesToNew, string prefix, string fileName)
        {
            int originalGroupId = int.Parse(fileName.Substring(prefix.Length + 1, 
                fileName.Length - prefix.Length - 5));

            DefinitionEntry entry = new DefinitionEntry(
                (UInt64)ReservedDefinitions.ApplicationReputation_Applications, originalGroupId, 0);

            string newEntry;
            // If the entry was not imported, newEntry stays null and is passed on to the
            // DefinitionEntry constructor as it is.
            oldEntriesToNew.TryGetValue(entry.ToString(), out newEntry);

            DefinitionEntry newGroupEntry = new DefinitionEntry(newEntry);
            // Relies on ConvertApplicationGroupsDefs_ having added the new item to
            // applicationRepositoryItems_; a missing item throws KeyNotFoundException.
            return applicationRepositoryItems_[Convert.ToUInt64(newGroupEntry.ItemId)];
        }

        /// <summary>
        /// Replaces any existing application with the same ProductName by the row from the file,
        /// records old pk to new pk and group in appIds, and registers the product name in the
        /// checksums definition when no match exists. A later row with the same old pk overwrites
        /// the earlier entry in appIds.
        /// </summary>
        private void InsertAppToDB_(IDictionary<string,string> oldEntriesToNew, 
            DBManager dbManager, PolicyDefinition groupPolicyDef,
            IDictionary<int, KeyValuePair<int, UInt64>> appIds, UInt64 groupId, IQueryBuilder builder, DataRow row)
        {
            // Must run before the insert: afterwards the lookup by ProductName would find the new
            // row first or alongside it, and the old row with its links and group rows would
            // remain.
            TreatExistingApp_(dbManager, row);

            // pk and Hits are not listed, so the inserted row does not keep the exported key; the
            // new key is found again by ProductName just after.
            dbManager.Insert(builder.InsertFromValues(
                                 ApplicationInfoTableName,
                                 new IColumnName[] 
                                 {
                                     builder.ColumnName(ApplicationInfoColumns.InstallerName.ToString()),
                                     builder.ColumnName(ApplicationInfoColumns.Type.ToString()),
                                     builder.ColumnName(ApplicationInfoColumns.ProductName.ToString()),
                                     builder.ColumnName(ApplicationInfoColumns.ProductCode.ToString()),
                                     builder.ColumnName(ApplicationInfoColumns.ProductVersion.ToString()),
                                     builder.ColumnName(ApplicationInfoColumns.Manufacturer.ToString()),
                                     builder.ColumnName(ApplicationInfoColumns.ContactInfo.ToString()),
                                     builder.ColumnName(ApplicationInfoColumns.Website.ToString())
                                 },
                                 new IExpression[]
                                {
                                    builder.Value(row[ApplicationInfoColumns.InstallerName.ToString()]),
                                    builder.Value(row[ApplicationInfoColumns.Type.ToString()]),
                                    builder.Value(row[ApplicationInfoColumns.ProductName.ToString()]),
                                    builder.Value(row[ApplicationInfoColumns.ProductCode.ToString()]),
                                    builder.Value(row[ApplicationInfoColumns.ProductVersion.ToString()]),
									builder.Value(row[ApplicationInfoColumns.Manufacturer.ToString()]),
                                    builder.Value(row[ApplicationInfoColumns.ContactInfo.ToString()]),
									builder.Value(row[ApplicationInfoColumns.Website.ToString()])
                                }));
            
            // old id
            appIds[Convert.ToInt32(row[ApplicationInfoColumns.pk.ToString()])]
                = new KeyValuePair<int, UInt64>(
                    GetPkFromAppTable_(row, dbManager),
                    groupId
                ); // new id
            // The group value is passed as a string; any item this adds to groupPolicyDef is
            // committed by DoImport_ after all rows are loaded.
            CreateKnownAppDefItemIfNeeded_(dbManager, groupPolicyDef,
                Convert.ToString(row[ApplicationInfoColumns.ProductName.ToString()]), groupId.ToString());
        }

        /// <summary>
        /// Executable counterpart of LoadAppInfoDataFromFile_, reading ExeInfoChannel_ files and
        /// matching existing rows by Hash; it returns the same kind of old pk to new pk and group
        /// map.
        /// </summary>
        private IDictionary<int, KeyValuePair<int, UInt64>> LoadExeInfoDataFromFile_(DirectoryInfo dirInfo,
            IDictionary<string, string> oldEntriesToNew, DBManager dbManager, PolicyDefinition groupPolicyDef)
        {
            IDictionary<int, KeyValuePair<int, UInt64>> exeIds = new Dictionary<int, KeyValuePair<int, UInt64>>();

            FileInfo[] fileInfos = dirInfo.GetFiles(ExeInfoChannelFilePrefix + '*');
            if (fileInfos != null && fileInfos.Length > 0)
            {
                IQueryBuilder builder = dbManager.QueryBuilder;

                foreach (FileInfo fileInfo in fileInfos)
                {
                    UInt64 newGroupId = GetNewGroupId_(oldEntriesToNew, ExeInfoChannelFilePrefix, fileInfo.Name);
                    DataTable exeGroupTable = new DataTable();
                    exeGroupTable.ReadXml(fileInfo.FullName);

					builder = dbManager.QueryBuilder;
                    IList columnNames = CreateColumnNameList_(exeGroupTable, builder);
                    foreach (DataRow row in exeGroupTable.Rows)
                    {
                        InsertExeToDB_(oldEntriesToNew, dbManager, groupPolicyDef, exeIds, newGroupId, builder, row);
                    }
                }
            }

            return exeIds;
        }

        /// <summary>
        /// Replaces an existing executable with the same Hash by the file's row, maps its old pk,
        /// and registers its hash in the checksums definition when no match exists.
        /// </summary>
        private void InsertExeToDB_(IDictionary<string, string> oldEntriesToNew, 
            DBManager dbManager, PolicyDefinition groupPolicyDef,
            IDictionary<int, KeyValuePair<int, UInt64>> exeIds, UInt64 groupId, IQueryBuilder builder, DataRow row)
        {
            // Must precede the insert, otherwise the later Hash lookup could return the older row,
            // since only the first match is used.
            TreatExistingExe_(dbManager, row);

            dbManager.Insert(builder.InsertFromValues(
                                 ExecutableInfoTableName,
                                 new IColumnName[] 
                                 {
                                     builder.ColumnName(ExecutableInfoColumns.Name.ToString()),
                                     builder.ColumnName(ExecutableInfoColumns.Size.ToString()),
                                     builder.ColumnName(ExecutableInfoColumns.CompanyName.ToString()),
                                     builder.ColumnName(ExecutableInfoColumns.ProductVersion.ToString()),
                                     builder.ColumnName(ExecutableInfoColumns.FileDescription.ToString()),
                                     builder.ColumnName(ExecutableInfoColumns.InternalName.ToString()),
                                     builder.ColumnName(ExecutableInfoColumns.OriginalName.ToString()),
                                     builder.ColumnName(ExecutableInfoColumns.Hash.ToString()),
                                     builder.ColumnName(ExecutableInfoColumns.IssuedTo.ToString()),
                                     builder.ColumnName(ExecutableInfoColumns.IssuedBy.ToString())
                                 },
                                 new IExpression[]
                                {
                                    builder.Value(row[ExecutableInfoColumns.Name.ToString()]),
                                    builder.Value(row[ExecutableInfoColumns.Size.ToString()]),
                                    builder.Value(row[ExecutableInfoColumns.CompanyName.ToString()]),
                                    builder.Value(row[ExecutableInfoColumns.ProductVersion.ToString()]),
                                    builder.Value(row[ExecutableInfoColumns.FileDescription.ToString()]),
									builder.Value(row[ExecutableInfoColumns.InternalName.ToString()]),
                                    builder.Value(row[ExecutableInfoColumns.OriginalName.ToString()]),
                                    builder.Value(row[ExecutableInfoColumns.Hash.ToString()]),
                                    builder.Value(row[ExecutableInfoColumns.IssuedTo.ToString()]),
                                    builder.Value(row[ExecutableInfoColumns.IssuedBy.ToString()])
                                }));
            
            //in C# we can't cast directly from object to ulong. We need Convert...
            exeIds[Convert.ToInt32(row[ExecutableInfoColumns.pk.ToString()])]
                = new KeyValuePair<int, UInt64>(
                    GetPkFromExeTable_(row, dbManager), // new id
                    groupId                            // new group id
                ); // old id
            // The hash, not the name, is the value checked against the checksums definition.
            CreateKnownAppDefItemIfNeeded_(dbManager, groupPolicyDef,
                Convert.ToString(row[ExecutableInfoColumns.Hash.ToString()]), groupId.ToString());
        }

        /// <summary>
        /// Adds value as a new item under groupDef only when the checksums definition has no item
        /// matching it under a Like comparison; DoImport_ commits groupDef once all rows are
        /// loaded.
        /// </summary>
        private void CreateKnownAppDefItemIfNeeded_(
            DBManager dbManager, PolicyDefinition groupDef, string value, string groupId)
        {
            uint defKey;
            IList<object> items = dataSource_.CheckValueExistsInDef(
                dbManager, (ulong)ReservedDefinitions.ApplicationReputation_Checksums, value, 
                CompareModes.Like, out defKey);
            if (items == null || items.Count == 0)
            {
                groupDef.GenerateDefItem(value, groupId, string.Empty);
            }
        }

        #endregion

        #region Try to fix common errors

        /// <summary>
        /// Deletes an executable that has the row's Hash, together with its link rows and its
        /// ApplicationGroups rows of type Executable, so the following insert replaces it.
        /// Exceptions from these deletes are swallowed, and one try covers all three.
        /// </summary>
        private void TreatExistingExe_(DBManager dbManager, DataRow row)
        {
            IQueryBuilder builder = dbManager.QueryBuilder;

            int pk = GetPkFromExeTable_(row, dbManager);
            // EmptyRow means no executable with that hash exists, so nothing is deleted.
            if (pk > EmptyRow)
            {
                try
                {
                    //remove the entry in the executable table
                    IBinaryPred deletePred = builder.BinaryPred(
                                                        BinOperators.Equals,
                                                        builder.ColumnName(
                                                                ExecutableInfoColumns.pk.ToString()),
                                                        builder.Value(pk));
                    dbManager.Delete(builder.DeleteWhere(ExecutableInfoTableName, deletePred));

                    //remove the entry in the executableforapplication table
                    IBinaryPred deleteExeForAppPred = builder.BinaryPred(
                                                        BinOperators.Equals,
                                                        builder.ColumnName(
                                                                ExecutableForApplicationColumns.executableid.ToString()),
                                                        builder.Value(pk));
                    dbManager.Delete(builder.DeleteWhere(ExecutableForApplication, deleteExeForAppPred));

                    //remove the entry in the applicationgroup
                    IPredicate deleteExeFromGroupsPreds = builder.BinaryPred(
                                                        BinOperators.Equals,
                                                        builder.ColumnName(
                                                                ApplicationGroupsColumns.Type.ToString()),
                                                        builder.Value((int)ProgramType.Executable));
                    // Type must also match because application and executable keys come from
                    // different tables and can share a number.
                    deleteExeFromGroupsPreds = PredicateUtils.CombinePredicates(builder, deleteExeFromGroupsPreds,
                        builder.BinaryPred(
                            BinOperators.Equals,
                            builder.ColumnName(ApplicationGroupsColumns.Id.ToString()),
                            builder.Value(pk)),
                        BinOperators.And);
                    dbManager.Delete(builder.DeleteWhere(ApplicationGroupsTableName, deleteExeFromGroupsPreds));
                }
                catch (Exception)
                {
                    //The error will occur if it is trying to remove non existing entries (will create insert exception down the road)
                    //it is possible dues to previous bug. 
                }
            }
        }

        /// <summary>
        /// Does for an application found by ProductName what TreatExistingExe_ does for an
        /// executable found by Hash, with the same swallowed exceptions.
        /// </summary>
        private void TreatExistingApp_(DBManager dbManager, DataRow row)
        {
            IQueryBuilder builder = dbManager.QueryBuilder;

            int pk = GetPkFromAppTable_(row, dbManager);
            if (pk > EmptyRow)
            {
                try
                {
                    //remove the entry in the application table
                    IBinaryPred deletePred = builder.BinaryPred(
                                                        BinOperators.Equals,
                                                        builder.ColumnName(
                                                            ApplicationInfoColumns.pk.ToString()),
                                                        builder.Value(pk));
                    dbManager.Delete(builder.DeleteWhere(ApplicationInfoTableName, deletePred));

                    //remove the entry in the executableforapplication table
                    IBinaryPred deleteExeForAppPred = builder.BinaryPred(
                                                        BinOperators.Equals,
                                                        builder.ColumnName(
                                                            ExecutableForApplicationColumns.applicationid.
                                                                ToString()),
                                                        builder.Value(pk));
                    dbManager.Delete(builder.DeleteWhere(ExecutableForApplication, deleteExeForAppPred));

                    //remove the entry in the applicationgroup
                    IPredicate deleteAppFromGroupsPreds = builder.BinaryPred(
                        BinOperators.Equals,
                        builder.ColumnName(ApplicationGroupsColumns.Type.ToString()),
                        builder.Value((int)ProgramType.Application));
                    // Type is checked so an executable's group row with the same numeric Id is
                    // left in place.
                    deleteAppFromGroupsPreds = PredicateUtils.CombinePredicates(builder, deleteAppFromGroupsPreds,
                        builder.BinaryPred(
                            BinOperators.Equals,
                            builder.ColumnName(ApplicationGroupsColumns.Id.ToString()),
                            builder.Value(pk)),
                        BinOperators.And);
                    dbManager.Delete(builder.DeleteWhere(ApplicationGroupsTableName, deleteAppFromGroupsPreds));
                }
                catch (Exception)
                {

                    //The error will occur if it is trying to remove non existing entries (will create insert exception down the road)
                    //it is possible dues to previous bug. 
                }
            }
        }

        /// <summary>
        /// Returns the pk of the first executableinfo row whose Hash equals the row's hash as text,
        /// or EmptyRow; it is called before insertion to find a row to replace and after it to find
        /// the new key.
        /// </summary>
        private int GetPkFromExeTable_(DataRow row, DBManager dbManager)
        {
            IQueryBuilder builder = dbManager.QueryBuilder;

            IBinaryPred hashPred = builder.BinaryPred(
                BinOperators.Equals,
                builder.ColumnName(ExecutableInfoColumns.Hash.ToString()),
                builder.Value(row[ExecutableInfoColumns.Hash.ToString()].ToString()));

            ISelect selectExe = builder.Select(
                    new IColumnName[] { builder.ColumnName(ExecutableInfoColumns.pk.ToString()) },
                    new IFromClause[] { builder.FromClause(ExecutableInfoTableName) },
                    hashPred, null, null);

            DataTable exeTable = dbManager.Select(selectExe);
            if (exeTable.Rows.Count > 0)
            {
                return Convert.ToInt32(exeTable.Rows[0][ExecutableInfoColumns.pk.ToString()]);
            }

            return EmptyRow;
        }

        /// <summary>
        /// Same lookup by ProductName in applicationinfo; when several rows share a name only the
        /// first returned row's key is used.
        /// </summary>
        private int GetPkFromAppTable_(DataRow row, DBManager dbManager)
        {
            IQueryBuilder builder = dbManager.QueryBuilder;

            IBinaryPred namePred = builder.BinaryPred(
                BinOperators.Equals,
                builder.ColumnName(ApplicationInfoColumns.ProductName.ToString()),
                builder.Value(row[ApplicationInfoColumns.ProductName.ToString()].ToString()));

            ISelect selectApp = builder.Select(
                    new IColumnName[] { builder.ColumnName(ApplicationInfoColumns.pk.ToString()) },
                    new IFromClause[] { builder.FromClause(ApplicationInfoTableName) },
                    namePred, null, null);

            DataTable appInfoTable = dbManager.Select(selectApp);
            if (appInfoTable.Rows.Count > 0)
            {
                return Convert.ToInt32(appInfoTable.Rows[0][ApplicationInfoColumns.pk.ToString()]);
            }

            return EmptyRow;
        }

        #endregion

		#region Loading data In Temp tables to Main tables
		/// <summary>
		/// Rebuilds the application-to-executable links from ExecForApp.xml using the new keys. A
		/// link is inserted only when both its old application key and old executable key were
		/// imported; any other row is skipped.
		/// </summary>
		private void LoadExecToAppDataFromFile_(DirectoryInfo dirInfo,
            DBManager dbManager, IDictionary<int, KeyValuePair<int, UInt64>> appPkConversions,
            IDictionary<int, KeyValuePair<int, UInt64>> exePkConversions)
        {
            FileInfo[] fileInfos = dirInfo.GetFiles(ExecForAppPrefix + ".xml");
            if (fileInfos == null || fileInfos.Length == 0)
            {
                return;
            }
            
            DataTable execAppConnectionData = new DataTable();
            // The pattern has no wildcard, so the first entry is the exact ExecForApp.xml file.
            execAppConnectionData.ReadXml(fileInfos[0].FullName);
            IQueryBuilder builder = dbManager.QueryBuilder;
            
            foreach (DataRow row in execAppConnectionData.Rows)
            {
                // Each row has its own try, so a failing insert drops only that link and the loop
                // goes on. For example, an old link (5, 9) with 5 mapped to (31, 8) and 9 to (44,
                // 8) is stored as (31, 44).
                try
                {   
                    if(!appPkConversions.ContainsKey(Convert.ToInt32(
                           row[ExecutableForApplicationColumns.applicationid.ToString()])) ||
                       !exePkConversions.ContainsKey(Convert.ToInt32(
                           row[ExecutableForApplicationColumns.executableid.ToString()])))
                    {
                        continue;
                    }

                    dbManager.Insert(builder.InsertFromValues(                                         
                                            ExecutableForApplication,
                                            new IColumnName[] 
                                    {
                                        builder.ColumnName(ExecutableForApplicationColumns.applicationid.ToString()),                                        
                                        builder.ColumnName(ExecutableForApplicationColumns.executableid.ToString())
                                    },
                                    new IExpression[]
                                    {                                                                              
                                        builder.Value(appPkConversions[Convert.ToInt32(row[ExecutableForApplicationColumns.applicationid.ToString()])].Key),
                                        builder.Value(exePkConversions[Convert.ToInt32(row[ExecutableForApplicationColumns.executableid.ToString()])].Key)
                                    }));
                }
                catch
                {}
            }
        }

        /// <summary>
        /// Clears every ApplicationGroups row of each group that received an imported item, then
        /// inserts one row per imported application and executable. The delete must come first;
        /// after the inserts it would remove the new rows as well.
        /// </summary>
        private void LoadApplicationGroupsData_(DBManager dbManager, 
            IDictionary<int, KeyValuePair<int, UInt64>> appPkConversions, 
            IDictionary<int, KeyValuePair<int, UInt64>> exePkConversions)
        {
            RemoveExistingGroups_(dbManager, appPkConversions, exePkConversions);
            LoadToAppGroups_(dbManager, appPkConversions, ProgramType.Application);
            LoadToAppGroups_(dbManager, exePkConversions, ProgramType.Executable);
        }

        /// <summary>
        /// The dictionary acts as a set, so a group shared by several items is deleted once. For
        /// example, items mapped to groups 8, 8 and 9 lead to two deletes.
        /// </summary>
        private void RemoveExistingGroups_(DBManager dbManager, IDictionary<int, KeyValuePair<int, UInt64>> appPkConversions, 
            IDictionary<int, KeyValuePair<int, UInt64>> exePkConversions)
        {
            IQueryBuilder builder = dbManager.QueryBuilder;
            IDictionary<UInt64, bool> groupsToRemove = new Dictionary<UInt64, bool>();
            

            foreach (KeyValuePair<int, UInt64> appConversionData in appPkConversions.Values)
            {
                groupsToRemove[appConversionData.Value] = true;
            }
            foreach (KeyValuePair<int, UInt64> exeConversionData in exePkConversions.Values)
            {
                groupsToRemove[exeConversionData.Value] = true;
            }

            // now remove from DB
            foreach (UInt64 groupId in groupsToRemove.Keys)
            {
                try 
                {
                    // Deletes all members of the group, including ones that are not in the import
                    // files.
                    dbManager.Delete(builder.DeleteWhere(ApplicationGroupsTableName,
                        PredicateUtils.CreateEqualsPredicate(builder, ApplicationGroupsColumns.GroupId.ToString(),
                            groupId)));
                }
                catch (Exception)
                {
                    //when exporting/importing on the same DB we are trying to delete data which was already deleted
                    //in such case there will be an error, may be due to  old  bug (not sure)...
                }
            }
        }
        
        /// <summary>
        /// Writes one ApplicationGroups row per conversion entry, pairing the group's repository
        /// value with the new key and the given type.
        /// </summary>
        private void LoadToAppGroups_(DBManager dbManager, IDictionary<int, KeyValuePair<int, UInt64>> pkConversions,
            ProgramType programType)
        {
            IQueryBuilder builder = dbManager.QueryBuilder;

            foreach (KeyValuePair<int, UInt64> conversionData in pkConversions.Values)
            {
                dbManager.Insert(builder.InsertFromValues(
                                        ApplicationGroupsTableName,
                                        new IColumnName[]
                                        {
                                            builder.ColumnName(ApplicationGroupsColumns.GroupId.ToString()),
                                            builder.ColumnName(ApplicationGroupsColumns.Type.ToString()),
                                            builder.ColumnName(ApplicationGroupsColumns.Id.ToString())
                                        },
                                        new IExpression[]
                                        {
                                            builder.Value(conversionData.Value), // Groupid
                                            builder.Value((int)programType),
                                            builder.Value(conversionData.Key) // Element id
                                        }));
            }
        }
		#endregion	// Loading data in temp tables to DLP tables
        
		#region Misc helper methods
		/// <summary>
		/// Returns a column-name expression for each column of the table, in column order.
		/// </summary>
		private IList CreateColumnNameList_(DataTable groupApps, IQueryBuilder builder)
		{
			IList retVal = new ArrayList();
			foreach (DataColumn column in groupApps.Columns)
			{
				retVal.Add(builder.ColumnName(column.ColumnName));
			}

			return retVal;
		}

		/// <summary>
		/// Loads every item of the applications definition, rebuilds applicationRepositoryItems_
		/// from them, and sets maxRepositoryValue_ to the largest Value, never below 1. Each Value
		/// must convert to an integer or the conversion throws. For example, values 3 and 7 plus
		/// the checksums item give a maximum of 7.
		/// </summary>
		private void SetMaxValue_(DBManager dbManager,
		    IDictionary<string, IDefItemNode> oldEntriesToNodes)
		{
            List<DefItem> applications = new List<DefItem>();
            bool more = true;
            uint pageNumber = 0;
            uint total = 0;
            while (more)
            {
                // Pages of 1000 are read until more comes back false; pageNumber++ passes the
                // current page and then advances, so pages 0, 1, 2 and so on are read in turn.
                applications.AddRange(dataSource_.GetAllDefItems(dbManager,
                    ReservedDefinitions.ApplicationReputation_Applications,
                    1000, pageNumber++, null, true, true, false, null, out more, out total));
            }

		    // Starting from 1 means the first newly numbered group gets at least 2.
		    maxRepositoryValue_ = 1;
		    applicationRepositoryItems_.Clear();
		    foreach (DefItem application in applications)
		    {
		        applicationRepositoryItems_.Add(
		            Convert.ToUInt64(application.Id), Convert.ToUInt64(application.Value));

		        // The checksums item is still added to the map above; only the maximum skips it.
		        if (DlpPolicyUtils.CompareIds(application.Value, ReservedDefinitions.ApplicationReputation_Checksums))
                {   // prevent the max "application groups" value from accounting checksum definition
                    continue;
                }


                if (Convert.ToInt32(application.Value) > maxRepositoryValue_)
                {
                    maxRepositoryValue_= Convert.ToInt32(application.Value);
                }
		    }
		}

        /// <summary>
        /// Order matters: groups must be renumbered before the files are read, because
        /// GetNewGroupId_ looks up the new items in applicationRepositoryItems_; applications and
        /// executables must both be loaded before links and group rows, which use their key maps.
        /// </summary>
        private void DoImport_(IDictionary<string, string> oldEntriesToNew, DBManager dbManager)
        {
            ConvertApplicationGroupsDefs_(oldEntriesToNew, dbManager);
            //load groups definition to import the groups from

            DirectoryInfo dirInfo = new DirectoryInfo(dirPath_);
            // The checksums definition collects the items created while rows are loaded and is
            // committed at the end.
            PolicyDefinition groupPolicyDef = dataSource_.FetchPolicyDefinition_(dbManager,
                (ulong)ReservedDefinitions.ApplicationReputation_Checksums, null);

            //load app control groups data 
            IDictionary<int, KeyValuePair<int, UInt64>> appPkConversions
                = LoadAppInfoDataFromFile_(dirInfo, oldEntriesToNew, dbManager, groupPolicyDef);
            IDictionary<int, KeyValuePair<int, UInt64>> exePkConversions
                = LoadExeInfoDataFromFile_(dirInfo, oldEntriesToNew, dbManager, groupPolicyDef);
            LoadExecToAppDataFromFile_(dirInfo, dbManager, appPkConversions, exePkConversions);
            LoadApplicationGroupsData_(dbManager, appPkConversions, exePkConversions);

            //We might have changed the group def, save it.
            dataSource_.CommitDef_(groupPolicyDef, true, true, dbManager, true);
        }

	    /// <summary>
	    /// Takes the imported entries that belong to the applications definition and makes each
	    /// group item's Value agree with applicationRepositoryItems_: an item not yet in the map
	    /// gets the next free value, and a known item whose Value differs is reset to the mapped
	    /// value. For example, with maxRepositoryValue_ at 7, a new item with id 12 gets Value 8
	    /// and the map gains 12 to 8.
	    /// </summary>
	    private void ConvertApplicationGroupsDefs_(IDictionary<string, string> oldEntriesToNew,
	        DBManager dbManager)
	    {
            IList<object> itemValues = new List<object>();

            foreach (string entry in oldEntriesToNew.Values)
            {
                // Only new entries are examined; the ItemId of each one in the applications
                // definition is collected for one batch fetch.
                DefinitionEntry dlpEntry = new DefinitionEntry(entry);
                if (DlpPolicyUtils.CompareIds(dlpEntry.DefId,
                    ReservedDefinitions.ApplicationReputation_Applications))
                {
                    itemValues.Add(dlpEntry.ItemId);
                }
            }

            if (itemValues.Count == 0)
            {// we don't have any applications definitions to import
                return;
            }

            IList<DefItem> allAppDefItems
                = dataSource_.GetDefItems(dbManager, ReservedDefinitions.ApplicationReputation_Applications, 
                itemValues, null, true, false, false);
            if (allAppDefItems.Count == 0)
            {// impoted file had entries wit application def, but sounds like they are not group ones
                return;
            }

	        // The definition of the first fetched item is the one committed below.
	        PolicyDefinition groupDef = allAppDefItems[0].Definition;
            bool hasChanges = false;
	        foreach (DefItem groupItem in allAppDefItems)
	        {
                UInt64 groupId = Convert.ToUInt64(groupItem.Id);
                // The checksums item keeps its value and is not entered into the map here.
                if(groupItem.Value == 
                    ((int)ReservedDefinitions.ApplicationReputation_Checksums).ToString())
                {
                    continue;
                }
                if (!applicationRepositoryItems_.ContainsKey(groupId))
                {
                    groupItem.Value = (++maxRepositoryValue_).ToString();
                    applicationRepositoryItems_.Add(groupId, Convert.ToUInt64(groupItem.Value));
                    hasChanges = true;
                }
                else if (applicationRepositoryItems_.ContainsKey(groupId) &&
                    applicationRepositoryItems_[groupId] != Convert.ToUInt64(groupItem.Value))
                {
                    groupItem.Value = applicationRepositoryItems_[groupId].ToString();
                    hasChanges = true;
                }
            }

	        // Commits only when a value changed, so nothing is committed when all values already
	        // agree with the map.
	        if (hasChanges)
	        {// groups have changed, we are done with them.
	            dataSource_.CommitDef(dbManager, groupDef, true, true);
	        }
	    }
		#endregion	// Misc helper methods
    }
}
