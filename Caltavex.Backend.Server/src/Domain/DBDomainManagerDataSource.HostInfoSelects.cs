/*
 * Builds and runs the host-info queries for computers and mobile devices, each joining its host
 * table with the containers table on containers.PK = host.DN. Computer and mobile selects return
 * the same columns in the same order, so their results can be combined with UNION ALL. Mobile
 * selects fill the computer-only encryption, policy, inspector, discovery and suspension columns
 * with null constants. After Select_ runs a query, each row gets a computed SuspensionStatus and a
 * Domain taken from its LdapPath. The SuspensionResumed column is then dropped from the returned
 * table. GetAllDirectoryObjects_ chains per-type selects chosen by the bits of an object-type
 * filter.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Globalization;
using Caltavex.Utils;
using Caltavex.Utils.DB;

namespace Caltavex.Backend.Server.Domain
{	
	using Domain = Caltavex.Common.Domain;
	public partial class DBDomainManagerDataSource : IDomainManagerDataSource, IDisposable
	{	
		#region Where clauses
		
		/// <summary>
		/// Combines the three state flags into a filter on AuthenticationStatus and the served
		/// predicate from WhereServed_, and returns null when all three are set so callers apply no
		/// state filter. When blocked is set, the parts are joined with OR, so blocked rows are
		/// added to the chosen served state. Otherwise they are joined with AND, so only
		/// non-blocked rows in that state remain. For example, served=true, unserved=false,
		/// blocked=true gives "AuthenticationStatus = 2 OR served". The same flags with
		/// blocked=false give "AuthenticationStatus &lt;&gt; 2 AND served".
		/// </summary>
		private IPredicate GetServedUnservedWhereClause_ (bool served, bool unserved, bool blocked)
		{
			// Selecting all states means all computers
			if (served && unserved && blocked)
				return null;
				
			//Blocked predicate which needs to be part of both states
			IPredicate blockedPredicate = builder_.BinaryPred(BinOperators.Equals,builder_.ColumnName("AuthenticationStatus"),builder_.Value(2));
			// Value 2 of AuthenticationStatus is the one these queries treat as blocked, and the
			// Status column in the selects below uses the same test.
			IPredicate notBlockedPredicate = builder_.BinaryPred(BinOperators.NotEquals,builder_.ColumnName("AuthenticationStatus"),builder_.Value(2));
				
			// The result always starts as one of the two blocked predicates, so the method returns
			// null only in the all-flags case above.
			IPredicate where = null;
				
			// With served and unserved both set, or both clear, only this blocked or non-blocked
			// term is returned. For example, served=true, unserved=true, blocked=false yields just
			// "AuthenticationStatus <> 2".
			if (blocked)
				where = blockedPredicate;
			else
				where = notBlockedPredicate;
				
			// This branch runs only when exactly one served state is wanted, because both-set and
			// both-clear skip the served predicate entirely.
			if ( (!served) || (!unserved))
			{
				// Now add served / unserved / both part of the predicate.
				if (served)
				{
					where = builder_.BinaryPred (blocked ? BinOperators.OR : BinOperators.AND, where, WhereServed_ (true));
				}
				else if (unserved)
				{
					where = builder_.BinaryPred (blocked ? BinOperators.OR : BinOperators.AND, where, WhereServed_ (false));
				}
			}	
			return where;
		}
	
	
	
		/// <summary>
		/// Mobile-device counterpart of CreateSelectComputersExtendedHostInfo_. The join on
		/// containers.PK = mobiledevices.DN is built inline and ANDed with the optional caller
		/// filter. HardwareType is the constant 1, which marks these rows apart from computer rows
		/// (0) after a union. Columns that only computers have are selected as constants, mostly
		/// null. Because UNION ALL matches columns by position, this list must keep the same count
		/// and order as the computer lists.
		/// </summary>
		private ISelect CreateSelectMobileDevicesExtendedHostInfo_ (IPredicate where, int limit)
		{
			// This join predicate is always present, so a null where still limits rows to devices
			// that have a matching container.
			IPredicate p = builder_.BinaryPred (BinOperators.Equals, builder_.ColumnName (string.Format("{0}.{1}",Tables.containers,"PK")), builder_.ColumnName (string.Format("{0}.{1}",Tables.mobiledevices,"DN")));
			if (where != null)
			{
				p = builder_.BinaryPred (BinOperators.AND, p, where);
			}
			
			ISelect sel = builder_.Select ( 
					new IExpression [] 	{	builder_.ColumnExpression (builder_.Value (1), "HardwareType"),
											builder_.ColumnName (string.Format("{0}.{1}",Tables.mobiledevices,"PK"),"HostPKey"),
											builder_.ColumnExpression (builder_.Value (string.Empty), "ShortName"),
											builder_.ColumnName (string.Format("{0}.{1}",Tables.mobiledevices,"Name"),"HostName"),
											builder_.ColumnExpression (
												builder_.FuncIf (builder_.BinaryPred (BinOperators.Equals,builder_.ColumnName("AuthenticationStatus"),builder_.Value(2)), 
																builder_.Value(2), 
																builder_.ColumnName("Served")), "Status"),
											builder_.ColumnName("SoftwareVersion"),
											builder_.ColumnExpression (builder_.Value (string.Empty), "OSInfo"),
											builder_.ColumnName("UserName"),
											builder_.ColumnName("IPAddresses"),
											builder_.ColumnExpression (builder_.Value (string.Empty), "Domain"),
											builder_.ColumnName (string.Format("{0}.{1}",Tables.containers,"DN"), "LdapPath"),
											builder_.ColumnExpression (builder_.Value (null), "Encryption"),
											builder_.ColumnExpression (builder_.Value (null), "EncryptionStartedOn"),
											builder_.ColumnExpression (builder_.Value (null), "EncryptionCompletedOn"),
											builder_.ColumnExpression (builder_.Value (null), "EffectivePolicyName"),
											builder_.ColumnExpression (builder_.Value (null), "EffectivePolicyType"),
											builder_.ColumnExpression (builder_.Value (null), "EffectivePolicyLastUpdate"),
											builder_.ColumnExpression (builder_.Value (null), "UpdatedMachinePolicyName"),
											builder_.ColumnExpression (builder_.Value (null), "UpdatedMachinePolicyLastUpdate"),
											builder_.ColumnName("LastActivityTime"),
											builder_.ColumnName("LastLogSubmissionTime"),
											builder_.ColumnName("LastTamperingDate"),
											builder_.ColumnName("ContentInspectionStatus"),
											builder_.ColumnExpression(builder_.Value(1), "SuspensionStatus"),
											builder_.ColumnExpression(builder_.Value(null), "SuspensionResumed"),
											builder_.ColumnExpression(builder_.Value(null), "SuspensionStart"),
											builder_.ColumnExpression(builder_.Value(null), "SuspensionDurationInMinutes"),
											builder_.ColumnExpression (builder_.Value (null), "EncryptionProgress"),
											builder_.ColumnExpression (builder_.Value (null), "EncryptorMachinePolicyName"),
											builder_.ColumnExpression (builder_.Value (null), "InspectorEffectivePolicyName"),
											builder_.ColumnExpression (builder_.Value (null), "InspectorEffectivePolicyType"),
											builder_.ColumnExpression (builder_.Value (null), "InspectorLastLogSubmissionTime"),
											builder_.ColumnExpression (builder_.Value (null), "InspectorMachinePolicyName"),
											builder_.ColumnName("SoftwareBuildNumber"),
											builder_.ColumnName("OSName"),
											builder_.ColumnName("OSServicePack"),
											builder_.ColumnName("InstalledComponents"),
											builder_.ColumnExpression(builder_.Value(null), "DiscoveryPolicyName"),
											builder_.ColumnExpression(builder_.Value(null), "DiscoveryStatus"),
											builder_.ColumnExpression(builder_.Value(null), "DiscoveryScanRevision"),
											builder_.ColumnExpression(builder_.Value(null), "DiscoveryDateOfLastScan"),
											builder_.ColumnExpression (builder_.Value (null), "SettingsEffectivePolicyName"),
											builder_.ColumnExpression (builder_.Value (null), "SettingsMachinePolicyName"),
											builder_.ColumnName("AuthenticationStatus"), builder_.ColumnName("EndpointStatus")
											},
					new IFromClause [] 	{builder_.FromClause (Tables.mobiledevices.ToString()), builder_.FromClause (Tables.containers.ToString())}, 
					p, null, null, 
					limit);
			
			// Status is 2 when AuthenticationStatus is 2 and the Served value otherwise.
			// SetSuspensionStatus_ later reads it as a boolean.
			return sel;
		}
	
	
		/// <summary>
		/// Builds the join-plus-status predicate for the given host table and ANDs it with a filter
		/// on that table's Name column. With exactMatch, ConvertToValues_ is applied to the list
		/// first, and only names[0] is compared for equality, so any further entries are ignored.
		/// Without exactMatch, every entry goes into a LIKE predicate from
		/// PredicateUtils.CreateLikeArrayPredicate. The result is meant as the full where for
		/// CreateSelectComputers_ or CreateSelectMobiles_, which add no join of their own.
		/// </summary>
		private IPredicate CreateWhereByName_ (IPredicate whereStatus, Tables table, IList names, bool exactMatch)
		{
			IPredicate where = CreateWhereByDNPK_ (table, whereStatus);
			IPredicate whereByName = null;
			if (exactMatch)
			{	
				ConvertToValues_ (builder_, names);
				whereByName = PredicateUtils.CreateEqualsPredicate (builder_, string.Format ("{0}.{1}", table, "Name"), names[0].ToString());
			}
			else
			{
				whereByName = PredicateUtils.CreateLikeArrayPredicate (builder_, string.Format ("{0}.{1}", table, "Name"), names);
			}
			// CreateWhereByDNPK_ never returns null, so this AND always happens and the name
			// filter is always joined to containers.
			if (where != null)
			{
				whereByName = builder_.BinaryPred (BinOperators.AND, whereByName, where);
			}
			
			return whereByName;
		}
		
		/// <summary>
		/// Same shape as CreateWhereByName_, but matches the table's UserName column instead of
		/// Name. With exactMatch, only the first entry is used, after ConvertToValues_.
		/// </summary>
		private IPredicate CreateWhereByUser_ (IPredicate whereStatus, Tables table, IList names, bool exactMatch)
		{
			IPredicate whereByUser = null;
			if (exactMatch)
			{	
				ConvertToValues_ (builder_, names);
				whereByUser = PredicateUtils.CreateEqualsPredicate (builder_, string.Format ("{0}.{1}", table, "UserName"), names[0].ToString());
			}
			else
			{
				whereByUser = PredicateUtils.CreateLikeArrayPredicate (builder_, string.Format ("{0}.{1}", table, "UserName"), names);
			}
			
			// The join to containers is added here, after the user filter is built. The resulting
			// predicate is the same as in CreateWhereByName_, apart from which column is filtered.
			IPredicate where = CreateWhereByDNPK_ (table, whereStatus);
			if (where != null)
			{
				whereByUser = builder_.BinaryPred (BinOperators.AND, whereByUser, where);
			}
			
			return whereByUser;
		}
		
		/// <summary>
		/// Selects computer rows from computers and containers using the caller's predicate exactly
		/// as given, unlike the extended-info variant. The caller must therefore supply the
		/// containers.PK = computers.DN join, for example via CreateWhereByName_ or
		/// CreateWhereByUser_. Without that join, the two FROM tables would form a cross product.
		/// </summary>
		private ISelect CreateSelectComputers_ (IPredicate whereComputers, int limit)
		{
			ISelect sel = builder_.Select ( 
					new IExpression [] 	{builder_.ColumnExpression (builder_.Value (0), "HardwareType"),
											builder_.ColumnName (string.Format("{0}.{1}",Tables.computers,"PK"),"HostPKey"),
											builder_.ColumnExpression (builder_.Value (string.Empty), "ShortName"),
											builder_.ColumnName (string.Format("{0}.{1}",Tables.computers,"Name"),"HostName"),
											builder_.ColumnExpression(builder_.FuncIf(builder_.BinaryPred(BinOperators.Equals,builder_.ColumnName("AuthenticationStatus"),builder_.Value(2)),
																						builder_.Value(2), builder_.ColumnName("Served")),"Status"),
											builder_.ColumnName("SoftwareVersion"),
											builder_.ColumnExpression (builder_.Value (string.Empty), "OSInfo"),
											builder_.ColumnName("UserName"),
											builder_.ColumnName("IPAddresses"),
											builder_.ColumnExpression (builder_.Value (string.Empty), "Domain"),
											builder_.ColumnName (string.Format("{0}.{1}",Tables.containers,"DN"), "LdapPath"),
											builder_.ColumnName ("EncryptionStatus", "Encryption"),
											builder_.ColumnName("EncryptionStartedOn"),
											builder_.ColumnName("EncryptionCompletedOn"),
											builder_.ColumnName("EffectivePolicyName"),
											builder_.ColumnName("EffectivePolicyType"),
											builder_.ColumnName("EffectivePolicyLastUpdate"),
											builder_.ColumnName("UpdatedMachinePolicyName"),
											builder_.ColumnName("UpdatedMachinePolicyLastUpdate"),
											builder_.ColumnName("LastActivityTime"),
											builder_.ColumnName("LastLogSubmissionTime"),
											builder_.ColumnName("LastTamperingDate"),
											builder_.ColumnName("ContentInspectionStatus"),
											builder_.ColumnExpression(builder_.Value(1), "SuspensionStatus"),
											builder_.ColumnName("SuspensionResumed"),
											builder_.ColumnName("SuspensionStart"),
											builder_.ColumnName("SuspensionDurationInMinutes"),
											builder_.ColumnName("EncryptionProgress"),
											builder_.ColumnName ("EncryptorMachinePolicyName"),
											builder_.ColumnName("InspectorEffectivePolicyName"),
											builder_.ColumnName("InspectorEffectivePolicyType"),
											builder_.ColumnName("InspectorLastLogSubmissionTime"),
											builder_.ColumnName("InspectorMachinePolicyName"),
											builder_.ColumnName ("SoftwareBuildNumber"),
											builder_.ColumnName("OSName"),
											builder_.ColumnName("OSServicePack"),
											builder_.ColumnName("InstalledComponents"),
											builder_.ColumnName("DiscoveryPolicyName"),
											builder_.ColumnName("DiscoveryStatus"),
											builder_.ColumnName("DiscoveryScanRevision"),
											builder_.ColumnName("DiscoveryDateOfLastScan"),
											builder_.ColumnName ("SettingsEffectivePolicyName"),
											builder_.ColumnName ("SettingsMachinePolicyName"),
											builder_.ColumnName("AuthenticationStatus"), builder_.ColumnName("EndpointStatus")},
											
					new IFromClause [] 	{builder_.FromClause (Tables.computers.ToString()), builder_.FromClause (Tables.containers.ToString())}, 
					whereComputers, null, null, 
					limit);
					
			// The Encryption output column is read from the EncryptionStatus column, and
			// SuspensionStatus is a placeholder 1 so the post-processing step has a column to
			// overwrite.
			return sel;
		}	
		
		/// <summary>
		/// Mobile counterpart of CreateSelectComputers_. It also uses the given predicate
		/// unchanged, so the caller must include the mobiledevices.DN join. Because SuspensionStart
		/// is null here, any row run through SetSuspensionStatus_ ends with SuspensionStatus 1 when
		/// Status is non-zero.
		/// </summary>
		private ISelect CreateSelectMobiles_ (IPredicate whereMobiles, int limit)
		{
			ISelect sel = builder_.Select ( 
					new IExpression [] 	{	builder_.ColumnExpression (builder_.Value (1), "HardwareType"),
											builder_.ColumnName (string.Format("{0}.{1}",Tables.mobiledevices,"PK"),"HostPKey"),
											builder_.ColumnExpression (builder_.Value (string.Empty), "ShortName"),
											builder_.ColumnName (string.Format("{0}.{1}",Tables.mobiledevices,"Name"),"HostName"),
											builder_.ColumnExpression (
												builder_.FuncIf (builder_.BinaryPred (BinOperators.Equals,builder_.ColumnName("AuthenticationStatus"),builder_.Value(2)), 
																builder_.Value(2), 
																builder_.ColumnName("Served")),"Status"),
											builder_.ColumnName("SoftwareVersion"),
											builder_.ColumnExpression (builder_.Value (string.Empty), "OSInfo"),
											builder_.ColumnName("UserName"),
											builder_.ColumnName("IPAddresses"),
											builder_.ColumnExpression (builder_.Value (string.Empty), "Domain"),
											builder_.ColumnName (string.Format("{0}.{1}",Tables.containers,"DN"), "LdapPath"),
											//encryption columns that are valid only for computers
											builder_.ColumnExpression (builder_.Value (null), "Encryption"),
											builder_.ColumnExpression (builder_.Value (null), "EncryptionStartedOn"),
											builder_.ColumnExpression (builder_.Value (null), "EncryptionCompletedOn"),
											builder_.ColumnExpression (builder_.Value (null), "EffectivePolicyName"),
											builder_.ColumnExpression (builder_.Value (null), "EffectivePolicyType"),
											builder_.ColumnExpression (builder_.Value (null), "EffectivePolicyLastUpdate"),
											builder_.ColumnExpression (builder_.Value (null), "UpdatedMachinePolicyName"),
											builder_.ColumnExpression (builder_.Value (null), "UpdatedMachinePolicyLastUpdate"),
											builder_.ColumnName("LastActivityTime"),
											builder_.ColumnName("LastLogSubmissionTime"),
											builder_.ColumnName("LastTamperingDate"),
											builder_.ColumnName("ContentInspectionStatus"),
											builder_.ColumnExpression(builder_.Value(1), "SuspensionStatus"),
											builder_.ColumnExpression(builder_.Value(null), "SuspensionResumed"),
											builder_.ColumnExpression(builder_.Value(null), "SuspensionStart"),
											builder_.ColumnExpression(builder_.Value(null), "SuspensionDurationInMinutes"),
											//encryption column
											builder_.ColumnExpression (builder_.Value (null), "EncryptionProgress"),
											builder_.ColumnExpression (builder_.Value (null), "EncryptorMachinePolicyName"),
											builder_.ColumnExpression (builder_.Value (null), "InspectorEffectivePolicyName"),
											builder_.ColumnExpression (builder_.Value (null), "InspectorEffectivePolicyType"),
											builder_.ColumnExpression (builder_.Value (null), "InspectorLastLogSubmissionTime"),
											builder_.ColumnExpression (builder_.Value (null), "InspectorMachinePolicyName"),
											builder_.ColumnName("SoftwareBuildNumber"),
											builder_.ColumnName("OSName"),
											builder_.ColumnName("OSServicePack"),
											builder_.ColumnName("InstalledComponents"),
											builder_.ColumnExpression(builder_.Value(null), "DiscoveryPolicyName"),
											builder_.ColumnExpression(builder_.Value(null), "DiscoveryStatus"),
											builder_.ColumnExpression(builder_.Value(null), "DiscoveryScanRevision"),
											builder_.ColumnExpression(builder_.Value(null), "DiscoveryDateOfLastScan"),
											builder_.ColumnExpression (builder_.Value (null), "SettingsEffectivePolicyName"),
											builder_.ColumnExpression (builder_.Value (null), "SettingsMachinePolicyName"),
											builder_.ColumnName("AuthenticationStatus"), builder_.ColumnName("EndpointStatus")
											},
					new IFromClause [] 	{builder_.FromClause (Tables.mobiledevices.ToString()), builder_.FromClause (Tables.containers.ToString())}, 
					whereMobiles, null, null, 
					limit);
			
			// Column order mirrors CreateSelectComputers_ one for one, which lets the two results
			// be unioned or read by the same code.
			return sel;	
		}
		
		/// <summary>
		/// Returns the containers.PK = table.DN join, ANDed with whereStatus when one is given. The
		/// result is never null, so callers can always AND onto it.
		/// </summary>
		private IPredicate CreateWhereByDNPK_ (Tables table, IPredicate whereStatus)
		{
			IPredicate p = builder_.BinaryPred (BinOperators.Equals, builder_.ColumnName (string.Format("{0}.{1}",Tables.containers,"PK")), builder_.ColumnName (string.Format("{0}.{1}",table,"DN")));
			if (whereStatus != null)
			{
				p = builder_.BinaryPred (BinOperators.AND, p, whereStatus);
			}
			return p;
		}
		
		/// <summary>
		/// Extended host info for computers. It joins to containers through CreateWhereByDNPK_, so
		/// whereStatus may be null, as GetServedUnservedWhereClause_ returns for all states. Every
		/// host column is read from the tables, except the empty-string ShortName, OSInfo and
		/// Domain, the placeholder SuspensionStatus, and the constant HardwareType 0.
		/// </summary>
		private ISelect CreateSelectComputersExtendedHostInfo_ (IPredicate whereStatus, int limit)
		{
			IPredicate p = CreateWhereByDNPK_ (Tables.computers, whereStatus);
			
			ISelect sel = builder_.Select ( 
					new IExpression [] 	{	builder_.ColumnExpression(builder_.Value(0), "HardwareType"),
											builder_.ColumnName(string.Format("{0}.{1}",Tables.computers,"PK"),"HostPKey"),
											builder_.ColumnExpression(builder_.Value(string.Empty), "ShortName"),
											builder_.ColumnName(string.Format("{0}.{1}",Tables.computers,"Name"),"HostName"),
											builder_.ColumnExpression(builder_.FuncIf(builder_.BinaryPred(BinOperators.Equals,builder_.ColumnName("AuthenticationStatus"),builder_.Value(2)),
																						builder_.Value(2), builder_.ColumnName("Served")),"Status"),
											builder_.ColumnName("SoftwareVersion"),
											builder_.ColumnExpression(builder_.Value(string.Empty), "OSInfo"),
											builder_.ColumnName("UserName"),
											builder_.ColumnName("IPAddresses"),
											builder_.ColumnExpression(builder_.Value(string.Empty), "Domain"),
											builder_.ColumnName(string.Format("{0}.{1}",Tables.containers,"DN"), "LdapPath"),
											builder_.ColumnName ("EncryptionStatus", "Encryption"),
											builder_.ColumnName("EncryptionStartedOn"),
											builder_.ColumnName("EncryptionCompletedOn"),
											builder_.ColumnName("EffectivePolicyName"),
											builder_.ColumnName("EffectivePolicyType"),
											builder_.ColumnName("EffectivePolicyLastUpdate"),
											builder_.ColumnName("UpdatedMachinePolicyName"),
											builder_.ColumnName("UpdatedMachinePolicyLastUpdate"),
											builder_.ColumnName("LastActivityTime"),
											builder_.ColumnName("LastLogSubmissionTime"),
											builder_.ColumnName("LastTamperingDate"),
											builder_.ColumnName("ContentInspectionStatus"),
											builder_.ColumnExpression(builder_.Value(1), "SuspensionStatus"),
											builder_.ColumnName("SuspensionResumed"),
											builder_.ColumnName("SuspensionStart"),
											builder_.ColumnName("SuspensionDurationInMinutes"),
											builder_.ColumnName("EncryptionProgress"),
											builder_.ColumnName("EncryptorMachinePolicyName"),
											builder_.ColumnName("InspectorEffectivePolicyName"),
											builder_.ColumnName("InspectorEffectivePolicyType"),
											builder_.ColumnName("InspectorLastLogSubmissionTime"),
											builder_.ColumnName("InspectorMachinePolicyName"),
											builder_.ColumnName("SoftwareBuildNumber"),
											builder_.ColumnName("OSName"),
											builder_.ColumnName("OSServicePack"),
											builder_.ColumnName("InstalledComponents"),
											builder_.ColumnName("DiscoveryPolicyName"),
											builder_.ColumnName("DiscoveryStatus"),
											builder_.ColumnName("DiscoveryScanRevision"),
											builder_.ColumnName("DiscoveryDateOfLastScan"),
											builder_.ColumnName ("SettingsEffectivePolicyName"),
											builder_.ColumnName ("SettingsMachinePolicyName"),
											builder_.ColumnName("AuthenticationStatus"), builder_.ColumnName("EndpointStatus")
											},
											
					new IFromClause [] 	{builder_.FromClause (Tables.computers.ToString()), builder_.FromClause (Tables.containers.ToString())}, 
					p, null, null, 
					limit);
			// Domain is selected as an empty string here and filled in per row by SetDomain_ after
			// the query runs.
			return sel;
		}	
		
		/// <summary>
		/// Unions the computer and mobile extended selects, passing the same filter and the same
		/// limit to each branch. It then post-processes every row. SuspensionResumed is removed
		/// only after the loop, because SetSuspensionStatus_ reads it.
		/// </summary>
		private DataTable SelectAllExtendedHostInfo_ (IPredicate where, int limit)
		{
			ISelect sel = builder_.UnionAll (CreateSelectComputersExtendedHostInfo_ (where, limit), CreateSelectMobileDevicesExtendedHostInfo_ (where, limit));
			// The builder used here is UNION ALL, so no rows are deduplicated. A computer row and
			// a mobile row are told apart by HardwareType.
			DataTable result = Select_ (sel);
			foreach (DataRow row in result.Rows)
			{
				SetSuspensionStatus_ (row);
				SetDomain_ (row);
			}
			//Remove not public column
			result.Columns.Remove("SuspensionResumed");
			return result;
		}
		/// <summary>
		/// Computer-only version of SelectAllExtendedHostInfo_, with the same per-row steps and the
		/// same removal of SuspensionResumed afterwards.
		/// </summary>
		private DataTable SelectComputersExtendedHostInfo_ (IPredicate where, int limit)
		{
			ISelect sel = CreateSelectComputersExtendedHostInfo_ (where, limit);
			DataTable result = Select_ (sel);
			foreach (DataRow row in result.Rows)
			{
				SetSuspensionStatus_ (row);
				SetDomain_ (row);
			}
			//Remove not public column
			result.Columns.Remove("SuspensionResumed");
			return result;
		}
		/// <summary>
		/// Mobile-only version. SuspensionResumed is a null constant here, but it is still present
		/// and is removed in the same way.
		/// </summary>
		private DataTable SelectMobileDeviceExtendedHostInfo_ (IPredicate where, int limit)
		{
			ISelect sel = CreateSelectMobileDevicesExtendedHostInfo_ (where, limit);
			DataTable result = Select_ (sel);
			foreach (DataRow row in result.Rows)
			{
				SetSuspensionStatus_ (row);
				SetDomain_ (row);
			}
			//Remove not public column
			result.Columns.Remove("SuspensionResumed");
			return result;
		}
				
		/// <summary>
		/// Replaces the placeholder SuspensionStatus with a computed value: DBNull when Status is
		/// zero, 0 while a suspension is still running, and 1 otherwise. Status 2 (blocked)
		/// converts to true, so blocked hosts still get a computed status.
		/// </summary>
		private void SetSuspensionStatus_ (DataRow row)
		{
			//no point checking further if machine is disabled, and there is no suspension status to calculate
			if(!Convert.ToBoolean(row["Status"]))
			{
				// Convert.ToBoolean turns 0 into false, so only hosts whose Status is 0 reach this
				// branch.
				row["SuspensionStatus"] = DBNull.Value;
				return;
			}
			
			//suspension was not issued on machine 
			//OR that suspension was already resumed 
			//then it is not suspended
			if (row.IsNull("SuspensionStart") | (!row.IsNull("SuspensionResumed")))
			{
				// The single | evaluates both IsNull checks. Either a missing start or a recorded
				// resume counts as not suspended.
				row["SuspensionStatus"] = 1;
			}
			else //must check validity of suspension issued
			{
				// Both values are non-null on this path only if the stored row pairs a start with
				// a duration. SuspensionStart is compared against DateTime.UtcNow, so it is
				// treated as a UTC time.
				DateTime suspensionStart = Convert.ToDateTime(row["SuspensionStart"]);
				int suspensionDurationInMin = Convert.ToInt32(row["SuspensionDurationInMinutes"], CultureInfo.InvariantCulture);
				//time has not passed yet, machine is still suspended
				if(suspensionStart.AddMinutes(suspensionDurationInMin) > DateTime.UtcNow)
				{
					// For example, a start of 10:00 with a duration of 30 ends at 10:30. At 10:15
					// UTC this gives 0, and at 10:45 UTC it gives 1.
					row["SuspensionStatus"] = 0;
				}
				else//time has expired machine is not suspended
				{
					row["SuspensionStatus"] = 1;
				}
			}
		}
		
		/// <summary>
		/// Fills the Domain column from the row's LdapPath using LdapUtils.ExtractDomainName. The
		/// as cast yields null rather than throwing when LdapPath is DBNull.
		/// </summary>
		private void SetDomain_ (DataRow row)
		{
			//set corresponding domain
			string ldapPath = row["LdapPath"] as string;
			row["Domain"] = LdapUtils.ExtractDomainName (ldapPath);
		}
		
		/// <summary>
		/// Each object type whose bit is set in filter adds its select. Each Add*Select_ helper
		/// receives the select built so far and returns the one to use next, so types are chained
		/// in the order computers, users, groups, containers. The container helper gets only the
		/// OU, Domain and Organization bits of the filter, so it can tell which container kinds
		/// were asked for.
		/// </summary>
		private DataTable GetAllDirectoryObjects_ (IList values, bool exactMatch, WhereByListBuilder_ builder, Domain.DirectoryObject.ObjectType filter, uint[] dnPks, int limit)		
		{
			ISelect select = null;
			if ((filter & Domain.DirectoryObject.ObjectType.Computer) != 0)
			{
				select = AddComputersSelect_ (values, exactMatch, builder, select, dnPks, limit);
			}
			if ((filter & Domain.DirectoryObject.ObjectType.User) != 0)
			{
				select = AddUsersSelect_ (values, exactMatch, builder, select, dnPks, limit);
			}						
			if ((filter & Domain.DirectoryObject.ObjectType.Group) != 0)
			{
				select = AddGroupsSelect_ (values, exactMatch, builder, select, dnPks, limit);
			}
			if ((filter & (Domain.DirectoryObject.ObjectType.OU | Domain.DirectoryObject.ObjectType.Domain | Domain.DirectoryObject.ObjectType.Organization)) != 0)
			{
				select = AddContainerSelect_ (values, exactMatch, builder, (filter & (Domain.DirectoryObject.ObjectType.OU | Domain.DirectoryObject.ObjectType.Domain | Domain.DirectoryObject.ObjectType.Organization)), select, dnPks, limit);
			}
			// A single Select_ call runs the combined statement, so one DataTable holds every
			// requested type.
			return Select_ (select);
		}
		#endregion
	}
}
