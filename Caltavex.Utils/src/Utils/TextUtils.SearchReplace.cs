using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

namespace Caltavex.Utils
{
    public static partial class TextUtils
    {
        /// <summary>Rewrites a string, e.g. a machine or user name.</summary>
        public interface ISearchReplace
        {
            /// <summary>The rewritten string.</summary>
            string Replace(string input);
        }

        /// <summary>Leaves strings as they are: a regular-expression rewriter without rules, as the callers take it.</summary>
        public class NullSearchReplace : RegexSearchReplace
        {
        }

        /// <summary>
        /// Rewrites a string by regular-expression rules kept in named groups: the groups are
        /// tried by ascending priority, and the first rule whose pattern matches replaces (with
        /// $1-style references); a string no rule matches stays as it is.
        /// </summary>
        public class RegexSearchReplace : ISearchReplace
        {
            /// <summary>A pattern and its replacement.</summary>
            public class Rule
            {
                /// <summary>Creates the rule.</summary>
                public Rule(string search, string replace)
                {
                    Search = search;
                    ReplaceWith = replace;
                }

                /// <summary>The pattern.</summary>
                public string Search { get; private set; }

                /// <summary>The replacement.</summary>
                public string ReplaceWith { get; private set; }
            }

            /// <summary>A named, prioritized list of rules.</summary>
            public class RuleGroup
            {
                /// <summary>Creates the group.</summary>
                public RuleGroup(int priority, List<Rule> rules, string name)
                {
                    Priority = priority;
                    Rules = rules;
                    Name = name;
                }

                /// <summary>Lower priorities are tried first.</summary>
                public int Priority { get; private set; }

                /// <summary>The rules, tried in order.</summary>
                public List<Rule> Rules { get; private set; }

                /// <summary>The group's name.</summary>
                public string Name { get; private set; }
            }

            private readonly List<RuleGroup> groups_ = new List<RuleGroup>();

            /// <summary>The group named <paramref name="name"/>; null if none.</summary>
            public RuleGroup this[string name]
            {
                get { return groups_.Find(g => g.Name == name); }
            }

            /// <summary>Adds a group.</summary>
            public void AddRuleGroup(RuleGroup group)
            {
                groups_.Add(group);
                groups_.Sort((a, b) => a.Priority.CompareTo(b.Priority));
            }

            /// <inheritdoc/>
            public string Replace(string input)
            {
                bool replaced;
                return Replace(input, out replaced);
            }

            /// <summary>The rewritten string; <paramref name="replaced"/> tells whether a rule matched.</summary>
            public string Replace(string input, out bool replaced)
            {
                replaced = true;
                foreach (RuleGroup group in groups_)
                {
                    foreach (Rule rule in group.Rules)
                    {
                        Regex regex = new Regex(rule.Search, RegexOptions.IgnoreCase);
                        if (regex.IsMatch(input))
                        {
                            return regex.Replace(input, rule.ReplaceWith);
                        }
                    }
                }
                replaced = false;
                return input;
            }

            /// <summary>
            /// The rules as XML:
            /// <c>&lt;ruleGroups&gt;&lt;group name="..." priority="1"&gt;&lt;rule search="..." replace="..."/&gt;...</c>.
            /// </summary>
            public string ToXml()
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("ruleGroups");
                doc.AppendChild(root);
                foreach (RuleGroup group in groups_)
                {
                    XmlElement groupElement = doc.CreateElement("group");
                    groupElement.SetAttribute("name", group.Name);
                    groupElement.SetAttribute("priority", group.Priority.ToString());
                    foreach (Rule rule in group.Rules)
                    {
                        XmlElement ruleElement = doc.CreateElement("rule");
                        ruleElement.SetAttribute("search", rule.Search);
                        ruleElement.SetAttribute("replace", rule.ReplaceWith);
                        groupElement.AppendChild(ruleElement);
                    }
                    root.AppendChild(groupElement);
                }
                return root.OuterXml;
            }
        }

        /// <summary>A <see cref="RegexSearchReplace"/> read from the XML written by <see cref="RegexSearchReplace.ToXml"/>.</summary>
        public class ConfigBasedRegExSearchReplace : RegexSearchReplace
        {
            /// <summary>Reads the rules from <paramref name="xml"/>; an empty string gives no rules.</summary>
            public ConfigBasedRegExSearchReplace(string xml)
            {
                if (string.IsNullOrEmpty(xml))
                {
                    return;
                }
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(xml);
                foreach (XmlElement groupElement in doc.DocumentElement.SelectNodes("group"))
                {
                    List<Rule> rules = new List<Rule>();
                    foreach (XmlElement ruleElement in groupElement.SelectNodes("rule"))
                    {
                        rules.Add(new Rule(ruleElement.GetAttribute("search"), ruleElement.GetAttribute("replace")));
                    }
                    AddRuleGroup(new RuleGroup(int.Parse(groupElement.GetAttribute("priority")), rules, groupElement.GetAttribute("name")));
                }
            }
        }
    }
}
