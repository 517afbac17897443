/*
 * Runs as a scheduled license check. It first deletes license-usage rows whose SeatId has no
 * match, then goes through every application feature and submits a server event for each licensed
 * feature that has reached its seat limit, has expired, or expires within 30 days. Init takes the
 * tracer, local service utilizer and domain data source from the shared config dictionary, using
 * keys named by init-element attributes, and must run before Execute. Event texts are localized
 * strings taken from the assembly's Strings resource.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Xml;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Backend.Server.Domain;
using Caltavex.Utils.DB;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex
{
	public class LicenseChecker : IInitializableScheduledTask
	{
		private Tracer tracer_;
		private ILocalServiceUtilizer localServiceUtilizer_;
		private IDomainManagerDataSource domainDataSource_;
		private string name_;

		public string Name
		{
			get { return name_; }
		}

		#region IScheduledTask Members

		public void Execute(bool scheduled, object oldState, out object newState)
		{
			newState = oldState;

			ILicensingInfo licensingInfo = localServiceUtilizer_.LicensingInfo;
			// The resource base name is the executing assembly's name plus ".Strings", so an
			// assembly named Foo loads Foo.Strings.
			ResourceManager resourceManager = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");

			tracer_.Info("Reclaiming unused seats");
			// This method logs and swallows its own exceptions, so a failed cleanup does not stop
			// the license checks that follow.
			ReclaimUnusedSeats_();

			tracer_.Info("Checking license: {0}", licensingInfo.ToString());
			foreach (ApplicationFeatures applicationFeature in ApplicationFeaturesFactory.GetAllFeatures())
			{
				string featureName = applicationFeature.ToString();
				// Features the license does not support are skipped entirely, including the expiry
				// checks.
				if (licensingInfo.IsFeatureSupported(featureName))
				{
					// seats check
					if (licensingInfo.IsFeatureWithSeats(featureName))
					{
						uint usedSeats = (uint)domainDataSource_.GetServedClientsCount(applicationFeature);
						int maxSeats = licensingInfo.GetFeatureSeatsCount(featureName);
						// A limit of 0 means unlimited seats. The limit counts as reached when
						// usage equals it, so 10 used of 10 already raises the event.
						if (maxSeats != 0 && usedSeats >= maxSeats) // if 0 then there are no seat limitations
						{
							tracer_.Warning("Active seats limit has been reached for {0} ({1} >= {2})", featureName, usedSeats, maxSeats);
							// The localized text is filled with the feature name and the used seat
							// count.
							string eventDescription = LocalizationUtils.GetString(resourceManager, ResourceKeys.LICENSE_VIOLATION_GRACE_EXCEEDED, featureName, usedSeats);
							localServiceUtilizer_.SubmitServerEvent(Event.Scopes.Server, Event.Ids.LicensingInfo, eventDescription);
						}
					}

					bool isFeaturePermanent = licensingInfo.IsFeaturePermanent(featureName);
					// Only a negative day count means expired, so a feature with 0 days left is
					// still treated as active.
					bool hasLicenseExpired = licensingInfo.GetFeatureDaysLeft(featureName) < 0;
					int featureDaysLeft = licensingInfo.GetFeatureDaysLeft(featureName);
					// expired license check
					if (!isFeaturePermanent)
					{
						// For example, -1 days left produces the expired event, any value from 0
						// to 30 produces the almost-expired event with that day count, and 31
						// produces nothing.
						if (hasLicenseExpired)
						{
							tracer_.Warning("License has expired for " + featureName);
							string eventDescription = LocalizationUtils.GetString(resourceManager, ResourceKeys.LICENSE_VIOLATION_EXPIRED, featureName);
							localServiceUtilizer_.SubmitServerEvent(Event.Scopes.Server, Event.Ids.LicensingInfo, eventDescription);
						}
						else if (featureDaysLeft <= 30) // Almost expired license check - 1 month prior
						{
							tracer_.Warning("License is about to expire for " + featureName);
							string eventDescription = LocalizationUtils.GetString(resourceManager, ResourceKeys.LICENSE_VIOLATION_ALMOST_EXPIRED, featureName, featureDaysLeft);
							localServiceUtilizer_.SubmitServerEvent(Event.Scopes.Server, Event.Ids.LicensingInfo, eventDescription);
						}
					}
				}
			}
		}

		#endregion

		private abstract class ResourceKeys
		{
			public const string LICENSE_VIOLATION_GRACE_EXCEEDED = "LICENSE_VIOLATION_GRACE_EXCEEDED";
			public const string LICENSE_VIOLATION_GRACE = "LICENSE_VIOLATION_GRACE";
			public const string LICENSE_VIOLATION_ALMOST_EXPIRED = "LICENSE_VIOLATION_ALMOST_EXPIRED";
			public const string LICENSE_VIOLATION_EXPIRED = "LICENSE_VIOLATION_EXPIRED";
		}
		#region IScheduledTask Members

		/// <summary>
		/// A missing key or a value of the wrong type makes the indexer or the cast throw here, so
		/// configuration errors surface at startup.
		/// </summary>
		public void Init(
			string friendlyName, 
			XmlElement initElement, 
			IDictionary<string, object> config)
		{
			name_ = friendlyName;
			string tracerPath = XmlUtils.GetAttributeValue(initElement, ConfigItems.TracerKey, true);
			string localServiceUtilizerChainPath = XmlUtils.GetAttributeValue(initElement, ConfigItems.LocalServicreUtilizerKey, true);
			string domainDataSourceChainPath = XmlUtils.GetAttributeValue(initElement, ConfigItems.DomainDataSourceKey, true);

			tracer_ = (Tracer)config[tracerPath];
			localServiceUtilizer_ = (ILocalServiceUtilizer)config[localServiceUtilizerChainPath];
			domainDataSource_ = (IDomainManagerDataSource)config[domainDataSourceChainPath];
		}

		#endregion

		/// <summary>
		/// These are attribute names on the init element; the values of those attributes are keys
		/// into the config dictionary.
		/// </summary>
		public abstract class ConfigItems
		{
			public const string TracerKey = "tracerKey";
			public const string LocalServicreUtilizerKey = "localServiceUtilizerKey";
			public const string DomainDataSourceKey = "domainDataSourceKey";
		}

		/// <summary>
		/// Builds and runs DELETE FROM licenseusage WHERE SeatId NOT IN (SELECT ClientId FROM
		/// Seat). Any exception is traced as an error and not rethrown.
		/// </summary>
		private void ReclaimUnusedSeats_()
		{
			try 
			{
				// The using block disposes the unwrapped DB manager after the delete, even when
				// the delete throws.
				using (DBManager dbManager = (DBManager)ServerConfigurationUtils.GetDBManager(tracer_).Unwrap())
				{
					IQueryBuilder queryBuilder = dbManager.QueryBuilder;
					ISelect innerSelectStatement =
						queryBuilder.Select(
							new[]
						{
							queryBuilder.ColumnName("ClientId")
						},
							new[]
						{
							queryBuilder.FromClause(Tables.Seat.ToString())
						},
							null,
							null,
							null);

					IBinaryPred binaryPredicate =
						queryBuilder.BinaryPred(
							BinOperators.NotIn,
							queryBuilder.ColumnName("SeatId"),
							innerSelectStatement);

					IDeleteWhere deleteStatement =
						queryBuilder.DeleteWhere("licenseusage", binaryPredicate);

					// The return value is the number of deleted rows; it is only used for the
					// trace message.
					int rowsAffected = dbManager.Delete(deleteStatement);
					if (rowsAffected > 0)
					{
						tracer_.Info("Reclaimed {0} unused seats", rowsAffected);
					}
					else
					{
						tracer_.Info("No unused seats found", rowsAffected);
					}
				}
			}
			catch (Exception ex)
			{
				tracer_.Error(ex, "Failed reclaiming unused seats.");
			}
		}
	}
}
