/*
 * String constants for the filters' show-all and show-specific radio options, each equal to its
 * own name.
 */
using System;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.QueryFilters
{
    internal static class CommonStrings
    {
        public const String Filter_RadioShowAll = "Filter_RadioShowAll";
        public const String Filter_RadioShowSpecific = "Filter_RadioShowSpecific";
    }
}
