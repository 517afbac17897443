using System.Collections.Generic;

using Caltavex.Utils.DB;

namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>
    /// Report parameter Option
    /// </summary>
    public interface IPredicator
    {
        /// <summary>
        /// Options dictionary
        /// </summary>
        IDictionary<string, Option> Options { get; }

        /// <summary>
        /// Get predicate
        /// </summary>
        /// <returns>the retrieved predicate</returns>
        IPredicate GetPredicate();

        /// <summary>
        /// Does the predicate need localization
        /// </summary>
        bool NeedLocalization
        { get; }

        /// <summary>
        /// Selected options
        /// </summary>
        IDictionary<string, Option> GetSelectedOptions();
    }
}
