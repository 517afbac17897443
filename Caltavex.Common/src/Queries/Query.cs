using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils.DB;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Queries
{
    /// <summary>
    /// A log query: its data source type, its name and bookkeeping, and its body (one filter per
    /// filterable column). A new query's body holds a copy of the filter each column of its data
    /// source puts on it; the body is stored as XML.
    /// </summary>
    [Serializable]
    public class Query
    {
        /// <summary>The id of a query run offline (from imported log files), never stored.</summary>
        public const long OfflineId = -1;

        /// <summary>The filters of a query, one per column, in the order of the columns, each found by its name.</summary>
        [Serializable]
        public class QueryBody : IEnumerable<IQueryFilter>
        {
            private const string Tag_ = "query";

            private readonly List<QueryFilter> filters_ = new List<QueryFilter>();

            /// <summary>Creates an empty body.</summary>
            public QueryBody()
            {
            }

            /// <summary>Reads a body from its XML.</summary>
            public QueryBody(string xml)
            {
                foreach (XmlNode node in XmlUtils.LoadXml(xml).DocumentElement.ChildNodes)
                {
                    if (node is XmlElement)
                    {
                        filters_.Add(QueryFilter.Create((XmlElement)node));
                    }
                }
            }

            /// <summary>The filter of the name (its column's, unless named otherwise), or null; setting replaces it.</summary>
            public IQueryFilter this[string name]
            {
                get { return filters_.Find(f => f.Name == name); }
                set
                {
                    int index = filters_.FindIndex(f => f.Name == name);
                    if (index < 0)
                    {
                        filters_.Add((QueryFilter)value);
                    }
                    else
                    {
                        filters_[index] = (QueryFilter)value;
                    }
                }
            }

            /// <summary>Whether the body has the filter of the name.</summary>
            public bool HasFilter(string name)
            {
                return filters_.Exists(f => f.Name == name);
            }

            /// <summary>The body as an XML element of a new document.</summary>
            public XmlElement ToXml()
            {
                XmlDocument document = new XmlDocument();
                XmlElement root = document.CreateElement(Tag_);
                document.AppendChild(root);
                foreach (QueryFilter filter in filters_)
                {
                    root.AppendChild(filter.ToXml(document));
                }
                return root;
            }

            /// <summary>A copy of the body.</summary>
            public QueryBody Copy()
            {
                QueryBody copy = new QueryBody();
                foreach (QueryFilter filter in filters_)
                {
                    copy.filters_.Add(filter.Copy());
                }
                return copy;
            }

            /// <summary>The conjunction of the filters that apply; a predicate true for every row when none does.</summary>
            public IPredicate ToPredicate(IQueryBuilder builder)
            {
                IPredicate predicate = null;
                foreach (QueryFilter filter in filters_)
                {
                    if (filter.Enabled || filter.Mandatory)
                    {
                        IPredicate condition = filter.ToPredicate(builder);
                        predicate = predicate == null ? condition : builder.BinaryPred(BinOperators.And, predicate, condition);
                    }
                }
                return predicate ?? builder.BinaryPred(BinOperators.Equals, builder.Value(1), builder.Value(1));
            }

            /// <inheritdoc/>
            public IEnumerator<IQueryFilter> GetEnumerator()
            {
                foreach (QueryFilter filter in filters_)
                {
                    yield return filter;
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>The body's XML text.</summary>
            public override string ToString()
            {
                return ToXml().OuterXml;
            }
        }

        private Query(DataSource.Types type, long id)
        {
            Type = type;
            Id = id;
            Mutable = true;
            Name = string.Empty;
            Description = string.Empty;
            CreatedBy = string.Empty;
            LastModifiedDate = DateTime.UtcNow;
            LastViewedDate = DateTime.UtcNow;
            Body = new QueryBody();
            DataSource dataSource = DatasourceConfig == null ? null : DatasourceConfig[type];
            if (dataSource != null)
            {
                foreach (DataSourceColumn column in dataSource)
                {
                    if (column.HasFilter)
                    {
                        QueryFilter filter = ((QueryFilter)column.Filter).Copy();
                        Body[filter.Name] = filter;
                    }
                }
            }
        }

        /// <summary>The data sources queries read, as the licence allows them.</summary>
        public static DataSourceConfig DatasourceConfig { get; set; }

        /// <summary>A query of the type with the default filters of its data source.</summary>
        public static Query Create(DataSource.Types type, long id)
        {
            return new Query(type, id);
        }

        /// <summary>A query of imported (offline) logs of the type.</summary>
        public static Query CreateOffline(DataSource.Types type)
        {
            return new Query(type, OfflineId) { IsOffline = true };
        }

        /// <summary>The query's id (negative before it is stored).</summary>
        public long Id { get; set; }

        /// <summary>The data source type read.</summary>
        public DataSource.Types Type { get; set; }

        /// <summary>The query's name.</summary>
        public string Name { get; set; }

        /// <summary>The description.</summary>
        public string Description { get; set; }

        /// <summary>Who created it.</summary>
        public string CreatedBy { get; set; }

        /// <summary>When it was last changed (GMT).</summary>
        public DateTime LastModifiedDate { get; set; }

        /// <summary>When it was last run (GMT).</summary>
        public DateTime LastViewedDate { get; set; }

        /// <summary>Whether it may be changed and deleted (built-in queries may not).</summary>
        public bool Mutable { get; set; }

        /// <summary>Whether it is the default query of its type.</summary>
        public bool Default { get; set; }

        /// <summary>Whether it is the default query of its type.</summary>
        public bool IsDefault
        {
            get { return Default; }
        }

        /// <summary>Whether it reads imported (offline) logs.</summary>
        public bool IsOffline { get; private set; }

        /// <summary>The filters.</summary>
        public QueryBody Body { get; set; }

        /// <summary>The condition the query's filters put on the rows.</summary>
        public IPredicate ToPredicate(IQueryBuilder builder)
        {
            return Body.ToPredicate(builder);
        }

        /// <summary>A copy of the query and its body.</summary>
        public Query Copy()
        {
            Query copy = (Query)MemberwiseClone();
            copy.Body = Body == null ? null : Body.Copy();
            return copy;
        }

        /// <summary>The query's name.</summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
