/*
 * Builds the insert-from-select commands that copy rows of the client events log into three target
 * log tables: a device table, an HDE table and an admin table. The constructor sets the source
 * table name and registers the targets. It then holds a database manager only long enough to take
 * its query builder and create four commands: one for the device table, one for the HDE table and
 * two for the admin table. Each command selects a fixed column list and inserts the same columns,
 * in the same order, into its target, keeping only rows whose EventId passes that command's
 * filter. The results are kept as table/command pairs in the inherited updateStrings_ collection.
 */
using System;
using System.Data;
using System.Collections.Generic;

using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Caltavex.Common.Events;

namespace Caltavex
{
	/// <summary>
	/// Gives BaseTableHandler its source table name, its target tables and the commands that fill
	/// them; apart from the constructor it adds only private members.
	/// </summary>
	public class ClientHandler : BaseTableHandler
	{
		/// <summary>
		/// Construction does database work: AddUpdateStrings_ acquires a connected manager, so
		/// creating a handler fails with the logged exception if that acquisition or any command
		/// build throws.
		/// </summary>
		public ClientHandler(IDBManagerFactory managerFactory, Tracer tracer)
			:base(managerFactory, tracer)
		{
			// The command builders below never read this field; they name tables only through the
			// inherited TableNamePlaceholder.
			tableName_ = "clientevents";
			
			// Each target is registered once, while AdminTable later receives two commands, so
			// when a target is added, this list and the keys used in AddUpdateStrings_ must be
			// changed together.
			targetTables_.Add(LogTables.DeviceTable);
			targetTables_.Add(LogTables.HDETable);
			targetTables_.Add(LogTables.AdminTable);

			// This is the only place in this class that fills updateStrings_, so without this call
			// a handler would have targets but no commands.
			AddUpdateStrings_();
		}

		/// <summary>
		/// Fills updateStrings_ with four table/command pairs in a fixed order: device, HDE, admin
		/// by scope and admin by ID. The pairs are keyed by LogTables value, and AdminTable is used
		/// as a key twice, so both admin commands are tied to the same target table.
		/// </summary>
		private void AddUpdateStrings_()
		{
			DBManager dbManager_2 = null;

			try
			{
				// The manager is needed only for its QueryBuilder; it is held while all four
				// commands are built and handed back in the finally block.
				dbManager_2 = dbManagerFactory_.AcquireConnectedDBManager();
				// The builder is read once and shared by all four Create calls; apart from the
				// inherited TableNamePlaceholder, they take nothing else from this class.
				IQueryBuilder builder = dbManager_2.QueryBuilder;

				updateStrings_.Add(new KeyValuePair<LogTables, IInsertFromSelect>(LogTables.DeviceTable, CreateInsertToDeviceTableCommand_(builder)));
				updateStrings_.Add(new KeyValuePair<LogTables, IInsertFromSelect>(LogTables.HDETable, CreateInsertToHDETableCommand_(builder)));
				// This entry and the next share the AdminTable key: one keeps EventId 16 and 128,
				// and the other keeps FileTransferToDevice rows whose EventId is outside the
				// fourteen-value set.
				updateStrings_.Add(new KeyValuePair<LogTables, IInsertFromSelect>(LogTables.AdminTable, CreateInsertToAdminTableByScopeCommand_(builder)));
				updateStrings_.Add(new KeyValuePair<LogTables, IInsertFromSelect>(LogTables.AdminTable, CreateInsertToAdminTableByIDCommand_(builder)));

			}
			catch (Exception e)
			{
				// Logs the failure before it propagates out of the constructor, so the exception
				// is recorded even though no handler object is produced.
				tracer_.Error(e);
				throw e;
			}
			finally
			{
				// Runs after success and after failure alike, so an acquired manager is always
				// handed back; if AcquireConnectedDBManager itself threw, the variable is still
				// null when passed here.
				ReleaseDBManager_(dbManager_2);
			}
		}

		/// <summary>
		/// Builds the device-table command over 30 columns, read from the source and inserted under
		/// the same names in the same order. The two lists are matched by position, so a column
		/// added to one must be added to the other at the same index. Both the INSERT target and
		/// the FROM clause use TableNamePlaceholder. A row is kept when two EventId tests, joined
		/// by And, both hold: a bit-mask test against 20 with the Not_Equals_Zero operator, and
		/// membership in a five-value set of two USB-combined device IDs and three
		/// MachineNameEventsIDs values. For the mask, EventId 4 gives 4 &amp; 20 = 4, while EventId
		/// 1 gives 0.
		/// </summary>
		private IInsertFromSelect CreateInsertToDeviceTableCommand_(IQueryBuilder builder)
		{
			//INSERT INTO @@NEW_CLIENT_TABLES@@ 
			//(CTD, ORIG_CTD, EventId, MachineName, LogDate, LogTime, Domain, UserName, FileName, FileSize, OldFileSize, 
			//Len, ACLName, Details, CDSerialNumber, CDVolumeName, CDVolumeSerialNumber, CDVolumeLabel, DirectoryEvent,
			//DataTraceEvent, PortableDeviceName, PortableDeviceSerial, Size, Change, TransferType, Reason, CTD_UTC, LogDate_UTC, LogTime_UTC) 
			//SELECT CTD, ORIG_CTD, EventId, MachineName, LogDate, LogTime, Domain, UserName, FileName, FileSize, OldFileSize, 
			//Len, ACLName, Details, CDSerialNumber, CDVolumeName, CDVolumeSerialNumber, CDVolumeLabel, DirectoryEvent,
			//DataTraceEvent, PortableDeviceName, PortableDeviceSerial, Size, Change, TransferType, 0, CTD_UTC, LogDate_UTC, LogTime_UTC
			//FROM ClientEvents 
			//WHERE 
			//EventId & 0x00000014 = 0 AND 
			//EventId in (1,2,4,8,0x400)

			return builder.InsertFromSelect(TableNamePlaceholder, new IColumnName[]{
																					builder.ColumnName(ClientEventsProperties.eCTD.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eOriginalCTD.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eEventID.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eMachineName.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eLogDate.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eLogTime.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eDomain.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eUserName.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eFileName.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eFileSize.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eOldFileSize.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eLen.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eACLName.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eDetails.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eCDSerialNumber.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eCDVolumeName.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eCDVolumeSerialNumber.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eCDVolumeLabel.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eDirectoryEvent.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eDataTraceEvent.ToString()), 
																					builder.ColumnName(ClientEventsProperties.ePortableDeviceName.ToString()), 
																					builder.ColumnName(ClientEventsProperties.ePortableDeviceSerial.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eSize.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eChange.ToString()),
																					builder.ColumnName(ClientEventsProperties.eTransferType.ToString()),
																					builder.ColumnName(ClientEventsProperties.eCloudServiceName.ToString()),
																					builder.ColumnName(ClientEventsProperties.eReason.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eCTD_UTC.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eLogDate_UTC.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eLogTime_UTC.ToString())
																		},
				builder.Select(new IColumnName[]{
													builder.ColumnName(ClientEventsProperties.eCTD.ToString()), 
													builder.ColumnName(ClientEventsProperties.eOriginalCTD.ToString()), 
													builder.ColumnName(ClientEventsProperties.eEventID.ToString()), 
													builder.ColumnName(ClientEventsProperties.eMachineName.ToString()), 
													builder.ColumnName(ClientEventsProperties.eLogDate.ToString()), 
													builder.ColumnName(ClientEventsProperties.eLogTime.ToString()), 
													builder.ColumnName(ClientEventsProperties.eDomain.ToString()), 
													builder.ColumnName(ClientEventsProperties.eUserName.ToString()), 
													builder.ColumnName(ClientEventsProperties.eFileName.ToString()), 
													builder.ColumnName(ClientEventsProperties.eFileSize.ToString()), 
													builder.ColumnName(ClientEventsProperties.eOldFileSize.ToString()), 
													builder.ColumnName(ClientEventsProperties.eLen.ToString()), 
													builder.ColumnName(ClientEventsProperties.eACLName.ToString()), 
													builder.ColumnName(ClientEventsProperties.eDetails.ToString()), 
													builder.ColumnName(ClientEventsProperties.eCDSerialNumber.ToString()), 
													builder.ColumnName(ClientEventsProperties.eCDVolumeName.ToString()), 
													builder.ColumnName(ClientEventsProperties.eCDVolumeSerialNumber.ToString()), 
													builder.ColumnName(ClientEventsProperties.eCDVolumeLabel.ToString()), 
													builder.ColumnName(ClientEventsProperties.eDirectoryEvent.ToString()), 
													builder.ColumnName(ClientEventsProperties.eDataTraceEvent.ToString()), 
													builder.ColumnName(ClientEventsProperties.ePortableDeviceName.ToString()), 
													builder.ColumnName(ClientEventsProperties.ePortableDeviceSerial.ToString()), 
													builder.ColumnName(ClientEventsProperties.eSize.ToString()), 
													builder.ColumnName(ClientEventsProperties.eChange.ToString()),
													builder.ColumnName(ClientEventsProperties.eTransferType.ToString()),
													builder.ColumnName(ClientEventsProperties.eCloudServiceName.ToString()),
													builder.ColumnName(ClientEventsProperties.eReason.ToString()), 
													builder.ColumnName(ClientEventsProperties.eCTD_UTC.ToString()), 
													builder.ColumnName(ClientEventsProperties.eLogDate_UTC.ToString()), 
													builder.ColumnName(ClientEventsProperties.eLogTime_UTC.ToString())
												},
				new IFromClause[]{
										builder.FromClause(TableNamePlaceholder)
								}, 
				PredicateUtils.CombinePredicates(builder, 
				PredicateUtils.CreateBitMaskPredicate(builder, ClientEventsProperties.eEventID.ToString(), 20, BitMaskOperators.Not_Equals_Zero),
			PredicateUtils.CreateInSetPredicate(builder, ClientEventsProperties.eEventID.ToString(),
													new uint[]
													{
														CompoundEventsIDs.USB            | (uint)DeviceEventsIDs.DevicePluggedIn, 
														CompoundEventsIDs.USB            | (uint)DeviceEventsIDs.FormatDevice,    
														(uint)MachineNameEventsIDs.FileToDevice,    
														(uint)MachineNameEventsIDs.EncryptedFileToDevice,    
														(uint)MachineNameEventsIDs.CloudFileToDevice
													}), 
																																					
															BinOperators.And)
			));
																
		}


		/// <summary>
		/// Builds the HDE-table command over 15 columns, again matched by position between the
		/// insert and select lists, with CloudServiceName and CTD_UTC last. The filter joins two
		/// tests with And. The first requires EventId to equal
		/// DeviceEventsIDs.FileTransferToDevice. The second requires membership in a fourteen-value
		/// set: seven IDs made by OR-ing CompoundEventsIDs.USB with DeviceEventsIDs values, and
		/// seven made with USB_MachineName and DeviceMachineNameEventsIDs values. Both tests read
		/// the same column, so a row passes only when its single EventId meets both. The same set
		/// is repeated in CreateInsertToAdminTableByIDCommand_ and must stay identical there.
		/// </summary>
		private IInsertFromSelect CreateInsertToHDETableCommand_(IQueryBuilder builder)
		{
			//INSERT INTO @@HDE_TABLE@@ 
			//(CTD, DestinationName, DestinationSerialNumber, DestinationUserName, DestMachineName, FileName, FileSize, OldFileSize, Len,
			//Details, CDVolumeName, CDVolumeSerialNumber, CDVolumeLabel, ACLName, CDSerialNumber, CTD_UTC)
			//SELECT CTD, ClientEvents.PortableDeviceName, ClientEvents.PortableDeviceSerial, UserName, MachineName, FileName, FileSize, OldFileSize, Len,
			//Details, CDVolumeName, CDVolumeSerialNumber, CDVolumeLabel, ACLName, CDSerialNumber, CTD_UTC
			//FROM 
			//ClientEvents 
			//WHERE
			//ClientEvents.EventId = 64 AND
			//ClientEvents.EventId &  0x4000000E in (536870917, 536870919, 536870920, 536870922, 536870923, 536870924, 536870925, 536870926, 536870927, 536870928, 536870929, 536870944, 536870930, 536870931, 536870932)

			return builder.InsertFromSelect(TableNamePlaceholder, new IColumnName[]{
																					builder.ColumnName(ClientEventsProperties.eCTD.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eFileName.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eFileSize.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eOldFileSize.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eLen.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eDetails.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eCDVolumeName.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eCDVolumeSerialNumber.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eCDVolumeLabel.ToString()), 
																					builder.ColumnName(ClientEventsProperties.eDestinationName.ToString()),
																					builder.ColumnName(ClientEventsProperties.eDestinationSerialNumber.ToString()),
																					builder.ColumnName(ClientEventsProperties.eDestinationUserName.ToString()),
																					builder.ColumnName(ClientEventsProperties.eDestMachineName.ToString()),
																					builder.ColumnName(ClientEventsProperties.eCloudServiceName.ToString()),
																					builder.ColumnName(ClientEventsProperties.eCTD_UTC.ToString()) 
																		},
				builder.Select(new IColumnName[]{
					builder.ColumnName(ClientEventsProperties.eCTD.ToString()), 
					builder.ColumnName(ClientEventsProperties.eFileName.ToString()), 
					builder.ColumnName(ClientEventsProperties.eFileSize.ToString()), 
					builder.ColumnName(ClientEventsProperties.eOldFileSize.ToString()), 
					builder.ColumnName(ClientEventsProperties.eLen.ToString()), 
					builder.ColumnName(ClientEventsProperties.eDetails.ToString()), 
					builder.ColumnName(ClientEventsProperties.eCDVolumeName.ToString()), 
					builder.ColumnName(ClientEventsProperties.eCDVolumeSerialNumber.ToString()), 
					builder.ColumnName(ClientEventsProperties.eCDVolumeLabel.ToString()), 
					builder.ColumnName(ClientEventsProperties.eDestinationName.ToString()),
					builder.ColumnName(ClientEventsProperties.eDestinationSerialNumber.ToString()),
					builder.ColumnName(ClientEventsProperties.eDestinationUserName.ToString()),
					builder.ColumnName(ClientEventsProperties.eDestMachineName.ToString()),
					builder.ColumnName(ClientEventsProperties.eCloudServiceName.ToString()),
					builder.ColumnName(ClientEventsProperties.eCTD_UTC.ToString()) 
				},
				new IFromClause[]{
									builder.FromClause(TableNamePlaceholder)
								}, 

				PredicateUtils.CombinePredicates(builder, 
				PredicateUtils.CreateEqualsPredicate(builder, ClientEventsProperties.eEventID.ToString(), 
														(int)DeviceEventsIDs.FileTransferToDevice),
				PredicateUtils.CreateInSetPredicate(builder, ClientEventsProperties.eEventID.ToString(),
														new uint[]
														{
															CompoundEventsIDs.USB            | (uint)DeviceEventsIDs.DevicePluggedIn, 
															CompoundEventsIDs.USB            | (uint)DeviceEventsIDs.FormatDevice,    
															CompoundEventsIDs.USB            | (uint)DeviceEventsIDs.CreateDevicePartition,
															CompoundEventsIDs.USB            | (uint)DeviceEventsIDs.EncryptDevice,    
															CompoundEventsIDs.USB            | (uint)DeviceEventsIDs.FileTransferToDevice,
															CompoundEventsIDs.USB            | (uint)DeviceEventsIDs.RenameFileOnDevice,
															CompoundEventsIDs.USB            | (uint)DeviceEventsIDs.DeleteFileFromDevice,
															CompoundEventsIDs.USB_MachineName| (uint)DeviceMachineNameEventsIDs.DevicePluggedInMachine,
															CompoundEventsIDs.USB_MachineName| (uint)DeviceMachineNameEventsIDs.FormatDevice,    
															CompoundEventsIDs.USB_MachineName| (uint)DeviceMachineNameEventsIDs.CreateDevicePartition,
															CompoundEventsIDs.USB_MachineName| (uint)DeviceMachineNameEventsIDs.EncryptDevice,    
															CompoundEventsIDs.USB_MachineName| (uint)DeviceMachineNameEventsIDs.FileToDeviceMachineName,
															CompoundEventsIDs.USB_MachineName| (uint)DeviceMachineNameEventsIDs.RenameFileOnDeviceMachineName,
															CompoundEventsIDs.USB_MachineName| (uint)DeviceMachineNameEventsIDs.DeleteFileFromDeviceMachineName
														}), 
																																					
				BinOperators.And)
			));
																
		}

		/// <summary>
		/// Builds the first admin-table command over five columns, CTD, FileName, Details, Size and
		/// CTD_UTC, copied by position, for rows whose EventId is 16 or 128. The set is passed as a
		/// literal int[], while the other three commands pass uint[] values built from enum
		/// constants. This is the only one of the four filters that has a single test and no And.
		/// </summary>
		private IInsertFromSelect CreateInsertToAdminTableByScopeCommand_(IQueryBuilder builder)
		{
/*
 INSERT INTO @@ADMIN_TABLE@@ 
(CTD,FileName, Details, FileSize, CTD_UTC)
SELECT CTD, FileName, Details, FileSize, CTD_UTC
FROM ClientEvents WHERE
ClientEvents.EventId in (16, 128)
*/
			return builder.InsertFromSelect(TableNamePlaceholder, new IColumnName[]{
																						builder.ColumnName(ClientEventsProperties.eCTD.ToString()), 
																						builder.ColumnName(ClientEventsProperties.eFileName.ToString()), 
																						builder.ColumnName(ClientEventsProperties.eDetails.ToString()), 
																						builder.ColumnName(ClientEventsProperties.eSize.ToString()), 
																						builder.ColumnName(ClientEventsProperties.eCTD_UTC.ToString())
																						
																		},
				builder.Select(new IColumnName[]{
													builder.ColumnName(ClientEventsProperties.eCTD.ToString()), 
													builder.ColumnName(ClientEventsProperties.eFileName.ToString()), 
													builder.ColumnName(ClientEventsProperties.eDetails.ToString()), 
													builder.ColumnName(ClientEventsProperties.eSize.ToString()), 
													builder.ColumnName(ClientEventsProperties.eCTD_UTC.ToString())
												},
				new IFromClause[]{
										builder.FromClause(TableNamePlaceholder)
								}, 
				PredicateUtils.CreateInSetPredicate(builder, ClientEventsProperties.eEventID.ToString(), new int[]{16,128})
			));
																
		}

		/// <summary>
		/// Builds the second admin-table command with the same five columns as the scope command.
		/// It keeps rows whose EventId equals FileTransferToDevice and is not in the fourteen-value
		/// set; UnaryPred applies Not to the whole InSet predicate. This filter is the HDE filter
		/// with only the set test negated. So a row whose EventId equals FileTransferToDevice meets
		/// exactly one of the two: the HDE command takes it if that ID is in the set, and this one
		/// takes it otherwise. Changing either set without the other breaks that split.
		/// </summary>
		private IInsertFromSelect CreateInsertToAdminTableByIDCommand_(IQueryBuilder builder)
		{
			//INSERT INTO @@ADMIN_TABLE@@ 
			//(CTD,FileName, Details, FileSize, CTD_UTC)
			//SELECT CTD, FileName, Details, FileSize, CTD_UTC
			//FROM ClientEvents WHERE
			//ClientEvents.EventId = 64 AND
			//NOT ClientEvents.EventId &  0x4000000E in (536870917, 536870919, 536870920, 536870922, 536870923, 536870924, 536870925, 536870926, 536870927, 536870928, 536870929, 536870944, 536870930, 536870931, 536870932)


			return builder.InsertFromSelect(TableNamePlaceholder, new IColumnName[]{
																						builder.ColumnName(ClientEventsProperties.eCTD.ToString()), 
																						builder.ColumnName(ClientEventsProperties.eFileName.ToString()), 
																						builder.ColumnName(ClientEventsProperties.eDetails.ToString()), 
																						builder.ColumnName(ClientEventsProperties.eSize.ToString()), 
																						builder.ColumnName(ClientEventsProperties.eCTD_UTC.ToString())
																						
																		},
																						builder.Select(new IColumnName[]{
																																builder.ColumnName(ClientEventsProperties.eCTD.ToString()), 
																																builder.ColumnName(ClientEventsProperties.eFileName.ToString()), 
																																builder.ColumnName(ClientEventsProperties.eDetails.ToString()), 
																																builder.ColumnName(ClientEventsProperties.eSize.ToString()), 
																																builder.ColumnName(ClientEventsProperties.eCTD_UTC.ToString())
																															},
																							new IFromClause[]{
																																builder.FromClause(TableNamePlaceholder)
																											}, 
																							PredicateUtils.CombinePredicates(builder, 
																							PredicateUtils.CreateEqualsPredicate(builder, ClientEventsProperties.eEventID.ToString(), 
																																	(int)DeviceEventsIDs.FileTransferToDevice),
																							builder.UnaryPred(UnOperators.Not,
																									PredicateUtils.CreateInSetPredicate(builder, ClientEventsProperties.eEventID.ToString(),
																																			new uint[]
																																			{
																																				CompoundEventsIDs.USB            | (uint)DeviceEventsIDs.DevicePluggedIn, 
																																				CompoundEventsIDs.USB            | (uint)DeviceEventsIDs.FormatDevice,    
																																				CompoundEventsIDs.USB            | (uint)DeviceEventsIDs.CreateDevicePartition,
																																				CompoundEventsIDs.USB            | (uint)DeviceEventsIDs.EncryptDevice,    
																																				CompoundEventsIDs.USB            | (uint)DeviceEventsIDs.FileTransferToDevice,
																																				CompoundEventsIDs.USB            | (uint)DeviceEventsIDs.RenameFileOnDevice,
																																				CompoundEventsIDs.USB            | (uint)DeviceEventsIDs.DeleteFileFromDevice,
																																				CompoundEventsIDs.USB_MachineName| (uint)DeviceMachineNameEventsIDs.DevicePluggedInMachine,
																																				CompoundEventsIDs.USB_MachineName| (uint)DeviceMachineNameEventsIDs.FormatDevice,    
																																				CompoundEventsIDs.USB_MachineName| (uint)DeviceMachineNameEventsIDs.CreateDevicePartition,
																																				CompoundEventsIDs.USB_MachineName| (uint)DeviceMachineNameEventsIDs.EncryptDevice,    
																																				CompoundEventsIDs.USB_MachineName| (uint)DeviceMachineNameEventsIDs.FileToDeviceMachineName,
																																				CompoundEventsIDs.USB_MachineName| (uint)DeviceMachineNameEventsIDs.RenameFileOnDeviceMachineName,
																																				CompoundEventsIDs.USB_MachineName| (uint)DeviceMachineNameEventsIDs.DeleteFileFromDeviceMachineName
																																			})), 
																						
																																				BinOperators.And)
																						)
																			);
		}

	}
}
