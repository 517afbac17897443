using System;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The kinds of rules.
    /// </summary>
    public enum RuleTypes
    {
        DataSecurity,
        Classification,
        Tokenization,
        LegacyDataSecurity
    }

    /// <summary>
    /// Base of the rules (data security, classification, tokenization rules).
    /// </summary>
    [Serializable]
    public abstract class BaseRule : BaseDefItemStorable
    {
        /// <summary>Reads the rule from its item.</summary>
        protected BaseRule(DefItem item)
            : base(item)
        {
        }

        /// <summary>Creates a new rule in a new item of the definition.</summary>
        protected BaseRule(PolicyDefinition def)
            : base(def)
        {
        }

        /// <summary>Copies a rule.</summary>
        protected BaseRule(BaseRule copyObject, bool keepId)
            : base(copyObject, keepId)
        {
        }

        /// <summary>The kind of rule.</summary>
        public abstract RuleTypes Type { get; }

        /// <summary>The name of the element holding the rule's fields.</summary>
        protected abstract string RuleXmlTag { get; }

        /// <inheritdoc/>
        protected sealed override string XmlTag_
        {
            get { return RuleXmlTag; }
        }
    }
}
