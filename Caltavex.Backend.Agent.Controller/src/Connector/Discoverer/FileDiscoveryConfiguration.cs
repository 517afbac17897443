/*
 * Holds the settings for a file discovery scan (a default action, a recursion flag, a pause
 * between incident reports, and a list of inspection categories, each carrying an action, an index
 * and match rules) and converts the whole tree to and from XML. Each level's ToXml writes its own
 * values as attributes and hands its child list to the child type's ToXml, so the output nests
 * configuration, categories, category, rules, rule. FromXml walks the same nesting downward and
 * then sorts the categories by index. Objects are filled through the exposed lists after
 * construction.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Agent.Controller.Connector.Discoverer
{
    public class FileDiscoveryConfiguration : IDiscoveryConfiguration
    {
        #region Member Variables
        /// <summary>
        /// Fixed at construction, exposed through DefaultAction and written as the defaultAction
        /// attribute.
        /// </summary>
        private CrawlerAction defaultAction_;
        private bool recursiveScan_;
        private int sleepBetweenIncidents_;
        /// <summary>
        /// Created empty by the constructor and never replaced, so callers add categories through
        /// Categories; FromXml leaves it sorted by Index, but later additions are not re-sorted.
        /// </summary>
        private List<CrawlerInspectionCategory> categories_;
        #endregion

        #region Public Properties

        public CrawlerAction DefaultAction
        {
            get { return defaultAction_; }
        }
        public bool RecursiveScan
        {
            get { return recursiveScan_; }
        }
        // time in milliseconds to sleep between incidents reports
        public int SleepBetweenIncidents
        {
            get { return sleepBetweenIncidents_; }
        }
        public List<CrawlerInspectionCategory> Categories
        {
            get { return categories_; }
        }

        #endregion

        #region Constructor
        public FileDiscoveryConfiguration(CrawlerAction defaultAction, bool recursive, int sleepBetweenIncidents)
        {
            defaultAction_ = defaultAction;
            recursiveScan_ = recursive;
            sleepBetweenIncidents_ = sleepBetweenIncidents;
            categories_ = new List<CrawlerInspectionCategory>();
        }
        #endregion

        #region Xml serialization

        /// <summary>
        /// Names shared by ToXml and FromXml; changing one changes the format both sides use, so
        /// previously stored XML would no longer load.
        /// </summary>
        public class Xml
        {
            public const string ROOT_TAG = "fileDiscoveryConfiguration";
            public const string TYPE_ATTR = "type";
            public const string DEFAULT_ACTION_ATTR = "defaultAction";
            public const string RECURSIVE_SCAN_ATTR = "recursiveScan";
            public const string SLEEP_BETWEEN_INCIDENTS = "sleepBetweenIncidentsInMs";
            public const string CATEGORIES_TAG = "categories";
        }

        /// <summary>
        /// Values are written with ToString so that the Parse calls in FromXml read them back, e.g.
        /// a recursive flag of true is written as "True" and Boolean.Parse accepts that text.
        /// </summary>
        public XmlElement ToXml(XmlDocument doc)
        {
            XmlElement configNode = doc.CreateElement(Xml.ROOT_TAG);
            configNode.SetAttribute(Xml.DEFAULT_ACTION_ATTR, defaultAction_.ToString());
            configNode.SetAttribute(Xml.RECURSIVE_SCAN_ATTR, recursiveScan_.ToString());
            // The type attribute carries the runtime full type name; FromXml in this class does
            // not read it.
            configNode.SetAttribute(Xml.TYPE_ATTR, GetType().FullName);
            configNode.SetAttribute(Xml.SLEEP_BETWEEN_INCIDENTS, sleepBetweenIncidents_.ToString());

            // The categories element is written even when the list is empty, because FromXml
            // expects to find it.
            XmlElement categories = doc.CreateElement(Xml.CATEGORIES_TAG);
            configNode.AppendChild(categories);
            foreach (CrawlerInspectionCategory category in categories_)
            {
                categories.AppendChild(category.ToXml(doc));
            }

            return configNode;
        }

        /// <summary>
        /// A missing or unparseable attribute makes one of the Parse calls throw, so the
        /// configuration fails to load as a whole instead of falling back to defaults.
        /// </summary>
        public static FileDiscoveryConfiguration FromXml(XmlElement element)
        {
            // Enum.Parse matches the name text that ToString wrote, comparing case-sensitively.
            CrawlerAction defaultAction_ = (CrawlerAction)Enum.Parse(typeof(CrawlerAction), element.GetAttribute(Xml.DEFAULT_ACTION_ATTR));
            bool recursive = Boolean.Parse(element.GetAttribute(Xml.RECURSIVE_SCAN_ATTR));
            int sleepBetweenIncidents = Int32.Parse(element.GetAttribute(Xml.SLEEP_BETWEEN_INCIDENTS));
            FileDiscoveryConfiguration config = new FileDiscoveryConfiguration(defaultAction_, recursive, sleepBetweenIncidents);

            // A bare element name in SelectSingleNode selects only a direct child named
            // categories, not a deeper descendant.
            XmlNode categoriesNode = element.SelectSingleNode(Xml.CATEGORIES_TAG);
            foreach (XmlNode categoryXml in categoriesNode.ChildNodes)
            {
                // Only comment nodes are skipped; every other child is cast to XmlElement, so the
                // list must hold only elements and comments.
                if (categoryXml.NodeType != XmlNodeType.Comment)
                {
                    config.Categories.Add(CrawlerInspectionCategory.FromXml((XmlElement) categoryXml));
                }
            }

            //Sort categories by priority
            config.Categories.Sort(CompareCategoriesPriority_);

            return config;
        }

        /// <summary>
        /// Returns the index difference, so lower Index sorts first: indexes 3 and 1 give 3 - 1 =
        /// 2, placing the index-1 category ahead. List.Sort is not stable, so categories with equal
        /// Index can come out in any order.
        /// </summary>
        private static int CompareCategoriesPriority_(CrawlerInspectionCategory category1, CrawlerInspectionCategory category2)
        {
            return category1.Index - category2.Index;
        }
        #endregion
    }

    /// <summary>
    /// Pairs an action with the rules that select it; Index is the priority passed to the
    /// constructor and the key the configuration sorts on.
    /// </summary>
    public class CrawlerInspectionCategory
    {
        #region Member Variables
        private CrawlerAction action_;
        private List<MatchRule> rules_;
        private int index_;
        #endregion

        #region Public Properties

        public CrawlerAction Action
        {
            get { return action_; }
        }
        public List<MatchRule> Rules
        {
            get { return rules_; }
        }
        public int Index
        {
            get { return index_; }
        }

        #endregion

        #region Constructor
        public CrawlerInspectionCategory(CrawlerAction action, int priority)
        {
            action_ = action;
            index_ = priority;
            rules_ = new List<MatchRule>();
        }
        #endregion

        #region Xml

        private class Xml
        {
            public const string ROOT_TAG = "crawlerInspectionCategory";
            public const string ACTION_ATTR = "action";
            public const string INDEX_ATTR = "index";
            public const string RULES_TAG = "rules";
        }

        public XmlElement ToXml(XmlDocument doc)
        {
            XmlElement categoryNode = doc.CreateElement(Xml.ROOT_TAG);
            categoryNode.SetAttribute(Xml.ACTION_ATTR, action_.ToString());
            categoryNode.SetAttribute(Xml.INDEX_ATTR, index_.ToString());

            XmlElement rules = doc.CreateElement(Xml.RULES_TAG);
            categoryNode.AppendChild(rules);
            foreach (MatchRule rule in rules_)
            {
                rules.AppendChild(rule.ToXml(doc));
            }

            return categoryNode;
        }

        /// <summary>
        /// Follows the same parse-then-fill pattern as the configuration, but keeps rules in
        /// document order without sorting.
        /// </summary>
        public static CrawlerInspectionCategory FromXml(XmlElement element)
        {
            CrawlerAction action = (CrawlerAction)Enum.Parse(typeof(CrawlerAction), element.GetAttribute(Xml.ACTION_ATTR));
            int priority = Int32.Parse(element.GetAttribute(Xml.INDEX_ATTR));
            CrawlerInspectionCategory category = new CrawlerInspectionCategory(action, priority);

            XmlNode rulesNode = element.SelectSingleNode(Xml.RULES_TAG);
            foreach (XmlNode ruleXml in rulesNode.ChildNodes)
            {
                if (ruleXml.NodeType != XmlNodeType.Comment)
                {
                    category.Rules.Add(MatchRule.FromXml((XmlElement) ruleXml));
                }
            }
          
            return category;
        }
        #endregion
    }

    /// <summary>
    /// Type and Value are fixed at construction; CachedValue is a separate slot that neither the
    /// constructor nor the XML methods set or write, so it starts null and is not kept across a
    /// round trip.
    /// </summary>
    public class MatchRule
    {
        #region Member Variables
        private MatchType type_;
        private string value_;
        private string cachedValue_;
        #endregion

        #region Public Properties

        public MatchType Type
        {
            get { return type_; }
        }
        public string Value
        {
            get { return value_; }
        }
        public string CachedValue
        {
            get { return cachedValue_; }
            set { cachedValue_ = value; }
        }

        #endregion

        #region Constructor
        public MatchRule(MatchType type, string value)
        {
            type_ = type;
            value_ = value;
        }
        #endregion

        #region Xml

        private class Xml
        {
            public const string ROOT_TAG = "matchRule";
            public const string MATCH_TYPE_ATTR = "matchType";
            public const string VALUE_ATTR = "value";
        }

        public XmlElement ToXml(XmlDocument doc)
        {
            XmlElement ruleNode = doc.CreateElement(Xml.ROOT_TAG);
            ruleNode.SetAttribute(Xml.MATCH_TYPE_ATTR, type_.ToString());
            // The value goes through XmlUtils.XmlEscape before SetAttribute; FromXml reverses it
            // with XmlUtils.XmlDecodeValue, so the two calls must stay paired.
            ruleNode.SetAttribute(Xml.VALUE_ATTR, XmlUtils.XmlEscape(value_));
            
            return ruleNode;
        }

        public static MatchRule FromXml(XmlElement element)
        {
            MatchType type = (MatchType)Enum.Parse(typeof(MatchType), element.GetAttribute(Xml.MATCH_TYPE_ATTR));
            string value = XmlUtils.XmlDecodeValue(element.GetAttribute(Xml.VALUE_ATTR));
            
            return new MatchRule(type, value);
        }
        #endregion
    }
}
