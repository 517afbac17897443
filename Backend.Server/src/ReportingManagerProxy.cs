/*
 * Wraps an inner IReportingManager and puts checks in front of every forwarded call. The checks
 * are: the Reporting license feature, the report's licensed features, the access rights tied to
 * its generator, and compartmentalization. Compartmentalization means the container list in a
 * report filter must fall within the principal's allowed containers. Calls on a stored report lock
 * it through the inner manager, run the checks with that lock context, then release it in a
 * finally block; the one-argument validators take and release their own lock. Failures surface as
 * SOperationAbortedException, and other exceptions are wrapped into it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Trace;
using Caltavex.Utils;
using Caltavex.Common;
using Caltavex.Common.Login;
using Caltavex.Common.Reporting;

using Caltavex.Backend.Console.Reporting;

namespace Caltavex
{
	/// <summary>
	/// This object manages provention report generation and running.
	/// </summary>
	public class ReportingManagerProxy : CAOBase, IReportingManager
	{
		/// <summary>
		/// Lock timeout passed to every LockReport call this proxy makes.
		/// </summary>
		const int timeout = 600;
		/// <summary>
		/// Used to join allowed container ids when filling an empty filter and to split a
		/// generator's licensed-features list; access-rights lists are split on a literal comma
		/// instead.
		/// </summary>
		const char separator = ',';

		Tracer tracer_;
		PrivilegedPrincipal principal_;
		/// <summary>
		/// Inner manager that does the real work; this proxy only adds checks around its calls and
		/// uses its LockReport, ReleaseReport and GetReport internally.
		/// </summary>
		IReportingManager reportingManager_;
		ILocalServiceUtilizer localServiceUtilizer_;
		ILicensingInfo licensingInfo_;

		/// <summary>
		/// licensingInfo is stored as given and can later be replaced through the LicensingInfo
		/// setter; every check reads the value current at call time.
		/// </summary>
		public ReportingManagerProxy(Tracer tracer,PrivilegedPrincipal principal,IReportingManager reportingManager,KeepAliveSponsor keepAliveSponsor,ILocalServiceUtilizer localServiceUtilizer,ILicensingInfo licensingInfo)
			: base(keepAliveSponsor)
		{
			if(tracer == null)
				throw new ArgumentNullException("tracer");
			if(principal == null)
				throw new ArgumentNullException("principal");
			if(reportingManager == null)
				throw new ArgumentNullException("reportingManager");
			if(localServiceUtilizer == null)
				throw new ArgumentNullException("localServiceUtilizer");
			tracer_ = tracer;
			principal_ = principal;
			reportingManager_ = reportingManager;
			localServiceUtilizer_ = localServiceUtilizer;
			this.licensingInfo_= licensingInfo;
		}

		/// <summary>
		/// The checks read principal_ when they run, so setting a new principal changes which
		/// containers and rights later calls are judged against.
		/// </summary>
		public PrivilegedPrincipal Principal
		{
			get
			{
				return principal_;
			}
			set
			{
				principal_ = value;
			}
		}
		public ILicensingInfo LicensingInfo
		{
			set
			{
				this.licensingInfo_ = value;
			}
		}

		#region IReportingManager Members

		/// <summary>
		/// Reports that fail either check are dropped without an error, and the reports that remain
		/// keep the order the inner manager returned.
		/// </summary>
		public ProtectorReport[] GetAllReports()
		{
			validateLicensing_();
			//Get all reports' info from DB
			ProtectorReport[] allReports = reportingManager_.GetAllReports();

			//Validate each report for compartmentalization and license
			IList validatedReportsList = new ArrayList(allReports.Length);
			string filter = null;
			ReportSchedule sched=null;
			foreach(ProtectorReport rep in allReports)
			{
				//Only add the report if both the compartment and license checks pass.
				filter = rep.Filter;
				// fillEmptyList is false, so a filter with an empty containers node passes without
				// being rewritten. Each license check locks and releases that report on its own.
				if (validateFilter_(ref filter, false) && validateLicensedFeaturesReport_(rep.ID))
				{
					try //Report may not be schedualed.
					{
						sched =reportingManager_.GetReportSchedule(rep.ID);
						// Writes the schedule text onto the report object returned by the inner
						// manager; a null schedule or an aborted lookup leaves an empty string.
						rep.Schedule = sched==null?string.Empty:sched.ToString();
					}
					catch (SOperationAbortedException)
					{
						rep.Schedule = string.Empty;
					}
					validatedReportsList.Add(rep);
				}
			}
			ProtectorReport[] validatedReports = new ProtectorReport[validatedReportsList.Count];
			validatedReportsList.CopyTo(validatedReports, 0);
			return validatedReports;
		}

		/// <summary>
		/// Checks run in a fixed order: Reporting license, licensed features of reportId (a null id
		/// passes), generator access rights, then the filter.
		/// </summary>
		public byte[] GenerateReport(string generatorId, string instanceId, string filter, string description, object reportId, out string dirPath)
		{
			dirPath = string.Empty;
			validateLicensing_();

			//NOTE: Software inspectors bypass the compartmentalization, since it prevents them from running some reports.
			bool compartmentalization = true;
			if(!validateLicensedFeaturesReport_(reportId))
			{
				tracer_.Error("Report publishing was canceled due to licensed features violation"); 
				throw new SOperationAbortedException(Errors.E_CAPABILITY_UPGRADE);
			}
			// The compartmentalization flag comes from the generator; when it is false the filter
			// is forwarded untouched.
			string acl = reportingManager_.GetReportAccessRights(generatorId, out compartmentalization);
			validateAccessRights_(acl);

			// With fillEmptyList true, an empty containers node is filled with the principal's
			// allowed containers, and the inner GenerateReport receives that rewritten filter.
			if (!compartmentalization || validateFilter_(ref filter, true))
			{
				return reportingManager_.GenerateReport(generatorId, instanceId, filter, description, reportId, out dirPath);
			}
			else
			{
				tracer_.Error("Generation was canceled due to compartmentalization violation"); 
				throw new SOperationAbortedException(Errors.E_COMPARTMENTALIZATION_VIOLATION);
			}
		}

		/// <summary>
		/// The compartment check and the license check each lock and release the report separately,
		/// before the schedule is handed to the local service utilizer to run.
		/// </summary>
		public void PublishReport(ReportSchedule schedule)
		{
			validateLicensing_();
			if (schedule.ReportId == null) 
				throw new ArgumentNullException("schedule.ReportId");

			if (!validateReport_(schedule.ReportId))
			{
				tracer_.Error("Report publishing was canceled due to compartmentalization violation"); 
				throw new SOperationAbortedException(Errors.E_COMPARTMENTALIZATION_VIOLATION);
			}
			if (!validateLicensedFeaturesReport_(schedule.ReportId))
			{
				tracer_.Error("Report publishing was canceled due to licensed features violation"); 
				throw new SOperationAbortedException(Errors.E_CAPABILITY_UPGRADE);
			}

			this.localServiceUtilizer_.RunScheduledReport(schedule);

		}

		/// <summary>
		/// Deletes all intermediate report data
		/// </summary>
		/// <param name="instanceId">Id of report to dispose</param>
		public void DisposeReport(string instanceId)
		{
			validateLicensing_();
			reportingManager_.DisposeReport(instanceId);
		}

		public void CancelReport(string instanceId)
		{
			validateLicensing_();
			reportingManager_.CancelReport(instanceId);
		}

		public ReportSchedule GetReportSchedule(object reportId)
		{
			validateLicensing_();
			if(reportId == null)
			{
				// This means that no ReportSchedule was set.
				return null;
			}
			if (!validateReport_(reportId))
				throw new SOperationAbortedException(Errors.E_COMPARTMENTALIZATION_VIOLATION);

			if (!validateLicensedFeaturesReport_(reportId))
				throw new SOperationAbortedException(Errors.E_CAPABILITY_UPGRADE);				

			return reportingManager_.GetReportSchedule(reportId);
		}

		/// <summary>
		/// The schedule itself is passed to the inner manager without inspection; only the report
		/// it belongs to is checked.
		/// </summary>
		public void SetReportSchedule(object reportId, ReportSchedule schedule)
		{
			validateLicensing_();
			if(reportId == null)
			{
				throw new SOperationAbortedException(Errors.E_INVALID_ARGS, "input report id is a null argument. only saved reports may be scheduled.");
			}
			if (!validateReport_(reportId))
				throw new SOperationAbortedException(Errors.E_COMPARTMENTALIZATION_VIOLATION);
			
			if (!validateLicensedFeaturesReport_(reportId))
				throw new SOperationAbortedException(Errors.E_CAPABILITY_UPGRADE);

			reportingManager_.SetReportSchedule(reportId, schedule);
		}

		/// <summary>
		/// Exports report with specified id to output with specified format
		/// </summary>
		/// <param name="instanceId">Id of report to export</param>
		/// <param name="format">Output format</param>
		/// <param name="path">Path to export report to</param>
		/// <returns>Exported report</returns>
		public byte[] ExportReport(string instanceId, ReportExportFormats format, string path)
		{
			validateLicensing_();
			
			return reportingManager_.ExportReport(instanceId, format, path);
		}

		/// <summary>
		/// Save the given report in the database. Generate new instance ID's for the retained content.
		/// </summary>
		/// <param name="report">Report object with all filter, parameters etc.</param>
		/// <param name="forceExisting">Overwrite if exists</param>
		/// <param name="forceScheduled">Overwrite if report is scheduled</param>
		/// <returns></returns>
		public ProtectorReport SaveReport(ProtectorReport report, bool forceExisting, bool forceScheduled, object context)
		{
			validateLicensing_();
			if (report == null)
				throw new SOperationAbortedException(Errors.E_INVALID_ARGS, "input report is null argument");

			//Validate Compartmentalization of report to be saved
			bool compartmentalization = true;
			// Access rights and the filter are checked on a local copy here; report.Filter itself
			// is not rewritten.
			string acl = reportingManager_.GetReportAccessRights(report.GeneratorId, out compartmentalization);
			validateAccessRights_(acl);
			if (compartmentalization)
			{
				string filter = report.Filter;
				if (!validateFilter_(ref filter, true))
					throw new SOperationAbortedException(Errors.E_COMPARTMENTALIZATION_VIOLATION);
			}

			object lockContext = null;
			ProtectorReport res = null;
			// A report without an ID is saved as a new offline report built from its string form.
			// No lock is taken, so lockContext stays null and the finally below releases nothing.
			if(report.ID == null)
			{ //save as new report, offline mode
				res = ProtectorReport.CreateOfflineReport(report.ToString());
			}
			else
			{ //save as an existing report
				// The lock taken here is held through the checks and the save. The context-taking
				// validators are used so the same report is not locked a second time.
				try 
				{
					//Find if report exists in db.
					lockContext = reportingManager_.LockReport(report.ID, timeout);
					try 
					{
						if (compartmentalization)
						{
							if(!validateReport_(report.ID, lockContext))
								throw new SOperationAbortedException(Errors.E_COMPARTMENTALIZATION_VIOLATION);
						}

						if (!validateLicensedFeaturesReport_(report.ID, lockContext))
							throw new SOperationAbortedException(Errors.E_CAPABILITY_UPGRADE);

						//copy report, but with the db ID, so that it will be updated,instead of inserted.
						res = ProtectorReport.CreateReport(report, report.ID);
					}
					catch(SOperationAbortedException)
					{
						// When a check fails, the lock is released before rethrowing; when the
						// checks pass, it stays held until the finally after SaveReport.
						reportingManager_.ReleaseReport(report.ID, lockContext);
						throw;
					}
					catch(Exception e)
					{
						reportingManager_.ReleaseReport(report.ID, lockContext);
						throw SOperationAbortedException.FromException(e);
					}

				}
				catch(SOperationAbortedException)
				{
					throw;
				}
				catch(Exception e)
				{
					// Failures outside the inner block, such as LockReport itself failing, are
					// wrapped with E_PM.
					throw SOperationAbortedException.FromException(e, Errors.E_PM);
				}
			}
			// Added the last modified user to the report before saving.
			res.LastSavedBy = principal_.Identity.Name;
			// The inner SaveReport receives the same lock context (null for offline reports).
			// forceExisting and forceScheduled are passed through unchanged.
			try
			{
				res = reportingManager_.SaveReport(res, forceExisting, forceScheduled, lockContext);
			}
			finally
			{
				// report.ID is the id that was locked, so this releases the same lock taken above.
				if(lockContext != null) reportingManager_.ReleaseReport(report.ID, lockContext);
			}
			return res;
		}

		/// <summary>
		/// Deletes a report
		/// </summary>
		/// <param name="reportId">The id of the report to delete</param>
		/// <param name="force">Force delete even if report is scheduled</param>
		public void DeleteReport(object reportId, bool force, object context)
		{
			validateLicensing_();

			if (reportId == null)
				throw new ArgumentNullException("reportId");
			
			// LockReport sits outside the try that owns the finally. A failed lock is therefore
			// wrapped with E_PM and never released, while any outcome after a successful lock
			// releases it.
			object lockContext = null;
			try 
			{
				lockContext = reportingManager_.LockReport(reportId, timeout);
				try 
				{
					if (!validateReport_(reportId, lockContext))
						throw new SOperationAbortedException(Errors.E_COMPARTMENTALIZATION_VIOLATION);

					if (!validateLicensedFeaturesReport_(reportId, lockContext))
						throw new SOperationAbortedException(Errors.E_CAPABILITY_UPGRADE);

					try 
					{
						reportingManager_.DeleteReport(reportId, force, lockContext);
					}
					catch(SOperationAbortedException)
					{
						throw;
					}
					catch(Exception e)
					{
						throw SOperationAbortedException.FromException(e);
					}
				}
				catch(SOperationAbortedException)
				{
					throw;
				}
				catch(Exception e)
				{
					throw SOperationAbortedException.FromException(e);
				}
				finally
				{
					reportingManager_.ReleaseReport(reportId, lockContext);
				}
			}
			catch(SOperationAbortedException)
			{
				throw;
			}
			catch(Exception e)
			{
				throw SOperationAbortedException.FromException(e, Errors.E_PM);
			}
		}

		/// <summary>
		/// Renames a report
		/// </summary>
		/// <param name="reportId">report's id to rename</param>
		/// <param name="newName">new name to give the report</param>
		public void RenameReport(object reportId, string newName, bool forceOverwrite, object context)
		{
			validateLicensing_();
			
			if (reportId == null)
				throw new ArgumentNullException("reportId");
			
			object lockContext = null;
			try 
			{
				lockContext = reportingManager_.LockReport(reportId, timeout);
				try 
				{
					if (!validateReport_(reportId, lockContext))
						throw new SOperationAbortedException(Errors.E_COMPARTMENTALIZATION_VIOLATION);

					if (!validateLicensedFeaturesReport_(reportId, lockContext))
						throw new SOperationAbortedException(Errors.E_CAPABILITY_UPGRADE);

					// Checks whether newName already belongs to a stored report.
					object existingReportId = reportingManager_.GetIdByName(newName);
					
					// Validate user is allowed to override the report in the DB
					if (existingReportId != null && existingReportId.ToString() != reportId.ToString())
					{
						// Ids are compared by their string form. When the name belongs to a
						// different report, the user must also pass both checks on that report;
						// each of these checks locks and releases it while this report's lock is
						// still held.
						if (!validateReport_(existingReportId))
							throw new SOperationAbortedException(Errors.E_COMPARTMENTALIZATION_VIOLATION);

						if (!validateLicensedFeaturesReport_(existingReportId))
							throw new SOperationAbortedException(Errors.E_CAPABILITY_UPGRADE);
					}
					try 
					{
						reportingManager_.RenameReport(reportId, newName, forceOverwrite, lockContext);
					}
					catch(SOperationAbortedException)
					{
						throw;
					}
					catch(Exception e)
					{
						throw SOperationAbortedException.FromException(e);
					}
				}
				catch(SOperationAbortedException)
				{
					throw;
				}
				catch(Exception e)
				{
					throw SOperationAbortedException.FromException(e);
				}
				finally
				{
					reportingManager_.ReleaseReport(reportId, lockContext);
				}
			}
			catch(SOperationAbortedException)
			{
				throw;
			}
			catch(Exception e)
			{
				throw SOperationAbortedException.FromException(e, Errors.E_PM);
			}
		}
		
		/// <summary>
		/// Refused to callers of the proxy; the proxy's own locking goes through
		/// reportingManager_.LockReport.
		/// </summary>
		public object LockReport(object reportId, int timeout)
		{
			//for web server use only
			throw new SOperationAbortedException(Errors.E_NOT_IMPLEMENTED, "This function should not be called from outside the server");
		}

		public void ReleaseReport(object reportId, object context)
		{
			//for web server use only
			throw new SOperationAbortedException(Errors.E_NOT_IMPLEMENTED, "This function should not be called from outside the server");
		}

		public ProtectorReport GetReport(object reportId, object context)
		{
			//for web server use only
			throw new SOperationAbortedException(Errors.E_NOT_IMPLEMENTED, "This function should not be called from outside the server");
		}

		/// <summary>
		/// Refused here; the validators call the inner manager's version directly.
		/// </summary>
		public string GetReportAccessRights(string generatorId, out bool compartmentalization)
		{
			throw new SOperationAbortedException(Errors.E_NOT_IMPLEMENTED);
		}

		public string GetReportLicensedFeatures(string generatorId)
		{
			throw new SOperationAbortedException(Errors.E_NOT_IMPLEMENTED);
		}
		public object GetIdByName(string reportName)
		{
			throw new SOperationAbortedException(Errors.E_NOT_IMPLEMENTED);
		}

		public bool IsQueryAssociated(long queryId)
		{
			//only online operation - verification
			validateLicensing_();
			
			return reportingManager_.IsQueryAssociated(queryId);
		}

		public Dictionary<long, List<string>> GetAllQueryAssociations()
		{
			// Unlike the other members, this returns null when the Reporting feature is off
			// instead of throwing, so callers must handle a null dictionary.
			if(!this.licensingInfo_.IsFeatureEnabled(ApplicationFeatures.Reporting.ToString()))
			{
				// no License - no reports - no Association
				return null;
			}
			return this.reportingManager_.GetAllQueryAssociations();
		}

		#endregion

		/// <summary>
		/// The inner manager is disposed before the base CAOBase cleanup.
		/// </summary>
		public override void Dispose()
		{
			reportingManager_.Dispose();
			tracer_.Info("ReportingManagerProxy disposed");
			base.Dispose();
		}

		#region AccessChecks

		/// <summary>
		/// Gate run at the start of the public report calls; without the Reporting feature they
		/// abort with E_CAPABILITY_UPGRADE.
		/// </summary>
		private void validateLicensing_()
		{
			if(!this.licensingInfo_.IsFeatureEnabled(ApplicationFeatures.Reporting.ToString()))
			{
				throw new SOperationAbortedException(Errors.E_CAPABILITY_UPGRADE);
			}
		}

		/// <summary>
		/// Each comma-separated entry is a name with an optional "+right" suffix, parsed
		/// case-insensitively into AccessRights.Rights; an entry without a suffix requires read.
		/// For "alpha+READ,beta," the code checks alpha for read and beta for read, and skips the
		/// empty trailing entry. An unknown right name makes Enum.Parse throw ArgumentException.
		/// </summary>
		private void validateAccessRights_(string accessRights)
		{
			string[] rightsList = accessRights.Split(',');
			foreach (string accessRight in rightsList)
			{
				if (accessRight.Length > 0)
				{
					string name;
					AccessRights.Rights right;
					string[] parsed = accessRight.Split('+');
					if (parsed.Length > 1)
					{
						name = parsed[0];
						right = (AccessRights.Rights)Enum.Parse(typeof(AccessRights.Rights), parsed[1], true);
					}
					else
					{
						name = accessRight;
						right = AccessRights.Rights.read;
					}

					LoginUtils.ValidateAccessRights(tracer_, principal_, name, right, true);
				}
			}
		}

		/// <summary>
		/// Validates that the requested container are within the allowed ones of the currently logged user
		/// In case of an empty list of container in the report, the user can change his own filter to select any container
		/// * The method * is changing the report xml if necessary! *
		/// </summary>
		/// <param name="filterXmlFragment">report's xml</param>
		/// <param name="fillEmptyList">indicates whether an empty container list is filled with the user's allowed containers</param>
		/// <returns>True if report is allowed for compartmentalization settings, false otherwise</returns>
		private bool validateFilter_(ref string filterXmlFragment, bool fillEmptyList)
		{
			//Return true if no allowed containers
			if (principal_.AllowedContainers.Count == 0)
				return  true;

			// The null check comes after the allowed-containers test, so a null filter is accepted
			// for a principal with no container restriction.
			if (filterXmlFragment == null) 
				throw new ArgumentNullException("filterXmlFragment");

			//Get report's allowed containers
			XmlDocument filterXmlDoc = XmlUtils.LoadXml(filterXmlFragment, true);
			XmlElement root = filterXmlDoc.DocumentElement;
			XmlElement commonElement = (XmlElement)XmlUtils.GetNode(root, "common", true);
			if (commonElement == null) 
				throw new SOperationAbortedException(Errors.E_INVALID_ARGS, "_ValidateFilter received filter with no common node");
			XmlNode containersNode = commonElement.SelectSingleNode("containers");
			if (containersNode == null) 
				throw new SOperationAbortedException(Errors.E_INVALID_ARGS, "_ValidateFilter received filter with no containers node");

			// An empty containers node always passes; when fillEmptyList is true it is filled in
			// first.
			if (containersNode.InnerText == string.Empty)
			{
				if(fillEmptyList)
				{
					// The principal's allowed container ids are joined with the separator and
					// written into the empty node. The whole document is then serialized back into
					// the caller's string through the ref parameter.
					string strContainerIds = CompartmentalizationUtils.GetStringFromArray(
						principal_.AllowedContainers.ToArray(), 
						separator);

					containersNode.InnerText = strContainerIds;
					filterXmlFragment = filterXmlDoc.OuterXml;
					return true;
				}
				else
					return true;
			}
			// The container text is converted by ConvertContainersCascade, and IsAllowedContainers
			// then compares it with the principal's allowed containers; that comparison is the
			// method's result.
			string containersIdsWithoutCascade = ReportingContainerUtils.ConvertContainersCascade(containersNode.InnerText);

			return CompartmentalizationUtils.IsAllowedContainers(
				principal_.AllowedContainers, 
				containersIdsWithoutCascade);			
		}

		/// <summary>
		/// Call the internal method after locking the report.
		/// </summary>
		/// <param name="reportId">The report to be validated.</param>
		/// <returns>True - can access the report, false - canoot access the report.</returns>
		private bool validateReport_(object reportId)
		{
			// A null id counts as valid here, whereas the two-argument overload rejects it.
			if (reportId == null)
				return true;
			object objContext = null;
			try 
			{
				objContext = reportingManager_.LockReport(reportId, timeout);
				try 
				{
					return validateReport_(reportId, objContext);
				}
				catch (SOperationAbortedException)
				{
					throw;
				}
				catch (Exception e)
				{
					throw SOperationAbortedException.FromException(e);
				}
				finally
				{
					reportingManager_.ReleaseReport(reportId, objContext);
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.FromException(e);
			}
		}

		/// <summary>
		/// Validates that the given report can be accessed by the currently logged user.
		/// </summary>
		/// <param name="reportId">The report to be validated.</param>
		/// <returns>True - can access the report, false - canoot access the report.</returns>
		private bool validateReport_(object reportId, object context)
		{
			if (reportId == null)
				throw new SOperationAbortedException(Errors.E_INVALID_ARGS, "input report id is a null argument");
			if (context == null)
				throw new SOperationAbortedException(Errors.E_INVALID_ARGS, "input context object is a null argument");

			ProtectorReport report = null;

			try
			{
				// The report is read under the caller's lock context; access-rights failures throw
				// rather than return false.
				report = reportingManager_.GetReport(reportId, context);

				bool compartmentalization = true;
				string acl = reportingManager_.GetReportAccessRights(report.GeneratorId, out compartmentalization);
				validateAccessRights_(acl);


				if (!compartmentalization)
					return true;

				//Get report's allowed containers
				string filter = report.Filter;
				// The rewrite from fillEmptyList touches only the local copy, so the stored report
				// is unchanged and only pass or fail comes back.
				return validateFilter_(ref filter, true);
			}
			catch (SOperationAbortedException e)
			{
				// A missing record passes, so a report not yet stored is not blocked.
				// Access-denied is rethrown as is, and any other aborted error is rewrapped with
				// E_PM.
				if(e.Error == Errors.E_INVALID_RECORD_ID)
					return true; //report was not created yet
				if(e.Error == Errors.E_ACCESS_DENIED)
					throw; //get a more accurate exception
				else
					throw SOperationAbortedException.FromException(e, Errors.E_PM);
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.FromException(e);
			}
		}

		/// <summary>
		/// Call the internal method after locking the report.
		/// </summary>
		/// <param name="reportId">The report to be validated.</param>
		/// <returns>True - can access the report, false - canoot access the report.</returns>
		private bool validateLicensedFeaturesReport_(object reportId)
		{
			if (reportId == null)
				return true;
			object objContext = null;
			try 
			{
				objContext = reportingManager_.LockReport(reportId, timeout);
				try 
				{
					return validateLicensedFeaturesReport_(reportId, objContext);
				}
				catch (SOperationAbortedException)
				{
					throw;
				}
				catch (Exception e)
				{
					throw SOperationAbortedException.FromException(e);
				}
				finally
				{
					reportingManager_.ReleaseReport(reportId, objContext);
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.FromException(e);
			}
		}
		/// <summary>
		/// Validates that the given report can be run with the currently applied license. 
		/// </summary>
		/// <param name="reportId">The report to be validated.</param>
		/// <returns>True - can run the report, false - cannot run the report.</returns>
		private bool validateLicensedFeaturesReport_(object reportId, object context)
		{
			if (reportId == null)
				throw new SOperationAbortedException(Errors.E_INVALID_ARGS, "input report id is a null argument");
			if (context == null)
				throw new SOperationAbortedException(Errors.E_INVALID_ARGS, "input context object is a null argument");

			ProtectorReport report = null;

			try
			{
				// An empty features string means the generator needs no license feature, so the
				// report passes.
				report = reportingManager_.GetReport(reportId, context);

				// Get all license features per report type!
				string reportGeneratorLicenseFeatures = reportingManager_.GetReportLicensedFeatures(report.GeneratorId);
				// Report which has no license features should be considered always accessible.
				if(String.Empty == reportGeneratorLicenseFeatures)
					return true;

				// Example: "A,,B" splits into "A", "" and "B"; the empty entry is skipped and the
				// report passes if A or B is enabled. A string made only of separators has no
				// usable entry and yields false.
				string[] LCIs = reportGeneratorLicenseFeatures.Split(separator); 
	
				// verify if any of the license  features for the report is enabled
				foreach(string LCI in LCIs)
				{
					if ((LCI.Length > 0) && this.licensingInfo_.IsFeatureEnabled(LCI))
						return true;
				}
				return false;
			}
			catch (SOperationAbortedException e)
			{
				// Same error mapping as validateReport_: a missing record passes, access-denied is
				// rethrown and other errors get E_PM.
				if(e.Error == Errors.E_INVALID_RECORD_ID)
					return true; //report was not created yet
				if(e.Error == Errors.E_ACCESS_DENIED)
					throw; //get a more accurate exception
				else
					throw SOperationAbortedException.FromException(e, Errors.E_PM);
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.FromException(e);
			}
		}


		#endregion
	}
}
