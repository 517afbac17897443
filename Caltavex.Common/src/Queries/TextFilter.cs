using System;
using System.Xml;
using Caltavex.Utils.DB;

namespace Caltavex.Common.Queries
{
    /// <summary>Keeps rows whose column holds the text; "*" stands for any characters, and without one the text may appear anywhere.</summary>
    [Serializable]
    public class TextFilter : QueryFilter
    {
        /// <summary>The text searched for.</summary>
        public string Text { get; set; }

        /// <inheritdoc/>
        public override void Initialize(XmlNode node)
        {
            base.Initialize(node);
            Text = ((XmlElement)node).GetAttribute("text");
        }

        /// <inheritdoc/>
        protected override void Write(XmlElement element)
        {
            element.SetAttribute("text", Text ?? string.Empty);
        }

        /// <inheritdoc/>
        public override IPredicate ToPredicate(IQueryBuilder builder)
        {
            string text = Text ?? string.Empty;
            string pattern = text.Contains("*") ? text.Replace('*', '%') : "%" + text + "%";
            return builder.BinaryPred(BinOperators.Like, builder.ColumnName(ColumnName), builder.Value(pattern));
        }
    }
}
