/*
 * Builds a PK IN (...) predicate over the objects of one entity type that the stored reports'
 * filters refer to. GetFilter walks every report from the report data source and finds the first
 * common section of its filter XML. It reads the comma-separated ids under that type's key,
 * expands containers through ReportingContainerUtils and parses the ids as integers. The ids are
 * then de-duplicated and each is wrapped as a query value. Returns null when no report names any
 * object of that type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Backend.Console.Reporting;
using Caltavex.Backend.Server.Reporting;
using Caltavex.Backend.Server.Policy;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server.Domain;
using static Caltavex.Common.Domain.DirectoryObject;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Protector.Admin.App.DBMaintenance.Backup.FilterProviders
{
    /// <summary>
	/// Build <c>IPredicate</c> of Reports Associations for the DB Backup
	/// </summary>
	public class ReportsAssociationsFilterProvider : DomainObjectsBaseFilterProvider
    {
        private const string PK_COLUMN_NAME_ = "PK";



        ///////////////////////////////////////////////////////////////////////
        #region PRIVATE

        private IReportDataSource reportsDataSource_;
        /// <summary>
        /// Selects both the XML key read from each report filter and the column set returned by
        /// GetColumnNames.
        /// </summary>
        private ObjectType entityType_;

        #endregion PRIVATE


        ///////////////////////////////////////////////////////////////////////
        #region PUBLIC

        /// <summary>
		/// Ctor
		/// </summary>
		public ReportsAssociationsFilterProvider(IReportDataSource reportsDataSource, ObjectType entityType, IDBManagerFactory dbMgrFactory, IColumnFilterVisitor visitor)
            : base(dbMgrFactory, visitor)
        {
            entityType_ = entityType;
            reportsDataSource_ = reportsDataSource;
        }

        /// <summary>
        /// Gets the filter itself.
        /// </summary>
        /// <returns>The built filter</returns>
        public override IPredicate GetFilter()
        {
            // If any report's filter has no common element, GetObjectIds_ throws and the whole
            // filter build is aborted.
            Caltavex.Common.Reporting.ProtectorReport[] reports = reportsDataSource_.GetAllReports();
            IList ids = new ArrayList();

            foreach (Caltavex.Common.Reporting.ProtectorReport report in reports)
            {
                // Ids from all reports go into one list, so an object named by two reports appears
                // twice until RemoveDuplicates_ runs.
                int[] reportids = GetObjectIds_(report.FilterXml, GetXmlKeyFromType_(entityType_));
                ((ArrayList)ids).AddRange(reportids);
            }

            ids = RemoveDuplicates_(ids);

            ArrayList idsValues = new ArrayList();
            foreach (int i in ids)
            {
                idsValues.Add(builder_.Value(i));
            }
            // When no report names an object, the provider adds no condition rather than an empty
            // IN set.
            if (idsValues.Count == 0)
            {
                return null;
            }

            return builder_.BinaryPred(
                BinOperators.In,
                builder_.ColumnName(PK_COLUMN_NAME_),
                builder_.Set(idsValues));
        }


        /// <summary>
        /// Returns an array of relevant columns names.
        /// </summary>
        /// <returns>An array of columns names</returns>
        public override string[] GetColumnNames()
        {
            return DomainObjectsBaseFilterProvider.ColumnNamesByEntityType_(entityType_);
        }

        #endregion PUBLIC



        ///////////////////////////////////////////////////////////////////////
        #region Private


        private string GetXmlKeyFromType_(ObjectType entityType)
        {
            // Only an exact match with a single value picks a specific key; any other value,
            // including a combination of flags, falls back to containers.
            if (entityType == ObjectType.Container) return "containers";
            else if (entityType == ObjectType.User) return "users";
            else if (entityType == ObjectType.Computer) return "computers";
            else if (entityType == ObjectType.Group) return "groups";
            else if (entityType == ObjectType.OU) return "ous";
            else if (entityType == ObjectType.Organization) return "organizations";
            else if (entityType == ObjectType.Domain) return "domains";
            else return "containers";
        }

        private int[] GetObjectIds_(XmlElement filter, string xmlKey)
        {
            // GetElementsByTagName searches all descendants, so the first common element in
            // document order is used even when it is nested.
            XmlNodeList commons = filter.GetElementsByTagName("common");
            if (commons.Count == 0)
            {
                throw new SOperationAbortedException(Errors.General, "Backup received filter with no common section");
            }
            XmlNode commonSection = commons[0];
            // A bare name makes SelectSingleNode look only at direct children of the common
            // element; if that child is missing, the report names no object of this type.
            XmlNode users = commonSection.SelectSingleNode(xmlKey);

            if (users == null)
            {
                return new int[0];
            }

            // If the text after container conversion is 12,,7, the split drops the empty entry and
            // yields 12 and 7; a non-numeric piece makes Int32.Parse throw a FormatException.
            string ids = users.InnerXml;

            //convert containers to objects
            ids = ReportingContainerUtils.ConvertContainersCascade(ids);

            // split to numbers because the string is delimited with commas
            string[] idsStrings = ids.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            // convert them to ints
            return Array.ConvertAll<string, int>(idsStrings, delegate(string str) { return Int32.Parse(str); });
        }

        /// <summary>
        /// Dictionary keys keep one copy of each id; the order of the returned ids is not
        /// guaranteed to follow the input order.
        /// </summary>
        private IList RemoveDuplicates_(IList input)
        {
            Dictionary<int, int> uniqueDictionary = new Dictionary<int, int>(input.Count);

            foreach (int o in input)
            {
                uniqueDictionary[o] = 1;
            }

            return new ArrayList(uniqueDictionary.Keys);

        }

        #endregion PRIVATE
    }
}
