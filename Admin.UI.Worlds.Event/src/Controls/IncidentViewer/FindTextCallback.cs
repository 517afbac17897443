using System;
using Caltavex.Common.DataInspector;
using Caltavex.Common.Events;
using Caltavex.Common.Events.Inspector;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer
{
    /// <summary>
    /// Callback whenever the inspector clicks on Find text
    /// </summary>
    /// <param name="text">text which was entered</param>
    /// <param name="textChanged">Accurate when the text was changed</param>
    /// <param name="matchCase">Accurate when match case is needed</param>
    public delegate void FindTextCallback(String text, bool textChanged, bool matchCase);

    /// <summary>
    /// Callback whenever the inspector clicks on an effective item
    /// </summary>
    /// <param name="itemIds">array of item ids</param>
    /// <param name="match">the matched item location</param>
    public delegate void EffectiveItemSelectedEventHandler(int[] itemIds, MatchedItemLocation match);

    /// <summary>
    /// Expansion Failed for any reason callback
    /// </summary>
    /// <param name="error">Error code of failure</param>
    /// <param name="fileName">File who has failed expansion</param>
    /// <param name="errorMessage">Error message of failure</param>
    public delegate void ExpansionFailedCallback(Errors error, String fileName, String errorMessage);

    /// <summary>
    /// Callback whenever the inspector selects an item in the inspection tree
    /// </summary>
    /// <param name="item">select item id</param>
    /// <param name="match">the matched item location</param>
    /// <param name="isTextExtractionStarted">did text extraction start while processing the item</param>
    /// <returns>return true when the callback should be terminated</returns>
    public delegate bool ItemSelectedCallback(ItemData item, bool isFolder, MatchedItemLocation match, out bool isTextExtractionStarted);
}
