/*
 * Contract for a query filter editor: initialized with a filter, localizer and resources, it
 * reports validity and an error message, raises StateChanged and exposes its filter and control.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using Caltavex.Common.Queries;
using Caltavex.Common.Events;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.QueryFilters
{
    public interface IQueryFilterControl
    {
        event EventHandler StateChanged;

        void Initialize(IQueryFilter filter, EventLocalizer eventLocalizer, ResourceManager resourceManager);

        bool IsValid { get; }
        
        string ErrorMessage { get; }

        IQueryFilter Filter { get; }

        Control UiControl { get; }
    }
}
